using System;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Raised before a Gantt task change is applied. Subscribers read the proposed times and
    /// resource, and they can veto the change.
    /// </summary>
    public sealed class GanttTaskModifyingEventArgs : EventArgs
    {
        public required string ActivityId { get; init; }
        public required GanttModificationKind Kind { get; init; }
        public required DateTime ProposedStart { get; init; }
        public required DateTime ProposedEnd { get; init; }
        public required string ProposedResourceCode { get; init; }

        /// <summary>
        /// 컨트롤(Ctrl) 키가 눌린 상태에서의 조작 여부를 전달합니다.
        /// </summary>
        public bool PressCtrlKey { get; init; }

        /// <summary>
        /// 구독자가 이 값을 true로 설정하면 조작이 취소됩니다.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
