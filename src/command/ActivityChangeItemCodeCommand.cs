/*
 * Wraps the form's ChangeActivityItemCode step for one activity as an undoable command; Run
 * returns the form's result as the success flag.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityChangeItemCodeCommand : UndoableCommand
{
    private readonly Activity _activity;

    public ActivityChangeItemCodeCommand(SmartGanttForm form, Activity activity): base(form)
    {
        this.GanttForm = form;
        this._activity = activity;
    }

    public override bool Run()
    {
        return GanttForm.ChangeActivityItemCode(_activity);
    }
}
