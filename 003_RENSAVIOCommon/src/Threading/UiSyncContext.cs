/*
 * Keeps one WindowsFormsSynchronizationContext for the main UI thread and sends or posts delegates
 * to it from any thread. The context is created by Initialize, either called directly or triggered
 * by the first UiContext read on managed thread 1; a read from another thread before that throws.
 * OnUI blocks the caller until the delegate has run on the UI thread. OnUIQueue runs the delegate
 * inline when already on the UI thread, and otherwise queues it and returns at once.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Threading
{
    /// <summary>
    /// Provides thread synchronization methods for multi-threaded operations.
    /// ***IE: Forced to be on the main UI thread.***
    /// </summary>
    public static class UiSyncContext
    {
        private static SynchronizationContext _uiContext;

        /// <summary>
        /// True if we've been initialized with a main UI thread.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// True if our main UI thread is the current thread.
        /// </summary>
        public static bool IsUiAccess => Thread.CurrentThread.ManagedThreadId == 1;

        /// <summary>
        /// The UI SynchronizationContext.
        /// </summary>
        public static SynchronizationContext UiContext
        {
            get
            {
                if (_uiContext == null)
                {
                    // Managed thread id 1 is taken as the UI thread, the same test IsUiAccess
                    // uses, so the lazy Initialize only happens there.
                    if (Thread.CurrentThread.ManagedThreadId == 1) Initialize();
                    else throw new InvalidOperationException("The UiContext is not available until Initialize() has been called on the main UI thread.");
                }

                return _uiContext;
            }
        }

        /// <summary>
        /// Dispatches a synchronous message to the UI context.
        /// </summary>
        /// <param name="handler">The delegate to run</param>
        public static void OnUI(SendOrPostCallback handler)
        {
            // Send runs the delegate on the UI thread and waits for it, so an exception thrown
            // there reaches the caller.
            UiContext.Send(handler, null);
        }

        /// <summary>
        /// Dispatches a synchronous message to the UI context.
        /// </summary>
        /// <param name="handler">The delegate to run</param>
        public static void OnUI(Action handler)
        {
            UiContext.Send(x => handler(), null);
        }

        /// <summary>
        /// Dispatches a synchronous message to the UI context.  Will return the result of func.
        /// </summary>
        /// <param name="handler">The delegate to run</param>
        public static T OnUI<T>(Func<T> handler)
        {

            // result is captured by the lambda and assigned on the UI thread; because Send waits,
            // result holds the delegate's value when it is read.
            T result = default(T);
            UiContext.Send(x => result = handler(), null);
            return result;

        }

        /// <summary>
        /// Posts an asynchronous open thread message to the UI context. If we're already on the thread, run it NOW. If not, wait to run it whenever we can.
        /// </summary>
        /// <param name="handler">The delegate to run</param>
        public static void OnUIQueue(Action handler)
        {
            // On the UI thread the handler runs before this method returns and its errors go to
            // LogService; queued runs report errors only to the console.
            if (IsUiAccess)
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    LogService.Error(Service.Logging.Caller.MyCaller(), e);
                }

                return;
            }
            // Post returns without waiting, so the caller cannot rely on the handler having run.
            UiContext.Post(x =>
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error processing asynchronous action on UI thread: " + e.Unroll());
                }

            }, null);
        }

        /// <summary>
        /// Posts an asynchronous open thread message to the UI context. If we're already on the thread, run it NOW. If not, wait to run it whenever we can.
        /// </summary>
        /// <param name="handler">The delegate to run</param>
        public static void OnUIQueue(SendOrPostCallback handler, object state = null)
        {
            if (IsUiAccess)
            {
                try
                {
                    handler(state);
                }
                catch (Exception e)
                {
                    LogService.Error(Service.Logging.Caller.MyCaller(), e);
                }

                return;
            }
            // state is handed through Post and arrives as x, so the queued handler gets the same
            // object an inline call would.
            UiContext.Post(x =>
            {
                try
                {
                    handler(x);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error processing asynchronous action on UI thread: " + e.Unroll());
                }

            }, state);
        }

        internal static void Initialize()
        {
            // Initialize does not check the thread itself, so it binds the context to whichever
            // thread first calls it.
            if (IsInitialized) return;

            //Due to a bug in the framework - will cause us to potentially return to the wrong thread if we don't turn off autoinstall.
            WindowsFormsSynchronizationContext.AutoInstall = false;

            // The context is created while AutoInstall is off, so Windows Forms does not install
            // one by itself; the next statement installs this one on the current thread instead.
            var uiContext = new WindowsFormsSynchronizationContext();

            //see http://msdn.microsoft.com/en-us/magazine/gg598924.aspx, http://msdn.microsoft.com/en-us/library/system.threading.synchronizationcontext.aspx
            SynchronizationContext.SetSynchronizationContext(uiContext);
            _uiContext = uiContext;

            // IsInitialized is set last, so a later call returns early only after the context is
            // fully in place.
            IsInitialized = true;
        }
    }
}
