/*
 * Gantt view variants and the kinds of bar edits they distinguish.
 */
namespace SyncPlanLite.view.control.gantt.sync;

public enum SyncGanttVariant
{
    Main,
    Unassigned,
}

public enum GanttModificationKind
{
    Move,
    ResizeStart,
    ResizeEnd,
    Park,
    Unpark,
}
