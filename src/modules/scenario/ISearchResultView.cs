/*
 * Single-method view contract, so callers can only ask it to show itself.
 */
namespace SyncPlanLite.modules.scenario;
public interface ISearchResultView
{
    void Show();
}
