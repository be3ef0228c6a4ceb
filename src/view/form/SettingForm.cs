/*
 * Holds the event handlers and helpers of a settings form with several tabs. Switching to the
 * calendar tab refreshes its preview. A button launches an external configuration editor with
 * elevation, and another, after confirmation, sets the CustomUIRestoreRequested flag. A checkbox
 * shows or hides the unassigned-size editors, and the first two lines of the job format memo are
 * mirrored into two labels. User messages go through the nullable _textExtender, so each dialog is
 * skipped when it is null.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using NLog.Targets;
using NLog.Targets.Wrappers;
using SmartGanttConfiguration.reader;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Text.Json;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraLayout.Utils;

namespace SyncPlanLite.view.form
{
    public partial class SettingForm : EscForm
    {
        #region メソッド

        /// <summary>
        /// 設定タブ切替イベント処理（カレンダータブ表示時にプレビューを更新）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingTabPane_SelectedPageChanged(object sender, DevExpress.XtraBars.Navigation.SelectedPageChangedEventArgs e)
        {
            // Only the calendar page triggers a preview refresh, so other tabs switch without that
            // work.
            if (e.Page == calendarTabPage)
            {
                RefreshCalendarPreview();
            }
        }

        /// <summary>
        /// [ ガント設定タブ ] システム設定ファイル編集ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GanttSystemSettingSimpleButton_Click(object? sender, EventArgs e)
        {
            string directory = JsonConfigurationReader.GetPathWithConfigurationDirectory(AppDomain.CurrentDomain.BaseDirectory);
            string configEditorExe = "SmartGanttSystemConfigSettingForm.exe";
            try
            {
                // UseShellExecute must be true for the "runas" verb to request elevation. If the
                // user declines the prompt or the file is missing, Process.Start throws and the
                // catch below reports it.
                var startInfo = new ProcessStartInfo()
                {
                    FileName = Path.Combine(directory, configEditorExe),
                    UseShellExecute = true,
                    Verb = "runas"           // 管理者権限を要求
                };
                Process.Start(startInfo);
            }
            catch (Exception)
            {
                // Falls back to the literal format when _textExtender or its string is null,
                // filling in the directory and the executable name. With _textExtender null,
                // nothing is shown at all.
                string errorMessage = string.Format(_textExtender?.GetString("GanttSystemSettingErrorMessage") ?? "Error {0} {1}", directory, configEditorExe);
                _textExtender?.ShowErrorMessageBox(errorMessage, "", "Error", false);
            }
        }

        /// <summary>
        /// 指定タブを開く
        /// </summary>
        /// <param name="page"></param>
        public void SetSelectedPage(TabPages page)
        {
            // Casts the enum straight to a tab index, so the TabPages values must follow the order
            // of the pages in settingTabPane.
            settingTabPane.SelectedPageIndex = (int)page;
        }

        /// <summary>
        /// [ ガント設定タブ ] 未割当作業サイズ調整用CHECKチェックボックス変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ganttUnassignedSizeAdjustSizeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool isVisible = ganttUnassignedSizeAdjustSizeCheckBox.Checked;

            UpdateGanttUnassignedSizeItemsVisibility(isVisible);
        }

        /// <summary>
        /// [ ガント設定タブ ] 未割当作業サイズ調整用 表示非表示制御項目
        /// </summary>
        /// <param name="isVisible"></param>
        private void UpdateGanttUnassignedSizeItemsVisibility(bool isVisible)
        {
            // The layout item's Visibility and the editor's own Visible flag are set together so
            // that the item and its control stay in step.
            var visibility = isVisible
                ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            ganttUnassignedSizeTimeScaleRadioGroupItem.Visibility = visibility;
            ganttUnassignedSizeTimeScaleRadioGroup.Visible = isVisible;

            ganttUnassignedSizeCountSpinEditItem.Visibility = visibility;
            ganttUnassignedSizeCountSpinEdit.Visible = isVisible;
        }

        /// <summary>
        /// [ ガント設定タブ ] ジョブ表示フォーマット変更時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActivityLabelMemoEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Splits only on "\r\n", so text separated by bare "\n" stays on one line. For
            // example, "A\r\nB\r\nC" gives "A" and "B" in the two labels, and the third line is
            // ignored.
            var arrayString = activityLabelMemoEdit.Text.Split("\r\n");
            if (arrayString == null)
            {
                return;
            }
            // When there is a single line, the second label is cleared instead of keeping old
            // text.
            this.descriptionLabel1.Text = arrayString.Length > 0 ? arrayString[0] : string.Empty;
            this.descriptionLabel2.Text = arrayString.Length > 1 ? arrayString[1] : string.Empty;
        }
        #endregion

        #region イベント

        private void ganttRestoreCustomUIButton_Click(object sender, EventArgs e)
        {
            // When _textExtender is null the result is null, which fails the Yes check below, so
            // the flag is left unchanged.
            var result = _textExtender?.ShowMessageBox(
                "RestoreCustomUIConfirm",
                "RestoreCustomUI",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning,
                false,
                null);

            if (result != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            // Only records the request. The completion message follows directly after this flag is
            // set.
            CustomUIRestoreRequested = true;
            _textExtender?.ShowMessageBox(
                "RestoreCustomUIComplete",
                "RestoreCustomUI",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                false,
                null);
        }

        private void dropDownButton1_Click(object sender, EventArgs e)
        {
            // The sender must be a DropDownButton, or the cast throws. Nothing opens unless a
            // drop-down control is attached. The handler below repeats this logic for the second
            // button.
            var dropDownButton = (DevExpress.XtraEditors.DropDownButton)sender;
            if (dropDownButton.DropDownControl != null)
            {
                dropDownButton.ShowDropDown();
            }
        }

        private void dropDownButton2_Click(object sender, EventArgs e)
        {
            var dropDownButton = (DevExpress.XtraEditors.DropDownButton)sender;
            if (dropDownButton.DropDownControl != null)
            {
                dropDownButton.ShowDropDown();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container only on an explicit dispose, then lets
            // the base form clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
