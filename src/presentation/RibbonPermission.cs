/*
 * Pure checks, with no UI dependency, that decide whether a ribbon button is enabled, using the
 * order of the enum values.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.presentation;

/// <summary>
/// リボンボタンの活性条件を画面非依存の純ロジックにしたもの。
/// </summary>
public static class RibbonPermission
{
    /// <summary>
    /// 非表示でなく、権限と使用区分がそれぞれ最低値以上なら有効。
    /// </summary>
    public static bool IsEnabled(bool hidden, Permission minimumPermission, ControlUseType minimumUseType,
        Permission permission, ControlUseType useType)
    {
        if (hidden) return false;
        // Compares enum order, so any permission at or above the minimum is accepted; a hidden
        // button is turned off before either comparison.
        if (permission < minimumPermission) return false;
        if (useType < minimumUseType) return false;
        return true;
    }

    /// <summary>
    /// 権限を問わないボタンの条件。ログイン済みかつ読み込み済みのときだけ有効。
    /// </summary>
    public static bool IsEnabledWithoutPermission(bool loggedIn, bool loaded)
        => loggedIn && loaded;
}
