namespace RENSAVIO.Common.Performance
{
    /// <summary>
    /// When performance tracks are logged: once per finished tree, or at each closed point.
    /// </summary>
    public enum LogEvent { GraphCompleted, PointClosed }
}
