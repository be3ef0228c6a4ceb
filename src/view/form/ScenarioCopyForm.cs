/*
 * Dialog that copies one version of a named scenario into a new version with an optional
 * description. The constructor stores the scenario name, its version list and the model, then
 * relabels the controls through the text extender. Load suggests the next version number and fills
 * the source-version list. OK passes the chosen source, new version and description to
 * Model.CopyScenario. On success it sets CopyScenario and SrcScenarioVersion and ends the dialog
 * with OK, so callers read them after the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraLayout;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.view.form
{
    public class ScenarioCopyForm : EscForm
    {
        protected string _srcScenarioName;
        protected string[] _srcScenarioVersions;

        /// <summary>
        /// Set only when the copy succeeds; otherwise it stays null.
        /// </summary>
        public Scenario CopyScenario { get; private set; }
        public string SrcScenarioVersion { get; private set; }

        protected GanttModel Model;

        private IContainer components;
        protected ButtonPanel buttonPanel;
        protected LayoutControl mainPanel;
        protected TextEdit versionTextBoxEdit;
        protected LayoutControlGroup Root;
        protected LayoutControlItem versionTextBox;
        protected ComboBoxEdit srcVersionComboBoxEdit;
        protected TextEdit descriptionTextBoxEdit;
        protected LayoutControlItem srcVersionComboBox;
        protected LayoutControlItem descriptionTextBox;

        public ScenarioCopyForm(ControlTextExtender textExtender, GanttModel model, string name, string[] versions) : base(typeof(ScenarioCopyForm))
        {
            this.InitializeComponent();
            this._textExtender = textExtender;
            this._srcScenarioName = name;
            this._srcScenarioVersions = versions;
            this.Model = model;

            // Each call is skipped when no extender is given, so the designer's Korean texts
            // remain.
            this._textExtender?.UpdateControl(this, "ScenarioCopy");
            this._textExtender?.UpdateControl(this.descriptionTextBox, "ScenarioVersionDescription");
            this._textExtender?.UpdateControl(this.versionTextBox, "ScenarioVersionName");
            this._textExtender?.UpdateControl(this.srcVersionComboBox, "OriginScenarioVersionName");

            this._textExtender?.UpdateControl(this.buttonPanel, "Ok", "Cancel", "Option", "Save");
        }

        private void ScenarioCopyForm_Load(object sender, EventArgs e)
        {
            string newVersion = "";

            // With a single version the suggestion is "1"; otherwise it is the highest numeric
            // version plus one.
            if (_srcScenarioVersions.Length == 1)
            {
                newVersion = "1";
            }
            else
            {
                var v = new List<int>(); 
                var numVersion = 0;
                foreach (var sv in this._srcScenarioVersions)
                {
                    // Non-numeric names such as "MASTER" are skipped; for {"MASTER","1","3"} the
                    // list is {1,3} and the suggestion becomes "4".
                    if (Int32.TryParse(sv, out numVersion)) v.Add(numVersion);
                }
                // If no name parses, FirstOrDefault yields 0, so the suggestion is "1".
                newVersion = (v.OrderByDescending(x => x).FirstOrDefault() + 1).ToString();
            }

            this.versionTextBoxEdit.EditValue = newVersion;

            // Clearing first keeps a repeated Load from listing the versions twice.
            if (this.srcVersionComboBoxEdit.Properties.Items.Count > 0)
            {
                this.srcVersionComboBoxEdit.Properties.Items.Clear();
            }
            this.srcVersionComboBoxEdit.Properties.Items.AddRange(_srcScenarioVersions);
            // Preselects "MASTER" when present, otherwise the first entry.
            var height = Array.IndexOf(_srcScenarioVersions, "MASTER");

            if (height == -1) height = 0;
            this.srcVersionComboBoxEdit.SelectedIndex = height;
        }

        //  버튼 선택 저장
        private void SaveBtn_Click(object sender, EventArgs e)
        {
            var srcScenarioVersion = this.srcVersionComboBoxEdit.SelectedItem?.ToString();
            var newScenarioVersion = this.versionTextBoxEdit.EditValue?.ToString();
            // 저장시 시나리오 버전의 설명 값을 추가
            var newScenarioDescription = this.descriptionTextBoxEdit.EditValue?.ToString() ?? "";

            // Blocks the copy when either the new version or the source is empty.
            if (string.IsNullOrEmpty(newScenarioVersion) || string.IsNullOrEmpty(srcScenarioVersion))
            {
                this._textExtender?.ShowErrorMessageBox("Error", "srcVersionComboBoxEditValidate", "Error", false);
                return;
            }

            var result = Model.CopyScenario(_srcScenarioName, srcScenarioVersion, newScenarioVersion, newScenarioDescription);
            if (result.IsSuccess)
            {
                CopyScenario = result.ResultObject as Scenario;
                SrcScenarioVersion = srcScenarioVersion;

                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this._textExtender?.ShowErrorMessageBox(result.ErrorCode ?? "", result.DetailErrorMessage ?? "", "Error", false); 
                // None keeps the dialog open so the user can correct the input and retry.
                this.DialogResult = DialogResult.None;
            }
        }
        //  버튼 선택
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Attached to the new-version box and the source combo. An empty value cancels the focus
        /// change and shows the text found under the control's name plus "Validate", e.g.
        /// "versionTextBoxEditValidate".
        /// </summary>
        private void BaseEdit_Validating(object sender, CancelEventArgs e)
        {
            var control = (BaseEdit)sender;

            if (string.IsNullOrEmpty(control.EditValue?.ToString()))
            {
                e.Cancel = true;
                control.ErrorText = this._textExtender?.GetString(control.Name + "Validate");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the source combo, new-version box and description box from top to bottom. The
        /// OK button runs SaveBtn_Click and Cancel runs CancelBtn_Click; the save and optional
        /// buttons are hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScenarioCopyForm));
            this.buttonPanel = new ButtonPanel();
            this.mainPanel = new LayoutControl();
            this.versionTextBoxEdit = new TextEdit();
            this.srcVersionComboBoxEdit = new ComboBoxEdit();
            this.descriptionTextBoxEdit = new TextEdit();
            this.Root = new LayoutControlGroup();
            this.versionTextBox = new LayoutControlItem();
            this.descriptionTextBox = new LayoutControlItem();
            this.srcVersionComboBox = new LayoutControlItem();
            ((ISupportInitialize)(this.mainPanel)).BeginInit();
            this.mainPanel.SuspendLayout();
            ((ISupportInitialize)(this.versionTextBoxEdit.Properties)).BeginInit();
            ((ISupportInitialize)(this.srcVersionComboBoxEdit.Properties)).BeginInit();
            ((ISupportInitialize)(this.descriptionTextBoxEdit.Properties)).BeginInit();
            ((ISupportInitialize)(this.Root)).BeginInit();
            ((ISupportInitialize)(this.versionTextBox)).BeginInit();
            ((ISupportInitialize)(this.descriptionTextBox)).BeginInit();
            ((ISupportInitialize)(this.srcVersionComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.EnabledCancelButton = true;
            this.buttonPanel.EnabledOkButton = true;
            this.buttonPanel.EnabledOptionalButton = true;
            this.buttonPanel.EnabledSaveButton = true;
            this.buttonPanel.Location = new System.Drawing.Point(0, 195);
            this.buttonPanel.Name = "buttonPanel1";
            this.buttonPanel.Size = new System.Drawing.Size(264, 39);
            this.buttonPanel.TabIndex = 4;
            this.buttonPanel.TextCancelButton = "취소";
            this.buttonPanel.TextOkButton = "생성";
            this.buttonPanel.TextOptionalButton = "저장";
            this.buttonPanel.TextSaveButton = "저장";
            this.buttonPanel.VisibleCancelButton = true;
            this.buttonPanel.VisibleOkButton = true;
            this.buttonPanel.VisibleOptinalButton = false;
            this.buttonPanel.VisibleSaveButton = false;
            this.buttonPanel.OkClick += new EventHandler(this.SaveBtn_Click);
            this.buttonPanel.CancelClick += new EventHandler(this.CancelBtn_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.versionTextBoxEdit);
            this.mainPanel.Controls.Add(this.srcVersionComboBoxEdit);
            this.mainPanel.Controls.Add(this.descriptionTextBoxEdit);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "layoutControl1";
            this.mainPanel.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(555, 232, 650, 400);
            this.mainPanel.Root = this.Root;
            this.mainPanel.Size = new System.Drawing.Size(264, 195);
            this.mainPanel.TabIndex = 5;
            this.mainPanel.Text = "layoutControl1";
            // 
            // versionTextBoxEdit
            // 
            this.versionTextBoxEdit.Location = new System.Drawing.Point(12, 88);
            this.versionTextBoxEdit.Name = "versionTextBoxEdit";
            this.versionTextBoxEdit.Size = new System.Drawing.Size(240, 24);
            this.versionTextBoxEdit.StyleController = this.mainPanel;
            this.versionTextBoxEdit.TabIndex = 4;
            this.versionTextBoxEdit.Validating += new CancelEventHandler(this.BaseEdit_Validating);
            // 
            // srcVersionComboBoxEdit
            // 
            this.srcVersionComboBoxEdit.Location = new System.Drawing.Point(12, 31);
            this.srcVersionComboBoxEdit.Name = "srcVersionComboBoxEdit";
            this.srcVersionComboBoxEdit.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.srcVersionComboBoxEdit.Size = new System.Drawing.Size(240, 24);
            this.srcVersionComboBoxEdit.StyleController = this.mainPanel;
            this.srcVersionComboBoxEdit.TabIndex = 5;
            this.srcVersionComboBoxEdit.Validating += new CancelEventHandler(this.BaseEdit_Validating);
            // 
            // descriptionTextBoxEdit
            // 
            this.descriptionTextBoxEdit.Location = new System.Drawing.Point(12, 145);
            this.descriptionTextBoxEdit.Name = "descriptionTextBoxEdit";
            this.descriptionTextBoxEdit.Properties.AllowNullInput = DefaultBoolean.False;
            this.descriptionTextBoxEdit.Size = new System.Drawing.Size(240, 24);
            this.descriptionTextBoxEdit.StyleController = this.mainPanel;
            this.descriptionTextBoxEdit.TabIndex = 6;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new BaseLayoutItem[] {
            this.versionTextBox,
            this.descriptionTextBox,
            this.srcVersionComboBox});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(264, 195);
            this.Root.TextVisible = false;
            // 
            // versionTextBox
            // 
            this.versionTextBox.Control = this.versionTextBoxEdit;
            this.versionTextBox.Location = new System.Drawing.Point(0, 57);
            this.versionTextBox.Name = "versionTextBox";
            this.versionTextBox.Size = new System.Drawing.Size(244, 57);
            this.versionTextBox.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.versionTextBox.Text = "신규 시나리오 버전";
            this.versionTextBox.TextLocation = Locations.Top;
            this.versionTextBox.TextSize = new System.Drawing.Size(113, 15);
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.Control = this.descriptionTextBoxEdit;
            this.descriptionTextBox.Location = new System.Drawing.Point(0, 114);
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(244, 61);
            this.descriptionTextBox.Text = "시나리오 버전 설명";
            this.descriptionTextBox.TextLocation = Locations.Top;
            this.descriptionTextBox.TextSize = new System.Drawing.Size(113, 15);
            // 
            // srcVersionComboBox
            // 
            this.srcVersionComboBox.Control = this.srcVersionComboBoxEdit;
            this.srcVersionComboBox.Location = new System.Drawing.Point(0, 0);
            this.srcVersionComboBox.Name = "srcVersionComboBox";
            this.srcVersionComboBox.Size = new System.Drawing.Size(244, 57);
            this.srcVersionComboBox.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 10);
            this.srcVersionComboBox.Text = "원본 시나리오 버전 *";
            this.srcVersionComboBox.TextLocation = Locations.Top;
            this.srcVersionComboBox.TextSize = new System.Drawing.Size(113, 15);
            // 
            // ScenarioCopyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 234);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScenarioCopyForm";
            this.Text = "시나리오 버전 복제";
            this.Load += new EventHandler(this.ScenarioCopyForm_Load);
            ((ISupportInitialize)(this.mainPanel)).EndInit();
            this.mainPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.versionTextBoxEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.srcVersionComboBoxEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.descriptionTextBoxEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.Root)).EndInit();
            ((ISupportInitialize)(this.versionTextBox)).EndInit();
            ((ISupportInitialize)(this.descriptionTextBox)).EndInit();
            ((ISupportInitialize)(this.srcVersionComboBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
