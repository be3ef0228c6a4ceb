/*
 * Applies user and system configuration to the host's flags and scheduling model, sets which
 * DM-only ribbon and status items are shown, and handles two DM dialogs: choosing a local system
 * configuration and choosing an alpha version. All state lives on the host: UserConfig,
 * SystemConfig, Model and the UI items are read and written through `_host`, and several steps
 * call back through the host rather than this instance. The model-facing updaters do nothing while
 * `Model` is null, but `SetDM` and both dialog bodies read `Model` directly, so they need it to be
 * set. Choosing a local configuration reloads the system configuration under an overlay. Choosing
 * a different alpha version closes every open form, exits and starts the launcher.
 */
using SmartGanttConfiguration;
using SyncPlanLite.command;
using SyncPlanLite.util;
using SyncPlanLite.util.performance;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using SyncPlanLite.view.form;
using RestSharp;

namespace SyncPlanLite.modules.shell;

/// <summary>
/// SmartGanttForm의 시작/초기화/구성 처리를 담당하는 모듈.
/// </summary>
internal sealed class StartupModule
{
    /// <summary>
    /// The logger is named after SmartGanttForm's type, so this module's entries are logged under
    /// the form's name.
    /// </summary>
    private static readonly NLog.Logger _log = NLog.LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    private readonly IStartupHost _host;

    /// <summary>
    /// The module keeps no state of its own beyond the host reference.
    /// </summary>
    public StartupModule(IStartupHost host) => _host = host;

    // 모델 설정값 갱신 (소속: 설정 갱신 묶음)
    public void UpdateAutoFixedOnEdit()
    {
        // Only the exact, case-sensitive string "True" gives true, so "true", "False", null or any
        // other value all give false; "System" defers to the system setting.
        if (_host.UserConfig.AutoFixedOnEdit == "System")
            _host.AutoFixedOnEdit = _host.SystemConfig.AutoFixedOnEdit;
        else
            _host.AutoFixedOnEdit = _host.UserConfig.AutoFixedOnEdit == "True";
    }

    // 고정작업 시작시각 고정 자동처리(User 설정과 SystemConfig.AutoFixedOnFixStartTime으로 결정)
    public void UpdateAutoFixedOnFixStartTime()
    {
        // Unlike the model-facing updaters below, this value is stored on the host and is applied
        // even while no model exists.
        _host.AutoFixedOnFixStartTime = _host.ResolveTriStateConfig(_host.UserConfig.AutoFixedOnFixStartTime, _host.SystemConfig.AutoFixedOnFixStartTime);
    }

    // 선행·자원 밀림 시 고정작업 시작시각 보존(SchedulingModel로 전달)
    public void UpdateRespectFixedStartOnPush()
    {
        // With no model nothing is applied, so this has to run again once a model is assigned.
        if (_host.Model != null)
            _host.Model.RespectFixedStartOnPush = _host.ResolveTriStateConfig(_host.UserConfig.RespectFixedStartOnPush, _host.SystemConfig.RespectFixedStartOnPush);
    }

    // 고정작업 시작 잠금 설정(SchedulingModel로 전달)
    public void UpdateLockFixedStartActivity()
    {
        if (_host.Model != null)
            _host.Model.LockFixedStartActivity = _host.ResolveTriStateConfig(_host.UserConfig.LockFixedStartActivity, _host.SystemConfig.LockFixedStartActivity);
    }

    // 앞당김 전용 OnEdit 옵션(RespectStartDate/FillStartDateGap, RespectFixedStart/FillFixedStartGap) — 사용자 선호 오버라이드 없이 SystemConfig만.
    public void UpdateShiftEarlierOptions()
    {
        // User configuration is ignored here; all four values come from SystemConfig only.
        if (_host.Model == null)
        {
            return;
        }
        _host.Model.ShiftEarlierRespectStartDate = _host.SystemConfig.ShiftEarlierRespectStartDate;
        _host.Model.ShiftEarlierFillStartDateGap = _host.SystemConfig.ShiftEarlierFillStartDateGap;
        _host.Model.ShiftEarlierRespectFixedStart = _host.SystemConfig.ShiftEarlierRespectFixedStart;
        _host.Model.ShiftEarlierFillFixedStartGap = _host.SystemConfig.ShiftEarlierFillFixedStartGap;
    }

    // 모델에 적용되는 설정값 일괄 반영(구성 묶음) — 하위 UpdateXxx 3개 합성
    public void ApplyModelConfigSettings()
    {
        // Each call goes through the host, so whatever the host binds to these names is what runs.
        _host.UpdateRespectFixedStartOnPush();
        _host.UpdateShiftEarlierOptions();
        _host.UpdateLockFixedStartActivity();
    }

    // 작업 마지막시각 고정 설정(User: True/False/System; System이면 SystemConfig.ActivityFixedEndTime.Enabled 사용)
    public void UpdateActivityFixedEndTime()
    {
        // Same rule as the auto-fix setting: "System" reads `ActivityFixedEndTime.Enabled` from
        // the system config, and anything other than exactly "True" gives false.
        if (_host.UserConfig.ActivityFixedEndTime == "System")
            _host.ActivityFixedEndTime = _host.SystemConfig.ActivityFixedEndTime.Enabled;
        else
            _host.ActivityFixedEndTime = _host.UserConfig.ActivityFixedEndTime == "True";
    }

