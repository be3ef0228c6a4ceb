/*
 * Wraps cropping one activity at a given date and time as an undoable command; the activity and
 * cut point are fixed at construction.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityCropCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly DateTime _date;

    public ActivityCropCommand(SmartGanttForm form, Activity activity, DateTime date) : base(form)
    {
        _activity = activity;
        _date = date;
    }

    public override bool Run()
    {
        return GanttForm.CropActivity(_activity, _date);
    }
}
