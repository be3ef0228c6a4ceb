using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class AccessUserListForm
    {
        private System.ComponentModel.IContainer components = null;

        protected DevExpress.XtraEditors.PanelControl panelControl;
        protected ButtonPanel btnPanel;
        protected DevExpress.XtraGrid.GridControl gridControl;
        protected DevExpress.XtraGrid.Views.Grid.GridView dataGridView;
        protected DevExpress.XtraGrid.Columns.GridColumn userNameColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn ipColumn;
        protected DevExpress.XtraGrid.Columns.GridColumn expirationTimeColumn;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessUserListForm));
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.dataGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.userNameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ipColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.expirationTimeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new System.Drawing.Point(10, 5);
            this.gridControl.MainView = this.dataGridView;
            this.gridControl.Name = "gridControl1";
            this.gridControl.Size = new System.Drawing.Size(446, 365);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.dataGridView});
            // 
            // dataGridView
            // 
            this.dataGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.userNameColumn,
            this.ipColumn,
            this.expirationTimeColumn});
            this.dataGridView.DetailHeight = 375;
            this.dataGridView.GridControl = this.gridControl;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.OptionsView.ShowGroupPanel = false;
            this.dataGridView.OptionsView.ShowIndicator = false;
            // 
            // userNameColumn
            // 
            this.userNameColumn.AppearanceCell.Options.UseTextOptions = true;
            this.userNameColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.userNameColumn.AppearanceHeader.Options.UseTextOptions = true;
            this.userNameColumn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.userNameColumn.Caption = "UserName";
            this.userNameColumn.FieldName = "UserName";
            this.userNameColumn.Name = "userNameColumn";
            this.userNameColumn.OptionsColumn.AllowEdit = false;
            this.userNameColumn.Visible = true;
            this.userNameColumn.VisibleIndex = 0;
            // 
            // ipColumn
            // 
            this.ipColumn.AppearanceCell.Options.UseTextOptions = true;
            this.ipColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ipColumn.AppearanceHeader.Options.UseTextOptions = true;
            this.ipColumn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ipColumn.Caption = "IP";
            this.ipColumn.FieldName = "IpAddress";
            this.ipColumn.Name = "ipColumn";
            this.ipColumn.OptionsColumn.AllowEdit = false;
            this.ipColumn.Visible = true;
            this.ipColumn.VisibleIndex = 1;
            // 
            // expirationTimeColumn
            // 
            this.expirationTimeColumn.AppearanceCell.Options.UseTextOptions = true;
            this.expirationTimeColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.expirationTimeColumn.AppearanceHeader.Options.UseTextOptions = true;
            this.expirationTimeColumn.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.expirationTimeColumn.Caption = "ExpirationTime";
            this.expirationTimeColumn.FieldName = "ExpirationTime";
            this.expirationTimeColumn.Name = "expirationTimeColumn";
            this.expirationTimeColumn.OptionsColumn.AllowEdit = false;
            this.expirationTimeColumn.Visible = true;
            this.expirationTimeColumn.VisibleIndex = 2;
            // 
            // btnPanel
            // 
            this.btnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnPanel.EnabledCancelButton = false;
            this.btnPanel.EnabledOkButton = true;
            this.btnPanel.EnabledOptionalButton = false;
            this.btnPanel.EnabledSaveButton = false;
            this.btnPanel.Location = new System.Drawing.Point(0, 370);
            this.btnPanel.Name = "btnPanel";
            this.btnPanel.Size = new System.Drawing.Size(466, 39);
            this.btnPanel.TabIndex = 1;
            this.btnPanel.TextCancelButton = "취소";
            this.btnPanel.TextOkButton = "확인";
            this.btnPanel.TextOptionalButton = "저장";
            this.btnPanel.TextSaveButton = "저장";
            this.btnPanel.VisibleCancelButton = false;
            this.btnPanel.VisibleOkButton = true;
            this.btnPanel.VisibleOptinalButton = false;
            this.btnPanel.VisibleSaveButton = false;
            // 
            // panelControl
            // 
            this.panelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl.Controls.Add(this.gridControl);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(0, 0);
            this.panelControl.Name = "panelControl1";
            this.panelControl.Padding = new System.Windows.Forms.Padding(10, 5, 10, 0);
            this.panelControl.Size = new System.Drawing.Size(466, 370);
            this.panelControl.TabIndex = 2;
            // 
            // AccessUserListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 409);
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.btnPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessUserListForm";
            this.Text = "접속자 조회";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
