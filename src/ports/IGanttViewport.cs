using System;

namespace SyncPlanLite.ports
{
    /// <summary>
    /// The Gantt chart's visible window as the view models move, zoom and mark it.
    /// </summary>
    public interface IGanttViewport
    {
        DateTime VisibleStart { get; }
        string FirstVisibleResourceCode { get; }
        /// <summary>
        /// Returns false when the chart cannot show the date.
        /// </summary>
        bool MoveDate(DateTime date);
        bool ScrollToResourceRow(string resourceCode);
        void ZoomInTimeScale();
        void ZoomOutTimeScale();
        int ZoomInFactor();
        int ZoomOutFactor();
        int ResetZoomFactor();
        void ChangeRowHeight(int delta);
        void FitDateRangeIntoView(DateTime start, DateTime end, TimeSpan margin);
        bool IsTaskInView(string activityId);
        void MarkTask(string activityId);
        void SetPointerMode();
        void SetPanningMode();
        void SetLinkMode();
        void SetHideNonWorking(bool hide);
        void SetShowHiddenSeams(bool show);
    }
}
