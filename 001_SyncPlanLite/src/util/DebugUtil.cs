using NLog;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Developer traces at NLog's Trace level, each kind under its own logger name
    /// (DebugUtil.Activity, .Log, .Method, .Undo), so the NLog configuration turns them on.
    /// </summary>
    public static class DebugUtil
    {
        private static readonly Logger ActivityLog = LogManager.GetLogger("DebugUtil.Activity");
        private static readonly Logger TraceLogger = LogManager.GetLogger("DebugUtil.Log");
        private static readonly Logger MethodLog = LogManager.GetLogger("DebugUtil.Method");
        private static readonly Logger UndoLog = LogManager.GetLogger("DebugUtil.Undo");

        /// <summary>
        /// Traces the scheduling steps of an activity (durations, times, resource counts).
        /// </summary>
        public static void TraceActivity(string message) => ActivityLog.Trace(message);

        public static void TraceLog(string message) => TraceLogger.Trace(message);

        public static void TraceMethod([CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            MethodLog.Trace("{0}.{1}", System.IO.Path.GetFileNameWithoutExtension(file), method);
        }

        public static void TraceMethodSpeed(Stopwatch stopwatch, [CallerMemberName] string method = "")
        {
            MethodLog.Trace("{0}: {1} ms", method, stopwatch.ElapsedMilliseconds);
        }

        public static void TraceUndo(string message) => UndoLog.Trace(message);
    }
}
