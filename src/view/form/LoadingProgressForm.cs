/*
 * Shows a borderless, topmost dialog with a progress bar, a status line, a percentage, and elapsed
 * and remaining time while work runs. Callers report progress through UpdateProgress. It moves the
 * call onto the UI thread, clamps the value and refreshes the labels. A 500 ms timer also
 * refreshes the times from a stopwatch started in the constructor. The remaining-time estimate is
 * based on the last reported percentage. When the form has an owner, the owner is dimmed by an
 * overlay, which is closed either when the form closes or when it is disposed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using SyncPlanLite.util;
using Timer = System.Windows.Forms.Timer;

namespace SyncPlanLite.view.form
{
    public class LoadingProgressForm : XtraForm
    {
        private ProgressBarControl _progressBar;
        private LabelControl _statusLabel;
        private LabelControl _percentLabel;
        private LabelControl _elapsedTimeLabel;
        private LabelControl _estimatedTimeLabel;

        private readonly Stopwatch _stopwatch;
        private readonly Timer _updateTimer;
        private readonly ControlTextExtender _textExtender;
        private IOverlaySplashScreenHandle _ownerOverlayHandle;
        private IContainer components;
        /// <summary>
        /// Last clamped percentage, from 0 to 100. Only UpdateProgress writes it, and
        /// UpdateTimeLabels reads it to decide whether to estimate.
        /// </summary>
        private int _currentProgress = 0;
        /// <summary>
        /// Passes a null extender, so every text shows its raw key, e.g. "Loading".
        /// </summary>
        public LoadingProgressForm() : this(null)
        {
        }

        public LoadingProgressForm(ControlTextExtender textExtender)
        {
            _textExtender = textExtender;

            // Must run before InitializeLocalizedTexts, which writes to the labels created here
            // and would otherwise hit null fields.
            InitializeComponent();
            // Replaces the designer's fixed label texts with texts looked up by key.
            InitializeLocalizedTexts();

            _stopwatch = new Stopwatch();
            // Timing starts at construction, so elapsed time includes any delay before the form is
            // shown.
            _stopwatch.Start();

            // A Windows Forms timer raises Tick on the UI thread, so the handler can set label
            // text directly. It keeps the elapsed time moving even when no progress is reported.
            _updateTimer = new Timer();
            _updateTimer.Interval = 500;
            _updateTimer.Tick += UpdateTimer_Tick;
            _updateTimer.Start();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Positions the form itself rather than relying on StartPosition.
            CenterToParent();

            // Without an owner, the handle stays null and both cleanup paths skip the overlay.
            if (Owner != null)
            {
                // Dims the owner until the form closes. Owner must be set before the form is
                // shown, or no overlay appears.
                _ownerOverlayHandle = SplashScreenManager.ShowOverlayForm(Owner);
            }
        }

        private void CenterToParent()
        {
            if (Owner != null)
            {
                // Integer division centers the form, e.g. an owner at (100, 100) sized 820 by 580
                // and a form sized 420 by 180 give (300, 300).
                Location = new Point(
                    Owner.Location.X + (Owner.Width - Width) / 2,
                    Owner.Location.Y + (Owner.Height - Height) / 2
                );
            }
        }

        private void InitializeLocalizedTexts()
        {
            _statusLabel.Text = GetLocalizedText("Loading");
            _percentLabel.Text = "0%";

            var elapsedTime = GetLocalizedText("ElapsedTime");
            var seconds = GetLocalizedText("Seconds");
            // Matches what FormatTimeSpan returns for zero time.
            _elapsedTimeLabel.Text = $"{elapsedTime}: 0{seconds}";

            var estimatedTime = GetLocalizedText("EstimatedRemainingTime");
            var calculating = GetLocalizedText("Calculating");
            _estimatedTimeLabel.Text = $"{estimatedTime}: {calculating}";
        }

        private void LoadingProgressForm_Paint(object sender, PaintEventArgs e)
        {
            using (var pen = new Pen(Color.FromArgb(200, 200, 200), 1))
            {
                // One pixel is subtracted because DrawRectangle draws width + 1 pixels. This line
                // is the only border, since the form has none.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            UpdateTimeLabels();
        }

        private void UpdateTimeLabels()
        {
            TimeSpan elapsed = _stopwatch.Elapsed;
            var elapsedTimeLabel = GetLocalizedText("ElapsedTime");
            // The elapsed label is refreshed on every call, whatever the progress is.
            _elapsedTimeLabel.Text = $"{elapsedTimeLabel}: {FormatTimeSpan(elapsed)}";

            // At 0% the estimate would divide by zero, and at 100% nothing remains, so in both
            // cases the estimate label keeps its last text.
            if (_currentProgress > 0 && _currentProgress < 100)
            {
                // Projects the total time linearly from the fraction done, e.g. 30 s elapsed at
                // 25% gives 120 s in total, so 90 s remain.
                double estimatedTotalTime = elapsed.Ticks / (_currentProgress / 100.0);
                // Remaining time is the projected total minus the time already spent.
                TimeSpan estimatedRemaining = TimeSpan.FromTicks((long)(estimatedTotalTime)) - elapsed;

                var estimatedTimeLabel = GetLocalizedText("EstimatedRemainingTime");
                // Cutting the projected total down to whole ticks can leave zero or less.
                if (estimatedRemaining.TotalSeconds > 0)
                {
                    _estimatedTimeLabel.Text = $"{estimatedTimeLabel}: {FormatTimeSpan(estimatedRemaining)}";
                }
                else
                {
                    var almostDone = GetLocalizedText("AlmostDone");
                    _estimatedTimeLabel.Text = $"{estimatedTimeLabel}: {almostDone}";
                }
            }
        }

        /// <summary>
        /// Only whole seconds are shown, e.g. 59.9 s becomes 59 seconds, and the minutes part
        /// appears only from one minute on.
        /// </summary>
        private string FormatTimeSpan(TimeSpan time)
        {
            var minutes = GetLocalizedText("Minutes");
            var seconds = GetLocalizedText("Seconds");
            
            if (time.TotalMinutes >= 1)
            {
                // Hours fold into the minutes, e.g. 3725 s shows as 62 minutes 5 seconds.
                return $"{(int)time.TotalMinutes}{minutes} {time.Seconds}{seconds}";
            }
            
            return $"{time.Seconds}{seconds}";
        }

        private string GetLocalizedText(string key)
        {
            // With no extender, the key itself is the displayed text.
            if (_textExtender == null) return key;
            
            var localizedText = _textExtender.GetString(key);
            // A null or empty lookup result also falls back to the key.
            return string.IsNullOrEmpty(localizedText) ? key : localizedText;
        }

        /// <summary>
        /// The status message is shown as given, without localization.
        /// </summary>
        public void UpdateProgress(int percentage, string statusMessage)
        {
            // Loaders may report from worker threads. BeginInvoke queues the call on the UI thread
            // without waiting for it.
            if (InvokeRequired)
            {
                // Re-enters this method on the UI thread, where InvokeRequired is false, so the
                // body runs once there.
                BeginInvoke(new Action(() => UpdateProgress(percentage, statusMessage)));
                return;
            }

            // Out-of-range input is clamped, e.g. 120 becomes 100 and -5 becomes 0.
            _currentProgress = Math.Min(100, Math.Max(0, percentage));
            _progressBar.EditValue = _currentProgress;
            
            _statusLabel.Text = statusMessage;
            _percentLabel.Text = $"{_currentProgress}%";
            
            // Refreshes the estimate right away instead of waiting up to 500 ms for the next tick.
            UpdateTimeLabels();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Closes the overlay before the timer is stopped, so the owner is never left dimmed.
            if (_ownerOverlayHandle != null)
            {
                SplashScreenManager.CloseOverlayForm(_ownerOverlayHandle);
                // Clearing the handle keeps Dispose from closing the same overlay a second time.
                _ownerOverlayHandle = null;
            }

            // Stops further ticks from writing to the labels of a closed form.
            _updateTimer?.Stop();
            _updateTimer?.Dispose();
            _stopwatch?.Stop();
            
            base.OnFormClosed(e);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Keeps the base styles and adds a single extended-style bit.
                var cp = base.CreateParams;
                // 0x02000000 is WS_EX_COMPOSITED, which double-buffers the form together with its
                // child controls so the labels don't flicker on the 500 ms refresh.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            
            // Repeats the close-time cleanup. Because the overlay handle is nulled after closing,
            // the overlay is closed at most once.
            if (disposing)
            {
                // Also covers a form that is disposed without ever being closed.
                if (_ownerOverlayHandle != null)
                {
                    SplashScreenManager.CloseOverlayForm(_ownerOverlayHandle);
                    _ownerOverlayHandle = null;
                }

                _updateTimer?.Stop();
                _updateTimer?.Dispose();
                _stopwatch?.Stop();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed 420 by 180 client area. The status and percentage labels are stacked above the
        /// bar, and two 190-pixel time labels sit side by side below it, with elapsed time
        /// left-aligned and the estimate right-aligned.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            _statusLabel = new DevExpress.XtraEditors.LabelControl();
            _percentLabel = new DevExpress.XtraEditors.LabelControl();
            _elapsedTimeLabel = new DevExpress.XtraEditors.LabelControl();
            _estimatedTimeLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(_progressBar.Properties)).BeginInit();
            SuspendLayout();
            // 
            // _progressBar
            // 
            _progressBar.Location = new Point(20, 80);
            _progressBar.Name = "_progressBar";
            _progressBar.Properties.Maximum = 100;
            _progressBar.Properties.PercentView = false;
            _progressBar.Properties.ShowTitle = false;
            _progressBar.Properties.Step = 1;
            _progressBar.Size = new Size(380, 25);
            _progressBar.TabIndex = 0;
            // 
            // _statusLabel
            // 
            _statusLabel.Appearance.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            _statusLabel.Appearance.Options.UseFont = true;
            _statusLabel.Appearance.Options.UseTextOptions = true;
            _statusLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            _statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            _statusLabel.Location = new Point(20, 20);
            _statusLabel.Name = "_statusLabel";
            _statusLabel.Size = new Size(380, 25);
            _statusLabel.TabIndex = 1;
            _statusLabel.Text = "로딩중";
            // 
            // _percentLabel
            // 
            _percentLabel.Appearance.Font = new Font("Segoe UI", 10F);
            _percentLabel.Appearance.Options.UseFont = true;
            _percentLabel.Appearance.Options.UseTextOptions = true;
            _percentLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            _percentLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            _percentLabel.Location = new Point(20, 50);
            _percentLabel.Name = "_percentLabel";
            _percentLabel.Size = new Size(380, 25);
            _percentLabel.TabIndex = 2;
            _percentLabel.Text = "0%";
            // 
            // _elapsedTimeLabel
            // 
            _elapsedTimeLabel.Appearance.Font = new Font("Segoe UI", 9F);
            _elapsedTimeLabel.Appearance.ForeColor = Color.Gray;
            _elapsedTimeLabel.Appearance.Options.UseFont = true;
            _elapsedTimeLabel.Appearance.Options.UseForeColor = true;
            _elapsedTimeLabel.Appearance.Options.UseTextOptions = true;
            _elapsedTimeLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            _elapsedTimeLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            _elapsedTimeLabel.Location = new Point(20, 115);
            _elapsedTimeLabel.Name = "_elapsedTimeLabel";
            _elapsedTimeLabel.Size = new Size(190, 20);
            _elapsedTimeLabel.TabIndex = 3;
            _elapsedTimeLabel.Text = "경과 시간: 0초";
            // 
            // _estimatedTimeLabel
            // 
            _estimatedTimeLabel.Appearance.Font = new Font("Segoe UI", 9F);
            _estimatedTimeLabel.Appearance.ForeColor = Color.Gray;
            _estimatedTimeLabel.Appearance.Options.UseFont = true;
            _estimatedTimeLabel.Appearance.Options.UseForeColor = true;
            _estimatedTimeLabel.Appearance.Options.UseTextOptions = true;
            _estimatedTimeLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            _estimatedTimeLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            _estimatedTimeLabel.Location = new Point(210, 115);
            _estimatedTimeLabel.Name = "_estimatedTimeLabel";
            _estimatedTimeLabel.Size = new Size(190, 20);
            _estimatedTimeLabel.TabIndex = 4;
            _estimatedTimeLabel.Text = "예상 남은 시간: 계산중";
            // 
            // LoadingProgressForm
            // 
            AutoScaleDimensions = new SizeF(7F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(420, 180);
            ControlBox = false;
            Controls.Add(_estimatedTimeLabel);
            Controls.Add(_elapsedTimeLabel);
            Controls.Add(_percentLabel);
            Controls.Add(_statusLabel);
            Controls.Add(_progressBar);
            FormBorderStyle = FormBorderStyle.None;
            LookAndFeel.UseDefaultLookAndFeel = true;
            Name = "LoadingProgressForm";
            Padding = new Padding(20);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            TopMost = true;
            Paint += LoadingProgressForm_Paint;
            ((System.ComponentModel.ISupportInitialize)(_progressBar.Properties)).EndInit();
            ResumeLayout(false);
        }
    }
}
