using SyncPlanLite.view.control;
namespace SyncPlanLite.view.form
{
    partial class DMSelectAlphaVersionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected ButtonPanel buttonPanel;
        protected DevExpress.XtraEditors.ListBoxControl versionListBox;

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
            this.versionListBox = new DevExpress.XtraEditors.ListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.versionListBox)).BeginInit();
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
            // versionListBox
            // 
            this.versionListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionListBox.Location = new System.Drawing.Point(10, 10);
            this.versionListBox.Name = "versionListBox";
            this.versionListBox.Size = new System.Drawing.Size(320, 281);
            this.versionListBox.TabIndex = 0;
            // 
            // DMSelectAlphaVersionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 330);
            this.Controls.Add(this.versionListBox);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DMSelectAlphaVersionForm";
            this.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Alpha version";
            ((System.ComponentModel.ISupportInitialize)(this.versionListBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
