/*
 * Builds histogram legends and the sub-resource capacity and usage chart, handles keyboard
 * shortcuts and the mouse back and forward buttons, and runs the ribbon handlers for scenarios,
 * scheduling, date moves and zoom. For the sub-resource chart, AddSubResourceChartCurve creates
 * one usage curve per code, and DrawSubResourceChart fills the capacity and usage values and then
 * scales the axis. The date-move handlers call CaptureViewPosition first, move SyncGanttView, and
 * then move OrderGantt and UnassignedGantt to the same date when those exist. The zoom handlers
 * copy the main view's scale or factor onto those two gantts and store it in UserConfig.Gantt.
 * Model, mainGantt and UserConfig are shared by all of these handlers.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using NETRONIC.XGantt;
using SmartGanttConfiguration.system;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.view.form;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;

namespace SyncPlanLite
{
    public partial class SmartGanttForm : XtraUserControl
    {
        /// <summary>
        /// Recalculates every sub-resource usage in the model before drawing, so the chart reflects
        /// current data. When the node has no activity, nothing is drawn. When the activity has
        /// neither sub-resource code, the chart's curves are removed so that curves from a
        /// previously selected activity do not stay on screen.
        /// </summary>
        protected virtual void RecalcSubResourceUsage(VcNode node)
        {
            Model.RecalcSubResourceUsages();
            Activity activity = GetActivity(node);
            if (activity == null)
                return;
            string resourceCode;
            string subResourseCode;
            resourceCode = activity.GetSubResourceCode();
            subResourseCode = activity.GetSubResource2Code();
            if (string.IsNullOrEmpty(resourceCode) && string.IsNullOrEmpty(subResourseCode))
            {
                mainGantt.RemoveAllHistogramCurve("SubResourceChart");
                return;
            }
            DrawSubResourceChart(resourceCode, subResourseCode);
        }

        /// <summary>
        /// Rebuilds the legend panel from the curves of the active histogram, adding one entry per
        /// kept curve in collection order with its line colour; w is passed through unchanged to
        /// AddLegend.
        /// </summary>
        public virtual void DrawChartLegend(int w = 0)
        {
            chartLegendPanel.RemoveLegend(null);
            VcHistogram histogram = mainGantt.GetActiveHistogram();
            string activeHistogramName = histogram.Name;
            foreach (VcCurve c in histogram.CurveCollection)
            {
                // The curves named Capacity and Capacity2, and any curve whose name contains
                // BaseLine, never get a legend entry.
                if (c.Name == "Capacity" || c.Name == "Capacity2" || c.Name.Contains("BaseLine"))
                    continue;
                // In the human chart, the FixedQuantity curve gets an entry only when
                // IsSingleCurveExceptBaseCurve reports true for that chart.
                if (activeHistogramName == "HumanChart")
                    if (!mainGantt.IsSingleCurveExceptBaseCurve("HumanChart"))
                        if (c.Name == "FixedQuantity")
                            continue;

                // This check applies to every histogram, not only the custom chart, because it
                // also returns true whenever no selected node maps to an activity.
                if (IsCustomChartGuideValueCurve(activeHistogramName, c.Name))
                    continue;
                string legend = GetChartLegendLabel(activeHistogramName, c.Name);
                chartLegendPanel.AddLegend(legend, c.LineColor, w);
            }
            // An inventory chart that ends up with no entries shows one placeholder entry with
            // transparent colour and the localized NoEssentialMaterials text.
            if(activeHistogramName == "InventoryChart" && chartLegendPanel.Count == 0)
                chartLegendPanel.AddLegend(TextExtender.GetString("NoEssentialMaterials"), Color.Transparent, w);
        }

        /// <summary>
        /// Returns true, meaning "leave out of the legend", when the first selected node has no
        /// activity, whatever the histogram. For CustomChart it also returns true when the curve
        /// name is not among the values of the selected activity item's attribute dictionary.
        /// Example: with values {A1, B2}, curve C3 in CustomChart gives true, while C3 in another
        /// chart gives false.
        /// </summary>
        private bool IsCustomChartGuideValueCurve(string activeHistogramName, string curveName)
        {
            VcNode node = mainGantt.GetFirstSelectNode();
            Activity activity = GetActivity(node);
            if (activity == null)
                return true;
            // The dictionary values are loaded into a set for the membership test, so repeated
            // values collapse into one.
            HashSet<string> guideValueItemCodeS = new HashSet<string>(activity.Item.GetAttrDictionary().Values);
            if (activeHistogramName == "CustomChart" && !guideValueItemCodeS.Contains(curveName))
                return true;
            return false;
        }

        /// <summary>
        /// Maps a curve name to its display text for the given histogram and falls back to the
        /// curve name itself whenever no better name is found.
        /// </summary>
        protected virtual string GetChartLegendLabel(string activeHistogramName, string curveName)
        {
            switch (activeHistogramName)
            {
                case "InventoryChart":
                    List<InventoryTrend> trends = Model.GetInventoryTrend(curveName);
                    // The trend list may be null; the ?. operator then yields null, and the raw
                    // item code is used as the label.
                    var trend = trends?.Find(t => t.ItemCode == curveName);
                    if (trend != null && !string.IsNullOrWhiteSpace(trend.ItemName))
                        return trend.ItemName;
                    else
                        return curveName;
                case "HumanChart":
                    if (curveName == "FixedQuantity")
                        return TextExtender.GetString("FixedQuantity");
                    // Human chart curve names carry a division code and a skill code, which are
                    // recovered here and used as the key for the human resource lookup.
                    string divisionCode = Boh.GetDivisionCodeByCurveName(curveName);
                    string skillCode = Boh.GetSkillCodeByCurveName(curveName);
                    var humanKey = new KeyValuePair<string, string>(divisionCode, skillCode);
                    var humans = Model.GetHumanResources(humanKey);
                    var human = humans?.FirstOrDefault();
                    var name = Model.GetDivisionName(human?.DivisionCode);
                    // With a matching resource that has a skill code, the label is the model's
                    // division name, two spaces, then the skill code; otherwise it is the raw
                    // division code, two spaces, then the skill code.
                    if (human != null && !string.IsNullOrWhiteSpace(human.SkillCode))
                        return $"{name}  {human.SkillCode}";
                    else
                        return $"{divisionCode}  {skillCode}";
                case "SubResourceChart":
                    // When the code is missing, TryGetValue leaves subResource null, so the label
                    // falls back to the curve name.
                    Model.SubResources.TryGetValue(curveName, out var subResource);
                    return subResource?.ResourceName ?? curveName;
                default:
                    return curveName;
            }
        }

        /// <summary>
        /// True when the named histogram already holds a curve with this name.
        /// </summary>
        public virtual bool IsSameCurve(string histogramName, string curveName) => mainGantt.GetHistogramByName(histogramName).CurveCollection.CurveByName(curveName) != null;

        /// <summary>
        /// Does nothing when both codes are empty, so existing curves stay. Otherwise it clears the
        /// sub-resource chart and adds one usage curve per non-empty code: the first code is paired
        /// with the Capacity curve and the second with Capacity2.
        /// </summary>
        public virtual void AddSubResourceChartCurve(string subResourceCode, string subResource2Code)
        {
            if (string.IsNullOrEmpty(subResourceCode) && string.IsNullOrEmpty(subResource2Code))
                return;
            this.MainGantt.RemoveAllHistogramCurve("SubResourceChart");
            VcCurveCollection curveCollection = this.MainGantt.GetHistogramByName("SubResourceChart").CurveCollection;
            SetupSubResourceCurve(curveCollection, subResourceCode, "Capacity");
            SetupSubResourceCurve(curveCollection, subResource2Code, "Capacity2");
        }

        private void SetupSubResourceCurve(VcCurveCollection curveCollection, string resourceCode, string capacityName)
        {
            if (string.IsNullOrEmpty(resourceCode))
                return;
            // The curve is created by name through the gantt and then fetched back from the
            // collection, so later lookups by resource code find it.
            this.MainGantt.AddHistogramCurve("SubResourceChart", resourceCode, (short)2);
            VcCurve curve = curveCollection.CurveByName(resourceCode);
            // The first fill reference fills between the curve and the axis with a lightened copy
            // of its line colour. The second fills between the curve and its paired capacity curve
            // with red backward hatching, which marks usage above capacity.
            curve.FillReference1Name = "VC_AXIS";
            curve.FillReference1BackgroundColor = ControlPaint.LightLight(curve.LineColor);
            curve.FillReference2Name = capacityName;
            curve.FillReference2Pattern = VcFillPattern.Backward_Diagonal_Hatch;
            curve.FillReference2BackgroundColor = GanttColors.Red;
        }

        /// <summary>
        /// Writes both capacity curves, redraws both usage curves, and sets the numeric scale to
        /// the largest value plus one. Example: capacities 5 and 3 with usage peaks 4 and 7 give a
        /// capacity maximum of 5 and a scale of max(7, 5) + 1 = 8.
        /// </summary>
        public virtual void DrawSubResourceChart(string subResourceCode, string subResource2Code)
        {
            if (string.IsNullOrEmpty(subResourceCode) && string.IsNullOrEmpty(subResource2Code))
                return;
            VcCurveCollection curveCollection = this.mainGantt.GetHistogramByName("SubResourceChart").CurveCollection;
            Decimal resourceMaxCapacity = SetSubResourceCapaCurve(curveCollection, subResourceCode, "Capacity");
            resourceMaxCapacity = Math.Max(resourceMaxCapacity, SetSubResourceCapaCurve(curveCollection, subResource2Code, "Capacity2"));
            Decimal resourceMaxUsage = Math.Max(Math.Max(DrawSubResourceUsageCurve(curveCollection, subResourceCode, subResourceCode, subResource2Code), DrawSubResourceUsageCurve(curveCollection, subResource2Code, subResourceCode, subResource2Code)), resourceMaxCapacity) + 1;
            this.mainGantt.SetActiveHistogramNumericScale(resourceMaxUsage, true);
        }

        /// <summary>
        /// Writes the sub-resource quantity as a single value at the scenario start time and
        /// returns it. A resource the model does not find gives "0" and 0. An empty code returns 0
        /// without touching the curve.
        /// </summary>
        private Decimal SetSubResourceCapaCurve(VcCurveCollection curveCollection, string resourceCode, string capacityName)
        {
            if (string.IsNullOrEmpty(resourceCode))
                return 0;
            Resource resource = Model.GetSubResource(resourceCode);
            VcCurve capaCurve = GetCapaCurve(curveCollection, capacityName);
            capaCurve.SetValues(Model.ActiveScenario.StartTime, resource?.Quantity.ToString() ?? "0");
            return (decimal)(resource?.Quantity ?? 0);
        }

        /// <summary>
        /// Clears the usage curve for one code and sets one value per usage entry at its start
        /// time, then returns the peak quantity. The two sub-resource codes are used only to
        /// rebuild the curves when this code's curve does not exist yet.
        /// </summary>
        private Decimal DrawSubResourceUsageCurve(VcCurveCollection curveCollection, string resourceCode, string subResourceCode, string subResource2Code)
        {
            if (string.IsNullOrEmpty(resourceCode))
                return 0;
            var humanUsageDatas = Model.GetSubResourceUsage(resourceCode);
            VcCurve curve = curveCollection.CurveByName(resourceCode);
            if (curve == null)
            {
                // Rebuilding recreates the curves for both codes, and the lookup is then repeated
                // so that the new curve is used.
                AddSubResourceChartCurve(subResourceCode, subResource2Code);
                curve = curveCollection.CurveByName(resourceCode);
            }
            curve?.Clear();
            humanUsageDatas.ForEach(h => curve?.SetValues(h.StartTime, $"{h.Quantity}"));
            return humanUsageDatas.Max(h => h.Quantity);
        }

        /// <summary>
        /// Handles the control's keyboard shortcuts before child controls see them. Only the
        /// special combination and Alt+Left/Right return true; every other key, including ones
        /// acted on here, is still passed to the base handler at the end.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                try
                {
                    // A trailing slash is appended to the configured documentation address; only
                    // an absolute, well-formed result is opened, and any other value is logged.
                    string url = $"{SystemConfig.DocsUrl}/";

                    if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    {
                        // UseShellExecute lets the operating system open the address in the
                        // default browser instead of trying to start it as an executable.
                        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    }
                    else
                    {
                        _log.Error($"Invalid URL: {url}");
                    }
                }
                catch (Exception ex)
                {
                    _log.Error($"Failed to open URL: {ex.Message}");
                }
            }
            // This combination is consumed here: the method returns true so no other handler acts
            // on it.
            if ((int)keyData == 196729) // ctrl + shift + F10
            {
                UserConfig.SetDM();
                ExportUserConfiguration();
                SetDM();
                return true;
            }
            else
            {
                // The modifier bits are stripped so the switch matches the bare key, and each case
                // then tests the modifiers it needs. Example: Ctrl+Z arrives as Control|Z and
                // becomes Z.
                Keys keyCode = keyData & ~(Keys.Shift | Keys.Control | Keys.Alt);
                switch (keyCode)
                {
                    // Escape clears the cut state whatever modifiers are held.
                    case Keys.Escape:
                        ClipBoard.CutClear(this);
                        break;
                    case Keys.Z:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            Undo();
                        }
                        break;
                    case Keys.Y:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            Redo();
                        }
                        break;
                    case Keys.X:
                        // Ctrl+X, Ctrl+V and Ctrl+C are left to the focused text editor when one
                        // has focus, so normal text clipboard behaviour keeps working in edit
                        // boxes.
                        if ((keyData & Keys.Control) == Keys.Control && !IsTextEditingControlFocused())
                        {
                            GanttCommandModule.Cut();
                        }
                        break;
                    case Keys.V:
                        if ((keyData & Keys.Control) == Keys.Control && !IsTextEditingControlFocused())
                        {
                            Paste();
                        }
                        break;
                    case Keys.Q:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            SetPointerMode();
                        }
                        break;
                    case Keys.W:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            SetPanningMode();
                        }
                        break;
                    case Keys.E:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            SetEditMode(true);
                        }
                        break;
                    case Keys.S:
                        // Saving through the shortcut is allowed only while the save button is
                        // enabled.
                        if ((keyData & Keys.Control) == Keys.Control && saveBtn.Enabled)
                        {
                            ExecuteCommand(new SaveCommand(this));
                        }
                        break;
                    case Keys.R:
                        // The selected node ids are read on any R press; Ctrl+R then opens the
                        // edit command for the first selected node when that node is found.
                        var nodeIds = mainGantt.GetSelectNodeIds();
                        if ((keyData & Keys.Control) == Keys.Control && nodeIds.Count > 0)
                        {
                            VcNode node = mainGantt.GetNodeByID(nodeIds.First());
                            if (node != null)
                            {
                                ExecuteCommand(new ActivityEditCommand(this, GetActivity(node), false));
                            }
                        }
                        break;
                    case Keys.C:
                        if ((keyData & Keys.Control) == Keys.Control && !IsTextEditingControlFocused())
                        {
                            VcGroupCollection groups = mainGantt.GroupCollection;
                            groups.SelectGroups(VcGroupSelectionType.All);
                            // Ctrl+C also selects all groups and, when the main gantt is the
                            // active control and has groups, puts the first group's name on the
                            // system clipboard before the gantt copy runs.
                            if (ActiveControl?.Name == mainGantt.Name && groups.Count > 0)
                            {
                                Clipboard.SetText(groups.FirstGroup().Name);
                            }
                            GanttCommandModule.Copy();
                        }
                        break;
                    case Keys.D:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            gridViewBtn.Checked = !gridViewBtn.Checked;
                        }
                        break;
                    // Ctrl zooms the time scale and Alt zooms the row height; when both are held,
                    // Ctrl wins because it is tested first. The same holds for the key below.
                    case Keys.Oem6:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            ZoomInTimeScale();
                        }
                        else if ((keyData & Keys.Alt) == Keys.Alt)
                        {
                            ZoomInHeightScale();
                        }
                        break;
                    case Keys.Oem4:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            ZoomOutTimeScale();
                        }
                        else if ((keyData & Keys.Alt) == Keys.Alt)
                        {
                            ZoomOutHeightScale();
                        }
                        break;
                    // Ctrl+0 fits the whole plan into view, and Alt+0 resets the zoom factor.
                    case Keys.D0:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            SetViewAll();
                        }
                        else if ((keyData & Keys.Alt) == Keys.Alt)
                        {
                            ZoomInit();
                        }
                        break;
                    case Keys.G:
                        if ((keyData & Keys.Control) == Keys.Control && gridViewBtn.Enabled)
                        {
                            gridViewBtn.Checked = !gridViewBtn.Checked;
                        }
                        break;
                    case Keys.F:
                        if ((keyData & Keys.Control) == Keys.Control)
                        {
                            moveWorkTextBox.PerformClick();
                        }
                        break;
                    // Alt+Left and Alt+Right step back and forward through the saved view
                    // positions and are consumed, so the arrow key does nothing else.
                    case Keys.Left:
                        if ((keyData & Keys.Alt) == Keys.Alt)
                        {
                            MoveToPreviousViewPosition();
                            return true;
                        }
                        break;
                    case Keys.Right:
                        if ((keyData & Keys.Alt) == Keys.Alt)
                        {
                            MoveToNextViewPosition();
                            return true;
                        }
                        break;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Maps the mouse's back and forward buttons, delivered as WM_APPCOMMAND, onto the same
        /// view-position history as Alt+Left/Right.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_APPCOMMAND)
            {
                // The command sits in the high word of lParam; masking with 0xFFF drops the device
                // bits above it.
                long cmd = (m.LParam.ToInt64() >> 16) & 0xFFF;
                if (cmd == APPCOMMAND_BROWSER_BACKWARD || cmd == APPCOMMAND_BROWSER_FORWARD)
                {
                    if (cmd == APPCOMMAND_BROWSER_BACKWARD)
                    {
                        MoveToPreviousViewPosition();
                    }
                    else
                    {
                        MoveToNextViewPosition();
                    }
                    // A result of 1 marks the message as handled, and returning skips the base
                    // handler.
                    m.Result = new IntPtr(1);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Finds the window holding native focus and maps it to a WinForms control. FromChildHandle
        /// covers native child windows that have no control of their own, such as the inner edit
        /// box of an editor. The method then walks up the parent chain and returns true on the
        /// first text box, combo box or DevExpress BaseEdit. Example: focus inside a BaseEdit's
        /// inner editor reaches the BaseEdit and gives true.
        /// </summary>
        private static bool IsTextEditingControlFocused()
        {
            IntPtr focusedHandle = GetFocus();
            Control focusedControl = Control.FromHandle(focusedHandle) ?? Control.FromChildHandle(focusedHandle);
            while (focusedControl != null)
            {
                if (focusedControl is TextBoxBase || focusedControl is ComboBox || focusedControl is BaseEdit)
                    return true;
                focusedControl = focusedControl.Parent;
            }
            return false;
        }

        protected virtual void DataAccessRightBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The access-right form is shown without blocking this control.
            new AccessRightForm(this, TextExtender, SystemConfig, Model).Show();
        }

        protected virtual void OpenLatestScenarioBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The ribbon setting chooses the query: the latest scenario in the operation schedule,
            // the latest run-plan scenario, or the latest scenario in general.
            var createUser = SystemConfig.Ribbon.OpenLatestScenarioBtnCriteria;
            RequestArgs result;
            if (createUser == OpenLatestScenarioBtnCriteria.op)
                result = Model.GetLatestScenarioInOperationSchedule();
            else if(createUser == OpenLatestScenarioBtnCriteria.RunPlan)
                result = Model.LoadLatestRunPlanScenario();
            else
                result = Model.GetLatestScenario();

            if (!result.IsSuccess)
            {
                // A failed query shows its error code, or "Error" when it has none, and stops.
                TextExtender.ShowErrorMessageBox(result.ErrorCode ?? "Error", result.DetailErrorMessage ?? "", "Error");
                return;
            }
            var scenario = (Scenario)result.ResultObject;
            // A null or empty scenario means nothing met the criteria, and the open plan is left
            // alone.
            if (scenario == null || scenario.IsEmpty())
            {
                TextExtender.ShowErrorMessageBox("NoScenarioMeetsCriteria", "", "Error");
                return;
            }
            _log.Info("OpenLatestScenarioBtn_ItemClick : SetActiveScenario");
            // The scenario in use is saved before SetActiveScenario replaces it, so it can be put
            // back afterwards.
            var openScenario = Model.ActiveScenario;
            Model.SetActiveScenario(scenario);
            ExecuteCommand(new SearchCommand(this, false));
            // Cancelled at its save question, the search keeps the open plan: its scenario is put back.
            if (Model.Dirty)
            {
                Model.SetActiveScenario(openScenario);
                // The scenario buttons are reset for the search use after the old scenario is
                // restored.
                InitScenarioButtons(ControlUseType.Search);
            }
        }

        protected virtual void SelectScenarioBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExecuteCommand(new SearchCommand(this, true));
        }

        protected virtual void ScheduleBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Scheduling needs a loaded scenario; otherwise a warning message box is shown.
            if (!Model.Loaded())
            {
                TextExtender.ShowMessageBox("선택한 시나리오가 없습니다.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Only one schedule form is kept open: an existing one is activated and brought to the
            // front. The type comparison is exact, so a form of a derived type is not reused.
            foreach (Form form in Application.OpenForms)
                if (form.GetType() == typeof(ScheduleForm))
                {
                    form.Activate();
                    form.BringToFront();
                    return;
                }
            NewScheduleForm(true).Show();
        }

        /// <summary>
        /// Runs a reschedule through a schedule form that does not write a log. The control is
        /// disabled and covered by an overlay while it runs, and both are undone when the run
        /// completes or fails to start.
        /// </summary>
        protected virtual void RescheduleBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Enabled = false;
            // The overlay handle is kept in a field so the completion handler closes the same
            // overlay.
            SplashScreenHandler = SplashScreenManager.ShowOverlayForm(this);
            SetStatusMsg("Rescheduling");
            var scheduleForm = NewScheduleForm(false);
            // The handler is attached before Reschedule is called, so a completion raised during
            // the run still reaches it. The handler reloads the plan through the search command
            // only when the form reports success.
            scheduleForm.EngineWorkerRunWorkerCompleted += (completedSender, completeArgs) =>
            {
                this.Enabled = true;
                SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
                if (!scheduleForm.Result)
                    return;
                PopupInformationNotification("RescheduleComplete");
                ExecuteCommand(new SearchCommand(this, false));
            };
            // When Reschedule reports false, cleanup is done here, so the control does not stay
            // disabled under the overlay.
            if (!scheduleForm.Reschedule())
            {
                this.Enabled = true;
                SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
            }
        }

        public ScheduleForm NewScheduleForm(bool writeLog) => new ScheduleForm(this, writeLog);

        protected virtual void ScenarioConfirmBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Model.Loaded())
            {
                TextExtender.ShowMessageBox("NoScenarioSelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Confirming the scenario asks for a Yes answer first; any other answer leaves the
            // scenario unconfirmed.
            if (TextExtender.ShowMessageBox("ConfirmCurrentScenarioMsg", "ScenarioConfirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The wait cursor covers the ScenarioFinal call and is reset after either outcome.
            Cursor.Current = Cursors.WaitCursor;
            var result = Model.ScenarioFinal();
            if (result.IsSuccess)
                PopupInformationNotification("ScenarioConfirmMsg");
            else
                TextExtender.ShowErrorMessageBox(result.ErrorCode ?? "Error", result.DetailErrorMessage ?? "", "Error");
            Cursor.Current = Cursors.Default;
        }

        protected virtual Scenario GetActiveScenario() => Model.ActiveScenario;

        protected virtual void MovePreviousDayBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The current position is captured first so that back navigation can return to it. The
            // new date is one day before the current left edge of the main view.
            CaptureViewPosition();
            var (leftDate, _) = SyncGanttView.GetCurrentViewDates();
            DateTime date = leftDate.AddDays(-1);
            SyncGanttView.MoveDate(date);
            OrderGantt?.MoveDate(date);
            UnassignedGantt?.MoveDate(date);
        }

        protected virtual void MoveTodayBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            CaptureViewPosition();
            // When the main view cannot move to today, a message is shown and the other gantts are
            // not moved either, so all views keep the same date.
            if (!SyncGanttView.MoveDate(DateTime.Today))
            {
                TextExtender.ShowMessageBox("UnableMove", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            OrderGantt?.MoveDate(DateTime.Today);
            UnassignedGantt?.MoveDate(DateTime.Today);
        }

        protected virtual void MoveNextDayBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            CaptureViewPosition();
            var (leftDate, _) = SyncGanttView.GetCurrentViewDates();
            DateTime date = leftDate.AddDays(1);
            SyncGanttView.MoveDate(date);
            OrderGantt?.MoveDate(date);
            UnassignedGantt?.MoveDate(date);
        }

        protected virtual void MoveBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            CaptureViewPosition();
            // The target date comes from the date picker; as with today, a failed move on the main
            // view leaves the other gantts where they are.
            DateTime date = this.MoveDatePickerValue;
            if (!SyncGanttView.MoveDate(date))
            {
                TextExtender.ShowMessageBox("UnableMove", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            OrderGantt?.MoveDate(date);
            UnassignedGantt?.MoveDate(date);
        }

        public virtual void ZoomInTimeScale()
        {
            // The main view zooms first and returns its new unit width. The left date is read
            // after that zoom, so the other gantts are aligned to the zoomed view.
            int mainUnitWidth = SyncGanttView.ZoomInTimeScale();
            var (leftDate, _) = SyncGanttView.GetCurrentViewDates();
            SetZoomScale(mainUnitWidth, leftDate);
        }

        public virtual void ZoomOutTimeScale()
        {
            int mainUnitWidth = SyncGanttView.ZoomOutTimeScale();
            var (leftDate, _) = SyncGanttView.GetCurrentViewDates();
            SetZoomScale(mainUnitWidth, leftDate);
        }

        /// <summary>
        /// Copies the main view's active time scale name and unit width onto the other gantts,
        /// stores the width in the user settings, and then moves those gantts to leftDate so their
        /// left edges match the main view.
        /// </summary>
        public virtual void SetZoomScale(int mainUnitWidth, DateTime leftDate)
        {
            OrderGantt?.SetActiveTimeScale(SyncGanttView.GetActiveTimeScaleName(), 0, mainUnitWidth);
            UnassignedGantt?.SetActiveTimeScale(SyncGanttView.GetActiveTimeScaleName(), 0, mainUnitWidth);
            UserConfig.Gantt.TimeScaleUnitWidth = mainUnitWidth;
            OrderGantt?.MoveDate(leftDate);
            UnassignedGantt?.MoveDate(leftDate);
        }

        protected virtual void ZoomInTimeBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZoomInTimeScale();
        }

        protected virtual void ZoomOutTimeBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZoomOutTimeScale();
        }

        protected virtual void ViewAllBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetViewAll();
        }

        /// <summary>
        /// Fits a date range into all views. The range is the scenario's start and end unless the
        /// configured criteria chooses the schedule range, or the schedule range excluding
        /// read-only items, and that range is available. The range is then widened by the
        /// configured extra hours on each side.
        /// </summary>
        public virtual void SetViewAll()
        {
            DateTime startTime = Model.ActiveScenario.StartTime;
            DateTime endTime = Model.ActiveScenario.EndTime;
            int extraHour = SystemConfig.ViewAllExtraHour;
            switch (SystemConfig.ViewAllCriteria)
            {
                case ViewAllCriteria.schedule:
                    if(ScheduleStartEnd != null)
                    {
                        startTime = ScheduleStartEnd.StartTime;
                        endTime = ScheduleStartEnd.EndTime;
                    }
                    break;
                case ViewAllCriteria.sch_exRO:
                    if(ScheduleStartEndExceptReadOnly != null)
                    {
                        startTime = ScheduleStartEndExceptReadOnly.StartTime;
                        endTime = ScheduleStartEndExceptReadOnly.EndTime;
                    }
                    break;
                default:
                    break;
            }
            // Example: a schedule from 08:00 to 18:00 with 2 extra hours becomes 06:00 to 20:00.
            startTime = startTime.AddHours(-1 * extraHour);
            endTime = endTime.AddHours(extraHour);
            SyncGanttView.FitDateRangeIntoView(startTime, endTime, TimeSpan.FromMinutes(10));
            OrderGantt?.FitRangeIntoView(startTime, endTime, 10);
            UnassignedGantt?.FitRangeIntoView(startTime, endTime, 10);
            // The unit width the main view ends with is stored, so the user settings match the
            // fitted view.
            UserConfig.Gantt.TimeScaleUnitWidth = SyncGanttView.GetActiveTimeScaleUnitWidth(0);
        }

        protected virtual void ZoomInHeightBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZoomInHeightScale();
        }

        protected virtual void ZoomOutHeightBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZoomOutHeightScale();
        }

        protected virtual void ZoomInitBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ZoomInit();
        }

        protected virtual void ZoomInHeightScale()
        {
            // ZoomOutHeightScale passes -50, the negative of this value; the view history is
            // invalidated after the row height changes.
            mainGantt.SetRowHeight(50);
            InvalidateViewHistory();
        }

        protected virtual void ZoomOutHeightScale()
        {
            mainGantt.SetRowHeight(-50);
            InvalidateViewHistory();
        }

        protected virtual void ZoomInBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each press raises the zoom factor by 10, for example from 100 to 110. The other
            // gantts get the same factor, and their heights are then recalculated for it.
            short factor = (short)(SyncGanttView.ZoomFactor + 10);
            SyncGanttView.SetZoomFactor(factor);
            OrderGantt?.SetZoomFactor(factor);
            UnassignedGantt?.SetZoomFactor(factor);
            UserConfig.Gantt.ZoomFactor = factor;
            SetUnassignedGanttHeight();
            SetOrderGanttHeight();
            InvalidateViewHistory();
        }

        protected virtual void ZoomOutBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            short factor = (short)(SyncGanttView.ZoomFactor - 10);
            SyncGanttView.SetZoomFactor(factor);
            OrderGantt?.SetZoomFactor(factor);
            UnassignedGantt?.SetZoomFactor(factor);
            // Unlike zoom-in, this stores the factor read back from the main view after setting
            // it, rather than the computed value.
            UserConfig.Gantt.ZoomFactor = SyncGanttView.ZoomFactor;
            SetUnassignedGanttHeight();
            SetOrderGanttHeight();
            InvalidateViewHistory();
        }

        protected virtual void ZoomInit()
        {
            // A factor of 100 is the reset value, and it is applied to all three gantts.
            short factor = 100;
            SyncGanttView.SetZoomFactor(factor);
            OrderGantt?.SetZoomFactor(factor);
            UnassignedGantt?.SetZoomFactor(factor);
            UserConfig.Gantt.ZoomFactor = SyncGanttView.ZoomFactor;
            SetUnassignedGanttHeight();
            SetOrderGanttHeight();
            InvalidateViewHistory();
        }

        protected virtual void RecalcBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The module's body recalculates the activity selected on the SyncGantt view.
            ScheduleModule.Recalculate();
            // After recalculation, every node is refreshed, not only the updated ones, followed by
            // the gantt tasks and the grid.
            RefreshNodes(updatedOnly: false);
            RefreshSyncGanttTasks();
            RefreshGrid(true);
        }

        protected virtual void ActivityRefreshBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExecuteCommand(new ActivityRefreshCommand(this));
        }

        /// <summary>
        /// Updates every violating activity on an editable resource, one at a time, and returns
        /// false with a notice when there is none. Activities whose update is refused are recorded
        /// by id so later queries leave them out. The nodes and the grid are refreshed once, after
        /// the loop ends.
        /// </summary>
        public virtual bool RefreshViolationActivities()
        {
            IEnumerable<Activity> activities;
            activities = this.Model.GetActivities((Func<Activity, bool>)((a) =>
            {
                return a.IsViolation && this.Model.IsEditableResource(a.ResourceCode);
            }));
            if (!activities.Any())
            {
                this.PopupInformationNotification("NoSortActivity");
                return false;
            }
            // Each fix can clear or cause other violations, so the violation list is queried again
            // after every update. Activities that UpdateActivity refuses are skipped on later
            // passes.
            var skipped = new HashSet<long>();
            while (activities.Any())
            {
                Activity activity = activities.First();
                VcNode node = this.mainGantt.GetNodeByID(activity.Id);
                if (!this.UpdateActivity(node, true, "")) skipped.Add(activity.Id);
                // The violation flag of the processed activity is checked again before the next
                // query, so an activity that is now clear drops out of the list.
                this.Model.CheckViolation(activity);
                activities = this.Model.GetActivities((Func<Activity, bool>)((a) =>
                {
                    return a.IsViolation && this.Model.IsEditableResource(a.ResourceCode) && !skipped.Contains(a.Id);
                }));
            }
            this.RefreshNodes(true, true);
            this.RefreshGrid(true);
            return true;
        }

        protected virtual void CalcInvBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Inventory trends are cleared and fully recalculated, the gantt's auxiliary data is
            // redrawn from them, and the control is put into modify mode.
            statusMsg.Caption = "재고 재계산중";
            Model.ClearInventoryTrends();
            Model.CalculateInventoryTrend();
            RefreshSyncGanttAuxData();
            SetModifyMode(true);
        }

        protected void InvGridBtn_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Showing the inventory grid also checks the inventory chart button; hiding the grid
            // leaves that button as it is.
            if (invGridToggleSwitch.Checked)
            {
                ShowInvGridPanel();
                invChartBtn.Checked = invGridToggleSwitch.Checked;
            }
            else
                HideInvGridPanel();
        }
        public void InvGridOrientationSwitch_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // The detail switch is enabled only while the orientation switch is checked, and
            // unchecking orientation also turns detail off. The grid is searched again only while
            // it is shown.
            if (invGridOrientationSwitch == null) return;

            if (invGridShowDetailSwitch != null)
            {
                invGridShowDetailSwitch.Enabled = invGridOrientationSwitch.Checked;
                if (!invGridOrientationSwitch.Checked)
                    invGridShowDetailSwitch.Checked = false;
            }

            if (invGridToggleSwitch.Checked)
                InventoryGridModule.SearchInvGrid();
        }

        public void InvGridShowDetailSwitch_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // A change of the detail switch re-runs the grid search only when the orientation
            // switch is checked and the grid is shown.
            if (invGridOrientationSwitch?.Checked == true && invGridToggleSwitch.Checked)
                InventoryGridModule.SearchInvGrid();
        }
    }
}
