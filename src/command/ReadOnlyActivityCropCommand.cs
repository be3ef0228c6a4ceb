/*
 * Wraps cropping a read-only activity at a given date and time as an undoable command, using the
 * form's CropReadOnlyActivity variant.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ReadOnlyActivityCropCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly DateTime _date;

    public ReadOnlyActivityCropCommand(SmartGanttForm form, Activity activity, DateTime date) : base(form)
    {
        _activity = activity;
        _date = date;
    }

    public override bool Run()
    {
        return GanttForm.CropReadOnlyActivity(_activity, _date);
    }
}
