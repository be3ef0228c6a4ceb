/*
 * Wraps opening the activity edit dialog as an undoable command; the pressCtrl flag, false unless
 * given, is passed through to the dialog call.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityEditCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _pressCtrl;

    public ActivityEditCommand(SmartGanttForm form, Activity activity, bool pressCtrl = false) : base(form)
    {
        _activity = activity;
        _pressCtrl = pressCtrl;
    }

    public override bool Run()
    {
        return GanttForm.ShowActivityEditDialog(_activity, _pressCtrl);
    }
}
