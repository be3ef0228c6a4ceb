/*
 * Undoable command with no data of its own; Run delegates to the form's MergeActivity.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityMergeCommand : UndoableCommand
{
    public ActivityMergeCommand(SmartGanttForm form) : base(form)
    {
    }

    public override bool Run()
    {
        return GanttForm.MergeActivity();
    }
}
