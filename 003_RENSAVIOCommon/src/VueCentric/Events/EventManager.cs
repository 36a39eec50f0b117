/*
 * Receives the shell's session, patient, encounter, user and site callbacks as one object and fans
 * them out to static events and named EventSubscription objects. The instance is created lazily by
 * _init on the first Register, Unregister or SubscriberCount call, which registers it with
 * Context.Session. Register and Unregister keep _subscribedEvents in step with _subscriptions, so
 * each distinct event name is subscribed with the session once and dropped when its last
 * subscription goes. Pending callbacks ask the Changing handlers for objections, Committed and
 * Canceled callbacks notify the matching handlers, and a committed user with handle 0 shuts
 * everything down for good.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CIA_CSS;
using CSS_Encounter;
using CSS_Patient;
using CSS_Site;
using CSS_User;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;

namespace RENSAVIO.Common.VueCentric.Events
{
	/// <summary>
	/// This singleton is a single point of contact for registering event subscriptions for VueCentric events.
	/// </summary>
	public sealed class EventManager :
		ICSS_SessionEvents
		, ICSS_PatientEvents
		, ICSS_EncounterEvents
		, ICSS_UserEvents
		, ICSS_SiteEvents
	{
		#region Public Events

		/// <summary>
		/// This event fires when the Patient Context is about to change.
		/// </summary>
		public static event Action<bool, ContextChangeEventArgs> OnPatientChanging;

		/// <summary>
		/// This event fires when the patient pending change callback has determined that the
		///  change is blocked by the current context/user.
		/// </summary>
		public static event Action OnPatientChangeCanceled;

		/// <summary>
		/// This event rires when Pending change has been commited to (in other words, this
		///  event will occur after the patient change is successful).
		/// </summary>
		public static event Action OnPatientChanged;

		/// <summary>
		/// This event fires when the Encounter Context is about to change.
		/// </summary>
		public static event Action<bool, ContextChangeEventArgs> OnEncounterChanging;
		/// <summary>
		/// This event fires when the encounter pending change callback has determined that the
		///  change is blocked by the current context/user.
		/// </summary>
		public static event Action OnEncounterChangeCanceled;

		/// <summary>
		/// This event rires when Pending change has been commited to (in other words, this
		///  event will occur after the Encounter change is successful).
		/// </summary>
		public static event Action OnEncounterChanged;

		/// <summary>
		/// This event fires when the Site Context is about to change.
		/// </summary>
		public static event Action<bool, ContextChangeEventArgs> OnSiteChanging;
		/// <summary>
		/// This event fires when the site pending change callback has determined that the
		///  change is blocked by the current context/user.
		/// </summary>
		public static event Action OnSiteChangeCanceled;

		/// <summary>
		/// This event rires when Pending change has been commited to (in other words, this
		///  event will occur after the site change is successful).
		/// </summary>
		public static event Action OnSiteChanged;

		/// <summary>
		/// This event fires when the User Context is about to change.
		/// </summary>
		public static event Action<bool, ContextChangeEventArgs> OnUserChanging;

		/// <summary>
		/// This event fires when the user pending change callback has determined that the
		///  change is blocked by the current context/user.
		/// </summary>
		public static event Action OnUserChangeCanceled;

		/// <summary>
		/// This event rires when Pending change has been commited to (in other words, this
		///  event will occur after the user change is successful).
		/// </summary>
		public static event Action OnUserChanged;

		/// <summary>
		/// This event is fired when the User has logged out and closed down the application.
		/// All EventSubscriptions are removed in after this event.
		/// </summary>
		public static event Action EhrShutdownInProcess;

		#endregion

		#region Private Classes

		/// <summary>
		/// _instance is the only object ever created, because the constructor is private and _init
		/// makes it once.
		/// </summary>
		private static EventManager _instance;
		/// <summary>
		/// _subscribedEvents holds each distinct name once, while _subscriptions may hold several
		/// subscriptions for the same name.
		/// </summary>
		private readonly List<string> _subscribedEvents = new List<string>();
		private readonly List<EventSubscription> _subscriptions = new List<EventSubscription>();

		#endregion
		/// <summary>
		/// Nothing clears _decommissioned once it is set, so for the rest of the process Register
		/// and Unregister do nothing and SubscriberCount returns 0.
		/// </summary>
		private static bool _decommissioned;

		private EventManager()
		{
		}

        #region Implementation of VueCentric Events

        void ICSS_EncounterEvents.Canceled()
        {
            // Canceled callbacks carry no data; each one only notifies the handlers of the
            // matching ChangeCanceled event.
            _notifySubscribers(OnEncounterChangeCanceled);
        }

        void ICSS_PatientEvents.Canceled()
        {
            _notifySubscribers(OnPatientChangeCanceled);
        }

        void ICSS_SiteEvents.Canceled()
        {
            _notifySubscribers(OnSiteChangeCanceled);
        }

        void ICSS_UserEvents.Canceled()
        {
            _notifySubscribers(OnUserChangeCanceled);
        }

        void ICSS_EncounterEvents.Committed()
        {
            _notifySubscribers(OnEncounterChanged);
        }

        void ICSS_PatientEvents.Committed()
        {
            _notifySubscribers(OnPatientChanged);
        }

        void ICSS_SiteEvents.Committed()
        {
            _notifySubscribers(OnSiteChanged);
        }

        void ICSS_UserEvents.Committed()
        {
            _notifySubscribers(OnUserChanged);
            // A user handle of 0 after a committed user change triggers shutdown.
            // EhrShutdownInProcess runs before subscriptions are released, so its handlers can
            // still see their own subscriptions. _decommissioned is set last, so Unregister calls
            // made while releasing are not ignored.
            if (Context.User.Handle == 0)
            {
                _notifySubscribers(EhrShutdownInProcess);
                _releaseAllSubscribers();
                _decommissioned = true;
            }
        }

        /// <summary>
        /// This handles VueCentric Event callbacks. This method should NOT be called by VueCentric extensions
        /// natively. Instead use <see cref="VcEvents"/> to subscribe to specific events.
        /// </summary>
        /// <remarks>Event calls are received as an Event Type with a specified Event Data. Every subscriber
        /// whose event name matches the specified event type is notified.</remarks>
        /// <param name="EventType">Event Name (Type) that is being received.</param>
        /// <param name="EventStub">Event Data that may be required for calls to this event.</param>
        void ICSS_SessionEvents.EventCallback(string EventType, string EventStub)
        {
            // The matching list is copied first, so handlers can subscribe or unsubscribe while it
            // is walked; a subscription disposed by an earlier handler in the same loop is skipped
            // through its Disposed flag.
            var subs = _getSubscribers(EventType).ToArray();
            // No match is logged as an error, and the loop below then simply has nothing to do.
            if (subs.Length == 0)
                LogService.Error(
                    "Received EventCallback for event '" + EventType +
                    "', but no subscribers match the specified event type.", "EventManager received event with no subscribers");

            foreach (EventSubscription sub in subs)
            {
                try
                {
                    // Each handler has its own try block, so one failing subscriber does not stop
                    // the rest.
                    if (!sub.Disposed) sub.Handle(EventType, EventStub);

                }
                catch (Exception e)
                {
                    LogService.Error("Exception in event callback '" + sub.OwnedBy + ":" + sub.EventName + "'", e);
                }
            }
        }
        /// <summary>
        /// Queries event subscribers to see if our desired change should be rejected.
        /// </summary>
        /// <param name="Silent">True if we are receiving a callback programatically and are not waiting for user input.</param>
        /// <returns>String reason why change should not take place. Empty string if change does not have any subscribers rejecting change.</returns>
        string ICSS_EncounterEvents.Pending(bool Silent)
        {
            // Each Pending callback passes the session's Silent flag unchanged to every Changing
            // handler and returns the first objection text.
            return _queryPendingChange(OnEncounterChanging, Silent);
        }

        string ICSS_PatientEvents.Pending(bool Silent)
        {
            return _queryPendingChange(OnPatientChanging, Silent);
        }

        string ICSS_SiteEvents.Pending(bool Silent)
        {
            return _queryPendingChange(OnSiteChanging, Silent);
        }

        string ICSS_UserEvents.Pending(bool Silent)
        {
            return _queryPendingChange(OnUserChanging, Silent);
        }

        /// <summary>
        /// The RPC callbacks belong to ICSS_SessionEvents and are ignored here.
        /// </summary>
        void ICSS_SessionEvents.RPCCallback(int Handle, string Data)
        {
            return;
        }

        void ICSS_SessionEvents.RPCCallbackError(int Handle, int ErrorCode, string ErrorText)
        {
            return;
        }

        #endregion

        /// <summary>
		/// Gives you the number of open event subscriptions. If you specify an Event name (and only an event name) then you will get a count of those subscriptions (irrespective of delegate and owner type).
		/// </summary>
		/// <param name="eventName"></param>
		/// <returns></returns>
		public static int SubscriberCount(string eventName = null)
        {
            // The count matches names exactly, unlike dispatch, which also matches by dotted
            // prefix.
            if (_decommissioned) return 0;
            _init();
            return eventName == null
				? _instance._subscriptions.Count
				: _instance._subscriptions.Count(x => x.EventName == eventName);
        }

        /// <summary>
        /// This method is designed for internal use only by the VcEvents engine.
        /// </summary>
        /// <param name="sub"></param>
        internal static void Register(EventSubscription sub)
        {
            if (_decommissioned) return;
            _init();

            LogService.Debug($"Registering event: {sub}");

            // The session subscription is made only for the first subscription of a name; later
            // ones with the same name are only added to the list.
            if (!_instance._subscribedEvents.Contains(sub.EventName))
            {
                Context.Session.EventSubscribe(sub.EventName, _instance);
                _instance._subscribedEvents.Add(sub.EventName);
            }

            // The subscription is added after the session subscribe call, so if that call throws
            // the list is left unchanged.
            _instance._subscriptions.Add(sub);
        }

        /// <summary>
        /// This is a special method that is only designed for use by the VcEvents engine.
        /// It is logically equivalent to <see cref="VcEvents.Unsubscribe"/>
        /// </summary>
        /// <param name="sub"></param>
        internal static void Unregister(EventSubscription sub)
        {
            if (_decommissioned) return;
            _init();
            LogService.Debug($"Unregistering event: {sub}");


            // The session subscription is dropped only when no remaining subscription uses the
            // name. For example, with two subscriptions to one name, removing the first keeps it
            // and removing the second drops it.
            _instance._subscriptions.Remove(sub);

            if (!_instance._subscriptions.Any(x => x.EventName == sub.EventName))
            {
                Context.Session.EventUnsubscribe(sub.EventName, _instance);
                _instance._subscribedEvents.Remove(sub.EventName);
            }
        }

        /// <summary>
		/// Initializes the EventManager (completes initial handshake with Vue for session events).
		/// </summary>
		private static void _init()
        {
            // Errors from creating or registering the instance are shown to the user and then
            // rethrown to whichever of Register, Unregister or SubscriberCount called _init.
            if (_instance != null) return;

            try
            {
                LogService.Debug("Initializing VcCommon EventManager");
                _instance = new EventManager();
                Context.Session.RegisterObject(_instance);
            }
            catch (Exception e)
            {
                _instance = null;
                MessageService.ErrorMessage("Error initializing EventManager", e);
                throw;
            }
        }

        /// <summary>
        /// This method notifies subscribed parties that a change has been completed.
        /// The Act is fired when the context change has happened successfully without Abortion.
        /// </summary>
        /// <param name="subject">Event Action to be invoked for all subscribers.</param>
        private void _notifySubscribers(Action subject)
        {
            // Handlers are invoked one by one from the invocation list rather than through the
            // delegate, so an exception in one is logged and the others still run; a null event
            // returns at once.
            if (subject?.GetInvocationList() == null) return;
            foreach (Action action in subject.GetInvocationList())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    var caller = Caller.MyCaller();
                    LogService.Error(caller, $"Exception in subscriber action ({caller})", e);
                }
            }
        }

        /// <summary>
        /// Queries all subscribers for objection to a proposed context change.
        /// </summary>
        /// <param name="subject">Action to query subscribers in.</param>
        /// <param name="silent">True if this is a programmatic change, meaning there is no user input being waited on.</param>
        /// <returns>String reason why the change should be abandoned. Empty string if there are no objections.</returns>
        private string _queryPendingChange(Action<bool, ContextChangeEventArgs> subject, bool silent)
        {
            // All handlers share one ContextChangeEventArgs, and the loop stops at the first
            // objection. For example, if the second of three handlers sets ObjectionReason to
            // 'busy', 'busy' is returned and the third is never called.
            var actions = subject?.GetInvocationList();
            if (actions == null) return string.Empty;

            var cArgs = new ContextChangeEventArgs();

            foreach (Action<bool, ContextChangeEventArgs> act in actions)
            {
                try
                {
                    act(silent, cArgs);
                    if (cArgs.HasObjection) return cArgs.ObjectionReason;
                }
                catch (Exception e)
                {
                    // A handler that throws is logged and the query moves on to the next handler,
                    // so an exception by itself does not block the change.
                    var caller = Caller.MyCaller();
                    LogService.Error(caller, $"Error querying pending change ({caller})", e);
                }
            }

            // An empty result means no subscriber objected.
            return string.Empty;
        }

        /// <summary>
        /// Given an event name fired from Vue CPRS event callback, get the cooresponding subscribers.
        /// </summary>
        /// <param name="receivedEvent"></param>
        /// <returns></returns>
        private IEnumerable<EventSubscription> _getSubscribers(string receivedEvent)
        {
            // The filter is lazy and reads _subscriptions only when enumerated; EventCallback
            // copies it at once with ToArray.
            return _subscriptions.Where(x => _isMatch(x.EventName, receivedEvent));
        }

        private static bool _isMatch(string handler, string fired)
        {
            // A handler name matches the fired name exactly or as a dotted prefix. 'X' matches
            // 'X.Done', but 'X.Do' does not, because the next character after the handler name
            // must be a dot.
            if (handler == fired) return true;
            return fired.StartsWith(handler + ".");
        }

        private void _releaseAllSubscribers()
        {
            var requiredEvents = _subscriptions.Select(x => x.EventName);
            // Subscriptions are disposed from a copy, so the list may change while they are
            // released.
            foreach (var sub in _subscriptions.ToArray()) sub.TryDispose(true);

            foreach (var x in requiredEvents) Context.Session.EventUnsubscribe(x, _instance);
            _subscriptions.Clear();

            // Setting the static events to null drops every outside handler, including VcEvents
            // relays and EventSubscription resets, so nothing hooked before shutdown is called
            // again.
            EhrShutdownInProcess = null;
            OnEncounterChangeCanceled = null;
            OnEncounterChanged = null;
            OnEncounterChanging = null;
            OnPatientChangeCanceled = null;
            OnPatientChanged = null;
            OnPatientChanging = null;
            OnSiteChangeCanceled = null;
            OnSiteChanged = null;
            OnSiteChanging = null;
            OnUserChangeCanceled = null;
            OnUserChanged = null;
            OnUserChanging = null;
        }
    }
}
