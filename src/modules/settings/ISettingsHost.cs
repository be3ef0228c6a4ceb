/*
 * Declares what settings code needs from the main form: dock panels with layout saving and height
 * ratios, ribbon, font and combo controls, local and server configuration loading, and data
 * clearing and logout. Implementations carry all the logic; this contract only fixes signatures.
 * Optional parameter defaults declared here are the ones used for every call made through this
 * interface, whatever the implementing class declares.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using System;
using System.ComponentModel;
using SmartGanttConfiguration;
using SyncPlanLite.modules.property;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.control.gantt.sync;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using System.Threading.Tasks;
using System.Windows.Forms;
using SmartGantt.view.control;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.modules.settings;

/// <summary>
/// SettingsModule 이 사용하는 호스트 접근자 계약.
/// </summary>
internal interface ISettingsHost
{
    CenteredActivityProperty CenteredProperty { get; }

    bool DesignMode { get; }

    double ActivityDataGridHeightRatio { get; set; }

    void ClearAllData(bool isLogout = false);

    void ClearHybridView();

    void CloseDetailViews();

    PermissionBarEditItem ColorCombo { get; }

    IContainer Components { get; }

    bool ConnectHybridView();

    CustomUIGridPanel CustomUIGridPanel { get; }

    void DeleteAutoSave();

    /// <summary>
    /// Settable, so a caller can replace or null the timer instance held by the host.
    /// </summary>
    System.Windows.Forms.Timer DockLayoutSaveTimer { get; set; }

    DockManager DockManager1 { get; }

    bool FillingFontControl { get; set; }

    BarEditItem FontBarEditItem { get; }

    BarEditItem FontSizeBarEditItem { get; }

    SmartGanttForm Form { get; }

    Version FormVersion { get; }

    /// <summary>
    /// Both URL helpers take the update server address as an argument instead of reading
    /// UpdateServer themselves.
    /// </summary>
    string GetDownloadConfigApi(string updateServerUrl, string version);

    string GetFormVersionString();

    SystemConfiguration GetLatestSystemConfig(string updateServerUrl);

    DockPanel GridDockPanel { get; }

    DockPanel HybridDockPanel { get; }

    double HybridViewHeightRatio { get; set; }

    BarButtonItem InitFontBarButtonItem { get; }

    void InitializeCombo(PermissionBarEditItem editItem, CodeNameInfo[] columnInfos);

    void InitializeForm();

    void Logout();

    GanttModel Model { get; }

    Task ModifyDbConfig(bool showSplash = true);

    PermissionBarEditItem MoveWorkCombo { get; }

    MultiDataGrid MultiDataGrid { get; }

    SplitContainerControl MultiDataGridSplitContainerControl { get; }

    DockPanel PropertyDockPanel { get; }

    /// <summary>
    /// Called without an argument through this interface, the implementation receives
    /// SystemConfiguration.json as the file name.
    /// </summary>
    SystemConfiguration ReadConfigFromLocalFile(string fileName = "SystemConfiguration.json");

    void RegisterRibbonAsTopZIndexControl();

    DockPanel ResourcePropertyDockPanel { get; }

    SmartRibbonControl Ribbon { get; }

    string RibbonSettingXml { get; }

    void SaveDockLayout();

    bool SaveDockLayoutFlag { get; set; }

    void ScheduleDockLayoutSave();

    void SetFontRibbonMenuVisible(bool visible);

    void SetModifyMode(bool modified);

    void SetNewFont();

    /// <summary>
    /// Typed as object, so the compiler accepts any argument here and the shape is not checked at
    /// compile time.
    /// </summary>
    void SetRibbonMenuVisible(object ribbonConfig);

    void SetStatusMsg(string text);

    IOverlaySplashScreenHandle SplashScreenHandler { get; set; }

    DockPanel SubGridDockPanel { get; }

    SyncGanttView SyncGanttView { get; }

    /// <summary>
    /// Read-only here: settings code can read the configuration object but cannot assign a new one
    /// through this contract.
    /// </summary>
    SystemConfiguration SystemConfig { get; }

    ControlTextExtender TextExtender { get; }

    void UpdateDockLayoutBegin();

    void UpdateDockLayoutEnd();

    void UpdateRibbon(Permission permission, ControlUseType controlUseType);

    string UpdateServer { get; }

    UserConfiguration UserConfig { get; }

    Type UserConfigurationClassType { get; }

    /// <summary>
    /// Win32 redraw-toggle message id, supplied by the host as a property rather than a constant.
    /// </summary>
    int WM_SETREDRAW { get; }
}
