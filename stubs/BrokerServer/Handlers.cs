/*
 * Stand-in for the remote clinical server: the handlers of the named calls, each computing its reply
 * lines from the seed data and the writes made so far. Arguments come as text (a[i]) and as passed (o[i]).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrokerServer
{
    public partial class Server
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string[]> _reviews = new List<string[]>(); // IEN^TYPE^DFN^VISITSTR^EVENTDT^PROVIDER
        private int _nextReview = 1;

        private Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> Handlers()
        {
            var packages = Rows("packages.txt").ToDictionary(r => r[0], r => r[1] + "^" + r[2] + "^" + r[3], StringComparer.OrdinalIgnoreCase);
            var reviewTypes = Rows("chartreview_types.txt").ToList();   // TYPE^TEXT^DOMAIN
            var clinical = Rows("clinical.txt").ToList();               // DFN^DOMAIN^TEXT^ACTIVE
            var domainNames = new Dictionary<string, string> { { "P", "PROBLEMS" }, { "A", "ALLERGIES" }, { "M", "MEDICATIONS" } };
            return new Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>>
            {
                ["ORWD DT"] = (c, a, o) => new[] { FMDateOf(Arg(a, 0)) },
                ["BEHUTIL CVERPAT"] = (c, a, o) => new[] { packages.TryGetValue(Arg(a, 0), out var v) ? v : "0^0" },
                ["CIANBRPC GETSESSN"] = (c, a, o) => _sessions.Select(Row),
                ["CIANBEVT GETSUBSC"] = (c, a, o) => _sessions.Where(s => s.Subscriptions.Contains(Arg(a, 0))).Select(Row),
                // param, entity, instance[, format]
                ["CIAVMRPC GETPAR"] = (c, a, o) => new[] { GetPar(c, Arg(a, 0), Arg(a, 1), Arg(a, 2)) },
                // param, value, entity, instance
                ["CIAVMRPC SETPAR"] = (c, a, o) => SetPar(Arg(a, 0), Entity(c, Arg(a, 2)), Arg(a, 3), Arg(a, 1)),
                // param, entity, format: pairs of lines, the instance then its value
                ["CIAVMRPC GETPARLI"] = (c, a, o) => Levels(c, Arg(a, 1))
                    .Select(e => _params.Where(p => p.Key.StartsWith(Key(Arg(a, 0), e, ""), StringComparison.OrdinalIgnoreCase)).ToList())
                    .FirstOrDefault(l => l.Count > 0)?
                    .OrderBy(p => p.Key.Split('|')[2].PadLeft(9)).SelectMany(p => new[] { p.Key.Split('|')[2], Arg(a, 2) == "B" ? p.Value + "^" + p.Value : p.Value }) ?? new string[0],
                ["BGOUTL GETPARM"] = (c, a, o) => new[] { GetPar(c, Arg(a, 0), "", "") },
                ["BGOUTL SETPARM"] = (c, a, o) => SetPar(Piece(Arg(a, 0), 1), Entity(c, "USR"), "", Piece(Arg(a, 0), 2)),
                // keys|...^params|... -> one 1/0 per key, then per parameter "user has it~class that has it"
                ["BGOUTL CHKSEC"] = (c, a, o) =>
                {
                    var cls = _userClass.TryGetValue(c.UserDuz, out var k) ? k : "";
                    var keys = Piece(Arg(a, 0), 1).Split('|').Where(x => x != "")
                        .Select(x => User(c.UserDuz)?.Keys.Contains(x) == true ? "1" : "0");
                    var pars = Piece(Arg(a, 0), 2).Split('|').Where(x => x != "")
                        .Select(x => (Value(x, "USR." + c.UserDuz, "1") == "1" ? "1" : "0") + "~" + (cls != "" && Value(x, "CLS." + cls, "1") == "1" ? cls : ""));
                    return new[] { string.Join("|", keys) + "^" + string.Join("|", pars) };
                },
                ["BGOVUPD2 GETTYP"] = (c, a, o) => reviewTypes.Where(t => Arg(a, 0).Contains(t[2])).Select(t => t[0] + "^" + t[1]),
                // VISITSTR^USER^DOMAINS^DFN -> per domain letter the saved reviews, or one NEED REVIEW row
                ["BGOVUPD2 REVIEW"] = (c, a, o) => Piece(Arg(a, 0), 3).Select(d => d.ToString()).Where(domainNames.ContainsKey).SelectMany(d =>
                {
                    var active = clinical.Any(r => r[0] == Piece(Arg(a, 0), 4) && r[1] == d && r[3] == "1") ? "1" : "0";
                    var saved = _reviews.Where(r => r[3] == Piece(Arg(a, 0), 1) && r[2] == Piece(Arg(a, 0), 4))
                        .Select(r => new { r, t = reviewTypes.First(t => t[0] == r[1]) }).Where(x => x.t[2] == d)
                        .Select(x => d + "^" + x.r[0] + "^" + x.t[1] + "^" + active).ToList();
                    return saved.Count > 0 ? saved : new List<string> { d + "^0^" + domainNames[d] + " NEED REVIEW^" + active };
                }),
                // ESIGID^VFILEIEN^DFN^VISITSTR^EVENTDT^PROVIDER^ORD^DOM -> the record IEN, or -1^reason
                ["BGOVUPD SET"] = (c, a, o) =>
                {
                    var p = Arg(a, 0).Split('^');
                    if (p.Length < 6) return new[] { "-1^Missing parameters" };
                    if (!reviewTypes.Any(t => t[0] == p[0])) return new[] { "-1^Unknown action type" };
                    if (!Patients.Any(x => x.Dfn.ToString() == p[2])) return new[] { "-1^Unknown patient" };
                    var rec = p[1] == "0" || p[1] == "" ? null : _reviews.FirstOrDefault(r => r[0] == p[1]);
                    if (rec == null && p[1] != "0" && p[1] != "") return new[] { "-1^Unknown record " + p[1] };
                    if (rec == null) _reviews.Add(rec = new[] { (_nextReview++).ToString(), "", "", "", "", "" });
                    Array.Copy(new[] { p[0], p[2], p[3], p[4], p[5] }, 0, rec, 1, 5);
                    return new[] { rec[0] };
                },
            };
        }

        private static string Arg(string[] a, int i) => i < a.Length ? a[i] : "";

        private static string Piece(string s, int n) { var p = s.Split('^'); return n <= p.Length ? p[n - 1] : ""; }

        private static string Key(string param, string entity, string instance) => param.ToUpperInvariant() + "|" + entity.ToUpperInvariant() + "|" + instance;

        private string Value(string param, string entity, string instance) =>
            _params.TryGetValue(Key(param, entity, instance == "" ? "1" : instance), out var v) ? v : null;

        /// <summary>An entity as the caller names it ("USR", "SYS", "" for all levels) to stored levels, most specific first.</summary>
        private IEnumerable<string> Levels(CallContext c, string entity)
        {
            if (entity != "") return new[] { Entity(c, entity) };
            var cls = _userClass.TryGetValue(c.UserDuz, out var k) && k != "" ? new[] { "CLS." + k } : new string[0];
            return new[] { "USR." + c.UserDuz }.Concat(cls).Concat(new[] { "SYS", "PKG" });
        }

        private static string Entity(CallContext c, string entity) =>
            entity.Equals("USR", StringComparison.OrdinalIgnoreCase) ? "USR." + c.UserDuz : entity == "" ? "SYS" : entity;

        private string GetPar(CallContext c, string param, string entity, string instance) =>
            Levels(c, entity).Select(e => Value(param, e, instance)).FirstOrDefault(v => v != null) ?? "";

        private IEnumerable<string> SetPar(string param, string entity, string instance, string value)
        {
            if (param == "") throw new BrokerException(3, "No parameter name given");
            _params[Key(param, entity, instance == "" ? "1" : instance)] = value;
            return new string[0];
        }

        /// <summary>"N"/"NOW": now; "T" with an optional +/-days: today; otherwise a date text; -1 when unreadable.</summary>
        private string FMDateOf(string text)
        {
            text = text.Trim().ToUpperInvariant();
            if (text == "N" || text == "NOW") return FMDate(Now);
            // Only a bare whole-number day offset after T is read here. FileMan's date reader also
            // accepts offsets with a unit, such as T+2W. This stub sends such input through the
            // int.TryParse and DateTime.TryParse checks, both of which fail, so it returns -1.
            if (text.StartsWith("T") && (text.Length == 1 || int.TryParse(text.Substring(1), out _)))
                return FMDate(Now.Date.AddDays(text.Length == 1 ? 0 : int.Parse(text.Substring(1))));
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? FMDate(d) : "-1";
        }
    }
}
