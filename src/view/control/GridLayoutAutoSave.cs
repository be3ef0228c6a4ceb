using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using System;
using System.Threading;
using System.Windows.Forms;

namespace SyncPlanLite.view.control {

    /// <summary>
    /// Keeps a user-serialized GridView layout auto-persisted: on any column change, move,
    /// resize, sort or filter change it calls the supplied save action. Suppression is ref-counted
    /// (not a settable flag), so suppressed sections can nest.
    /// </summary>
    public sealed class GridLayoutAutoSave : IDisposable {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        public const int SaveDelayMs = 500;
        private readonly GridView _view;
        private readonly Action _save;
        private readonly Action<Action> _schedule;
        private int _suppressDepth;
        private System.Threading.Timer _timer;
        private bool _disposed;

        private GridLayoutAutoSave(GridView view, Action save, Action<Action> schedule) {
            _view = view;
            _save = save;
            // A caller-supplied scheduler replaces the timer debounce entirely, for example to run
            // saves immediately.
            _schedule = schedule ?? ScheduleDebounced;
        }

        /// <summary>Attaches auto-save handlers to the view and returns the instance.</summary>
        public static GridLayoutAutoSave Attach(GridView view, Action save, Action<Action> schedule = null) {
            GridLayoutAutoSave instance = new GridLayoutAutoSave(view, save, schedule);
            view.ColumnChanged += instance.OnLayoutChanged;
            view.ColumnPositionChanged += instance.OnLayoutChanged;
            view.ColumnWidthChanged += instance.OnLayoutChanged;
            view.ColumnFilterChanged += instance.OnLayoutChanged;
            view.EndSorting += instance.OnLayoutChanged;
            return instance;
        }

        /// <summary>Suppresses auto-save until the returned scope is disposed; sections nest.</summary>
        public IDisposable Suppress() {
            // Not thread-safe; expected to be called on the UI thread alongside the layout events.
            _suppressDepth++;
            return new SuppressScope(this);
        }

        public void Dispose() {
            if (_disposed) return;
            _disposed = true;
            _view.ColumnChanged -= OnLayoutChanged;
            _view.ColumnPositionChanged -= OnLayoutChanged;
            _view.ColumnWidthChanged -= OnLayoutChanged;
            _view.ColumnFilterChanged -= OnLayoutChanged;
            _view.EndSorting -= OnLayoutChanged;
            // A pending timer may already be queued; RunOnUiThread and RunSave recheck _disposed,
            // so a late callback does nothing.
            _timer?.Dispose();
            _timer = null;
        }

        private sealed class SuppressScope : IDisposable {
            private readonly GridLayoutAutoSave _owner;
            private bool _released;
            public SuppressScope(GridLayoutAutoSave owner) => _owner = owner;
            public void Dispose() {
                // Guards against a double Dispose decrementing the depth twice and ending an outer
                // suppressed section early.
                if (_released) return;
                _released = true;
                _owner._suppressDepth--;
            }
        }

        private void OnLayoutChanged(object sender, EventArgs e) {
            // Checked here and again in RunSave, because a section may begin during the delay
            // after a change was scheduled.
            if (_disposed || _suppressDepth > 0) return;
            _schedule(RunSave);
        }

        private void RunSave() {
            if (_disposed || _suppressDepth > 0) return;
            _save();
        }

        private void ScheduleDebounced(Action save) {
            // Replacing the timer restarts the delay, so a burst of changes, such as a column
            // drag, produces one save 500 ms after the last event.
            _timer?.Dispose();
            // Timeout.Infinite makes the timer fire once only.
            _timer = new System.Threading.Timer(_ => RunOnUiThread(save), null, SaveDelayMs, Timeout.Infinite);
        }

        // Timer callbacks fire on the thread pool. Layout persistence touches the grid view's UI
        // state (columns, filters), which must happen on the control's own thread.
        private void RunOnUiThread(Action save) {
            try {
                DevExpress.XtraGrid.GridControl grid = _view.GridControl;
                // A grid without a handle cannot Invoke, so the save is dropped instead of
                // throwing.
                if (_disposed || grid == null || grid.IsDisposed || grid.Disposing || !grid.IsHandleCreated) return;
                if (grid.InvokeRequired) {
                    // Invoke blocks the pool thread until the save has finished on the UI thread.
                    grid.Invoke(save);
                } else {
                    save();
                }
            }
            catch (ObjectDisposedException) {
                // The control was disposed between the check and the invoke; the layout is no
                // longer relevant, so dropping this save is the correct outcome.
            }
            catch (Exception ex) {
                _log.Error($"Failed to save grid layout on change: {ex.Message}");
            }
        }
    }
}
