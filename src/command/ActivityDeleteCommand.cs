/*
 * Wraps removal of a list of activities as an undoable command; Run goes through the form's
 * ActivityEdit service and returns its result.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityDeleteCommand : UndoableCommand
{
    private readonly List<Activity> _activities;

    public ActivityDeleteCommand(SmartGanttForm form, List<Activity> activities) : base(form)
    {
        _activities = activities;
    }

    public override bool Run()
    {
        return GanttForm.ActivityEdit.RemoveActivities(_activities);
    }
}
