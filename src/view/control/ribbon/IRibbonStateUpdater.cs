/*
 * Contract for refreshing ribbon state and control enablement from permission and use type.
 */
namespace SyncPlanLite.view.control.ribbon;

public interface IRibbonStateUpdater
{
    void UpdateRibbon(Permission permission, ControlUseType useType);

    void SetEnabledControl(Permission permission, ControlUseType useType);
}
