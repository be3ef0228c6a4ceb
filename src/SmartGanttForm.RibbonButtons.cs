/*
 * Handles the ribbon commands of the Gantt user control: the settings dialog, search and save,
 * login and logout, dock panel toggles, detail chart toggles, pointer, panning and edit modes,
 * undo and redo, jump-to-work search, and color and curve selection. Settings flow from the
 * dialog's Conf into UserConfig, then out to the gantts, node labels, export and module settings.
 * The detail chart buttons are kept mutually exclusive by UncheckDetailChartButtons, and each one
 * refuses to switch on while chart data is still being calculated. MoveWork keeps a SearchWork
 * cursor in SearchWorkObj, so repeating the same query steps through its matches one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;

using NETRONIC.XGantt;

using SmartGantt.view.control;

using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;

using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;

using NLog;
using ConfigurationManager = SmartGanttConfiguration.util.ConfigurationManager;

namespace SyncPlanLite
{
    public partial class SmartGanttForm : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Runs the dialog built by NewSettingForm and applies the result only on OK. The form is
        /// disposed at the end, so callers must not reuse the instance they pass in.
        /// </summary>
        public void ShowSettingForm(SettingForm settingForm)
        {
            settingForm.InitializeForm(ApsLicense);

            // The grid leaves out the resource whose code is "unassigned", but the color map
            // update below is given the full resource list.
            List<Resource> resources = Model.GetResources().Where(r => r.ResourceCode != "unassigned").ToList();
            settingForm.InitializeResGrid(resources);

            if (settingForm.ShowDialog() == DialogResult.OK)
            {
                // UserConfig must be replaced before InitializeGantt and the later steps, because
                // they read UserConfig.Gantt.
                UserConfig = settingForm.Conf;

                this.InitializeGantt(false);

                // Color maps are rebuilt only once a model is loaded. The order gantt is optional,
                // so it is updated only when it exists.
                if (this.Model.Loaded())
                {
                    this.UpdateGanttColorMap(this.mainGantt, this.Model.GetResources());
                    if (this.OrderGantt != null)
                        this.UpdateGanttColorMap(this.OrderGantt, this.Model.GetResources());
                }

                mainGantt.SetCalendarColor(UserConfig.Gantt.BreakCalendar, UserConfig.Gantt.HolidayCalendar);
                SetNodesOverlaid(UserConfig.Gantt.NodesOverlaid);
                if (UnassignedGantt != null)
                    UnassignedGantt.SetNodesOverlaid(UserConfig.Gantt.UnassignedNodesOverlaid);

                // When UseSystemLabelText is true, the system label text wins over the user's own
                // text. RefreshNodes then redraws the nodes with the new label.
                string labelText = UserConfig.Gantt.UseSystemLabelText ? SystemConfig.GanttNode.LabelText : UserConfig.Gantt.LabelText;
                this.Model.SetActivityDisplayLabel(labelText, SystemConfig.ActivityDataGrid.Columns);
                this.RefreshNodes();
                // The chart the window shows takes the new labels too.
                RefreshSyncGanttView();


                // Export runs only after every new setting has been applied to the view.
                ExportUserConfiguration();

                SetPerformanceConfig();
                AccessModule.SetControlByUserConfig();
                UpdateAutoFixedOnEdit();
                UpdateAutoFixedOnFixStartTime();
                UpdateActivityFixedEndTime();

                ApplyModelConfigSettings();
                SetErrorTracking();
            }

            // This check runs whatever the dialog result, so a requested layout restore happens
            // even when the dialog is cancelled.
            if (settingForm.CustomUIRestoreRequested)
            {
                customUIGridPanel.RestoreDefaultLayout();
            }

            settingForm.Dispose();
        }

        private void SetErrorTracking()
        {
            // Reports the current error tracking flag to subscribers. The null-conditional call
            // means having no subscriber is harmless.
            ErrorTrackingCheckedChanged?.Invoke(this, new CheckedChangedEventArgs(UserConfig.IsErrorTracking()));
        }

        /// <summary>
        /// Builds a settings dialog but does not show it. isAdmin stays false when there is no
        /// model or no logged-in user. config is cast to UserConfiguration, so any other type
        /// throws. A null FormVersion becomes new Version(), which is 0.0.
        /// </summary>
        public virtual SettingForm NewSettingForm(object config, SettingForm.TabPages page = SettingForm.TabPages.GanttTabPage)
        {
            bool isAdmin = false;
            if (Model?.LoginUser != null)
                isAdmin = Model.LoginUser.IsAdmin;

            // The display label columns are merged in only when some are configured. Union drops
            // columns already in the edit form list.
            var columns = SystemConfig.SettingForm.DisplayLabelColumns != null && SystemConfig.SettingForm.DisplayLabelColumns.Length > 0
                ? SystemConfig.EditForm.Columns.Union(SystemConfig.SettingForm.DisplayLabelColumns).ToArray()
                : SystemConfig.EditForm.Columns;
            var settingForm = new SettingForm(TextExtender, (UserConfiguration)config, FormVersion ?? new Version(), BuildDate, SystemConfig, columns, isAdmin)
            {
                ConfigProperties = UserConfigurationClassType.GetProperties()
            };

            settingForm.SetSelectedPage(page);

            return settingForm;
        }

        /// <summary>
        /// Search and save run as command objects through ExecuteCommand instead of working on the
        /// model here.
        /// </summary>
        protected virtual void SearchBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExecuteCommand(new SearchCommand(this, false));
        }

        protected virtual void SaveBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExecuteCommand(new SaveCommand(this));
        }

        protected virtual void LoginBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Login();
        }

        protected virtual void LogoutBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Stored credentials are cleared before Logout runs.
            CredentialStore.Clear();
            Logout();
        }

        /// <summary>
        /// Checking the grid view switches off the custom UI, the multi-grid toggles, the inventory
        /// grid toggle and the hybrid view, so only the main grid panel is shown. It then loads the
        /// first selected activity into the property control. Unchecking simply hides the grid
        /// panel.
        /// </summary>
        protected virtual void GridViewBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;

            if (item.Checked)
            {
                this.customUIBtn.Checked = !item.Checked;
                this.multiDataGridBtn.Checked = !item.Checked;
                this.multiDataGrid.GetBarToggleSwitchItem1().Checked = !item.Checked;
                this.multiDataGrid.GetBarToggleSwitchItem2().Checked = !item.Checked;
                this.invGridToggleSwitch.Checked = !item.Checked;
                this.hybridView.HybridViewBtnChecked(false);
                ShowGridPanel();

                List<VcNode> vcNodes = mainGantt.GetSelectNodes();
                // With no selected node, the grid panel stays open but the property control is not
                // filled.
                if (vcNodes == null || vcNodes.Count == 0)
                    return;

                var activity = GetActivity(vcNodes.First());
                if (activity == null)
                    return;

                SetActivityPropertyControl(activity, true);
            }
            else
            {
                HideGridPanel();
            }
        }

        /// <summary>
        /// Toggles the property dock panel. Unchecking saves the layout first and then hides the
        /// panel. Checking reloads the saved layout and shows the panel.
        /// </summary>
        protected virtual void PropertyViewBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;

            // SaveDockLayoutFlag is cleared while the panels change and set again at the end.
            SaveDockLayoutFlag = false;
            this.UpdateDockLayoutBegin();
            try
            {
                if (item.Checked)
                {
                    // The other four panels' visibilities are captured before LoadDockLayout and
                    // written back afterwards. Loading the saved layout then restores only the
                    // property panel and leaves the panels the user currently has open or closed
                    // as they were.
                    var gridVisibility = this.gridDockPanel.Visibility;
                    var subGridVisibility = this.subGridDockPanel.Visibility;
                    var hybridVisibility = this.hybridDockPanel.Visibility;
                    var resPropertyVisibility = this.resourcePropertyDockPanel.Visibility;

                    this.LoadDockLayout();

                    this.propertyDockPanel.Visibility = DockVisibility.Visible;

                    this.gridDockPanel.Visibility = gridVisibility;
                    this.subGridDockPanel.Visibility = subGridVisibility;
                    this.hybridDockPanel.Visibility = hybridVisibility;
                    this.resourcePropertyDockPanel.Visibility = resPropertyVisibility;
                }
                else
                {
                    this.SaveDockLayout();
                    this.propertyDockPanel.Visibility = DockVisibility.Hidden;
                }
            }
            finally
            {
                // In finally, so the layout update is closed even if loading or saving throws.
                this.UpdateDockLayoutEnd();
            }

            // BeginInvoke defers ForceInitialize until the current message has been handled. It
            // therefore runs after SaveDockLayoutFlag has already been set back to true.
            this.BeginInvoke(new Action(() =>
            {
                this.dockManager1.ForceInitialize();
            }));

            SaveDockLayoutFlag = true;
        }

        /// <summary>
        /// Returns true while detail chart data is still being calculated and shows a notification
        /// in that case. The chart toggles use a true result to undo the user's check.
        /// </summary>
        public bool LoadingHistogram()
        {
            if (_loadingDetailChartData)
            {
                PopupInformationNotification("CalculatingChartData");
            }

            return _loadingDetailChartData;
        }

        protected virtual void HistogramBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;

            // Checking is refused during a calculation by unchecking the item again. Unchecking is
            // always allowed.
            if (item.Checked && LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            SetEnableHistogram("Histogram", item.Checked);

            if (item.Checked)
            {
                UncheckDetailChartButtons(item);

                // When no recalculation is needed, the histogram is drawn from all divisions. The
                // cast selects the string overload, because a bare null would be ambiguous between
                // the string and Resource overloads.
                if (Model.NeedRecalcHistogram())
                    RecalcDetailChartData(mainGantt.GetFirstSelectNode());
                else
                    DrawHistogramCurve((string)null);
            }
        }

        /// <summary>
        /// Clears the first curve of the "Histogram" chart and refills it. A null or empty
        /// divisionCode draws data from all divisions; otherwise only that division's data is
        /// drawn.
        /// </summary>
        protected virtual void DrawHistogramCurve(string divisionCode = null)
        {
            int diff = 1;

            VcHistogram hist = mainGantt.GetHistogramByName("Histogram");
            VcCurve curve = hist.CurveCollection.FirstCurve();
            curve.Clear();

            List<HistogramData> items;
            if (String.IsNullOrEmpty(divisionCode))
                items = Model.GetAllHistogramData();
            else
                items = Model.GetHistogramData(divisionCode);

            // Each bar adds 1 to the scale maximum for headroom; quantities 3 and 7 give a maximum
            // of 8. A null or empty list falls back to 10.
            decimal max = items != null && items.Count > 0 ? items.Max(h => h.Quantity + diff) : 10;
            // The false argument is passed to SetActiveHistogramNumericScale here, while
            // SubResourceChartBtn passes true.
            mainGantt.SetActiveHistogramNumericScale(max, false);

            // Each point is plotted at its StartTime, with the quantity passed as a string.
            items?.ForEach(h => curve.SetValues(h.StartTime, h.Quantity.ToString()));
        }

        protected virtual void DrawHistogramCurve(Resource resource)
        {
            // A null resource leaves the curve exactly as it was instead of clearing it.
            if (resource == null)
                return;

            DrawHistogramCurve(resource.DivisionCode);
        }

        protected void DetailViewBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            VisibleRibbonPage(true);
        }

        /// <summary>
        /// Unchecking disables the inventory chart and hides the inventory grid if its toggle is
        /// on. Checking shows the recalculation and curve search groups, hides the human resource
        /// group, shows the inventory grid if toggled, enables the chart and curve filter, and
        /// switches off the other detail charts.
        /// </summary>
        protected virtual void InvChartBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            bool check = item.Checked;

            if (!check)
            {
                SetEnableHistogram("InventoryChart", check);
                if (invGridToggleSwitch.Checked)
                {
                    HideInvGridPanel();
                }
            }
            else
            {
                if (LoadingHistogram())
                {
                    item.Checked = false;
                    return;
                }

                recalcRibbonPageGroup.Visible = true;
                curveSearchGroup.Visible = true;
                humanResourceGroup.Visible = false;
                if (invGridToggleSwitch.Checked)
                {
                    ShowInvGridPanel();
                }
                SetEnableHistogram("InventoryChart", check);
                SetVisibleCurveFilter(check);
                UncheckDetailChartButtons(item);
            }
        }

        /// <summary>
        /// Follows the same pattern as the inventory chart, but only the human resource group is
        /// shown.
        /// </summary>
        protected virtual void HumanChartBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            bool check = item.Checked;

            if (!check)
            {
                SetEnableHistogram("HumanChart", check);
            }
            else
            {
                if (LoadingHistogram())
                {
                    item.Checked = false;
                    return;
                }

                recalcRibbonPageGroup.Visible = false;
                curveSearchGroup.Visible = false;
                humanResourceGroup.Visible = true;
                SetEnableHistogram("HumanChart", check);
                // The filter is visible only when the chart is checked and the system
                // configuration also allows the human resource group.
                SetVisibleHumanResourceFilter(check && SystemConfig.Ribbon.HumanResourceGroupVisible);
                // Data is recalculated from the first selected node only when the model asks for
                // it. Otherwise the chart is built from the data already held.
                if (Model.NeedRecalcHumanChart())
                    RecalcDetailChartData(mainGantt.GetFirstSelectNode());
                else
                    InitHumanChart();
                UncheckDetailChartButtons(item);
            }
        }

        /// <summary>
        /// Adds the human chart with a null argument, then draws its curves. This path is taken
        /// when no recalculation is needed.
        /// </summary>
        protected void InitHumanChart()
        {
            AddHumanChart(null);
            DrawHumanCurveData();
        }

        /// <summary>
        /// Follows the same pattern, but all three optional ribbon groups are hidden.
        /// </summary>
        protected virtual void SubResourceChartBtn_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            bool check = item.Checked;

            if (!check)
            {
                SetEnableHistogram("SubResourceChart", check);
            }
            else
            {
                if (LoadingHistogram())
                {
                    item.Checked = false;
                    return;
                }

                recalcRibbonPageGroup.Visible = false;
                curveSearchGroup.Visible = false;
                humanResourceGroup.Visible = false;
                SetEnableHistogram("SubResourceChart", check);

                // The scale is fixed at 10 here. The chart is recalculated only when the model
                // reports it is needed; otherwise nothing is drawn in this method.
                mainGantt.SetActiveHistogramNumericScale(10, true);
                UncheckDetailChartButtons(item);

                if (Model.NeedRecalcSubResourceChart())
                    RecalcDetailChartData(mainGantt.GetFirstSelectNode());
            }
        }

        /// <summary>
        /// Unchecks every check item in the detail chart group except currentBtn. Items that are
        /// not BarCheckItem are skipped.
        /// </summary>
        public virtual void UncheckDetailChartButtons(BarCheckItem currentBtn)
        {
            foreach (var item in detailChartRibbonPageGroup.ItemLinks.Cast<BarItemLink>())
            {
                if (item.Item is BarCheckItem barItem && barItem != currentBtn)
                {
                    barItem.Checked = false;
                }
            }
        }

        /// <summary>
        /// Clicking the pointer button while it is checked applies pointer mode. Clicking it to
        /// uncheck only re-checks it, so pointer mode cannot be switched off directly and stays as
        /// the fallback mode.
        /// </summary>
        protected virtual void PointerModeBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (pointerModeBtn.Checked)
            {
                SetPointerMode();
            }
            else
            {
                pointerModeBtn.Checked = true;
            }
        }

        protected virtual void PanningModeBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A disabled panning button is forced unchecked, which makes the click fall through to
            // pointer mode.
            if (!panningModeBtn.Enabled)
                panningModeBtn.Checked = false;

            if (panningModeBtn.Checked)
            {
                SetPanningMode();
            }
            else
            {
                pointerModeBtn.Checked = true;
            }
        }

        protected virtual void EditModeBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Edit mode is forced off when its button is disabled or monitoring mode is on.
            if (!editModeBtn.Enabled || MonitoringMode)
                editModeBtn.Checked = false;

            SetEditMode(editModeBtn.Checked);

            // If edit mode did not take effect and neither pointer nor panning is checked, pointer
            // mode is re-checked so some interaction mode is always active.
            if (!_isEditable && !pointerModeBtn.Checked && !panningModeBtn.Checked)
                pointerModeBtn.Checked = true;
        }

        protected virtual void UndoBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Undo();
        }

        protected virtual void RedoBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Redo();
        }

        public virtual void Undo()
        {
            // After undo, the button states, grid, property panel, dirty flag, the selection of the restored
            // activity on the shown chart and the detail charts are refreshed from the history and model state.
            var entry = UndoHistory.Undo();
            // Both buttons are set from the history state after every step. For example, undoing
            // the only entry disables undo and enables redo.
            redoBtn.Enabled = UndoHistory.CanRedo;
            undoBtn.Enabled = UndoHistory.CanUndo;
            RefreshGrid(false);
            RefreshActivityProperty();
            SetModifyMode(Model.IsDirty());
            // entry is null when there was nothing to undo. The grid, property panel and charts
            // are still refreshed, but no chart selection is made.
            if (entry != null)
                GanttViewModule.SelectSyncGanttUndoTarget(ActivitiesChangedBy(entry));

            // The open detail chart is the SyncGantt view's aux chart (ChartModule), as after an edit.
            RecalcDetailChartData();
        }
        /// <summary>
        /// Mirrors Undo step for step, but takes its entry from the redo side of the history.
        /// </summary>
        public virtual void Redo()
        {
            var entry = UndoHistory.Redo();
            redoBtn.Enabled = UndoHistory.CanRedo;
            undoBtn.Enabled = UndoHistory.CanUndo;
            RefreshGrid(false);
            RefreshActivityProperty();
            SetModifyMode(Model.IsDirty());
            if (entry != null)
                GanttViewModule.SelectSyncGanttUndoTarget(ActivitiesChangedBy(entry));
            RecalcDetailChartData();
        }

        // The activities an undo or redo put back, and the one its request focused on: the shown chart selects one of them.
        private static application.ActivitiesChanged ActivitiesChangedBy(application.IUndoEntry entry)
            => new(entry.PrevState.Where(s => s.StateType == typeof(Activity)).Select(s => s.Id).ToList(), (entry as application.UndoEntry)?.FocusActivityId);

        /// <summary>
        /// On Enter, the sender's current value is passed on. A null value becomes an empty string,
        /// so MoveWork does not fall back to moveWorkTextBox.
        /// </summary>
        protected virtual void MoveWorkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (!(sender is BaseEdit text))
                    return;

                var editValue = text.EditValue?.ToString() ?? "";
                MoveWork(editValue);
            }
        }

        protected virtual void MoveWorkBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            MoveWork(null);
        }

        /// <summary>
        /// Finds the next activity matching the combo's work code and the text, then selects and
        /// marks its node. The table name comes from the MoveWorkInfos entry whose Code equals the
        /// combo value. The search text is upper-cased. Without a code or a matching entry, nothing
        /// happens. Exceptions are logged and shown instead of being thrown.
        /// </summary>
        public virtual void MoveWork(string editValue = null)
        {
            try
            {
                string workCode = moveWorkCombo.EditValue?.ToString();
                string tableName = SystemConfig.Ribbon.MoveWorkInfos.FirstOrDefault(c => c.Code == workCode)?.TableName;
                string text = (editValue ?? moveWorkTextBox.EditValue?.ToString() ?? "").ToUpper();

                if (workCode == null || tableName == null)
                    return;

                // The same table, code and text reuse the existing cursor. For example, pressing
                // Enter twice on the same text shows the first match, then the next one, because
                // AddIndex below moves the cursor on. Any change in the query starts a new search.
                VcNode node = SearchWorkObj.IsEqual(tableName, workCode, text) ? FindMoveWorkNode(SearchWorkObj) : null;
                if (node == null)
                {
                    SearchWorkObj = SearchMoveWorkActivities(tableName, workCode, text);
                    node = FindMoveWorkNode(SearchWorkObj);
                }

                if (node == null)
                {
                    TextExtender.ShowMessageBox("존재하지 않습니다.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The previous selection is cleared before the found node is marked. The grid row
                // is synced only if the grid is visible.
                mainGantt.ClearSelectNodeIds(true);
                MarkingNode(node, false);

                if (activityDataGrid.Visible)
                    SelectActivityDataGridRow(node);

                ShowOrderGanttNode(node);

                SearchWorkObj.AddIndex();
            }
            catch (Exception exception)
            {
                _log.Error($"MoveWorkBtn_ItemClick Exception : {exception}");
                TextExtender.ShowErrorMessageBox("ErrorMsg", exception.Message, "Error");
            }
        }

        /// <summary>
        /// Builds a wildcard matcher from the text. For the "Resource" table, it matches the
        /// workCode property of resources and then takes every activity on a matched resource. For
        /// "Activity", it matches the activity's own property, and a null value never matches. Any
        /// other table matches nothing.
        /// </summary>
        protected virtual SearchWork SearchMoveWorkActivities(string tableName, string workCode, string text)
        {
            SearchWork searchWork = new SearchWork(tableName, workCode, text);
            var resources = Model.GetResources();
            var isTextMatch = WildcardPattern.CreateMatcher(text);

            Func<Activity, bool> isMatch;
            if (tableName == "Resource")
            {
                var matchedResourceCodes = resources
                    .Where(r => isTextMatch(r.GetPropValue(workCode)?.ToString() ?? ""))
                    .Select(r => r.ResourceCode)
                    .ToHashSet();
                isMatch = (a) => matchedResourceCodes.Contains(a.ResourceCode);
            }
            else if (tableName == "Activity")
            {
                isMatch = (a) =>
                {
                    var value = a.GetPropValue(workCode);
                    return value != null && isTextMatch(value.ToString() ?? "");
                };
            }
            else
            {
                isMatch = (_) => false;
            }

            // The join drops activities whose ResourceCode has no resource. Results are ordered by
            // the resource's DisplayOrder, then by StartTime.
            searchWork.Activities = Model.Activities.Where(a => isMatch(a))
                .Join(resources, a => a.ResourceCode, r => r.ResourceCode, (a, r) => new { a, r })
                .OrderBy(a => a.r.DisplayOrder).ThenBy(a => a.a.StartTime)
                .Select(a => a.a).ToList();

            return searchWork;
        }

        /// <summary>
        /// Starting at the cursor, tries at most Activities.Count entries, advancing past any that
        /// have no node. It returns null when none has a node, leaving the cursor moved once per
        /// entry tried.
        /// </summary>
        protected virtual VcNode FindMoveWorkNode(SearchWork searchWork)
        {
            for (int i = 0; i < searchWork.Activities.Count; i++)
            {
                VcNode node = this.GetNode(searchWork.Current);
                if (node != null)
                    return node;

                searchWork.AddIndex();
            }

            return null;
        }

        /// <summary>
        /// Equal old and new values are ignored. With highlighting on and a node selected, only the
        /// first selected activity's highlight color changes and the method returns. Otherwise the
        /// activity color changes from the old value to the new one.
        /// </summary>
        protected virtual void ColorComboLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            ChangingEventArgs ea = (ChangingEventArgs)e;
            if (ea.OldValue.Equals(ea.NewValue))
                return;

            string color = ea.NewValue.ToString();
            string oldColor = ea.OldValue.ToString();

            if (highlightToggleSwitchItem.Checked)
            {
                List<string> nodeIds = mainGantt.GetSelectNodeIds();

                if (nodeIds != null && nodeIds.Count > 0)
                {
                    VcNode vcNode = mainGantt.GetNodeByID(nodeIds.First());
                    Activity activity = GetActivity(vcNode);
                    if (activity != null)
                    {
                        UpdateHighlightColor(activity, color);
                        return;
                    }
                }
            }

            ChangeActivityColor(color, oldColor);
        }

        protected virtual void PropertyComboLookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            ChangingEventArgs eventArgs = (ChangingEventArgs)e;
            if (eventArgs.OldValue == eventArgs.NewValue)
                return;

            // Only "bottom" and "side" have an effect: they hide or show the side property panel.
            // Other values are ignored, and nothing changes unless the property view is checked.
            if (propertyViewBtn.Checked)
            {
                if (eventArgs.NewValue.ToString() == "bottom")
                {
                    propertyDockPanel.Visibility = DockVisibility.Hidden;
                }
                else if (eventArgs.NewValue.ToString() == "side")
                {
                    propertyDockPanel.Visibility = DockVisibility.Visible;
                }
            }
        }

        protected virtual void CurveSearchBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Lists the item codes loaded for the curve caption, pre-checking those already
            // selected.
            var gridData = new Dictionary<KeyValuePair<string, string>, bool>();

            foreach (var item in Model.LoadItemCodes(curveText.Caption))
            {
                var value = item.Key;

                bool isChecked = false;
                if (_selectedItems.Contains(value))
                    isChecked = true;

                gridData.Add(item, isChecked);
            }

            var form = new ChartSelectListForm(TextExtender, gridData, false);
            if (form.ShowDialog() == DialogResult.OK)
            {
                // On OK, _selectedItems is replaced by the keys of the form's GridData, and a
                // curve is added to "InventoryChart" for each one before redrawing. The form is
                // disposed whatever the dialog result.
                var keys = form.GridData.Keys;
                _selectedItems = keys.Select(p => p.Key).ToList();
                foreach (var value in _selectedItems)
                {
                    mainGantt.AddHistogramCurve("InventoryChart", value, 1);
                }

                DrawInventoryChartCurve();
            }
            form.Dispose();
        }

        protected virtual void CurveRemoveBtn_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Removes the curve and legend of every selected item, empties the selection and
            // redraws the inventory chart.
            foreach (var value in _selectedItems)
            {
                mainGantt.RemoveHistogramCurve("InventoryChart", value);
                chartLegendPanel.RemoveLegend(value);
            }

            _selectedItems = new List<string>();

            DrawInventoryChartCurve();
        }
    }
}
