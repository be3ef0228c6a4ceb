/*
 * Declares what startup code needs from the main form: configuration access and refresh,
 * alpha-version, DM and local-config ribbon items, performance logging and progress, error
 * reporting and notifications, and fixed-time activity options. Unlike the settings contract,
 * SystemConfig is assignable here.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraSplashScreen;
using SmartGanttConfiguration;
using SyncPlanLite.command;
using SyncPlanLite.util.performance;
using SyncPlanLite.util;
using SyncPlanLite.view.control.ribbon;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyncPlanLite.modules.shell;

internal interface IStartupHost
{
    bool ActivityFixedEndTime { get; set; }

    bool AutoFixedOnEdit { get; set; }

    bool AutoFixedOnFixStartTime { get; set; }

    bool CommitActivityPropertyBeforeSave();

    string ConfigurationPath { get; }

    RibbonPage DmRibbonPage { get; }

    void ExecuteCommand(Command command);

    SmartGanttForm Form { get; }

    /// <summary>
    /// A delegate property rather than an event, so holders can attach it elsewhere or invoke it
    /// directly.
    /// </summary>
    EventHandler FormAbnormalClose { get; }

    SystemConfiguration GetSystemConfig();

    List<string> GetTagList();

    PermissionBarStaticItem LoadLocalConfigStaticLabel { get; }

    SyncPlanLite.viewmodel.GanttModel Model { get; }

    PermissionBarStaticItem OpenLocalConfigStaticItem { get; }

    /// <summary>
    /// 성능 로그 매니저 참조.
    /// </summary>
    LogManager PerformanceLog { get; set; }

    BarEditItem PerformanceProgressItem { get; }

    void PopupInformationNotification(string contentText);

    /// <summary>
    /// Merges a string user value with a bool system value into a single bool result.
    /// </summary>
    bool ResolveTriStateConfig(string userValue, bool systemValue);

    RibbonStatusBar RibbonStatusBar { get; }

    PermissionBarButtonItem SelectAlphaVersionButton { get; }

    /// <summary>
    /// Through this interface the defaults are no recovery file saved and the message shown.
    /// </summary>
    bool SendErrorReport(bool recoverFileSaved = false, bool showErrorReportMessage = true);

    void SetPerformanceProgressBarVisible(bool performanceReporting);

    void SetStatusMsg(string text);

    void SetVisibleAlphaVersionComponents();

    void SetVisibleDmComponents(bool visible);

    void SetVisibleLocalConfigComponents();

    IOverlaySplashScreenHandle SplashScreenHandler { get; set; }

    SystemConfiguration SystemConfig { get; set; }

    ControlTextExtender TextExtender { get; }

    void UpdateLockFixedStartActivity();

    void UpdateRespectFixedStartOnPush();

    string UpdateServer { get; }

    void UpdateShiftEarlierOptions();

    /// <summary>
    /// Asynchronous; the bool result arrives only through the returned task, so callers must await
    /// it to read it.
    /// </summary>
    Task<bool> UpdateSystemConfiguration();

    PermissionBarStaticItem UseAlphaVersionItem { get; }

    PermissionBarStaticItem UseAlphaVersionNameItem { get; }

    UserConfiguration UserConfig { get; }

    Type UserConfigurationClassType { get; }
}
