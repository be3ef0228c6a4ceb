/*
 * Wraps the ResourceEdit service's ResourceNoAutoPlanEdit for one resource as an undoable command,
 * returning the service's result.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ResourceNoAutoPlanEditCommand : UndoableCommand
{
    private readonly Resource _resource;

    public ResourceNoAutoPlanEditCommand(SmartGanttForm form, Resource resource) : base(form)
    {
        _resource = resource;
    }

    public override bool Run()
    {
        return GanttForm.ResourceEdit.ResourceNoAutoPlanEdit(_resource);
    }
}
