/*
 * Binds one handler to one event name and keeps itself registered with EventManager for its whole
 * life. The constructor computes the name from a getter and registers at once. Optional hooks on
 * EventManager's patient and encounter Changed events re-read the name and move the registration
 * when that context changes. EventManager calls Handle, which can drop a number of deliveries
 * requested through SkipNext, and Dispose unregisters and unhooks.
 */
using System;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Service.Message;

namespace RENSAVIO.Common.VueCentric.Events
{
    /// <summary>
    /// A single subscription to a Vue Centric Event. This is used by VcEvents
    /// in order to receive notification of context change events through Vue CPRS.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{EventName} - {OwnedBy})")]
    internal sealed class EventSubscription : IDisposable
    {
        #region Internal Properties

        internal bool Disposed { get; private set; }
        internal string EventName { get; private set; }
        internal string OwnedBy { get; }
        /// <summary>
        /// UID is a new GUID per instance, so two subscriptions with the same name and owner can
        /// still be told apart in logs.
        /// </summary>
        internal string UID { get; } = Guid.NewGuid().ToString();

        #endregion

        /// <summary>
        /// This is the delegate to be called when the event fires.
        /// </summary>
        internal Action<string, string> Handler;

        private readonly bool _resetOnPatientChange;
        private readonly bool _resetOnEncounterChange;

        /// <summary>
        /// Count of deliveries still to drop: SkipNext adds to it, Handle takes one off per dropped
        /// delivery, and _reset sets it back to zero.
        /// </summary>
        private int _skipNextN = 0;

        private Func<string> _getEventName { get; }

        internal EventSubscription(
            Func<string> getEventName,
            Action<string, string> handler,
            string ownedBy,
            bool resetOnPatientChange = false,
            bool resetOnEncounterChange = false)
        {
            _getEventName = getEventName;
            _resetOnEncounterChange = resetOnEncounterChange;
            _resetOnPatientChange = resetOnPatientChange;

            Handler = handler;
            OwnedBy = ownedBy;
            // EventName must be set before Register, because EventManager uses it to decide
            // whether to subscribe with the session.
            EventName = _getEventName.Invoke();

            if (_resetOnEncounterChange) EventManager.OnEncounterChanged += _reset;
            if (_resetOnPatientChange) EventManager.OnPatientChanged += _reset;
            EventManager.Register(this);
        }

        /// <summary>
        /// This is the delegate handler to be called by the Event Manager.
        /// </summary>
        /// <param name="eventType">Vue Event Type (for example TIU.Completed)</param>
        /// <param name="eventData">Event Data associated with the TriggerEvent.</param>
        internal void Handle(string eventType, string eventData)
        {
            try
            {
                using (PerformanceTrack.Track()?.Comment($"Processing event for '{OwnedBy}' ({UID})", $"EventType: '{eventType}'", $"EventData: '{eventData}'"))
                {
                    // For example, after SkipNext(2) the next two calls only lower the counter to
                    // 1 and then 0, and the third call runs Handler.
                    if (_skipNextN != 0)
                    {
                        _skipNextN--;
                        LogService.Debug($"Skipped event ('{eventType}', '{eventData}'). Remaining event skips: {_skipNextN}  ({this})");
                        return;
                    }

                    Handler(eventType, eventData);
                }
            }
            catch (Exception e)
            {
                // Handler errors are reported to the user here and are not rethrown to
                // EventManager.
                MessageService.ErrorMessage(e, $"{this.OwnedBy}: Error handling event '{eventType}' - '{eventData}'");
            }
        }

        private void _reset()
        {
            // Unregistering under the old name before re-reading the getter lets EventManager drop
            // the old session subscription when nothing else uses it; any pending skips are
            // discarded.
            EventManager.Unregister(this);
            EventName = _getEventName.Invoke();
            EventManager.Register(this);
            _skipNextN = 0;
        }

        /// <summary>
        /// Implementation of IDisposable.
        /// </summary>
        public void Dispose()
        {
            EventManager.Unregister(this);
            // Both unhooks run whatever reset flags were given; removing a delegate that was never
            // added does nothing.
            EventManager.OnPatientChanged -= _reset;
            EventManager.OnEncounterChanged -= _reset;
            Disposed = true;
        }

        /// <summary>
        /// Skip handling this event the next N times it fires.
        /// </summary>
        /// <param name="n">Number of events forward to skip execution. If multiple therefore these will queue up (i.e. if you skip 2 calls then you will need to receive 2 events before the event will fire).</param>
        public void SkipNext(int n)
        {
            _skipNextN += n;
            LogService.Debug($"Request has been added to skip next {n} events. Total skip count remaining: {_skipNextN}  ({this})");
        }

        /// <summary>
        /// Description of subscription.
        /// </summary>
        public override string ToString() => EventName + " - " + OwnedBy + " (" + UID + ")";
    }
}
