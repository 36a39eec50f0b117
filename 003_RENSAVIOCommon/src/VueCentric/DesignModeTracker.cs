/*
 * Tracks whether layout design mode is active by subscribing once to the "VIM.DESIGNMODE" event
 * and raising DesignModeOpened or DesignModeClosed to listeners. No change is seen until
 * Initialize runs, and repeated calls to it do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.VueCentric.Events;

namespace RENSAVIO.Common.VueCentric {
    public static class DesignModeTracker {
        private static bool _initialized;

        public static event EventHandler DesignModeClosed;
        public static event EventHandler DesignModeOpened;
        
        private static readonly VcEvents _events = new VcEvents(typeof(DesignModeTracker));
        
        public static bool DesignModeActive { get; private set; }
        
        /// <summary>
        /// The guard makes this idempotent, so the handler is never subscribed twice.
        /// </summary>
        internal static void Initialize() {
            if (_initialized) return;
            _initialized = true;
            _events.Subscribe("VIM.DESIGNMODE", (Action<string, string>)_designModeChanged);
        }
        
        private static void _designModeChanged(string eventname, string eventStub) {
            try {
                // Only the exact stub "False" closes design mode, and only when it was active. Any
                // other stub opens it and raises DesignModeOpened again, even if it is already
                // open.
                if (eventStub == "False") {
                    if (DesignModeActive) {
                        DesignModeActive = false;
                        DesignModeClosed?.Invoke(null, EventArgs.Empty);
                    }
                } else {
                    DesignModeActive = true;
                    DesignModeOpened?.Invoke(null, EventArgs.Empty);
                }
            } catch (Exception ex) {
                // The stub is attached to the exception so the error report shows which value
                // caused it.
                ex.AddData(nameof(eventStub), eventStub);
                Service.Message.MessageService.ErrorMessage("Error notifying components of Design Mode change", ex);
            }
        }
    }
}
