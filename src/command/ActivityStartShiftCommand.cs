/*
 * Wraps the form's ShiftActivityStart for one activity as an undoable command; Run returns the
 * form's success flag.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityStartShiftCommand : UndoableCommand
{
    private readonly Activity _activity;

    public ActivityStartShiftCommand(SmartGanttForm form, Activity activity): base(form)
    {
        this.GanttForm = form;
        this._activity = activity;
    }

    public override bool Run()
    {
        return GanttForm.ShiftActivityStart(_activity);
    }
}
