using NLog;
using SmartGanttConfiguration.system;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Developer traces at NLog's Trace level, each kind under its own logger name
    /// (DebugUtil.Activity, .Log, .Method, .Undo). The system configuration's Debug section turns
    /// each kind on (SetDebugConfig); all are off until then.
    /// </summary>
    public static class DebugUtil
    {
        private static readonly Logger ActivityLog = LogManager.GetLogger("DebugUtil.Activity");
        private static readonly Logger TraceLogger = LogManager.GetLogger("DebugUtil.Log");
        private static readonly Logger MethodLog = LogManager.GetLogger("DebugUtil.Method");
        private static readonly Logger UndoLog = LogManager.GetLogger("DebugUtil.Undo");

        private static DebugConfiguration _config = new DebugConfiguration();

        public static void SetDebugConfig(DebugConfiguration config) => _config = config ?? new DebugConfiguration();

        /// <summary>
        /// Traces the scheduling steps of an activity (durations, times, resource counts).
        /// </summary>
        public static void TraceActivity(string message)
        {
            if (_config.TraceActivity) ActivityLog.Trace(message);
        }

        public static void TraceLog(string message)
        {
            if (_config.TraceLog) TraceLogger.Trace(message);
        }

        public static void TraceMethod([CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            if (_config.TraceMethod) MethodLog.Trace("{0}.{1}", System.IO.Path.GetFileNameWithoutExtension(file), method);
        }

        public static void TraceMethodSpeed(Stopwatch stopwatch, [CallerMemberName] string method = "")
        {
            if (_config.TraceMethod) MethodLog.Trace("{0}: {1} ms", method, stopwatch.ElapsedMilliseconds);
        }

        public static void TraceUndo(string message)
        {
            if (_config.TraceUndo) UndoLog.Trace(message);
        }
    }
}
