/*
 * Keeps the activity grid's DataTable in step with the model's activities and shows or hides the
 * grid's dock panel. It also sets ribbon controls by login state and permission, and runs log-in,
 * auto-login, the licence check and log-out. Both log-in paths, TryAutoLogin and the dialog, go
 * through ApplyLoginSuccess, which checks the licence, stores the user and then calls
 * UpdateRibbon; UpdateRibbon in turn drives SetEnabledControl, InitScenarioButtons and edit mode.
 * Logout undoes this by clearing data and calling UpdateRibbon with no permission. The grid
 * methods share activityDataGrid's DataTable, whose rows are found by activity Id, and they do
 * nothing while the grid is hidden. The remaining methods copy precedence chains into OrderGantt,
 * draw its date lines, and edit a resource's break calendar through a cloned resource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraSplashScreen;
using DevExpress.Data.Filtering;
using NETRONIC.XGantt;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using SyncPlanLite.command;
using SyncPlanLite.dto;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;

using License = SyncPlanLite.entity.License;

namespace SyncPlanLite;

public partial class SmartGanttForm : XtraUserControl
{
    /// <summary>
    /// Refreshes rows from the model's activities, leaving out replication ones. With updatedOnly
    /// set, only activities flagged Updated, Added or Removed are passed on, and each goes through
    /// RefreshGrid(Activity), which adds, removes or rewrites its row. Any exception is logged and
    /// shown in an error box rather than thrown to the caller.
    /// </summary>
    public virtual void RefreshGrid(bool updatedOnly = true)
    {
        try
        {
            if (!activityDataGrid.Visible)
            {
                return;
            }

            var activities = Model.GetActivitiesExceptReplication().ToList();
            if (updatedOnly)
            {
                // Example: of activities A (Updated), B (no flags) and C (Removed), only A and C
                // are refreshed, and C's row is then deleted.
                activities = activities.Where(a => a.Updated || a.Added || a.Removed).ToList();
            }

            for (var i = 0; i < activities.Count; i++)
            {
                var activity = activities[i];
                RefreshGrid(activity);
            }
        }
        catch (Exception ex)
        {
            _log.Error($"RefreshGrid Exception {ex}");
            TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message);
        }
    }

    /// <summary>
    /// Deletes the row whose primary key equals activity.Id. Rows.Find needs the DataTable to have
    /// a primary key. A null activity or a row that isn't found does nothing.
    /// </summary>
    public virtual void RemoveGridRow(Activity? activity)
    {
        if (!activityDataGrid.Visible)
        {
            return;
        }

        if (activity == null)
        {
            return;
        }

        var dataTable = (DataTable)activityDataGrid.DataSource;
        var row = dataTable.Rows.Find(activity.Id);
        if (row != null)
        {
            dataTable.Rows.Remove(row);
        }
    }

    /// <summary>
    /// Decides for one activity whether its row is added, dropped or rewritten, matching on
    /// activity.Id.
    /// </summary>
    public virtual void RefreshGrid(Activity? activity)
    {
        if (!activityDataGrid.Visible)
        {
            return;
        }

        if (activity == null)
        {
            return;
        }

        var dataTable = (DataTable)activityDataGrid.DataSource;
        var row = dataTable.Rows.Find(activity.Id);
        // The cases are checked in order. With no row, an activity that is Added, or is neither
        // Removed nor TaskRemoved, gets a new row holding only its Id. Any other activity with no
        // row is a removed one that was never shown, so nothing happens. An existing row of a
        // Removed or TaskRemoved activity is deleted. An existing row of a live activity falls
        // through to be rewritten. Example: an activity that is TaskRemoved and not Added, with no
        // row, hits the second case and returns.
        switch (row)
        {
            case null when activity.Added || !activity.Removed && !activity.TaskRemoved:
                row = dataTable.Rows.Add(activity.Id);
                break;
            case null:
                return;
            case not null when activity.Removed || activity.TaskRemoved:
                dataTable.Rows.Remove(row);
                return;
        }

        try
        {
            // Errors while filling the columns are logged only, with no message box, unlike the
            // list overload.
            SetGridRowByActivity(activity, row);
        }
        catch (Exception e)
        {
            _log.Error($"RefreshGrid Error {e}");
        }
    }

    /// <summary>
    /// Fills each configured grid column of the row from GetCodeValue, looking up the resource by
    /// the activity's ResourceCode. The Id column is skipped because it is the key written when the
    /// row was added. A value whose text is "ContinueCode" leaves that column as it was.
    /// </summary>
    protected virtual void SetGridRowByActivity(Activity activity, DataRow row)
    {
        var resource = Model.GetResource(activity.ResourceCode);

        foreach (var activityDataGridColumn in ActivityDataGridColumns)
        {
            if (activityDataGridColumn.Code == "Id")
            {
                continue;
            }

            var value = GetCodeValue(activityDataGridColumn.Code, activity, resource);
            if (value?.ToString() == "ContinueCode")
            {
                continue;
            }

            // The position comes from the column list and is used to index row.Table.Columns, so
            // the DataTable's column order has to match ActivityDataGridColumns.
            var columnIndex = BaseColumn.FindIndex(ActivityDataGridColumns, activityDataGridColumn.Code);
            SetFieldValue(row, columnIndex, value);
        }
    }

    /// <summary>
    /// For DateTime columns the value's text is parsed, so a DateTime or a parsable string is
    /// stored as a DateTime. Null or empty text stores DBNull, and any other text leaves the field
    /// unchanged. Example: "abc" written into a date column keeps the old value, while DBNull from
    /// GetCodeValue has empty text and so clears the cell. Other column types get the value as it
    /// is.
    /// </summary>
    protected static void SetFieldValue(DataRow row, int columnIndex, object? value)
    {
        if (row.Table.Columns[columnIndex].DataType == typeof(DateTime))
        {
            if (DateTime.TryParse(value?.ToString(), out var parsed))
            {
                row.SetField(columnIndex, parsed);
            }
            else if (string.IsNullOrEmpty(value?.ToString()))
            {
                row.SetField(columnIndex, DBNull.Value);
            }
        }
        else
        {
            row.SetField(columnIndex, value);
        }
    }

    /// <summary>
    /// Maps a grid column code to a cell value. The four resource codes read the resource. Any
    /// other unlisted code reads the activity's property of the same name through GetPropValue, and
    /// a null result or a null activity gives an empty string.
    /// </summary>
    public virtual object? GetCodeValue(string? code, Activity? activity, Resource? resource)
    {
        switch (code)
        {
            case "IsFixed":
                // A null activity counts as not fixed.
                return activity != null && activity.GetIsFixed();

            case "FixStartTime":
                // The fixed start is used only when ApplyFixStartTime is set, with the plain start
                // time standing in if no fixed start is stored. Otherwise DBNull is returned so
                // the date cell is cleared.
                if (activity is { ApplyFixStartTime: true })
                {
                    return activity.FixStartTime ?? activity.StartTime;
                }

                return DBNull.Value;

            // These four codes come from the resource, not the activity, and an empty string is
            // returned when there is no resource.
            case "DivisionCode" or "DivisionName" or "ResourceCode" or "ResourceName":
                return resource != null ? resource.GetPropValue(code) ?? string.Empty : string.Empty;

            case "StartDate":
                // No activity, or no start date, gives DBNull, which SetFieldValue turns into an
                // empty date cell.
                var startTime = activity?.GetStartDate();
                if (activity != null && startTime != null)
                {
                    return startTime;
                }

                return DBNull.Value;

            default:
                {
                    return activity != null ? activity.GetPropValue(code!) ?? string.Empty : string.Empty;
                }
        }
    }

    /// <summary>
    /// Shows the grid dock panel by reloading the saved dock layout. The visibility of the other
    /// four panels is captured before LoadDockLayout and put back after it, so only the grid
    /// panel's state changes.
    /// </summary>
    public virtual void ShowGridPanel()
    {
        // SaveDockLayoutFlag is cleared while the panels move and set again once they are in
        // place. The Begin and End calls are paired through try/finally, so they still match if
        // the layout load throws.
        SaveDockLayoutFlag = false;
        UpdateDockLayoutBegin();
        try
        {
            var property = propertyDockPanel.Visibility;
            var subGrid = subGridDockPanel.Visibility;
            var hybrid = hybridDockPanel.Visibility;
            var resourceProperty = resourcePropertyDockPanel.Visibility;
            LoadDockLayout();
            gridDockPanel.Visibility = DockVisibility.Visible;
            propertyDockPanel.Visibility = property;
            subGridDockPanel.Visibility = subGrid;
            hybridDockPanel.Visibility = hybrid;
            resourcePropertyDockPanel.Visibility = resourceProperty;
        }
        finally
        {
            UpdateDockLayoutEnd();
        }

        // ForceInitialize is posted to run after the current message, not inline.
        BeginInvoke(() =>
        {
            dockManager1.ForceInitialize();
        });
        SaveDockLayoutFlag = true;
        gridPanel.Show();
        // Once the panel is up, the grid is searched again and its edit state is re-applied from
        // _isEditable.
        SearchGrid();
        SetGridEditable(_isEditable);
    }

    /// <summary>
    /// Hides the grid panel using the same flag handling and Begin/End bracketing as ShowGridPanel.
    /// It then clears the grid's data, marks ActivityGrid as not visible and blanks the status
    /// message.
    /// </summary>
    public virtual void HideGridPanel()
    {
        SaveDockLayoutFlag = false;
        UpdateDockLayoutBegin();
        try
        {
            // The layout is saved before the panel is hidden, so the stored layout still holds the
            // grid panel as it was shown.
            SaveDockLayout();
            gridDockPanel.Visibility = DockVisibility.Hidden;
        }
        finally
        {
            UpdateDockLayoutEnd();
        }

        BeginInvoke(() =>
        {
            dockManager1.ForceInitialize();
        });
        SaveDockLayoutFlag = true;

        activityDataGrid.DataSource.Clear();
        gridPanel.Hide();
        ActivityGrid.IsVisible = false;
        SetStatusMsg(string.Empty);
    }

    public virtual void SetEnableHistogram(string histogramName, bool enable)
    {
        if (enable)
        {
            mainGantt.GetHistogramByName(histogramName).Visible = !enable;
        }

        mainGantt.ShowHistogramByName(histogramName, enable);
    }

    /// <summary>
    /// Group and button visibility also depend on the system ribbon settings, while the enabled
    /// state follows the visible argument alone.
    /// </summary>
    public virtual void SetVisibleCurveFilter(bool visible)
    {
        curveSearchGroup.Visible = visible && SystemConfig.Ribbon.CurveSearchGroupVisible;
        calcInvBtn.Visible = visible && SystemConfig.Ribbon.CalcInvBtnVisible;
        curveLabel.Enabled = visible;
        curveText.Enabled = visible;
        curveSearchBtn.Enabled = visible;
        curveRemoveBtn.Enabled = visible;
        calcInvBtn.Enabled = visible;
    }

    public virtual void SetVisibleHumanResourceFilter(bool visible)
    {
        humanResourceGroup.Visible = visible;
        humanResourceGroup.Enabled = visible;
    }

    /// <summary>
    /// The move-work search is always reset, but the curve and human-resource text boxes are
    /// cleared only while the chart ribbon page is visible.
    /// </summary>
    public virtual void ClearFilters()
    {
        ClearMoveWork();
        activityFilterBtn.Checked = false;
        if (chartRibbonPage.Visible)
        {
            curveText.EditValue = string.Empty;
            humanResourceTextBox.EditValue = string.Empty;
        }
    }

    /// <summary>
    /// A new SearchWork replaces the old search state along with clearing the text.
    /// </summary>
    public virtual void ClearMoveWork()
    {
        moveWorkTextBox.EditValue = string.Empty;
        SearchWorkObj = new SearchWork();
    }

    /// <summary>
    /// Rebuilds the ribbon for a permission and the context of the call. Log-in passes
    /// ControlUseType.Login, while log-out and a refused licence pass Permission.None with
    /// ControlUseType.None, so the no-permission popup appears only on an actual log-in.
    /// </summary>
    public virtual void UpdateRibbon(Permission permission, ControlUseType controlUseType)
    {
        if (permission == Permission.None && controlUseType == ControlUseType.Login)
        {
            PopupInformationNotification("NoSmartGanttPermission");
        }

        SetRibbonMinimizeButton();
        SetRibbonLayoutButton();
        SetEnabledControl(permission, controlUseType);
        UpdateLoginText();
        InitScenarioButtons(controlUseType);
        // Only a search sets the move date picker.
        if (controlUseType == ControlUseType.Search)
        {
            SetMoveDatePickerDate();
        }

        // Edit mode is left alone in monitoring mode. Otherwise it is turned on by Execute
        // permission or by an admin user; a missing user counts as not admin.
        if (!MonitoringMode)
        {
            if (permission == Permission.Execute)
            {
                SetEditMode(true);
            }
            else
            {
                SetEditMode(Model.LoginUser?.IsAdmin ?? false);
            }
        }

        // User config is applied after the enable pass above.
        AccessModule.SetControlByUserConfig();
        UpdateWebPageLink();
    }

    protected void SetRibbonMinimizeButton()
    {
        if (UserConfig.Ribbon.Minimized)
        {
            ribbonAutoHideBarCheckItem.Checked = true;
        }
        else
        {
            ribbonShowBarCheckItem.Checked = true;
        }
    }

    protected void SetRibbonLayoutButton()
    {
        if (UserConfig.Ribbon.CommandLayout == RibbonConfiguration.RibbonLayout.Classic)
        {
            ribbonClassicBarCheckItem.Checked = true;
        }
        else
        {
            ribbonSimplifiedBarCheckItem.Checked = true;
        }
    }

    /// <summary>
    /// Shows the user's name when logged in, otherwise the localized "LoginUser" text.
    /// </summary>
    public virtual void UpdateLoginText()
    {
        loginIdLabel.Caption = Model.LoggedIn() ? Model.LoginUser?.Name : TextExtender.GetString("LoginUser");
    }

    /// <summary>
    /// Sets each ribbon item's enabled state. The login and logout buttons swap visibility. The two
    /// API buttons are set only when connected and are skipped in the loop, along with undo, redo,
    /// login and logout. Permission-aware items get their SetEnable called, and plain items are
    /// enabled only when a user is logged in and data is loaded.
    /// </summary>
    public virtual void SetEnabledControl(Permission permission, ControlUseType controlUseType)
    {
        var loggedIn = Model.LoggedIn();
        var loaded = Model.Loaded();
        loginBtn.Visible = !loggedIn;
        logoutBtn.Visible = loggedIn;
        highlightToggleSwitchItem.Visible = SystemConfig.Ribbon.HighlightBarButtonGroupVisible;
        if (Model.IsApiConnected())
        {
            dataAccessRightBtn.SetEnable(permission, controlUseType);
            accessUserListBtn.SetEnable(permission, controlUseType);
        }

        foreach (var item in ribbon.Items)
        {
            if (IsPermissionExclusionButton(item))
            {
                continue;
            }

            if (IsWithPermission(item))
            {
                // The four item types in IsWithPermission are handled alike by calling their
                // public SetEnable method by name through reflection.
                item.InvokeMethod("SetEnable", BindingFlags.Instance | BindingFlags.Public, permission, controlUseType);
            }
            else
            {
                ((BarItem)item).Enabled = loggedIn && loaded;
            }
        }
    }

    /// <summary>
    /// Both captions show the active scenario's label once data is loaded, otherwise a prompt text
    /// or nothing. The confirm and publish buttons are set only when logged in and connected to the
    /// API, so otherwise they keep their previous state.
    /// </summary>
    public void InitScenarioButtons(ControlUseType controlUseType)
    {
        selectScenarioBtn.Caption = Model.Loaded() ? Model.ActiveScenario.GetLabel() : TextExtender.GetString("SelectScenario");
        headerScenarioNameStaticItem.Caption = Model.Loaded() ? Model.ActiveScenario.GetLabel() : string.Empty;

        if (!Model.LoggedIn())
        {
            return;
        }

        if (!Model.IsApiConnected())
        {
            return;
        }

        scenarioConfirmBtn.SetEnable(GetRolePermissionScenarioConfirm(), controlUseType);
        // A missing user gives Permission.None.
        scenarioPublishBtn.SetEnable(Model.LoginUser?.RolePermission.ScenarioPublished ?? Permission.None, controlUseType);
    }

    /// <summary>
    /// An IgnoreTaskRelation value of "System" defers to the system setting. Any other value is
    /// compared with the text "True" exactly, so "true" or "False" leaves the switch off.
    /// </summary>
    public virtual void SetControlByUserConfig()
    {
        monitoringModeBtn.Checked = UserConfig.MonitoringMode;

        if (UserConfig.IgnoreTaskRelation == "System")
        {
            ignoreTaskRelationToggleSwitchItem.Checked = SystemConfig.IgnoreTaskRelation;
        }
        else
        {
            ignoreTaskRelationToggleSwitchItem.Checked = UserConfig.IgnoreTaskRelation == "True";
        }
    }

    /// <summary>
    /// Confirm permission comes from the user's role but drops to None when the scenario status
    /// query succeeds and its plan is missing or reports no plan. With an empty active scenario, or
    /// a failed query, the role's permission stands unchanged.
    /// </summary>
    protected Permission GetRolePermissionScenarioConfirm()
    {
        var permission = Model.LoginUser?.RolePermission.ScenarioConfirm ?? Permission.None;
        if (Model.ActiveScenario.IsEmpty())
        {
            return permission;
        }

        var result = Model.GetScenarioStatus();
        if (result is { IsSuccess: true })
        {
            if (((ProductionPlan?)result.ResultObject)?.IsPlanExist() != true)
            {
                return Permission.None;
            }
        }

        return permission;
    }

    /// <summary>
    /// Exactly these four item types are driven through SetEnable in SetEnabledControl.
    /// </summary>
    protected static bool IsWithPermission(object? item)
    {
        return item is PermissionBarButtonItem or PermissionBarCheckItem or PermissionBarEditItem or PermissionBarStaticItem;
    }

    /// <summary>
    /// These items are handled outside the permission loop: undo and redo, login and logout, and
    /// the two API buttons that SetEnabledControl sets beforehand.
    /// </summary>
    protected bool IsPermissionExclusionButton(object? item)
    {
        return item == redoBtn
            || item == undoBtn
            || item == loginBtn
            || item == logoutBtn
            || item == dataAccessRightBtn
            || item == accessUserListBtn;
    }

    /// <summary>
    /// A valid database setting is required before anything else. The dialog is shown only when
    /// TryAutoLogin returns false.
    /// </summary>
    public virtual void Login()
    {
        if (!SystemConfig.DB.IsValid())
        {
            TextExtender.ShowErrorMessageBox("SetLoginAfterDbSetting", "");
            return;
        }

        // Auto-login skips the dialog. The scenario form then opens under the same setting as
        // after a manual login.
        // A plan the log-in recovered stays as recovered, unsaved: no search loads over it.
        if (TryAutoLogin())
        {
            if (SystemConfig.ScenarioForm.ShowScenarioFormAfterLogin && !Model.Dirty)
            {
                Search(false);
            }
            return;
        }

        DialogResult result;
        // The using block disposes the dialog, so LoginUser, Locale and IsSaveLoginId are read
        // inside it.
        using (var loginForm = new LoginForm(TextExtender, Model, UserConfig, SystemConfig, CredentialStore))
        {
            result = loginForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                // OK with no user is treated as a failed login.
                if (loginForm.LoginUser == null)
                {
                    TextExtender.ShowErrorMessageBox("LoginFailed", "");
                    return;
                }

                if (!ApplyLoginSuccess(loginForm.LoginUser, loginForm.Locale, loginForm.IsSaveLoginId))
                {
                    return;
                }
            }
        }

        // Reaching here with OK means ApplyLoginSuccess returned true, because every failure
        // returns earlier; Cancel skips the search.
        if (result == DialogResult.OK && SystemConfig.ScenarioForm.ShowScenarioFormAfterLogin && !Model.Dirty)
        {
            Search(false);
        }
    }

    /// <summary>
    /// Completes a login for a user from either path. It shows an overlay, checks the licence when
    /// connected to the API, stores the user and, if asked, the login id, then sets the locale,
    /// ribbon and property panels and restores any auto-save. It returns false only when the
    /// licence is refused.
    /// </summary>
    protected virtual bool ApplyLoginSuccess(User loginUser, string locale, bool saveLoginId)
    {
        SplashScreenHandler = SplashScreenManager.ShowOverlayForm(this);
        if (Model.IsApiConnected() && !ConfirmLicense(loginUser))
        {
            SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
            // A refused licence ends the API session the log-in opened; the ribbon is as at log-out.
            Model.Logout();
            UpdateRibbon(Permission.None, ControlUseType.None);
            TextExtender.ShowErrorMessageBox("LicenseFail", "");
            return false;
        }

        // Only a changed id is stored.
        if (saveLoginId && !UserConfig.LoginId.Equals(loginUser.LoginId))
        {
            UserConfig.LoginId = loginUser.LoginId;
        }

        Model.SetLoginUser(loginUser);
        // The crash log's session user follows the login id, or empty text when there is none;
        // Logout sets it back to empty.
        LogPending.UpdateSessionUser(_crashReport.GetLogPath(), Model.LoginUser?.LoginId ?? "");
        // Hybrid view permission is set only when the hybrid view connects.
        if (ConnectHybridView())
        {
            SetHybridViewPermission();
        }

        UpdateLocale(locale);
        // The ribbon is rebuilt with the role's SmartGantt permission in the Login context, which
        // shows the no-permission popup when that permission is None.
        UpdateRibbon(Model.LoginUser?.RolePermission.SmartGantt ?? Permission.None, ControlUseType.Login);
        InitActivityProperty();
        InitResourceProperty();
        // The auto-save is recovered after the ribbon and property panels are set up.
        RecoverAutoSave();
        SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
        return true;
    }

    /// <summary>
    /// Returns true only when auto-login is on, saved credentials within the retention days load,
    /// the model login yields a User, and ApplyLoginSuccess accepts it. An exception from the model
    /// login is logged and falls back to the dialog. A failed result first goes through
    /// HandleAutoLoginFailure.
    /// </summary>
    protected virtual bool TryAutoLogin()
    {
        if (!SystemConfig.Login.AutoLoginEnabled)
        {
            return false;
        }

        var saved = CredentialStore.Load(SystemConfig.Login.AutoLoginRetentionDays);
        if (saved == null)
        {
            return false;
        }

        RequestArgs result;
        try
        {
            result = Model.Login(saved.LoginId, saved.Password);
        }
        catch (Exception ex)
        {
            _log.Error(ex, "자동 로그인 실패");
            return false;
        }

        if (result.IsSuccess && result.ResultObject is User user)
        {
            // The locale falls back to "detect" when the user config has none, and the id is saved
            // as if the save box were ticked.
            return ApplyLoginSuccess(user, UserConfig.Locale ?? "detect", saveLoginId: true);
        }

        HandleAutoLoginFailure(result.ErrorCode);
        return false;
    }

    /// <summary>
    /// A connection failure keeps the saved credentials for the next attempt. Any other failure
    /// class clears them and tells the user the saved login has expired.
    /// </summary>
    private void HandleAutoLoginFailure(string errorCode)
    {
        _log.Warn($"자동 로그인 실패 : {errorCode}");
        if (AutoLoginPolicy.Classify(errorCode) == AutoLoginFailure.ConnectionFailed)
        {
            return;
        }

        CredentialStore.Clear();
        TextExtender.ShowErrorMessageBox("SavedLoginExpired", "");
    }

    /// <summary>
    /// Shows each check item in the hybrid page only if its Name is in the model's view set, and
    /// hides a group left with no visible check item. Example: a group with two check items, only
    /// one of whose names is in the set, stays visible with that one item. Other link kinds keep
    /// their visibility and do not count toward keeping a group visible.
    /// </summary>
    public void SetHybridViewPermission()
    {
        var viewNames = Model.GetViewHashSet();
        foreach (RibbonPageGroup group in HybridRibbonPage.Groups)
        {
            foreach (BarItemLink? link in group.ItemLinks)
            {
                if (link is BarCheckItemLink checkItemLink)
                {
                    checkItemLink.Item.Visibility = viewNames.Contains(checkItemLink.Item.Name) ? BarItemVisibility.Always : BarItemVisibility.Never;
                }
            }

            var visibleCheckCount = group.ItemLinks.Count(a => a.Item is BarCheckItem { Visibility: BarItemVisibility.Always });
            group.Visible = visibleCheckCount > 0;
        }

        // The hybrid ribbon group itself is always shown after the pass.
        hybridRibbonPageGroup.Visible = true;
    }

    /// <summary>
    /// Accepts the user's licence only when the query succeeds, the result is not null and not
    /// equal to a new default License, and the licence does not bar login. It then stores the
    /// licence in ApsLicense and gives the expiry notices. Each refusal is logged, and a licence
    /// that bars login also shows its own message.
    /// </summary>
    protected virtual bool ConfirmLicense(User user)
    {
        var result = Model.GetLicense(user);
        if (!result.IsSuccess)
        {
            _log.Error($"GetLicense Error {result.DetailErrorMessage}");
            return false;
        }

        var license = (License)result.ResultObject;
        if (license == null || license.Equals(new License()))
        {
            _log.Error("License file is abnormal");
            return false;
        }

        if (license.IsLoginNotPossible())
        {
            var text = license.GetNotificationMessage(TextExtender);
            TextExtender.ShowErrorMessageBox(text, "");
            _log.Error("License Invalid");
            return false;
        }

        ApsLicense = license;
        NoticeLicense();
        return true;
    }

    /// <summary>
    /// Raises LicenseLoad when expiry should be displayed and, as a separate check, shows a message
    /// box when expiry should be notified, so both can happen.
    /// </summary>
    protected virtual void NoticeLicense()
    {
        if (ApsLicense == null)
        {
            return;
        }

        if (ApsLicense.IsDisplayExpiration())
        {
            LicenseLoad?.Invoke(this, EventArgs.Empty);
        }

        if (ApsLicense.IsNotifyExpiration())
        {
            var message = ApsLicense.GetNotificationMessage(TextExtender);
            TextExtender.ShowMessageBox(message, "Information");
        }
    }

    /// <summary>
    /// Does nothing when no one is logged in. Otherwise it ends the model session first, then
    /// clears data, modify mode and ribbon, clears the hybrid view when connected, closes the
    /// detail views and deletes the auto-save.
    /// </summary>
    public virtual void Logout()
    {
        if (!Model.LoggedIn())
        {
            return;
        }

        Model.Logout();
        LogPending.UpdateSessionUser(_crashReport.GetLogPath(), "");
        ClearAllData(true);
        SetModifyMode(false);
        UpdateRibbon(Permission.None, ControlUseType.None);
        if (ConnectHybridView())
        {
            ClearHybridView();
        }

        ChartModule.CloseDetailViews();
        DeleteAutoSave();
    }

    public virtual void CloseDetailViews()
    {
        gridViewBtn.Checked = false;
        histogramBtn.Checked = false;
        invChartBtn.Checked = false;
        humanChartBtn.Checked = false;
        subResourceChartBtn.Checked = false;
        customChartBtn.Checked = false;
        propertyViewBtn.Checked = false;
        resourcePropertyViewBtn.Checked = false;
        multiDataGridBtn.Checked = false;
        customUIBtn.Checked = false;
    }

    /// <summary>
    /// Shows the scenario dialog. On OK, a non-null selection that differs from the current one
    /// becomes the active scenario, while the same selection or none leaves it as it is. The method
    /// returns whether OK was pressed and disposes the form on both paths.
    /// </summary>
    protected virtual bool SelectPlanInfo()
    {
        var form = NewScenarioForm();
        if (form.ShowDialog() != DialogResult.OK)
        {
            form.Dispose();
            return false;
        }

        if (form.SelectScenario != null && !Model.ActiveScenario.Equals(form.SelectScenario))
        {
            _log.Info("SelectPlanInfo : SetActiveScenario");
            Model.SetActiveScenario(form.SelectScenario);
        }

        form.Dispose();

        return true;
    }

    protected virtual ScenarioForm NewScenarioForm()
    {
        return new ScenarioForm(Model, TextExtender, SystemConfig);
    }

    /// <summary>
    /// Follows precedence links from a node in one direction. It copies the node, its resource
    /// group and each link record into OrderGantt, then recurses into the node at the link's other
    /// end. Example: going Predecessor from C with a link B→C, the link's PrecedingActivityId field
    /// gives B, which is added next and its own incoming links followed. A node whose activity is
    /// not visible stops that branch.
    /// </summary>
    public virtual void ExploreLinkDependencies(VcNode node, LinkDirection linkDirection)
    {
        VcLinkCollection? links = null;

        if (GetActivity(node)?.Visible != true)
        {
            return;
        }

        OrderGantt?.InsertNodeRecord(node.AllData);
        if (node.SuperGroup != null)
        {
            OrderGantt?.AddDataRecord("Resource", node.SuperGroup.ID, node.SuperGroup.AllData);
        }

        // Any other direction leaves links null, so the walk ends after adding the node.
        switch (linkDirection)
        {
            case LinkDirection.Predecessor:
                links = node.IncomingLinks;
                break;
            case LinkDirection.Successor:
                links = node.OutgoingLinks;
                break;
        }

        if (links == null)
        {
            return;
        }

        // The two field indexes are looked up once, outside the loop, and the direction picks
        // which one names each link's far end.
        var fieldOfAncestorActivityId = BaseColumn.FindIndex(SmartGanttPrecedenceColumns, "PrecedingActivityId");
        var fieldOfFollowingActivityId = BaseColumn.FindIndex(SmartGanttPrecedenceColumns, "FollowingActivityId");
        foreach (var link in links)
        {
            var targetField = linkDirection == LinkDirection.Predecessor ? fieldOfAncestorActivityId : fieldOfFollowingActivityId;
            OrderGantt?.AddDataRecord("Precedence", link.ID, link.AllData);
            // A field value that matches no node in mainGantt ends that branch.
            var node2 = mainGantt.GetNodeByID(link.get_DataField(Convert.ToInt16(targetField)));
            if (node2 != null)
            {
                ExploreLinkDependencies(node2, linkDirection);
            }
        }
    }

    /// <summary>
    /// Draws OrderGantt's release and due date lines for a node's activity. Each named line is
    /// created with its configured style on first use and otherwise has its style updated. A line
    /// is then moved only if the activity has that date.
    /// </summary>
    protected void SetDateLine(VcNode node)
    {
        OrderGantt?.ClearDateLine();
        var activity = GetActivity(node);
        if (activity is not { Visible: true })
        {
            return;
        }

        var dateLineCollection = OrderGantt?.DateLineCollection;
        var releaseDateLineStyle = SystemConfig.GanttDateLine.GetStyle("OrderReleaseDate");
        var dueDateLineStyle = SystemConfig.GanttDateLine.GetStyle("OrderDueDate");
        if (dateLineCollection?.DateLineByName("releaseDateLine") == null)
        {
            OrderGantt?.AddDateLine("releaseDateLine", releaseDateLineStyle, 10, false);
        }
        else
        {
            OrderGantt?.UpdateDateLineStyle("releaseDateLine", releaseDateLineStyle);
        }

        if (dateLineCollection?.DateLineByName("duDateLine") == null)
        {
            OrderGantt?.AddDateLine("duDateLine", dueDateLineStyle, 10, false);
        }
        else
        {
            OrderGantt?.UpdateDateLineStyle("duDateLine", dueDateLineStyle);
        }

        var releaseDate = activity.GetReleaseDate();
        if (releaseDate != null)
        {
            OrderGantt?.SetDateline("releaseDateLine", releaseDate.Value, true);
        }

        var dueDate = activity.GetDueDate();
        if (dueDate != null)
        {
            OrderGantt?.SetDateline("duDateLine", dueDate.Value, true);
        }
    }

    /// <summary>
    /// Handles the break-calendar menu on the main gantt. It refuses with a message when the chart
    /// is not editable, ignores a click with no group name, and shows a notification when the user
    /// may not edit that resource. Otherwise the edit runs as a ResourceBreakEditCommand through
    /// ExecuteCommand.
    /// </summary>
    protected virtual void MainGantt_BreakCalendarEditMenuClick(object? sender, BreakCalendarEditMenuEventArgs e)
    {
        if (!_isEditable)
        {
            TextExtender.ShowMessageBox("NotEditableMsg", "Information");
            return;
        }

        var startTime = e.StartTime;
        var groupName = e.GroupName;
        if (groupName == null)
        {
            return;
        }

        if (!Model.IsEditableResource(groupName))
        {
            PopupInformationNotification("AccessRightMsg");
            return;
        }
        ExecuteCommand(new ResourceBreakEditCommand(this, Model.GetResource(groupName), startTime));
    }

    /// <summary>
    /// Opens the break editor on a clone of the resource for the working day containing date, so
    /// Cancel leaves the model's resource untouched. On OK, the clone's non-working intervals,
    /// sorted by start, replace the model resource's and mark it Updated. ResourceModule then
    /// updates activities for that resource and day, the chosen breaks go to any other resources
    /// the form returns, and the calendar, nodes and synced tasks are redrawn. Returns true only on
    /// OK.
    /// </summary>
    public virtual bool EditResourceBreak(Resource? resource, DateTime date)
    {
        if (resource == null)
        {
            return false;
        }

        var resourceCode = resource.ResourceCode;
        var startTime = GetStartTimeAddDayStartTime(date);
        var endTime = startTime.AddDays(1);
        var editCloneResource = (Resource?)Model.GetResource(resourceCode)?.Clone();
        if (editCloneResource == null)
        {
            return false;
        }

        // The "unassigned" resource is left out of the resources offered to the form.
        var modelResources = Model.GetResources().Where(r => r.ResourceCode != "unassigned").ToList();
        // The editor is bounded by the active scenario's start and end times.
        var limitTimes = new[] { Model.ActiveScenario.StartTime, Model.ActiveScenario.EndTime };
        var form = new ResourceBreakEditForm(TextExtender, limitTimes, startTime, editCloneResource, Model.DivisionNameDictionary, modelResources, SystemConfig);
        var result = form.ShowDialog();
        switch (result)
        {
            case DialogResult.OK:
                SetModifyMode(true);
                var updateResource = Model.GetResource(resourceCode);
                if (updateResource != null)
                {
                    updateResource.NonWorkingIntervals = editCloneResource.NonWorkingIntervals.OrderBy(i => i.StartTime).ToList();
                    updateResource.Updated = true;
                }

                ResourceModule.UpdateActivityInResourceBreak(resourceCode, startTime);
                if (form.UpdateResources != null)
                {
                    // Breaks are copied for the window from startTime to one day later.
                    var selectBreaks = form.GetEditNonWorkIntervals(editCloneResource.NonWorkingIntervals)
                        .OrderBy(a => a.StartTime).ToList();
                    UpdateResourceNonWorkingIntervals(
                        form.UpdateResources, startTime, endTime, selectBreaks);
                }

                ResourceModule.RefreshBreakCalendar(resourceCode);
                RefreshNodes();
                RefreshSyncGanttTasks();
                break;
            case DialogResult.Cancel:
                break;
        }

        form.Dispose();
        return result == DialogResult.OK;
    }

    /// <summary>
    /// Returns the start of the working day containing date, using the model's day start time of
    /// day. Example: with a 07:00 day start, 02:00 maps to 07:00 on the day before, and 09:00 maps
    /// to 07:00 on the same day.
    /// </summary>
    public DateTime GetStartTimeAddDayStartTime(DateTime date)
    {
        var dayStartTime = Model.GetDayStartTime();
        // The time is built by joining the short date text and the day start text and parsing the
        // result, so both follow the current culture's formats.
        var dayStartDateTime = DateTime.Parse(date.ToShortDateString() + " " + dayStartTime);
        if (date < dayStartDateTime)
        {
            dayStartDateTime = dayStartDateTime.AddDays(-1);
        }

        return dayStartDateTime;
    }
}
