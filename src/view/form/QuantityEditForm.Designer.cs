namespace SyncPlanLite.view.form
{
    partial class QuantityEditForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuantityEditForm));
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            this.quantityName = new DevExpress.XtraEditors.LabelControl();
            this.label = new DevExpress.XtraEditors.LabelControl();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.quantityLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.panelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.EnabledCancelButton = true;
            this.buttonPanel.EnabledOkButton = true;
            this.buttonPanel.EnabledOptionalButton = true;
            this.buttonPanel.EnabledSaveButton = true;
            this.buttonPanel.Location = new System.Drawing.Point(10, 70);
            this.buttonPanel.Margin = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(215, 36);
            this.buttonPanel.TabIndex = 5;
            this.buttonPanel.TextCancelButton = "취소";
            this.buttonPanel.TextOkButton = "확인";
            this.buttonPanel.TextOptionalButton = "동일물량적용";
            this.buttonPanel.TextSaveButton = "저장";
            this.buttonPanel.VisibleCancelButton = true;
            this.buttonPanel.VisibleOkButton = true;
            this.buttonPanel.VisibleOptinalButton = false;
            this.buttonPanel.VisibleSaveButton = false;
            // 
            // panelControl
            // 
            this.panelControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl.Controls.Add(this.quantityName);
            this.panelControl.Controls.Add(this.label);
            this.panelControl.Controls.Add(this.numericUpDown1);
            this.panelControl.Controls.Add(this.quantityLabel);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl.Location = new System.Drawing.Point(10, 10);
            this.panelControl.Name = "panelControl1";
            this.panelControl.Size = new System.Drawing.Size(215, 60);
            this.panelControl.TabIndex = 0;
            // 
            // quantityName
            // 
            this.quantityName.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.quantityName.Appearance.Options.UseFont = true;
            this.quantityName.Location = new System.Drawing.Point(3, 3);
            this.quantityName.Name = "quantityName";
            this.quantityName.Size = new System.Drawing.Size(39, 18);
            this.quantityName.TabIndex = 1;
            this.quantityName.Text = "설비명";
            // 
            // label
            // 
            this.label.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.label.Appearance.Options.UseFont = true;
            this.label.Location = new System.Drawing.Point(116, 3);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(37, 18);
            this.label.TabIndex = 2;
            this.label.Text = "label";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(116, 32);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(96, 22);
            this.numericUpDown1.TabIndex = 4;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.NumericUpDown1_ValueChanged);
            // 
            // quantityLabel
            // 
            this.quantityLabel.Location = new System.Drawing.Point(3, 34);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(73, 14);
            this.quantityLabel.TabIndex = 3;
            this.quantityLabel.Text = "quantityLabel";
            // 
            // QuantityEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 106);
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuantityEditForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.Text = "QuantityEditForm";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.panelControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected SyncPlanLite.view.control.ButtonPanel buttonPanel;
        protected DevExpress.XtraEditors.PanelControl panelControl;
        protected DevExpress.XtraEditors.LabelControl quantityLabel;
        protected System.Windows.Forms.NumericUpDown numericUpDown1;
        protected DevExpress.XtraEditors.LabelControl quantityName;
        protected DevExpress.XtraEditors.LabelControl label;
    }
}
