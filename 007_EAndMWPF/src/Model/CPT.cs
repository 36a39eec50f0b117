/*
 * Holds one procedure-code entry for a visit, either built property by property or filled from a
 * server result by FromRpcResult.
 */
using EAndMWPF.Util;
using EAndMWPF.ViewModel;
using System.Diagnostics;

namespace EAndMWPF.Model
{
	[DebuggerDisplay("{CPTCode} - {CPTName} ({VFileIEN})")]
	public class CPT
	{
		public CPT()
		{

		}
		/// <summary>
		/// Quantity may be left null, and all other properties stay unset for the caller to fill.
		/// </summary>
		public CPT(string cptCode, string vFileIEN, string quantity = null)
		{
			this.CPTCode = cptCode;
			this.VFileIEN = vFileIEN;
			this.Quantity = quantity;
		}

		public string CPTCode { get; set; }
		public string CPTIEN { get; set; }
		public string CPTName { get; set; }
		public string Dx { get; set; }
		public string FacilityIEN { get; set; }
		public string FacilityName { get; set; }
		public bool FromRPMS { get; set; }
		public string ICD0IEN { get; set; }
		public string Mod1 { get; set; }
		public string Mod2 { get; set; }
		public string Narrative { get; set; }
		public string Prim { get; set; }
		public string ProviderName { get; set; }
		public string Quantity { get; set; }
		public string TranCodeIEN { get; set; }
		public string VFile { get; set; }
		public string VFileIEN { get; set; }
		public string VisitDate { get; set; }
		public string VisitIEN { get; set; }
		public bool VisitLocked { get; set; }

		public static CPT FromRpcResult(RpcResult result)
		{
			// Each property takes the value P returns for a fixed number from 1 to 19, so this
			// order decides which field lands where. VisitLocked is true only when number 18 is
			// exactly "1". FromRPMS is always set here, while the constructors leave it false.
			var cpt = new CPT
			{
				VisitDate = result.P(1),
				FacilityIEN = result.P(2),
				FacilityName = result.P(3),
				CPTCode = result.P(4),
				CPTName = result.P(5),
				Narrative = result.P(6),
				Dx = result.P(7),
				Prim = result.P(8),
				Mod1 = result.P(9),
				Mod2 = result.P(10),
				VFileIEN = result.P(11),
				VisitIEN = result.P(12),
				CPTIEN = result.P(13),
				Quantity = result.P(14),
				ProviderName = result.P(15),
				TranCodeIEN = result.P(16),
				ICD0IEN = result.P(17),
				VisitLocked = result.P(18) == "1",
				VFile = result.P(19),
				FromRPMS = true
			};
			return cpt;
		}
	}
}
