namespace SyncPlanLite.view.control
{
    partial class ResourceGrid
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl resourceGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView resourceGridView;
        private DevExpress.XtraGrid.Columns.GridColumn colChecked;
        private DevExpress.XtraGrid.Columns.GridColumn colDivisionName;
        private DevExpress.XtraGrid.Columns.GridColumn colResourceCode;
        private DevExpress.XtraGrid.Columns.GridColumn colResourceName;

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
            this.resourceGridControl = new DevExpress.XtraGrid.GridControl();
            this.resourceGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colChecked = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDivisionName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colResourceCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colResourceName = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // resourceGridControl
            // 
            this.resourceGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceGridControl.Location = new System.Drawing.Point(0, 0);
            this.resourceGridControl.MainView = this.resourceGridView;
            this.resourceGridControl.Name = "resourceGridControl";
            this.resourceGridControl.Size = new System.Drawing.Size(326, 349);
            this.resourceGridControl.TabIndex = 0;
            this.resourceGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.resourceGridView});
            // 
            // resourceGridView
            // 
            this.resourceGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colChecked,
            this.colDivisionName,
            this.colResourceCode,
            this.colResourceName});
            this.resourceGridView.GridControl = this.resourceGridControl;
            this.resourceGridView.Name = "resourceGridView";
            this.resourceGridView.OptionsView.ShowGroupPanel = false;
            // 
            // colChecked
            // 
            this.colChecked.Caption = " ";
            this.colChecked.FieldName = "Checked";
            this.colChecked.Name = "colChecked";
            this.colChecked.Visible = true;
            this.colChecked.VisibleIndex = 0;
            this.colChecked.Width = 30;
            // 
            // colDivisionName
            // 
            this.colDivisionName.Caption = "DivisionName";
            this.colDivisionName.FieldName = "DivisionName";
            this.colDivisionName.Name = "colDivisionName";
            this.colDivisionName.OptionsColumn.AllowEdit = false;
            this.colDivisionName.Visible = true;
            this.colDivisionName.VisibleIndex = 1;
            // 
            // colResourceCode
            // 
            this.colResourceCode.Caption = "ResourceCode";
            this.colResourceCode.FieldName = "ResourceCode";
            this.colResourceCode.Name = "colResourceCode";
            this.colResourceCode.OptionsColumn.AllowEdit = false;
            this.colResourceCode.Visible = true;
            this.colResourceCode.VisibleIndex = 2;
            // 
            // colResourceName
            // 
            this.colResourceName.Caption = "ResourceName";
            this.colResourceName.FieldName = "ResourceName";
            this.colResourceName.Name = "colResourceName";
            this.colResourceName.OptionsColumn.AllowEdit = false;
            this.colResourceName.Visible = true;
            this.colResourceName.VisibleIndex = 3;
            // 
            // ResourceGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.resourceGridControl);
            this.Name = "ResourceGrid";
            this.Size = new System.Drawing.Size(326, 349);
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resourceGridView)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
