/*
 * Hands activities to the ActivityEdit service's unassign step as an undoable command: either a
 * list with no target slot, or one activity with an explicit target slot and created flag.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityUnassignedCommand : UndoableCommand
{
    private readonly List<Activity> _activities;
    private readonly ActivityTimeSlot? _target;
    private readonly bool _created;

    public ActivityUnassignedCommand(SmartGanttForm form, List<Activity> activities, bool created = false) : base(form)
    {
        _activities = activities;
        _created = created;
        _target = null;
    }

    public ActivityUnassignedCommand(SmartGanttForm form, Activity activity, bool created, ActivityTimeSlot target) :
                  base(form)
    {
        _activities = new List<Activity>();
        // A null activity leaves the list empty instead of holding a null entry.
        if (activity != null)
        {
            _activities.Add(activity);
        }
        _created = created;
        _target = target;
    }

    public override bool Run()
    {
        GanttForm.ActivityEdit.NodesUnassigned(_activities, _created, _target);
        // Reports success whatever NodesUnassigned does.
        return true;
    }
}
