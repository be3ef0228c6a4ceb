/*
 * Declares what login and logout code uses on its host: the license, credential store, crash
 * report and pending log objects, the model and configurations, and calls that clear data, recover
 * or delete the autosave, start a search, change the locale and update the ribbon for a
 * permission. ApsLicense and SplashScreenHandler have setters, so login code can replace the
 * license and keep or clear the nullable splash overlay handle.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using SyncPlanLite.util.crash;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using DevExpress.XtraSplashScreen;

namespace SyncPlanLite.modules.login;

/// <summary>
/// 로그인 / 로그아웃 실행 시 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface ILoginHost
{
    License ApsLicense                             { get; set; }
    string BuildDate                               { get; }
    /// <summary>
    /// isLogout defaults to false, so a call with no arguments is the non-logout variant.
    /// </summary>
    void ClearAllData(bool isLogout = false);
    void ClearHybridView();
    void CloseDetailViews();
    bool ConnectHybridView();
    CrashReport CrashReport                        { get; }
    CredentialStore CredentialStore                { get; }
    void DeleteAutoSave();
    SmartGanttForm Form                            { get; }
    Version FormVersion                            { get; }
    void InitActivityProperty();
    void InitResourceProperty();
    /// <summary>
    /// Exposed as an EventHandler delegate, so callers can invoke it or attach it directly.
    /// </summary>
    EventHandler LicenseLoad                       { get; }
    LogServerPending LogPending                    { get; }
    PermissionBarStaticItem LoginIdLabel           { get; }
    void Logout();
    GanttModel Model                               { get; }
    void RecoverAutoSave();
    void SetHybridViewPermission();
    void SetModifyMode(bool modified);
    IOverlaySplashScreenHandle? SplashScreenHandler { get; set; }
    void StartSearch(bool isSelectPlan);
    SystemConfiguration SystemConfig               { get; }
    ControlTextExtender TextExtender               { get; }
    ITextService TextService                        { get; }
    void UpdateLocale(string locale);
    void UpdateRibbon(Permission permission, ControlUseType controlUseType);
    UserConfiguration UserConfig                   { get; }
}
