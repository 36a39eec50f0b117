/*
 * The logging contracts: a logger that writes requests to one output, the service that hands
 * requests to the loggers, and the levels of a request.
 */
using System;
using System.Collections.Generic;

namespace RENSAVIO.Common.Service.Logging
{
    /// <summary>
    /// One output for log requests; CanOpenOutput tells whether OpenOutput applies to this logger.
    /// </summary>
    public interface ILogger
    {
        bool CanOpenOutput { get; }
        string Description { get; }
        string OutputsTo { get; }
        bool PauseLogging { get; set; }
        void Log(LogRequest request);
        void OpenOutput();
    }

    public interface ILogService
    {
        /// <summary>
        /// A logger can be added by type T or as an instance built by the caller.
        /// </summary>
        void AddLogger<T>(bool exclusive = false) where T : ILogger;
        void AddLogger(ILogger logger);
        void Debug(string message, string title = null);
        void Debug(Caller caller, string message, string title = null);
        /// <summary>
        /// DebugCustom carries its own level name in customLevel, matching LogLevel.DebugCustom.
        /// </summary>
        void DebugCustom(string customLevel, Caller caller, string message, string title = null);
        void DebugError(string message, Exception ex = null, string title = null);
        void DebugError(Caller caller, string message, Exception ex = null, string title = null);
        void DebugObject(object data, string title = null);
        void DebugObject(Caller caller, object data, string title = null);
        /// <summary>
        /// The Error overloads differ only in whether a message, an exception or both are given,
        /// and whether a Caller is passed.
        /// </summary>
        void Error(string message, Exception ex = null, string title = null);
        void Error(string message, string title = null);
        void Error(Caller caller, string message, Exception ex = null, string title = null);
        void Error(Exception ex, string title = null);
        void Error(Caller caller, Exception ex, string title = null);
        void ForceSynchronousLogging(bool forceSync);
        List<LoggerInfoViewModel> GetLoggerInfo();
        void Info(string message, string title = null);
        void Info(Caller caller, string message, string title = null);
        /// <summary>
        /// Loggers are removed either by type or by a predicate that is applied to each registered
        /// logger.
        /// </summary>
        void RemoveLoggers<T>() where T : ILogger;
        void RemoveLoggers(Func<ILogger, bool> shouldRemove);
        void Warn(string message, string title = null);
        void Warn(Caller caller, string message, string title = null);
    }

    /// <summary>
    /// The levels a request can carry; the last three match the Debug, DebugError and DebugCustom
    /// methods of ILogService.
    /// </summary>
    public enum LogLevel { Info, Warn, Error, Debug, DebugError, DebugCustom }
}
