/*
 * Wraps setting the approval status of several activities as an undoable command; Run passes the
 * stored list to the form and returns its result.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityApprovalStatusCommand : UndoableCommand
{
    private readonly List<Activity> _activities;

    public ActivityApprovalStatusCommand(SmartGanttForm form, List<Activity> activities) : base(form)
    {
        _activities = activities;
    }

    public override bool Run()
    {
        return GanttForm.SetApprovalStatus(_activities);
    }
}
