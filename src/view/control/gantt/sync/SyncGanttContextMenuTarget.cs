using System;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Says what was under the pointer when the context menu opened. Each field is null when the
    /// click did not land on one.
    /// </summary>
    public sealed class SyncGanttContextMenuTarget
    {
        /// <summary>클릭된 셀의 활동 Id. 없으면 null.</summary>
        public long? ActivityId { get; init; }

        /// <summary>클릭된 셀의 자원 코드. 없으면 null.</summary>
        public string? ResourceCode { get; init; }

        /// <summary>클릭 지점이 가리키는 시각. 없으면 null.</summary>
        public DateTime? ClickedTime { get; init; }
    }
}
