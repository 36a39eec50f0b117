/*
 * Collects log requests in a concurrent queue and delivers them on the UI thread to every
 * registered ILogger. It also supplies the Caller type, which records the method a log entry came
 * from. In synchronous mode, the default, each Log call posts a processing pass to the UI queue.
 * In background mode, a background thread wakes every Interval milliseconds and posts a pass when
 * the queue is not empty. DefaultLogService owns one BackgroundLogger and turns its level methods
 * into LogRequests, dropping debug levels outside a debug session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using RENSAVIO.Common.Debugging;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Threading;
using RENSAVIO.Common.VueCentric.Events;
using Math = System.Math;

namespace RENSAVIO.Common.Service.Logging
{
    internal class BackgroundLogger : IDisposable
    {
        /// <summary>
        /// The Interval setter clamps values into the range MIN_LOG_INTERVAL to MAX_LOG_INTERVAL
        /// milliseconds.
        /// </summary>
        public const int MAX_LOG_INTERVAL = 1000;
        public const int MIN_LOG_INTERVAL = 10;
        private readonly SynchronizedCollection<ILogger> _activeLoggers = new SynchronizedCollection<ILogger>();

        /// <summary>
        /// Filled from any thread. It is drained only by _processLogRequests on the UI thread, or
        /// emptied by Dispose.
        /// </summary>
        private readonly ConcurrentQueue<LogRequest> _requests = new ConcurrentQueue<LogRequest>();
        private readonly ObjectDataFormatter _formatter = new ObjectDataFormatter();

        private bool _disposed = false;
        private bool _disposing = false;
        /// <summary>
        /// True by default, so the thread started by the constructor exits after its first sleep
        /// until this is set to false.
        /// </summary>
        private bool _forceSyncLogging = true;
        private bool _initialized = false;
        /// <summary>
        /// Sleep time of the background loop in milliseconds. It is read on every pass, so a change
        /// takes effect after the current sleep.
        /// </summary>
        private int _interval = 50;
        private Thread _loggerThread;
        private int _loggerThreadId;

        /// <summary>
        /// If the thread cannot start, _initialize rethrows and construction fails.
        /// </summary>
        public BackgroundLogger()
        {
            this._initialize();
            EventManager.EhrShutdownInProcess += this._eventManager_EhrShutdownInProcess;
        }        

        #region --- Interface/Internals ---

        public bool ForceSynchronousLogging
        {
            get => this._forceSyncLogging;
            // Setting false restarts the background thread if it has exited;
            // _startBackgroundLogger returns early while the thread is still alive. Setting true
            // makes the loop return on its next wake.
            set {
                this._forceSyncLogging = value;
                if (!this._forceSyncLogging)
                    this._startBackgroundLogger();
            }
        }


        public int Interval
        {
            get => this._interval;
            set {
                // Example: 5 becomes 10 and 5000 becomes 1000. When the stored value differs from
                // the request, a clamp notice is queued before the change notice. Both go straight
                // onto the queue with no UI post, so they are written on the next processing pass.
                this._interval = Math.Max(MIN_LOG_INTERVAL, Math.Min(MAX_LOG_INTERVAL, value));
                if (this._interval != value) {
                    this._requests.Enqueue(
                        LogRequest.Debug(
                            Caller.MyCaller(), 
                            $"Log interval value of {value}ms was requested, but {this._interval}ms was set instead due to min/max constraints ({MIN_LOG_INTERVAL}/{MAX_LOG_INTERVAL})",
                            "Background Logger Interval Clamped"));
                }
                var logRequest = LogRequest.Debug(Caller.MyCaller(), $"Background Logger interval has been set to {this._interval}ms", "Background Logger Interval Changed");
                this._requests.Enqueue(logRequest);
            }
        }

        /// <summary>
        /// Sets _disposing so the loop stops, along with any processing pass running off the UI
        /// thread. It then empties the queue and waits for the thread to end. If an exception
        /// occurs, it goes to FallbackLog and _disposed stays false, so a later call tries again.
        /// </summary>
        public void Dispose()
        {
            if (this._disposed)
                return;

            try
            {
                this._disposing = true;
 
                //  All of the ILogger instances are being removed, thus it doesn't really matter what
                //  is still in the queue.  Clear it out before we wait for the thread to stop.
                LogRequest tmp;
                while (this._requests.TryDequeue(out tmp))
                { } // empty body

                // The thread ends when it wakes from its sleep and sees _disposing, so this wait
                // lasts up to one interval while Forms messages keep being pumped.
                while (this._loggerThread.IsAlive) //I hate this, but thread.join seems to cause a modal wait
                    System.Windows.Forms.Application.DoEvents();

                this._disposed = true;
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                LogService.FallbackLog("Exception in BackgroundLogger.Dispose", null, e);
            }
        }

        /// <summary>
        /// With exclusive set, every logger of exactly type T is disposed and removed first, so the
        /// new instance is the only one of that type. T needs a public parameterless constructor
        /// for Activator.CreateInstance.
        /// </summary>
        internal void AddLogger<T>(bool exclusive = false)
            where T : ILogger
        {
            if (exclusive)
                this.RemoveLoggers<T>();

            var l = (ILogger)Activator.CreateInstance<T>();
            this._activeLoggers.Add(l);
        }

        internal void AddLogger(ILogger logger)
        {
            this._activeLoggers.Add(logger);
        }

        internal List<LoggerInfoViewModel> GetActiveLoggerInfo()
        {
            var ret = new List<LoggerInfoViewModel>();
            ret.AddRange(this._activeLoggers.Select(x => new LoggerInfoViewModel(x)));
            return ret;
        }

        /// <summary>
        /// In synchronous mode every call posts its own pass. A pass that finds the queue already
        /// emptied by an earlier pass does nothing.
        /// </summary>
        internal void Log(LogRequest request)
        {
            this._requests.Enqueue(request);
            if (this.ForceSynchronousLogging)
                UiSyncContext.OnUIQueue(this._processLogRequests);
        }

        internal void RemoveLoggers<T>()
            where T : ILogger
        {
            // Matches the exact type, so subclasses of T stay. ToArray takes a snapshot of the
            // matches before the collection is changed.
            var toDispose = this._activeLoggers.Where(x => x.GetType() == typeof(T)).ToArray();

            foreach (var item in toDispose) {
                (item as IDisposable)?.TryDispose();
                this._activeLoggers.Remove(item);
            }
        }

        internal void RemoveLoggers(Func<ILogger, bool> shouldRemove)
        {
            var toDispose = this._activeLoggers.Where(x => shouldRemove(x)).ToArray();

            foreach (var item in toDispose) {
                (item as IDisposable)?.TryDispose();
                this._activeLoggers.Remove(item);
            }
        }

        /// <summary>
        /// Each given logger is disposed if it is IDisposable and then removed.
        /// </summary>
        internal void RemoveLoggers(params ILogger[] loggers)
        {
            foreach (var item in loggers) {
                (item as IDisposable)?.TryDispose();
                this._activeLoggers.Remove(item);
            }
        }

        /// <summary>
        /// Sleeps first and then checks the stop flags, so stopping or switching to synchronous
        /// mode takes up to one interval. Exceptions go to FallbackLog and the loop continues.
        /// </summary>
        private void _backgroundLoop()
        {
            for (; ; ) {
                try
                {
                    Thread.Sleep(this._interval);

                    if (this._disposing || this.ForceSynchronousLogging)
                        return;
                    if (this._requests.IsEmpty)
                        continue;

                    UiSyncContext.OnUIQueue(this._processLogRequests);
                }
                catch (Exception e)
                {
                    LogService.FallbackLog("Error while processing _backgroundLoop", null, e);
                }
            }
        }

        /// <summary>
        /// Order matters. Switching to synchronous mode first makes the loop return, so the wait in
        /// Dispose can finish. The notice is logged after Dispose, and because synchronous mode is
        /// on, Log posts it straight to the UI queue.
        /// </summary>
        private void _eventManager_EhrShutdownInProcess()
        {
            this.ForceSynchronousLogging = true;
            this.Dispose();
            this.Log(LogRequest.Debug(Caller.Current(), "VcCommon Log thread is being dismantled. Logs are now written synchronously", "EHR Shutdown Detected"));
        }

        /// <summary>
        /// Runs once per instance, and a disposed instance throws ObjectDisposedException. If the
        /// thread fails to start, the error is shown through MessageService and written with
        /// FallbackLog before the exception is rethrown.
        /// </summary>
        private void _initialize()
        {
            if (this._disposed)
                throw new ObjectDisposedException(nameof(BackgroundLogger));

            if (this._initialized)
                return;

            try
            {
                this._startBackgroundLogger();
                this._initialized = true;
            }
            catch (Exception ex)
            {
                var msg = "Exception while initializing BackgroundLogger";
                var title = "Initialization Failed";
                Message.MessageService.ErrorMessage(msg, ex, title);
                LogService.FallbackLog(msg, title, ex);
                throw;
            }
        }

        private void _processLogRequests() // must only be called on the UI thread
        {
            // Loggers are copied once per pass, so a logger added or removed during the pass takes
            // effect on the next one. With no loggers, queued requests are dequeued and dropped.
            var loggers = this._activeLoggers.ToArray();

            while (this._requests.TryDequeue(out var request)) {
                foreach (var logger in loggers) {
                    // During Dispose, a pass running off the UI thread stops here, and the current
                    // request is not given to the remaining loggers.
                    if (this._disposing && !UiSyncContext.IsUiAccess)
                        return;
                    // The data object is turned into text only once per request, on the first
                    // logger's turn, and later loggers reuse DataString. If formatting fails, the
                    // exception text is stored instead so logging continues.
                    if (request.DataObject != null && request.DataString == null) {
                        try {
                            request.DataString = this._formatter.Stringify(request.DataObject);
                        } catch (Exception e) {
                            request.DataString = "Exception constructing string representation of data object: " + e.Unroll();
                        }
                    }

                    // A logger that throws is reported through FallbackLog and does not stop the
                    // other loggers or later requests.
                    try {
                        logger.Log(request);
                    } catch (Exception e) {
                        LogService.FallbackLog(request, logger, e);
                    }
                }
            }
        }

        private void _startBackgroundLogger()
        {
            if (this._loggerThread != null && this._loggerThread.IsAlive)
                return;

            // A background thread does not keep the process alive, and BelowNormal priority puts
            // it behind the UI thread.
            this._loggerThread = new Thread(this._backgroundLoop) {
                Name = "VcCommon Logging Thread",
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal
            };
            this._loggerThread.Start();
            this._loggerThreadId = this._loggerThread.ManagedThreadId;
        }

        #endregion
    }

    public class Caller
    {
        /// <summary>
        /// The assembly that holds this code. FirstFromOtherAssembly skips frames whose type
        /// belongs to it.
        /// </summary>
        private static readonly Assembly _vcCommon = Assembly.GetExecutingAssembly();
        public Assembly Assembly;
        public Type Type;
        public System.Reflection.MethodBase Method;
        public string Name;

        /// <summary>
        /// Method, Type and Assembly are read from the frame. Name is only the optional label
        /// passed in.
        /// </summary>
        public Caller(StackFrame sf, string name = null)
        {
            this.Method = sf.GetMethod();
            this.Type = this.Method.DeclaringType;
            this.Assembly = this.Type.Assembly;
            this.Name = name;
        }

        /// <summary>
        /// Frame 1 is the method that called Current, and MyCaller's frame 2 is one step further
        /// out. Example: DefaultLogService.Info(message) calls MyCaller, so frame 1 is Info and
        /// frame 2 is the code that called Info.
        /// </summary>
        public static Caller Current(string name = null)
            => new Caller(new StackFrame(1), name);
        public static Caller MyCaller(string name = null)
            => new Caller(new StackFrame(2), name);

        /// <summary>
        /// Walks outward from the direct caller until it reaches a frame whose type comes from
        /// another assembly. If it runs off the stack or meets a method with no declaring type, it
        /// falls back to frame 1, the method that called this one.
        /// </summary>
        internal static Caller FirstFromOtherAssembly(string name = null)
        {
            var nextStack = 1;
            var topOfStack = new StackFrame(nextStack);
            MethodBase topMethod;

            while ((topMethod = topOfStack.GetMethod()) != null && topMethod.DeclaringType != null && topMethod.DeclaringType.Assembly == _vcCommon) {
                topOfStack = new StackFrame(++nextStack);
            }

            if (topMethod?.DeclaringType == null)
                topOfStack = new StackFrame(1);

            return new Caller(topOfStack, name);

        }

        /// <summary>
        /// Works like FirstFromOtherAssembly, but also skips frames from the assembly that called
        /// this method, and falls back to frame 2.
        /// </summary>
        public static Caller FirstCallerFromAnotherAssembly(string name = null)
        {
            var nextStack = 1;
            var entryAssembly = Assembly.GetCallingAssembly();
            var topOfStack = new StackFrame(nextStack);
            MethodBase topMethod;

            while ((topMethod = topOfStack.GetMethod()) != null && topMethod.DeclaringType != null && (topMethod.DeclaringType.Assembly == _vcCommon || topMethod.DeclaringType.Assembly == entryAssembly)) {
                topOfStack = new StackFrame(++nextStack);
            }

            if (topMethod?.DeclaringType == null)
                topOfStack = new StackFrame(2);

            return new Caller(topOfStack, name);
        }

        /// <summary>
        /// The format is [assembly name]:type.method, for example
        /// "[MyApp]:MyApp.Views.Editor.Save".
        /// </summary>
        public override string ToString() =>
            $"[{this.Assembly.GetName().Name}]:{this.Type}.{this.Method.Name}";

        /// <summary>
        /// Lets a Caller be passed wherever a string is expected, using ToString.
        /// </summary>
        public static implicit operator string(Caller caller) =>
            caller.ToString();
    }

    internal class DefaultLogService : ILogService
    {
        /// <summary>
        /// Created along with the service, so constructing DefaultLogService starts the background
        /// thread.
        /// </summary>
        private readonly BackgroundLogger _logHandler = new BackgroundLogger();

        public void AddLogger<T>(bool exclusive = false) where T : ILogger
        {
            this._logHandler.AddLogger<T>(exclusive);
        }

        public void AddLogger(ILogger logger)
        {
            this._logHandler.AddLogger(logger);
        }

        /// <summary>
        /// The caller is captured here because, from this method, MyCaller's frame 2 is the code
        /// that called Debug. The overload below only forwards the Caller it is given.
        /// </summary>
        public void Debug(string message, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            var caller = Caller.MyCaller();
            this.Debug(caller, message, title);
        }

        public void Debug(Caller caller, string message, string title = null)
        {
            // Checked again because this overload is public and can be called directly.
            if (!DebugUtil.IsDebugSession)
                return;

            this._logHandler.Log(LogRequest.Debug(caller, message, title));
        }

        public void DebugCustom(string customLevel, Caller caller, string message, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            this._logHandler.Log(LogRequest.DebugCustom(customLevel, caller, message, title));
        }

        public void DebugError(string message, Exception ex = null, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            var caller = Caller.MyCaller();
            this.DebugError(caller, message, ex, title);
        }

        public void DebugError(Caller caller, string message, Exception ex = null, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            this._logHandler.Log(LogRequest.DebugError(caller, message, title, ex));
        }

        public void DebugObject(object data, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            var caller = Caller.MyCaller();
            this.DebugObject(caller, data, title);
        }

        public void DebugObject(Caller caller, object data, string title = null)
        {
            if (!DebugUtil.IsDebugSession)
                return;

            this._logHandler.Log(LogRequest.DebugObject(caller, title, data));
        }

        public void Error(string message, Exception ex = null, string title = null)
        {
            var caller = Caller.MyCaller();
            this.Error(caller, message, ex, title);
        }

        public void Error(string message, string title = null)
        {
            var caller = Caller.MyCaller();
            this.Error(caller, message, null, title);
        }

        public void Error(Caller caller, string message, Exception ex = null, string title = null)
        {
            this._logHandler.Log(LogRequest.Error(caller, message, title, ex));
        }

        public void Error(Exception ex, string title = null)
        {
            var caller = Caller.MyCaller();
            this.Error(caller, ex, title);
        }
        public void Error(Caller caller, Exception ex, string title = null)
        {
            // An exception-only error passes an empty message.
            this._logHandler.Log(LogRequest.Error(caller, string.Empty, title, ex)); 
        }

        public void ForceSynchronousLogging(bool forceSync)
        {
            this._logHandler.ForceSynchronousLogging = forceSync;
        }

        public List<LoggerInfoViewModel> GetLoggerInfo()
        {
            return this._logHandler.GetActiveLoggerInfo();
        }

        public void Info(string message, string title = null)
        {
            var caller = Caller.MyCaller();
            this.Info(caller, message, title);
        }

        public void Info(Caller caller, string message, string title = null)
        {
            this._logHandler.Log(LogRequest.Info(caller, message, title));
        }

        public void RemoveLoggers<T>() where T : ILogger
        {
            this._logHandler.RemoveLoggers<T>();
        }

        public void RemoveLoggers(Func<ILogger, bool> shouldRemove)
        {
            this._logHandler.RemoveLoggers(shouldRemove);
        }

        public void Warn(string message, string title = null)
        {
            var caller = Caller.MyCaller();
            this.Warn(caller, message, title);
        }

        public void Warn(Caller caller, string message, string title = null)
        {
            this._logHandler.Log(LogRequest.Warn(caller, message, title));
        }
    }

    public static class LogLevelExtensions
    {
        /// <summary>
        /// Returns a fixed four-character tag for each level. An unrecognized value throws
        /// NotImplementedException, so any new LogLevel must be added here.
        /// </summary>
        public static string Tag(this LogLevel me)
        {
            switch(me) {
            case LogLevel.Info: return "(IN)";
            case LogLevel.Warn: return "(WN)";
            case LogLevel.Error: return "(ER)";
            case LogLevel.Debug: return "(DB)";
            case LogLevel.DebugError: return "(DE)";
            case LogLevel.DebugCustom: return "(CM)";
            default:
                throw new NotImplementedException($"Unrecognized LogLevel: {me}");
            }
        }
    }
}
