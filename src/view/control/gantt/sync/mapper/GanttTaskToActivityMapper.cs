using SyncGantt.Models;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class GanttTaskToActivityMapper
{
    public void ApplyUserEdits(GanttTask task, Activity activity)
    {
        if (task == null) throw new ArgumentNullException(nameof(task));
        if (activity == null) throw new ArgumentNullException(nameof(activity));
        // Each field is assigned only when it differs, so unchanged values are not written back.
        // The bar's edges take in its prepare and teardown zones; the activity keeps the process
        // times between them.
        var processStart = GanttTaskWindowConvert.ToProcessStart(task);
        var processEnd = GanttTaskWindowConvert.ToProcessEnd(task);
        if (activity.StartTime != processStart)
            activity.StartTime = processStart;
        if (activity.EndTime != processEnd)
            activity.EndTime = processEnd;

        // An empty description in the chart is stored as null so it compares equal to an unset
        // one.
        var descriptionOrNull = string.IsNullOrEmpty(task.Description)
            ? null
            : task.Description;
        if (activity.MfgOrderData.GetDescription() != descriptionOrNull)
            activity.MfgOrderData.SetDescription(descriptionOrNull);

        // Compared as parsed colours, not strings, so "#ff0000" and "FF0000" count as the same.
        // Clearing the bar colour writes an empty ColorCode.
        var newColor = GanttTaskColorConvert.HexToColor(activity.ColorCode);
        if (!Nullable.Equals(newColor, task.BarColor))
            activity.ColorCode = task.BarColor is { } c ? GanttTaskColorConvert.ColorToHex(c) : string.Empty;
    }
}
