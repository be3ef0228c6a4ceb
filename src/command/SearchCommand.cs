/*
 * Non-undoable command that runs the form's search, optionally selecting a plan; running it
 * through CommandManager clears both histories, and Execute always returns true.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class SearchCommand : Command
{
    private readonly bool _isSelectPlan;

    public bool IsSelectPlan => _isSelectPlan;

    public SearchCommand(SmartGanttForm form, bool isSelectPlan = false) : base(form)
    {
        _isSelectPlan = isSelectPlan;
    }

    public override bool Execute()
    {
        GanttForm.Search(_isSelectPlan);
        return true;
    }
}
