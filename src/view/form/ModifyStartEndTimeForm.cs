/*
 * Lets the user edit a start date-time, or a start and end pair, in masked pickers accurate to the
 * minute. Each constructor calls InitializeForm first, because the pickers and layout items it
 * touches exist only after InitializeComponent. Leaving a picker checks the new value against the
 * other accepted one, then either stores it or restores the picker. OK re-checks both pickers
 * together. StartTime and EndTime are the state shared by the Leave handlers, the OK handler and
 * the duration label.
 */
using System;
using System.Windows.Forms;
using SyncPlanLite.util;
using SyncPlanLite.view.control;

namespace SyncPlanLite.view.form;

/// <summary>
/// Edits either a start time alone or a start–end range. StartTime and EndTime hold the last
/// accepted values, and rejected edits revert the pickers to them.
/// </summary>
public class ModifyStartEndTimeForm : EscForm
{
    /// <summary>
    /// True only for the two-date constructor. Every ordering check is gated on it, so in
    /// start-only mode any start is accepted.
    /// </summary>
    protected bool _visibleEndTime;
    private System.ComponentModel.IContainer components = null;

    protected ButtonPanel         buttonPanel;
    protected DevExpress.XtraEditors.LabelControl durationLabel;
    protected DevExpress.XtraEditors.DateEdit startDateTimePicker;
    protected DevExpress.XtraEditors.DateEdit endDateTimePicker;

    protected DevExpress.XtraLayout.LayoutControl	          layoutControl;
    protected DevExpress.XtraLayout.LayoutControlGroup	Root           ;
    protected DevExpress.XtraLayout.LayoutControlItem	    endTimeItem    ;
    protected DevExpress.XtraLayout.LayoutControlItem        startTimeItem  ;
    protected DevExpress.XtraLayout.LayoutControlItem       durationItem   ;

    public DateTime StartTime { get; internal set; }
    public DateTime EndTime { get; internal set; }

    public void InitializeForm()
    {
        InitializeComponent();
        // Enter triggers OK and Esc triggers Cancel.
        AcceptButton = buttonPanel.OkButton;
        CancelButton = buttonPanel.CancelButton;
        // Each localisation call is skipped when no text extender was given, leaving the designer
        // captions in place.
        _textExtender?.UpdateControl(this, "ModifyDateTime");

        _textExtender?.UpdateControl(startTimeItem, "StartTimeLabel");
        _textExtender?.UpdateControl(endTimeItem, "EndTimeLabel");
        _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
    }

    public ModifyStartEndTimeForm(ControlTextExtender textExtender, DateTime date) //only time
    {
        _textExtender = textExtender;
        InitializeForm();

        //set start time and disable end time
        StartTime = date.AddSeconds(-date.Second); //전달받은 date의 초 제거
        startDateTimePicker.DateTime = StartTime;
        _visibleEndTime = false;
        endTimeItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
        durationItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

        //resize
        var dif = Height - ClientRectangle.Height;  //border 제외 크기
        // dif is the border and caption height. The end and duration rows are hidden, so height is
        // built from the start row and button panel only.
        Height = FormSize.GetHeight(dif, startTimeItem.Height, buttonPanel.Height, 5);
    }

    public ModifyStartEndTimeForm(ControlTextExtender textExtender, DateTime start, DateTime end) //2 dates
    {
        _textExtender = textExtender;
        InitializeForm();

        //set start, end time
        _visibleEndTime = true;
        StartTime = start;
        EndTime = end;
        startDateTimePicker.DateTime = start;
        endDateTimePicker.DateTime = end;
        // This call must come after StartTime and EndTime are set, because the label is computed
        // from those properties, not from the pickers.
        SetDurationLabel();
    }

    private void StartDateTimePicker_Leave(object sender, EventArgs e)
    {
        // The check compares against the accepted EndTime, not the end picker, and equal times
        // pass. With an end of 10:00, a new start of 10:30 is reverted, while 10:00 is stored.
        var newTime = startDateTimePicker.DateTime;

        //validity test
        if(_visibleEndTime && EndTime < newTime)
        {
            startDateTimePicker.DateTime = StartTime;
            _textExtender?.ShowErrorMessageBox("InvalidValue", "", "Error", false);
        }
        else
        {
            StartTime = newTime;
            if(_visibleEndTime) SetDurationLabel();
        }
    }

