/*
 * Stand-in for the remote clinical server: one handler per named call the suite makes, computed
 * from the seed data in Data/ and from earlier writes. The session stand-in (stubs/CIA_CSS) calls it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BrokerServer
{
    /// <summary>An error as the broker reports it: a code and a text.</summary>
    public class BrokerException : Exception
    {
        public int Code { get; }
        public BrokerException(int code, string message) : base(message) { Code = code; }
    }

    /// <summary>Who makes a call: the broker session and its signed-in user.</summary>
    public class CallContext
    {
        public int SessionId { get; set; }
        public int UserDuz { get; set; }
    }

    public class Patient
    {
        public int Dfn { get; set; }
        public string Name { get; set; }
        public DateTime DOB { get; set; }
        public bool IsInpatient { get; set; }
        public DateTime AdmitDate { get; set; }
    }

    public class Visit
    {
        public int Ien { get; set; }
        internal int Dfn { get; set; }
        public DateTime DateTime { get; set; }
        public int LocationIen { get; set; }
        public string LocationName { get; set; }
        public int ProviderIen { get; set; }
        public string ServiceCategory { get; set; }
        public bool Locked { get; set; }
        /// <summary>location;FileMan date/time;service category</summary>
        public string VisitStr { get; set; }
    }

    public class User
    {
        public int Duz { get; set; }
        public string Name { get; set; }
        public ISet<string> Keys { get; set; }
    }

    public partial class Server
    {
        /// <summary>Every event the server fires: (event type, stub).</summary>
        public event Action<string, string> EventFired;

        private readonly string _dir;
        private readonly Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> _handlers;
        private readonly List<Session> _sessions = new List<Session>();
        private int _nextSession = 1;

        private class Session
        {
            public int Id; public int Duz; public string Station, Process; public DateTime LoginTime;
            public ISet<string> Subscriptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        public Server()
        {
            _dir = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "Data");
            var locations = Rows("locations.txt").ToDictionary(r => int.Parse(r[0]), r => r[1]);
            Patients = Rows("patients.txt").Select(r => new Patient
            {
                Dfn = int.Parse(r[0]), Name = r[1], DOB = Date(r[2]), IsInpatient = r[3] == "1",
                AdmitDate = r.Length > 4 && r[4] != "" ? Date(r[4]) : default(DateTime)
            }).ToList();
            _visits = Rows("visits.txt").Select(r => new Visit
            {
                Ien = int.Parse(r[0]), Dfn = int.Parse(r[1]), DateTime = Date(r[2]), LocationIen = int.Parse(r[3]),
                LocationName = locations[int.Parse(r[3])], ProviderIen = int.Parse(r[4]), ServiceCategory = r[5], Locked = r[6] == "1",
                VisitStr = r[3] + ";" + FMDate(Date(r[2])) + ";" + r[5]
            }).ToList();
            Users = Rows("users.txt").Select(r => new User
            {
                Duz = int.Parse(r[0]), Name = r[1],
                Keys = new HashSet<string>(r[2].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase)
            }).ToList();
            _userClass = Rows("users.txt").ToDictionary(r => int.Parse(r[0]), r => r.Length > 3 ? r[3] : "");
            var site = Rows("site.txt").First();
            SiteHandle = int.Parse(site[0]);
            SiteName = site[1];
            foreach (var r in Rows("parameters.txt"))
                _params[Key(r[0], r[1], r[2])] = r[3];
            foreach (var r in Rows("sessions.txt"))
            {
                var s = new Session { Id = _nextSession++, Duz = int.Parse(r[0]), Station = r[1], Process = r[2], LoginTime = Now.AddMinutes(-int.Parse(r[3])) };
                s.Subscriptions.UnionWith(r[4].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                _sessions.Add(s);
            }
            _handlers = Handlers();
            InputOutputHandlers(_handlers);
            EAndMHandlers(_handlers);
            ImmunizationHandlers(_handlers);
            SnomedHandlers(_handlers);
        }

        // Each part's calls, in a file of its own (Handlers.<Part>.cs).
        partial void InputOutputHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> handlers);
        partial void EAndMHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> handlers);
        partial void ImmunizationHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> handlers);
        partial void SnomedHandlers(Dictionary<string, Func<CallContext, string[], object[], IEnumerable<string>>> handlers);

        public DateTime Now => DateTime.Now;
        public IList<Patient> Patients { get; }
        private readonly List<Visit> _visits;
        public IList<Visit> Visits(int dfn) => _visits.Where(v => v.Dfn == dfn).OrderByDescending(v => v.DateTime).ToList();
        public IList<User> Users { get; }
        public User User(int duz) => Users.FirstOrDefault(u => u.Duz == duz);
        private readonly Dictionary<int, string> _userClass;
        public int SiteHandle { get; }
        public string SiteName { get; }

        public int Login(int userDuz, string station, string process)
        {
            var s = new Session { Id = _nextSession++, Duz = userDuz, Station = station, Process = process, LoginTime = Now };
            _sessions.Add(s);
            Fire("LOGIN", Row(s));
            return s.Id;
        }

        public void Logout(int sessionId)
        {
            var s = Find(sessionId);
            _sessions.Remove(s);
            Fire("LOGOUT", Row(s));
        }

        public void Subscribe(int sessionId, string eventType)
        {
            var s = Find(sessionId);
            if (s.Subscriptions.Add(eventType)) Fire("SUBSCRIBE." + eventType, Row(s));
        }

        public void Unsubscribe(int sessionId, string eventType)
        {
            var s = Find(sessionId);
            if (s.Subscriptions.Remove(eventType)) Fire("UNSUBSCRIBE." + eventType, Row(s));
        }

        public string[] Call(CallContext ctx, string rpcName, object parameters)
        {
            if (rpcName == null || !_handlers.TryGetValue(rpcName.Trim().ToUpperInvariant(), out var handler))
                throw new BrokerException(1, "Remote procedure '" + rpcName + "' doesn't exist on the server.");
            var args = parameters == null ? new object[0] : parameters as object[] ?? new[] { parameters };
            var text = args.Select(a => a is string[] || a == null ? "" : Convert.ToString(a, CultureInfo.InvariantCulture)).ToArray();
            return handler(ctx ?? new CallContext(), text, args).ToArray();
        }

        public void Fire(string eventType, string stub) => EventFired?.Invoke(eventType, stub);

        private Session Find(int sessionId) =>
            _sessions.FirstOrDefault(s => s.Id == sessionId) ?? throw new BrokerException(2, "No broker session " + sessionId);

        /// <summary>SESSION^STATION^^^USERNAME^LOGIN_$H^PROCESS</summary>
        private string Row(Session s)
        {
            var h = (int)(s.LoginTime.Date - new DateTime(1840, 12, 31)).TotalDays + "," + (int)s.LoginTime.TimeOfDay.TotalSeconds;
            return s.Id + "^" + s.Station + "^^^" + (User(s.Duz)?.Name ?? "") + "^" + h + "^" + s.Process;
        }

        /// <summary>Rows of a seed file: blank lines and lines starting with '#' skipped, split at '^'.</summary>
        private IEnumerable<string[]> Rows(string file) =>
            File.ReadAllLines(Path.Combine(_dir, file)).Where(l => l.Trim() != "" && !l.StartsWith("#")).Select(l => l.Split('^'));

        private static DateTime Date(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>FileMan date: (year - 1700) * 10000 + month * 100 + day, time as .HHMMSS with trailing zeros dropped.</summary>
        internal static string FMDate(DateTime d)
        {
            var s = ((d.Year - 1700) * 10000 + d.Month * 100 + d.Day).ToString(CultureInfo.InvariantCulture);
            var t = d.ToString("HHmmss", CultureInfo.InvariantCulture).TrimEnd('0');
            return t == "" ? s : s + "." + t;
        }
    }
}
