/*
 * Contract for a disposable monitor with an interval and logging switches.
 */
using System;

namespace RENSAVIO.Common.Service.ZMonitor
{
    public interface IZmonitor : IDisposable
    {
        int IntervalMs { get; set; }
        bool LoggingEnabled { get; set; }
        bool RunZIndexMonitor { get; set; }
    }
}
