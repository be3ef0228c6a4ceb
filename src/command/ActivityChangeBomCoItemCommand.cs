/*
 * Wraps the form's ChangeActivityBomCoItem step for one activity as an undoable command; Run
 * returns the form's result as the success flag.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityChangeBomCoItemCommand : UndoableCommand
{
    private readonly Activity _activity;

    public ActivityChangeBomCoItemCommand(SmartGanttForm form, Activity activity): base(form)
    {
        this.GanttForm = form;
        this._activity = activity;
    }

    public override bool Run()
    {
        return GanttForm.ChangeActivityBomCoItem(_activity);
    }
}
