/*
 * Loads a scenario's plan into the host model, saves it back, keeps an encrypted autosave file for
 * recovery, and handles the confirm, publish and open-latest ribbon actions. All state lives on
 * the IScenarioHost: the model, configs, controls and flags such as DoSaving, DoRecovering and
 * LoadingDetailChartData. A search goes from SearchCoreAsync through PrepareForSearch and
 * SearchAsync to the host's PlanLoader. When that loader is this module, IPlanLoader routes the
 * call to SearchGanttAsync, which prompts about unsaved edits, picks a scenario, clears old data
 * and runs LoadDataWithProgress on a worker thread. A save goes from SaveAsync through the host's
 * PlanSaver, routed by IPlanSaver to SaveData, which syncs the model, deletes the autosave file
 * and calls the external API.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using MySqlConnector;
using Newtonsoft.Json;
using NLog;
using SmartGanttConfiguration.system;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.util.performance;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using LogLevel = SyncPlanLite.util.performance.LogLevel;

namespace SyncPlanLite.modules.scenario;

/// <summary>
/// SmartGanttForm의 Scenario 관련 로직
/// </summary>
internal sealed partial class ScenarioModule : ISearchResultView, IPlanLoader, IPlanSaver
{
    /// <summary>
    /// Named after SmartGanttForm, so entries from this module appear under the form's logger name.
    /// </summary>
    private static readonly Logger _log = NLog.LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    private readonly IScenarioHost _host;

    public ScenarioModule(IScenarioHost host)
    {
        _host = host;
    }

    #region Public Methods
    
    /// <summary>
    /// ScenarioOpened is sent only on success, but detail chart data is computed and
    /// SearchCompleted is sent with the result in both cases.
    /// </summary>
    public async Task SearchCoreAsync(bool isSelectPlan)
    {
        PrepareForSearch();

        var searchResult = await SearchAsync(isSelectPlan);

        if (searchResult)
        {
            _host.ShowSearchResult();
            _host.Messenger.Send(new ScenarioOpened(_host.Model.ActiveScenario));
        }
        else
        {
            OnSearchFailure();
        }
        await LoadDetailChartData();
        _host.Messenger.Send(new SearchCompleted(searchResult));
    }
    
    // SyncGantt 선택 초기화 및 권한에 맞게 설정 후 Search 수행
    public void PrepareForSearch()
    {
        // Clears the gantt's node selection before anything is reloaded.
        _host.SyncGanttView.ClearSelectNodeIds(true);
        // With no logged-in user, the null-conditional falls back to Permission.None, so controls
        // are enabled as for no rights.
        _host.SetEnabledControl(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None, ControlUseType.None);
    }
    
    // 스케줄 로드 (PlanLoader 위임)
    public async Task<bool> SearchAsync(bool isSelectPlan)
    {
        try
        {
            // Any exception from the loader is reported by HandleSearchGanttException and becomes
            // false, so callers only ever see a boolean result.
            return await _host.PlanLoader.LoadAsync(isSelectPlan);
        }
        catch (Exception e)
        {
            HandleSearchGanttException(e);
            return false;
        }
    }
    
    /// <summary>
    /// SearchGantt Exception 발생시 처리
    /// </summary>
    public void HandleSearchGanttException(Exception e)
    {
        // active시나리오가 없을 경우 빈 스케줄 상태로 유지
        _host.TextExtender.ShowMessageBox("NotConnectWeb", "Warning",
            MessageBoxButtons.OK, MessageBoxIcon.Error);

        _log.Info("Search : SetActiveScenario");
        // An empty Scenario becomes the active one, so the model is left with an empty schedule
        // rather than the failed one.
        _host.Model.SetActiveScenario(new Scenario());
        _log.Error("Search Error  " + e.Message);
        _log.Error("Search Error  " + e.StackTrace);
    }

    /// <summary>
    /// 스케줄 로드
    /// </summary>
    public async Task<bool> SearchGanttAsync(bool isSelectPlan)
    {
        _log.Debug("SearchGantt ");

        // With unsaved edits, Yes commits the property grid and saves, No drops through and
        // reloads over the edits, and Cancel stops the load.
        if (_host.Model.Dirty)
        {
            var dirtyOption = _host.TextExtender.ShowMessageBox("SaveQuestion", "Warning",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, false);

            switch (dirtyOption)
            {
                case DialogResult.Yes:
                    // If the pending property edit cannot be committed, nothing is saved or loaded
                    // and the ribbon returns to its Search state.
                    if (!_host.CommitActivityPropertyBeforeSave())
                    {
                        _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None,
                            ControlUseType.Search);
                        return false;
                    }
                    _host.ExecuteCommand(new SaveCommand(_host.Form));
                    break;
                case DialogResult.Cancel:
                    _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None,
                        ControlUseType.Search);
                    return false;
            }
        }

        // The selection dialog appears when asked for or when no plan is loaded yet; otherwise the
        // current active scenario is applied again and reloaded.
        if (isSelectPlan || !_host.Model.Loaded())
        {
            if (!SelectPlanInfo())
            {
                _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None,
                    ControlUseType.Search);
                return false;
            }
        }
        else
        {
            _host.Model.UpdateActiveScenario(_host.Model.ActiveScenario);
        }

        // Filters and all loaded data are cleared before the new load, so old rows never mix with
        // the new schedule.
        _host.ClearFilters();
        _log.Debug("SearchGantt SelectScenario: {0} (Segment: {1})",
            _host.Model.ActiveScenario.GetLabel(), _host.Model.ActiveScenario.Segment);

        // 기존 데이터 클리어
        _host.ClearAllData();
        
        _host.SetStatusMsg("Loading");
        
        // LoadingProgressForm 생성 및 로딩 실행
        var progressForm = new LoadingProgressForm(_host.TextExtender);
        bool success;
        
        try
        {
            progressForm.Show(_host.Form);
            
            // Progress<T> posts callbacks to the context it was created on, here the UI thread, so
            // UpdateProgress runs there even though the load reports from a worker.
            var progress = new Progress<LoadingProgress>(p => 
            {
                var message = LoadingProgressUtil.GetStageMessage(p.Stage, p.LoadType, _host.TextService);
                progressForm?.UpdateProgress(p.Percentage, message);
            });
            
            // Task.Run unwraps the Task<bool> from LoadDataWithProgress; the await resumes on the
            // UI thread.
            success = await Task.Run(() => LoadDataWithProgress(progress));
        }
        finally
        {
            // The finally block closes and disposes the progress form even when the load throws.
            progressForm.Close();
            progressForm.Dispose();
        }

        _host.SetStatusMsg(string.Empty);
        
        // On failure the method returns before the ribbon and gantt are refreshed; the status text
        // is already cleared.
        if (!success)
            return false;

        // Load specifics are only shown as a warning; the load still counts as a success.
        var loadSpecifics = _host.Model.GetLoadSpecifics();
        if (!string.IsNullOrWhiteSpace(loadSpecifics))
        {
            _host.PopupWarningNotification("FailLoadData", loadSpecifics);
        }

        // After a load the ribbon follows the scenario's own access, not the user's role
        // permission.
        _host.UpdateRibbon(_host.Model.GetScenarioAccess(), ControlUseType.Search);
        _host.UpdateGantt();
        return true;
    }

    /// <summary>
    /// 로딩 진행률과 함께 데이터 로드 수행
    /// </summary>
    public async Task<bool> LoadDataWithProgress(IProgress<LoadingProgress> progress)
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        try
        {
            // Runs on a worker thread from SearchGanttAsync; the model reports stages and
            // percentages through the progress object.
            await _host.Model.Load(_host.UserConfig, _host.SystemConfig, progress);
        }
        catch (MySqlException ex)
        {
            // The error box is posted to the form with BeginInvoke because this code runs off the
            // UI thread.
            _host.Form.BeginInvoke(new Action(() =>
            {
                _host.TextExtender.ShowErrorMessageBox(
                    "조회 중 에러가 발생하였습니다. DB를 확인해 주시기 바랍니다.\r\r" + ex.Message,
                    "", "Error");
            }));
            return false;
        }
        catch (Exception ex)
        {
            // Other exceptions are only logged, with no message to the user, and the load counts
            // as failed.
            _log.Error(ex);
            return false;
        }

        stopwatch.Stop();
        _log.Debug("[로드 속도] 로드 총 소요시간 : {0}", stopwatch.Elapsed);

        if (_host.PerformanceLog != null)
        {
            // Seconds are rounded to two decimals, e.g. 3.456 becomes "3.46".
            _host.PerformanceLog.Log(LogLevel.Info, 
                $"LoadData 로드 총 소요시간 : {Math.Round(stopwatch.Elapsed.TotalSeconds, 2):0.00}초");
            _host.PerformanceLog.Log(_host.Model.GetSyncPlanContext());
        }

        return true;
    }

    #endregion

    #region ISearchResultView (MVP View)

    void ISearchResultView.Show()
    {
        // The MVP view's Show is the success path of a search.
        OnSearchSuccess();
    }

    #endregion

    #region IPlanLoader

    Task<bool> IPlanLoader.LoadAsync(bool isSelectPlan)
    {
        return SearchGanttAsync(isSelectPlan);
    }

    #endregion

    #region IPlanSaver

    Task<bool> IPlanSaver.SaveAsync()
    {
        return SaveData();
    }

    #endregion

    #region Success/Failure Handlers
    
    // 검색 성공 시 UI 후처리
    public void OnSearchSuccess()
    {
        // Restores the centered property panel from its floating state before the views are
        // refreshed.
        _host.CenteredProperty.RestoreFromFloat(true);

        // Errors here are logged and swallowed, so a failing view refresh does not undo a search
        // that already loaded.
        try
        {
            _host.SetResourceFilter();

            // The activity grid is re-queried and refiltered only while it is visible.
            if (_host.ActivityDataGrid.Visible)
            {
                _host.SearchGrid();
                _host.ActivityDataGrid.ReapplyGridFilter();
            }

            // 하이브리드 간트는 검색 성공 시에만 초기화
            _host.InitHybridView();

            // Activity Property 표시 여부 적용
            if (_host.UserConfig.Gantt.ShowActivityProperty == "System")
            {
                // A user value of "System" defers to SystemConfig; otherwise only the exact string
                // "True" shows the panel and any other value hides it.
                _host.ActivityPropertyViewModel.IsVisible = _host.SystemConfig.ShowActivityProperty;
            }
            else
            {
                _host.ActivityPropertyViewModel.IsVisible = _host.UserConfig.Gantt.ShowActivityProperty == "True";
            }

            _host.ClearMultiDataGridCache();
            
            // The state before the setting is applied is kept to detect an off-to-on switch.
            var prevMultiDataGridChecked = _host.MultiDataGridBtn.Checked;

            // MultiDataGrid 보기 설정 적용 (View, Edit 멀티탭 그리드 출력의 스위치 역할)
            if (_host.UserConfig.Gantt.ShowMultiDataGrid == "System")
            {
                // The same rule as the activity property: "System" defers to SystemConfig,
                // otherwise only "True" turns it on.
                _host.MultiDataGridBtn.Checked = _host.SystemConfig.ShowMultiDataGrid;
            }
            else
            {
                _host.MultiDataGridBtn.Checked = _host.UserConfig.Gantt.ShowMultiDataGrid == "True";
            }

            // Edit CustomUI과 MultiDataGrid의 우선순위를 정리합니다.
            // - CustomUI 의 단독 표시를 기본으로 합니다.
            // - MultiDataGrid 버튼을 ON 한 시점에 MultiDataGrid가 확장되며, 그조건을 체크합니다.
            var shouldExpandMultiDataGrid = _host.MultiDataGridBtn.Checked && !prevMultiDataGridChecked;

            if (_host.MultiDataGridBtn.Checked)
            {
                _host.SearchMultiDataGrid(false);
            }
            
            // Example: off before and on now gives shouldExpandMultiDataGrid true, so the CustomUI
            // panel is skipped and the multi grid expands; on before and still on gives false, so
            // the CustomUI panel is initialized as usual.
            if (!shouldExpandMultiDataGrid)
            {
                _host.InitializeCustomUiGridPanel();
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Error in OnSearchSuccess: {ex}");
        }
    }
    
    /// <summary>
    /// 검색 실패 시 처리
    /// </summary>
    public void OnSearchFailure()
    {
        try
        {
            // The ribbon drops to its Login state only when no plan is loaded; if an earlier plan
            // is still loaded, the ribbon is left as it was.
            if (!_host.Model.Loaded())
            {
                _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None,
                    ControlUseType.Login);
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Error in OnSearchFailure: {ex}");
        }
    }

    /// <summary>
    /// 상세 차트 데이터 계산 (the form's LoadDetailChartData, with the host's loading flag)
    /// </summary>
    public async Task LoadDetailChartData()
    {
        try
        {
            // While this flag is true, SaveData skips the human resource sync; the calculation
            // itself runs on a pool thread.
            _host.LoadingDetailChartData = true;
            await Task.Run(_host.Model.CalcDetailChartData);
            _host.LoadingDetailChartData = false;
        }
        catch (Exception ex)
        {
            _log.Error($"Error in LoadDetailChartData: {ex}");
        }
    }
    #endregion

    /// <summary>
    /// 원천 데이터 삭제
    /// </summary>
    public void ClearAllData(bool isLogout = false)
    {
        // The model is cleared first, then the gantt, the visible activity grid and both property
        // panels.
        _host.Model.Clear(isLogout);
        _host.InitializeGantt(true);

        if (_host.ActivityDataGrid.Visible)
        {
            _host.ActivityDataGrid.DataSource.Clear();
        }

        _host.ClearActivityProperty();
        _host.ClearResourceProperty();
    }

    /// <summary>
    /// 스케줄 정보 선택 다이얼로그
    /// </summary>
    public bool SelectPlanInfo()
    {
        var scenarioForm = NewScenarioForm();
        // Any result other than OK leaves the active scenario unchanged and returns false.
        if (scenarioForm.ShowDialog() != DialogResult.OK)
        {
            scenarioForm.Dispose();
            return false;
        }

        // The active scenario changes only when one was picked and it differs by Equals; OK with
        // no pick or the same scenario still returns true.
        if (scenarioForm.SelectScenario != null && !_host.Model.ActiveScenario.Equals(scenarioForm.SelectScenario))
        {
            _log.Info("SelectPlanInfo : SetActiveScenario");
            _host.Model.SetActiveScenario(scenarioForm.SelectScenario);
        }

        scenarioForm.Dispose();
        return true;
    }
    
    /// <summary>
    /// 저장 비동기 실행
    /// </summary>
    public async Task SaveAsync()
    {
        _log.Info("Save Start");

        // 편집 중인 PropertyGrid 에 들어있는 최신 값을 커밋.
        // grid 자체에 값이 남아있지 않다면 PropertyBinder 에 저장해 둔 스냅샷이
        // 대체 경로로 사용된다 (SetModifyMode 의 Property 추정 문제 재발 방지).
        if (!_host.CommitActivityPropertyBeforeSave())
        {
            // Nothing is saved and no flags or controls are touched when the commit fails.
            _log.Info("Save Aborted - 속성 커밋 실패");
            return;
        }

        // DoSaving stays true from here until after the ribbon is refreshed.
        _host.DoSaving = true;

        // Save, confirm and publish are disabled for the duration; UpdateRibbon later decides
        // their state again.
        _host.EditRibbon.SetSaveAvailable(false);
        _host.ScenarioConfirmBtn.Enabled = false;
        _host.ScenarioPublishBtn.Enabled = false;

        IOverlaySplashScreenHandle saveSplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);

        _host.SetStatusMsg("Saving");
        // PlanSaver is read on the UI thread; the save then runs on a pool thread, and Task.Run
        // unwraps its Task<bool>.
        var planSaver = _host.PlanSaver;
        var isSaved = await Task.Run(() => planSaver.SaveAsync());

        if (isSaved)
        {
            // The save flag is reset only after a successful save.
            _host.Model.ResetSaveFlag();
        }

        SplashScreenManager.CloseOverlayForm(saveSplashScreenHandler);
        _host.SetStatusMsg(string.Empty);

        _host.UpdateRibbon(_host.Model.GetScenarioAccess(), ControlUseType.Search);

        _host.DoSaving = false;
        // Modify mode follows whatever dirty state the model has after the save.
        _host.SetModifyMode(_host.Model.Dirty);

        // A failed save that leaves the model not dirty clears all data and runs a new search, so
        // the plan is reloaded from the database.
        if (!isSaved && !_host.Model.Dirty)
        {
            _host.Model.Dirty = false;
            _host.ClearAllData();
            _host.ExecuteCommand(
                new SearchCommand(_host.Form)
            );
        }

        _log.Info("Save Complete");
    }

    /// <summary>
    /// 스케줄 저장 비동기
    /// </summary>
    public async Task<bool> SaveData()
    {
        bool isSaved;
        try
        {
            // Sync's result decides isSaved; the human resource sync is skipped while detail chart
            // data is being computed.
            isSaved = await _host.Model.Sync(_host.UserConfig.Audit.Tables, _host.SystemConfig);
            if (!_host.LoadingDetailChartData)
            {
                // 원본 스케줄의 자원 동기화
                await _host.Model.SyncHumanResources(_host.UserConfig.Audit.Tables);
            }

            // Reached whenever no exception was thrown, so the autosave file is deleted even if
            // Sync returned false.
            _host.DeleteAutoSave();
        }
        catch (Exception ex)
        {
            // Any exception is logged, shown to the user and counted as a failed save, so the
            // external API is not called.
            _log.Error($"저장 실패: {ex}");
            _host.TextExtender.ShowErrorMessageBox("SaveError", ex.Message, "Error");
            isSaved = false;
        }

        if (isSaved)
        {
            // 저장 성공 후 외부 API 연동
            CallApiAfterSave();
        }

        return isSaved;
    }
    
    /// <summary>
    /// 저장 후 연결된 모든 외부 API 호출
    /// </summary>
    public void CallApiAfterSave()
    {
        // Returns without a call unless the API is connected, a user is logged in and UsePsi is
        // set.
        if (!_host.Model.IsApiConnected() || !_host.Model.LoggedIn() || !_host.SystemConfig.UsePsi) return;
        
        CallPsiCreateApi();
    }

    /// <summary>
    /// PSI 생성 API 호출
    /// </summary>
    public void CallPsiCreateApi()
    {
        var args = _host.Model.CreatePsi();
        if (args.IsSuccess)
        {
            _log.Debug("PSI 생성 완료");
        }
        else
        {
            _log.Error("PSI 생성 실패");
            // Missing error fields fall back to "Error" and an empty detail text.
            _host.TextExtender.ShowErrorMessageBox(args.ErrorCode ?? "Error", args.DetailErrorMessage ?? "", "Error");
        }
    }

    /// <summary>
    /// 스케줄 자동 저장
    /// </summary>
    public bool AutoSave()
    {
        // 조회 중 자동저장으로 조회된 스케줄이 맵핑되지 않는 문제 발생함
        if (_host.DoRecovering)
        {
            // Returning false tells the caller no file was written.
            return false;
        }

        // 조회가 끝난 상태에서 자동저장 발생하도록 수정
        if (_host.Model.LoadingData)
        {
            return false;
        }
        
        // 데이터 변화가 없는 경우 저장 skip
        if (!_host.Model.IsDirty())
        {
            return false;
        }

        try
        {
            // Returns true only after the new file was written and renamed into place.
            _host.DeleteAutoSave();
            // 부분 write 이 발생했을 때 정상 복구 파일을 보호하기 위해 임시 파일에 쓴 뒤 atomic rename
            var tempPath = $"{Constants.AutoSaveFileName}.{Process.GetCurrentProcess().Id}.tmp";

            try
            {
                // The temp name carries the process id, e.g. "<AutoSaveFileName>.1234.tmp", so
                // each process writes its own temp file.
                EncryptedJsonFile.Write(tempPath, _host.Model, _host.AesEncrypt);
                // DeleteAutoSave above removed the old file, so a plain move (Mono has no overwrite overload) still renames in one step.
                File.Move(tempPath, Constants.AutoSaveFileName);
            }
            finally
            {
                // After a successful move the temp file no longer exists; it is left only when the
                // write or the move threw.
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and returns false; the previous autosave file is already gone
            // at this point.
            _log.Error($"Exception occurred while autosave  : {ex}");
            return false;
        }

        return true;
    }

    /// <summary>
    /// 자동저장 콜백
    /// </summary>
    public void AutoSaveCallback(object _)
    {
        // The argument is ignored; the call goes through the host.
        _host.AutoSave();
    }

    /// <summary>
    /// 자동저장 파일 삭제
    /// </summary>
    public void DeleteAutoSave()
    {
        // Does nothing when no autosave file exists.
        if (File.Exists(Constants.AutoSaveFileName))
            File.Delete(Constants.AutoSaveFileName);
    }

    /// <summary>
    /// 자동저장 파일 로드 (차수 관리 로직 개선)
    /// </summary>
    public void RecoverAutoSave()
    {
        // 자동 저장 파일 확인
        if (!File.Exists(Constants.AutoSaveFileName)) return;

        // 빈 파일 확인
        var fileInfo = new FileInfo(Constants.AutoSaveFileName);
        // An empty file is removed without asking the user.
        if (fileInfo.Length == 0)
        {
            File.Delete(Constants.AutoSaveFileName);
            return;
        }

        // 보기 가능한 상태에서 Recover AutoSave 제공
        ShowAutoSaveTooltip();

        // DoRecovering is set before the data is cleared, so AutoSave returns false for the whole
        // recovery; every exit below resets it.
        _host.DoRecovering = true;
        _host.ClearAllData();

        GanttModel recoverModel;

        // GanttModel Load
        try
        {
            var encryptedStr = File.ReadAllText(Constants.AutoSaveFileName);
            // The file is decrypted with the host's AES helper and deserialized as the host's
            // GanttModelClassType.
            var decryptStr = _host.AesEncrypt.AESDecrypt256(encryptedStr);

            recoverModel = DeserializeObject(decryptStr, _host.JsonSerializerSettings);
            if (recoverModel == null) // 예외처리
            {
                _host.DoRecovering = false;
                _host.PopupErrorNotification("AbandonRecover");
                return;
            }
        }
        catch (Exception)
        {
            // Any read, decrypt or parse error abandons recovery; these early exits return before
            // DeleteAutoSave, so the file stays on disk.
            _host.DoRecovering = false;
            _host.PopupErrorNotification("AbandonRecover");
            return;
        }

        var scenarioName = recoverModel.ActiveScenario?.Name;
        var version = recoverModel.ActiveScenario?.Version;
        var userId = recoverModel.LoginUser?.LoginId;
        var userName = recoverModel.LoginUser?.Name;

        // Scenario name, version and login id are required; a missing user name is shown as an
        // empty string.
        if (scenarioName == null || version == null || userId == null)
        {
            _host.DoRecovering = false;
            _host.PopupErrorNotification("AbandonRecover");
            return;
        }

        // Message Box 활성화, 사용자 확인
        var message = LoadRecoverFileMessage(scenarioName, version, userId, userName ?? "");
        var title = _host.TextExtender.GetString("RecoverAutoSave");

        if (XtraMessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
        {
            // The recovered model replaces the host's; the fixed sequence is then raised to the
            // largest value found among its activities, or 0 when there are none.
            _host.Model = recoverModel;

            // 불러온 스케줄의 최대 mo_fixed_seq 으로 글로벌 시퀀스 보정
            MfgOrder.EnsureMoFixedSequenceAtLeast(_host.Model.Activities.Select(a => a.GetMoFixedUpdatedSeq()).DefaultIfEmpty(0).Max());

            // Logger and timer are restored on the deserialized model before settings are applied
            // and the gantt is rebuilt.
            _host.Model.RecoverLogger();
            _host.Model.RecoverTimer();

            // 복구된 스케줄에도 현재 설정(ShowActivityProperty/ShowMultiDataGrid)을 다시 적용
            _host.ApplyModelConfigSettings();
            _host.InitializeGantt(true);
            _host.UpdateGantt();
            _host.UpdateRibbon(_host.Model.GetScenarioAccess(), ControlUseType.Search);
            _host.InitHybridView();

            // The recovered plan holds edits the database does not have: it stays unsaved.
            _host.SetModifyMode(true);
            XtraMessageBox.Show(_host.TextExtender.GetString("ApplyRecoverFile"), title,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // Reached whether the user accepted or declined, so the file is deleted either way; after
        // a decline the model stays cleared.
        _host.DeleteAutoSave();
        _host.DoRecovering = false;
    }

    /// <summary>
    /// 복원 파일의 message String 생성 메서드
    /// </summary>
    public string LoadRecoverFileMessage(string name, string version, string userId, string userName)
    {
        // The file's last write time stands for when the edits were saved.
        var recoverModelLastModifiedTime = File.GetLastWriteTime(Constants.AutoSaveFileName);

        // 메시지 박스를 통한 팝업 메시지 출력
        // @formatter:off
        var message = string.Format(
            _host.TextExtender.GetString("LoadRecoverFile"), name, version, recoverModelLastModifiedTime, userId, userName);
        // @formatter:on

        return message;
    }

    /// <summary>
    /// 편집 복구파일 유효성 확인 툴팁
    /// </summary>
    public void ShowAutoSaveTooltip()
    {
        var toolTip = new ToolTip();
        var title = _host.TextExtender.GetString("CheckRecoverFile");

        // Shown for 1000 ms near the form's center, 150 px to the left; a 1200 x 800 form puts it
        // at (450, 400).
        toolTip.Show(title, _host.Form,
            new Point(_host.Form.Width / 2 - 150, _host.Form.Height / 2), 1000);
    }
    
	/// <summary>
	/// ConfirmBtn 클릭시 이벤트
	/// </summary>
	public void ScenarioConfirmBtn_ItemClickBody(object sender, ItemClickEventArgs e)
	{
		// Confirmation needs a loaded scenario and a Yes answer.
		if (!_host.Model.Loaded())
		{
			_host.TextExtender.ShowMessageBox("NoScenarioSelect", "Warning",
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}

		if (_host.TextExtender.ShowMessageBox("ConfirmCurrentScenarioMsg", "ScenarioConfirm",
			    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}

		// The wait cursor covers the blocking ScenarioFinal call and is reset after the result is
		// shown.
		Cursor.Current = Cursors.WaitCursor; // Set cursor as hourglass

		var args = _host.Model.ScenarioFinal();
		if (args.IsSuccess)
		{
			_host.PopupInformationNotification("ScenarioConfirmMsg");
		}
		else
		{
			_host.TextExtender.ShowErrorMessageBox(args.ErrorCode ?? "Error", args.DetailErrorMessage ?? "", "Error");
		}

		Cursor.Current = Cursors.Default;
	}

	/// <summary>
	/// PublishBtn 클릭시 이벤트
	/// </summary>
	public void ScenarioPublishBtn_ItemClickBody(object sender, ItemClickEventArgs e)
	{
		if (!_host.Model.Loaded())
		{
			_host.TextExtender.ShowMessageBox("NoScenarioSelect", "Warning",
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return;
		}

		if (_host.TextExtender.ShowMessageBox("현재 시나리오를 배포하시겠습니까?", "스케줄 배포",
			    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}

		// Unlike confirm, no wait cursor is shown during this blocking call.
		var args = _host.Model.ScenarioPublish();
		if (args.IsSuccess)
		{
			_host.PopupInformationNotification("ScenarioPublishMsg");
		}
		else
		{
			_host.TextExtender.ShowErrorMessageBox(args.ErrorCode ?? "Error", args.DetailErrorMessage ?? "", "Error");
		}
	}

	/// <summary>
	/// OpenLatestScenarioBtn_ItemClick
	/// </summary>
	public void OpenLatestScenarioBtn_ItemClickBody(object sender, ItemClickEventArgs e)
	{
		// OperationSchedule and RunPlan each pick their own query; any other value falls through
		// to the plain latest-scenario lookup.
		var criteria = _host.SystemConfig.Ribbon.OpenLatestScenarioBtnCriteria;

		// 조건에 따라 분기
		RequestArgs args;
		if (criteria == OpenLatestScenarioBtnCriteria.OperationSchedule)
		{
			// 운영스케줄 관리에서 운영 스케줄로 선택된 시나리오 조회
			args = _host.Model.GetLatestScenarioInOperationSchedule();
		}
		else if (criteria == OpenLatestScenarioBtnCriteria.RunPlan)
		{
			// Run Plan 여부만 확인하여 조회 (19/20 컬럼이 null/false인 경우 5번 컬럼으로 대체)
			args = _host.Model.LoadLatestRunPlanScenario();
		}
		else // None
		{
			// Plan 여부 무관하게 최신 차수만 조회
			args = _host.Model.GetLatestScenario();
		}

		if (!args.IsSuccess)
		{
			_host.TextExtender.ShowErrorMessageBox(args.ErrorCode ?? "Error", args.DetailErrorMessage ?? "", "Error");
			return;
		}

		// A null or empty Scenario from a successful query is shown as no scenario meeting the
		// criteria.
		var selectedScenario = (Scenario)args.ResultObject;
		if (selectedScenario == null || selectedScenario.IsEmpty())
		{
			_host.TextExtender.ShowErrorMessageBox("NoScenarioMeetsCriteria", "", "Error");
			return;
		}

		_log.Info("OpenLatestScenarioBtn_ItemClick : SetActiveScenario");
		// The scenario is made active first; the search command then loads it.
		_host.Model.SetActiveScenario(selectedScenario);
		_host.ExecuteCommand(
			new SearchCommand(_host.Form)
		);
	}

	/// <summary>
	/// 스케줄 정보 조회 form 생성
	/// </summary>
	public ScenarioForm NewScenarioForm()
	{
		// A new form is made on each call; the caller must dispose it, as SelectPlanInfo does on
		// both paths.
		return new ScenarioForm(_host.Model, _host.TextExtender, _host.SystemConfig);
	}
	
	/// <summary>
	/// 설정에 따른 GanttModel 역직렬화 수행
	/// </summary>
	public GanttModel DeserializeObject(string decryptStr, JsonSerializerSettings jsonSerializerSettings)
	{
		// Without settings Newtonsoft's defaults apply; the "as" cast yields null for a
		// non-GanttModel result, which RecoverAutoSave treats as abandoning recovery.
		if (jsonSerializerSettings != null)
		{
			return JsonConvert.DeserializeObject(decryptStr, _host.GanttModelClassType,
				jsonSerializerSettings) as GanttModel;
		}
		else
		{
			return JsonConvert.DeserializeObject(decryptStr, _host.GanttModelClassType) as GanttModel;
		}
	}
}
