/*
 * Stores grid column preferences through a pair of remote calls, one to read and one to write. The
 * injected serializer converts between returned lines and ColumnPreference. Reading falls back to
 * a built-in seven-column default set when nothing is stored or the call fails.
 */
using EAndMWPF.Util;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EAndMWPF.Preferences
{
	public class RPMSPreferenceService : PreferenceServiceBase
	{
		string _getRPC;
		string _setRPC;
		IRpcClient _rpcProvider;
		IPreferenceSerializer _serializer;

		public RPMSPreferenceService(
			string getRpc, string setRpc, 
			IRpcClient rpcProvider, IPreferenceSerializer serializer
		)
		{
			_getRPC = getRpc;
			_rpcProvider = rpcProvider;
			_serializer = serializer;
			_setRPC = setRpc;
		}
		public override List<ColumnPreference> Load()
		{
			try
			{
				var lines = _rpcProvider.CallList(_getRPC, Array.Empty<object>());
				// An empty reply means nothing is stored yet, so the defaults are returned instead
				// of an empty layout.
				if (lines.Count == 0)
					return _getDefaults();

				return _serializer.Deserialize(lines);
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error loading E&M column settings");
				return _getDefaults();
			}
		}
		public override void Save(IEnumerable<ColumnPreference> preferences)
		{
			try
			{
				var data = _serializer.Serialize(preferences).ToList();
				// The serialized lines go as one array argument, with an empty string placed ahead
				// of them. Failures are reported but not rethrown.
				data.Insert(0, "");
				_rpcProvider.CallString(_setRPC, new object[] { data.ToArray() });
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage(ex, "Error saving E&M column settings");
			}
		}
		protected override List<ColumnPreference> _getDefaults()
		{
			return new List<ColumnPreference>
			{
				new ColumnPreference("CPT", "CPT", 1, 1, 1),
				new ColumnPreference("DESCRIPTION",         "Description",                2, 0, 0),
				new ColumnPreference("TIME",                "Time",                       3, 0, 0),
				new ColumnPreference("HISTORY",             "History And Examination",    4, 0, 0),
				new ColumnPreference("MDM",                 "Medical Decision",           5, 0, 0),
				new ColumnPreference("AGE",                 "Age",                        6, 0, 0),
				new ColumnPreference("PAT TYPE",            "New PT or Established PT",   7, 0, 1),
			};
		}
	}
}
