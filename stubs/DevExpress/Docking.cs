// Stand-in for DevExpress WinForms: DevExpress.XtraBars.Docking (dock manager and dock panels)
// and DevExpress.XtraBars.Docking2010 (custom header buttons). Written from the callers in this
// repository. A dock panel is a panel with a caption bar (its text, its custom header buttons and
// a close button) docked to a side of the manager's form, or shown in a float window; Visibility
// hides and shows it, and closing raises ClosedPanel; docking, floating, hiding or showing a
// panel raises the manager's LayoutChanged. Layout saving keeps each panel's dock, size and visibility.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Linq;
using DevExpress.XtraBars.Docking2010;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
    /// <summary>
    /// This stub has no AutoHide visibility; in DevExpress a panel can also be AutoHide, collapsed
    /// to a tab at the edge of the form.
    /// </summary>
    public enum DockVisibility { Visible, Hidden }

    public class DockPanelOptions
    {
        public bool ShowCloseButton { get; set; } = true;
    }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

    public class ControlContainer : Panel { }

    /// <summary>A captioned panel docked to a side of the form or floating in its own window.</summary>
    public class DockPanel : Panel, ISupportInitialize
    {
        private readonly FlowLayoutPanel header = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 24, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, BackColor = SystemColors.ActiveCaption };
        private readonly Label caption = new Label { AutoSize = false, Height = 22, TextAlign = ContentAlignment.MiddleLeft, ForeColor = SystemColors.ActiveCaptionText };
        private readonly Button closeButton = new Button { Text = "×", Width = 24, Height = 22, FlatStyle = FlatStyle.Flat, Margin = Padding.Empty };
        private DockingStyle dock = DockingStyle.Left;
        private DockVisibility visibility = DockVisibility.Visible;
        private Form floatForm;
        private Control dockHost;

        public DockPanel()
        {
            ControlContainer = new ControlContainer { Dock = DockStyle.Fill };
            base.Controls.Add(ControlContainer);
            base.Controls.Add(header);
            closeButton.Click += (s, e) => Close();
            CustomHeaderButtons = new ButtonCollection();
            CustomHeaderButtons.CollectionChanged += (s, e) => BuildHeader();
            BuildHeader();
        }

        public DockPanel(DockManager manager) : this() { DockManager = manager; }

        public DockManager DockManager { get; internal set; }
        public ControlContainer ControlContainer { get; }
        public Guid ID { get; set; } = Guid.NewGuid();
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public ButtonCollection CustomHeaderButtons { get; }
        public Size FloatSize { get; set; } = new Size(400, 300);
        public Point FloatLocation { get; set; }
        public DockingStyle SavedDock { get; set; } = DockingStyle.Left;
        /// <summary>
        /// Hint is kept but shown nowhere in this stub; DevExpress shows it as the tooltip of the
        /// panel's caption and tab.
        /// </summary>
        public string Hint { get; set; }
        /// <summary>
        /// The image is kept but never drawn in this stub's caption bar, whereas DevExpress shows a
        /// panel's image in its caption and tab.
        /// </summary>
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        public Form FloatForm => floatForm;

        public event ButtonEventHandler CustomButtonClick;
        public event DockPanelEventHandler ClosedPanel;

        public override string Text
        {
            get => base.Text;
            set { base.Text = value; caption.Text = value; if (floatForm != null) floatForm.Text = value; }
        }

        /// <summary>The side of the form the panel is docked to, or Float.</summary>
        public new DockingStyle Dock
        {
            get => dock;
            set
            {
                if (value != DockingStyle.Float) SavedDock = value;
                bool changed = dock != value;
                dock = value;
                Place();
                if (!changed) return;
                DockManager?.RaiseEndDocking(this);
                DockManager?.RaiseLayoutChanged(this);
            }
        }

        public DockVisibility Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value) return;
                visibility = value;
                Place();
                DockManager?.RaiseLayoutChanged(this);
            }
        }

        public new Control.ControlCollection Controls => ControlContainer.Controls;

        public void DockTo(DockingStyle style) => Dock = style;
        /// <summary>
        /// This stub only gives this panel the other panel's side of the form; DevExpress docks
        /// this panel into the other one, making a split or tabbed container with it.
        /// </summary>
        public void DockTo(DockPanel panel) => Dock = panel.Dock;
        public new void Show() => Visibility = DockVisibility.Visible;
        public new void Hide() => Visibility = DockVisibility.Hidden;
        public void MakeFloat() => Dock = DockingStyle.Float;
        public void MakeFloat(Point location) { FloatLocation = location; Dock = DockingStyle.Float; }
        public void Restore() => Dock = SavedDock;

        /// <summary>Closes (hides) the panel.</summary>
        public void Close()
        {
            Visibility = DockVisibility.Hidden;
            ClosedPanel?.Invoke(this, new DockPanelEventArgs(this));
            DockManager?.RaiseClosedPanel(new DockPanelEventArgs(this));
        }

        private void BuildHeader()
        {
            header.Controls.Clear();
            if (Options.ShowCloseButton) header.Controls.Add(closeButton);
            foreach (var b in CustomHeaderButtons.OfType<WindowsUIButton>().Reverse())
            {
                // Only a button's caption, tooltip, enabled and visible state reach the header
                // button here; its image is never drawn, though DevExpress shows it in the caption
                // bar.
                var button = new Button { Text = b.Caption, AutoSize = true, Height = 22, Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, Enabled = b.Enabled, Visible = b.Visible };
                if (!string.IsNullOrEmpty(b.ToolTip)) new ToolTip().SetToolTip(button, b.ToolTip);
                button.Click += (s, e) => CustomButtonClick?.Invoke(this, new ButtonEventArgs(b));
                header.Controls.Add(button);
            }
            caption.Width = 200;
            header.Controls.Add(caption);
        }

        /// <summary>Puts the panel where Dock and Visibility say.</summary>
        internal void Place()
        {
            BuildHeader();
            var host = DockManager?.Form;
            bool shown = visibility != DockVisibility.Hidden;
            if (dock == DockingStyle.Float)
            {
                if (floatForm == null)
                {
                    floatForm = new Form { Text = Text, FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Size = FloatSize, Location = FloatLocation };
                    floatForm.FormClosing += (s, e) =>
                    {
                        if (e.CloseReason != CloseReason.UserClosing) return;
                        e.Cancel = true;
                        Close();
                    };
                    floatForm.Move += (s, e) => FloatLocation = floatForm.Location;
                    floatForm.Resize += (s, e) => FloatSize = floatForm.Size;
                }
                base.Dock = DockStyle.Fill;
                if (Parent != floatForm) floatForm.Controls.Add(this);
                base.Visible = true;
                if (shown && !floatForm.Visible)
                {
                    floatForm.Bounds = new Rectangle(FloatLocation, FloatSize);
                    floatForm.Show(host?.FindForm());
                }
                if (!shown && floatForm.Visible) floatForm.Hide();
                return;
            }
            if (floatForm != null)
            {
                floatForm.Hide();
                floatForm.Controls.Remove(this);
            }
            base.Dock = dock switch
            {
                DockingStyle.Top => DockStyle.Top,
                DockingStyle.Bottom => DockStyle.Bottom,
                DockingStyle.Right => DockStyle.Right,
                DockingStyle.Fill => DockStyle.Fill,
                _ => DockStyle.Left
            };
            dockHost = host;
            if (host != null && Parent != host)
            {
                host.Controls.Add(this);
                if (dock == DockingStyle.Fill) BringToFront();
                DockManager.KeepTopControlsOnTop();
            }
            base.Visible = shown;
        }

        public void BeginInit() { }
        public void EndInit() => Place();

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Parent != null && dock != DockingStyle.Float) DockManager?.RaiseEndSizing(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) floatForm?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class DockPanelCollection : ReadOnlyCollection<DockPanel>
    {
        internal DockPanelCollection() : base(new List<DockPanel>()) { }
        internal void Add(DockPanel panel) { if (!Items.Contains(panel)) Items.Add(panel); }
        internal void Remove(DockPanel panel) => Items.Remove(panel);
        public DockPanel this[string name] => Items.FirstOrDefault(p => p.Name == name || p.Text == name);
    }

    /// <summary>Holds the dock panels of a form.</summary>
    public class DockManager : Component, ISupportInitialize
    {
        private ContainerControl form;

        public DockManager() { }
        public DockManager(IContainer container) { container?.Add(this); }

        public ContainerControl Form { get => form; set { form = value; foreach (var p in Panels) p.Place(); } }
        public DockPanelCollection Panels { get; } = new DockPanelCollection();
        public StringCollection TopZIndexControls { get; } = new StringCollection();
        public event DockPanelEventHandler ClosedPanel;
        public event EventHandler EndDocking;
        public event EventHandler EndSizing;
        /// <summary>Raised when a panel is docked, floated, hidden or shown.</summary>
        public event EventHandler LayoutChanged;
        internal void RaiseEndDocking(DockPanel panel) => EndDocking?.Invoke(panel, EventArgs.Empty);
        internal void RaiseEndSizing(DockPanel panel) => EndSizing?.Invoke(panel, EventArgs.Empty);
        internal void RaiseLayoutChanged(DockPanel panel) => LayoutChanged?.Invoke(panel, EventArgs.Empty);
        internal void RaiseClosedPanel(DockPanelEventArgs e) => ClosedPanel?.Invoke(this, e);

        public DockPanel AddPanel(DockingStyle dock)
        {
            var panel = new DockPanel(this);
            return AddPanel(dock, panel);
        }

        public DockPanel AddPanel(DockingStyle dock, DockPanel panel)
        {
            panel.DockManager = this;
            Panels.Add(panel);
            panel.Dock = dock;
            return panel;
        }

        /// <summary>Removes and disposes every panel.</summary>
        public void Clear()
        {
            foreach (var p in Panels.ToList()) { RemovePanel(p); p.Dispose(); }
        }

        public void RemovePanel(DockPanel panel)
        {
            Panels.Remove(panel);
            panel.Parent?.Controls.Remove(panel);
        }

        /// <summary>Keeps the bars and ribbons named in TopZIndexControls outside the docked panels.</summary>
        internal void KeepTopControlsOnTop()
        {
            if (form == null) return;
            foreach (Control c in form.Controls.Cast<Control>().ToList())
                if (TopZIndexControls.Contains(c.GetType().FullName) || c is DevExpress.XtraBars.BarDockControl || c is DevExpress.XtraBars.Ribbon.RibbonControl || c is DevExpress.XtraBars.Ribbon.RibbonStatusBar)
                    c.SendToBack();
        }

        /// <summary>
        /// Places every panel and lays the form out: the bars and ribbons outermost, then the docked
        /// panels, the form's own content in what is left. The paints already asked for run first:
        /// on Mono a control that paints through user32 alone (WebView2) is sent its first paint
        /// without end when it is resized before that paint.
        /// </summary>
        public void ForceInitialize()
        {
            PlacePanels();
            Application.DoEvents();
            foreach (var p in Panels.Where(p => p.Parent == form && p.Dock != DockingStyle.Fill)) p.SendToBack();
            KeepTopControlsOnTop();
            form?.PerformLayout();
        }

        private void PlacePanels() { foreach (var p in Panels) p.Place(); }
        /// <summary>
        /// BeginUpdate does nothing in this stub, and each Dock or Visibility change places its
        /// panel at once; in DevExpress it holds back layout updates until EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() => PlacePanels();
        public void BeginInit() { }
        public void EndInit() => PlacePanels();

        /// <summary>Writes each panel's name, dock, size and visibility as XML.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            var doc = new XElement("DockLayout", Panels.Select(p => new XElement("Panel",
                new XAttribute("Name", p.Name ?? ""), new XAttribute("ID", p.ID), new XAttribute("Dock", p.Dock), new XAttribute("Visibility", p.Visibility),
                new XAttribute("Width", p.Width), new XAttribute("Height", p.Height))));
            doc.Save(stream);
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            var doc = XElement.Load(stream);
            foreach (var e in doc.Elements("Panel"))
            {
                var panel = Panels.FirstOrDefault(p => p.Name == (string)e.Attribute("Name"));
                // As in DevExpress, a layout brings the panels it names (with their IDs).
                if (panel == null)
                {
                    panel = AddPanel(DockingStyle.Fill);
                    panel.Name = (string)e.Attribute("Name");
                    if (e.Attribute("ID") is { } id) panel.ID = Guid.Parse((string)id);
                }
                panel.Width = (int)e.Attribute("Width");
                panel.Height = (int)e.Attribute("Height");
                panel.Dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), (string)e.Attribute("Dock"));
                panel.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), (string)e.Attribute("Visibility"));
            }
        }

        public void SaveLayoutToXml(string path) { using var s = File.Create(path); SaveLayoutToStream(s); }
        public void RestoreLayoutFromXml(string path) { using var s = File.OpenRead(path); RestoreLayoutFromStream(s); }
    }
}

namespace DevExpress.XtraBars.Docking2010
{
    public enum ButtonStyle { PushButton }

    public interface IButton
    {
        object Tag { get; set; }
    }

    public class WindowsUIButton : IButton
    {
        public WindowsUIButton() { }
        public WindowsUIButton(string caption, ButtonStyle style) { Caption = caption; Style = style; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public ButtonStyle Style { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool Checked { get; set; }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
    }

    public class ButtonCollection : Collection<IButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(IButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, IButton item) { base.InsertItem(index, item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class ButtonEventArgs : EventArgs
    {
        public ButtonEventArgs(IButton button) { Button = button; }
        public IButton Button { get; }
    }

    public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);
}
