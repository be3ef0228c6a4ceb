/*
 * Wraps the form's SwitchActivity over a list of node id strings, not activity objects, as an
 * undoable command.
 */
using System.Collections.Generic;

namespace SyncPlanLite.command;

public class ActivitySwitchCommand : UndoableCommand
{
    private readonly List<string> _nodeIds;

    public ActivitySwitchCommand(SmartGanttForm ganttForm, List<string> nodes) : base(ganttForm)
    {
        _nodeIds = nodes;
    }

    public override bool Run()
    {
        return GanttForm.SwitchActivity(_nodeIds);
    }
}
