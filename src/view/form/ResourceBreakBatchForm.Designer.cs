using System.ComponentModel;

namespace SyncPlanLite.view.form
{
    partial class ResourceBreakBatchForm
    {
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ResourceBreakBatchForm));
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.resourceGrid1 = new SyncPlanLite.view.control.ResourceGrid();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.EnabledCancelButton = true;
            this.buttonPanel.EnabledOkButton = true;
            this.buttonPanel.EnabledOptionalButton = true;
            this.buttonPanel.EnabledSaveButton = true;
            this.buttonPanel.Location = new System.Drawing.Point(10, 359);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(305, 39);
            this.buttonPanel.TabIndex = 5;
            this.buttonPanel.TextCancelButton = "취소";
            this.buttonPanel.TextOkButton = "확인";
            this.buttonPanel.TextOptionalButton = "저장";
            this.buttonPanel.TextSaveButton = "저장";
            this.buttonPanel.VisibleCancelButton = true;
            this.buttonPanel.VisibleOkButton = true;
            this.buttonPanel.VisibleOptinalButton = false;
            this.buttonPanel.VisibleSaveButton = false;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            // 
            // resourceGrid1
            // 
            this.resourceGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resourceGrid1.Location = new System.Drawing.Point(10, 11);
            this.resourceGrid1.Name = "resourceGrid1";
            this.resourceGrid1.Size = new System.Drawing.Size(305, 348);
            this.resourceGrid1.TabIndex = 6;
            // 
            // ResourceBreakBatchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 398);
            this.Controls.Add(this.resourceGrid1);
            this.Controls.Add(this.buttonPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResourceBreakBatchForm";
            this.Padding = new System.Windows.Forms.Padding(10, 11, 10, 0);
            this.Text = "[{0}] 조업시간 일괄 적용";
            this.ResumeLayout(false);

        }

        #endregion

        protected SyncPlanLite.view.control.ButtonPanel buttonPanel;
        private SyncPlanLite.view.control.ResourceGrid resourceGrid1;
    }
}
