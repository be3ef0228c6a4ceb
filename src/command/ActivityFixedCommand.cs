/*
 * Wraps setting or clearing the fixed flag on a list of activities as an undoable command; the
 * flag chosen at construction goes to the form.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityFixedCommand : UndoableCommand
{
    private readonly List<Activity> _activities;
    private bool _isFixed;

    public ActivityFixedCommand(SmartGanttForm form, List<Activity> activities, bool isFixed) : base(form)
    {
        _activities = activities;
        _isFixed = isFixed;
    }

    public override bool Run()
    {
        return GanttForm.SetActivityFixed(_activities, _isFixed);
    }
}
