/*
 * Stand-in for the remote clinical server: the immunization calls (part 001). Vaccines, lots,
 * lookup lists, the patients' immunizations, refusals, contraindications and state registry records
 * come from the seed files (vaccines.txt, vaccine_lots.txt, imm_lists.txt, immunizations.txt,
 * refusals.txt, contraindications.txt, imm_registry.txt) and are changed by the writes, which fire
 * PCC.<DFN>.IMM, REFUSAL.<DFN>.IMMUNIZATION or CONTRAINDICATION.<DFN>.IMMUNIZATION. The forecast
 * is computed from them: a vaccine is due from its age on, once or again after its interval, unless
 * refused or contraindicated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrokerServer
{
    public partial class Server
    {
        private List<string[]> _vaccines, _lots, _immLists, _contras, _registry;
        private Dictionary<int, string[]> _imms, _refusals;            // V FILE IEN -> SET pieces (0-based)
        private readonly Dictionary<int, string[]> _cases = new Dictionary<int, string[]>();        // DFN -> SETREG pieces
        private readonly Dictionary<int, string[]> _gridPrefs = new Dictionary<int, string[]>();    // DUZ -> IMMHPREF lines
        private readonly Dictionary<string, DateTime> _queried = new Dictionary<string, DateTime>(); // DFN|STATE -> query time
        private int _nextVFile, _nextContra;

        partial void ImmunizationHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> h)
        {
            _vaccines = Rows("vaccines.txt").ToList();
            _lots = Rows("vaccine_lots.txt").ToList();
            _immLists = Rows("imm_lists.txt").ToList();
            _contras = Rows("contraindications.txt").ToList();
            _registry = Rows("imm_registry.txt").ToList();
            _imms = Rows("immunizations.txt").ToDictionary(r => int.Parse(r[4]), r => r);
            _refusals = Rows("refusals.txt").ToDictionary(r => int.Parse(r[0]), r => r);
            _nextVFile = _imms.Keys.Concat(_refusals.Keys).DefaultIfEmpty().Max() + 1;
            _nextContra = _contras.Select(r => int.Parse(r[0])).DefaultIfEmpty().Max() + 1;

            // "FENBEBEX IMM HISTORICAL DISPLAY", , , DUZ -> what IMMHPREF stored for that user
            h["BGOVIMM2 GETIMMHP"] = (c, a, o) => _gridPrefs.TryGetValue(Arg(a, 3).ToIntDef(), out var l) ? l : new string[0];
            // one list argument: the layout lines, stored for the caller
            h["BGOVIMM2 IMMHPREF"] = (c, a, o) =>
            {
                _gridPrefs[c.UserDuz] = (o.FirstOrDefault() as string[] ?? new string[0]).Where(x => x != "").ToArray();
                return new[] { "1" };
            };
            // DFN^C: contraindications; DFN^F: the forecast
            h["BGOVIMM GET"] = (c, a, o) =>
            {
                var dfn = Piece(Arg(a, 0), 1).ToIntDef();
                if (Patients.All(p => p.Dfn != dfn)) return new[] { "-1^Unknown patient" };
                if (Piece(Arg(a, 0), 2) == "C")
                    return _contras.Where(r => r[1] == dfn.ToString()).Select(r => "C^" + r[0] + "^" + VaccineName(r[2]) + "^" + ListName("CONTRA", r[3]) + "^" + ShortDate(r[4]));
                return Forecast(dfn).Select(v => "F^" + v[1] + "^DUE NOW");
            };
            h["BGOVIMM4 GETALL"] = (c, a, o) => History(Arg(a, 0).ToIntDef(), Arg(a, 1));
            h["BGOUTL DICLKUP"] = (c, a, o) => Lookup(Arg(a, 0));
            // DFN^VACCINE IEN -> defaults (volume^VIS date^lot), then the patient's contraindications of it
            h["BGOVIMM LOADIMM"] = (c, a, o) =>
            {
                var v = Vaccine(Piece(Arg(a, 0), 2)) ?? throw new BrokerException(3, "Unknown vaccine");
                var lot = _lots.FirstOrDefault(l => l[1] == v[0] && l[4] == "1" && FromFM(FMDateOf(l[3])) >= Now.Date);
                var defaults = v[6] + "^" + (v[7] == "" ? "" : FMDateOf(v[7])) + "^" + lot?[0];
                return new[] { defaults }.Concat(_contras.Where(r => r[1] == Piece(Arg(a, 0), 1) && r[2] == v[0])
                    .Select(r => r[0] + "^" + ListName("CONTRA", r[3]) + "^" + ShortDate(r[4])));
            };
            h["BGOVIMM LOT"] = (c, a, o) => _lots.Where(l => l[1] == Arg(a, 0) && l[4] == "1").Select(l => l[0] + "^" + l[2] + "^" + FMDateOf(l[3]));
            // DFN, visit string -> the visit's providers: DUZ^NAME^PRIMARY (1/0)
            h["BEHOENCX GETPRV"] = (c, a, o) =>
            {
                var visit = _visits.FirstOrDefault(v => v.Dfn == Arg(a, 0).ToIntDef() && v.VisitStr == Arg(a, 1));
                if (visit == null) return new[] { "-1^No visit" };
                var others = _imms.Values.Where(i => i[0] == visit.Ien.ToString()).SelectMany(i => new[] { i[5], i[19] })
                    .Select(x => x.ToIntDef()).Where(x => x != 0 && x != visit.ProviderIen).Distinct();
                return new[] { visit.ProviderIen + "^" + User(visit.ProviderIen)?.Name + "^1" }.Concat(others.Select(d => d + "^" + User(d)?.Name + "^0"));
            };
            h["BEHOUSCX HASKEYS"] = (c, a, o) => new[] { User(Arg(a, 1).ToIntDef())?.Keys.Contains(Arg(a, 0)) == true ? "1" : "0" };
            h["BGOVIMM2 GETELIG"] = (c, a, o) => _immLists.Where(r => r[0] == "ELIG").Select(r => "ELIG^" + r[1] + "^" + r[2]);
            // DFN -> site is a known facility (1/0)^patient's age in years^eligibility a child gets
            h["BGOVIMM GETVFC"] = (c, a, o) =>
            {
                var p = Patients.FirstOrDefault(x => x.Dfn == Arg(a, 0).ToIntDef());
                var age = p == null ? 0 : (int)((Now - p.DOB).TotalDays / 365.25);
                var site = _immLists.Any(r => r[0] == "FACILITY" && r[1] == SiteHandle.ToString()) ? "1" : "0";
                return new[] { site + "^" + age + "^" + _immLists.FirstOrDefault(r => r[0] == "ELIG" && r.ElementAtOrDefault(3) == "1")?[2] };
            };
            h["BGOVIMM GETCONT"] = (c, a, o) => _immLists.Where(r => r[0] == "CONTRA").Select(r => r[1] + "^" + r[2]);
            h["BGOREF GETREA"] = (c, a, o) => Arg(a, 0).Equals("Immunization", StringComparison.OrdinalIgnoreCase)
                ? _immLists.Where(r => r[0] == "REFUSAL").Select(r => r[1] + "^" + r[2]) : new string[0];
            h["BGOVIMM SET"] = (c, a, o) => new[] { SaveImmunization(Arg(a, 0).Split('^')) };
            // DFN^VACCINE IEN^REASON ID[^VISIT DATE]
            h["BGOVIMM SETCONT"] = (c, a, o) =>
            {
                var p = Arg(a, 0).Split('^');
                if (Patients.All(x => x.Dfn.ToString() != p[0]) || Vaccine(p.ElementAtOrDefault(1)) == null || ListName("CONTRA", p.ElementAtOrDefault(2)) == "")
                    return new[] { "-1^Invalid contraindication" };
                if (!_contras.Any(r => r[1] == p[0] && r[2] == p[1] && r[3] == p[2]))
                    _contras.Add(new[] { (_nextContra++).ToString(), p[0], p[1], p[2], p.ElementAtOrDefault(3) ?? "" });
                Fire("CONTRAINDICATION." + p[0] + ".IMMUNIZATION", "");
                return new[] { "1" };
            };
            h["BGOVIMM DELCONT"] = (c, a, o) =>
            {
                var r = _contras.FirstOrDefault(x => x[0] == Arg(a, 0));
                if (r == null) return new[] { "-1^No such contraindication" };
                _contras.Remove(r);
                Fire("CONTRAINDICATION." + r[1] + ".IMMUNIZATION", "");
                return new[] { "1" };
            };
            h["BGOREF SET"] = (c, a, o) => new[] { SaveRefusal(Arg(a, 0).Split('^')) };
            // V FILE IEN -> the primary provider of the entry's visit: DUZ^NAME, or "" without a visit
            h["BGOVIMM PRIPRV"] = (c, a, o) =>
            {
                if (!_imms.TryGetValue(Arg(a, 0).ToIntDef(), out var i) && !_refusals.ContainsKey(Arg(a, 0).ToIntDef())) return new[] { "-1^No such entry" };
                var visit = i == null ? null : _visits.FirstOrDefault(v => v.Ien.ToString() == i[0]);
                return new[] { visit == null ? "" : visit.ProviderIen + "^" + User(visit.ProviderIen)?.Name };
            };
            h["BGOVIMM DEL"] = (c, a, o) =>
            {
                if (!_imms.TryGetValue(Arg(a, 0).ToIntDef(), out var i)) return new[] { "-1^No such immunization" };
                _imms.Remove(Arg(a, 0).ToIntDef());
                Fire("PCC." + i[2] + ".IMM", "");
                return new[] { "1" };
            };
            h["BGOREF DEL"] = (c, a, o) =>
            {
                if (!_refusals.TryGetValue(Arg(a, 0).ToIntDef(), out var r)) return new[] { "-1^No such refusal" };
                _refusals.Remove(Arg(a, 0).ToIntDef());
                Fire("REFUSAL." + r[3] + ".IMMUNIZATION", "");
                return new[] { "1" };
            };
            // DFN^1: due letter; DFN^2: official record
            h["BGOVIMM PRINT"] = (c, a, o) =>
            {
                var p = Patients.FirstOrDefault(x => x.Dfn == Piece(Arg(a, 0), 1).ToIntDef());
                if (p == null) return new[] { "Unknown patient" };
                if (Piece(Arg(a, 0), 2) == "1")
                {
                    var due = Forecast(p.Dfn).Select(v => "   " + v[1]).ToList();
                    return new[] { "Dear " + p.Name + ",", "" }.Concat(due.Count == 0 ? new[] { "No immunizations are due at this time." }
                        : new[] { "Our records show that these immunizations are due:" }.Concat(due));
                }
                return new[] { "OFFICIAL IMMUNIZATION RECORD", p.Name + "   DOB: " + p.DOB.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), "" }
                    .Concat(Given(p.Dfn).Select(i => ShortDate(i[8]) + "  " + VaccineName(i[3]) + "  " + Place(i)));
            };
            h["BGOVIMM PROFILE"] = (c, a, o) =>
            {
                var dfn = Arg(a, 0).ToIntDef();
                var due = Forecast(dfn).Select(v => "   " + v[1]).ToList();
                return new[] { "\u001EIMMUNIZATION PROFILE: " + Patients.FirstOrDefault(x => x.Dfn == dfn)?.Name, "Given:" }
                    .Concat(Given(dfn).Select(i => "   " + ShortDate(i[8]) + "  " + VaccineName(i[3])))
                    .Concat(new[] { "Due:" }).Concat(due.Count == 0 ? new[] { "   none" } : due);
            };
            h["BGOUTL GETRPT"] = (c, a, o) =>
            {
                var v = _visits.FirstOrDefault(x => x.Ien == Arg(a, 0).ToIntDef());
                if (v == null) return new[] { "No visit " + Arg(a, 0) };
                return new[] { "VISIT " + v.Ien + ": " + v.DateTime.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture) + "  " + v.LocationName,
                    "Provider: " + User(v.ProviderIen)?.Name, "Service category: " + v.ServiceCategory, "Immunizations:" }
                    .Concat(_imms.Values.Where(i => i[0] == v.Ien.ToString()).Select(i => "   " + VaccineName(i[3]) + "  " + i[13] + "  " + i[14] + " mL"));
            };
            // DFN, state -> that registry's profile of the patient
            h["BGOVIMM5 STATEPRO"] = (c, a, o) =>
            {
                var error = _registry.FirstOrDefault(r => r[0] == Arg(a, 1) && r[1] == "");
                var head = new[] { "STATE IMMUNIZATION PROFILE (" + Arg(a, 1) + ")", Patients.FirstOrDefault(x => x.Dfn == Arg(a, 0).ToIntDef())?.Name };
                if (error != null) return head.Concat(new[] { error[4] });
                if (!_queried.ContainsKey(Arg(a, 0) + "|" + Arg(a, 1))) return head.Concat(new[] { "No query has been sent to this registry for the patient." });
                return head.Concat(_registry.Where(r => r[0] == Arg(a, 1) && r[1] == Arg(a, 0)).Select(r => ShortDate(r[3]) + "  " + VaccineName(r[2])));
            };
            // DFN -> sends the patient's query to every registry of the site
            h["BGOVIMM4 QUERY"] = (c, a, o) =>
            {
                var p = Patients.FirstOrDefault(x => x.Dfn == Arg(a, 0).ToIntDef());
                var states = GetPar(c, "FENBEBEX IMM STATE REGISTRY", "", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (p == null) throw new BrokerException(4, "Unknown patient " + Arg(a, 0));
                if (states.Length == 0) return new[] { "No state registry is set up for this site" };
                foreach (var s in states) _queried[p.Dfn + "|" + s] = Now;
                return new[] { "Query sent for " + p.Name };
            };
            h["BGOVIMM GETCASE"] = (c, a, o) => CaseRecord(Arg(a, 0).ToIntDef());
            // DFN^CASE MANAGER^GUARDIAN^OTHER INFO^ACTIVE (1/"")^INACTIVE DATE^REASON LETTER^MOVED TO^FORECAST INDEX^HBSAG LETTER
            h["BGOVIMM SETREG"] = (c, a, o) =>
            {
                var p = Arg(a, 0).Split('^');
                if (User(c.UserDuz)?.Keys.Contains("BIZ MANAGER") != true) return new[] { "-1^You do not hold the BIZ MANAGER key" };
                if (Patients.All(x => x.Dfn.ToString() != p[0])) return new[] { "-1^Unknown patient" };
                if (p[1] != "" && User(p[1].ToIntDef())?.Keys.Contains("BIZ MANAGER") != true) return new[] { "-1^Not a case manager" };
                _cases[int.Parse(p[0])] = p;
                return new[] { "1" };
            };
        }

        private string[] Vaccine(string ien) => _vaccines.FirstOrDefault(v => v[0] == ien);
        private string VaccineName(string ien) => Vaccine(ien)?[1] ?? "";
        private string ListName(string list, string id) => _immLists.FirstOrDefault(r => r[0] == list && r[1] == id)?[2] ?? "";
        /// <summary>A FileMan date/time ("3261218.143" or "3261218"); 0 or unreadable: the earliest date.</summary>
        private static DateTime FromFM(string fm) => FMDateToDate(fm) ?? DateTime.MinValue;
        private static string ShortDate(string fm) => FMDateToDate(fm)?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) ?? "";

        private static DateTime? FMDateToDate(string fm)
        {
            var p = (fm ?? "").Split('.');
            if (!int.TryParse(p[0], out var d) || d < 1000000) return null;
            var t = p.Length > 1 ? p[1].PadRight(6, '0') : "000000";
            // FileMan writes a date known only to its month with day 00; here such a date is read
            // as the 1st of that month, so it sorts and prints as a full date.
            return new DateTime(1700 + d / 10000, d / 100 % 100, Math.Max(1, d % 100), int.Parse(t.Substring(0, 2)), int.Parse(t.Substring(2, 2)), int.Parse(t.Substring(4, 2)));
        }

        /// <summary>The patient's immunizations, oldest first.</summary>
        private IEnumerable<string[]> Given(int dfn) => _imms.Values.Where(i => i[2] == dfn.ToString()).OrderBy(i => FromFM(i[8]));

        /// <summary>Where an immunization was given: the facility, the other location, or the visit's location.</summary>
        private string Place(string[] i) =>
            i[6] != "" ? ListName("FACILITY", i[6]) : i[7] != "" ? i[7] : _visits.FirstOrDefault(v => v.Ien.ToString() == i[0])?.LocationName ?? "";

        /// <summary>The vaccines due for the patient now.</summary>
        private IEnumerable<string[]> Forecast(int dfn)
        {
            var p = Patients.FirstOrDefault(x => x.Dfn == dfn);
            if (p == null) return new string[0][];
            var months = (Now.Year - p.DOB.Year) * 12 + Now.Month - p.DOB.Month;
            return _vaccines.Where(v => v[5] != "1" && v[8] != "" && months >= int.Parse(v[8])
                && !_refusals.Values.Any(r => r[3] == p.Dfn.ToString() && r[2] == v[0])
                && !_contras.Any(r => r[1] == p.Dfn.ToString() && r[2] == v[0])
                && !Given(dfn).Any(i => i[3] == v[0] && (v[9] == "" || FromFM(i[8]).AddMonths(int.Parse(v[9])) > Now)));
        }

        private IEnumerable<string> History(int dfn, string states)
        {
            var lines = new List<string>();
            foreach (var i in Given(dfn))
            {
                var visit = _visits.FirstOrDefault(v => v.Ien.ToString() == i[0]);
                var v = Vaccine(i[3]);
                lines.Add(string.Join("^", "I", i[4], i[0], i[3], v?[1], v?[4], i[8], visit == null ? i[8] : FMDate(visit.DateTime),
                    i[1] == "1" ? "E" : visit?.ServiceCategory, i[5], User(i[5].ToIntDef())?.Name, i[6], Place(i),
                    _lots.FirstOrDefault(l => l[0] == i[9])?[2], i[13], i[14], ListName("REACTION", i[10]), i[12], i[11], ShortDate(i[18]),
                    i[16], i[15] == "1" ? i[4] : "", i[17], i[19], User(i[19].ToIntDef())?.Name, visit?.Locked == true ? "1" : "0", ""));
            }
            foreach (var r in _refusals.Values.Where(x => x[3] == dfn.ToString()))
                lines.Add(string.Join("^", "R", r[0], "", r[2], VaccineName(r[2]), r[4], r[6], User(r[6].ToIntDef())?.Name, ListName("REFUSAL", r[7]), r[5], "0"));
            foreach (var state in states.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var error = _registry.FirstOrDefault(x => x[0] == state && x[1] == "");
                if (error != null) { lines.Add("E^" + state + "^" + error[4]); continue; }
                if (!_queried.TryGetValue(dfn + "|" + state, out var when)) { lines.Add("D^" + state + "^Not queried"); continue; }
                lines.Add("D^" + state + "^Queried " + when.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture));
                // Records only the registry holds: no local dose of the vaccine on that day.
                foreach (var x in _registry.Where(x => x[0] == state && x[1] == dfn.ToString()
                    && !Given(dfn).Any(i => i[3] == x[2] && FromFM(i[8]).Date == FromFM(x[3]).Date)))
                    lines.Add(string.Join("^", "I", "", "", x[2], VaccineName(x[2]), Vaccine(x[2])?[4], x[3], x[3], "E", "", "", "", state + " REGISTRY",
                        "", "", "", "", "", "", "", "", "", "", "", "", "1", state));
            }
            return lines;
        }

        /// <summary>file^text^^^max^index^screen^flag^fields, with "~" for "^" in the screen.</summary>
        private IEnumerable<string> Lookup(string request)
        {
            var f = request.Split('^');
            var text = f.ElementAtOrDefault(1) ?? "";
            var screen = f.ElementAtOrDefault(6) ?? "";
            var max = (f.ElementAtOrDefault(4) ?? "").ToIntDef(int.MaxValue);
            Func<string, bool> match = name => name.StartsWith(text, StringComparison.OrdinalIgnoreCase);
            switch (f[0])
            {
                case "9999999.14":
                    return _vaccines.Where(v => match(v[1]) || match(v[2]))
                        .Where(v => !screen.Contains("'$P(~(0),~,7)") || v[5] != "1")
                        .Where(v => !screen.Contains("AUTTIML") || _lots.Any(l => l[1] == v[0] && l[4] == "1"))
                        .Select(v => string.Join("^", v[0], v[1], v[2], v[3], v[4], v[5]));
                case "200":
                    return Users.Where(u => match(u.Name))
                        .Where(u => !screen.Contains("ACTPRV") || u.Keys.Contains("PROVIDER"))
                        .Where(u => !screen.Contains("\"ORES\"") || u.Keys.Contains("ORES"))
                        .Where(u => !screen.Contains("BIMGR") || u.Keys.Contains("BIZ MANAGER"))
                        .OrderBy(u => u.Name).Take(max).Select(u => u.Duz + "^" + u.Name);
                case "4":
                    return _immLists.Where(r => r[0] == "FACILITY" && match(r[2])).Take(max).Select(r => r[1] + "^" + r[2]);
                case "9002084.8":
                    return _immLists.Where(r => r[0] == "REACTION" && match(r[2])).Select(r => r[1] + "^" + r[2]);
                default:
                    return new string[0];
            }
        }

        /// <summary>BGOVIMM SET's 20 pieces; piece 5 empty adds an entry, else updates that one.</summary>
        private string SaveImmunization(string[] p)
        {
            if (p.Length < 20) return "-1^Expected 20 pieces";
            if (Patients.All(x => x.Dfn.ToString() != p[2])) return "-1^Unknown patient";
            if (Vaccine(p[3]) == null) return "-1^Unknown vaccine";
            if (User(p[5].ToIntDef()) == null) return "-1^Unknown provider";
            if (FMDateToDate(p[8]) == null) return "-1^No immunization date";
            if (p[1] != "1" && _visits.All(v => v.Ien.ToString() != p[0] || v.Dfn.ToString() != p[2])) return "-1^A current immunization needs the patient's visit";
            if (p[1] != "1" && _visits.Any(v => v.Ien.ToString() == p[0] && v.Locked)) return "-1^The visit is locked";
            var ien = p[4] == "" ? _nextVFile++ : p[4].ToIntDef();
            if (p[4] != "" && !_imms.ContainsKey(ien)) return "-1^No such immunization";
            p[4] = ien.ToString();
            _imms[ien] = p.Take(20).ToArray();
            Fire("PCC." + p[2] + ".IMM", "");
            return ien.ToString();
        }

        /// <summary>BGOREF SET's 8 pieces; piece 1 empty adds a refusal, else updates that one.</summary>
        private string SaveRefusal(string[] p)
        {
            if (p.Length < 8) return "-1^Expected 8 pieces";
            if (Patients.All(x => x.Dfn.ToString() != p[3])) return "-1^Unknown patient";
            if (FMDateToDate(p[4]) == null) return "-1^No event date";
            if (ListName("REFUSAL", p[7]) == "") return "-1^Unknown reason";
            var ien = p[0] == "" ? _nextVFile++ : p[0].ToIntDef();
            if (p[0] != "" && !_refusals.ContainsKey(ien)) return "-1^No such refusal";
            p[0] = ien.ToString();
            _refusals[ien] = p.Take(8).ToArray();
            Fire("REFUSAL." + p[3] + ".IMMUNIZATION", "");
            return ien.ToString();
        }

        /// <summary>The 15 lines GETCASE gives, from what SETREG stored (active, empty, when nothing was).</summary>
        private IEnumerable<string> CaseRecord(int dfn)
        {
            if (Patients.All(x => x.Dfn != dfn)) return new[] { "-1^Unknown patient" };
            var p = _cases.TryGetValue(dfn, out var s) ? s : new[] { dfn.ToString(), "", "", "", "1", "", "", "", "0", "U" };
            var lines = new string[15].Select(x => "").ToArray();
            if (p[4] != "1" && DateTime.TryParse(p[5], out var inactive))
            {
                lines[0] = inactive.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture);
                lines[8] = p[7];
                lines[14] = ListName("CASEREASON", p[6]);
            }
            lines[3] = p[2];
            lines[4] = User(p[1].ToIntDef())?.Name ?? "";
            lines[5] = p[1];
            lines[6] = ListName("HBSAG", p[9]);
            lines[10] = p[3];
            lines[12] = ListName("CASEFORECAST", p[8] == "" ? "0" : p[8]);
            return lines;
        }
    }

    internal static class ImmunizationText
    {
        public static int ToIntDef(this string s, int deflt = 0) => int.TryParse(s, out var i) ? i : deflt;
    }
}
