// Stand-in for DevExpress WinForms: DevExpress.XtraSplashScreen (the overlay shown over a form
// while it works, fluent splash options) and DevExpress.XtraBars.ToastNotifications (toast
// manager and notifications). Written from the callers in this repository. The overlay is a
// plain borderless window over the owner showing a wait text; a toast is a small window at the
// bottom right of the screen with its header and body, which raises Activated when clicked and
// closes by itself. Look and feel are plain properties.
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraSplashScreen
{
    /// <summary>
    /// Imitates the overlay and the toasts with ordinary WinForms windows. Each shown toast is kept
    /// in a dictionary, so showing it again, a click, the timer or disposal all close it the same
    /// way. Its single FormClosed handler then frees the timer, drops the entry and raises Hidden.
    /// </summary>
    public enum FluentLoadingIndicatorType { Dots, Ring }

    public interface IOverlaySplashScreenHandle
    {
        void Close();
    }

    /// <summary>Shows and closes the wait overlay over a form.</summary>
    public static class SplashScreenManager
    {
        public static IOverlaySplashScreenHandle ShowOverlayForm(Control owner) => new OverlayHandle(owner);

        public static void CloseOverlayForm(IOverlaySplashScreenHandle handle) => handle?.Close();

        private sealed class OverlayHandle : IOverlaySplashScreenHandle
        {
            private Form window;

            public OverlayHandle(Control owner)
            {
                if (owner == null || owner.IsDisposed || !owner.IsHandleCreated || !owner.Visible) return;
                var bounds = owner.RectangleToScreen(owner.ClientRectangle);
                window = new Form
                {
                    FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual,
                    Bounds = bounds, BackColor = Color.FromArgb(219, 228, 235), Opacity = 0.6
                };
                window.Controls.Add(new Label { Text = "Loading...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(owner.Font.FontFamily, 14f) });
                window.Show(owner.FindForm());
                window.Refresh();
            }

            public void Close()
            {
                if (window == null) return;
                var w = window;
                window = null;
                if (w.InvokeRequired) w.BeginInvoke(new Action(w.Dispose)); else w.Dispose();
            }
        }
    }

    /// <summary>Texts and look of a splash screen (plain properties).</summary>
    public class FluentSplashScreenOptions
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string RightFooter { get; set; }
        public string LeftFooter { get; set; }
        public FluentLoadingIndicatorType LoadingIndicatorType { get; set; }
        public Color OpacityColor { get; set; }
        public int Opacity { get; set; }
        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();
        public AppearanceObject AppearanceRightFooter { get; } = new AppearanceObject();
        public ImageOptions LogoImageOptions { get; } = new ImageOptions();
    }
}

namespace DevExpress.XtraBars.ToastNotifications
{
    public enum ToastNotificationTemplate { Text01, Text03, Text04, ImageAndText03, ImageAndText04, Generic }

    public interface IToastNotificationProperties
    {
        object ID { get; set; }
        string Header { get; set; }
        string Body { get; set; }
        string Body2 { get; set; }
        Image Image { get; set; }
        Image AppLogoImage { get; set; }
        ToastNotificationTemplate Template { get; set; }
    }

    public class ToastNotification : IToastNotificationProperties
    {
        public ToastNotification() { }
        public ToastNotification(object id, Image image, string header, string body, string body2, ToastNotificationTemplate template)
        {
            ID = id; Image = image; Header = header; Body = body; Body2 = body2; Template = template;
        }
        public object ID { get; set; }
        public string Header { get; set; }
        public string Body { get; set; }
        public string Body2 { get; set; }
        public Image Image { get; set; }
        public Image AppLogoImage { get; set; }
        public ToastNotificationTemplate Template { get; set; }
    }

    public class ToastNotificationEventArgs : EventArgs
    {
        public ToastNotificationEventArgs(object id) { NotificationID = id; }
        public object NotificationID { get; }
    }

    public delegate void ToastNotificationEventHandler(object sender, ToastNotificationEventArgs e);

    /// <summary>Shows toasts as small windows at the bottom right; a click raises Activated.</summary>
    public class ToastNotificationsManager : Component
    {
        private readonly Dictionary<IToastNotificationProperties, Form> shown = new Dictionary<IToastNotificationProperties, Form>();

        public ToastNotificationsManager() { }
        public ToastNotificationsManager(IContainer container) { container?.Add(this); }

        public List<IToastNotificationProperties> Notifications { get; } = new List<IToastNotificationProperties>();
        public event ToastNotificationEventHandler Activated;
        public event ToastNotificationEventHandler Hidden;

        public void ShowNotification(IToastNotificationProperties toast)
        {
            HideNotification(toast);
            var area = Screen.PrimaryScreen.WorkingArea;
            var window = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true,
                StartPosition = FormStartPosition.Manual, Size = new Size(360, 110), Text = toast.Header ?? ""
            };
            window.Location = new Point(area.Right - window.Width - 12, area.Bottom - window.Height - 12 - shown.Count * (window.Height + 6));
            var body = new Label { Text = string.Join(Environment.NewLine, new[] { toast.Body, toast.Body2 }.Where(t => !string.IsNullOrEmpty(t))), Dock = DockStyle.Fill, Padding = new Padding(6) };
            if (toast.Image != null) window.Controls.Add(new PictureBox { Image = toast.Image, Dock = DockStyle.Left, Width = 48, SizeMode = PictureBoxSizeMode.CenterImage });
            window.Controls.Add(body);
            body.BringToFront();
            EventHandler click = (s, e) => { Activated?.Invoke(this, new ToastNotificationEventArgs(toast.ID)); HideNotification(toast); };
            body.Click += click;
            window.Click += click;
            var timer = new System.Windows.Forms.Timer { Interval = 7000 };
            timer.Tick += (s, e) => HideNotification(toast);
            window.FormClosed += (s, e) => { timer.Dispose(); shown.Remove(toast); Hidden?.Invoke(this, new ToastNotificationEventArgs(toast.ID)); };
            shown[toast] = window;
            window.Show();
            timer.Start();
        }

        public void HideNotification(IToastNotificationProperties toast)
        {
            if (toast != null && shown.TryGetValue(toast, out var window)) window.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) foreach (var w in shown.Values.ToList()) w.Close();
            base.Dispose(disposing);
        }
    }
}
