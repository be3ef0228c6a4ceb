namespace SyncPlanLite.view.control
{
    partial class ButtonPanel
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ButtonPanel));
            this.SaveButton = new DevExpress.XtraEditors.SimpleButton();
            this.OkButton = new DevExpress.XtraEditors.SimpleButton();
            this.CancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.OptionalButton = new DevExpress.XtraEditors.SimpleButton();
            this.stackPanel1 = new DevExpress.Utils.Layout.StackPanel();
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).BeginInit();
            this.stackPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // SaveButton
            // 
            this.SaveButton.AutoSize = true;
            this.SaveButton.AutoWidthInLayoutControl = true;
            this.SaveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.SaveButton.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.SaveButton.Location = new System.Drawing.Point(370, 10);
            this.SaveButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(54, 24);
            this.SaveButton.TabIndex = 1;
            this.SaveButton.Text = "저장";
            this.SaveButton.Visible = false;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.AutoSize = true;
            this.OkButton.AutoWidthInLayoutControl = true;
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.OkButton.Location = new System.Drawing.Point(430, 10);
            this.OkButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(54, 24);
            this.OkButton.TabIndex = 2;
            this.OkButton.Text = "확인";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.AutoSize = true;
            this.CancelButton.AutoWidthInLayoutControl = true;
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.CancelButton.Location = new System.Drawing.Point(490, 10);
            this.CancelButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(54, 24);
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = "취소";
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OptionalButton
            // 
            this.OptionalButton.AutoSize = true;
            this.OptionalButton.AutoWidthInLayoutControl = true;
            this.OptionalButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OptionalButton.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.OptionalButton.Location = new System.Drawing.Point(310, 10);
            this.OptionalButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.OptionalButton.Name = "OptionalButton";
            this.OptionalButton.Size = new System.Drawing.Size(54, 24);
            this.OptionalButton.TabIndex = 6;
            this.OptionalButton.Text = "옵션";
            this.OptionalButton.Visible = false;
            this.OptionalButton.Click += new System.EventHandler(this.OptionalButton_Click);
            // 
            // stackPanel1
            // 
            this.stackPanel1.Controls.Add(this.CancelButton);
            this.stackPanel1.Controls.Add(this.OkButton);
            this.stackPanel1.Controls.Add(this.SaveButton);
            this.stackPanel1.Controls.Add(this.OptionalButton);
            this.stackPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stackPanel1.LayoutDirection = DevExpress.Utils.Layout.StackPanelLayoutDirection.RightToLeft;
            this.stackPanel1.Location = new System.Drawing.Point(0, 0);
            this.stackPanel1.Name = "stackPanel1";
            this.stackPanel1.Padding = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.stackPanel1.Size = new System.Drawing.Size(554, 44);
            this.stackPanel1.TabIndex = 7;
            // 
            // ButtonPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.stackPanel1);
            this.Name = "ButtonPanel";
            this.Size = new System.Drawing.Size(554, 44);
            ((System.ComponentModel.ISupportInitialize)(this.stackPanel1)).EndInit();
            this.stackPanel1.ResumeLayout(false);
            this.stackPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevExpress.Utils.Layout.StackPanel stackPanel1;
        public DevExpress.XtraEditors.SimpleButton SaveButton;
        public DevExpress.XtraEditors.SimpleButton OkButton;
        public DevExpress.XtraEditors.SimpleButton CancelButton;
        public DevExpress.XtraEditors.SimpleButton OptionalButton;
    }
}
