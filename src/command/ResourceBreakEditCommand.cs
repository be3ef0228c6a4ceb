/*
 * Wraps editing a resource's break at a given date and time as an undoable command; Run returns
 * the form's EditResourceBreak result.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ResourceBreakEditCommand : UndoableCommand
{
    private readonly Resource _resource;
    private readonly DateTime _date;

    public ResourceBreakEditCommand(SmartGanttForm form, Resource resource, DateTime date) : base(form)
    {
        _resource = resource;
        _date = date;
    }

    public override bool Run()
    {
        return GanttForm.EditResourceBreak(_resource, _date);
    }
}
