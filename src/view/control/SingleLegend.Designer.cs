namespace SyncPlanLite.view.control
{
  partial class SingleLegend
  {
    /// <summary> 
    /// 필수 디자이너 변수입니다.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label label;
    private System.Windows.Forms.Panel colorBox;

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
      this.label = new System.Windows.Forms.Label();
      this.colorBox = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // label
      // 
      this.label.AutoSize = true;
      this.label.BackColor = System.Drawing.Color.Transparent;
      this.label.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      this.label.ForeColor = GanttColors.HeaderFontColor;
      this.label.Location = new System.Drawing.Point(17, 0);
      this.label.Name = "label";
      this.label.Size = new System.Drawing.Size(39, 15);
      this.label.TabIndex = 0;
      this.label.Text = "label1";
      this.label.TextChanged += new System.EventHandler(this.Label_TextChanged);
      // 
      // colorBox
      // 
      this.colorBox.Location = new System.Drawing.Point(3, 2);
      this.colorBox.Name = "colorBox";
      this.colorBox.Size = new System.Drawing.Size(10, 10);
      this.colorBox.TabIndex = 1;
      // 
      // SingleLegend
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.colorBox);
      this.Controls.Add(this.label);
      this.Name = "SingleLegend";
      this.Size = new System.Drawing.Size(261, 15);
      this.Load += new System.EventHandler(this.SingleLegend_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
