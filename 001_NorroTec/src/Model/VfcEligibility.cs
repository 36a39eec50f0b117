/*
 * Lookup entry for an eligibility choice, taking its ID from piece 2 and its Name from piece 3 of
 * a server result.
 */
using NorroTec.Util;

namespace NorroTec.Model {
	public class VfcEligibility {
		public const string ID_NOT_ELIGIBLE = "V01";

		public string ID { get; set; }
		public string Name { get; set; }

        public VfcEligibility() {

        }

		public VfcEligibility(RpcResult result) {
			this.ID = result.P(2);
			this.Name = result.P(3);
		}
	}
}
