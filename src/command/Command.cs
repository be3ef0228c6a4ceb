/*
 * Abstract command base holding the form; Execute returns whether the action succeeded.
 */
namespace SyncPlanLite.command;

public abstract class Command
{
    protected SmartGanttForm GanttForm;

    protected Command(SmartGanttForm ganttForm)
    {
        this.GanttForm = ganttForm;
    }
    public abstract bool Execute();
}
