/*
 * Stand-in for the remote clinical server: the intake/output calls (BEHOGMY) and the BEHOGMY
 * parameters as their callers read them. Entries come from Data/io_entries.txt and later saves and
 * edits; the item catalogue from io_types.txt. A save or edit fires BEHOIO.<DFN>.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrokerServer
{
    public partial class Server
    {
        private class IOEntry
        {
            public int Ien, Dfn, EnteredBy, Location;
            public DateTime Capture;
            public string[] Item;  // ID^TYPE^NAME^LABEL
            public double Volume;
            public string Comment = "";
            public bool EnteredInError;
        }

        private readonly List<IOEntry> _io = new List<IOEntry>();

        private static readonly string[] YesNoParameters = { "BEHOGMY GROUPING ENABLED", "BEHOGMY PERSIST CLINICAL RANGE" };

        partial void InputOutputHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> h)
        {
            var types = Rows("io_types.txt").ToList();
            var entryLocations = new HashSet<string>(Rows("io_locations.txt").Select(r => r[0]));
            var ranges = Rows("io_ranges.txt").ToDictionary(r => r[0], r => r[1]);
            var locations = Rows("locations.txt").ToDictionary(r => int.Parse(r[0]), r => r[1]);
            var start = Now;
            foreach (var r in Rows("io_parameters.txt"))
                _params[Key(r[0], r[1], r[2])] = r[3];
            foreach (var r in Rows("io_entries.txt"))
                _io.Add(new IOEntry
                {
                    Ien = int.Parse(r[0]), Dfn = int.Parse(r[1]),
                    Capture = r[2].StartsWith("-") ? start.AddHours(-double.Parse(r[2].Substring(1), CultureInfo.InvariantCulture)) : Date(r[2]),
                    Item = types.First(t => t[0] == r[3]), Volume = double.Parse(r[4], CultureInfo.InvariantCulture),
                    EnteredBy = int.Parse(r[5]), Location = int.Parse(r[6]), Comment = r.Length > 7 ? r[7] : "",
                });
            string Line(IOEntry e) => e.Ien + "^" + e.Item[1] + ":" + e.Item[0] + ";" + e.Item[2] + "^" + FMDate(e.Capture) + "^"
                + e.Volume.ToString(CultureInfo.InvariantCulture) + "^" + e.EnteredBy + ";" + (User(e.EnteredBy)?.Name ?? "") + "^" + e.Comment + "^"
                + e.Location + ";" + (locations.TryGetValue(e.Location, out var l) ? l : "") + "^^";
            IEnumerable<IOEntry> Entries(string dfn, DateTime from, DateTime to) =>
                _io.Where(e => !e.EnteredInError && e.Dfn.ToString() == dfn && e.Capture >= from && e.Capture <= to).OrderBy(e => e.Capture);
            string[] Item(string key) => types.FirstOrDefault(t => t[0] == key) ?? types.FirstOrDefault(t => t[2].Equals(key, StringComparison.OrdinalIgnoreCase))
                ?? throw new BrokerException(3, "Unknown intake/output item " + key);
            IEnumerable<string> Report(string title, IList<IOEntry> entries) =>
                new[] { title, new string('-', 78) }
                    .Concat(entries.Select(e => string.Format(CultureInfo.InvariantCulture, "{0:MM/dd/yyyy HH:mm}  {1,-3} {2,-16} {3,8:#,##0} ml  {4,-18} {5}",
                        e.Capture, e.Item[1], e.Item[3], e.Volume, User(e.EnteredBy)?.Name ?? "", e.Comment)))
                    .Concat(new[] { new string('-', 78) })
                    .Concat(new[] { "I", "IV", "O" }.Where(t => entries.Any(e => e.Item[1] == t))
                        .Select(t => string.Format(CultureInfo.InvariantCulture, "Total {0,-3} {1,8:#,##0} ml ({2} entries)", t, entries.Where(e => e.Item[1] == t).Sum(e => e.Volume), entries.Count(e => e.Item[1] == t))))
                    .DefaultIfEmpty("No entries.");

            h["BEHOGMY GETENLOC"] = (c, a, o) => locations.Where(l => entryLocations.Contains(l.Key.ToString())).Select(l => l.Key + "^" + l.Value);
            // DFN, start[, end]: the entries not entered in error captured in the range (end: now).
            h["BEHOGMY GETPTIO"] = (c, a, o) => Entries(Arg(a, 0), FromFM(Arg(a, 1)), Arg(a, 2) == "" ? Now : FromFM(Arg(a, 2))).Select(Line);
            // The inpatient and outpatient default ranges' descriptions above the user's level.
            h["BEHOGMY GETCRDEF"] = (c, a, o) => new[] { string.Join("^", new[] { "I", "O" }.Select(i =>
                ranges.TryGetValue(Levels(c, "").Skip(1).Select(e => Value("BEHOGMY DEFAULT CLINICAL RANGE", e, i)).FirstOrDefault(v => v != null) ?? "", out var d) ? d : "")) };
            // DFN, VISITSTR: a hospital stay runs from its start to now, another visit over its day.
            h["BEHOGMY GIDTRNG"] = (c, a, o) =>
            {
                var visit = Visits(int.Parse(Arg(a, 0))).FirstOrDefault(v => v.VisitStr == Arg(a, 1))
                    ?? throw new BrokerException(3, "No visit " + Arg(a, 1));
                return new[] { visit.ServiceCategory == "H" ? FMDate(visit.DateTime) + "^" + FMDate(Now) : FMDate(visit.DateTime.Date) + "^" + FMDate(visit.DateTime.Date.AddMinutes(1439)) };
            };
            // DFN, start, end, type: the entries of that type; DFN, day: all entries that day.
            h["BEHOGMY DETAIL"] = (c, a, o) => a.Length >= 4
                ? Report(Patients.First(p => p.Dfn.ToString() == Arg(a, 0)).Name + " " + Arg(a, 3) + " entries", Entries(Arg(a, 0), FromFM(Arg(a, 1)), FromFM(Arg(a, 2))).Where(e => e.Item[1] == Arg(a, 3)).ToList())
                : Report(Patients.First(p => p.Dfn.ToString() == Arg(a, 0)).Name + " entries of " + FromFM(Arg(a, 1)).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                    Entries(Arg(a, 0), FromFM(Arg(a, 1)).Date, FromFM(Arg(a, 1)).Date.AddDays(1).AddTicks(-1)).ToList());
            // ID^TYPE^NAME^LABEL^DEFAULT^DISABLED, with the user's default items and excluded IV items.
            h["BEHOGMY GETTYPES"] = (c, a, o) => types.Select(t =>
            {
                var dflt = GetPar(c, "BEHOGMY " + (t[1] == "I" ? "INTAKE" : t[1] == "IV" ? "IV" : "OUTPUT") + " DEFAULT ITEM", "", "") == t[0];
                var excluded = t[1] == "IV" && _params.Any(p => p.Key.StartsWith(Key("BEHOGMY EXCLUDE IV TYPES", "USR." + c.UserDuz, ""), StringComparison.OrdinalIgnoreCase) && p.Value == t[0]);
                return string.Join("^", t) + "^" + (dflt ? "1" : "0") + "^" + (excluded ? "1" : "0");
            });
            // DFN^ENCFM:LOCATION^CAPTUREFM^TYPE^ITEM:VOLUME:COMMENT;... (ITEM an ID or a name)
            h["BEHOGMY SAVEIO"] = (c, a, o) =>
            {
                var p = Arg(a, 0).Split('^');
                if (p.Length < 5 || !Patients.Any(x => x.Dfn.ToString() == p[0])) return new[] { "0" };
                foreach (var item in p[4].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var f = item.Split(':');
                    _io.Add(new IOEntry
                    {
                        Ien = _io.Max(e => e.Ien) + 1, Dfn = int.Parse(p[0]), Capture = FromFM(p[2]), Item = Item(f[0]),
                        Volume = double.Parse(f.Length > 1 && f[1] != "" ? f[1] : "0", CultureInfo.InvariantCulture),
                        Comment = f.Length > 2 ? string.Join(":", f.Skip(2)) : "", EnteredBy = c.UserDuz,
                        Location = int.TryParse(p[1].Split(':').ElementAtOrDefault(1), out var loc) ? loc : 0,
                    });
                }
                Fire("BEHOIO." + p[0], "");
                return new[] { "1" };
            };
            // IEN, DFN^LOCATION^CAPTUREFM^TYPE^ITEM:VOLUME:COMMENT, or ...^ITEM:@ to mark it entered in error.
            h["BEHOGMY EDIT"] = (c, a, o) =>
            {
                var e = _io.FirstOrDefault(x => x.Ien.ToString() == Arg(a, 0).Split(':')[0]) ?? throw new BrokerException(3, "No intake/output entry " + Arg(a, 0));
                var p = Arg(a, 1).Split('^');
                var f = (p.ElementAtOrDefault(4) ?? "").Split(':');
                if (f.ElementAtOrDefault(1) == "@") e.EnteredInError = true;
                else
                {
                    if (p.ElementAtOrDefault(2) is string fm && fm != "") e.Capture = FromFM(fm);
                    if (f.Length > 1 && f[1] != "") e.Volume = double.Parse(f[1], CultureInfo.InvariantCulture);
                    if (f.Length > 2) e.Comment = string.Join(":", f.Skip(2));
                }
                Fire("BEHOIO." + e.Dfn, "");
                return new[] { "1" };
            };
            // No arguments: the user's BEHOGMY parameters; else all instances of the one named.
            h["BEHOGMY DUSRXPAR"] = (c, a, o) =>
            {
                var prefix = Arg(a, 1) == "" ? "BEHOGMY " : Arg(a, 1).ToUpperInvariant() + "|";
                foreach (var k in _params.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && k.Split('|')[1] == "USR." + c.UserDuz).ToList())
                    _params.Remove(k);
                return new string[0];
            };

            // BEHOGMY parameters: yes/no stored as 1/0, an item pointer "`ID" as the ID; the
            // clinical range in format B as code^description, the excluded IV items as ID^name.
            var getPar = h["CIAVMRPC GETPAR"];
            var setPar = h["CIAVMRPC SETPAR"];
            var getParList = h["CIAVMRPC GETPARLI"];
            h["CIAVMRPC SETPAR"] = (c, a, o) =>
            {
                if (!Arg(a, 0).StartsWith("BEHOGMY ", StringComparison.OrdinalIgnoreCase)) return setPar(c, a, o);
                var value = YesNoParameters.Contains(Arg(a, 0).ToUpperInvariant()) ? (Arg(a, 1).StartsWith("Y", StringComparison.OrdinalIgnoreCase) || Arg(a, 1) == "1" ? "1" : "0") : Arg(a, 1).TrimStart('`');
                return SetPar(Arg(a, 0), Entity(c, Arg(a, 2)), Arg(a, 3), value);
            };
            h["CIAVMRPC GETPAR"] = (c, a, o) =>
            {
                var value = getPar(c, a, o).First();
                if (Arg(a, 0).Equals("BEHOGMY DEFAULT CLINICAL RANGE", StringComparison.OrdinalIgnoreCase) && Arg(a, 3) == "B" && value != "")
                    value += "^" + (ranges.TryGetValue(value, out var d) ? d : "");
                return new[] { value };
            };
            h["CIAVMRPC GETPARLI"] = (c, a, o) =>
            {
                var list = getParList(c, a, o).ToList();
                if (!Arg(a, 0).Equals("BEHOGMY EXCLUDE IV TYPES", StringComparison.OrdinalIgnoreCase)) return list;
                return list.Select((v, i) => i % 2 == 0 ? v : Piece(v, 1) + "^" + (types.FirstOrDefault(t => t[0] == Piece(v, 1))?[2] ?? ""));
            };
        }
    }
}
