/*
 * Wraps the form's ReadOnlyActivityDivision over a list of activities as an undoable command; it
 * is the read-only counterpart of ActivityDivisionCommand.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ReadOnlyActivityDivisionCommand : UndoableCommand
{
    private readonly List<Activity> _activities;

    public ReadOnlyActivityDivisionCommand(SmartGanttForm ganttForm, List<Activity> activities) : base(ganttForm)
    {
        _activities = activities;
    }

    public override bool Run()
    {
        return GanttForm.ReadOnlyActivityDivision(_activities);
    }
}
