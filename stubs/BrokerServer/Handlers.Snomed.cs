/*
 * Stand-in for the terminology server's calls (008's lookup dialogs, under the application context
 * BSTSRPC): searches of the SNOMED CT seed terms (Data/snomed_*.txt) by words, by ICD-9 code and
 * within subsets, and the laterality qualifiers. The broker's XWB CREATE CONTEXT sets a session's
 * application context; the BSTSRPC calls fail outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrokerServer
{
    public partial class Server
    {
        private readonly Dictionary<int, string> _appContexts = new Dictionary<int, string>();

        partial void SnomedHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> h)
        {
            var concepts = Rows("snomed_concepts.txt").ToDictionary(r => r[0]);        // CONCEPTID^STATUS^EPISODIC^LATERAL^ICD9|...^SUBSET|...
            var descriptions = Rows("snomed_descriptions.txt").ToList();                // DESCID^CONCEPTID^P/S^TERM
            var sides = Rows("snomed_laterality.txt").Select(r => r[0] + "^" + r[1]).ToList();
            // A concept within the '|'-joined subsets (none: any).
            bool within(string[] concept, string subsets) =>
                subsets == "" || concept[5].Split('|').Intersect(subsets.Split('|'), StringComparer.OrdinalIgnoreCase).Any();
            void inContext(CallContext c)
            {
                if (!_appContexts.TryGetValue(c.SessionId, out var name) || name != "BSTSRPC")
                    throw new BrokerException(3, "Application context BSTSRPC has not been created.");
            }

            h["XWB CREATE CONTEXT"] = (c, a, o) =>
            {
                if (Arg(a, 0).Trim() == "") throw new BrokerException(3, "No application context named.");
                _appContexts[c.SessionId] = Arg(a, 0).Trim().ToUpperInvariant();
                return new[] { "1" };
            };
            // text, subsets -> per description with a word starting with each word of the text (or of
            // the concept searched by its id): DESCID^CONCEPTID^TERM^DEFAULT STATUS^EPISODIC^LATERAL^ICD9^ICD9...
            h["BSTSRPC SEARCH"] = (c, a, o) =>
            {
                inContext(c);
                var words = Arg(a, 0).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return descriptions
                    .Where(d => d[1] == Arg(a, 0).Trim() || words.Length > 0 && words.All(w => d[3].Split(' ', '-').Any(t => t.StartsWith(w, StringComparison.OrdinalIgnoreCase))))
                    .Select(d => new { d, k = concepts[d[1]] }).Where(x => within(x.k, Arg(a, 1))).OrderBy(x => x.d[3])
                    .Select(x => string.Join("^", new[] { x.d[0], x.d[1], x.d[3], x.k[1], x.k[2], x.k[3] }.Concat(x.k[4].Split('|'))));
            };
            // ICD-9 code, subsets -> per concept mapped to it: DESCID^CONCEPTID^PREFERRED TERM
            h["BSTSRPC ICD9"] = (c, a, o) =>
            {
                inContext(c);
                return descriptions.Where(d => d[2] == "P" && concepts[d[1]][4].Split('|').Contains(Arg(a, 0).Trim()) && within(concepts[d[1]], Arg(a, 1)))
                    .OrderBy(d => d[3]).Select(d => d[0] + "^" + d[1] + "^" + d[3]);
            };
            // -> CODE^NAME per laterality qualifier
            h["BSTSRPC LATERALITY"] = (c, a, o) =>
            {
                inContext(c);
                return sides;
            };
        }
    }
}
