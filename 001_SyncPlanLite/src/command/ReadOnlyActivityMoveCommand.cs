using SyncPlanLite.entity;

namespace SyncPlanLite.command;

/// <summary>
/// Moves a read-only activity; the refresh flag behaves as it does in ActivityMoveCommand.
/// </summary>
public class ReadOnlyActivityMoveCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _pressCtrl;
    private readonly bool _refresh;

    public ReadOnlyActivityMoveCommand(SmartGanttForm form, Activity activity, bool pressCtrl, bool refresh = true) : base(form)
    {
        _activity = activity;
        _pressCtrl = pressCtrl;
        _refresh = refresh;
    }

    public override bool Run()
    {
        // The refresh must come after the update so the nodes show the new position.
        var ret = GanttForm.UpdateReadOnlyActivity(_activity, _pressCtrl);
        if (_refresh)
        {
            GanttForm.RefreshNodes();
        }
        return ret;
    }
}
