/*
 * Loads, applies and saves the application's settings for an ISettingsHost, which owns the form,
 * the model, the system and user configs and the ribbon and dock controls. The system
 * configuration comes from a local file in DM mode, from the update server by form version, or
 * from fallback endpoints and a bundled SystemConfiguration.json. It is then applied to the model
 * and views and connected to the database and API. Ribbon visibility, theme and layout, dock panel
 * layout, fonts and locale are read from and written back to the user configuration,
 * Settings.Default or an XML file. Many steps call host members rather than this class's own
 * methods, so the host decides what each call runs, and dock layout saves are debounced by a
 * shared timer gated by SaveDockLayoutFlag.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Newtonsoft.Json.Linq;
using NLog;
using RestSharp;
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.Properties;
using SyncPlanLite.util;
using System.ComponentModel;
using System.Reflection;
using System.Net;

namespace SyncPlanLite.modules.settings;

/// <summary>
/// 환경설정 모듈
/// </summary>
internal sealed class SettingsModule
{
    /// <summary>
    /// The logger is named after SmartGanttForm, so entries from this module appear under the
    /// form's logger name.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    /// <summary>
    /// Every piece of state this module reads or changes lives on the host; the module keeps no
    /// settings fields of its own.
    /// </summary>
    private readonly ISettingsHost _host;

    public SettingsModule(ISettingsHost host)
    {
        _host = host;
    }

    /// <summary>
    /// 시스템 환경 설정 적용
    /// </summary>
    /// <returns></returns>
    public bool ApplySystemConfiguration()
    {
        // 암호화된 패스워드 해석
        _host.SystemConfig.SetDecrypt();
        // DB 연결 정보가 올바르지 않으면 종료
        if (!_host.SystemConfig.IsValid())
        {
            _log.Error("시스템 설정 정보가 올바르지 않습니다.");
            // Returning here happens after decryption but before the model, height ratios or views
            // are touched, and UpdateSystemConfiguration stops on this false.
            return false;
        }
        _host.Model.SetUnassignedResourceName(_host.SystemConfig.UnassignedResourceName);
        _host.ActivityDataGridHeightRatio = _host.SystemConfig.ActivityDataGrid.HeightRatio;
        _host.HybridViewHeightRatio = _host.SystemConfig.HybridView.HeightRatio;
        // The form is initialized only after both height ratios are copied onto the host, and the
        // Gantt view is initialized last with the whole config.
        _host.InitializeForm();
        _host.SyncGanttView.Initialize(_host.SystemConfig);
        return true;
    }

    /// <summary>
    /// Connects the database and the API of the applied system configuration.
    /// </summary>
    public async Task ConnectSystemConfiguration()
    {
        // DB 연결
        await _host.ModifyDbConfig(false);
        // API 연결
        InternalServerTrust.UsePrivateCertificate = _host.SystemConfig.Web.UseCertificate;
        // The certificate flag is set before this branch so it applies to the proxy built next;
        // without a connected web config the model's API proxy is cleared instead.
        if (_host.SystemConfig.Web.IsConnected)
        {
            _host.Model.SetApiProxy(_host.SystemConfig.Web.Url, _host.SystemConfig.Apis, _host.SystemConfig.Web.UseApi);
        }
        else
        {
            _host.Model.ClearApiProxy();
        }
    }

    /// <summary>
    /// 시스템 환경 설정 갱신
    /// </summary>
    /// <returns></returns>
    public async Task<bool> UpdateSystemConfiguration()
    {
        // False comes only from a config that fails validation; DB or API connection failures
        // inside ConnectSystemConfiguration do not change the return value.
        if (!ApplySystemConfiguration())
        {
            return false;
        }
        await ConnectSystemConfiguration();
        // A logged-in session is reset through Logout; otherwise data, scenario, modify mode,
        // ribbon, hybrid view, detail views and the autosave are reset here one by one.
        if (_host.Model.LoggedIn())
        {
            _host.Logout();
        }
        else
        {
            _host.ClearAllData();
            _log.Info("Clear : SetActiveScenario");
            _host.Model.SetActiveScenario(new Scenario());
            _host.SetModifyMode(false);
            // A null LoginUser gives Permission.None; since this branch runs after LoggedIn()
            // returned false, the use type normally resolves to ControlUseType.None.
            _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None, _host.Model.LoggedIn() ? ControlUseType.Login : ControlUseType.None);
            // HybridView 연결
            if (_host.ConnectHybridView())
            {
                // The hybrid view is cleared only when ConnectHybridView reports success.
                _host.ClearHybridView();
            }
            _host.CloseDetailViews();
            _host.DeleteAutoSave();
        }
        return true;
    }

    /// <summary>
    /// 시스템 설정 정보 읽기
    /// </summary>
    /// <returns></returns>
    public SystemConfiguration GetSystemConfig()
    {
        // Any exception below, including a network error or a JSON parse failure, ends in the
        // catch and falls back to the bundled SystemConfiguration.json.
        try
        {
            // 로컬 파일 읽기
            if (_host.Model.DM && !string.IsNullOrEmpty(_host.UserConfig.LocalSystemConfigurationFileName))
            {
                // In DM mode with a local file name configured, the server is not contacted at
                // all.
                return _host.ReadConfigFromLocalFile(_host.UserConfig.LocalSystemConfigurationFileName);
            }
            // 서버에서 config 정보 읽기
            var client = new RestClient(_host.GetDownloadConfigApi(_host.UpdateServer, _host.GetFormVersionString()));
            // The URL comes from the host's GetDownloadConfigApi and GetFormVersionString; this
            // class's versions give, for example, {server}/download/gantt/win/config/2.3.1.
            var request = new RestRequest { Method = Method.Get };
            var result = client.Execute(request);
            // config file 이 없으면 기본 config 읽기
            if (result.StatusCode == HttpStatusCode.NotFound)
            {
                // A 404 means no config exists for this version, so the generic config endpoint is
                // tried, which itself falls back to the local file.
                return GetSystemConfigByConfigApi(_host.UpdateServer);
            }
            if (!result.IsSuccessful)
            {
                // Any other unsuccessful response, including transport failures, uses the bundled
                // local file.
                return _host.ReadConfigFromLocalFile("SystemConfiguration.json");
            }
            // Content that is empty or not a JSON object makes Parse throw, and the catch turns
            // that into the local-file fallback.
            JObject resultMessage = JObject.Parse(result.Content ?? "");
            // config file 이 없으면 기본 config 읽기
            if (result.StatusCode == HttpStatusCode.NotFound)
            {
                return GetSystemConfigByConfigApi(_host.UpdateServer);
            }
            if (resultMessage == null)
            {
                return _host.ReadConfigFromLocalFile("SystemConfiguration.json");
            }
            // 최신 config 가 아닌 경우 최신 config 읽기
            if (resultMessage["code"]?.ToString() == "13")
            {
                // A code field of "13" in the body switches to GetLatestSystemConfig, which asks
                // the server for a version and downloads that version's config.
                return _host.GetLatestSystemConfig(_host.UpdateServer);
            }
            // Otherwise the whole body is deserialized as the config; a null result yields a
            // default SystemConfiguration, not the local file.
            return resultMessage.ToObject<SystemConfiguration>() ?? new SystemConfiguration();
        }
        catch (Exception ex)
        {
            _log.Error($"GetSystemConfig Error {ex}");
            return _host.ReadConfigFromLocalFile("SystemConfiguration.json");
        }
    }

    /// <summary>
    /// API 호출용 버전 문자열 생성
    /// </summary>
    /// <returns></returns>
    public string GetFormVersionString()
    {
        // A null version gives "1.0.0".
        if (_host.FormVersion == null)
        {
            return "1.0.0";
        }
        if (_host.FormVersion.Revision <= 0)
        {
            return $"{_host.FormVersion.Major}.{_host.FormVersion.Minor}.{_host.FormVersion.Build}";
        }
        return _host.FormVersion.ToString();
    }

    /// <summary>
    /// 다운로드 API URL 생성
    /// </summary>
    /// <param name="updateServerUrl"></param>
    /// <param name="version"></param>
    /// <returns></returns>
    public string GetDownloadConfigApi(string updateServerUrl, string version)
    {
        // Plain concatenation, e.g. "{server}" and "2.3.1" give
        // "{server}/download/gantt/win/config/2.3.1".
        return updateServerUrl + "/download/gantt/win/config/" + version;
    }

    /// <summary>
    /// 최신 시스템 설정 읽기
    /// </summary>
    /// <param name="updateServerUrl"></param>
    /// <returns></returns>
    public SystemConfiguration GetLatestSystemConfig(string updateServerUrl)
    {
        // Two requests: the first asks for the latest version number, the second downloads the
        // config for that version.
        RestClient client = new RestClient($"{updateServerUrl}/api/gantt/win/config/latest-version");
        RestRequest request = new RestRequest { Method = Method.Get };
        RestResponse result = client.Execute(request);
        // This method has no try/catch, so a Parse failure on either response propagates to the
        // caller.
        JObject? resultMessage = JObject.Parse(result.Content ?? "");
        if (resultMessage == null || resultMessage["version"] == null)
        {
            // A body without a version field falls back to the generic config endpoint.
            return GetSystemConfigByConfigApi(updateServerUrl);
        }
        string version = resultMessage["version"]?.ToString() ?? "1.0.0";
        string api = _host.GetDownloadConfigApi(updateServerUrl, version);
        client = new RestClient(api);
        request = new RestRequest { Method = Method.Get };
        result = client.Execute(request);
        if (!result.IsSuccessful)
        {
            return _host.ReadConfigFromLocalFile("SystemConfiguration.json");
        }
        resultMessage = JObject.Parse(result.Content ?? "");
        // Unlike GetSystemConfigByConfigApi, the whole body is the config here, not a "data"
        // property.
        SystemConfiguration? config = resultMessage.ToObject<SystemConfiguration>();
        return config ?? _host.ReadConfigFromLocalFile("SystemConfiguration.json");
    }

    /// <summary>
    /// 리본메뉴 초기화
    /// </summary>
    public void InitializeRibbonMenu()
    {
        // Visibility is applied first, then the move-work and color combos are filled from the
        // ribbon config's lists.
        _host.SetRibbonMenuVisible(_host.SystemConfig.Ribbon);
        _host.InitializeCombo(_host.MoveWorkCombo, _host.SystemConfig.Ribbon.MoveWorkInfos);
        _host.InitializeCombo(_host.ColorCombo, _host.SystemConfig.Ribbon.ColorInfos);
    }

    /// <summary>
    /// 리본 메뉴 가시성 설정
    /// </summary>
    /// <param name="ribbonConfig"></param>
    public void SetRibbonMenuVisible(object ribbonConfig)
    {
        // Each property whose name contains "Visible" maps to a ribbon item by removing "Visible"
        // and lowering the first letter, e.g. SaveButtonVisible matches an item named
        // "saveButton"; unmatched names are ignored and a null value counts as hidden.
        foreach (var property in ribbonConfig.GetType().GetProperties().Where(prop => prop.Name.Contains("Visible")))
        {
            var btnName = property.Name.Replace("Visible", string.Empty);
            char firstchar = char.ToLower(btnName[0]);
            btnName = firstchar + btnName.Substring(1);
            var item = _host.Ribbon.Items.FirstOrDefault(item => item.Name == btnName);
            if (item != null)
            {
                bool visible = (bool)(property.GetValue(ribbonConfig) ?? false);
                item.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
        }

        //폰트 선택 UI의 가시성을 별도 설정값(SystemConfiguration.Ribbon.fontVisible)으로 제어
        if (ribbonConfig is RibbonSystemConfiguration rsc)
        {
            // FontVisible also passes through the loop above as an item named "font"; this call
            // additionally sets the three font edit and button items together.
            _host.SetFontRibbonMenuVisible(rsc.FontVisible);
        }

        //페이지 그룹에 visible한 item이 하나도 없는 경우 그룹을 visible false 로 변경
        foreach (var group in _host.Ribbon.Pages.SelectMany(p => p.Groups))
        {
            // Groups are evaluated after items and pages after groups, so this order matters: a
            // group whose items are all Never is hidden, and a page whose groups are all hidden is
            // hidden too.
            bool onRibbonPageGroup = group.ItemLinks.Select(i => i.Item).Any(i => i.Visibility == BarItemVisibility.Always);
            group.Visible = onRibbonPageGroup;
        }
        
        //페이지 그룹이 하나도 visible 하지 않으면 리본 메뉴 페이지 탭 자체를 visible false
        foreach (RibbonPage page in _host.Ribbon.Pages)
        {
            page.Visible = page.Groups.Any(g => g.Visible);
        }
    }

    /// <summary>
    /// 사용자 설정 정보 읽기
    /// </summary>
    /// <returns></returns>
    public object? GetUserConfiguration()
    {
        // Outside design mode the form's generic ImportUserConfiguration is invoked by reflection
        // with UserConfigurationClassType as its type argument and false as its argument; a null
        // result or design mode yields a new UserConfiguration.
        return _host.DesignMode == false ?
            MethodUtil.InvokeGenericMethod(_host.Form, "ImportUserConfiguration", _host.UserConfigurationClassType, new object[] { false }) ?? new UserConfiguration() : new UserConfiguration();
    }

    /// <summary>
    /// 데이터베이스 설정 갱신
    /// </summary>
    /// <param name="showSplash"></param>
    /// <returns></returns>
    public async Task ModifyDbConfig(bool showSplash = true)
    {
        _log.Debug("DB 수정");
        if (showSplash)
        {
            // The overlay handle is stored on the host so the close call below, or another
            // handler, can find it.
            _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);
        }
        
        _host.SetStatusMsg("ConnectingDb");
        // The form stays disabled during the connection and is re-enabled below on every path,
        // because exceptions from SetDatabaseConnection are caught.
        _host.Form.Enabled = false;
        bool result = false;
        try
        {
            // An empty DB config skips the attempt; result stays false, so the connection is
            // marked false and the error box is shown.
            if (!_host.SystemConfig.DB.IsEmpty())
            {
                // Task.Run keeps the blocking connection call off the UI thread.
                result = await Task.Run(() =>
                {
                    return _host.Model.SetDatabaseConnection(_host.SystemConfig.DB);
                });
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Modify DB config Exception : {ex}");
            result = false;
        }
        // The outcome is recorded even on failure, so the DB config reflects the last attempt.
        _host.SystemConfig.DB.SetConnected(result);

        if (showSplash)
        {
            SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
        }
        _host.SetStatusMsg(string.Empty);

        // Execute Delegate on the Main Thread
        if (_host.Form.IsHandleCreated)
        {
            // After the await the code may resume off the UI thread, so re-enabling is marshalled
            // with BeginInvoke; without a window handle BeginInvoke would throw, so the property
            // is set directly.
            if (_host.Form.InvokeRequired)
            {
                _host.Form.BeginInvoke(new Action(() =>
                {
                    _host.Form.Enabled = true;
                }));
            }
            else
            {
                _host.Form.Enabled = true;
            }
        }
        else
        {
            _host.Form.Enabled = true;
        }

        if (!result)
        {
            // The error box is shown after the form has been re-enabled or that step queued.
            _host.TextExtender.ShowErrorMessageBox("DBConnectionErrorMsg", "", "DBConnectionError");
        }
    }

    /// <summary>
    /// 사용자 설정 저장
    /// </summary>
    public void ExportUserConfiguration()
    {
        // Without a user config nothing is written.
        if (_host.UserConfig == null)
        {
            return;
        }
        
        var currentPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory);
        // The YAML file path is derived from the application's base directory.
        var userConfigPath = YamlConfigurationReader.GetConfigFilePath(currentPath);
        try
        {
            YamlConfigurationReader.Export(userConfigPath, _host.UserConfig);
            // The DB modified flag is cleared only after the export succeeds.
            _host.SystemConfig.DB.SetModified(false);
        }
        catch (FileNotFoundException ex)
        {
            _host.TextExtender.ShowErrorMessageBox("ExportConfigurationErrorMsg", userConfigPath + ex.Message, "Error");
            _log.Error("설정 파일을 저장하지 못했습니다. {0} 파일이 존재하는지 확인하시기 바랍니다.", userConfigPath);
            _log.Error($"FileNotFoundException  : {ex}");
        }
        #pragma warning disable CA1416
        catch (IOException) when (FileUtil.IsFileInUse(userConfigPath))
        {
            _log.Error("The process cannot access the file because it is in use by another process.");
        }
        catch (Exception ex)
        {
            _log.Error(ex.Message, ex);
        }
    }

    /// <summary>
    /// 리본 메뉴 설정값 저장
    /// </summary>
    public void ExportRibbonSettings()
    {
        // The layout goes to the RibbonSettingXml path; import restores only when that file
        // exists, so a first run keeps the designer layout.
        _host.Ribbon.SaveLayoutToXml(_host.RibbonSettingXml);
    }

    /// <summary>
    /// 리본 메뉴 설정값 불러오기
    /// </summary>
    public void ImportRibbonSettings()
    {
        if (File.Exists(_host.RibbonSettingXml))
        {
            _host.Ribbon.RestoreLayoutFromXml(_host.RibbonSettingXml);
        }
    }

    /// <summary>
    /// 리본메뉴 테마 저장
    /// </summary>
    public void ExportRibbonTheme()
    {
        Settings settings = Settings.Default;
        // Skin, palette and compact-mode flag are kept in the application's Settings.Default.
        settings.SkinName = UserLookAndFeel.Default.SkinName;
        settings.Palette = UserLookAndFeel.Default.ActiveSvgPaletteName;
        settings.CompactMode = UserLookAndFeel.Default.CompactUIModeForced;
        settings.Save();
    }

    /// <summary>
    /// 리본 메뉴 테마 설정값 불러오기
    /// </summary>
    public void ImportRibbonTheme()
    {
        Settings settings = Settings.Default;
        // Nothing is applied unless a skin name was saved; compact mode is forced before the skin
        // is set, and an empty palette uses "DefaultSkinPalette".
        if (!string.IsNullOrEmpty(settings.SkinName))
        {
            if (settings.CompactMode)
            {
                UserLookAndFeel.ForceCompactUIMode(true, false);
            }
            if (!string.IsNullOrEmpty(settings.Palette))
            {
                UserLookAndFeel.Default.SetSkinStyle(settings.SkinName, settings.Palette);
            }
            else
            {
                UserLookAndFeel.Default.SetSkinStyle(settings.SkinName, "DefaultSkinPalette");
            }
        }
    }

    /// <summary>
    /// 패널 설정값 초기화
    /// </summary>
    public void InitDockLayout()
    {
        // Panels are made visible and saved as the default layout only when no layout is stored
        // yet; the finally hides all five in either case, inside the begin/end update pair.
        _host.UpdateDockLayoutBegin();
        try
        {
            if (_host.UserConfig != null && _host.UserConfig.DockLayoutStream.Length == 0)
            {
                _host.PropertyDockPanel.Visibility = DockVisibility.Visible;
                _host.ResourcePropertyDockPanel.Visibility = DockVisibility.Visible;
                _host.SubGridDockPanel.Visibility = DockVisibility.Visible;
                _host.GridDockPanel.Visibility = DockVisibility.Visible;
                _host.HybridDockPanel.Visibility = DockVisibility.Visible;
                _host.SaveDockLayout();
            }
        }
        finally
        {
            _host.HybridDockPanel.Visibility = DockVisibility.Hidden;
            _host.GridDockPanel.Visibility = DockVisibility.Hidden;
            _host.SubGridDockPanel.Visibility = DockVisibility.Hidden;
            _host.ResourcePropertyDockPanel.Visibility = DockVisibility.Hidden;
            _host.PropertyDockPanel.Visibility = DockVisibility.Hidden;
            _host.UpdateDockLayoutEnd();
        }
        // force dock panels to the offscreen position. to form initialization is needed
        // https://docs.devexpress.com/WindowsForms/DevExpress.XtraBars.Docking.DockManager.ForceInitialize
        // ForceInitialize is required for visible Form
        _host.Form.BeginInvoke(new Action(() => {
            // BeginInvoke defers ForceInitialize until the form's message loop runs it, which
            // needs the form's handle.
            _host.DockManager1.ForceInitialize();
        }));
        // ScheduleDockLayoutSave does nothing while this flag is false; setting it here, after the
        // panels are hidden, lets later layout changes be saved.
        _host.SaveDockLayoutFlag = true;
    }

    public void UpdateDockLayoutBegin()
    {
        // begin update 호출시 docEvent.DOCKING 에서 동작하지 않도록 함
        SmartGanttForm.SendMessage(_host.Form.Handle, _host.WM_SETREDRAW, false, 0);
        // UpdateDockLayoutEnd undoes these three steps in reverse order and refreshes, so every
        // Begin call must be matched by an End or the form stays without redraw.
        _host.Form.SuspendLayout();
        _host.DockManager1.BeginUpdate();
    }

    public void UpdateDockLayoutEnd()
    {
        _host.DockManager1.EndUpdate();
        _host.Form.ResumeLayout(false);
        SmartGanttForm.SendMessage(_host.Form.Handle, _host.WM_SETREDRAW, true, 0);
        _host.Form.Refresh();
    }

    /// <summary>
    /// 패널 설정값 읽기
    /// </summary>
    public void LoadDockLayout()
    {
        // RestoreDockLayout is handed to CenteredProperty as a callback rather than run directly.
        _host.CenteredProperty.LoadDockLayout(RestoreDockLayout);
    }

    /// <summary>
    /// 패널 설정 저장값 적용
    /// </summary>
    private void RestoreDockLayout()
    {
        try
        {
            var layout = _host.UserConfig.DockLayoutStream;
            if (layout.Length == 0)
            {
                // An empty stream keeps the current layout; any exception during restore is only
                // logged.
                return;
            }
            
            // RestoreLayoutFromStream 실행 후 Panel 이 FloatForm 에 속해 있어도 form container 에서 panel 이 제거되지 않으므로 복원전 panel 목록을 저장하여 RestoreLayoutFromStream 후에 panel 을 다시 form container 에 담음
            var panels = _host.DockManager1.Panels.Cast<DockPanel>().ToList();
            // 기존 Layout 을 읽어오면 FloatForm 이 생성됨
            _host.DockManager1.RestoreLayoutFromStream(new MemoryStream(layout));
            // 복원된 패널에 StayOnTopPanel 목록을 포함시킴
            _host.RegisterRibbonAsTopZIndexControl();
            // 복원시 container 에서 panel 이 제거되므로 각 Panel 을 container 에 다시 추가
            foreach (var panel in panels)
            {
                // The Contains check keeps a panel from being added twice when the restore left it
                // in the container.
                if (!_host.DockManager1.Panels.Contains(panel))
                {
                    _host.DockManager1.AddPanel(panel.Dock, panel);
                }
            }
        }
        catch (Exception ex)
        {
            _log.Error($"LoadDockLayout Exception {ex}");
        }
    }

    /// <summary>
    /// 패널 설정값 저장
    /// </summary>
    public void SaveDockLayout()
    {
        // Nothing is saved while CenteredProperty is floating, leaving the previously stored
        // layout in place.
        if (_host.CenteredProperty.IsFloating)
        {
            return;
        }
        try
        {
            var stream = new MemoryStream();
            _host.DockManager1.SaveLayoutToStream(stream);
            // This updates the user config in memory only; the file is written by
            // ExportUserConfiguration.
            _host.UserConfig.DockLayoutStream = stream.ToArray();
        }
        catch (Exception ex)
        {
            _log.Error($"SaveDockLayout Exception {ex}");
        }
    }

    /// <summary>
    /// 패널 설정값 저장 스케줄링
    /// </summary>
    public void ScheduleDockLayoutSave()
    {
        // Each call restarts a 300 ms timer, so a burst of layout events, e.g. five events 100 ms
        // apart, produces a single save 300 ms after the last one.
        if (!_host.SaveDockLayoutFlag)
        {
            return;
        }

        if (_host.DockLayoutSaveTimer == null)
        {
            // The timer is created once and added to the host's Components container.
            _host.DockLayoutSaveTimer = new System.Windows.Forms.Timer(_host.Components)
            {
                Interval = 300
            };
            _host.DockLayoutSaveTimer.Tick += (s, e) =>
            {
                // 실제 저장은 1번만
                _host.DockLayoutSaveTimer.Stop();
                // The flag is checked again at tick time, so clearing it within the 300 ms cancels
                // the pending save.
                if (!_host.SaveDockLayoutFlag)
                {
                    return;
                }
                _host.SaveDockLayout();
            };
        }

        _host.DockLayoutSaveTimer.Stop();
        _host.DockLayoutSaveTimer.Start(); // 300ms 뒤에 SaveDockLayout
    }

    /// <summary>
    /// 패널 위치 변경시 이벤트 핸들러
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void DockPanel_LayoutChanged(object sender, EventArgs e)
    {
        _host.ScheduleDockLayoutSave();
    }

    /// <summary>
    /// 테마변경(SKIN) 메뉴 클릭시 처리
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void skinRibbonGalleryBarItem_GalleryItemClick(object sender, DevExpress.XtraBars.Ribbon.GalleryItemClickEventArgs e)
    {
        // The overlay shown on a skin click is closed by Default_StyleChanged once the style
        // change arrives; the handle field is the same one ModifyDbConfig uses.
        _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);
    }

    public void skinPaletteRibbonGalleryBarItem_GalleryItemClick(object? sender, DevExpress.XtraBars.Ribbon.GalleryItemClickEventArgs? e)
    {
        _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);
    }

    public void Default_StyleChanged(object sender, EventArgs e)
    {
        SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
    }

    public void SaveCustomUILayout()
    {
        _host.CustomUIGridPanel.SaveLayout();
    }

    public void InitFontControl()
    {
        if (_host.SystemConfig == null)
        {
            return;
        }
        // FillingFontControl is set while the edit values are assigned so SetNewFont returns
        // early, and the finally clears it even if an assignment throws.
        Font font = _host.SystemConfig.GanttLeftTable.GetSubtitleFont();
        if (font == null)
        {
            return;
        }
        _host.FillingFontControl = true;
        try
        {
            _host.FontBarEditItem.EditValue = font.Name;
            _host.FontSizeBarEditItem.EditValue = font.Size;
        }
        finally
        {
            _host.FillingFontControl = false;
        }
    }

    public void SetFontRibbonMenuVisible(bool visible)
    {
        // All three font ribbon items always share one visibility.
        var faCode = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        _host.FontBarEditItem.Visibility = faCode;
        _host.FontSizeBarEditItem.Visibility = faCode;
        _host.InitFontBarButtonItem.Visibility = faCode;
    }
    
    public void fontBarEditItem_EditValueChanged(object sender, EventArgs e)
    {
        _host.SetNewFont();
    }

    public void fontSizeBarEditItem_EditValueChanged(object sender, EventArgs e)
    {
        _host.SetNewFont();
    }

    public void SetNewFont()
    {
        if (_host.FillingFontControl)
        {
            return;
        }
        Font originFont = _host.Form.Font;
        // A missing name falls back to the form font's name and an unparsable size to its size,
        // while the style always comes from the form font; e.g. "Arial" and "11" give Arial 11 pt
        // in the form's style.
        string fontText = _host.FontBarEditItem.EditValue?.ToString() ?? originFont.Name;
        float fontSize = originFont.Size;
        if (_host.FontSizeBarEditItem.EditValue != null && float.TryParse(_host.FontSizeBarEditItem.EditValue.ToString(), out float newSize))
        {
            fontSize = newSize;
        }
        using Font font = new Font(fontText, fontSize, originFont.Style);
        _host.SyncGanttView.SetTableFont(font);
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(System.Drawing.Font));
        // The font is stored as a TypeConverter string; InitFont later copies this string into the
        // system config's SubtitleFontText.
        _host.UserConfig.UserFont = converter.ConvertToString(font);
    }
    
    public void initFontBarButtonItem_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        if (_host.SystemConfig != null)
        {
            // Unlike InitFontControl, FillingFontControl is not set here, so SetNewFont does not
            // return early when edit-value changes reach it.
            Font systemConfigFont = _host.SystemConfig.GanttLeftTable.GetSubtitleFont();
            _host.FontBarEditItem.EditValue = systemConfigFont.Name;
            _host.FontSizeBarEditItem.EditValue = systemConfigFont.Size;
        }
        else
        {
            // With no system config, a fixed fallback face at size 9 is used.
            _host.FontBarEditItem.EditValue = "맑은 고딕";
            _host.FontSizeBarEditItem.EditValue = 9;
        }
    }

    public void SaveLayoutSize()
    {
        // The floating property panel is restored first because this class's SaveDockLayout skips
        // saving while it floats.
        _host.CenteredProperty.RestoreFromFloat();
        // Splitter positions are copied into the user config so they are saved along with the dock
        // layout.
        _host.UserConfig.MultiDataGrid.SplitterPosition1 = _host.MultiDataGrid.GetSplitContainerControl1Size();
        _host.UserConfig.MultiDataGrid.SplitterPosition2 = _host.MultiDataGrid.GetSplitContainerControl2Size();
        _host.UserConfig.MultiDataGrid.SplitterPosition3 = _host.MultiDataGrid.GetSplitContainerControl3Size();
        _host.UserConfig.MultiDataGrid.SplitterPosition = _host.MultiDataGridSplitContainerControl.SplitterPosition;
        _host.SaveDockLayout();
    }

    /// <summary>
    /// Unlike the versioned download, this generic endpoint wraps the config in a "data" property;
    /// an unsuccessful response or missing data uses the local file, and Parse failures propagate.
    /// </summary>
    public SystemConfiguration? GetSystemConfigByConfigApi(string updateServerUrl)
    {
        RestClient client = new RestClient($"{updateServerUrl}/api/gantt/config");
        RestRequest request = new RestRequest { Method = Method.Get };
        RestResponse result = client.Execute(request);
        if (!result.IsSuccessful)
        {
            return _host.ReadConfigFromLocalFile("SystemConfiguration.json");
        }
        JObject? resultMessage = JObject.Parse(result.Content ?? "");
        SystemConfiguration? config = resultMessage["data"]?.ToObject<SystemConfiguration>();
        return config ?? _host.ReadConfigFromLocalFile("SystemConfiguration.json");
    }

    public void UpdateLocale(string locale)
    {
        // The locale is saved and applied to the text extender, and synced to the server model
        // only when a user is logged in.
        _host.UserConfig.Locale = locale;
        _host.TextExtender.SetLocale(_host.UserConfig.Locale);
        if (_host.Model.LoggedIn())
        {
            _host.Model.SyncLocaleConfig(_host.UserConfig.Locale);
        }
    }

    public void InitFont()
    {
        if (_host.SystemConfig == null)
        {
            return;
        }
        if (_host.UserConfig == null)
        {
            return;
        }

        // A stored user font replaces the system subtitle font text; with either config null,
        // nothing changes.
        if (_host.UserConfig.UserFont != null)
        {
            _host.SystemConfig.GanttLeftTable.SubtitleFontText = _host.UserConfig.UserFont;
        }
    }

}
