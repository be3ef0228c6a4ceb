/*
 * Drives ribbon and editing state from the login user's permission, the control use type and the
 * user and system configuration, reading and writing everything through the IAccessHost.
 * UpdateRibbon is the broad refresh. It sets the ribbon minimize and layout checks, asks the host
 * to apply enabled states, refreshes the login text and scenario buttons, sets edit mode unless
 * monitoring, and last re-applies user-config toggles. The other members handle narrower concerns:
 * monitoring mode and its refresh timer, the save and modified state, the hybrid view ribbon built
 * from system config, the ribbon layout check items, and the prompt about inaccessible following
 * activities.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using NLog;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.user;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using System;
using System.Windows.Forms;
using SyncPlanLite.viewmodel;
using SyncPlanLite.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;

namespace SyncPlanLite.modules.access;

/// <summary>
/// 접근 권한 모듈.
/// </summary>
internal sealed class AccessModule
{
    /// <summary>
    /// Every read and write in this module goes through this host, and the module keeps no other
    /// state of its own.
    /// </summary>
    private readonly IAccessHost _host;

    public AccessModule(IAccessHost host)
    {
        _host = host;
    }

    public void UpdateRibbon(Permission permission, ControlUseType controlUseType)
    {
        // The no-permission notice is shown only for Login use, so other use types stay
        // silent even without permission.
        if (permission == Permission.NONE && controlUseType == ControlUseType.Login) _host.PopupInformationNotification("NoSmartGanttPermission");

        SetRibbonMinimizeButton();
        SetRibbonLayoutButton();

        _host.SetEnabledControl(permission, controlUseType);
        _host.UpdateLoginText();
        InitScenarioButtons(controlUseType);

        // Only Search use resets the move date picker, so other use types keep the picker's
        // current date.
        if (controlUseType == ControlUseType.Search) _host.SetMoveDatePickerDate();

        // In monitoring mode the edit mode is left as it is. Otherwise GRANT always enables
        // editing, and any other permission enables it only for an admin user. A null login user
        // counts as non-admin.
        if (!_host.MonitoringMode)
        {
            if (permission == Permission.GRANT) _host.SetEditMode(true);
            else _host.SetEditMode(_host.Model.LoginUser?.IsAdmin ?? false);
        }

        SetControlByUserConfig();
    }

    /// <summary>
    /// Login and logout buttons swap visibility on login state. Every ribbon item then goes through
    /// one rule in order: excluded buttons are skipped, the save button is routed through
    /// EditRibbon, and items with a binder rule are set through the binder. Remaining permission
    /// items enable themselves, and all other items are enabled only when logged in and loaded.
    /// </summary>
    public void SetEnabledControl(Permission permission, ControlUseType controlUseType)
    {
        bool loggedIn = _host.Model.LoggedIn();
        bool loaded = _host.Model.Loaded();

        _host.Shell.ApplyRibbonPermission(permission, controlUseType);

        _host.LoginBtn.Visible = !loggedIn;
        _host.LogoutBtn.Visible = loggedIn;

        _host.HighlightToggleSwitchItem.Visible = _host.SystemConfig.Ribbon.HighlightBarButtonGroupVisible;

        // Without an API connection these two buttons keep their previous state, and the loop
        // below skips them through IsPermissionExclusionButton.
        if (_host.Model.IsApiConnected())
        {
            _host.DataAccessRightBtn.SetEnable(permission, controlUseType);
            _host.AccessUserListBtn.SetEnable(permission, controlUseType);
        }

        foreach (object item in _host.Ribbon.Items)
        {
            if (IsPermissionExclusionButton(item)) continue;

            if (item == _host.SaveBtn)
            {
                _host.EditRibbon.SetSaveAvailable(_host.SaveBtn.IsEnabledFor(permission, controlUseType));
                continue;
            }

            if (_host.RibbonBinder.UsesRule((BarItem)item))
            {
                // A permission item under a binder rule uses its own IsEnabledFor result. A plain
                // item under a rule is available only when the user is logged in and a plan is
                // loaded, so a logged-in user with nothing loaded gets false.
                _host.RibbonBinder.SetAvailable((BarItem)item, _host.IsWithPermission(item) ? ((IPermissionBarItem)item).IsEnabledFor(permission, controlUseType) : loggedIn && loaded);
            }
            else if (_host.IsWithPermission(item))
            {
                ((IPermissionBarItem)item).SetEnable(permission, controlUseType);
            }
            else
            {
                ((BarItem)item).Enabled = loggedIn && loaded;
            }
        }
    }

    /// <summary>
    /// Captions fall back to the localized "SelectScenario" text and an empty header when nothing
    /// is loaded. Confirm and publish buttons are only updated when the user is logged in and the
    /// API is connected, and otherwise keep their previous enabled state.
    /// </summary>
    public void InitScenarioButtons(ControlUseType controlUseType)
    {
        _host.SelectScenarioBtn.Caption = _host.Model.Loaded() ? _host.Model.ActiveScenario.GetLabel() : _host.TextExtender.GetString("SelectScenario");
        _host.HeaderScenarioNameStaticItem.Caption = _host.Model.Loaded() ? _host.Model.ActiveScenario.GetLabel() : string.Empty;

        if (!_host.Model.LoggedIn()) return;

        if (!_host.Model.IsApiConnected()) return;

        _host.ScenarioConfirmBtn.SetEnable(GetRolePermissionScenarioConfirm(), controlUseType);
        // With no login user, publish permission falls back to NONE.
        _host.ScenarioPublishBtn.SetEnable(_host.Model.LoginUser?.RolePermission.ScenarioPublished ?? Permission.NONE, controlUseType);
    }

    /// <summary>
    /// Starts from the role's confirm permission and returns it unchanged when the active scenario
    /// is empty. Otherwise it queries the scenario status and downgrades to NONE only when the
    /// query succeeded but no plan exists. For example, a successful result whose ResultObject is
    /// not a ProductionPlan makes IsPlanExist() null, null != true holds, and NONE is returned. A
    /// failed or null result keeps the role permission.
    /// </summary>
    public Permission GetRolePermissionScenarioConfirm()
    {
        Permission perm = _host.Model.LoginUser?.RolePermission.ScenarioConfirm ?? Permission.NONE;

        if (_host.Model.ActiveScenario.IsEmpty()) return perm;
        RequestArgs? result = _host.Model.GetScenarioStatus();
        if (result is { IsSuccess: true } && (result.ResultObject as ProductionPlan)?.IsPlanExist() != true) return Permission.NONE;

        return perm;
    }

    /// <summary>
    /// These six items get their state elsewhere, so the generic loop in SetEnabledControl skips
    /// them to avoid overwriting that state.
    /// </summary>
    public bool IsPermissionExclusionButton(object item)
    {
        return item == _host.RedoBtn || item == _host.UndoBtn || item == _host.LoginBtn || item == _host.LogoutBtn || item == _host.DataAccessRightBtn || item == _host.AccessUserListBtn;
    }

    /// <summary>
    /// A check item is shown only when its Name is in the model's view set. A group whose check
    /// items all end up hidden is itself hidden, because the count only includes BarCheckItems with
    /// Always visibility. The outer hybrid group is made visible regardless.
    /// </summary>
    public void SetHybridViewPermission()
    {
        HashSet<string> hashSet = _host.Model.GetViewHashSet();

        foreach (RibbonPageGroup hybridRibbonPageGroup in _host.HybridRibbonPage.Groups)
        {
            foreach (BarItemLink itemLink in hybridRibbonPageGroup.ItemLinks)
            {
                if (itemLink is BarCheckItemLink barCheckItemLink) barCheckItemLink.Item.Visibility = hashSet.Contains(barCheckItemLink.Item.Name) ? BarItemVisibility.Always : BarItemVisibility.Never;
            }

            int count = hybridRibbonPageGroup.ItemLinks.Count(a => a.Item is BarCheckItem item && item.Visibility == BarItemVisibility.Always);
            hybridRibbonPageGroup.Visible = count > 0;
        }

        _host.HybridRibbonPageGroup.Visible = true;
    }

    /// <summary>
    /// When not editable, the status label gets the monitoring message in monitoring mode and the
    /// not-editable message otherwise. The label is shown only when editing is off, and grid column
    /// editability is changed only while the grid view button is checked.
    /// </summary>
    public void SetEditMode(bool editable)
    {
        _host.IsEditable = editable;
        if (editable) _host.GanttMode.ShowEditing();
        else if (_host.MonitoringMode) _host.EditModeStatusLabel.Caption = _host.TextExtender.GetString("MonitoringModeNotEditing");
        else _host.EditModeStatusLabel.Caption = _host.TextExtender.GetString("NotEditableMsg");
        _host.EditModeStatusLabel.Visible = !editable;

        _host.SyncGanttView.SetEditable(editable);
        if (_host.GridViewBtn.Checked) _host.SetGridEditable(editable);
    }

    public void SetGridEditable(bool editable)
    {
        _host.ActivityDataGrid.SetColumnEditable(_host.EditableColumns, editable);
    }

    /// <summary>
    /// The flag is saved to user config and the host before the left table is reapplied. Turning
    /// monitoring off only stops the refresh timer. Turning it on switches to pointer mode and
    /// clears data, optionally selects the scenario, then starts the timer.
    /// </summary>
    public void SetMonitoringMode(bool monitoringMode)
    {
        _host.UserConfig.MonitoringMode = monitoringMode;
        _host.MonitoringMode = monitoringMode;

        // UpdateMonitoringGantt reads _host.MonitoringMode, so the flag must already be set above
        // or the previous table configuration would be applied.
        UpdateMonitoringGantt();

        if (monitoringMode == false)
        {
            _host.MonitorRefreshTimer.Stop();
        }
        else
        {
            _host.GanttMode.SetPointerMode();
            _host.ClearAllData(false);

            // Only the NAME_AND_VERSION criterion picks a scenario here, and other criteria leave
            // the active scenario as it is.
            if (_host.SystemConfig.MonitoringMode.MonitorScenarioCriteria == MonitorScenarioCriteria.NAME_AND_VERSION)
            {
                Scenario scenario = _host.Model.GetScenario(_host.SystemConfig.MonitoringMode.ScenarioName, _host.SystemConfig.MonitoringMode.ScenarioVersion);
                _host.Model.SetActiveScenario(scenario);
            }

            _host.MonitorRefreshTimer.Start();

            // Calls the tick handler directly so the first refresh happens at once instead of
            // after the first timer interval.
            _host.MonitorRefreshTimer_Tick(_host.Form, System.EventArgs.Empty);
        }
    }

    public void UpdateMonitoringGantt()
    {
        // Monitoring mode uses its own left table configuration for font and columns. Normal mode
        // uses the regular Gantt left table.
        GanttLeftTableConfiguration leftTableConfiguration = _host.MonitoringMode ? _host.SystemConfig.MonitoringMode.LeftTable : _host.SystemConfig.GanttLeftTable;
        _host.SyncGanttView.SetTableFont(leftTableConfiguration.GetSubtitleFont(), leftTableConfiguration.UseSubtitleFontText);
        _host.SyncGanttView.SetResourceGridColumns(leftTableConfiguration);
    }

    public void MonitoringModeBtn_CheckedChangedBody(object sender, System.EventArgs e)
    {
        SetMonitoringMode(_host.MonitoringModeBtn.Checked);
    }

    /// <summary>
    /// Builds a line with the localized criterion name and adds detail for two criteria. For
    /// example, NAME_AND_VERSION with name A and version 3 gives "\n* &lt;label&gt; : A (3)", and
    /// SEGMENT adds a second "\n* &lt;Segment label&gt; : &lt;segment&gt;" line. Any other
    /// criterion yields only the first line.
    /// </summary>
    public string MonitoringScenarioMessage()
    {
        MonitoringModeConfiguration monitoringModeConfig = _host.SystemConfig.MonitoringMode;
        MonitorScenarioCriteria scenarioCriteria = monitoringModeConfig.MonitorScenarioCriteria;
        string msg = $"\n* {_host.TextExtender.GetString(scenarioCriteria.ToString())}";
        switch (scenarioCriteria)
        {
            case MonitorScenarioCriteria.NAME_AND_VERSION:
                msg += $" : {monitoringModeConfig.ScenarioName} ({monitoringModeConfig.ScenarioVersion})";
                break;
            case MonitorScenarioCriteria.SEGMENT:
                msg += "\n* " + _host.TextExtender.GetString("Segment") + " : " + monitoringModeConfig.Segment;
                break;
        }

        return msg;
    }

    public void SetModifyMode(bool modified)
    {
        // While a save is in progress the save button is left untouched. Otherwise the policy
        // combines the modified flag, the auto-save setting, pending editor input, editability and
        // monitoring mode to decide it.
        if (!_host.DoSaving)
            _host.EditRibbon.SetSaveAvailable(ActivityPropertyAutoSavePolicy.ShouldEnableSaveButton(
                modified,
                _host.SystemConfig.SaveActivityPropertyOnDataSave,
                _host.ActivityProperty.HasUncommittedEditorInput,
                _host.IsEditable,
                _host.MonitoringMode));

        // The model and shell both track the dirty flag. The status text shows the "Modifying"
        // message while modified and is cleared otherwise.
        _host.Model.Dirty = modified;
        _host.Shell.IsModified = modified;
        if (modified) _host.SetStatusMsg("Modifying");
        else _host.SetStatusMsg(string.Empty);

        _host.MultiDataGrid.SetSyncNoticeVisible(modified);
    }

    /// <summary>
    /// Exactly one of each pair of check items is set to checked from user config, so the menu
    /// reflects the stored ribbon state.
    /// </summary>
    public void SetRibbonMinimizeButton()
    {
        if (_host.UserConfig.Ribbon.Minimized) _host.RibbonAutoHideBarCheckItem.Checked = true;
        else _host.RibbonShowBarCheckItem.Checked = true;
    }

    public void SetRibbonLayoutButton()
    {
        if (_host.UserConfig.Ribbon.CommandLayout == RibbonConfiguration.RibbonLayout.CLASSIC) _host.RibbonClassicBarCheckItem.Checked = true;
        else _host.RibbonSimplifiedBarCheckItem.Checked = true;
    }

    public void SetControlByUserConfig()
    {
        _host.MonitoringModeBtn.Checked = _host.UserConfig.MonitoringMode;
        _host.GanttDisplay.HideNonWorking = _host.UserConfig.Gantt.HideNonWorking;
        _host.GanttDisplay.ShowHiddenSeams = _host.UserConfig.Gantt.ShowHiddenSeams;
        // The null-conditional calls skip tooltip and precedence settings while the Gantt view
        // does not exist yet.
        _host.SyncGanttView?.SetShowResourceTooltip(_host.UserConfig.Gantt.ShowResourceTooltipAtMouseOver);
        _host.SyncGanttView?.SetShowTaskTooltip(_host.UserConfig.Gantt.ShowTooltipAtMouseOver);
        _host.SyncGanttView?.SetShowPrecedenceAtMouseOver(_host.IsPrecedenceShowOnMouseOver());
        // The value "System" defers to the system setting. Otherwise only the exact string "True"
        // enables ignoring, so "true" in lower case or a null value both give false.
        if (_host.UserConfig.IgnoreTaskRelation == "System") _host.GanttDisplay.IgnoreTaskRelation = _host.SystemConfig.IgnoreTaskRelation;
        else _host.GanttDisplay.IgnoreTaskRelation = _host.UserConfig.IgnoreTaskRelation == "True";
    }

    public void VisibleRibbonPage()
    {
        // The node page needs a Gantt selection. The chart page shows while either the human or
        // inventory chart button is checked.
        _host.NodeRibbonPage.Visible = _host.GanttSelection.HasSelection;
        _host.ChartRibbonPage.Visible = _host.HumanChartBtn.Checked || _host.InvChartBtn.Checked;
    }

    /// <summary>
    /// The item's Description acts as a group code. When this item is checked, a checked item in
    /// the popup menu with the same Description and a different Name is unchecked, so each pair
    /// behaves like radio options. The ribbon then takes its layout from the Classic item or its
    /// minimized state from the auto-hide item, depending on which pair the sender belongs to.
    /// </summary>
    public void RibbonLayoutBarCheckItem_CheckedChangedBody(object? sender, ItemClickEventArgs e)
    {
        PermissionBarCheckItem barCheckItem = (PermissionBarCheckItem)sender!;
        string groupCode = barCheckItem.Description;

        BarItem? otherItemWithGroupCode = _host.DisplayRibbonPopupMenu.ItemLinks
            .Select(link => link.Item)
            .FirstOrDefault(item => item.Description == groupCode && item.Name != barCheckItem.Name);

        if (barCheckItem.Checked && otherItemWithGroupCode != null)
            if (otherItemWithGroupCode is PermissionBarCheckItem { Checked: true } otherItem)
                otherItem.Checked = false;

        if (IsLayoutRibbonItem(barCheckItem)) _host.Ribbon.CommandLayout = _host.RibbonClassicBarCheckItem.Checked ? CommandLayout.Classic : CommandLayout.Simplified;
        else if (IsAutoHideRibbonItem(barCheckItem)) _host.Ribbon.Minimized = _host.RibbonAutoHideBarCheckItem.Checked;
    }

    public bool IsLayoutRibbonItem(PermissionBarCheckItem? item)
    {
        return item == _host.RibbonClassicBarCheckItem || item == _host.RibbonSimplifiedBarCheckItem;
    }

    public bool IsAutoHideRibbonItem(PermissionBarCheckItem? item)
    {
        return item == _host.RibbonAutoHideBarCheckItem || item == _host.RibbonShowBarCheckItem;
    }

    /// <summary>
    /// Persists the ribbon's minimized state and resyncs the menu checks, keeping both in step when
    /// the ribbon is minimized outside the menu.
    /// </summary>
    public void Ribbon_MinimizedChanged(object sender, System.EventArgs e)
    {
        _host.UserConfig.Ribbon.Minimized = _host.Ribbon.Minimized;
        SetRibbonMinimizeButton();
    }

    public void Ribbon_CommandLayoutChanged(object sender, CommandLayoutChangedEventArgs e)
    {
        // The enum cast maps by underlying value, so RibbonLayout must keep the same numeric
        // values as CommandLayout.
        _host.UserConfig.Ribbon.CommandLayout = (RibbonConfiguration.RibbonLayout)_host.Ribbon.CommandLayout;
        SetRibbonLayoutButton();
    }

    public void Ribbon_CustomizationFormShowing(object sender, CustomizationFormShowingEventArgs e)
    {
        // Hooks the host's closed handler on each customization form as it is shown.
        e.CustomizationForm!.FormClosed += _host.CustomizationForm_FormClosed;
    }

    /// <summary>
    /// Returns early when the hybrid view cannot be connected. The page is made visible before the
    /// null check, so a connection without view infos shows an empty page. A ViewInfo with null
    /// Views gets no group at all, while one whose views are all hidden gets an empty group. Every
    /// button reuses the grid view icon from the form's resources.
    /// </summary>
    public void SetHybridViewRibbon()
    {
        if (!_host.ConnectHybridView()) return;

        ViewInfo[]? viewInfos = _host.SystemConfig.HybridView.ViewInfos;
        _host.HybridRibbonPage.Visible = true;

        System.ComponentModel.ComponentResourceManager resources = new(typeof(SmartGanttForm));

        if (viewInfos == null) return;
        foreach (ViewInfo item in viewInfos)
        {
            RibbonPageGroup hybridRibbonPageGroup = new RibbonPageGroup(item.Name);
            _host.TextExtender.UpdateControl(hybridRibbonPageGroup, [item.Name]);

            if (item.Views == null) continue;
            foreach (ViewArg view in item.Views)
            {
                // Hidden views get no button; new buttons start disabled and need READ_WRITE with
                // Search use.
                if (!view.Visible) continue;

                PermissionBarCheckItem hybridViewBarCheckItem = new PermissionBarCheckItem
                {
                    Name = view.Code,
                    Caption = view.Name,
                    MinimumPermission = Permission.READ_WRITE,
                    MinimumUseType = ControlUseType.Search,
                    Enabled = false
                };
                hybridViewBarCheckItem.ImageOptions.SvgImage = resources.GetObject("gridViewBtn.ImageOptions.SvgImage") as DevExpress.Utils.Svg.SvgImage;
                // Each button's CheckedChanged is bound to the form's hybrid view handler by
                // method name.
                _host.BindRibbonEntry(hybridViewBarCheckItem, RibbonEvent.CheckedChanged, nameof(SmartGanttForm.HybridViewBtn_CheckedChanged));

                _host.TextExtender.UpdateControl(hybridViewBarCheckItem, [view.Name]);
                hybridRibbonPageGroup.ItemLinks.Add(hybridViewBarCheckItem);
            }

            _host.HybridRibbonPage.Groups.Add(hybridRibbonPageGroup);
        }
    }

    public void SetHybridRibbonPageGroupEnabled()
    {
        // The hybrid group is enabled only while at least one hybrid view item is checked.
        _host.HybridRibbonPageGroup.Enabled = _host.GetHybridCheckedItemCount() > 0;
    }

    public void AccessUserListBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // Any exception from loading the list or showing the dialog is logged and reported as the
        // "FailAccessList" notification. The using declaration disposes the form when the try
        // block ends.
        try
        {
            List<AccessUser> accessUserList = _host.Model.LoadGanttAccessUserList();

            using AccessUserListForm dataAccessListForm = new AccessUserListForm(_host.TextExtender, accessUserList, _host.GetLicenseLimit());

            dataAccessListForm.ShowDialog();
        }
        catch (Exception ex)
        {
            _log.Error($"AccessUserList Exception : {ex}");
            _host.PopupErrorNotification("FailAccessList");
        }
    }

    /// <summary>
    /// Takes the earliest-starting following activity that is not accessible, or null when the list
    /// is null or has none. The user is asked only when that activity starts strictly before
    /// editStartTime: a violator at 09:00 with an edit start of 10:00 prompts, but one at exactly
    /// 10:00 does not. The result is (None, null) without a prompt, (Yes, moveDate) when the user
    /// confirms, and the dialog result with a null date otherwise.
    /// </summary>
    public KeyValuePair<DialogResult, DateTime?> GetAccessible(Activity activity, DateTime editStartTime)
    {
        Activity? violator = _host.Model.GetFollowingActivities(activity)?.Where(a => !a.IsAccessible)
            .OrderBy(a => a.StartTime).FirstOrDefault();
        DialogResult dialogResult = DialogResult.None;
        DateTime? resultDate = null;
        if (violator != null && violator.StartTime < editStartTime)
        {
            DateTime moveDate = _host.Model.GetAccessibleDate(activity, violator);
            string msg = $"위반되지 않는 시간으로 이동{Environment.NewLine}{moveDate:HH:mm yyyy-MM-dd}";

            using MessageForm messageForm = new MessageForm(_host.TextExtender.GetString("InaccessMoveMsg"), MessageForm.Question, "이동", "취소", msg);
            dialogResult = messageForm.ShowDialog();
            if (dialogResult == DialogResult.Yes) resultDate = moveDate;
        }

        return new KeyValuePair<DialogResult, DateTime?>(dialogResult, resultDate);
    }

    /// <summary>
    /// The logger is named after SmartGanttForm, so this module's entries appear under the form's
    /// logger name.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
}
