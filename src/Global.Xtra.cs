// XtraConstants of Global.cs: the DevExpress layout, bar and splash-screen helpers.
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraGrid;

namespace SyncPlanLite;

/// <summary>
/// Static helpers that set DevExpress visibility and build splash-screen options; they keep no
/// state, so any form can call them in any order.
/// </summary>
public static class XtraConstants
{
    /// <summary>
    /// A hidden item is set to Never rather than collapsed for the current layout only.
    /// </summary>
    public static void Visible(BaseLayoutItem item, bool visible) =>
        item.Visibility = visible ? LayoutVisibility.Always : LayoutVisibility.Never;

    /// <summary>
    /// Bar and ribbon items follow the same rule as layout items: false maps to Never, so the item
    /// stays hidden until this is called again with true.
    /// </summary>
    public static void Visible(BarItem item, bool visible) =>
        item.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;

    /// <summary>
    /// Each call builds a new options object. The right footer shows versionStr as given, and the
    /// left footer's year is read from the clock at call time. The logo comes from
    /// Resources.logo_white_text, which creates a new 160 by 40 bitmap on every read. NoWrap keeps
    /// the title and the right footer on one line each.
    /// </summary>
    public static FluentSplashScreenOptions GetSplashScreenOptions(string versionStr) =>
        new FluentSplashScreenOptions
        {
            Title = "SmartGantt",
            Subtitle = "",
            RightFooter = versionStr,
            LeftFooter = $"Copyright © 1997 - {DateTime.Now:yyyy} ALTEVEL Inc.{Environment.NewLine}All Rights reserved.",
            LoadingIndicatorType = DevExpress.XtraSplashScreen.FluentLoadingIndicatorType.Ring,
            OpacityColor = Color.FromArgb(219, 228, 235),
            Opacity = 50,
            AppearanceTitle =
            {
                Font = new Font("맑은 고딕", 24f),
                TextOptions =
                {
                    WordWrap = WordWrap.NoWrap
                }
            },
            AppearanceRightFooter =
            {
                Font = new Font("맑은 고딕", 12f),
                TextOptions =
                {
                    WordWrap = WordWrap.NoWrap
                }
            },
            LogoImageOptions = { Image = global::SyncPlanLite.Properties.Resources.logo_white_text }
        };
}
