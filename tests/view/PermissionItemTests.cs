/*
 * Runs the same enable and visibility checks against each of the six permission-aware ribbon item
 * classes. Make wraps a new item of the named kind in Item, whose delegates reach that class's own
 * Visible, minimum properties and SetEnable. Each test body therefore works unchanged for every
 * kind that Kinds supplies.
 */
using DevExpress.XtraBars;
using SyncPlanLite.view.control.ribbon;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>The permission rules shared by the ribbon items of view/control/ribbon.</summary>
public class PermissionItemTests
{
    /// <summary>
    /// Bar is the item itself, used to read Enabled and Visibility. SetMinimum sets both minimum
    /// properties in one call.
    /// </summary>
    private sealed record Item(BarItem Bar, Action<bool> SetVisible, Func<bool> GetVisible,
        Action<Permission, ControlUseType> SetMinimum, Action<Permission, ControlUseType> SetEnable);

    private static Item Make(string kind)
    {
        switch (kind)
        {
            case "button":
                var b = new PermissionBarButtonItem();
                return new Item(b, v => b.Visible = v, () => b.Visible, (p, u) => { b.MinimumPermission = p; b.MinimumUseType = u; }, b.SetEnable);
            case "check":
                var c = new PermissionBarCheckItem();
                return new Item(c, v => c.Visible = v, () => c.Visible, (p, u) => { c.MinimumPermission = p; c.MinimumUseType = u; }, c.SetEnable);
            case "edit":
                var e = new PermissionBarEditItem();
                return new Item(e, v => e.Visible = v, () => e.Visible, (p, u) => { e.MinimumPermission = p; e.MinimumUseType = u; }, e.SetEnable);
            case "static":
                var s = new PermissionBarStaticItem();
                return new Item(s, v => s.Visible = v, () => s.Visible, (p, u) => { s.MinimumPermission = p; s.MinimumUseType = u; }, s.SetEnable);
            case "toggle":
                var t = new PermissionBarToggleSwitchItem();
                return new Item(t, v => t.Visible = v, () => t.Visible, (p, u) => { t.MinimumPermission = p; t.MinimumUseType = u; }, t.SetEnable);
            // Any kind not matched above, "group" included, yields a button group.
            default:
                var g = new PermissionBarButtonGroup();
                return new Item(g, v => g.Visible = v, () => g.Visible, (p, u) => { g.MinimumPermission = p; g.MinimumUseType = u; }, g.SetEnable);
        }
    }

    /// <summary>
    /// Each kind becomes a one-element argument array, as MemberData needs.
    /// </summary>
    public static IEnumerable<object[]> Kinds() =>
        new[] { "button", "check", "edit", "static", "toggle", "group" }.Select(k => new object[] { k });

    [Theory]
    [MemberData(nameof(Kinds))]
    public void Enabled_only_when_permission_and_use_type_reach_both_minimums(string kind)
    {
        var item = Make(kind);
        // With the minimums Write and Login, the item must be enabled only when both values given
        // to SetEnable reach them.
        item.SetMinimum(Permission.Write, ControlUseType.Login);

        item.SetEnable(Permission.Write, ControlUseType.Login);
        Assert.True(item.Bar.Enabled);
        // Values above both minimums also enable the item.
        item.SetEnable(Permission.Execute, ControlUseType.Search);
        Assert.True(item.Bar.Enabled);
        // Read is below Write, so the item is disabled even with a use type above the minimum.
        item.SetEnable(Permission.Read, ControlUseType.Search);
        Assert.False(item.Bar.Enabled);
        // None is below Login, so a high permission alone does not enable the item.
        item.SetEnable(Permission.Execute, ControlUseType.None);
        Assert.False(item.Bar.Enabled);
    }

    [Theory]
    [MemberData(nameof(Kinds))]
    public void A_hidden_item_is_disabled_whatever_the_rights(string kind)
    {
        var item = Make(kind);
        // The item is hidden before SetEnable, so the full rights given next must not switch it
        // on.
        item.SetVisible(false);

        item.SetEnable(Permission.Execute, ControlUseType.Search);

        // Visible set to false shows up as BarItemVisibility.Never.
        Assert.Equal(BarItemVisibility.Never, item.Bar.Visibility);
        Assert.False(item.Bar.Enabled);
    }
}
