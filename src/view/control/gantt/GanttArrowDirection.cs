// SMART-GANTT GanttControl.cs 에서 발췌

namespace SyncPlanLite.view.control.gantt
{
    // Summary:
    //     Specifies the direction of the arrow.
    public enum GanttArrowDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }
}
