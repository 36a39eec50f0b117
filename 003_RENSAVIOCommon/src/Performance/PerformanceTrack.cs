/*
 * Times nested operations per thread and logs them as an indented tree of durations. Track opens a
 * point on the calling thread's named track and returns a disposable token. Points opened before
 * that token is disposed become its children, because each new point takes the track's ActivePoint
 * as its parent. Disposing the root token closes the track, logs the tree when LogTrigger is
 * GraphCompleted, and drops the track from the thread's dictionary. When logging is disabled Track
 * returns null, and the Comment extensions accept that null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using RENSAVIO.Common.Service.Logging;
using System.Threading;


namespace RENSAVIO.Common.Performance
{
    public class PerformanceTrack
    {
        // Track thread data, because tracking is ultimately performed per thread
        private static readonly ConcurrentDictionary<int, Dictionary<string, PerformanceTrack>> _allThreadTracks = new ConcurrentDictionary<int, Dictionary<string, PerformanceTrack>>();
        /// <summary>
        /// Each thread sees its own dictionary, and the same instance is also registered in
        /// _allThreadTracks under the managed thread id; _detachTrack drops both together.
        /// </summary>
        [ThreadStatic] private static Dictionary<string, PerformanceTrack> _tracks = null;
        /// <summary>
        /// GraphCompleted logs once per finished tree from _stopPoint, while PointClosed logs each
        /// point as its token is disposed.
        /// </summary>
        public static LogEvent LogTrigger { get; set; } = LogEvent.GraphCompleted;
        public string Title { get; private set; }
        public PerformancePoint RootPoint { get; private set; }
        private PerformancePoint ActivePoint { get; set; }
        public long StartTime { get; private set; }
        public static bool EnablePerformanceLogging { get; set; }

        private const string DEFAULT_TRACK = "DEFAULT";

        private bool _isClosed = false;

        private PerformanceTrack(string trackId)
        {
            Title = trackId;
            StartTime = DateTime.UtcNow.Ticks;
        }

        [Obsolete("For serialization purposes only")]
        public PerformanceTrack() { }

        /// <summary>
        /// The new point becomes the active one, so later points nest under it, and the first point
        /// opened becomes the root.
        /// </summary>
        private TrackingToken _openToken(string location)
        {
            if (_isClosed) throw new InvalidOperationException("Cannot open a new point--the track is closed.");
            var token = new TrackingToken(this, location);
            ActivePoint = token.Point;
            if (RootPoint == null) RootPoint = token.Point;
            return token;
        }

        /// <summary>
        /// Stopping a point also stops its open children and returns ActivePoint to the parent, so
        /// tokens must be disposed in reverse order of opening. Only stopping the root closes, logs
        /// and detaches the track.
        /// </summary>
        private void _stopPoint(TrackingToken token, Caller source)
        {
            token.Point.Stop();
            ActivePoint = token.Point.Parent;
            if (token.Point == RootPoint)
            {
                _isClosed = true;
                if (LogTrigger == LogEvent.GraphCompleted && EnablePerformanceLogging) _logTrack(source);
                _detachTrack();
            }
        }

        private void _logTrack(Caller source)
        {
            var message = _logPoint(RootPoint);
            LogService.DebugCustom("Performance", source, message, "Performance Graph");
        }

        /// <summary>
        /// Indents two spaces per depth and recurses into children; trimming each child's trailing
        /// line break keeps AppendLine from leaving blank lines.
        /// </summary>
        private string _logPoint(PerformancePoint point, int depth = 0)
        {
            var builder = new StringBuilder(new string(' ', depth * 2));
            builder.AppendLine(point.ToString());
            foreach (var child in point.ChildPoints) builder.AppendLine(_logPoint(child, depth + 1));
            return builder.ToString().TrimEnd(' ', '\n', '\r', '\t');
        }

        /// <summary>
        /// Works on the current thread's dictionary, so the root token must be disposed on the
        /// thread that opened it. Once the thread has no tracks left, the thread-static field is
        /// reset and the next access registers a fresh dictionary.
        /// </summary>
        private void _detachTrack()
        {
            Tracks.Remove(Title);
            if (Tracks.Count != 0) return;
            _allThreadTracks.TryRemove(Thread.CurrentThread.ManagedThreadId, out var _);
            _tracks = null;
        }

        /// <summary>
        /// The location is the calling method, one frame up the stack. The thread name, or the
        /// managed id when unnamed, is appended, so 'DEFAULT' on unnamed thread 7 becomes 'DEFAULT
        /// (7)'.
        /// </summary>
        public static TrackingToken Track(string trackId = DEFAULT_TRACK)
        {
            if (!EnablePerformanceLogging) return null;
            //Grab the caller from the runtime stack
            var caller = new StackFrame(1).GetMethod();
            var threadId = Thread.CurrentThread.Name;
            if (string.IsNullOrEmpty(threadId)) threadId = Thread.CurrentThread.ManagedThreadId.ToString();
            return _track(caller.DeclaringType.FullName + "." + caller.Name, trackId + " (" + threadId + ")");
        }

        /// <summary>
        /// An open track with the same id is reused, which is how nested calls land in one tree.
        /// </summary>
        private static TrackingToken _track(string location, string trackId)
        {
            //Find the track
            if (!Tracks.TryGetValue(trackId, out var track))
            {
                track = new PerformanceTrack(trackId);
                Tracks.Add(trackId, track);
            }
            else if (track._isClosed)
            {
                //Track is completed--is it a name collision, and should we track again or go deeper into the call stack?
                var idNum = 1;
                while (Tracks.Keys.Any(x => x == $"{trackId}_{idNum}")) idNum++;
                // A closed track is renamed with the first free suffix and a new track takes the
                // plain id; with 'DEFAULT (7)_1' present, the old one becomes 'DEFAULT (7)_2'.
                track.Title = $"{trackId}_{idNum}";
                Tracks.Remove(trackId);
                Tracks.Add(track.Title, track);
                track = new PerformanceTrack(trackId);
                Tracks.Add(trackId, track);
            }

            return track._openToken(location);
        }

        // Track thread data, because tracking is ultimately performed per thread
        private static Dictionary<string, PerformanceTrack> Tracks
        {
            get
            {
                if (_tracks == null)
                {
                    var tracks = new Dictionary<string, PerformanceTrack>();
                    _allThreadTracks.TryAdd(Thread.CurrentThread.ManagedThreadId, tracks);
                    _tracks = tracks;
                }

                return _tracks;
            }
        }

        public class TrackingToken : IDisposable
        {
            private readonly PerformanceTrack _parent;
            public string Location { get; private set; }
            public Guid ID { get; }
            public PerformancePoint Point { get; }

            public TrackingToken(PerformanceTrack parent, string location, string comment = null)
            {
                _parent = parent;
                Location = location;
                ID = Guid.NewGuid();
                Point = new PerformancePoint(parent.ActivePoint, location, comment);
            }

            [Obsolete("For serialization purposes only")]
            public TrackingToken() { }

            public void Dispose()
            {
                var source = Caller.MyCaller();
                _parent._stopPoint(this, source);
                if (LogTrigger == LogEvent.PointClosed && EnablePerformanceLogging) LogService.DebugCustom("Performance", Caller.MyCaller(), Point.ToString(), "Performance Point");
            }
        }

        /// <summary>
        /// Times are UTC ticks, and a StopTime of zero marks a point that is still running.
        /// </summary>
        public class PerformancePoint
        {
            public PerformancePoint Parent;
            public List<PerformancePoint> ChildPoints { get; } = new List<PerformancePoint>();
            public List<string> Comments { get; } = new List<string>();

            public PerformancePoint(PerformancePoint parent, string location, params string[] comments)
            {
                Parent = parent;
                Location = location;
                Comments.AddRange(comments.Where(x => x != null));
                StartTime = DateTime.UtcNow.Ticks;
                parent?.ChildPoints.Add(this);
            }

            [Obsolete("For serialization purposes only")]
            public PerformancePoint() { }

            public bool IsOpen => StopTime == 0L;

            public string Location { get; }
            public long StartTime { get; }
            public long StopTime { get; private set; }

            /// <summary>
            /// Ticks are 100 ns and Convert.ToInt64 rounds half to even, so 25,000 ticks (2.5 ms)
            /// reports 2. While the point is open StopTime is zero and the value is negative.
            /// </summary>
            public long TotalMs => Convert.ToInt64(TimeSpan.FromTicks(StopTime - StartTime).TotalMilliseconds);

            public void Stop()
            {
                // A second Stop keeps the first stop time, so a parent stopping its children
                // leaves already-stopped ones unchanged.
                if (StopTime != 0L) return;
                StopTime = DateTime.UtcNow.Ticks;
                foreach (var point in ChildPoints) point.Stop();
            }

            public override string ToString()
            {
                var builder = new StringBuilder();
                var childTotalTime = TotalMs;
                var myTotalTime = TotalMs;
                // Own time is the total minus the children's totals: a 120 ms point with children
                // of 30 and 50 ms prints '(40ms / Total 120ms) '. With no children the two match,
                // and only '(120ms) ' is printed.
                foreach (var cp in ChildPoints) myTotalTime -= cp.TotalMs;

                if (StopTime != 0L)
                {
                    if (myTotalTime == childTotalTime)
                        builder.Append(string.Format("({0}ms) ", TotalMs));
                    else builder.Append(string.Format("({0}ms / Total {1}ms) ", myTotalTime, TotalMs));
                }

                if (Location != null) builder.Append(Location ?? "");
                if (Comments.Count != 0) builder.Append(" - Comments: " + string.Join("\n", Comments.ToArray()));

                while (builder[builder.Length - 1] == '\n') // Strip any trailing newlines
                    builder.Length -= 1;
                return builder.ToString().Trim();
            }
        }
    }

    /// <summary>
    /// Both overloads pass a null token straight through, so Track().Comment(...) chains still work
    /// while logging is disabled.
    /// </summary>
    public static class TrackingTokenExtensions
    {
        public static PerformanceTrack.TrackingToken Comment(this PerformanceTrack.TrackingToken me, string comment)
        {
            if (me != null) me.Point.Comments.Add(comment);
            return me;
        }

        public static PerformanceTrack.TrackingToken Comment(this PerformanceTrack.TrackingToken me, params string[] comments)
        {
            if (me != null) me.Point.Comments.AddRange(comments);
            return me;
        }
    }
}
