/*
 * Gives one add-in its own set of patient and encounter context events and named event
 * subscriptions, all tied to an owner tag used in logs and messages. The constructor hooks six
 * relay methods onto EventManager's static events. Each relay forwards to this instance's event of
 * the same kind, wrapped in a performance track and an error message on failure. Subscribe creates
 * EventSubscription objects, which register themselves with EventManager, and Unsubscribe,
 * SkipNext and Dispose work on this instance's own list. Dispose unhooks the relays first and then
 * disposes each subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.VueCentric.Events
{
    /// <summary>
    /// Event registration wher events fire based on subsciption.
    /// An instantiated object of this type will allow you to subscribe to any valid Vue CPRS TriggerEvent message,
    /// and also stay in sync with the patient and encounter contexts. An instantiated object of this type must be disposed
    /// (using .Dispose()) once you no longer need to receive events.
    ///
    /// If the EHR shuts down, then all subscriptions will be cleared. Otherwise you must call Dispose() on the VcEvents object.
    /// </summary>
    public class VcEvents : IDisposable
    {
        #region Public Events

        /// <summary>
        /// This event fires when the Patient Context is about to change.
        /// </summary>
        public event Action<bool, ContextChangeEventArgs> OnPatientChanging;

        /// <summary>
        /// This event fires when the patient pending change callback has determined that the
        /// change is blocked by the current context/user.
        /// </summary>
        public event Action OnPatientChangeCanceled;

        /// <summary>
        /// This event rires when Pending change has been commited to (in other words, this
        /// event will occur after the patient change is successful).
        /// </summary>
        public event Action OnPatientChanged;

        /// <summary>
        /// This event fires when the Encounter Context is about to change.
        /// </summary>
        public event Action<bool, ContextChangeEventArgs> OnEncounterChanging;

        /// <summary>
        /// This event fires when the encounter pending change callback has determined that the
        /// change is blocked by the current context/user.
        /// </summary>
        public event Action OnEncounterChangeCanceled;

        /// <summary>
        /// This event rires when Pending change has been commited to (in other words, this
        /// event will occur after the Encounter change is successful).
        /// </summary>
        public event Action OnEncounterChanged;

        #endregion

        #region Private Fields

        /// <summary>
        /// Only subscriptions made through this instance are listed, so Unsubscribe and SkipNext
        /// never affect other owners using the same event name.
        /// </summary>
        private readonly List<EventSubscription> _subscriptions = new List<EventSubscription>();

        #endregion

        #region Properties

        /// <summary>
        /// _ownerTag is fixed at construction and passed to every subscription as its OwnedBy
        /// value.
        /// </summary>
        private readonly string _ownerTag;

        #endregion

        #region Public Methods

        /// <summary>
        /// Main constructor. The ownerType should be a Type in your assembly, as it is used to
        /// identify your code to the EventManager. If possible you should specify an EHRComponent attribute,
        /// otherwise the assembly name and the fully qualified type name of your specified type are used.
        /// </summary>
        /// <param name="ownerType">Type used to identify code for the purposes of event subscriptions.</param>
        public VcEvents(Type ownerType)
        {

            // Owner tag example: for assembly 'Foo' and type 'Foo.Bar' the tag is 'Foo - Foo.Bar';
            // with an EhrComponentAttribute whose ComponentName is 'Comp' it becomes 'Foo (Comp) -
            // Foo.Bar'.
            var assemblyName = ownerType.Assembly.GetName().Name;
            var componentAttribute = ownerType.Assembly.GetAttribute<EhrComponentAttribute>(false);
            var componentName = componentAttribute?.ComponentName;

            _ownerTag = componentName == null
                ? assemblyName + " - " + ownerType.FullName
                : assemblyName + " (" + componentName + ") - " + ownerType.FullName;

            LogService.Debug("Generating VcEvents for " + _ownerTag);

            // Hooking EventManager's static events does not create or register the EventManager
            // instance; calls such as Register, made from the first Subscribe, do that.
            _hookEvents();
        }

        /// <summary>
        /// Skip next N-events for the specified eventname.
        /// </summary>
        /// <param name="eventName">Name of the event to be skipped.</param>
        /// <param name="n">Skip the next N-events.</param>
        public void SkipNext(string eventName, int n = 1)
        {
            // Values below 1 are ignored. Matching is by exact name, and each matching
            // subscription of this instance gets the full count.
            if (n < 1) return;
            var subs = _subscriptions.Where(x => x.EventName == eventName);
            foreach (var sub in subs) sub.SkipNext(n);
        }

        /// <summary>
        /// Subscribe to a Vue CPRS event.
        /// </summary>
        /// <param name="eventname">
        /// Complete event name for a Vue CPRS event name (such as 'TIU.Completed').
        /// </param>
        /// <param name="handler">
        /// Action that should be executd as an event handler. You can directly type
        /// the tipe: (string EventType, string EventData) =>
        /// in the text prior to the action.
        /// </param>
        public void Subscribe(string eventname, Action<string, string> handler)
        { 
            LogService.Debug(_ownerTag + ": Subscribing to static event " + eventname);
            // The fixed name is wrapped in a getter that always returns it, and no reset hooks are
            // requested.
            _subscriptions.Add(new EventSubscription(() => eventname, handler, _ownerTag));
        }
        /// <summary>
        /// Subscribe to a Vue CPRS event where the EventName from getEventName() function can change
        /// after dependant events such as patient or encounter. You can optionally request that the event name
        /// be re-evaluated and the subscription renewed when the patient (or encounter) changes.
        /// </summary>
        /// <param name="eventNameGetter">
        ///  Delegate which provides a string corresponding to a Vue CPRS event name.
        /// </param>
        /// <param name="handler">Action to be taken when the event is fired.</param>
        /// <param name="resetOnPatientChange">Renew this subscription when Patient Context changes.</param>
        /// <param name="resetOnEncounterChange">Renew this subscription when Encounter context changes.</param>
        public void Subscribe(Func<string> eventNameGetter, Action<string, string> handler, bool resetOnPatientChange = false, bool resetOnEncounterChange = false)
        {
            // The log line calls eventNameGetter once more, in addition to the call made by the
            // EventSubscription constructor.
            LogService.Debug($"{_ownerTag}: Subscribing to event {eventNameGetter()}, Encounter change reset: {resetOnEncounterChange}, Patient change reset: {resetOnPatientChange}");
            _subscriptions.Add(new EventSubscription(eventNameGetter, handler, _ownerTag, resetOnPatientChange, resetOnEncounterChange));
        }

        /// <summary>
        /// Unsubscribe from any event based on the specified eventname.
        /// </summary>
        /// <param name="eventName">Vue CPRS event to be unsubscribed from (e.g. 'TIU.Completed').</param>
        /// <param name="handler">Handler action to be unsubscribed. Specify only to remove a specific handler.
        /// If omitted, all event handlers will be unsubscribed.</param>
        public void Unsubscribe(string eventName, Action<string, string> handler = null)
        {
            LogService.Debug($"{_ownerTag}: Unsubscribing from event '{eventName}'. All handlers: {handler == null}");
            EventSubscription[] eventsToRemove;
            // The matches are copied with ToArray because the loop removes them from
            // _subscriptions. A handler matches only when it is equal as a delegate (same method
            // and target), so a separately written lambda with the same body does not match.
            eventsToRemove = _subscriptions.Where(x => x.EventName == eventName && (handler == null || x.Handler == handler)).ToArray();

            foreach (var sub in eventsToRemove)
            {
                sub.Dispose();
                _subscriptions.Remove(sub);
            }
        }

        /// <summary>
		/// Hook VueCentric events.
		/// </summary>
		private void _hookEvents()
        {
            // Each relay is an instance delegate held by a static event, so this object stays
            // reachable, and its finalizer cannot run, until _unhookEvents or an EventManager
            // shutdown drops them.
            EventManager.OnPatientChanging += _patientChanging;
            EventManager.OnPatientChangeCanceled += _patientChangeCanceled;
            EventManager.OnPatientChanged += _patientChanged;
            EventManager.OnEncounterChanging += _encounterChanging;
            EventManager.OnEncounterChangeCanceled += _encounterChangeCanceled;
            EventManager.OnEncounterChanged += _encounterChanged;
        }

        /// <summary>
		/// Unsubscribe events and unhook VueCentric events.
		/// </summary>
		private void _unhookEvents()
        {
            EventManager.OnPatientChanging -= _patientChanging;
            EventManager.OnPatientChangeCanceled -= _patientChangeCanceled;
            EventManager.OnPatientChanged -= _patientChanged;
            EventManager.OnEncounterChanging -= _encounterChanging;
            EventManager.OnEncounterChangeCanceled -= _encounterChangeCanceled;
            EventManager.OnEncounterChanged -= _encounterChanged;

            // Clearing the instance events drops the add-in's own handlers as well, so nothing
            // hooked here runs after Dispose.
            OnPatientChanging = null;
            OnPatientChangeCanceled = null;
            OnPatientChanged = null;
            OnEncounterChanging = null;
            OnEncounterChangeCanceled = null;
            OnEncounterChanged = null;
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the patientChanging event.
        /// </summary>
        /// <param name="silent">True if change has been requested by processmessage, not user.</param>
        /// <param name="e">Event args that contain information about the subject change event.</param>
        private void _patientChanging(bool silent, ContextChangeEventArgs e)
        {
            // With no handlers the relay returns before starting a track. Otherwise all of this
            // instance's handlers run as one multicast call against the shared args before
            // EventManager checks for an objection, and an exception stops the handlers of this
            // instance that have not yet run.
            if (OnPatientChanging == null) return;

            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnPatientChanging?.Invoke(silent, e);
                }
                catch (Exception x)
                {
                    // The track is closed before the error is shown. The exception is not
                    // rethrown, so EventManager sees no failure and learns of an objection only
                    // from the shared args.
                    track?.Dispose();
                    MessageService.ErrorMessage("Error processing Patient Changing events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the patientChangeCanceled event.
        /// </summary>
        private void _patientChangeCanceled()
        {
            // The remaining relays follow the same pattern: skip when there are no handlers, run
            // them as one multicast call inside a track, and report a failure rather than rethrow
            // it.
            if (OnPatientChangeCanceled == null) return;
            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnPatientChangeCanceled?.Invoke();
                }
                catch (Exception x)
                {
                    track?.Dispose();
                    MessageService.ErrorMessage("Error procssing Patient Change Canceled events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the patientChanged event.
        /// </summary>
        private void _patientChanged()
        {
            if (OnPatientChanged == null) return;
            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnPatientChanged?.Invoke();
                }
                catch (Exception x)
                {
                    track?.Dispose();
                    MessageService.ErrorMessage("Error processing Patient Changed events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the encounterChanging event.
        /// </summary>
        /// <param name="silent"></param>
        /// <param name="e"></param>
        private void _encounterChanging(bool silent, ContextChangeEventArgs e)
        {
            // Encounter Changing handlers share the ContextChangeEventArgs in the same way as the
            // patient ones.
            if (OnEncounterChanging == null) return;
            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnEncounterChanging?.Invoke(silent, e);
                }
                catch (Exception x)
                {
                    track?.Dispose();
                    MessageService.ErrorMessage("Error processiong Encounter Changing events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the encounterChangeCanceled event.
        /// </summary>
        private void _encounterChangeCanceled()
        {
            if (OnEncounterChangeCanceled == null) return;
            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnEncounterChangeCanceled?.Invoke();
                }
                catch (Exception x)
                {
                    track?.Dispose();
                    MessageService.ErrorMessage("Error processing Encounter Change Canceled events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Internal call that propagates messages to all subscribers of the encounterChanged event.
        /// </summary>
        private void _encounterChanged()
        {
            if (OnEncounterChanged == null) return;
            using (var track = PerformanceTrack.Track()?.Comment("Subscriber: " + _ownerTag))
            {
                try
                {
                    OnEncounterChanged?.Invoke();
                }
                catch (Exception x)
                {
                    track?.Dispose();
                    MessageService.ErrorMessage("Error processing Encounter Changed events for " + _ownerTag, x);
                }
            }
        }

        /// <summary>
        /// Dispose of VcEvent instance to release manager object and event subscriptions.
        /// </summary>
        public void Dispose()
        {
            // Dispose can run twice, once from a caller and once from the finalizer; the second
            // run finds no relays hooked and an empty list.
            LogService.Debug("Disposing VcEvents for " + _ownerTag);
            _unhookEvents();
            // Each subscription is disposed in its own try block, so one failure does not leave
            // the rest registered with EventManager; failures go only to the debug log.
            foreach (var sub in _subscriptions)
            {
                try
                {
                    sub.Dispose();
                }
                catch (Exception e)
                {
                    LogService.DebugError($"Error disposing sub: {sub}", e);
                }
            }
            // The list is cleared after the loop rather than inside it, so the collection does not
            // change while it is enumerated.
            _subscriptions.Clear();
        }

        /// <summary>
        /// Make sure we unhooks things if we forget Disposing.
        /// </summary>
        ~VcEvents()
        {
            try
            {
                // The finalizer repeats Dispose and swallows every exception, because an exception
                // escaping a finalizer ends the process.
                Dispose();
            }
            catch
            {
                // ignored
            }
        }

        #endregion
    }

}
