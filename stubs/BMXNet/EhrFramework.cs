/*
 * Stand-in for BMXNet's EHR framework (IndianHealthService.BMXNet): built on the host's CSS session,
 * it hands a component a local session (the host context) and a remote session whose calls go to
 * the server over the host's session under an application context. Only the members the suite calls.
 */
using System;
using CIA_CSS;
using IndianHealthService.BMXNet.Model;

namespace IndianHealthService.BMXNet.EHR
{
    /// <summary>The component's sink for what the framework tells it; the stand-in tells it nothing.</summary>
    public interface IEhrEvents
    {
    }

    public class EhrFramework
    {
        private EhrFramework(CSS_Session session)
        {
            LocalSession = new LocalSession();
            RemoteSession = new RemoteSession(session ?? throw new ArgumentNullException(nameof(session)));
        }

        /// <summary>The framework over the host's session; the two event sinks are the component's.</summary>
        public static EhrFramework On(CSS_Session session, IEhrEvents ehrEvents, ICSS_SessionEvents sessionEvents) => new EhrFramework(session);

        /// <summary>Attaches the component the framework serves: here nothing depends on it, so nothing is kept.</summary>
        public void AttachTo(object consumer) { }

        public LocalSession LocalSession { get; }

        public RemoteSession RemoteSession { get; }
    }
}

namespace IndianHealthService.BMXNet
{
    /// <summary>The host's side: its context.</summary>
    public class LocalSession
    {
        public Context Context { get; } = new Context();
    }

    /// <summary>The server's side: named calls over the host's session, under an application context.</summary>
    public class RemoteSession
    {
        private readonly CSS_Session _session;

        internal RemoteSession(CSS_Session session) { _session = session; }

        /// <summary>The application context (menu option) the server checks the later calls against; setting it asks the server for it.</summary>
        public string AppContext
        {
            set => _session.CallRPCStr("XWB CREATE CONTEXT", value);
        }

        /// <summary>A named call; its reply lines.</summary>
        public string[] Call(string rpcName, params object[] parameters) =>
            _session.CallRPCText(rpcName, parameters).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
    }
}

namespace IndianHealthService.BMXNet.Model
{
    /// <summary>The host context as the framework holds it.</summary>
    public class Context { }

    public class ContextChangedArgs : EventArgs { }

    public class ContextChangingArgs : EventArgs { }
}
