/*
 * Declares what an access-related module needs from the form that hosts it. It exposes ribbon
 * pages and permission-aware bar items, the activity and multi data grids, and the display, mode,
 * edit-ribbon, selection and shell view models. It also gives the loaded model, system and user
 * configuration, and operations for edit mode, permissions, login text, notifications and the
 * monitor refresh timer. Only IsEditable and MonitoringMode can be written back.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.presentation;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view;
using SyncPlanLite.viewmodel;
using System;
using System.Windows.Forms;

namespace SyncPlanLite.modules.access;

/// <summary>
/// Every other property has only a getter, so the module reads and drives host-owned objects but
/// cannot replace them.
/// </summary>
internal interface IAccessHost
{
    PermissionBarButtonItem AccessUserListBtn { get; }
    ActivityDataGrid ActivityDataGrid { get; }
    ActivityProperty ActivityProperty { get; }
    RibbonPage ChartRibbonPage { get; }
    /// <summary>
    /// isLogout defaults to false, so a caller on a logout path has to pass true explicitly.
    /// </summary>
    void ClearAllData(bool isLogout = false);
    bool ConnectHybridView();
    /// <summary>
    /// Has the FormClosedEventHandler signature, so it can be subscribed directly to a form's
    /// FormClosed event.
    /// </summary>
    void CustomizationForm_FormClosed(object sender, FormClosedEventArgs e);
    PermissionBarButtonItem DataAccessRightBtn { get; }
    PopupMenu DisplayRibbonPopupMenu { get; }
    bool DoSaving { get; }
    PermissionBarCheckItem EditModeBtn { get; }
    PermissionBarStaticItem EditModeStatusLabel { get; }
    RecalculationColumn[] EditableColumns { get; }
    SmartGanttForm Form { get; }
    int GetHybridCheckedItemCount();
    PermissionBarCheckItem GridViewBtn { get; }
    PermissionBarStaticItem HeaderScenarioNameStaticItem { get; }
    PermissionBarToggleSwitchItem HighlightToggleSwitchItem { get; }
    GanttDisplayViewModel GanttDisplay { get; }
    PermissionBarCheckItem HumanChartBtn { get; }
    RibbonPage HybridRibbonPage { get; }
    RibbonPageGroup HybridRibbonPageGroup { get; }
    /// <summary>
    /// Accepts any System.ComponentModel.Component, not a specific bar item type, along with a
    /// RibbonEvent kind and an entry string, so one method covers every kind of ribbon control.
    /// </summary>
    void BindRibbonEntry(System.ComponentModel.Component item, SyncPlanLite.view.control.ribbon.RibbonEvent kind, string entry);
    PermissionBarCheckItem InvChartBtn { get; }
    /// <summary>
    /// Has a setter, so the module can write editability into host state, not just read it.
    /// </summary>
    bool IsEditable { get; set; }
    bool IsPrecedenceShowOnMouseOver();
    bool IsWithPermission(object item);
    RibbonCommandBinder RibbonBinder { get; }
    GanttModeViewModel GanttMode { get; }
    PermissionBarButtonItem LoginBtn { get; }
    PermissionBarButtonItem LogoutBtn { get; }
    GanttModel Model { get; }
    System.Windows.Forms.Timer MonitorRefreshTimer { get; }
    /// <summary>
    /// Matches the EventHandler signature of the Windows Forms Timer Tick event, so the module can
    /// attach it to or detach it from MonitorRefreshTimer itself.
    /// </summary>
    void MonitorRefreshTimer_Tick(object sender, EventArgs e);
    /// <summary>
    /// The flag and MonitoringModeBtn are exposed separately, so whoever changes one is responsible
    /// for keeping the other consistent.
    /// </summary>
    bool MonitoringMode { get; set; }
    PermissionBarCheckItem MonitoringModeBtn { get; }
    MultiDataGrid MultiDataGrid { get; }
    RibbonPage NodeRibbonPage { get; }
    PermissionBarCheckItem PanningModeBtn { get; }
    PermissionBarCheckItem PointerModeBtn { get; }
    void PopupInformationNotification(string contentText);
    PermissionBarButtonItem RedoBtn { get; }
    SmartRibbonControl Ribbon { get; }
    PermissionBarCheckItem RibbonAutoHideBarCheckItem { get; }
    PermissionBarCheckItem RibbonClassicBarCheckItem { get; }
    PermissionBarCheckItem RibbonShowBarCheckItem { get; }
    PermissionBarCheckItem RibbonSimplifiedBarCheckItem { get; }
    PermissionBarButtonItem SaveBtn { get; }
    EditRibbonViewModel EditRibbon { get; }
    ShellViewModel Shell { get; }
    PermissionBarButtonItem ScenarioConfirmBtn { get; }
    PermissionBarButtonItem ScenarioPublishBtn { get; }
    PermissionBarButtonItem SelectScenarioBtn { get; }
    void SetControlByUserConfig();
    void SetEditMode(bool editable);
    /// <summary>
    /// Enabling depends on both a Permission and a ControlUseType, which are passed together.
    /// </summary>
    void SetEnabledControl(Permission permission, ControlUseType controlUseType);
    void SetGridEditable(bool editable);
    void SetMoveDatePickerDate();
    void SetStatusMsg(string text);
    GanttSelectionViewModel GanttSelection { get; }
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    PermissionBarButtonItem UndoBtn { get; }
    void UpdateLoginText();
    UserConfiguration UserConfig { get; }
    int GetLicenseLimit();
    void PopupErrorNotification(string contentText);
}
