/*
 * Undoable command with no data; Run has the form shift the start of all activities.
 */
namespace SyncPlanLite.command;

public class AllActivityStartShiftCommand : UndoableCommand
{
    public AllActivityStartShiftCommand(SmartGanttForm form) : base(form)
    {
    }

    public override bool Run()
    {
        return GanttForm.ShiftAllActivityStart();
    }
}
