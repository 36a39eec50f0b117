/*
 * Decodes the reply to a combined check of security keys and user parameters into read-only lists
 * of present keys, missing keys and parameter results. The request string and the reply share a
 * layout: Piece 1 holds '|'-separated keys or flags, and Piece 2 holds '|'-separated parameter
 * names or answers. Entries are paired purely by position.
 */
using RENSAVIO.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EAndMWPF.Model
{
	public class SecurityKeyCheck
	{
		static readonly char[] ValueSeparator = new[] { '|' };

		string[] _keysChecked;

		public SecurityKeyCheck(string securityChecks, string response)
		{
			var missingKeys = new List<string>();
			var presentKeys = new List<string>();
			var parmInfo = new List<RpmsUserParameter>();
			var checksLine = securityChecks.Piece(1);
			var parmsLine = securityChecks.Piece(2);
			_keysChecked = checksLine.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);
			var parmNames = parmsLine.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);
			var respKeysLine = response.Piece(1);
			var respParmLine = response.Piece(2);
			var respKeys = respKeysLine.Split(ValueSeparator);
			var respParms = respParmLine.Split(ValueSeparator);
			// A flag of "1" marks the key at the same position present, and any other value marks
			// it missing. For keys "A|B" and reply flags "1|0", A is present and B is missing.
			for (int i = 0; i < respKeys.Length && i < _keysChecked.Length; i++)
			{
				if (respKeys[i] == "1")
					presentKeys.Add(_keysChecked[i]);
				else
					missingKeys.Add(_keysChecked[i]);
			}
			for (int i = 0; i < parmNames.Length; i++)
				parmInfo.Add(new RpmsUserParameter(parmNames[i], i < respParms.Length ? respParms[i] : ""));
			this.MissingKeys = missingKeys.AsReadOnly();
			this.PresentKeys = presentKeys.AsReadOnly();
			this.UserParameters = parmInfo.AsReadOnly();
		}

		public IReadOnlyList<string> MissingKeys { get; }
		public IReadOnlyList<string> PresentKeys { get; }
		public IReadOnlyList<RpmsUserParameter> UserParameters { get; }

		public RpmsUserParameter FindParameter(string parameter)
		{
			return UserParameters.FirstOrDefault(x => x.ParameterName == parameter);
		}
		public bool HasKey(string key)
		{
			// Asking about a key that was never in the request throws, so a caller cannot mistake
			// an unchecked key for a missing one.
			if (!_keysChecked.Contains(key))
				throw new ArgumentException($"The security key '{key}' was not checked for.");
			return PresentKeys.Any(x => x == key);
		}
		public bool HasParameter(string parameter)
		{
			var parm = UserParameters.FirstOrDefault(x => x.ParameterName == parameter);
			if (parm == null)
				throw new ArgumentException($"The parameter '{parameter}' was not checked for.");
			// A parameter counts when the user holds it directly or a class holding it is named.
			return parm.UserHasParameter || parm.HasClassWithParameter;
		}

		public class RpmsUserParameter
		{
			public RpmsUserParameter(string parameterName, string parameterResponse)
			{
				this.ParameterName = parameterName;
				// Each answer splits on '~', so "0~NURSE" gives UserHasParameter false but a class
				// name, and HasParameter still returns true.
				this.UserHasParameter = parameterResponse.Piece(1, "~") == "1";
				this.ClassWithParameter = parameterResponse.Piece(2, "~");
			}
			public string ClassWithParameter { get; }
			public bool HasClassWithParameter => !string.IsNullOrWhiteSpace(ClassWithParameter);
			public string ParameterName { get; }
			public bool UserHasParameter { get; }
		}
	}
}
