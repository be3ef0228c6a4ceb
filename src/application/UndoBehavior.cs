/*
 * Takes part in each request in three steps. Before snapshots the model for undoable requests that
 * do not record themselves. Started clears the history for plain requests and notes when the
 * handler was invoked. After diffs the snapshot against the current model to build an UndoEntry.
 * Per-request state is kept in ConditionalWeakTables keyed by the request object, so lookups go by
 * reference and the tables do not keep requests alive.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using NLog;
using SyncPlanLite.command;
using SyncPlanLite.ports;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 편집 요청이 모델을 바꾸면 실행 취소 항목을 남긴다.
    ///
    /// 실행 전에 모델 스냅샷을 찍고, 요청이 모델을 바꿨을 때만 변경을 비교해 기록한다.
    /// 편집도 뷰 요청도 아닌 요청은 실행 취소 기록을 비운다.
    /// </summary>
    public sealed class UndoBehavior : ICommandBehavior
    {
        private readonly IPlanSession _session;
        private readonly Func<UndoHistory> _history;
        private readonly IUndoView _view;

        public UndoBehavior(IPlanSession session, Func<UndoHistory> history, IUndoView view)
        {
            _session = session;
            _history = history;
            _view = view;
        }

        public CommandStage Stage => CommandStage.Record;

        // 진행 중인 요청별 기록과, 요청별로 만들어진 실행 취소 항목.
        private readonly ConditionalWeakTable<IRequest, Recording> _open = new();
        private readonly ConditionalWeakTable<IRequest, UndoEntry> _entries = new();

        public bool Before(IRequest request)
        {
            if (request is IUndoableRequest and not ILegacyCommandRequest)
            {
                var stopwatch = Stopwatch.StartNew();
                var snapshot = ModelChangeRecorder.Take(_session.Model);
                // SnapshotTime is the elapsed time just after the snapshot, and it is the base for
                // the run and diff timings logged in After.
                _open.AddOrUpdate(request, new Recording(snapshot, stopwatch, stopwatch.Elapsed));
            }

            // This behavior never blocks a request.
            return true;
        }

        public void Started(IRequest request)
        {
            if (IsPlainRequest(request))
            {
                _history().Clear();
                return;
            }

            // For an edit, RanAt marks the point by which the handler had been invoked.
            if (_open.TryGetValue(request, out var recording))
                recording.RanAt = recording.Stopwatch.Elapsed;
        }

        public void After(IRequest request, CommandResult result)
        {
            // 스스로 기록하는 요청은 스냅샷 비교 없이 항목을 바로 넣는다.
            if (request is ILegacyCommandRequest recorded)
            {
                recorded.RecordTo(_history());
                return;
            }

            // The recording is removed whatever the result, so an edit that changed nothing leaves
            // no entry in the table.
            if (!_open.TryGetValue(request, out var recording)) return;
            _open.Remove(request);

            if (result != CommandResult.Changed) return;

            var forward = new List<State>();
            var reverse = new List<State>();
            ModelChangeRecorder.Diff(recording.Snapshot, _session.Model, forward, reverse);
            // The entry is stored for TryGetEntry even when the diff finds nothing, but it is
            // pushed to the history only when there is at least one forward change.
            var entry = new UndoEntry(request, forward, reverse, () => _session.Model, _view, recording.BeforeUndo);
            _entries.AddOrUpdate(request, entry);

            // For example, a snapshot done at 0.2 s, the handler invoked by 1.0 s and a total of
            // 1.3 s log snapshot 0.200, run 0.800 and diff 0.300. For an async handler, the time
            // after its task is returned falls into the last figure.
            var total = recording.Stopwatch.Elapsed;
            _log.Debug("[로드 속도] {0} {1:F3}초 (작업 {2}개, 변경 {3}건) 스냅샷 {4:F3} / 실행 {5:F3} / 변경비교 {6:F3}",
                request.GetType().Name, total.TotalSeconds,
                recording.Snapshot.Activities.Count, forward.Count,
                recording.SnapshotTime.TotalSeconds,
                (recording.RanAt - recording.SnapshotTime).TotalSeconds,
                (total - recording.RanAt).TotalSeconds);

            if (forward.Count > 0)
                _history().Push(entry);
        }

        /// <summary>진행 중인 요청의 실행 취소 항목에 되돌리기 전 동작을 붙인다.</summary>
        public void BeforeUndo(IRequest request, Action action)
        {
            if (_open.TryGetValue(request, out var recording))
                recording.BeforeUndo.Add(action);
        }

        public bool TryGetEntry(IRequest request, out UndoEntry? entry)
            => _entries.TryGetValue(request, out entry);

        /// <summary>
        /// 편집(<see cref="IUndoableRequest"/>), 스스로 기록하는 요청(<see cref="ILegacyCommandRequest"/>),
        /// 뷰 요청(<see cref="IViewRequest"/>) 어느 것도 아닌 요청인지.
        /// </summary>
        internal static bool IsPlainRequest(IRequest request)
            => request is not IUndoableRequest and not ILegacyCommandRequest and not IViewRequest;

        private static readonly Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the snapshot and timing data for one request. BeforeUndo is handed to the
        /// UndoEntry by reference.
        /// </summary>
        private sealed class Recording
        {
            public Recording(ModelSnapshot snapshot, Stopwatch stopwatch, TimeSpan snapshotTime)
            {
                Snapshot = snapshot;
                Stopwatch = stopwatch;
                SnapshotTime = snapshotTime;
                BeforeUndo = new List<Action>();
            }
            public ModelSnapshot Snapshot { get; }
            public Stopwatch Stopwatch { get; }
            public TimeSpan SnapshotTime { get; }
            public TimeSpan RanAt { get; set; }
            public List<Action> BeforeUndo { get; }
        }
    }
}
