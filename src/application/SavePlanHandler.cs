/*
 * Handles SavePlan by awaiting the form's scenario save and reporting Succeeded; an exception from
 * the save propagates through the returned task.
 */
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

public sealed class SavePlanHandler : IAsyncCommandHandler<SavePlan>
{
    private readonly SmartGanttForm _form;

    public SavePlanHandler(SmartGanttForm form)
    {
        _form = form;
    }

    public async Task<CommandResult> HandleAsync(SavePlan request)
    {
        await _form.ScenarioModule.SaveAsync();
        return CommandResult.Succeeded;
    }
}
