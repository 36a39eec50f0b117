/*
 * Stand-in for the remote clinical server: one handler per named call the suite makes, computed
 * from the seed data in Data/ and from earlier writes. The session stand-in (stubs/CIA_CSS) calls it.
 */
using System;
using System.Collections.Generic;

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
        public string Sex { get; set; }
        public bool IsInpatient { get; set; }
        public DateTime AdmitDate { get; set; }
    }

    public class Visit
    {
        public int Ien { get; set; }
        public int Dfn { get; set; }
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

        // Body in the rest of this partial class.
    }
}
