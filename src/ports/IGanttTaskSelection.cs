using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.ports
{
    /// <summary>
    /// The tasks selected on the Gantt chart.
    /// </summary>
    public interface IGanttTaskSelection
    {
        Activity? SelectedActivity { get; }
        Activity? TargetActivity { get; }
        List<Activity> TargetActivities { get; }
        IReadOnlyList<string> SelectedTaskIds { get; }
        bool IsEmpty { get; }
        string? PrimaryTaskId { get; }
    }

    /// <summary>
    /// Colours the Gantt tasks by a criterion or highlights those like one activity.
    /// </summary>
    public interface IGanttColoring
    {
        void ApplyColorCriterion(string code);
        void Highlight(Activity activity, string code);
    }
}
