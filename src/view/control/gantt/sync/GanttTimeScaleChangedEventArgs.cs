using System;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Raised when the chart's zoom level or unit width changes, so that it can be stored in the
    /// user settings.
    /// </summary>
    public sealed class GanttTimeScaleChangedEventArgs : EventArgs
    {
        public string ZoomLevelName { get; init; }
        public int PixelsPerUnit { get; init; }
    }
}
