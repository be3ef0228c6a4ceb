/*
 * Ribbon item gated by a minimum permission and use type; IsEnabledFor checks, SetEnable applies.
 */
namespace SyncPlanLite.view.control.ribbon;

public interface IPermissionBarItem
{
    Permission MinimumPermission { get; set; }

    ControlUseType MinimumUseType { get; set; }

    bool IsEnabledFor(Permission permission, ControlUseType useType);

    void SetEnable(Permission permission, ControlUseType useType);
}
