using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class ScenarioForm
    {
        private System.ComponentModel.IContainer components = null;

        protected ButtonPanel buttonPanel;
        protected DevExpress.XtraEditors.SplitContainerControl splitContainer;
        protected DevExpress.XtraEditors.GroupControl scenarioGroup;
        protected DevExpress.XtraEditors.GroupControl versionGroup;
        protected DevExpress.XtraGrid.GridControl scenarioGridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView scenarioGridView;
        protected DevExpress.XtraGrid.GridControl versionGridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView versionGridView;
        protected DevExpress.XtraGrid.Columns.GridColumn nameColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn segmentColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn siteNameColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn moduleNameColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn descriptionColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn isFinalColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn isPublishedColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn isReadOnlyColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn createdAtColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn updatedAtColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn versionColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn versionDescriptionColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn statusColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn versionCreatedAtColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn versionUpdatedAtColumn;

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
            this.splitContainer = new DevExpress.XtraEditors.SplitContainerControl();
            this.scenarioGroup = new DevExpress.XtraEditors.GroupControl();
            this.versionGroup = new DevExpress.XtraEditors.GroupControl();
            this.scenarioGridControl = new DevExpress.XtraGrid.GridControl();
            this.scenarioGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.versionGridControl = new DevExpress.XtraGrid.GridControl();
            this.versionGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.segmentColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.siteNameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.moduleNameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.descriptionColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.isFinalColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.isPublishedColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.isReadOnlyColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.createdAtColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.updatedAtColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.versionColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.versionDescriptionColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.statusColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.versionCreatedAtColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.versionUpdatedAtColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGroup)).BeginInit();
            this.scenarioGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.versionGroup)).BeginInit();
            this.versionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(10, 531);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(780, 39);
            this.buttonPanel.TabIndex = 1;
            this.buttonPanel.TextOptionalButton = "Copy";
            this.buttonPanel.VisibleOptinalButton = true;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            this.buttonPanel.CancelClick += new System.EventHandler(this.ButtonPanel_CancelClick);
            this.buttonPanel.OptionalClick += new System.EventHandler(this.ButtonPanel_OptionalClick);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Horizontal = false;
            this.splitContainer.Location = new System.Drawing.Point(10, 10);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.scenarioGroup);
            this.splitContainer.Panel2.Controls.Add(this.versionGroup);
            this.splitContainer.Size = new System.Drawing.Size(780, 521);
            this.splitContainer.SplitterPosition = 300;
            this.splitContainer.TabIndex = 0;
            // 
            // scenarioGroup
            // 
            this.scenarioGroup.Controls.Add(this.scenarioGridControl);
            this.scenarioGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scenarioGroup.Location = new System.Drawing.Point(0, 0);
            this.scenarioGroup.Name = "scenarioGroup";
            this.scenarioGroup.Size = new System.Drawing.Size(780, 300);
            this.scenarioGroup.TabIndex = 0;
            this.scenarioGroup.Text = "Scenario";
            // 
            // scenarioGridControl
            // 
            this.scenarioGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scenarioGridControl.Location = new System.Drawing.Point(2, 20);
            this.scenarioGridControl.MainView = this.scenarioGridView;
            this.scenarioGridControl.Name = "scenarioGridControl";
            this.scenarioGridControl.Size = new System.Drawing.Size(776, 278);
            this.scenarioGridControl.TabIndex = 0;
            this.scenarioGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.scenarioGridView});
            // 
            // scenarioGridView
            // 
            this.scenarioGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.nameColumn,
            this.segmentColumn,
            this.siteNameColumn,
            this.moduleNameColumn,
            this.descriptionColumn,
            this.isFinalColumn,
            this.isPublishedColumn,
            this.isReadOnlyColumn,
            this.createdAtColumn,
            this.updatedAtColumn});
            this.scenarioGridView.GridControl = this.scenarioGridControl;
            this.scenarioGridView.Name = "scenarioGridView";
            this.scenarioGridView.OptionsBehavior.Editable = false;
            this.scenarioGridView.OptionsView.ShowGroupPanel = false;
            this.scenarioGridView.OptionsView.ShowIndicator = false;
            this.scenarioGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.ScenarioGridView_FocusedRowChanged);
            // 
            // nameColumn
            // 
            this.nameColumn.Caption = "Name";
            this.nameColumn.FieldName = "Name";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.OptionsColumn.AllowEdit = false;
            this.nameColumn.Visible = true;
            this.nameColumn.VisibleIndex = 0;
            // 
            // segmentColumn
            // 
            this.segmentColumn.Caption = "Segment";
            this.segmentColumn.FieldName = "Segment";
            this.segmentColumn.Name = "segmentColumn";
            this.segmentColumn.OptionsColumn.AllowEdit = false;
            this.segmentColumn.Visible = true;
            this.segmentColumn.VisibleIndex = 1;
            // 
            // siteNameColumn
            // 
            this.siteNameColumn.Caption = "Site";
            this.siteNameColumn.FieldName = "SiteName";
            this.siteNameColumn.Name = "siteNameColumn";
            this.siteNameColumn.OptionsColumn.AllowEdit = false;
            this.siteNameColumn.Visible = true;
            this.siteNameColumn.VisibleIndex = 2;
            // 
            // moduleNameColumn
            // 
            this.moduleNameColumn.Caption = "Module";
            this.moduleNameColumn.FieldName = "ModuleName";
            this.moduleNameColumn.Name = "moduleNameColumn";
            this.moduleNameColumn.OptionsColumn.AllowEdit = false;
            this.moduleNameColumn.Visible = true;
            this.moduleNameColumn.VisibleIndex = 3;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.Caption = "Description";
            this.descriptionColumn.FieldName = "Description";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.OptionsColumn.AllowEdit = false;
            this.descriptionColumn.Visible = true;
            this.descriptionColumn.VisibleIndex = 4;
            // 
            // isFinalColumn
            // 
            this.isFinalColumn.Caption = "Final";
            this.isFinalColumn.FieldName = "IsFinal";
            this.isFinalColumn.Name = "isFinalColumn";
            this.isFinalColumn.OptionsColumn.AllowEdit = false;
            this.isFinalColumn.Visible = true;
            this.isFinalColumn.VisibleIndex = 5;
            // 
            // isPublishedColumn
            // 
            this.isPublishedColumn.Caption = "Published";
            this.isPublishedColumn.FieldName = "IsPublished";
            this.isPublishedColumn.Name = "isPublishedColumn";
            this.isPublishedColumn.OptionsColumn.AllowEdit = false;
            this.isPublishedColumn.Visible = true;
            this.isPublishedColumn.VisibleIndex = 6;
            // 
            // isReadOnlyColumn
            // 
            this.isReadOnlyColumn.Caption = "Read only";
            this.isReadOnlyColumn.FieldName = "IsReadOnly";
            this.isReadOnlyColumn.Name = "isReadOnlyColumn";
            this.isReadOnlyColumn.OptionsColumn.AllowEdit = false;
            this.isReadOnlyColumn.Visible = true;
            this.isReadOnlyColumn.VisibleIndex = 7;
            // 
            // createdAtColumn
            // 
            this.createdAtColumn.Caption = "Created";
            this.createdAtColumn.FieldName = "CreatedAt";
            this.createdAtColumn.Name = "createdAtColumn";
            this.createdAtColumn.OptionsColumn.AllowEdit = false;
            this.createdAtColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.createdAtColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.createdAtColumn.Visible = true;
            this.createdAtColumn.VisibleIndex = 8;
            // 
            // updatedAtColumn
            // 
            this.updatedAtColumn.Caption = "Updated";
            this.updatedAtColumn.FieldName = "UpdatedAt";
            this.updatedAtColumn.Name = "updatedAtColumn";
            this.updatedAtColumn.OptionsColumn.AllowEdit = false;
            this.updatedAtColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.updatedAtColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.updatedAtColumn.Visible = true;
            this.updatedAtColumn.VisibleIndex = 9;
            // 
            // versionGroup
            // 
            this.versionGroup.Controls.Add(this.versionGridControl);
            this.versionGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionGroup.Location = new System.Drawing.Point(0, 0);
            this.versionGroup.Name = "versionGroup";
            this.versionGroup.Size = new System.Drawing.Size(780, 211);
            this.versionGroup.TabIndex = 0;
            this.versionGroup.Text = "Version";
            // 
            // versionGridControl
            // 
            this.versionGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionGridControl.Location = new System.Drawing.Point(2, 20);
            this.versionGridControl.MainView = this.versionGridView;
            this.versionGridControl.Name = "versionGridControl";
            this.versionGridControl.Size = new System.Drawing.Size(776, 189);
            this.versionGridControl.TabIndex = 0;
            this.versionGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.versionGridView});
            // 
            // versionGridView
            // 
            this.versionGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.versionColumn,
            this.versionDescriptionColumn,
            this.statusColumn,
            this.versionCreatedAtColumn,
            this.versionUpdatedAtColumn});
            this.versionGridView.GridControl = this.versionGridControl;
            this.versionGridView.Name = "versionGridView";
            this.versionGridView.OptionsBehavior.Editable = false;
            this.versionGridView.OptionsView.ShowGroupPanel = false;
            this.versionGridView.OptionsView.ShowIndicator = false;
            // 
            // versionColumn
            // 
            this.versionColumn.Caption = "Version";
            this.versionColumn.FieldName = "Version";
            this.versionColumn.Name = "versionColumn";
            this.versionColumn.OptionsColumn.AllowEdit = false;
            this.versionColumn.Visible = true;
            this.versionColumn.VisibleIndex = 0;
            // 
            // versionDescriptionColumn
            // 
            this.versionDescriptionColumn.Caption = "Description";
            this.versionDescriptionColumn.FieldName = "VersionDescription";
            this.versionDescriptionColumn.Name = "versionDescriptionColumn";
            this.versionDescriptionColumn.OptionsColumn.AllowEdit = false;
            this.versionDescriptionColumn.Visible = true;
            this.versionDescriptionColumn.VisibleIndex = 1;
            // 
            // statusColumn
            // 
            this.statusColumn.Caption = "Status";
            this.statusColumn.FieldName = "Status";
            this.statusColumn.Name = "statusColumn";
            this.statusColumn.OptionsColumn.AllowEdit = false;
            this.statusColumn.Visible = true;
            this.statusColumn.VisibleIndex = 2;
            // 
            // versionCreatedAtColumn
            // 
            this.versionCreatedAtColumn.Caption = "Created";
            this.versionCreatedAtColumn.FieldName = "VersionCreatedAt";
            this.versionCreatedAtColumn.Name = "versionCreatedAtColumn";
            this.versionCreatedAtColumn.OptionsColumn.AllowEdit = false;
            this.versionCreatedAtColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.versionCreatedAtColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.versionCreatedAtColumn.Visible = true;
            this.versionCreatedAtColumn.VisibleIndex = 3;
            // 
            // versionUpdatedAtColumn
            // 
            this.versionUpdatedAtColumn.Caption = "Updated";
            this.versionUpdatedAtColumn.FieldName = "VersionUpdatedAt";
            this.versionUpdatedAtColumn.Name = "versionUpdatedAtColumn";
            this.versionUpdatedAtColumn.OptionsColumn.AllowEdit = false;
            this.versionUpdatedAtColumn.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm";
            this.versionUpdatedAtColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.versionUpdatedAtColumn.Visible = true;
            this.versionUpdatedAtColumn.VisibleIndex = 4;
            // 
            // ScenarioForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 570);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScenarioForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select scenario";
            this.Load += new System.EventHandler(this.ScenarioForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scenarioGroup)).EndInit();
            this.scenarioGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.versionGroup)).EndInit();
            this.versionGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
