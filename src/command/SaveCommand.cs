/*
 * Non-undoable command that saves; running it through CommandManager clears both undo and redo
 * history.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class SaveCommand : Command
{
    public SaveCommand(SmartGanttForm form) : base(form)
    {
    }

    public override bool Execute()
    {
        GanttForm.Save();
        return true;
    }
}
