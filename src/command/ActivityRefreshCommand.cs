/*
 * Undoable command with no data; Run has the form refresh violation activities.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityRefreshCommand : UndoableCommand
{
    public ActivityRefreshCommand(SmartGanttForm form) : base(form)
    {
    }

    public override bool Run()
    {
        return GanttForm.RefreshViolationActivities();
    }
}
