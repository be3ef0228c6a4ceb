using SyncPlanLite.entity;

namespace SyncPlanLite.command;

/// <summary>
/// Applies property edits; whether the view refreshes is left to the form via isRefresh.
/// </summary>
public class ActivityPropertyEditCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _isRefresh;

    public ActivityPropertyEditCommand(SmartGanttForm form, Activity activity, bool isRefresh) : base(form)
    {
        _activity = activity;
        _isRefresh = isRefresh;
    }

    public override bool Run()
    {
        // The edit service places the edit on the chart the window shows (the form's body looks for a legacy chart node).
        return GanttForm.ActivityEdit.UpdateActivityProperty(_activity, _isRefresh);
    }
}
