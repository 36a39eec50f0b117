/*
 * Stand-in for the SNOMED CT search library's ICD-9 lookup dialog: lists the concepts that map to
 * the ICD-9 code typed (SearchValue: the code in its box) and hands back the chosen
 * concept's preferred description.
 */
namespace IndianHealthService.SNOMEDCTSearch
{
    public class ICD9ToSNOMEDCTLookup : LookupForm
    {
        public ICD9ToSNOMEDCTLookup() : base("ICD-9 to SNOMED CT", "ICD-9 code:") { }

        public string DescriptionID { get; private set; } = "";
        public string ConceptID { get; private set; } = "";
        public string Description { get; private set; } = "";

        // DESCID^CONCEPTID^TERM
        protected override string[] Find(string text, string subsets) => SNOMEDCTRemoteSession.Call("BSTSRPC ICD9", text, subsets);

        protected override void Choose(string[] p)
        {
            DescriptionID = p[0];
            ConceptID = p[1];
            Description = p[2];
        }
    }
}
