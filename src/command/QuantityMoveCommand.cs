/*
 * Wraps the ActivityEdit service's quantity move over a list of activities as an undoable command,
 * returning that service's result.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class QuantityMoveCommand : UndoableCommand
{
    private readonly List<Activity> _activities;

    public QuantityMoveCommand(SmartGanttForm form, List<Activity> activities) : base(form)
    {
        _activities = activities;
    }

    public override bool Run()
    {
        return GanttForm.ActivityEdit.ActivityQuantityMove(_activities);
    }
}