    private void EndDateTimePicker_Leave(object sender, EventArgs e)
    {
        var newTime = endDateTimePicker.DateTime;

        //validity test
        if(_visibleEndTime && StartTime > newTime)
        {
            endDateTimePicker.DateTime = EndTime;
            _textExtender?.ShowErrorMessageBox("InvalidValue", "", "Error", false);
        }
        else
        {
            EndTime = newTime;
            if(_visibleEndTime) SetDurationLabel();
        }
    }


    /// <summary>
    /// Checks both picker values together. On failure both pickers are restored.
    /// </summary>
    private void ButtonPanel_OkClick(object sender, EventArgs e)
    {
        // Enter, bound as AcceptButton, can fire OK while a picker still has focus and its Leave
        // handler has not run. So both pickers are read here directly.
        var startTime = startDateTimePicker.DateTime;
        var endTime = endDateTimePicker.DateTime;

        //validity check
        if(_visibleEndTime && endTime < startTime)
        {
            startDateTimePicker.DateTime = StartTime;
            endDateTimePicker.DateTime  = EndTime;
            MessageBox.Show("올바르지 않은 값을 입력하였습니다. 다시 입력해주시기 바랍니다.", "올바르지 않은 값", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // None keeps the dialog open after the OK click.
            DialogResult = DialogResult.None;
            return;
        }

        StartTime = startTime;
        EndTime = endTime;
    }

    private void SetDurationLabel()
    {
        // Without a text extender the label keeps its designer text.
        if(_textExtender == null) return;
        // Rounded to whole minutes, so 09:00 to 10:30 shows 90.
        durationLabel.Text = string.Format(_textExtender.GetString("WorkDurationLabel"), Math.Round((EndTime - StartTime).TotalMinutes));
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
    /// Designer layout: the layout control stacks the start, end and duration rows above a
    /// bottom-docked button panel. Both pickers use the mask yyyy-MM-dd HH:mm, so seconds cannot be
    /// typed. Each picker's Leave and the panel's OkClick are wired to the handlers above.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModifyStartEndTimeForm));
            durationLabel = new DevExpress.XtraEditors.LabelControl();
            layoutControl = new DevExpress.XtraLayout.LayoutControl();
            startDateTimePicker = new DevExpress.XtraEditors.DateEdit();
            endDateTimePicker = new DevExpress.XtraEditors.DateEdit();
            Root = new DevExpress.XtraLayout.LayoutControlGroup();
            endTimeItem = new DevExpress.XtraLayout.LayoutControlItem();
            startTimeItem = new DevExpress.XtraLayout.LayoutControlItem();
            durationItem = new DevExpress.XtraLayout.LayoutControlItem();
            buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            ((System.ComponentModel.ISupportInitialize)(layoutControl)).BeginInit();
            layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(endTimeItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(startTimeItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(durationItem)).BeginInit();
            SuspendLayout();
            // 
            // durationLabel
            // 
            durationLabel.Appearance.Options.UseTextOptions = true;
            durationLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            durationLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            durationLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            durationLabel.Location = new System.Drawing.Point(10, 78);
            durationLabel.Name = "durationLabel";
            durationLabel.Size = new System.Drawing.Size(232, 15);
            durationLabel.StyleController = layoutControl;
            durationLabel.TabIndex = 5;
            durationLabel.Text = "종료시각";
            // 
            // layoutControl
            // 
            layoutControl.Controls.Add(startDateTimePicker);
            layoutControl.Controls.Add(durationLabel);
            layoutControl.Controls.Add(endDateTimePicker);
            layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl.Location = new System.Drawing.Point(0, 0);
            layoutControl.Name = "layoutControl1";
            layoutControl.Root = Root;
            layoutControl.Size = new System.Drawing.Size(252, 99);
            layoutControl.TabIndex = 7;
            layoutControl.Text = "layoutControl1";
            // 
            // startDateTimePicker
            // 
            startDateTimePicker.EditValue = null;
            startDateTimePicker.Location = new System.Drawing.Point(95, 10);
            startDateTimePicker.Name = "startDateTimePicker";
            startDateTimePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            startDateTimePicker.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
            startDateTimePicker.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            startDateTimePicker.Properties.MaskSettings.Set("mask", "yyyy-MM-dd HH:mm");
            startDateTimePicker.Properties.UseMaskAsDisplayFormat = true;
            startDateTimePicker.Size = new System.Drawing.Size(147, 24);
            startDateTimePicker.StyleController = layoutControl;
            startDateTimePicker.TabIndex = 2;
            startDateTimePicker.Leave += StartDateTimePicker_Leave;
            // 
            // endDateTimePicker
            // 
            endDateTimePicker.EditValue = null;
            endDateTimePicker.Location = new System.Drawing.Point(95, 44);
            endDateTimePicker.Name = "endDateTimePicker";
            endDateTimePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            endDateTimePicker.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
            endDateTimePicker.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            endDateTimePicker.Properties.MaskSettings.Set("mask", "yyyy-MM-dd HH:mm");
            endDateTimePicker.Properties.UseMaskAsDisplayFormat = true;
            endDateTimePicker.Size = new System.Drawing.Size(147, 24);
            endDateTimePicker.StyleController = layoutControl;
            endDateTimePicker.TabIndex = 4;
            endDateTimePicker.Leave += EndDateTimePicker_Leave;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { endTimeItem, startTimeItem, durationItem });
            Root.Name = "Root";
            Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            Root.Size = new System.Drawing.Size(252, 99);
            Root.TextVisible = false;
            // 
            // endTimeItem
            // 
            endTimeItem.Control = endDateTimePicker;
            endTimeItem.Location = new System.Drawing.Point(0, 44);
            endTimeItem.Name = "endTimeItem";
            endTimeItem.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            endTimeItem.Size = new System.Drawing.Size(252, 34);
            endTimeItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 10);
            endTimeItem.TextSize = new System.Drawing.Size(73, 15);
            // 
            // startTimeItem
            // 
            startTimeItem.Control = startDateTimePicker;
            startTimeItem.Location = new System.Drawing.Point(0, 0);
            startTimeItem.Name = "startTimeItem";
            startTimeItem.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            startTimeItem.Size = new System.Drawing.Size(252, 44);
            startTimeItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            startTimeItem.TextSize = new System.Drawing.Size(73, 15);
            // 
            // durationItem
            // 
            durationItem.Control = durationLabel;
            durationItem.Location = new System.Drawing.Point(0, 78);
            durationItem.Name = "durationItem";
            durationItem.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            durationItem.Size = new System.Drawing.Size(252, 21);
            durationItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 0, 0);
            durationItem.TextSize = new System.Drawing.Size(0, 0);
            durationItem.TextVisible = false;
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            buttonPanel.EnabledCancelButton = true;
            buttonPanel.EnabledOkButton = true;
            buttonPanel.EnabledOptionalButton = true;
            buttonPanel.EnabledSaveButton = true;
            buttonPanel.Location = new System.Drawing.Point(0, 99);
            buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new System.Drawing.Size(252, 39);
            buttonPanel.TabIndex = 6;
            buttonPanel.TextCancelButton = "취소";
            buttonPanel.TextOkButton = "확인";
            buttonPanel.TextOptionalButton = "저장";
            buttonPanel.TextSaveButton = "저장";
            buttonPanel.VisibleCancelButton = true;
            buttonPanel.VisibleOkButton = true;
            buttonPanel.VisibleOptinalButton = false;
            buttonPanel.VisibleSaveButton = false;
            buttonPanel.OkClick += ButtonPanel_OkClick;
            // 
            // ModifyStartEndTimeForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(252, 138);
            Controls.Add(layoutControl);
            Controls.Add(buttonPanel);
            Margin = new System.Windows.Forms.Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ModifyStartEndTimeForm";
            Text = "시간 편집";
            ((System.ComponentModel.ISupportInitialize)(layoutControl)).EndInit();
            layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(startDateTimePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(endDateTimePicker.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(endTimeItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(startTimeItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(durationItem)).EndInit();
            ResumeLayout(false);
    }

}
