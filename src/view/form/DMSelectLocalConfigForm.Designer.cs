using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class DMSelectLocalConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected ButtonPanel buttonPanel;
        protected DevExpress.XtraEditors.ListBoxControl configListBox;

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
            this.configListBox = new DevExpress.XtraEditors.ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.configListBox)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(10, 291);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(320, 39);
            this.buttonPanel.TabIndex = 1;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            // 
            // configListBox
            // 
            this.configListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.configListBox.Location = new System.Drawing.Point(10, 10);
            this.configListBox.Name = "configListBox";
            this.configListBox.Size = new System.Drawing.Size(320, 281);
            this.configListBox.TabIndex = 0;
            // 
            // DMSelectLocalConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 330);
            this.Controls.Add(this.configListBox);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DMSelectLocalConfigForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Local system configuration";
            ((System.ComponentModel.ISupportInitialize)(this.configListBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
