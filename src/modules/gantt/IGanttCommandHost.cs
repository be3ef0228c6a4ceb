/*
 * Declares what Gantt command handling needs from its host. It covers clipboard operations,
 * command execution, batch activity selection and its popup menu, campaign unmerge, and creating
 * and showing setting forms. It also exposes grid, node and sync Gantt refresh operations, with
 * the model, ribbon and configuration. The popup menu is the only member the module can assign.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using System.Collections.Generic;
using System.ComponentModel;

namespace SyncPlanLite.modules.gantt;

internal interface IGanttCommandHost
{
    PermissionBarButtonItem ActivityBatchSelectBtn { get; }
    void ActivityBatchSelectMenuClickEvent(string selectItem);
    /// <summary>
    /// Settable, so the module can build the batch-select menu and store it on the host.
    /// </summary>
    PopupMenu ActivityBatchSelectPopupMenu { get; set; }
    void BatchSelectActivityDataGridRow(long activityId);
    void CampaignUnMerge(List<Activity> mergeList, List<Activity> acts);
    void ClearActivityDataGridSelection(Activity? activity);
    ClipBoard ClipBoard { get; }
    /// <summary>
    /// The host's component container, which can own components the module creates.
    /// </summary>
    IContainer Components { get; }
    void Copy();
    void CreatedNode(Activity activity);
    void Cut();
    void ExecuteCommand(SyncPlanLite.command.Command command);
    List<Activity> FindBatchSelectActivities(string name, object? propValue);
    SmartGanttForm Form { get; }
    List<Activity> GetSyncGanttSelectedActivities();
    bool IsEditable { get; }
    GanttModel Model { get; }
    /// <summary>
    /// Creating and showing are separate steps: this builds a SettingForm opened on the Gantt tab
    /// by default, and ShowSettingForm displays it.
    /// </summary>
    SettingForm NewSettingForm(object config, SettingForm.TabPages page = SettingForm.TabPages.GanttTabPage);
    void Paste();
    void PopupInformationNotification(string contentText);
    /// <summary>
    /// updatedOnly defaults to true, so a full refresh needs an explicit false; the overload taking
    /// an Activity refreshes just that one.
    /// </summary>
    void RefreshGrid(bool updatedOnly = true);
    void RefreshGrid(Activity activity);
    /// <summary>
    /// checkViolation defaults to true for both overloads, so skipping the violation check must be
    /// requested.
    /// </summary>
    void RefreshNodes(bool updatedOnly = true, bool checkViolation = true);
    void RefreshNodes(List<Activity> activities, bool checkViolation = true);
    void RefreshSyncGanttTask(Activity activity);
    void RefreshSyncGanttView();
    SmartRibbonControl Ribbon { get; }
    void SetDisplayLabel(Activity activity);
    void SetModifyMode(bool modified);
    void ShowSettingForm(SettingForm settingForm);
    void SyncClipBoardMovableHighlight();
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    UserConfiguration UserConfig { get; }
}
