/*
 * Schedule actions for the main form, with all state reached through IScheduleHost. It derives the
 * schedule's time range from the loaded activities, falling back to the active scenario's span. It
 * starts a named batch job only after the latest history shows it is not running, and recalculates
 * times from the first selected gantt activity. It also opens or reuses the schedule form, and
 * runs a reschedule behind an overlay, reloading the plan with a SearchCommand once it succeeds.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraSplashScreen;
using NLog;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;

namespace SyncPlanLite.modules.schedule;

/// <summary>
/// SmartGanttForm의 Schedule 관련 로직
/// </summary>
internal sealed class ScheduleModule
{
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    private readonly IScheduleHost _host;
    
    public ScheduleModule(IScheduleHost host)
    {
        _host = host;
    }
    
    #region Public Methods
    
    /// <summary>
    /// SetScheduleTime
    /// </summary>
    public void SetScheduleTime()
    {
        if (_host.Model.Activities.Count > 0)
        {
            // Spans the earliest PrepareStartTime to the latest TeardownEndTime, e.g. activities
            // 08:00-10:00 and 09:00-12:00 give 08:00-12:00.
            _host.ScheduleStartEnd = new PersistableDateRange(
                _host.Model.Activities.Min(a => a.PrepareStartTime),
                _host.Model.Activities.Max(a => a.TeardownEndTime));
            
            // ReadOnly 제외
            var activities = _host.Model.GetActivities(a => !a.ReadOnly);
            if (activities.Any())
            {
                _host.ScheduleStartEndExceptReadOnly = new PersistableDateRange(
                    activities.Min(a => a.PrepareStartTime),
                    activities.Max(a => a.TeardownEndTime));
            }
            else
            {
                // When every activity is read-only, the read-only-free range is the full range.
                _host.ScheduleStartEndExceptReadOnly = _host.ScheduleStartEnd;
            }
        }
        else
        {
            // With no activities, both ranges are the active scenario's start and end.
            _host.ScheduleStartEnd = new PersistableDateRange(
                _host.Model.ActiveScenario.StartTime, _host.Model.ActiveScenario.EndTime);
            _host.ScheduleStartEndExceptReadOnly = new PersistableDateRange(
                _host.Model.ActiveScenario.StartTime, _host.Model.ActiveScenario.EndTime);
        }
    }

    /// <summary>
    /// RunBatchJob
    /// </summary>
    public void RunBatchJob(string batchJobName)
    {
        // A failed history lookup counts as not running, so the request still goes out.
        if (_host.IsBatchJobRunning(batchJobName))
        {
            _log.Info("예약작업이 이미 실행중이라 실행을 요청하지 않았습니다 : {0}", batchJobName);
            _host.TextExtender.ShowMessageBox(
                "BatchRunAlreadyRunning", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        
        var args = _host.Model.RunBatchJob(batchJobName);
        if (args.IsSuccess)
        {
            _log.Info("예약작업 실행을 요청했습니다. : {0}", batchJobName);
            _host.TextExtender.ShowMessageBox(
                "BatchRunRequested", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            _log.Error("예약작업 실행 요청 실패 : {0}", batchJobName);
            _host.TextExtender.ShowErrorMessageBox(args.ErrorCode ?? "Error", args.DetailErrorMessage ?? "", "Error");
        }
    }

    /// <summary>
    /// IsBatchJobRunning
    /// </summary>
    public bool IsBatchJobRunning(string batchJobName)
    {
        var requestArgs = _host.Model.LoadLatestBatchHistory(batchJobName);
        if (!requestArgs.IsSuccess)
        {
            _log.Error("예약작업 실행 이력 조회 실패 : {0}", batchJobName);
            return false;
        }

        // The first list entry is taken as the latest; a null, empty or differently typed result
        // means not running.
        var latestHistory = (requestArgs.ResultObject as
            System.Collections.Generic.List<BatchHistory>)?.FirstOrDefault();
        return latestHistory?.IsInProgress == true;
    }

    /// <summary>
    /// Recalculate
    /// </summary>
    public void Recalculate()
    {
        var selectedActivity = _host.GetSyncGanttFirstSelectedActivity();
        if (selectedActivity == null)
        {
            _host.TextExtender.ShowMessageBox("NoActivitySelect", "Warning",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        
        // Modify mode is set before AdjustTimes moves times starting from the selected activity;
        // nodes are redrawn afterwards.
        _host.SetModifyMode(true);
        _host.Model.AdjustTimes(selectedActivity, false, true);
        _host.RefreshNodes(true, true);
    }

    /// <summary>
    /// Schedule 버튼 클릭 핸들러
    /// </summary>
    public void ScheduleBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        if (!_host.Model.Loaded())
        {
            _host.TextExtender.ShowMessageBox("선택한 시나리오가 없습니다.", "Warning",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        
        // An already open ScheduleForm is brought to front instead of opening a second one.
        foreach (Form form in Application.OpenForms)
        {
            if (form.GetType() != typeof(ScheduleForm)) continue;
            form.Activate();
            form.BringToFront();
            return;
        }
        
        _host.NewScheduleForm(true).Show();
    }

    /// <summary>
    /// Reschedule 버튼 클릭 핸들러
    /// </summary>
    public void RescheduleBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // The form is disabled and an overlay shown; the handle is kept on the host so the
        // completion handler can close it.
        _host.Form.Enabled = false;
        _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);
        _host.SetStatusMsg("Rescheduling");
        
        var scheduleForm = _host.NewScheduleForm(false);
        // Completion always re-enables the form and closes the overlay; only a true Result shows
        // the notice and reloads with a SearchCommand.
        scheduleForm.EngineWorkerRunWorkerCompleted += (completedSender, completeArgs) =>
        {
            _host.Form.Enabled = true;
            SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
            
            if (!scheduleForm.Result)
                return;

            _host.PopupInformationNotification("RescheduleComplete");
            _host.ExecuteCommand(new SearchCommand(_host.Form, false));
        };
        
        // When Reschedule returns true, cleanup is left to the completion handler; when it returns
        // false, it is done here at once.
        if (scheduleForm.Reschedule()) return;
        
        _host.Form.Enabled = true;
        SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
    }
    
    #endregion
}
