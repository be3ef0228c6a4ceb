/*
 * Reloads the Gantt chart's data and applies system configuration to the form. SearchGantt asks
 * the user what to do with unsaved changes, then picks or refreshes the active scenario and clears
 * the form. It loads data on a worker thread while a progress form shows progress, then refreshes
 * the ribbon and the chart. SettingGantt applies configuration to layout ratios, panel visibility
 * and the order and unassigned sub-charts, and reconfigures the database and API connection. It
 * then either logs out or resets the form to an empty scenario.
 */
using DevExpress.XtraEditors;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;

namespace SyncPlanLite;

public partial class SmartGanttForm : XtraUserControl
{
    /// <summary>
    /// Callback shape that, given the current view position, tries to produce a target position and
    /// returns whether one was produced.
    /// </summary>
    protected delegate bool TryTakeViewPosition(GanttViewPosition current, out GanttViewPosition target);

    /// <summary>
    /// Returns true only when data was loaded and the chart updated; isSelectPlan forces the plan
    /// selection even when a model is already loaded.
    /// </summary>
    public async Task<bool> SearchGantt(bool isSelectPlan = false)
    {
        mainGantt.WaitCursorEnabled = true;
        _log.Debug("SearchGantt ");

        // Unsaved edits: Yes saves before reloading, No discards them and continues, Cancel aborts
        // the reload.
        if (Model.Dirty)
        {
            var answer = TextExtender.ShowMessageBox("SaveQuestion", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, false, null);
            if (answer == DialogResult.Yes)
            {
                // If the pending activity property edit cannot be committed, nothing is saved and
                // the reload is abandoned with the ribbon back in search state.
                if (!CommitActivityPropertyBeforeSave())
                {
                    UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? default, ControlUseType.Search);
                    return false;
                }
                ExecuteCommand(new SaveCommand(this));
            }
            else if (answer == DialogResult.Cancel)
            {
                UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? default, ControlUseType.Search);
                return false;
            }
        }

        // With nothing loaded a plan must be chosen; otherwise the current scenario is applied
        // again so its data is reread.
        if (isSelectPlan || !Model.Loaded())
        {
            if (!SelectPlanInfo())
            {
                UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? default, ControlUseType.Search);
                return false;
            }
        }
        else
        {
            Model.UpdateActiveScenario(Model.ActiveScenario);
        }

        ClearFilters();
        _log.Debug("SearchGantt SelectScenario: {0} (Segment: {1})", Model.ActiveScenario.GetLabel(), Model.ActiveScenario.Segment);

        // Filters and existing data are cleared before loading so stale rows are not shown beside
        // the new data.
        ClearAllData(false);
        SetStatusMsg("Loading");

        var progressForm = new LoadingProgressForm(TextExtender);
        try
        {
            progressForm.Show(this);

            // The Progress instance is created on the UI thread, so ShowProgress callbacks raised
            // by LoadGanttData inside Task.Run are posted back to that thread.
            var progress = new Progress<LoadingProgress>(ShowProgress);

            var result = await Task.Run(() => Model.LoadGanttData(progress));
            SetStatusMsg(string.Empty);

            // A failed load returns before the ribbon and chart are refreshed; the finally block
            // still closes the progress form.
            if (!result)
            {
                return false;
            }

            // Non-empty load specifics are reported only as a warning; the load still counts as
            // successful.
            var loadSpecifics = Model.GetLoadSpecifics();
            if (!string.IsNullOrWhiteSpace(loadSpecifics))
            {
                PopupWarningNotification("FailLoadData", loadSpecifics);
            }

            // On success the ribbon follows the scenario's access rather than the role permission
            // used on the abort paths.
            UpdateRibbon(Model.GetScenarioAccess(), ControlUseType.Search);

            UpdateGantt();

            return true;
        }
        finally
        {
            // Runs on success, failure and exception alike, so the progress form never stays open.
            progressForm.Close();
            progressForm.Dispose();
        }
    }

    /// <summary>
    /// Returns false only when the configuration is invalid; otherwise it applies everything and
    /// returns true.
    /// </summary>
    public async Task<bool> SettingGantt()
    {
        SystemConfig.SetDecrypt();
        if (!SystemConfig.IsValid())
        {
            _log.Error("시스템 설정 정보가 올바르지 않습니다.");
            return false;
        }

        Model.SetUnassignedResourceName(SystemConfig.UnassignedResourceName);
        _activityDataGridHeightRatio = SystemConfig.ActivityDataGrid.HeightRatio;
        _hybridViewHeightRatio = SystemConfig.HybridView.HeightRatio;
        orderGanttPanel.Visible = SystemConfig.OrderGanttVisible;
        unassignedPanel.Visible = SystemConfig.UnassignedGanttVisible;

        InitializeForm();
        mainGantt.UpdateSystemConfiguration(SystemConfig);

        // A sub-chart is created only when it becomes visible and none exists yet; later calls
        // just push the new configuration, and hiding drops the reference.
        if (SystemConfig.OrderGanttVisible)
        {
            if (OrderGantt == null)
            {
                NewOrderGantt();
                OrderGantt?.SetTextExtender(TextExtender);
                OrderGantt?.Initialize(SystemConfig);
            }
            else
            {
                OrderGantt?.UpdateSystemConfiguration(SystemConfig);
            }
        }
        else
        {
            OrderGantt = null;
        }

        if (SystemConfig.UnassignedGanttVisible)
        {
            if (UnassignedGantt == null)
            {
                NewUnassignedGantt(false);
                UnassignedGantt?.SetTextExtender(TextExtender);
                UnassignedGantt?.Initialize(SystemConfig);
                unassignedPanel.Controls.Add(UnassignedGantt);
            }
            else
            {
                UnassignedGantt?.UpdateSystemConfiguration(SystemConfig);
            }
        }
        else
        {
            UnassignedGantt = null;
        }

        // Awaited before the certificate and API proxy settings are applied.
        await ModifyDbConfig(false);
        InternalServerTrust.UsePrivateCertificate = SystemConfig.Web.UseCertificate;
        if (SystemConfig.Web.IsConnected)
        {
            Model.SetApiProxy(SystemConfig.Web.Url, SystemConfig.Apis, SystemConfig.Web.UseApi);
        }
        else
        {
            Model.ClearApiProxy();
        }

        // A logged-in user is logged out; otherwise the form is reset to an empty scenario.
        if (Model.LoggedIn())
        {
            Logout();
        }
        else
        {
            ClearAllData(false);
            _log.Info("Clear : SetActiveScenario");
            Model.SetActiveScenario(new Scenario());
            SetModifyMode(false);
            // LoggedIn is false in this branch, so the cast always yields ControlUseType value 0.
            UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? default, (ControlUseType)(Model.LoggedIn() ? 1 : 0));
            if (ConnectHybridView())
            {
                ClearHybridView();
            }

            ChartModule.CloseDetailViews();
            DeleteAutoSave();
        }

        return true;
    }
}
