/*
 * Wraps the form's ShiftActivityStartToFixedActivity step for one activity as an undoable command;
 * Run returns the form's result as the success flag.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityFixedStartShiftCommand : UndoableCommand
{
    private readonly Activity _activity;

    public ActivityFixedStartShiftCommand(SmartGanttForm form, Activity activity): base(form)
    {
        this.GanttForm = form;
        this._activity = activity;
    }

    public override bool Run()
    {
        return GanttForm.ShiftActivityStartToFixedActivity(_activity);
    }
}
