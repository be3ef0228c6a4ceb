namespace SyncPlanLite.view.control
{
  partial class SubGrid
  {
    /// <summary> 
    /// 필수 디자이너 변수입니다.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private DevExpress.XtraEditors.PanelControl subGridPanelControl;
    private DevExpress.XtraGrid.GridControl subGridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView subGridView;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region System에서 자동생성한 코드
    private void InitializeComponent()
    {
      this.subGridPanelControl = new DevExpress.XtraEditors.PanelControl();
      this.subGridControl = new DevExpress.XtraGrid.GridControl();
      this.subGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      ((System.ComponentModel.ISupportInitialize)(this.subGridPanelControl)).BeginInit();
      this.subGridPanelControl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.subGridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.subGridView)).BeginInit();
      this.SuspendLayout();
      // 
      // subGridPanelControl
      // 
      this.subGridPanelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.subGridPanelControl.Controls.Add(this.subGridControl);
      this.subGridPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.subGridPanelControl.Location = new System.Drawing.Point(0, 0);
      this.subGridPanelControl.Name = "subGridPanelControl";
      this.subGridPanelControl.Size = new System.Drawing.Size(590, 371);
      this.subGridPanelControl.TabIndex = 0;
      // 
      // subGridControl
      // 
      this.subGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.subGridControl.Location = new System.Drawing.Point(2, 2);
      this.subGridControl.MainView = this.subGridView;
      this.subGridControl.Name = "subGridControl";
      this.subGridControl.Size = new System.Drawing.Size(586, 367);
      this.subGridControl.TabIndex = 0;
      this.subGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
      this.subGridView});
      // 
      // subGridView
      // 
      this.subGridView.GridControl = this.subGridControl;
      this.subGridView.Name = "subGridView";
      this.subGridView.OptionsBehavior.Editable = false;
      this.subGridView.OptionsBehavior.ReadOnly = true;
      this.subGridView.OptionsView.ShowGroupPanel = false;
      // 
      // SubGrid
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.subGridPanelControl);
      this.Name = "SubGrid";
      this.Size = new System.Drawing.Size(590, 371);
      ((System.ComponentModel.ISupportInitialize)(this.subGridPanelControl)).EndInit();
      this.subGridPanelControl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.subGridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.subGridView)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
