/*
 * Wraps adding a break to a resource at a given date and time as an undoable command; Run calls
 * the form's AddResourceBreak and returns its result.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ResourceBreakAddCommand : UndoableCommand
{
    private readonly Resource _resource;
    private readonly DateTime _date;
    private readonly SmartGanttForm _form;

    public ResourceBreakAddCommand(SmartGanttForm form, Resource resource, DateTime date) : base(form)
    {
        _resource = resource;
        _date = date;
        _form = form;
    }

    public override bool Run()
    {
        return GanttForm.AddResourceBreak(_resource, _date);
    }
}
