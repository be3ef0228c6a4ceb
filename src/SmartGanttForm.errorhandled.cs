/*
 * Handles the main form's error reporting, crash recovery, event actions, ribbon state and hybrid
 * view switching. Gantt errors and failed data loads end in SendErrorReport, which asks the user,
 * writes the system configuration in encrypted form and hands off to the crash reporter. AutoSave
 * writes the encrypted model to a temporary file that is then renamed, and RecoverAutoSave reads
 * that file back at start. The `_doRecovering` flag keeps AutoSave idle while a recovery runs. In
 * the hybrid view, the panel visibilities and checked buttons are saved on entry into
 * `_preHybridPanelVisibilities` and `_preHybridButtonRestoreActions`, and restored when the last
 * hybrid item is unchecked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToastNotifications;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using NLog;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.util.file;
using SyncPlanLite.view;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using Timer = System.Threading.Timer;

namespace SyncPlanLite
{
    public partial class SmartGanttForm
    {
        /// <summary>
        /// Marks the selected activities as copied and puts their ids on the clipboard. Nodes with
        /// progress above zero, nodes that resolve to no Activity, and read-only activities are
        /// skipped. If every node is filtered out, an empty id list is still added to ClipBoard.
        /// </summary>
        public void Copy()
        {
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            var selectNodes = mainGantt.GetSelectNodes();
            if (selectNodes.Count == 0)
                return;

            List<long> copyActIds = new List<long>();

            // `!(progress > 0)` keeps nodes whose progress is zero or negative. `OfType<Activity>`
            // drops nulls and other types before `ReadOnly` is read.
            foreach (Activity act in selectNodes.Where(node => !(mainGantt.GetProgress(node) > 0)).Select(node => GetActivity(node)).OfType<Activity>().Where(activity => !activity.ReadOnly))
            {
                act.SetIsCopied(true);
                copyActIds.Add(act.Id);
            }

            ClipBoard.Add(copyActIds);
        }

        /// <summary>
        /// Handles errors raised by the Gantt control. The return status is set to vcRetStatFalse
        /// before logging, so that value is what gets logged. The current call stack is then
        /// written frame by frame, and an error report is offered with its default prompt.
        /// </summary>
        protected virtual void Gantt_ErrorOccuring(object sender, NETRONIC.XGantt.VcErrorOccuringEventArgs e)
        {
            e.ReturnStatus = NETRONIC.XGantt.VcReturnStatus.vcRetStatFalse;

            NETRONIC.XGantt.VcGantt gantt = (NETRONIC.XGantt.VcGantt)sender;
            _log.Error("error occuring  Gantt " + gantt.Name);
            _log.Error(e);
            _log.Error(e.ReturnStatus);
            _log.Error($"{e.Code} {e.Text}");

            // Passing true asks for file name, line and column info. These show up only where
            // debug symbols are available.
            StackTrace stackTrace = new StackTrace(true);
            foreach (StackFrame stackFrame in stackTrace.GetFrames())
            {
                _log.Error("Filename: {0} Method: {1} Line: {2} Column: {3}  ",
                    stackFrame.GetFileName(),
                    stackFrame.GetMethod(),
                    stackFrame.GetFileLineNumber(),
                    stackFrame.GetFileColumnNumber());
            }

            SendErrorReport();
        }

        /// <summary>
        /// Returns true only when the crash reporter says the report was sent. If reporting is
        /// switched off in a non-null UserConfig, a plain error box is shown and nothing is sent. A
        /// null UserConfig does not block the report. With showErrorReportMessage false, the Yes/No
        /// question is skipped.
        /// </summary>
        public bool SendErrorReport(bool recoverFileSaved = false, bool showErrorReportMessage = true)
        {
            if (UserConfig != null && !UserConfig.IsErrorReporting())
            {
                ShowErrorMessageBox(recoverFileSaved);
                return false;
            }

            if (showErrorReportMessage && ShowErrorReportMessageBox(recoverFileSaved) != DialogResult.Yes)
                return false;

            // The active scenario is logged first, so it is part of the log that goes out with the
            // report.
            if (!Model.ActiveScenario.IsEmpty())
            {
                _log.Error("SearchGantt SelectScenario: {0} (Segment: {1})", Model.ActiveScenario.GetLabel(), Model.ActiveScenario.Segment);
            }

            if (Model.LoginUser != null)
            {
                _crashReport.SetUserId(Model.LoginUser.LoginId);
            }

            if (SystemConfig != null)
            {
                // The system configuration is exported encrypted next to the executable so it can
                // go along with the report.
                string configFile = SmartGanttConfiguration.reader.JsonConfigurationReader.GetSystemConfigFullPath(AppDomain.CurrentDomain.BaseDirectory);
                try
                {
                    // The inner finally decrypts the in-memory config again even if Export throws,
                    // so the running program keeps using plain values. Any exception is only
                    // logged, and the report is still sent.
                    SystemConfig.SetEncrypt();
                    try
                    {
                        SmartGanttConfiguration.reader.JsonConfigurationReader.Export(configFile, SystemConfig);
                    }
                    finally
                    {
                        SystemConfig.SetDecrypt();
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, e);
                }
            }

            if (_crashReport.SendErrorReport())
            {
                PopupInformationNotification("ErrorReportingCompleted");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Error box used when reporting is off. recoverFileSaved appends a note that a recovery
        /// file was written.
        /// </summary>
        public void ShowErrorMessageBox(bool recoverFileSaved = false)
        {
            string displayString = TextExtender.GetString("UnhandledError");
            if (recoverFileSaved)
            {
                displayString += TextExtender.GetString("RecoverFileSaved");
            }

            TextExtender.ShowMessageBox(displayString, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, null);
        }

        /// <summary>
        /// Builds the same text as ShowErrorMessageBox, adds the reporting question, and returns
        /// the user's Yes/No choice.
        /// </summary>
        public DialogResult ShowErrorReportMessageBox(bool recoverFileSaved = false)
        {
            string displayString = TextExtender.GetString("UnhandledError");
            if (recoverFileSaved)
            {
                displayString += TextExtender.GetString("RecoverFileSaved");
            }

            displayString += TextExtender.GetString("ErrorReportingQuestion");

            return TextExtender.ShowMessageBox(displayString, "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false, null);
        }

        /// <summary>
        /// Writes the model to the autosave file. Returns false during a recovery, while data is
        /// loading, when nothing has changed, or when writing fails.
        /// </summary>
        public bool AutoSave()
        {
            if (_doRecovering)
                return false;

            if (Model.LoadingData)
                return false;

            if (!Model.IsDirty())
                return false;

            try
            {
                // The old file is removed first because File.Move throws when the target name
                // already exists.
                DeleteAutoSave();
                // The process id in the temporary name keeps two running instances from writing
                // the same temp file.
                string tempFilename = $"{Constants.AutoSaveFileName}.{System.Diagnostics.Process.GetCurrentProcess().Id}.tmp";
                try
                {
                    // The model is written to the temporary file and then renamed. A failed write
                    // therefore never leaves a half-written file under the autosave name.
                    EncryptedJsonFile.Write(tempFilename, Model, aesEncrypt);
                    File.Move(tempFilename, Constants.AutoSaveFileName);
                }
                finally
                {
                    // The temp file still exists only if the write or the move failed, so this
                    // cleans up after a failure.
                    if (File.Exists(tempFilename))
                        File.Delete(tempFilename);
                }
            }
            catch (Exception e)
            {
                _log.Error($"Exception occurred while autosave  : {e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Signature matching a System.Threading timer callback. It runs on a pool thread, not the
        /// UI thread.
        /// </summary>
        protected void AutoSaveCallback(object _)
        {
            AutoSave();
        }

        public void DeleteAutoSave()
        {
            if (File.Exists(Constants.AutoSaveFileName))
                File.Delete(Constants.AutoSaveFileName);
        }

        /// <summary>
        /// Offers to restore the autosave file when it exists. A zero-length file is deleted
        /// without asking. If the file cannot be read or decrypted, or lacks scenario name, version
        /// or login id, the user is told the recovery was abandoned and the file stays on disk.
        /// Once the question has been asked, the file is deleted whatever the answer.
        /// </summary>
        public virtual void RecoverAutoSave()
        {
            if (!File.Exists(Constants.AutoSaveFileName))
                return;

            if (new FileInfo(Constants.AutoSaveFileName).Length == 0L)
            {
                File.Delete(Constants.AutoSaveFileName);
                return;
            }

            ShowAutoSaveTooltip();

            // From here on AutoSave returns false, so a timer tick cannot overwrite the file being
            // read. Every exit path resets the flag.
            _doRecovering = true;
            // The current data is cleared before the file is read, whatever the user chooses
            // afterwards.
            ClearAllData(false);

            // auto save file read
            GanttModel recoverModel = null;
            try
            {
                string encryptedStr = File.ReadAllText(Constants.AutoSaveFileName);
                string decryptStr = aesEncrypt.AESDecrypt256(encryptedStr);

                recoverModel = DeserializeObject(decryptStr, JsonSerializerSettings);
                if (recoverModel == null)
                {
                    _doRecovering = false;
                    PopupErrorNotification("AbandonRecover");
                    return;
                }
            }
            catch (Exception)
            {
                _doRecovering = false;
                PopupErrorNotification("AbandonRecover");
                return;
            }

            // Null-conditional reads let a model with no scenario or login user end in the abandon
            // path below instead of throwing.
            var name = recoverModel.ActiveScenario?.Name;
            var version = recoverModel.ActiveScenario?.Version;
            var userId = recoverModel.LoginUser?.LoginId;
            var userName = recoverModel.LoginUser?.Name;

            if (name == null || version == null || userId == null)
            {
                _doRecovering = false;
                PopupErrorNotification("AbandonRecover");
                return;
            }

            // A missing user name is shown as an empty string. A missing login id aborts the
            // recovery.
            var message = LoadRecoverFileMessage(name, version, userId, userName ?? "");
            string caption = TextExtender.GetString("RecoverAutoSave");

            var result = XtraMessageBox.Show(message, caption, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // After the model is swapped in, the logger, timer, config settings, Gantt, ribbon
                // and hybrid view are rebuilt from it in this order.
                Model = recoverModel;
                
                // Takes the highest fixed-update sequence over all activities, or 0 when there are
                // none. For example, sequences 3, 7 and 5 give 7, which is passed to
                // MfgOrder.EnsureMoFixedSequenceAtLeast.
                var maxSequence = Model.Activities.Select(a => a.GetMoFixedUpdatedSeq()).DefaultIfEmpty(0).Max();
                MfgOrder.EnsureMoFixedSequenceAtLeast(maxSequence);
                
                Model.RecoverLogger();
                Model.RecoverTimer();
                ApplyModelConfigSettings();
                InitializeGantt(true);
                UpdateGantt();
                UpdateRibbon(Model.GetScenarioAccess(), ControlUseType.Search);
                InitHybridView();
                // The recovered plan holds edits the database does not have: it stays unsaved.
                SetModifyMode(true);
                XtraMessageBox.Show(TextExtender.GetString("ApplyRecoverFile"), caption, MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }

            DeleteAutoSave();
            _doRecovering = false;
        }

        /// <summary>
        /// Deserializes to GanttModelClassType and not to GanttModel directly, so a derived form
        /// can choose the concrete model type. `as` yields null for any other type, and
        /// RecoverAutoSave treats null as an abandoned recovery.
        /// </summary>
        protected virtual GanttModel DeserializeObject(string decryptStr, JsonSerializerSettings jsonSerializerSettings)
        {
            if (jsonSerializerSettings != null)
            {
                return JsonConvert.DeserializeObject(decryptStr, GanttModelClassType, jsonSerializerSettings) as GanttModel;
            }
            else
            {
                return JsonConvert.DeserializeObject(decryptStr, GanttModelClassType) as GanttModel;
            }
        }

        /// <summary>
        /// Arguments fill the localized template in this order: 0 name, 1 version, 2 last write
        /// time of the autosave file in local time, 3 login id, 4 user name.
        /// </summary>
        protected string LoadRecoverFileMessage(string name, string version, string userId, string userName)
        {
            DateTime fileTimeStamp = File.GetLastWriteTime(Constants.AutoSaveFileName);
            return string.Format(TextExtender.GetString("LoadRecoverFile"), name, version, fileTimeStamp, userId,
                userName);
        }

        /// <summary>
        /// Shows a tooltip for one second, starting 150 pixels left of the form's centre.
        /// </summary>
        protected void ShowAutoSaveTooltip()
        {
            var toolTipController = new ToolTip();
            toolTipController.Show(TextExtender.GetString("CheckRecoverFile"), this,
                new Point(Width / 2 - 150, Height / 2),
                1000);
        }

        /// <summary>
        /// Runs configured actions in array order and stops at the first one that returns false. A
        /// null or empty array returns true. An action with an unknown type leaves the previous
        /// result unchanged.
        /// </summary>
        public bool ExecuteEventActions(SmartGanttConfiguration.info.EventAction[] eventActions, EventArgs e, Activity activity, Resource resource)
        {
            if (eventActions == null)
                return true;

            bool result = true;
            foreach (var eventAction in eventActions)
            {
                switch (eventAction.Type)
                {
                    case "ShowMessage":
                        result = ExecuteEventActionShowMessage(eventAction.GetShowMessageArg(), e, activity, resource);
                        break;

                    case "ExecuteSql":
                        result = ExecuteEventActionSql(eventAction.GetExecuteSqlArg(), e, activity, resource);
                        break;
                }

                if (result == false)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Shows a configured question box whose text has entity column placeholders filled from
        /// the activity and resource. OK or Yes returns true. Cancel or No returns false and also
        /// cancels a pending node modify or node create event.
        /// </summary>
        public bool ExecuteEventActionShowMessage(SmartGanttConfiguration.info.ShowMessageArg showMessage, EventArgs e, Activity activity, Resource resource)
        {
            // The Buttons text is looked up as a MessageBoxButtons field name, case-sensitive. For
            // example, "YesNo" finds the field, while an unknown name gives null and falls back to
            // OKCancel.
            FieldInfo info = typeof(MessageBoxButtons).GetField(showMessage.Buttons);

            string message = showMessage.Message;
            List<object> instances = new List<object> { activity, resource };
            // Empty quote strings insert values as they are. The SQL path passes single quotes
            // instead.
            string displayMessage = SmartGanttConfiguration.util.GeneralRegex.EntityColumnMessage(message, instances, "", "");

            var buttons = (MessageBoxButtons?)info?.GetValue(null) ?? MessageBoxButtons.OKCancel;
            var result = TextExtender.ShowMessageBox(displayMessage, "Question", buttons, MessageBoxIcon.Question, false, null);

            // Any other result, such as Abort, Retry or Ignore, also returns false but leaves the
            // event status untouched.
            switch (result)
            {
                case DialogResult.OK:
                case DialogResult.Yes:
                    return true;

                case DialogResult.Cancel:
                case DialogResult.No:
                    if (e is NodeModifyingEventArgs) // 연계)원인) 연계 - 원인/결과로 이동시 취소 처리
                    {
                        ((NodeModifyingEventArgs)e).ReturnStatus = NETRONIC.XGantt.VcReturnStatus.vcRetStatFalse;
                    }
                    else if (e is NETRONIC.XGantt.VcNodeCreatingEventArgs) // 간트차트에서 작업 생성 취소
                    {
                        ((NETRONIC.XGantt.VcNodeCreatingEventArgs)e).ReturnStatus = NETRONIC.XGantt.VcReturnStatus.vcRetStatFalse;
                    }

                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs a configured SQL statement after placeholders are replaced with single-quoted
        /// entity values. If DisplayMessage is off, only the success flag is returned. Otherwise a
        /// success or failure message with an OK button is shown.
        /// </summary>
        public bool ExecuteEventActionSql(SmartGanttConfiguration.info.ExecuteSqlArg executeSql, EventArgs e, Activity activity, Resource resource)
        {
            var sql = executeSql.Sql;
            List<object> instances = new List<object> { activity, resource };
            var displayMessage = SmartGanttConfiguration.util.GeneralRegex.EntityColumnMessage(sql, instances, "'", "'");

            var isSuccess = Model.ExecuteSql(displayMessage);

            if (!executeSql.DisplayMessage)
            {
                return isSuccess;
            }

            if (isSuccess)
            {
                var showMessage = new SmartGanttConfiguration.info.ShowMessageArg(executeSql.SuccessMessage, "OK");
                // The message box result is ignored here. The return value depends only on the SQL
                // outcome.
                ExecuteEventActionShowMessage(showMessage, e, activity, resource);
                return true;
            }

            else
            {
                var showMessage = new SmartGanttConfiguration.info.ShowMessageArg(executeSql.FailureMessage, "OK");
                // On failure, the node modify or create event is cancelled whatever button was
                // pressed.
                ExecuteEventActionShowMessage(showMessage, e, activity, resource);

                if (e is NodeModifyingEventArgs) // 연계)원인) 연계 - 원인/결과로 이동시 취소 처리
                {
                    ((NodeModifyingEventArgs)e).ReturnStatus = NETRONIC.XGantt.VcReturnStatus.vcRetStatFalse;
                }
                else if (e is NETRONIC.XGantt.VcNodeCreatingEventArgs) // 간트차트에서 작업 생성 취소
                {
                    ((NETRONIC.XGantt.VcNodeCreatingEventArgs)e).ReturnStatus = NETRONIC.XGantt.VcReturnStatus.vcRetStatFalse;
                }

                return false;
            }
        }

        /// <summary>
        /// Passes every selected node that resolves to an Activity to a delete command, run through
        /// ExecuteCommand.
        /// </summary>
        protected virtual void ActivityDeleteBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mainGantt.IsEmptySelectNodeIds())
                return;

            var deleteActivities = mainGantt.GetSelectNodes()
                .Select(node => GetActivity(node))
                .OfType<Activity>()
                .ToList();

            ExecuteCommand(new ActivityDeleteCommand(this, deleteActivities));
        }

        /// <summary>
        /// The node page needs both the visible flag and at least one selected node. The chart page
        /// depends only on the two chart buttons and ignores the flag.
        /// </summary>
        protected virtual void VisibleRibbonPage(bool visible)
        {
            nodeRibbonPage.Visible = visible && mainGantt.GetSelectedNodeCollection().Count > 0;
            chartRibbonPage.Visible = humanChartBtn.Checked || invChartBtn.Checked;
        }

        /// <summary>
        /// Since Hand shares its value with Error and Stop, Warning with Exclamation, and
        /// Information with Asterisk, those aliases map to the same images. None and any other
        /// value return null.
        /// </summary>
        public static Image GetImage(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    return Properties.Resources.notify_cancel_64x64;
                case MessageBoxIcon.Warning:
                    return Properties.Resources.notify_warning_64x64;
                case MessageBoxIcon.Question:
                    return Properties.Resources.notify_question_64x64;
                case MessageBoxIcon.Information:
                    return Properties.Resources.notify_information_64x64;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Check items that share a Description form one group. Checking one unchecks the first
        /// other item of that group in the popup menu. The ribbon layout or minimized state is then
        /// taken from the Classic or AutoHide item.
        /// </summary>
        protected void RibbonLayoutBarCheckItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem barCheckItem = (PermissionBarCheckItem)sender;

            string groupCode = barCheckItem.Description;
            var sameGroupItem = displayRibbonPopupMenu.ItemLinks.Select(x => x.Item)
                .FirstOrDefault(item => item.Description == groupCode && item.Name != barCheckItem.Name);

            if (barCheckItem.Checked &&
                sameGroupItem != null)
            {
                if (sameGroupItem is PermissionBarCheckItem checkItem && checkItem.Checked)
                {
                    checkItem.Checked = false;
                }
            }

            if (IsLayoutRibbonItem(barCheckItem))
            {
                // 레이아웃
                ribbon.CommandLayout = ribbonClassicBarCheckItem.Checked ? CommandLayout.Classic : CommandLayout.Simplified;
            }
            else if (IsAutoHideRibbonItem(barCheckItem))
            {
                ribbon.Minimized = ribbonAutoHideBarCheckItem.Checked;
            }
        }

        protected bool IsLayoutRibbonItem(PermissionBarCheckItem item)
        {
            return item == ribbonClassicBarCheckItem || item == ribbonSimplifiedBarCheckItem;
        }

        protected bool IsAutoHideRibbonItem(PermissionBarCheckItem item)
        {
            return item == ribbonAutoHideBarCheckItem || item == ribbonShowBarCheckItem;
        }

        protected void Ribbon_MinimizedChanged(object sender, EventArgs e)
        {
            // Persists the state into UserConfig. UserConfig must not be null when the ribbon
            // raises this event.
            UserConfig.Ribbon.Minimized = ribbon.Minimized;
            SetRibbonMinimizeButton();
        }

        protected void Ribbon_CommandLayoutChanged(object sender, CommandLayoutChangedEventArgs e)
        {
            // The ribbon enum is cast directly to the configuration enum, so both must keep
            // matching numeric values.
            UserConfig.Ribbon.CommandLayout = (SmartGanttConfiguration.user.RibbonConfiguration.RibbonLayout)ribbon.CommandLayout;
            SetRibbonLayoutButton();
        }

        protected void Ribbon_CustomizationFormShowing(object sender, CustomizationFormShowingEventArgs e)
        {
            // A handler is attached each time the form is shown, so the ribbon settings are
            // exported when that customization form closes.
            e.CustomizationForm.FormClosed += new FormClosedEventHandler(CustomizationForm_FormClosed);
        }

        public void CustomizationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ExportRibbonSettings();
        }

        /// <summary>
        /// Returns without sending when performance reporting is turned off in a non-null
        /// UserConfig.
        /// </summary>
        public void SendPerformanceLog()
        {
            if (UserConfig != null && !UserConfig.IsPerformanceReporting())
                return;

            if (Model.LoginUser != null)
            {
                _crashReport.SetUserId(Model.LoginUser.LoginId);
            }

            _crashReport.SendPerformanceLog();
        }

        /// <summary>
        /// Routes toast clicks by notification id: the performance notice turns performance
        /// reporting off, and the load failure notice opens its details.
        /// </summary>
        protected void ToastNotificationsManagerOnActivated(object sender, ToastNotificationEventArgs e)
        {
            string notificationID = e.NotificationID.ToString();
            if (notificationID == "PerformanceLogMsg")
                PerformanceNotifier_Click();
            else if (notificationID == "FailLoadData")
                ShowFailLoadData();
        }

        public void PerformanceNotifier_Click()
        {
            UserConfig.Gantt.PerformanceReporting = false;
            SetPerformanceConfig();
        }

        /// <summary>
        /// Shows load failure details in a two-button form. Nothing is shown when the details are
        /// blank. The first button sends a report without the question box and closes the form only
        /// if sending succeeded.
        /// </summary>
        private void ShowFailLoadData()
        {
            string failLoadDataDetail = Model.GetLoadSpecifics();

            if (string.IsNullOrWhiteSpace(failLoadDataDetail))
                return;

            string messageBoxMessage = TextExtender.GetString("FailLoadDataDetail") + Environment.NewLine +
                                       Environment.NewLine + failLoadDataDetail + Environment.NewLine + Environment.NewLine;

            using MessageForm form = new MessageForm(messageBoxMessage, MessageForm.Warning, "오류보고", "닫기");

            form.SetOkClickEvent((sender, e) =>
            {
                if (SendErrorReport(showErrorReportMessage: false)) // 오류보고 동의
                    form.Close();
            });

            form.ShowDialog();
        }

        /// <summary>
        /// Checking a hybrid item first saves the state to restore later, then unchecks every
        /// button that conflicts with the hybrid view and opens a tab for the item. Unchecking only
        /// closes that item's tab.
        /// </summary>
        public virtual void HybridViewBtn_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (!(sender is PermissionBarCheckItem item))
                return;

            SetHybridRibbonPageGroupEnabled();

            if (item.Checked)
            {
                // 마지막 버튼 체크 전 상태 저장.
                SnapshotPreHybridStateIfNeeded();

                // Inside this branch item.Checked is true, so each of these assignments sets
                // false.
                gridViewBtn.Checked = !item.Checked;
                customUIBtn.Checked = !item.Checked;

                multiDataGridBtn.Checked = !item.Checked;
                multiDataGrid.GetBarToggleSwitchItem1().Checked = !item.Checked;
                multiDataGrid.GetBarToggleSwitchItem2().Checked = !item.Checked;

                invGridToggleSwitch.Checked = !item.Checked;

                hybridView.OpenTab(item.Name);
                SetHybridViewVisible();
            }
            else
            {
                hybridView.CloseTab(item.Name);
            }
        }

        /// <summary>
        /// Counts checked BarCheckItems across all groups of the hybrid ribbon page.
        /// </summary>
        public int GetHybridCheckedItemCount()
        {
            return HybridRibbonPage.Groups.Sum(group =>
                group.ItemLinks.Count(a => a.Item is BarCheckItem item && item.Checked));
        }

        public void SetHybridRibbonPageGroupEnabled()
        {
            hybridRibbonPageGroup.Enabled = GetHybridCheckedItemCount() > 0;
        }

        /// <summary>
        /// Leaves the hybrid view only when no hybrid item is still checked. The saved panel
        /// visibilities are restored, the hybrid panel goes back to bottom docking and is hidden,
        /// and the Gantt is shown again.
        /// </summary>
        public void HideHybridView()
        {
            if (GetHybridCheckedItemCount() != 0)
                return;

            hybridView.ResetView();
            hybridViewPanel.Visible = false;

            SaveDockLayoutFlag = false;
            // Begin and End wrap the panel changes in one layout update, and the finally makes
            // sure End runs even if a step throws.
            UpdateDockLayoutBegin();
            try
            {
                RestorePreHybridPanelVisibilities();

                // 하이브리드 dock 비움 -> 평소 상태로 복귀
                hybridDockPanel.Dock = DockingStyle.Bottom;
                // The layout is saved while the hybrid panel is docked at the bottom, before it is
                // hidden.
                SaveDockLayout();
                hybridDockPanel.Visibility = DockVisibility.Hidden;

                hybridViewPanel.Visible = false;
                ganttPanelControl.Visible = true;
            }
            finally
            {
                UpdateDockLayoutEnd();
            }

            // Posted to the message queue so the dock manager reinitializes after the current
            // layout pass.
            BeginInvoke(new Action(() => dockManager1.ForceInitialize()));

            // Visible/Dock 이 최종 확정된 뒤 버튼 복원
            if (_preHybridButtonRestoreActions != null)
            {
                // The field is cleared before posting, so a later snapshot starts fresh. The
                // posted closure keeps its own copy of the list.
                var actions = _preHybridButtonRestoreActions;
                _preHybridButtonRestoreActions = null;
                // Posted after the ForceInitialize call above, so the buttons are re-checked after
                // it in queue order. Each action is guarded so one failure does not stop the rest.
                BeginInvoke(new Action(() =>
                {
                    foreach (var action in actions)
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception ex)
                        {
                            _log.Error($"Pre-hybrid button restore failed: {ex}");
                        }
                    }
                }));
            }

            SaveDockLayoutFlag = true;
        }

        protected void HybridBarToggleSwitchItem_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            SetHybridViewVisible();
        }

        /// <summary>
        /// Takes the snapshot only once. Later calls do nothing until
        /// RestorePreHybridPanelVisibilities clears the dictionary, so switching between hybrid
        /// items keeps the state from before the first one.
        /// </summary>
        private void SnapshotPreHybridStateIfNeeded()
        {
            if (_preHybridPanelVisibilities != null)
                return;

            _preHybridPanelVisibilities = new Dictionary<DockPanel, DockVisibility>
            {
                { gridDockPanel, gridDockPanel.Visibility },
                { propertyDockPanel, propertyDockPanel.Visibility },
                { subGridDockPanel, subGridDockPanel.Visibility },
                { resourcePropertyDockPanel, resourcePropertyDockPanel.Visibility },
            };

            // 하이브리드로 전환하면서 강제로 꺼지는 버튼들의 체크 상태를 저장해두고
            // 하이브리드에서 빠질 때 복원 한다.
            var subToggle1 = multiDataGrid.GetBarToggleSwitchItem1();
            var subToggle2 = multiDataGrid.GetBarToggleSwitchItem2();
            // Only buttons that were checked get a restore action. Buttons that were unchecked are
            // left alone when the hybrid view closes.
            var actions = new List<Action>();

            if (multiDataGridBtn.Checked)
                actions.Add(() => multiDataGridBtn.Checked = true);
            if (gridViewBtn.Checked)
                actions.Add(() => gridViewBtn.Checked = true);
            if (customUIBtn.Checked)
                actions.Add(() => customUIBtn.Checked = true);
            if (invGridToggleSwitch.Checked)
                actions.Add(() => invGridToggleSwitch.Checked = true);
            if (subToggle1.Checked)
                actions.Add(() => subToggle1.Checked = true);
            if (subToggle2.Checked)
                actions.Add(() => subToggle2.Checked = true);

            _preHybridButtonRestoreActions = actions;
        }

        /// <summary>
        /// Applies the saved visibilities and clears the dictionary, so the next entry into the
        /// hybrid view takes a new snapshot.
        /// </summary>
        private void RestorePreHybridPanelVisibilities()
        {
            if (_preHybridPanelVisibilities == null)
                return;

            foreach (var kv in _preHybridPanelVisibilities)
                kv.Key.Visibility = kv.Value;

            _preHybridPanelVisibilities = null;
        }

        /// <summary>
        /// Switches the main area to the hybrid view. The hybrid toggle decides the split: when
        /// checked, the Gantt stays visible with the hybrid panel docked below it; otherwise the
        /// hybrid panel fills the area and the Gantt is hidden.
        /// </summary>
        public virtual void SetHybridViewVisible()
        {
            SnapshotPreHybridStateIfNeeded();

            var showGanttControl = hybridBarToggleSwitchItem.Checked;

            // 평소 상태 → 하이브리드 전환
            hybridViewPanel.Visible = true;
            hybridViewPanel.BringToFront();
            hybridView.Visible = true;

            // 하이브리드와 쓰지 말아야 할 버튼들 체크 끄기
            gridViewBtn.Checked = false;
            customUIBtn.Checked = false;
            multiDataGridBtn.Checked = false;
            multiDataGrid.GetBarToggleSwitchItem1().Checked = false;
            multiDataGrid.GetBarToggleSwitchItem2().Checked = false;
            invGridToggleSwitch.Checked = false;

            SaveDockLayoutFlag = false;
            UpdateDockLayoutBegin();
            try
            {
                // 전환 전에 패널들 상태 기억
                var gridVisibility = gridDockPanel.Visibility;
                var propertyVisibility = propertyDockPanel.Visibility;
                var subGridVisibility = subGridDockPanel.Visibility;
                var resourceVisibility = resourcePropertyDockPanel.Visibility;

                // Loading the layout can change panel visibilities, so the values captured just
                // above are put back after it.
                LoadDockLayout();
                hybridDockPanel.Visibility = DockVisibility.Visible;

                if (showGanttControl)
                {
                    ganttPanelControl.Visible = true;
                    hybridDockPanel.Dock = DockingStyle.Bottom;
                }
                else
                {
                    ganttPanelControl.Visible = false;
                    hybridDockPanel.Dock = DockingStyle.Fill;
                }

                gridDockPanel.Visibility = gridVisibility;
                propertyDockPanel.Visibility = propertyVisibility;
                subGridDockPanel.Visibility = subGridVisibility;
                resourcePropertyDockPanel.Visibility = resourceVisibility;
            }
            finally
            {
                UpdateDockLayoutEnd();
            }

            BeginInvoke(new Action(() => dockManager1.ForceInitialize()));

            SaveDockLayoutFlag = true;
        }

        /// <summary>
        /// Hides the hybrid view, restores the saved panel visibilities and drops the saved button
        /// restore actions without running them.
        /// </summary>
        public void ClearHybridView()
        {
            hybridViewPanel.Visible = false;
            ganttPanel.Visible = true;

            hybridView.HybridViewBtnChecked(false);

            RestorePreHybridPanelVisibilities();
            _preHybridButtonRestoreActions = null;
        }

        /// <summary>
        /// True only when the system config enables the hybrid view and also reports a web
        /// connection.
        /// </summary>
        public bool ConnectHybridView()
        {
            return SystemConfig.HybridView.Visible && SystemConfig.Web.IsConnected;
        }
    }
}
