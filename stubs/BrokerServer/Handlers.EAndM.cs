/*
 * Stand-in for the remote clinical server, E&M coding (007): stop codes, first visits, the E&M
 * service levels and options of each type, the visit's V CPT entries (read, written, deleted: each
 * write fires VISIT.<visit>.CPT), long CPT names and each user's grid columns. Seed data:
 * Data/em_*.txt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrokerServer
{
    public partial class Server
    {
        private class VCpt
        {
            public int Ien, Visit; public string Code, Quantity, Minutes, Narrative;
        }

        private readonly List<VCpt> _vcpts = new List<VCpt>();
        private readonly Dictionary<int, string[]> _emColumns = new Dictionary<int, string[]>();
        private int _nextVCpt;

        partial void EAndMHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> h)
        {
            var clinics = Rows("em_clinics.txt").ToList();      // LOCATION^STOP CODE^DEFAULT TYPE
            var levels = Rows("em_levels.txt").ToList();        // TYPE^LEVEL^NAME
            var cpts = Rows("em_cpt.txt").ToList();             // CODE^IEN^SHORT NAME^LONG NAME
            var options = Rows("em_options.txt").ToList();      // LEVEL^CODE^HISTORY^MDM^TIME^AGE^PATIENT^MINUTES
            _vcpts.AddRange(Rows("em_vcpt.txt").Select(r => new VCpt
            {
                Ien = int.Parse(r[0]), Visit = int.Parse(r[1]), Code = r[2], Quantity = r[3], Minutes = r[4],
                Narrative = cpts.FirstOrDefault(x => x[0] == r[2])?[2] ?? ""
            }));
            _nextVCpt = _vcpts.Select(x => x.Ien).DefaultIfEmpty(500).Max() + 1;
            Func<string, Visit> visit = ien => _visits.FirstOrDefault(v => v.Ien.ToString() == ien);
            Func<string, string[]> cpt = codeOrIen => cpts.FirstOrDefault(x => x[1] == codeOrIen) ?? cpts.FirstOrDefault(x => x[0] == codeOrIen);
            Func<VCpt, string, string> fire = (e, flag) =>
            {
                Fire("VISIT." + e.Visit + ".CPT", e.Ien + "^" + cpt(e.Code)?[1] + "^" + flag + "^" + e.Code);
                return e.Ien.ToString();
            };

            // visit -> the stop code of its clinic
            h["BGOUTL VCLN"] = (c, a, o) => new[]
            {
                visit(Arg(a, 0)) is Visit v ? clinics.FirstOrDefault(x => x[0] == v.LocationIen.ToString())?[1] ?? "" : "-1^Unknown visit " + Arg(a, 0)
            };
            // DFN -> 1 when the patient has no visit before the latest one (a new patient)
            h["BGOUTL FIRVIS"] = (c, a, o) => new[]
            {
                !Patients.Any(p => p.Dfn.ToString() == Arg(a, 0)) ? "-1^Unknown patient " + Arg(a, 0)
                    : _visits.Count(v => v.Dfn.ToString() == Arg(a, 0)) <= 1 ? "1" : "0"
            };
            // stop code, type ("" for the stop code's default type) -> TYPE^^LEVEL^NAME^OPTION COUNT
            h["BGOVEM GETSL"] = (c, a, o) =>
            {
                var type = Arg(a, 1) != "" ? Arg(a, 1) : Arg(a, 0) == "" ? "" : clinics.FirstOrDefault(x => x[1] == Arg(a, 0))?[2] ?? "";
                return levels.Where(l => l[0] == type).Select(l => l[0] + "^^" + l[1] + "^" + l[2] + "^" + options.Count(x => x[0] == l[1]));
            };
            // TYPE;LEVEL, DFN -> the option count, then CODE^DESCRIPTION^HISTORY^MDM^TIME^AGE^PATIENT^MINUTES^CPT IEN
            h["BGOVEM GETDATA"] = (c, a, o) =>
            {
                var rows = options.Where(x => x[0] == Arg(a, 0).Split(';').Last() && levels.Any(l => l[1] == x[0] && l[0] == Arg(a, 0).Split(';')[0])).ToList();
                return new[] { rows.Count.ToString() }.Concat(rows.Select(x =>
                    x[1] + "^" + cpt(x[1])?[2] + "^" + x[2] + "^" + x[3] + "^" + x[4] + "^" + x[5] + "^" + x[6] + "^" + x[7] + "^" + cpt(x[1])?[1]));
            };
            // DFN^^VISIT^MEDICAL -> the visit's V CPT entries, 19 pieces each
            h["BGOVCPT GET"] = (c, a, o) =>
            {
                var v = visit(Piece(Arg(a, 0), 3));
                if (v == null || v.Dfn.ToString() != Piece(Arg(a, 0), 1)) return new string[0];
                return _vcpts.Where(e => e.Visit == v.Ien).Select(e => string.Join("^", FMDate(v.DateTime), SiteHandle, SiteName, e.Code,
                    cpt(e.Code)?[2], e.Narrative, "", "", "", "", e.Ien, v.Ien, cpt(e.Code)?[1], e.Quantity,
                    User(v.ProviderIen)?.Name, "", "", v.Locked ? "1" : "0", "9000010.18"));
            };
            // VISIT^CPT IEN or code^DFN^^QUANTITY^^^^^^MINUTES;INTERVAL^NARRATIVE -> the new V CPT IEN
            h["BGOVCPT SET"] = (c, a, o) =>
            {
                var p = Arg(a, 0).Split('^');
                var v = visit(p[0]);
                var code = cpt(p.ElementAtOrDefault(1) ?? "");
                if (v == null || v.Dfn.ToString() != p.ElementAtOrDefault(2)) return new[] { "-1^Unknown visit " + p[0] };
                if (v.Locked) return new[] { "-1^Visit " + v.Ien + " is locked" };
                if (code == null) return new[] { "-1^Unknown CPT " + p.ElementAtOrDefault(1) };
                var e = new VCpt
                {
                    Ien = _nextVCpt++, Visit = v.Ien, Code = code[0],
                    Quantity = p.ElementAtOrDefault(4) ?? "", Minutes = (p.ElementAtOrDefault(10) ?? "").Split(';')[0],
                    Narrative = p.ElementAtOrDefault(11) is string n && n != "" ? n : code[2]
                };
                _vcpts.Add(e);
                return new[] { fire(e, "0") };
            };
            // V CPT IEN -> nothing; the entry is gone
            h["BGOVCPT DEL"] = (c, a, o) =>
            {
                var e = _vcpts.FirstOrDefault(x => x.Ien.ToString() == Arg(a, 0));
                if (e == null) return new[] { "-1^Unknown V CPT entry " + Arg(a, 0) };
                if (visit(e.Visit.ToString()).Locked) return new[] { "-1^Visit " + e.Visit + " is locked" };
                _vcpts.Remove(e);
                fire(e, "2");
                return new string[0];
            };
            h["BGOCPTPR GETLNAME"] = (c, a, o) => new[] { cpt(Arg(a, 0))?[3] ?? "" };
            // the user's column lines as COLORDER stored them
            h["BGOVEM GETCOLOR"] = (c, a, o) => _emColumns.TryGetValue(c.UserDuz, out var lines) ? lines : new string[0];
            // one list argument: column lines (ID^INDEX^HIDDEN^SORT^SORT ORDER) after an empty first one
            h["BGOVEM COLORDER"] = (c, a, o) =>
            {
                _emColumns[c.UserDuz] = (o.ElementAtOrDefault(0) as string[] ?? new string[0]).Where(x => x != "").ToArray();
                return new[] { "1" };
            };
        }
    }
}
