/*
 * Wraps the ResourceEdit service's quantity edit for one resource as an undoable command,
 * returning the service's result.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ResourceEditCommand : UndoableCommand
{
    private readonly Resource _resource;

    public ResourceEditCommand(SmartGanttForm form, Resource resource) : base(form)
    {
        _resource = resource;
    }

    public override bool Run()
    {
        return GanttForm.ResourceEdit.ResourceQuantityEdit(_resource);
    }
}
