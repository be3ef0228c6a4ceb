/*
 * Declares what scenario handling uses on its host: the model, optional plan loader and saver,
 * messenger, JSON serializer settings, encryption helper, performance log, ribbon items,
 * notifications, and calls that clear, initialise, search and refresh views. DoRecovering,
 * DoSaving, LoadingDetailChartData and Model have setters, so scenario code can replace the whole
 * GanttModel and raise or lower those three flags on the host.
 */
using CommunityToolkit.Mvvm.Messaging;
using SmartGanttConfiguration;
using SmartGanttConfiguration.util;
using SyncPlanLite.ports;
using SyncPlanLite.command;
using SyncPlanLite.presentation;
using SyncPlanLite.util;
using SyncPlanLite.util.performance;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.viewmodel;
using SyncPlanLite.modules.property;
using Newtonsoft.Json;

namespace SyncPlanLite.modules.scenario;

/// <summary>
/// 시나리오 관련 전체 기능(ManageScenario)에서 사용하는 호스트 계약.
/// SmartGanttForm 클래스에서 구현한다.
/// </summary>
internal interface IScenarioHost
{
    ActivityPropertyViewModel ActivityPropertyViewModel { get; }
    CenteredActivityProperty CenteredProperty { get; }
    ActivityDataGrid ActivityDataGrid { get; }
    AESEncrypt AesEncrypt { get; }
    void ApplyModelConfigSettings();
    bool AutoSave();
    void ClearActivityProperty(bool isLogout = false);
    void ClearAllData(bool isLogout = false);
    void ClearFilters();
    void ClearMultiDataGridCache();
    void ClearResourceProperty(bool isLogout = false);
    /// <summary>
    /// Returns a bool that a save path can check before it awaits PlanSaver.SaveAsync.
    /// </summary>
    bool CommitActivityPropertyBeforeSave();
    void DeleteAutoSave();
    bool DoRecovering { get; set; }
    bool DoSaving { get; set; }
    void ExecuteCommand(Command command);
    SmartGanttForm Form { get; }
    void InitHybridView();
    void InitializeCustomUiGridPanel();
    void InitializeGantt(bool isReset = true);
    JsonSerializerSettings JsonSerializerSettings { get; }
    bool LoadingDetailChartData { get; set; }
    IMessenger Messenger { get; }
    GanttModel Model { get; set; }
    PermissionBarCheckItem MultiDataGridBtn { get; }
    void ShowSearchResult();
    LogManager PerformanceLog { get; }
    void PopupErrorNotification(string contentText);
    void PopupInformationNotification(string contentText);
    /// <summary>
    /// body2 defaults to an empty string, so a call with one argument leaves it empty.
    /// </summary>
    void PopupWarningNotification(string contentText, string body2 = "");
    PermissionBarCheckItem PropertyViewBtn { get; }
    EditRibbonViewModel EditRibbon { get; }
    /// <summary>
    /// PlanSaver and PlanLoader are both nullable, so scenario code checks them for null before
    /// awaiting SaveAsync or LoadAsync.
    /// </summary>
    IPlanSaver? PlanSaver { get; }
    PermissionBarButtonItem ScenarioConfirmBtn { get; }
    PermissionBarButtonItem ScenarioPublishBtn { get; }
    IPlanLoader? PlanLoader { get; }
    void SearchGrid();
    void SearchMultiDataGrid(bool showAll = false);
    void SetEnabledControl(Permission permission, ControlUseType controlUseType);
    void SetModifyMode(bool modified);
    void SetResourceFilter();
    void SetStatusMsg(string text);
    SyncGanttView SyncGanttView { get; }
    SystemConfiguration SystemConfig { get; }
    ControlTextExtender TextExtender { get; }
    ITextService TextService { get; }
    void UpdateGantt();
    void UpdateRibbon(Permission permission, ControlUseType controlUseType);
    UserConfiguration UserConfig { get; }
    Type GanttModelClassType { get; }
}
