namespace SmartGantt.view.form;

partial class ChangeActivityBomCoItemForm
{
    /// <summary>
    ///  Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///  Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeActivityBomCoItemForm));
            buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            item = new DevExpress.XtraEditors.LabelControl();
            itemSearchLookUpEdit = new DevExpress.XtraEditors.SearchLookUpEdit();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)itemSearchLookUpEdit.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonPanel.EnabledCancelButton = true;
            buttonPanel.EnabledOkButton = true;
            buttonPanel.EnabledOptionalButton = true;
            buttonPanel.EnabledSaveButton = true;
            buttonPanel.Location = new System.Drawing.Point(0, 61);
            buttonPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new System.Drawing.Size(401, 38);
            buttonPanel.TabIndex = 3;
            buttonPanel.TextCancelButton = "취소";
            buttonPanel.TextOkButton = "확인";
            buttonPanel.TextOptionalButton = "저장";
            buttonPanel.TextSaveButton = "저장";
            buttonPanel.VisibleCancelButton = true;
            buttonPanel.VisibleOkButton = true;
            buttonPanel.VisibleOptinalButton = false;
            buttonPanel.VisibleSaveButton = false;
            buttonPanel.OkClick += Ok_Click;
            // 
            // item
            // 
            item.Location = new System.Drawing.Point(27, 23);
            item.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            item.Name = "item";
            item.Size = new System.Drawing.Size(40, 14);
            item.TabIndex = 1;
            item.Text = "품목선택";
            // 
            // itemSearchLookUpEdit
            // 
            itemSearchLookUpEdit.Location = new System.Drawing.Point(126, 20);
            itemSearchLookUpEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            itemSearchLookUpEdit.Name = "itemSearchLookUpEdit";
            itemSearchLookUpEdit.Properties.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFit;
            itemSearchLookUpEdit.Properties.NullText = "";
            itemSearchLookUpEdit.Size = new System.Drawing.Size(239, 20);
            itemSearchLookUpEdit.TabIndex = 2;
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(item);
            panelControl1.Controls.Add(itemSearchLookUpEdit);
            panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            panelControl1.Location = new System.Drawing.Point(0, 0);
            panelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(401, 61);
            panelControl1.TabIndex = 0;
            // 
            // ChangeActivityBomCoItemForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(401, 99);
            Controls.Add(panelControl1);
            Controls.Add(buttonPanel);
            IconOptions.Image = (System.Drawing.Image)resources.GetObject("ChangeActivityBomCoItem.IconOptions.Image");
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "ChangeActivityBomCoItem";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "부산물 품목 변경";
            ((System.ComponentModel.ISupportInitialize)itemSearchLookUpEdit.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            panelControl1.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

    private SyncPlanLite.view.control.ButtonPanel buttonPanel;
    private DevExpress.XtraEditors.LabelControl item;
    private DevExpress.XtraEditors.SearchLookUpEdit itemSearchLookUpEdit;
    private DevExpress.XtraEditors.PanelControl panelControl1;

}
