using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class ScheduleForm
    {
        private System.ComponentModel.IContainer components = null;

        protected ButtonPanel buttonPanel;
        protected DevExpress.XtraLayout.LayoutControl layoutControl;
        protected DevExpress.XtraLayout.LayoutControlGroup Root;
        protected DevExpress.XtraLayout.LayoutControlItem scenarioItem;
        protected DevExpress.XtraLayout.LayoutControlItem strategyItem;
        protected DevExpress.XtraEditors.TextEdit scenarioTextEdit;
        protected DevExpress.XtraEditors.ComboBoxEdit strategyComboBoxEdit;
        protected DevExpress.XtraEditors.GroupControl parameterGroup;
        protected DevExpress.XtraGrid.GridControl parameterGridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView gridView;
        protected DevExpress.XtraGrid.Columns.GridColumn paramCodeColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn paramValueColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn applyColumn;
        protected DevExpress.XtraEditors.GroupControl logGroup;
        protected DevExpress.XtraEditors.MemoEdit logMemoEdit;
        protected DevExpress.XtraEditors.ProgressBarControl progressBar;
        protected System.ComponentModel.BackgroundWorker engineWorker;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.scenarioItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.strategyItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.scenarioTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.strategyComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            this.parameterGroup = new DevExpress.XtraEditors.GroupControl();
            this.parameterGridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.paramCodeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.paramValueColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.applyColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.logGroup = new DevExpress.XtraEditors.GroupControl();
            this.logMemoEdit = new DevExpress.XtraEditors.MemoEdit();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.engineWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyComboBoxEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGroup)).BeginInit();
            this.parameterGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logGroup)).BeginInit();
            this.logGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logMemoEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(10, 521);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(520, 39);
            this.buttonPanel.TabIndex = 4;
            this.buttonPanel.TextOkButton = "Schedule";
            this.buttonPanel.TextCancelButton = "Close";
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            this.buttonPanel.CancelClick += new System.EventHandler(this.ButtonPanel_CancelClick);
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.scenarioTextEdit);
            this.layoutControl.Controls.Add(this.strategyComboBoxEdit);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.layoutControl.Location = new System.Drawing.Point(10, 10);
            this.layoutControl.Name = "layoutControl";
            this.layoutControl.Root = this.Root;
            this.layoutControl.Size = new System.Drawing.Size(520, 68);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = "layoutControl";
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.scenarioItem,
            this.strategyItem});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(520, 68);
            this.Root.TextVisible = false;
            // 
            // scenarioTextEdit
            // 
            this.scenarioTextEdit.Location = new System.Drawing.Point(90, 12);
            this.scenarioTextEdit.Name = "scenarioTextEdit";
            this.scenarioTextEdit.Properties.ReadOnly = true;
            this.scenarioTextEdit.Size = new System.Drawing.Size(418, 20);
            this.scenarioTextEdit.StyleController = this.layoutControl;
            this.scenarioTextEdit.TabIndex = 0;
            // 
            // strategyComboBoxEdit
            // 
            this.strategyComboBoxEdit.Location = new System.Drawing.Point(90, 36);
            this.strategyComboBoxEdit.Name = "strategyComboBoxEdit";
            this.strategyComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.strategyComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.strategyComboBoxEdit.Size = new System.Drawing.Size(418, 20);
            this.strategyComboBoxEdit.StyleController = this.layoutControl;
            this.strategyComboBoxEdit.TabIndex = 1;
            this.strategyComboBoxEdit.SelectedIndexChanged += new System.EventHandler(this.StrategyComboBoxEdit_SelectedIndexChanged);
            // 
            // scenarioItem
            // 
            this.scenarioItem.Control = this.scenarioTextEdit;
            this.scenarioItem.Location = new System.Drawing.Point(0, 0);
            this.scenarioItem.Name = "scenarioItem";
            this.scenarioItem.Size = new System.Drawing.Size(500, 24);
            this.scenarioItem.Text = "Scenario";
            this.scenarioItem.TextSize = new System.Drawing.Size(74, 14);
            // 
            // strategyItem
            // 
            this.strategyItem.Control = this.strategyComboBoxEdit;
            this.strategyItem.Location = new System.Drawing.Point(0, 24);
            this.strategyItem.Name = "strategyItem";
            this.strategyItem.Size = new System.Drawing.Size(500, 24);
            this.strategyItem.Text = "Strategy";
            this.strategyItem.TextSize = new System.Drawing.Size(74, 14);
            // 
            // parameterGroup
            // 
            this.parameterGroup.Controls.Add(this.parameterGridControl);
            this.parameterGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterGroup.Location = new System.Drawing.Point(10, 78);
            this.parameterGroup.Name = "parameterGroup";
            this.parameterGroup.Size = new System.Drawing.Size(520, 217);
            this.parameterGroup.TabIndex = 1;
            this.parameterGroup.Text = "Parameters";
            // 
            // parameterGridControl
            // 
            this.parameterGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterGridControl.Location = new System.Drawing.Point(2, 20);
            this.parameterGridControl.MainView = this.gridView;
            this.parameterGridControl.Name = "parameterGridControl";
            this.parameterGridControl.Size = new System.Drawing.Size(516, 195);
            this.parameterGridControl.TabIndex = 0;
            this.parameterGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.paramCodeColumn,
            this.paramValueColumn,
            this.applyColumn});
            this.gridView.GridControl = this.parameterGridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            // 
            // paramCodeColumn
            // 
            this.paramCodeColumn.Caption = "Code";
            this.paramCodeColumn.FieldName = "ParamCode";
            this.paramCodeColumn.Name = "paramCodeColumn";
            this.paramCodeColumn.OptionsColumn.AllowEdit = false;
            this.paramCodeColumn.Visible = true;
            this.paramCodeColumn.VisibleIndex = 0;
            // 
            // paramValueColumn
            // 
            this.paramValueColumn.Caption = "Value";
            this.paramValueColumn.FieldName = "ParamValue";
            this.paramValueColumn.Name = "paramValueColumn";
            this.paramValueColumn.Visible = true;
            this.paramValueColumn.VisibleIndex = 1;
            // 
            // applyColumn
            // 
            this.applyColumn.Caption = "Apply";
            this.applyColumn.FieldName = "Apply";
            this.applyColumn.Name = "applyColumn";
            this.applyColumn.Visible = true;
            this.applyColumn.VisibleIndex = 2;
            // 
            // logGroup
            // 
            this.logGroup.Controls.Add(this.logMemoEdit);
            this.logGroup.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.logGroup.Location = new System.Drawing.Point(10, 295);
            this.logGroup.Name = "logGroup";
            this.logGroup.Size = new System.Drawing.Size(520, 200);
            this.logGroup.TabIndex = 2;
            this.logGroup.Text = "Log";
            // 
            // logMemoEdit
            // 
            this.logMemoEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logMemoEdit.Location = new System.Drawing.Point(2, 20);
            this.logMemoEdit.Name = "logMemoEdit";
            this.logMemoEdit.Properties.ReadOnly = true;
            this.logMemoEdit.Size = new System.Drawing.Size(516, 178);
            this.logMemoEdit.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar.Location = new System.Drawing.Point(10, 495);
            this.progressBar.Name = "progressBar";
            this.progressBar.Properties.Maximum = 100;
            this.progressBar.Size = new System.Drawing.Size(520, 26);
            this.progressBar.TabIndex = 3;
            // 
            // engineWorker
            // 
            this.engineWorker.WorkerReportsProgress = true;
            this.engineWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.EngineWorker_DoWork);
            this.engineWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.EngineWorker_ProgressChanged);
            this.engineWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.EngineWorker_RunWorkerCompleted);
            // 
            // ScheduleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 560);
            this.Controls.Add(this.parameterGroup);
            this.Controls.Add(this.logGroup);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.layoutControl);
            this.Controls.Add(this.buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScheduleForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.Text = "Schedule";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScheduleForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyComboBoxEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterGroup)).EndInit();
            this.parameterGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.logMemoEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logGroup)).EndInit();
            this.logGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
