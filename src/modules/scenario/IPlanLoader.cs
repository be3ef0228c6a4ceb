/*
 * Async load contract that takes one isSelectPlan flag and gives back a bool for the caller to
 * await.
 */
namespace SyncPlanLite.modules.scenario;
public interface IPlanLoader
{
    Task<bool> LoadAsync(bool isSelectPlan);
}
