/*
 * Wraps editing one resource's daily work time on a date as an undoable command; Run goes through
 * the form's ResourceEdit service and returns its result.
 */
using System;

namespace SyncPlanLite.command;

public class DailyWorktimeEditCommand : UndoableCommand
{
    private readonly string _resourceCode;
    private readonly DateTime _date;

    public DailyWorktimeEditCommand(SmartGanttForm form, string resourceCode, DateTime date) : base(form)
    {
        _resourceCode = resourceCode;
        _date = date;
    }

    public override bool Run()
    {
        return GanttForm.ResourceEdit.EditDailyWorktime(_resourceCode, _date);
    }
}
