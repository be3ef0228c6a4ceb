/*
 * Wraps the form's ActivityDivision step over a list of activities as an undoable command; Run
 * returns the form's result unchanged.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityDivisionCommand : UndoableCommand
{
    private readonly List<Activity> _activities;

    public ActivityDivisionCommand(SmartGanttForm ganttForm, List<Activity> activities) : base(ganttForm)
    {
        _activities = activities;
    }

    public override bool Run()
    {
        return GanttForm.ActivityDivision(_activities);
    }
}