    // DM 모드 설정 (구성 묶음)
    public void SetDM()
    {
        // Visibility follows the model's DM flag after `SetDM`, not the raw user-config value.
        _host.Model.SetDM(_host.UserConfig.IsDM());
        _host.SetVisibleDmComponents(_host.Model.DM);
    }

    // DM전용 컴포넌트 표시 여부 (구성 묶음)
    public void SetVisibleDmComponents(bool visible)
    {
        // This only turns items on; when `visible` is false the DM page and the local and alpha
        // items keep whatever visibility they already had.
        if (visible == false)
        {
            return;
        }

        _host.DmRibbonPage.Visible = visible;

        _host.SetVisibleLocalConfigComponents();
        _host.SetVisibleAlphaVersionComponents();
    }

    // 로컬모드 전용 컴포넌트 표시 여부(DM) (구성 묶음)
    public void SetVisibleLocalConfigComponents()
    {
        // A null or empty file name means the server system configuration is in use.
        bool visibleLocalConfig = !string.IsNullOrEmpty(_host.UserConfig.LocalSystemConfigurationFileName);

        _host.LoadLocalConfigStaticLabel.Visibility = visibleLocalConfig ? BarItemVisibility.Always : BarItemVisibility.Never;
        // The open item is always shown; only its caption tells local and server modes apart.
        _host.OpenLocalConfigStaticItem.Visibility = BarItemVisibility.Always;

        if (visibleLocalConfig)
        {
            LocalConfiguration localConfiguration = new(_host.UserConfig.LocalSystemConfigurationFileName ?? "");
            _host.OpenLocalConfigStaticItem.Caption = "적용 설정 : " + localConfiguration.Display();
        }
        else
        {
            _host.OpenLocalConfigStaticItem.Caption = "서버 시스템 설정 사용중";
        }
    }

    // 알파버전 전용 컴포넌트 표시 여부(DM) (구성 묶음)
    public void SetVisibleAlphaVersionComponents()
    {
        // The comparison is exact type equality, so a subclass of UserConfiguration also hides all
        // three alpha items.
        if (_host.UserConfigurationClassType != typeof(UserConfiguration))
        {
            _host.SelectAlphaVersionButton.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            _host.UseAlphaVersionItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            _host.UseAlphaVersionNameItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }
        else
        {
            // The alpha name item and its label share one visibility, and the caption is only set
            // when a name exists.
            bool visibleAlphaVersionLabel = !string.IsNullOrEmpty(_host.UserConfig.AlphaVersionName);
            _host.UseAlphaVersionItem.Visibility = visibleAlphaVersionLabel ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            _host.UseAlphaVersionNameItem.Visibility = visibleAlphaVersionLabel ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            if (visibleAlphaVersionLabel)
            {
                _host.UseAlphaVersionNameItem.Caption = "선택한 알파버전 : " + _host.UserConfig.AlphaVersionName;
            }
        }
    }

    // 로컬 설정 선택 다이얼로그 본체 (구성 묶음)
    public async void LoadLocalConfigButton_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // This is an async void handler, so exceptions after the first await are not returned to
        // any caller; outside DM mode the click is ignored.
        if (_host.Model.DM == false)
        {
            return;
        }

        // Unsaved changes: Yes commits the activity property and runs a save command, and stops if
        // the commit fails; No continues and discards; Cancel aborts before the dialog opens.
        if (_host.Model.Dirty == true)
        {
            DialogResult result = _host.TextExtender.ShowMessageBox("SaveQuestion", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                if (!_host.CommitActivityPropertyBeforeSave())
                    return;
                _host.ExecuteCommand(new SaveCommand(_host.Form));
            }
            else if (result == DialogResult.Cancel)
            {
                return;
            }
        }


