/*
 * Shows a dialog for picking a break's start and end time. The constructor builds the controls and
 * makes Enter and Esc act through the button panel's OK and Cancel buttons. It hands the form and
 * both layout items to the text extender with keys, then fills in the two editors. The given time
 * is snapped to minutes according to the configured mode, and the end is set to that start plus
 * the configured default length. Callers read the edited values back through GetStartTime and
 * GetEndTime, which both truncate to whole minutes.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using SmartGanttConfiguration.system;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SyncPlanLite.view.form {
    public class BreakAddForm : EscForm {
        /// <summary>
        /// Supplies the rounding mode read by AdjustTime and the default break length, in minutes,
        /// that SetDateTime adds to the start.
        /// </summary>
        private readonly BreakAddFormConfiguration _config;

        private IContainer components;
        protected ButtonPanel buttonPanel;
        private LayoutControl layoutControl1;
        private LayoutControlGroup Root;
        private EmptySpaceItem emptySpaceItem1;
        private EmptySpaceItem emptySpaceItem2;
        private DateEdit dateEdit1;
        private DateEdit dateEdit2;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;

        public BreakAddForm(BreakAddFormConfiguration config,
            ControlTextExtender textExtender,
            DateTime dateTime) {
            InitializeComponent();
            _config = config;
            _textExtender = textExtender;

            // Enter confirms and Esc cancels through the button panel.
            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            _textExtender.UpdateControl(this,
                "BreakAddForm");
            _textExtender.UpdateControl(layoutControlItem1,
                "BreakStartTime");
            _textExtender.UpdateControl(layoutControlItem2,
                "BreakEndTime");

            // Runs after InitializeComponent so both editors exist.
            SetDateTime(dateTime);
        }

        /// <summary>
        /// Returns a time on the same date with the seconds cleared, snapped to the grid of the
        /// configured mode. NoAdjustMode only truncates, so 10:37:45 stays 10:37:00, while
        /// quarter-hour mode turns it into 10:30:00.
        /// </summary>
        private DateTime AdjustTime(DateTime time) {
            var adjustMode = _config.TimeAdjustmentMode;
            if (adjustMode == TimeAdjustmentModeCriteria.NoAdjustMode) {
                return new DateTime(time.Year,
                    time.Month,
                    time.Day,
                    time.Hour,
                    time.Minute,
                    0);
            }

            var hour = time.Hour;
            var minute = time.Minute;

            // Any other mode keeps hour and minute, with seconds still cleared.
            switch (adjustMode) {
                case TimeAdjustmentModeCriteria.HalfHourMode:
                    // Minute 0 matches no branch and stays 0. Minutes 1 to 15 go to 0, 16 to 44 go
                    // to 30, and 45 or more go to the next hour.
                    if (minute >= 1 && minute <= 15) {
                        minute = 0;
                    }
                    else if (minute >= 16 && minute <= 44) {
                        minute = 30;
                    }
                    else if (minute >= 45) {
                        hour++;
                        minute = 0;
                    }

                    break;
                case TimeAdjustmentModeCriteria.QuarterHourMode:
                    // Minutes 1 to 7 go to 0, 8 to 22 to 15, 23 to 37 to 30, 38 to 52 to 45, and
                    // 53 or more to the next hour.
                    if (minute >= 1 && minute <= 7) {
                        minute = 0;
                    }
                    else if (minute >= 8 && minute <= 22) {
                        minute = 15;
                    }
                    else if (minute >= 23 && minute <= 37) {
                        minute = 30;
                    }
                    else if (minute >= 38 && minute <= 52) {
                        minute = 45;
                    }
                    else if (minute >= 53) {
                        hour++;
                        minute = 0;
                    }

                    break;
                case TimeAdjustmentModeCriteria.TenMinutesMode:
                    // Math.Round sends midpoints to the even value, so 25 gives 20, 35 gives 40,
                    // and 55 gives 60, which becomes the next hour.
                    var roundedMinute = (int)Math.Round(minute / 10d) * 10;
                    // Only minutes 55 to 59 reach 60 here. The hour is raised the same way as in
                    // the other modes, and any overflow past 23 is left to the final AddHours.
                    if (roundedMinute == 60) {
                        hour++;
                        roundedMinute = 0;
                    }

                    minute = roundedMinute;
                    break;
            }

            // Hours are added after building the value at hour 0 because rounding up can push the
            // hour to 24, which the constructor rejects. AddHours carries it into the next day, so
            // 23:50 in half-hour mode becomes 00:00 of the following day. Seconds and milliseconds
            // are dropped.
            return new DateTime(time.Year,
                time.Month,
                time.Day,
                0,
                minute,
                0).AddHours(hour);
        }

        /// <summary>
        /// Both editors come from the same adjusted start, so a late start can push the end into
        /// the next day. For example, 23:30 with a 60-minute default ends at 00:30 of the following
        /// day.
        /// </summary>
        private void SetDateTime(DateTime dateTime) {
            var time = AdjustTime(dateTime);
            dateEdit1.EditValue = time;
            // The end follows the rounded start, so 12:08 in quarter mode with a 60-minute default
            // gives 12:15 to 13:15.
            dateEdit2.EditValue = time.AddMinutes(_config.DefaultBreakDuration);
        }

        /// <summary>
        /// Callers always get whole minutes, whatever the editor holds.
        /// </summary>
        public DateTime GetStartTime() {
            // The cast expects EditValue to hold a DateTime. The editor is filled in the
            // constructor and set with AllowNullInput false.
            var time = ((DateTime)dateEdit1.EditValue);
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
        }

        public DateTime GetEndTime() {
            // This value is read on its own and is not compared with the start. It is whatever the
            // second editor holds, truncated to the minute.
            var time = ((DateTime)dateEdit2.EditValue);
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
        }

        /// <summary>
        /// The designer-held components are disposed only on an explicit Dispose call, and then the
        /// base form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each control is created with its initialization and layout suspended. Its properties are
        /// then set, and initialization and layout are resumed at the end so the layout is
        /// calculated once. Both editors use the MM-dd HH:mm format for display, editing and the
        /// mask, so the year and seconds are never shown or typed. The year therefore comes from
        /// the value set in SetDateTime.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(BreakAddForm));
            buttonPanel = new ButtonPanel();
            layoutControl1 = new LayoutControl();
            Root = new LayoutControlGroup();
            emptySpaceItem1 = new EmptySpaceItem();
            emptySpaceItem2 = new EmptySpaceItem();
            dateEdit1 = new DateEdit();
            layoutControlItem1 = new LayoutControlItem();
            dateEdit2 = new DateEdit();
            layoutControlItem2 = new LayoutControlItem();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)Root).BeginInit();
            ((ISupportInitialize)emptySpaceItem1).BeginInit();
            ((ISupportInitialize)emptySpaceItem2).BeginInit();
            ((ISupportInitialize)dateEdit1.Properties).BeginInit();
            ((ISupportInitialize)dateEdit1.Properties.CalendarTimeProperties).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)dateEdit2.Properties).BeginInit();
            ((ISupportInitialize)dateEdit2.Properties.CalendarTimeProperties).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            SuspendLayout();
            // 
            // buttonPanel
            // 
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Location = new Point(10, 109);
            buttonPanel.Margin = new Padding(6, 7, 6, 7);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new Size(376, 36);
            buttonPanel.TabIndex = 5;
            buttonPanel.TextOptionalButton = "동일물량적용";
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(dateEdit1);
            layoutControl1.Controls.Add(dateEdit2);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(10, 10);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(892, 115, 650, 400);
            layoutControl1.Root = Root;
            layoutControl1.Size = new Size(376, 99);
            layoutControl1.TabIndex = 6;
            layoutControl1.Text = "layoutControl1";
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new BaseLayoutItem[] {
                emptySpaceItem1,
                emptySpaceItem2,
                layoutControlItem1,
                layoutControlItem2});
            Root.Name = "Root";
            Root.Size = new Size(376, 99);
            Root.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new Point(0, 24);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(356, 10);
            emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.Location = new Point(0, 58);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new Size(356, 21);
            emptySpaceItem2.TextSize = new Size(0, 0);
            // 
            // dateEdit1
            // 
            dateEdit1.EditValue = null;
            dateEdit1.Location = new Point(64, 12);
            dateEdit1.Name = "dateEdit1";
            dateEdit1.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            dateEdit1.Properties.CalendarTimeProperties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            dateEdit1.Properties.DisplayFormat.FormatString = "MM-dd HH:mm";
            dateEdit1.Properties.DisplayFormat.FormatType = FormatType.Custom;
            dateEdit1.Properties.EditFormat.FormatString = "MM-dd HH:mm";
            dateEdit1.Properties.EditFormat.FormatType = FormatType.Custom;
            dateEdit1.Properties.MaskSettings.Set("mask", "MM-dd HH:mm");
            dateEdit1.Properties.AllowNullInput = DefaultBoolean.False;
            dateEdit1.Size = new Size(300, 20);
            dateEdit1.StyleController = layoutControl1;
            dateEdit1.TabIndex = 0;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = dateEdit1;
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(356, 24);
            layoutControlItem1.Text = "시작시간";
            layoutControlItem1.TextSize = new Size(40, 14);
            // 
            // dateEdit2
            // 
            dateEdit2.EditValue = null;
            dateEdit2.Location = new Point(64, 46);
            dateEdit2.Name = "dateEdit2";
            dateEdit2.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            dateEdit2.Properties.CalendarTimeProperties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            dateEdit2.Properties.DisplayFormat.FormatString = "MM-dd HH:mm";
            dateEdit2.Properties.DisplayFormat.FormatType = FormatType.Custom;
            dateEdit2.Properties.EditFormat.FormatString = "MM-dd HH:mm";
            dateEdit2.Properties.EditFormat.FormatType = FormatType.Custom;
            dateEdit2.Properties.MaskSettings.Set("mask", "MM-dd HH:mm");
            dateEdit2.Properties.AllowNullInput = DefaultBoolean.False;
            dateEdit2.Size = new Size(300, 20);
            dateEdit2.StyleController = layoutControl1;
            dateEdit2.TabIndex = 4;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = dateEdit2;
            layoutControlItem2.Location = new Point(0, 34);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(356, 24);
            layoutControlItem2.Text = "종료시간";
            layoutControlItem2.TextSize = new Size(40, 14);
            // 
            // BreakAddForm
            // 
            AutoScaleDimensions = new SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(396, 145);
            Controls.Add(layoutControl1);
            Controls.Add(buttonPanel);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BreakAddForm";
            Padding = new Padding(10, 10, 10, 0);
            Text = "휴식시간 추가";
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)Root).EndInit();
            ((ISupportInitialize)emptySpaceItem1).EndInit();
            ((ISupportInitialize)emptySpaceItem2).EndInit();
            ((ISupportInitialize)dateEdit1.Properties.CalendarTimeProperties).EndInit();
            ((ISupportInitialize)dateEdit1.Properties).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)dateEdit2.Properties.CalendarTimeProperties).EndInit();
            ((ISupportInitialize)dateEdit2.Properties).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ResumeLayout(false);
        }
    }
}
