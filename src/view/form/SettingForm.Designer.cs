namespace SyncPlanLite.view.form
{
    partial class SettingForm
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Navigation.TabPane settingTabPane;
        private DevExpress.XtraBars.Navigation.TabNavigationPage ganttTabPage;
        private DevExpress.XtraBars.Navigation.TabNavigationPage calendarTabPage;
        private DevExpress.XtraBars.Navigation.TabNavigationPage activityLabelTabPage;
        private SyncPlanLite.view.control.ButtonPanel buttonPanel;
        // Gantt page
        private DevExpress.XtraLayout.LayoutControl ganttLayoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup ganttRoot;
        private DevExpress.XtraEditors.LabelControl versionLabel;
        private DevExpress.XtraEditors.CheckEdit ganttUnassignedSizeAdjustSizeCheckBox;
        private DevExpress.XtraEditors.RadioGroup ganttUnassignedSizeTimeScaleRadioGroup;
        private DevExpress.XtraEditors.SpinEdit ganttUnassignedSizeCountSpinEdit;
        private DevExpress.XtraGrid.GridControl divisionColorGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView divisionColorGridView;
        private DevExpress.XtraGrid.Columns.GridColumn colDivision;
        private DevExpress.XtraGrid.Columns.GridColumn colColor;
        private DevExpress.XtraEditors.SimpleButton ganttSystemSettingSimpleButton;
        private DevExpress.XtraEditors.SimpleButton ganttRestoreCustomUIButton;
        private DevExpress.XtraLayout.LayoutControlItem versionLabelItem;
        private DevExpress.XtraLayout.LayoutControlItem ganttUnassignedSizeAdjustSizeCheckBoxItem;
        private DevExpress.XtraLayout.LayoutControlItem ganttUnassignedSizeTimeScaleRadioGroupItem;
        private DevExpress.XtraLayout.LayoutControlItem ganttUnassignedSizeCountSpinEditItem;
        private DevExpress.XtraLayout.LayoutControlItem divisionColorGridItem;
        private DevExpress.XtraLayout.LayoutControlItem ganttSystemSettingSimpleButtonItem;
        private DevExpress.XtraLayout.LayoutControlItem ganttRestoreCustomUIButtonItem;
        // Calendar page
        private DevExpress.XtraEditors.LabelControl breakCalendarLabel;
        private DevExpress.XtraEditors.TextEdit breakCalendarTextEdit;
        private DevExpress.XtraEditors.PanelControl breakCalendarPreviewPanel;
        private DevExpress.XtraEditors.LabelControl holidayCalendarLabel;
        private DevExpress.XtraEditors.TextEdit holidayCalendarTextEdit;
        private DevExpress.XtraEditors.PanelControl holidayCalendarPreviewPanel;
        // Activity label page
        private DevExpress.XtraEditors.CheckEdit useSystemLabelTextCheckEdit;
        private DevExpress.XtraEditors.MemoEdit activityLabelMemoEdit;
        private DevExpress.XtraEditors.ListBoxControl labelColumnListBox;
        private DevExpress.XtraEditors.LabelControl descriptionLabel1;
        private DevExpress.XtraEditors.LabelControl descriptionLabel2;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.settingTabPane = new DevExpress.XtraBars.Navigation.TabPane();
            this.ganttTabPage = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.calendarTabPage = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.activityLabelTabPage = new DevExpress.XtraBars.Navigation.TabNavigationPage();
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.ganttLayoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.ganttRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.versionLabel = new DevExpress.XtraEditors.LabelControl();
            this.ganttUnassignedSizeAdjustSizeCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.ganttUnassignedSizeTimeScaleRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.ganttUnassignedSizeCountSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.divisionColorGridControl = new DevExpress.XtraGrid.GridControl();
            this.divisionColorGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colDivision = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colColor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ganttSystemSettingSimpleButton = new DevExpress.XtraEditors.SimpleButton();
            this.ganttRestoreCustomUIButton = new DevExpress.XtraEditors.SimpleButton();
            this.versionLabelItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ganttUnassignedSizeTimeScaleRadioGroupItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ganttUnassignedSizeCountSpinEditItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.divisionColorGridItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ganttSystemSettingSimpleButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ganttRestoreCustomUIButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.breakCalendarLabel = new DevExpress.XtraEditors.LabelControl();
            this.breakCalendarTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.breakCalendarPreviewPanel = new DevExpress.XtraEditors.PanelControl();
            this.holidayCalendarLabel = new DevExpress.XtraEditors.LabelControl();
            this.holidayCalendarTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.holidayCalendarPreviewPanel = new DevExpress.XtraEditors.PanelControl();
            this.useSystemLabelTextCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            this.activityLabelMemoEdit = new DevExpress.XtraEditors.MemoEdit();
            this.labelColumnListBox = new DevExpress.XtraEditors.ListBoxControl();
            this.descriptionLabel1 = new DevExpress.XtraEditors.LabelControl();
            this.descriptionLabel2 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ganttLayoutControl)).BeginInit();
            this.ganttLayoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.divisionColorGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.divisionColorGridView)).BeginInit();
            this.settingTabPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // settingTabPane: the pages in the order of TabPages
            // 
            this.settingTabPane.Controls.Add(this.ganttTabPage);
            this.settingTabPane.Controls.Add(this.calendarTabPage);
            this.settingTabPane.Controls.Add(this.activityLabelTabPage);
            this.settingTabPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingTabPane.Name = "settingTabPane";
            this.settingTabPane.Size = new System.Drawing.Size(560, 420);
            this.settingTabPane.TabIndex = 0;
            this.settingTabPane.SelectedPageChanged += new DevExpress.XtraBars.Navigation.SelectedPageChangedEventHandler(this.SettingTabPane_SelectedPageChanged);
            // 
            // ganttTabPage
            // 
            this.ganttTabPage.Caption = "Gantt";
            this.ganttTabPage.Controls.Add(this.ganttLayoutControl);
            this.ganttTabPage.Name = "ganttTabPage";
            // 
            // ganttLayoutControl
            // 
            this.ganttLayoutControl.Controls.Add(this.versionLabel);
            this.ganttLayoutControl.Controls.Add(this.ganttUnassignedSizeAdjustSizeCheckBox);
            this.ganttLayoutControl.Controls.Add(this.ganttUnassignedSizeTimeScaleRadioGroup);
            this.ganttLayoutControl.Controls.Add(this.ganttUnassignedSizeCountSpinEdit);
            this.ganttLayoutControl.Controls.Add(this.divisionColorGridControl);
            this.ganttLayoutControl.Controls.Add(this.ganttSystemSettingSimpleButton);
            this.ganttLayoutControl.Controls.Add(this.ganttRestoreCustomUIButton);
            this.ganttLayoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ganttLayoutControl.Name = "ganttLayoutControl";
            this.ganttLayoutControl.Root = this.ganttRoot;
            this.ganttLayoutControl.Size = new System.Drawing.Size(552, 390);
            // 
            // ganttRoot
            // 
            this.ganttRoot.GroupBordersVisible = false;
            this.ganttRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.versionLabelItem,
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem,
            this.ganttUnassignedSizeTimeScaleRadioGroupItem,
            this.ganttUnassignedSizeCountSpinEditItem,
            this.divisionColorGridItem,
            this.ganttSystemSettingSimpleButtonItem,
            this.ganttRestoreCustomUIButtonItem});
            this.ganttRoot.Name = "ganttRoot";
            this.ganttRoot.TextVisible = false;
            // 
            // the Gantt page's items, one per row
            // 
            this.versionLabel.Name = "versionLabel";
            this.versionLabelItem.Control = this.versionLabel;
            this.versionLabelItem.Location = new System.Drawing.Point(0, 0);
            this.versionLabelItem.Name = "versionLabelItem";
            this.versionLabelItem.Text = "Version";
            this.ganttUnassignedSizeAdjustSizeCheckBox.Name = "ganttUnassignedSizeAdjustSizeCheckBox";
            this.ganttUnassignedSizeAdjustSizeCheckBox.Properties.Caption = "UnassignedSizeAdjustSize";
            this.ganttUnassignedSizeAdjustSizeCheckBox.CheckedChanged += new System.EventHandler(this.ganttUnassignedSizeAdjustSizeCheckBox_CheckedChanged);
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem.Control = this.ganttUnassignedSizeAdjustSizeCheckBox;
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem.Location = new System.Drawing.Point(0, 30);
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem.Name = "ganttUnassignedSizeAdjustSizeCheckBoxItem";
            this.ganttUnassignedSizeAdjustSizeCheckBoxItem.TextVisible = false;
            this.ganttUnassignedSizeTimeScaleRadioGroup.Name = "ganttUnassignedSizeTimeScaleRadioGroup";
            this.ganttUnassignedSizeTimeScaleRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("days", "days"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("hours", "hours"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("minutes", "minutes")});
            this.ganttUnassignedSizeTimeScaleRadioGroup.Size = new System.Drawing.Size(300, 30);
            this.ganttUnassignedSizeTimeScaleRadioGroupItem.Control = this.ganttUnassignedSizeTimeScaleRadioGroup;
            this.ganttUnassignedSizeTimeScaleRadioGroupItem.Location = new System.Drawing.Point(0, 60);
            this.ganttUnassignedSizeTimeScaleRadioGroupItem.Name = "ganttUnassignedSizeTimeScaleRadioGroupItem";
            this.ganttUnassignedSizeTimeScaleRadioGroupItem.Text = "UnassignedSizeTimeScale";
            this.ganttUnassignedSizeCountSpinEdit.Name = "ganttUnassignedSizeCountSpinEdit";
            this.ganttUnassignedSizeCountSpinEdit.Properties.MinValue = 1;
            this.ganttUnassignedSizeCountSpinEdit.Properties.MaxValue = 1000;
            this.ganttUnassignedSizeCountSpinEditItem.Control = this.ganttUnassignedSizeCountSpinEdit;
            this.ganttUnassignedSizeCountSpinEditItem.Location = new System.Drawing.Point(0, 90);
            this.ganttUnassignedSizeCountSpinEditItem.Name = "ganttUnassignedSizeCountSpinEditItem";
            this.ganttUnassignedSizeCountSpinEditItem.Text = "UnassignedSizeCount";
            this.divisionColorGridControl.MainView = this.divisionColorGridView;
            this.divisionColorGridControl.Name = "divisionColorGridControl";
            this.divisionColorGridControl.Size = new System.Drawing.Size(530, 150);
            this.divisionColorGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.divisionColorGridView});
            this.divisionColorGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colDivision,
            this.colColor});
            this.divisionColorGridView.GridControl = this.divisionColorGridControl;
            this.divisionColorGridView.Name = "divisionColorGridView";
            this.divisionColorGridView.OptionsView.ShowGroupPanel = false;
            this.colDivision.Caption = "DivisionName";
            this.colDivision.FieldName = "Division";
            this.colDivision.Name = "colDivision";
            this.colDivision.OptionsColumn.AllowEdit = false;
            this.colDivision.Visible = true;
            this.colDivision.VisibleIndex = 0;
            this.colColor.Caption = "Color";
            this.colColor.FieldName = "Color";
            this.colColor.Name = "colColor";
            this.colColor.Visible = true;
            this.colColor.VisibleIndex = 1;
            this.divisionColorGridItem.Control = this.divisionColorGridControl;
            this.divisionColorGridItem.Location = new System.Drawing.Point(0, 120);
            this.divisionColorGridItem.Name = "divisionColorGridItem";
            this.divisionColorGridItem.Text = "DivisionColor";
            this.divisionColorGridItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.ganttSystemSettingSimpleButton.Name = "ganttSystemSettingSimpleButton";
            this.ganttSystemSettingSimpleButton.Text = "GanttSystemSetting";
            this.ganttSystemSettingSimpleButton.Click += new System.EventHandler(this.GanttSystemSettingSimpleButton_Click);
            this.ganttSystemSettingSimpleButtonItem.Control = this.ganttSystemSettingSimpleButton;
            this.ganttSystemSettingSimpleButtonItem.Location = new System.Drawing.Point(0, 300);
            this.ganttSystemSettingSimpleButtonItem.Name = "ganttSystemSettingSimpleButtonItem";
            this.ganttSystemSettingSimpleButtonItem.TextVisible = false;
            this.ganttRestoreCustomUIButton.Name = "ganttRestoreCustomUIButton";
            this.ganttRestoreCustomUIButton.Text = "RestoreCustomUI";
            this.ganttRestoreCustomUIButton.Click += new System.EventHandler(this.ganttRestoreCustomUIButton_Click);
            this.ganttRestoreCustomUIButtonItem.Control = this.ganttRestoreCustomUIButton;
            this.ganttRestoreCustomUIButtonItem.Location = new System.Drawing.Point(0, 330);
            this.ganttRestoreCustomUIButtonItem.Name = "ganttRestoreCustomUIButtonItem";
            this.ganttRestoreCustomUIButtonItem.TextVisible = false;
            // 
            // calendarTabPage: the colours of break and holiday times, each with its preview
            // 
            this.calendarTabPage.Caption = "Calendar";
            this.calendarTabPage.Controls.Add(this.breakCalendarLabel);
            this.calendarTabPage.Controls.Add(this.breakCalendarTextEdit);
            this.calendarTabPage.Controls.Add(this.breakCalendarPreviewPanel);
            this.calendarTabPage.Controls.Add(this.holidayCalendarLabel);
            this.calendarTabPage.Controls.Add(this.holidayCalendarTextEdit);
            this.calendarTabPage.Controls.Add(this.holidayCalendarPreviewPanel);
            this.calendarTabPage.Name = "calendarTabPage";
            this.breakCalendarLabel.Location = new System.Drawing.Point(12, 15);
            this.breakCalendarLabel.Name = "breakCalendarLabel";
            this.breakCalendarLabel.Text = "BreakCalendar";
            this.breakCalendarTextEdit.Location = new System.Drawing.Point(160, 12);
            this.breakCalendarTextEdit.Name = "breakCalendarTextEdit";
            this.breakCalendarTextEdit.Size = new System.Drawing.Size(200, 22);
            this.breakCalendarTextEdit.EditValueChanged += new System.EventHandler(this.CalendarTextEdit_EditValueChanged);
            this.breakCalendarPreviewPanel.Location = new System.Drawing.Point(370, 12);
            this.breakCalendarPreviewPanel.Name = "breakCalendarPreviewPanel";
            this.breakCalendarPreviewPanel.Size = new System.Drawing.Size(60, 22);
            this.holidayCalendarLabel.Location = new System.Drawing.Point(12, 47);
            this.holidayCalendarLabel.Name = "holidayCalendarLabel";
            this.holidayCalendarLabel.Text = "HolidayCalendar";
            this.holidayCalendarTextEdit.Location = new System.Drawing.Point(160, 44);
            this.holidayCalendarTextEdit.Name = "holidayCalendarTextEdit";
            this.holidayCalendarTextEdit.Size = new System.Drawing.Size(200, 22);
            this.holidayCalendarTextEdit.EditValueChanged += new System.EventHandler(this.CalendarTextEdit_EditValueChanged);
            this.holidayCalendarPreviewPanel.Location = new System.Drawing.Point(370, 44);
            this.holidayCalendarPreviewPanel.Name = "holidayCalendarPreviewPanel";
            this.holidayCalendarPreviewPanel.Size = new System.Drawing.Size(60, 22);
            // 
            // activityLabelTabPage: the label format of the activities with a preview of its first two lines
            // 
            this.activityLabelTabPage.Caption = "ActivityLabel";
            this.activityLabelTabPage.Controls.Add(this.useSystemLabelTextCheckEdit);
            this.activityLabelTabPage.Controls.Add(this.activityLabelMemoEdit);
            this.activityLabelTabPage.Controls.Add(this.labelColumnListBox);
            this.activityLabelTabPage.Controls.Add(this.descriptionLabel1);
            this.activityLabelTabPage.Controls.Add(this.descriptionLabel2);
            this.activityLabelTabPage.Name = "activityLabelTabPage";
            this.useSystemLabelTextCheckEdit.Location = new System.Drawing.Point(12, 12);
            this.useSystemLabelTextCheckEdit.Name = "useSystemLabelTextCheckEdit";
            this.useSystemLabelTextCheckEdit.Properties.Caption = "UseSystemLabelText";
            this.useSystemLabelTextCheckEdit.Size = new System.Drawing.Size(340, 22);
            this.useSystemLabelTextCheckEdit.CheckedChanged += new System.EventHandler(this.UseSystemLabelTextCheckEdit_CheckedChanged);
            this.activityLabelMemoEdit.Location = new System.Drawing.Point(12, 40);
            this.activityLabelMemoEdit.Name = "activityLabelMemoEdit";
            this.activityLabelMemoEdit.Size = new System.Drawing.Size(340, 220);
            this.activityLabelMemoEdit.EditValueChanged += new System.EventHandler(this.ActivityLabelMemoEdit_EditValueChanged);
            this.labelColumnListBox.Location = new System.Drawing.Point(362, 40);
            this.labelColumnListBox.Name = "labelColumnListBox";
            this.labelColumnListBox.Size = new System.Drawing.Size(178, 300);
            this.descriptionLabel1.Location = new System.Drawing.Point(12, 275);
            this.descriptionLabel1.Name = "descriptionLabel1";
            this.descriptionLabel2.Location = new System.Drawing.Point(12, 300);
            this.descriptionLabel2.Name = "descriptionLabel2";
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(560, 54);
            this.buttonPanel.TabIndex = 1;
            this.buttonPanel.VisibleCancelButton = true;
            this.buttonPanel.VisibleOkButton = true;
            this.buttonPanel.VisibleOptinalButton = false;
            this.buttonPanel.VisibleSaveButton = false;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 474);
            this.Controls.Add(this.settingTabPane);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setting";
            ((System.ComponentModel.ISupportInitialize)(this.ganttLayoutControl)).EndInit();
            this.ganttLayoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.divisionColorGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.divisionColorGridView)).EndInit();
            this.settingTabPane.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
