using SyncPlanLite.entity;

namespace SyncPlanLite.command;

/// <summary>
/// Moves an activity; pass refresh false while batching moves and refresh once at the end.
/// </summary>
public class ActivityMoveCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _pressCtrl;
    private readonly bool _refresh;

    public ActivityMoveCommand(SmartGanttForm form, Activity activity, bool pressCtrl, bool refresh = true) : base(form)
    {
        _activity = activity;
        _pressCtrl = pressCtrl;
        _refresh = refresh;
    }

    public override bool Run()
    {
        // The update must come before the refresh so the redrawn nodes show the moved activity.
        var ret = GanttForm.UpdateActivity(_activity, _pressCtrl, "Move");
        if (_refresh)
        {
            GanttForm.RefreshNodes();
        }
        return ret;
    }
}
