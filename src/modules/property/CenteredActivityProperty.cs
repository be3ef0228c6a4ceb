/*
 * Floats the activity property dock panel over the center of the owner form while an activity is
 * shown for editing, then puts it back at the dock side it had before. Show fills the panel
 * through the host, remembers the dock side and floats the panel inside a dock-layout update
 * bracket. It also unchecks the property view button while a flag is raised that other code reads
 * through SuppressingPropertyViewToggle. RestoreFromFloat, or a close of the floating panel,
 * undoes the float, and _floatingForEdit and _dockBeforeFloat carry the state between these calls.
 * LoadDockLayout wraps the host's layout restore so that a floating edit panel keeps its size and
 * position, and PropertyFloatLayout computes the float size and location from the form bounds
 * alone.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using SyncPlanLite.application;
using SyncPlanLite.entity;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyncPlanLite.modules.property;

/// <summary>
/// 활동 편집 시 속성 패널을 폼 중앙에 float 로 띄우고, 닫기 또는 속성 보기 토글 시
/// 원래 도킹 위치로 되돌린다.
///
/// <para><b>핵심</b></para>
/// 1) float 전환·복원은 UpdateDockLayoutBegin/End 사이에서 처리한다.
/// 2) DockManager 재배치는 다음 메시지 펌프에서 한 번 수행한다.
/// 3) float 중 속성 보기 버튼은 핸들러를 억제한 채 체크를 해제한다.
/// </summary>
internal sealed class CenteredActivityProperty
{
    /// <summary>
    /// Used as the initial remembered side, and by DockIfFloating in place of a remembered Fill
    /// side.
    /// </summary>
    private const DockingStyle DefaultPropertyDock = DockingStyle.Right;

    private readonly ICenteredPropertyHost _host;
    /// <summary>
    /// Set by Show and cleared by RestoreFromFloat. IsFloating also requires the panel to still be
    /// Float, so a panel docked some other way reads as not floating even while this flag is set.
    /// </summary>
    private bool _floatingForEdit;
    private bool _suppressPropertyViewBtnHandler;
    /// <summary>
    /// Keeps the ClosedPanel handler attached at most once per instance.
    /// </summary>
    private bool _closedPanelHooked;
    private DockingStyle _dockBeforeFloat = DefaultPropertyDock;

    public CenteredActivityProperty(ICenteredPropertyHost host)
    {
        _host = host;
    }

    public bool Enabled => _host.ActivityPropertyOptions.FloatCenteredOnEdit;

    public bool IsFloating => _floatingForEdit && _host.PropertyDockPanel.Dock == DockingStyle.Float;

    public bool SuppressingPropertyViewToggle => _suppressPropertyViewBtnHandler;

    /// <summary>
    /// A replication activity is swapped for its origin, found by OriginId. If that lookup returns
    /// null, Show does nothing. The result is false on every path.
    /// </summary>
    public bool ShowForEditDialog(Activity activity)
    {
        if (activity != null && activity.IsReplicationActivity())
            activity = _host.Model.GetActivityById(activity.OriginId);
        Show(activity);
        return false;
    }

    public void Show(Activity activity)
    {
        if (activity == null) return;
        _host.SetActivityPropertyControl(activity);
        // When the panel is already floating for edit, only its content is refreshed, so a second
        // Show does not overwrite _dockBeforeFloat with Float.
        if (IsFloating) return;

        HookClosedPanel();
        var panel = _host.PropertyDockPanel;
        _floatingForEdit = true;
        // If the panel is already floating, its SavedDock is remembered instead of Float, so the
        // later restore has a real side to dock to.
        _dockBeforeFloat = panel.Dock == DockingStyle.Float ? panel.SavedDock : panel.Dock;
        UncheckPropertyViewBtnSilently();

        var bounds = _host.Owner.Bounds;
        // Example: for a 1920x1080 form the size is 537x756 and the location is the form's X+691,
        // Y+162.
        var floatSize = PropertyFloatLayout.CalcSize(bounds);
        RunInDockLayoutUpdate(() => MakePanelFloat(floatSize, PropertyFloatLayout.CalcLocation(bounds, floatSize)));
        panel.Show();
        ScheduleDockManagerRelayout();
    }

    /// <summary>
    /// Passing false skips the posted ForceInitialize; ApplyPropertyPanelVisible passes false and
    /// posts its own.
    /// </summary>
    public void RestoreFromFloat(bool scheduleRelayout = true)
    {
        if (!_floatingForEdit) return;
        // Cleared first, so a ClosedPanel event raised during the restore finds it false and posts
        // no second restore.
        _floatingForEdit = false;

        var panel = _host.PropertyDockPanel;
        // The panel is wrapped in a layout update and relaid out only if it was visible; a hidden
        // panel is just re-targeted.
        var wasVisible = panel.Visibility == DockVisibility.Visible;

        void Restore()
        {
            DockIfFloating();
            panel.Options.ShowCloseButton = false;
            panel.Visibility = DockVisibility.Hidden;
        }

        if (wasVisible)
            RunInDockLayoutUpdate(Restore);
        else
            Restore();

        if (wasVisible && scheduleRelayout)
            ScheduleDockManagerRelayout();
    }

    public void DockIfFloating()
    {
        var panel = _host.PropertyDockPanel;
        if (panel.Dock != DockingStyle.Float) return;
        var dock = _dockBeforeFloat == DockingStyle.Fill ? DefaultPropertyDock : _dockBeforeFloat;
        // A visible floating panel is docked at once; a hidden one only gets SavedDock set.
        if (panel.Visibility == DockVisibility.Visible)
        {
            panel.DockTo(dock);
            return;
        }
        panel.SavedDock = dock;
    }

    /// <summary>
    /// restore is the caller's layout load. When floating for edit, the float size and location are
    /// read before restore runs and applied again after it. If the feature is disabled, restore
    /// runs alone. If the panel is not floating, any float left by the loaded layout is docked
    /// back.
    /// </summary>
    public void LoadDockLayout(Action restore)
    {
        if (!Enabled)
        {
            restore();
            return;
        }
        if (!IsFloating)
        {
            restore();
            DockIfFloating();
            return;
        }

        var panel = _host.PropertyDockPanel;
        var floatSize = panel.FloatSize;
        // A zero or negative saved size falls back to the computed size.
        if (floatSize.Width <= 0 || floatSize.Height <= 0)
            floatSize = PropertyFloatLayout.CalcSize(_host.Owner.Bounds);
        // Uses the float form's current location, or FloatLocation when there is no float form.
        var floatLocation = ((Form)panel.FloatForm)?.Location ?? panel.FloatLocation;
        restore();
        MakePanelFloat(floatSize, floatLocation);
        panel.Show();
    }

    private void MakePanelFloat(Size floatSize, Point floatLocation)
    {
        var panel = _host.PropertyDockPanel;
        panel.Options.ShowCloseButton = true;
        panel.FloatSize = floatSize;
        panel.Visibility = DockVisibility.Visible;
        panel.MakeFloat(floatLocation);
        panel.FloatSize = floatSize;
    }

    private void UncheckPropertyViewBtnSilently()
    {
        var button = _host.PropertyViewBtn;
        // If the button is already unchecked, nothing changes and the flag is not raised.
        if (!button.Checked) return;
        _suppressPropertyViewBtnHandler = true;
        try
        {
            button.Checked = false;
        }
        finally
        {
            _suppressPropertyViewBtnHandler = false;
        }
    }

    private void HookClosedPanel()
    {
        if (_closedPanelHooked) return;
        _closedPanelHooked = true;
        _host.PropertyDockPanel.ClosedPanel += (_, _) =>
        {
            // Closes of a panel that was not floated for edit are ignored. The restore is posted
            // rather than run inside the close event.
            if (!_floatingForEdit) return;
            PostToUi(() => RestoreFromFloat(true));
        };
    }

    private void ScheduleDockManagerRelayout()
    {
        PostToUi(() => _host.DockManager.ForceInitialize());
    }

    private void RunInDockLayoutUpdate(Action action)
    {
        _host.UpdateDockLayoutBegin();
        try
        {
            action();
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }
    }

    private void PostToUi(Action action)
    {
        Control form = _host.Owner;
        // Without a live handle the action is dropped. The queued call checks disposal again,
        // because the form can be disposed before it runs.
        if (form.IsDisposed || form.Disposing || !form.IsHandleCreated) return;
        form.BeginInvoke(new Action(() =>
        {
            if (form.IsDisposed) return;
            action();
        }));
    }
}

/// <summary>임시 float 의 크기·위치 — 도메인·DevExpress 의존 없이 떼어 쓸 수 있다.</summary>
internal static class PropertyFloatLayout
{
    private const double WidthRatio = 0.28;
    private const double HeightRatio = 0.70;
    private const int MinWidth = 480, MaxWidth = 720;
    private const int MinHeight = 480, MaxHeight = 900;

    public static Size CalcSize(Rectangle formBounds) => new(
        ClampLength(formBounds.Width, WidthRatio, MinWidth, MaxWidth),
        ClampLength(formBounds.Height, HeightRatio, MinHeight, MaxHeight));

    /// <summary>
    /// Math.Max keeps the float at the form origin when it is larger than the form; for a 400-wide
    /// form the 480-wide float gets offset 0, not -40.
    /// </summary>
    public static Point CalcLocation(Rectangle formBounds, Size floatSize) => new(
        formBounds.X + Math.Max(0, (formBounds.Width - floatSize.Width) / 2),
        formBounds.Y + Math.Max(0, (formBounds.Height - floatSize.Height) / 2));

    /// <summary>
    /// The product is truncated and then clamped; for example, 1000 * 0.28 = 280 becomes 480.
    /// </summary>
    private static int ClampLength(int formLength, double ratio, int min, int max)
        => Math.Clamp((int)(formLength * ratio), min, max);
}