        // The dialog is disposed in the finally block on every path, including cancel and the
        // early returns.
        DMSelectLocalConfigForm dialog = new DMSelectLocalConfigForm(_host.TextExtender, _host.ConfigurationPath, _host.UserConfig.LocalSystemConfigurationFileName);
        try
        {
            if (dialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // The new file name is stored before the visibility refresh, so the status caption
            // already shows the chosen configuration.
            _host.UserConfig.LocalSystemConfigurationFileName = dialog.LocalSystemConfigurationFileName;
            _host.SetVisibleDmComponents(_host.Model.DM);

            _host.SetStatusMsg("Loading");
            _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);

            // SystemConfig is re-read first, and `UpdateSystemConfiguration` then runs while the
            // overlay blocks the form; the overlay is closed once the await completes.
            _host.SystemConfig = _host.GetSystemConfig();
            bool suc = await _host.UpdateSystemConfiguration();
            SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
            // A failed reload sends an error report and raises `FormAbnormalClose` with the form
            // as sender.
            if (suc == false)
            {
                _host.SendErrorReport(false, true);
                _host.FormAbnormalClose?.Invoke(_host.Form, new EventArgs());
            }
        }
        finally { dialog?.Dispose(); }
    }

    // 태그 목록 가져오기 (호출자: 알파버전 선택 다이얼로그 본체)
    public List<string> GetTagList()
    {
        // A synchronous GET to the update server's tags endpoint, which blocks the calling thread
        // until it completes.
        var client = new RestClient(_host.UpdateServer + "/api/gantt/win/update/tags");
        var rq = new RestRequest
        {
            Method = Method.Get
        };

        var response = client.Execute(rq);
        // A failed request returns an empty list, which the caller reports as "no alpha test
        // list".
        if (response.IsSuccessful == false)
        {
            return [];
        }

        // Each array element is converted with ToString, and empty results are dropped.
        JArray list = JArray.Parse(response.Content ?? "");
        return list.Select(t => t.ToString()).Where(t => !string.IsNullOrEmpty(t)).ToList();
    }

    // 알파버전 선택 다이얼로그 본체
    public void SelectAlphaVersionButton_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        if (_host.Model.DM == false)
        {
            return;
        }

        // The tag list is fetched before any dialog opens; an empty list only shows a message.
        List<string> tagList = _host.GetTagList();
        if (tagList.Count == 0)
        {
            _host.TextExtender.ShowMessageBox("알파 테스트 목록이 없습니다.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        // This is computed before the change: if the current local configuration's name equals the
        // current alpha name, that local configuration is cleared once another version is picked.
        bool isLocalVersion = false;
        LocalConfiguration local = new LocalConfiguration(_host.UserConfig.LocalSystemConfigurationFileName ?? "");
        if (local.Name == _host.UserConfig.AlphaVersionName)
        {
            isLocalVersion = true;
        }

        using (DMSelectAlphaVersionForm form = new DMSelectAlphaVersionForm(_host.TextExtender, tagList, _host.UserConfig.AlphaVersionName))
        {
            if (form.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // Picking the version already in use changes nothing and shows no restart prompt.
            if (_host.UserConfig.AlphaVersionName == form.AlphaVersionName)
            {
                return;
            }

            _host.UserConfig.AlphaVersionName = form.AlphaVersionName;

            if (isLocalVersion)
            {
                _host.UserConfig.LocalSystemConfigurationFileName = string.Empty;
            }

            // An empty or whitespace name means going back to the latest core version, which also
            // sets ForceUpdate.
            bool isAlpha = !string.IsNullOrWhiteSpace(_host.UserConfig.AlphaVersionName);
            if (isAlpha == false)
            {
                _host.UserConfig.ForceUpdate = true;
            }

            string strVersion = isAlpha ? "알파 버전 [" + _host.UserConfig.AlphaVersionName + "]" : "최신 코어 버전";
            _log.Info($"{strVersion}으로 변경");

            string launcherPath = Path.Combine(Application.StartupPath, "SmartGanttLauncher.exe");
            // The user config changes above are kept even if the restart prompt is cancelled; only
            // OK closes forms and starts the launcher.
            if (_host.TextExtender.ShowMessageBox($"프로그램 종료 후, 선택하신 {strVersion} 버전으로 업데이트를 진행합니다.", "Information", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, true) == DialogResult.OK)
            {
                // Forms are closed from last to first because closing removes entries from
                // OpenForms; closing one can remove others with it (the forms it owns).
                for (int i =  Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    if (i < Application.OpenForms.Count) Application.OpenForms[i]?.Close();
                }
                // `Application.Exit` returns to its caller, so the launcher is still started after
                // it.
                Application.Exit();
                Process.Start(launcherPath);
            }
        }
    }

    // 성능로그 설정 반영
    public void SetPerformanceConfig()
    {
        // The notification is shown every time reporting is on; the LogManager is created once and
        // kept even if reporting is later turned off.
        bool bPerformanceReporting = _host.UserConfig.Gantt.PerformanceReporting;
        _host.SetPerformanceProgressBarVisible(bPerformanceReporting);
        if (bPerformanceReporting)
        {
            _host.PopupInformationNotification("PerformanceLogMsg");
        }

        if (bPerformanceReporting && _host.PerformanceLog == null)
        {
            _host.PerformanceLog = new LogManager();
        }
    }

    // 성능로그 프로그레스바 표시 여부(구성 묶음)
    public void SetPerformanceProgressBarVisible(bool performanceReporting)
    {
        // The first status-bar link is treated as the performance item's link; a null link skips
        // both the link and the progress item.
        BarItemLink statusLink = _host.RibbonStatusBar.ItemLinks[0];
        if (statusLink == null)
        {
            return;
        }
        statusLink.Visible = performanceReporting;
        XtraConstants.Visible(_host.PerformanceProgressItem, performanceReporting);
    }

    // 디버깅 유틸 설정 반영 (구성)
    public void SetDebugUtil()
    {
        // Passes the system config's Debug section to the static DebugUtil, so the debug settings
        // come from the system configuration, not the user's.
        DebugUtil.SetDebugConfig(_host.SystemConfig.Debug);
    }
}
