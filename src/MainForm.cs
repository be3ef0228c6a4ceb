using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SyncPlanLite
{
    /// <summary>
    /// The host window: it holds the planning form, takes its title and closes when the form reports
    /// an abnormal end.
    /// </summary>
    public class MainForm : XtraForm
    {
        public MainForm()
        {
            SmartGantt = new SmartGanttForm { Dock = DockStyle.Fill };
            Controls.Add(SmartGantt);
            // The window fills the screen's working area, so the status bar shows.
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.WorkingArea;
            Text = SmartGantt.GetTitle();
            SmartGantt.LicenseLoad += (sender, e) => Text = SmartGantt.GetLicenseTitle();
            SmartGantt.FormAbnormalClose += (sender, e) =>
            {
                _abnormalClose = true;
                Close();
            };
        }

        private bool _abnormalClose;

        /// <summary>Closing the window runs the form's closing step.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel) SmartGantt.CloseForm(_abnormalClose);
        }

        public SmartGanttForm SmartGantt { get; }
    }
}
