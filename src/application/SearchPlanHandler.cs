/*
 * Handles SearchPlan by awaiting the form's scenario search, passing the request's IsSelectPlan
 * flag, and reporting Succeeded; exceptions propagate through the task.
 */
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

public sealed class SearchPlanHandler : IAsyncCommandHandler<SearchPlan>
{
    private readonly SmartGanttForm _form;

    public SearchPlanHandler(SmartGanttForm form)
    {
        _form = form;
    }

    public async Task<CommandResult> HandleAsync(SearchPlan request)
    {
        await _form.ScenarioModule.SearchCoreAsync(request.IsSelectPlan);
        return CommandResult.Succeeded;
    }
}
