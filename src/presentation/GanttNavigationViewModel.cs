/*
 * Handles zooming, row height, moving between dates and back/forward history for a Gantt view. It
 * reaches the view only through an IGanttViewport fetched from a factory on each call. Commands
 * that move the view call Capture first, which saves the current left date and top resource code
 * in History. MoveBack and MoveForward take a saved position from History and apply it again
 * through Restore. While Restore runs, the _restoring flag makes Capture add nothing. Zoom factors
 * are passed out through a callback, and the ViewAll range comes from another callback.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.application;
using SyncPlanLite.ports;
using SyncPlanLite.util;

namespace SyncPlanLite.presentation;

/// <summary>
/// タイムスケール操作と、前後の位置を戻す/進むための履歴を扱うビューモデル。
/// Gantt コントロールを直接参照しない。
/// </summary>
public sealed partial class GanttNavigationViewModel : ObservableObject
{
    /// <summary>ViewAll で取り込む外側の幅（10 分）。</summary>
    public static readonly TimeSpan ViewAllMargin = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Amount added to or removed from the row height each time; ZoomOutHeight passes the negative
    /// value.
    /// </summary>
    public const int RowHeightStep = 10;

    /// <summary>戻る/進むの履歴。</summary>
    public GanttViewHistory History { get; } = new();

    /// <summary>
    /// Every dependency is a factory called when it is used, so the viewport and dialog service are
    /// fetched again for each command instead of being stored once at construction.
    /// </summary>
    private readonly Func<IGanttViewport> _viewport;
    private readonly Func<IDialogService> _dialogs;
    private readonly Func<(DateTime Start, DateTime End)> _viewAllRange;
    private readonly Action<int> _zoomFactorChanged;
    private readonly Func<DateTime> _today;

    /// <summary>位置の書き戻し中は true。書き戻し中の Capture は履歴に積まない。</summary>
    private bool _restoring;

    public GanttNavigationViewModel(
        Func<IGanttViewport> viewport,
        Func<IDialogService> dialogs,
        Func<(DateTime Start, DateTime End)> viewAllRange,
        Action<int> zoomFactorChanged,
        Func<DateTime>? today = null)
    {
        _viewport = viewport;
        _dialogs = dialogs;
        _viewAllRange = viewAllRange;
        _zoomFactorChanged = zoomFactorChanged;
        // With no provider, the local date from DateTime.Today is used; passing one in lets
        // callers fix what "today" means.
        _today = today ?? (() => DateTime.Today);
    }

    /// <summary>位置を書き戻し中かどうか。</summary>
    public bool IsRestoring => _restoring;

    /// <summary>いまの表示位置。</summary>
    public GanttViewPosition CurrentPosition
    {
        get
        {
            // The position is read from the viewport every time the property is accessed and is
            // never cached.
            var v = _viewport();
            return new GanttViewPosition(v.VisibleStart, v.FirstVisibleResourceCode);
        }
    }

    [RelayCommand]
    private void MovePreviousDay()
    {
        // Capture runs before the move, so MoveBack returns to the day that is shown now.
        Capture();
        var v = _viewport();
        v.MoveDate(v.VisibleStart.AddDays(-1));
    }

    [RelayCommand]
    private void MoveNextDay()
    {
        Capture();
        var v = _viewport();
        v.MoveDate(v.VisibleStart.AddDays(1));
    }

    [RelayCommand]
    private void MoveToday() => MoveDateOrInform(_today());

    [RelayCommand]
    private void MoveToDate(DateTime date) => MoveDateOrInform(date);

    [RelayCommand]
    private void ZoomIn()
    {
        // The viewport works out the new factor and the callback sends it on; this class keeps no
        // zoom state of its own.
        _zoomFactorChanged(_viewport().ZoomInFactor());
    }

    [RelayCommand]
    private void ZoomOut()
    {
        _zoomFactorChanged(_viewport().ZoomOutFactor());
    }

    [RelayCommand]
    private void ZoomInit()
    {
        _zoomFactorChanged(_viewport().ResetZoomFactor());
    }

    [RelayCommand]
    private void ZoomInTime() => _viewport().ZoomInTimeScale();

    [RelayCommand]
    private void ZoomOutTime() => _viewport().ZoomOutTimeScale();

    [RelayCommand]
    private void ZoomInHeight() => _viewport().ChangeRowHeight(RowHeightStep);

    [RelayCommand]
    private void ZoomOutHeight() => _viewport().ChangeRowHeight(-RowHeightStep);

    /// <summary>全体表示。</summary>
    [RelayCommand]
    public void ViewAll()
    {
        var (start, end) = _viewAllRange();
        // The 10-minute margin widens the fitted range on both sides of the start and end from the
        // callback.
        _viewport().FitDateRangeIntoView(start, end, ViewAllMargin);
    }

    [RelayCommand]
    private void GoBack() => MoveBack();

    [RelayCommand]
    private void GoForward() => MoveForward();

    /// <summary>直前の表示位置へ戻る。戻れたら true。</summary>
    public bool MoveBack() => History.BackCount > 0 && Restore(History.TryGoBack);

    /// <summary>直後の表示位置へ進む。進めたら true。</summary>
    public bool MoveForward() => History.ForwardCount > 0 && Restore(History.TryGoForward);

    /// <summary>移動直前に呼び出していまの位置を履歴に積む。復元中は何もしない。</summary>
    public void Capture()
    {
        // Skipped during a write-back so that restoring a position does not add that position to
        // History again.
        if (_restoring) return;
        History.Capture(CurrentPosition);
    }

    /// <summary>Gantt データ再表示時に呼び出してクリアする。</summary>
    public void InvalidateHistory() => History.Clear();

    /// <summary>
    /// 対象の Activity を可視表示する。表示範囲外なら、先に MoveBack() できるように Capture() する。
    /// </summary>
    public void MarkTask(string activityId)
    {
        var v = _viewport();
        // Capture happens only when the task is off screen; marking a task that is already visible
        // adds no History entry.
        if (!v.IsTaskInView(activityId)) Capture();
        v.MarkTask(activityId);
    }

    /// <summary>
    /// 全体表示（ViewAll）の表示範囲を算出する。
    /// </summary>
    public static (DateTime Start, DateTime End) ViewAllRange(
        DateTime scenarioStart,
        DateTime scenarioEnd,
        ViewAllCriteria criteria,
        PersistableDateRange? schedule,
        PersistableDateRange? scheduleExceptReadOnly,
        int extraHour)
    {
        // The scenario range is used when the criteria matches neither case or when the matching
        // range is null.
        DateTime start = scenarioStart;
        DateTime end = scenarioEnd;
        switch (criteria)
        {
            case ViewAllCriteria.Schedule when schedule != null:
                start = schedule.StartTime;
                end = schedule.EndTime;
                break;
            case ViewAllCriteria.ExcludeReadOnly when scheduleExceptReadOnly != null:
                start = scheduleExceptReadOnly.StartTime;
                end = scheduleExceptReadOnly.EndTime;
                break;
        }

        // Both sides are widened by extraHour; for example, a schedule of 08:00–17:00 with
        // extraHour 2 becomes 06:00–19:00, and a negative value makes the range smaller.
        return (start.AddHours(-extraHour), end.AddHours(extraHour));
    }

    private void MoveDateOrInform(DateTime date)
    {
        // Capture runs before MoveDate, so History gains an entry even when the move fails and the
        // "UnableMove" message is shown.
        Capture();
        if (!_viewport().MoveDate(date))
            _dialogs().Info("UnableMove");
    }

    private bool Restore(TryTakePosition take)
    {
        // When the history gives no target, the method returns false and the viewport is left
        // unchanged.
        if (!take(CurrentPosition, out var target))
            return false;

        // Set before any viewport call, so a Capture triggered by the move or scroll does nothing.
        _restoring = true;
        try
        {
            var v = _viewport();
            // 開始日を戻さないと表示の左端がずれる。
            var moved = v.MoveDate(target.LeftDate);
            // Both calls are made before their results are combined, so the row scroll runs even
            // when the date move succeeded; the result is true if either one did something.
            var scrolled = v.ScrollToResourceRow(target.TopResourceCode);
            return moved || scrolled;
        }
        finally
        {
            // Cleared in finally so that an exception in the viewport cannot leave Capture turned
            // off for good.
            _restoring = false;
        }
    }

    /// <summary>
    /// Matches History.TryGoBack and TryGoForward: it takes the current position and returns the
    /// target through out.
    /// </summary>
    private delegate bool TryTakePosition(GanttViewPosition current, out GanttViewPosition target);
}
