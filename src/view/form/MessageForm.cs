/*
 * Shows a message beside an icon above a row of up to three buttons. The constructor runs the
 * designer setup first, then overwrites the icon, text, button visibility and captions, so the
 * caller's arguments win over the designer defaults. OK clicks go to handlers supplied through the
 * constructor or SetOkClickEvent. The optional button is wired in InitializeComponent to close the
 * form.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils.Svg;
using SyncPlanLite.view.control;

namespace SyncPlanLite.view.form;

/// <summary>
/// Message dialog with an icon, an HTML-capable message and up to three buttons. A button is shown
/// only when its caption is non-null and non-empty.
/// </summary>
public class MessageForm : EscForm
{
    /// <summary>
    /// Shared icons a caller can pass as the image argument; each static field is assigned once and
    /// serves every dialog.
    /// </summary>
    public static readonly SvgImage Information = Properties.Resources.actions_info;
    public static readonly SvgImage Error = Properties.Resources.actions_deletecircled;
    public static readonly SvgImage Question = Properties.Resources.actions_question;
    public static readonly SvgImage Warning = Properties.Resources.security_warning;

    protected ButtonPanel buttonPanel;
    protected DevExpress.XtraEditors.PictureEdit iconBox;
    protected DevExpress.XtraEditors.LabelControl messageLabel;
    private System.ComponentModel.IContainer components = null;
    protected DevExpress.Utils.Layout.TablePanel tablePanel1;

    public MessageForm(string msg, SvgImage image,
        string okButtonText = null, string cancelButtonText = null, string optionButtonText = null, EventHandler okButtonEvent = null)
    {
        InitializeComponent();
        iconBox.SvgImage = image;
        // Giving the icon box the form's back color lets it blend into the form instead of showing
        // its own background.
        iconBox.BackColor = BackColor;
        messageLabel.Text = msg;
        // The designer images on all three buttons are cleared, so they show captions only.
        buttonPanel.OkButton.ImageOptions.Image = null;
        buttonPanel.CancelButton.ImageOptions.Image = null;
        buttonPanel.OptionalButton.ImageOptions.Image = null;
        buttonPanel.VisibleOkButton = !string.IsNullOrEmpty(okButtonText);
        buttonPanel.VisibleCancelButton = !string.IsNullOrEmpty(cancelButtonText);
        buttonPanel.VisibleOptinalButton = !string.IsNullOrEmpty(optionButtonText);
        // Captions are replaced only when one is given, so a hidden button keeps its designer
        // caption.
        if(!string.IsNullOrEmpty(okButtonText)) buttonPanel.TextOkButton = okButtonText;
        if(!string.IsNullOrEmpty(cancelButtonText)) buttonPanel.TextCancelButton  = cancelButtonText;
        if(!string.IsNullOrEmpty(optionButtonText)) buttonPanel.TextOptionalButton = optionButtonText;
        // A multi-line optional caption needs a taller button row. The panel and the form grow by
        // the same 15 so the message area keeps its height, and OK and Cancel take the optional
        // button's height so the row stays even.
        if(optionButtonText != null && optionButtonText.Contains("\n"))
        {
            //optionButtonText에 맞게 resize
            buttonPanel.Height += 15;
            Height += 15;
            var size = buttonPanel.OptionalButton.Size;
            buttonPanel.OkButton.Height = size.Height;
            buttonPanel.CancelButton.Height = size.Height;
        }
        // Adding a null handler to an event does nothing, so okButtonEvent may be omitted.
        buttonPanel.OkClick += okButtonEvent;
    }

    public void SetOkClickEvent(EventHandler okClick)
    {
        // Handlers accumulate: each call adds to those already attached, including one given to
        // the constructor.
        buttonPanel.OkClick += okClick;
    }

    private void ButtonPanel_OptionClick(object sender, EventArgs e)
    {
        // The optional button ends the dialog with DialogResult.Yes.
        DialogResult = DialogResult.Yes;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if(disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the button panel docks at the bottom and the two-column table fills the
    /// rest. The icon sits in column 0 and the HTML-enabled, non-wrapping message in column 1, with
    /// a starting client size of 376 by 120 before any caption-driven growth.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageForm));
            buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            iconBox = new DevExpress.XtraEditors.PictureEdit();
            messageLabel = new DevExpress.XtraEditors.LabelControl();
            tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            ((System.ComponentModel.ISupportInitialize)(iconBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(tablePanel1)).BeginInit();
            tablePanel1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonPanel.EnabledCancelButton = true;
            buttonPanel.EnabledOkButton = true;
            buttonPanel.EnabledOptionalButton = true;
            buttonPanel.EnabledSaveButton = true;
            buttonPanel.Location = new System.Drawing.Point(10, 75);
            buttonPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new System.Drawing.Size(356, 45);
            buttonPanel.TabIndex = 3;
            buttonPanel.TextCancelButton = "취소";
            buttonPanel.TextOkButton = "확인";
            buttonPanel.TextOptionalButton = "저장";
            buttonPanel.TextSaveButton = "저장";
            buttonPanel.VisibleCancelButton = true;
            buttonPanel.VisibleOkButton = true;
            buttonPanel.VisibleOptinalButton = false;
            buttonPanel.VisibleSaveButton = false;
            buttonPanel.OptionalClick += ButtonPanel_OptionClick;
            // 
            // iconBox
            // 
            iconBox.Anchor = AnchorStyles.Left;
            tablePanel1.SetColumn(iconBox, 0);
            iconBox.Location = new System.Drawing.Point(7, 11);
            iconBox.Margin = new System.Windows.Forms.Padding(7, 8, 7, 8);
            iconBox.Name = "iconBox";
            iconBox.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            tablePanel1.SetRow(iconBox, 0);
            iconBox.Size = new System.Drawing.Size(38, 41);
            iconBox.TabIndex = 1;
            // 
            // messageLabel
            // 
            messageLabel.AllowHtmlString = true;
            messageLabel.Anchor = AnchorStyles.Left;
            messageLabel.Appearance.Options.UseTextOptions = true;
            messageLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            messageLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            tablePanel1.SetColumn(messageLabel, 1);
            messageLabel.Location = new System.Drawing.Point(54, 24);
            messageLabel.Margin = new System.Windows.Forms.Padding(2);
            messageLabel.Name = "messageLabel";
            tablePanel1.SetRow(messageLabel, 0);
            messageLabel.Size = new System.Drawing.Size(300, 15);
            messageLabel.TabIndex = 2;
            messageLabel.Text = "label1\r\ndd";
            // 
            // tablePanel1
            // 
            tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 8.68F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 51.32F) });
            tablePanel1.Controls.Add(messageLabel);
            tablePanel1.Controls.Add(iconBox);
            tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tablePanel1.Location = new System.Drawing.Point(10, 11);
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F) });
            tablePanel1.Size = new System.Drawing.Size(356, 64);
            tablePanel1.TabIndex = 0;
            // 
            // MessageForm
            // 
            Appearance.Options.UseFont = true;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(376, 120);
            Controls.Add(tablePanel1);
            Controls.Add(buttonPanel);
            Font = new System.Drawing.Font("맑은 고딕", 9F);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MessageForm";
            Padding = new System.Windows.Forms.Padding(10, 11, 10, 0);
            Text = "안내";
            ((System.ComponentModel.ISupportInitialize)(iconBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(tablePanel1)).EndInit();
            tablePanel1.ResumeLayout(false);
            tablePanel1.PerformLayout();
            ResumeLayout(false);

    }
}
