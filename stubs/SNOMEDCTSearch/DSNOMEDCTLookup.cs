/*
 * Stand-in for the SNOMED CT search library's free-text lookup dialog: finds the descriptions that
 * match the words typed, and hands back the chosen description, its concept, ICD codes and, where
 * laterality is enabled and the concept takes it, the laterality choices.
 */
using System;
using System.Linq;

namespace IndianHealthService.SNOMEDCTSearch
{
    public class DSNOMEDCTLookup : LookupForm
    {
        public DSNOMEDCTLookup() : base("SNOMED CT Lookup", "Search:") { }

        public bool EnableLaterality { get; set; }

        public string DescriptionID { get; private set; } = "";
        public string ConceptID { get; private set; } = "";
        public string Description { get; private set; } = "";
        /// <summary>The concept's ICD codes, '^'-joined.</summary>
        public string ICD { get; private set; } = "";
        /// <summary>The laterality codes, '|'-joined.</summary>
        public string InternalLateralityValues { get; private set; } = "";
        /// <summary>The laterality names, '|'-joined.</summary>
        public string ExternalLateralityValues { get; private set; } = "";
        public bool DisplayLaterality { get; private set; }
        public string DefaultStatus { get; private set; } = "";
        public bool RequireEpisodicity { get; private set; }

        // DESCID^CONCEPTID^TERM^DEFAULT STATUS^EPISODIC^LATERAL^ICD^ICD...
        protected override string[] Find(string text, string subsets) => SNOMEDCTRemoteSession.Call("BSTSRPC SEARCH", text, subsets);

        protected override void Choose(string[] p)
        {
            DescriptionID = p[0];
            ConceptID = p[1];
            Description = p[2];
            DefaultStatus = p[3];
            RequireEpisodicity = p[4] == "1";
            ICD = string.Join("^", p.Skip(6));
            DisplayLaterality = EnableLaterality && p[5] == "1";
            if (!DisplayLaterality) return;
            // CODE^NAME
            var sides = SNOMEDCTRemoteSession.Call("BSTSRPC LATERALITY").Select(r => r.Split('^')).ToList();
            InternalLateralityValues = string.Join("|", sides.Select(s => s[0]));
            ExternalLateralityValues = string.Join("|", sides.Select(s => s[1]));
        }
    }
}
