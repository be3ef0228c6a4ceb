/*
 * Async save contract with no arguments that gives back a bool for the caller to await.
 */
namespace SyncPlanLite.modules.scenario;
public interface IPlanSaver
{
    Task<bool> SaveAsync();
}
