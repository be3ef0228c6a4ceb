// Stand-in for DevExpress WinForms: DevExpress.XtraBars.Ribbon (ribbon control, pages, page
// groups, status bar, the skin and palette galleries, gallery click args, the view-info classes a
// ribbon subclass overrides) and DevExpress.XtraBars.Navigation (SelectedPageChangedEventArgs).
// Written from the callers in this repository. A ribbon shows as a tab control: one tab per visible
// page, one captioned box of clickable items per group, in columns of three rows (a page wider than
// the window scrolls; a minimized ribbon shows a page over the window on a tab click); items raise
// ItemClick (also on the ribbon). Its right-click menu opens the customisation form: a check for
// each page and group, which the saved layout keeps. A gallery is a drop-down list of names (skins;
// palettes of the skin). The status bar shows its links as a ToolStrip. View infos and item
// calculators are plain classes: nothing is painted through them.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevExpress.XtraBars.Ribbon
{
    public enum CommandLayout { Classic, Simplified }

    public class CommandLayoutChangedEventArgs : EventArgs
    {
    }

    public class GalleryItemClickEventArgs : EventArgs
    {
        public GalleryItemClickEventArgs(object item) { Item = item; }
        public object Item { get; }
    }

    /// <summary>
    /// A gallery of names shown as a drop-down list: picking one raises GalleryItemClick with the name,
    /// then applies it to UserLookAndFeel.Default (which raises StyleChanged).
    /// </summary>
    public abstract class NameGalleryBarItem : BarItem
    {
        /// <summary>The skins the galleries list, each with its palettes (the stand-in paints none of them).</summary>
        protected static readonly Dictionary<string, string[]> Skins = new Dictionary<string, string[]>
        {
            ["Basic"] = new[] { "DefaultSkinPalette", "Blue Dark", "Pine Light" },
            ["The Bezier"] = new[] { "DefaultSkinPalette", "Office White", "Dark" },
            ["WXI"] = new[] { "DefaultSkinPalette", "Sharpness", "Calmness" },
        };

        public event EventHandler<GalleryItemClickEventArgs> GalleryItemClick;

        /// <summary>The names listed, the one in use (checked in the list), and what a pick sets.</summary>
        protected abstract IEnumerable<string> Names { get; }
        protected abstract string Current { get; }
        protected abstract void Apply(string name);

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            var button = new ToolStripDropDownButton(Caption) { Tag = link };
            button.DropDownOpening += (s, e) =>
            {
                button.DropDownItems.Clear();
                foreach (var name in Names)
                    button.DropDownItems.Add(new ToolStripMenuItem(name, null, (_, _) => Pick(name)) { Checked = name == Current });
            };
            button.DropDownItems.Add(new ToolStripMenuItem(" "));
            yield return button;
        }

        private void Pick(string name)
        {
            GalleryItemClick?.Invoke(this, new GalleryItemClickEventArgs(name));
            Apply(name);
        }
    }

    /// <summary>The skin gallery: a pick sets the skin with its first palette.</summary>
    public class SkinRibbonGalleryBarItem : NameGalleryBarItem
    {
        protected override IEnumerable<string> Names => Skins.Keys;
        protected override string Current => DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
        protected override void Apply(string name) => DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(name, Skins[name][0]);
    }

    /// <summary>The palette gallery: the palettes of the skin in use; a pick sets the palette.</summary>
    public class SkinPaletteRibbonGalleryBarItem : NameGalleryBarItem
    {
        protected override IEnumerable<string> Names => Skins.TryGetValue(DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName, out var palettes) ? palettes : new[] { "DefaultSkinPalette" };
        protected override string Current => DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSvgPaletteName;
        protected override void Apply(string name) => DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName, name);
    }

    public class RibbonPageGroup : Component
    {
        private string text = "";
        private bool visible = true;
        public RibbonPageGroup() { ItemLinks = new BarItemLinkCollection(this); ItemLinks.Changed += (s, e) => Page?.Ribbon?.Rebuild(); }
        public RibbonPageGroup(string text) : this() { this.text = text; }
        public string Text { get => text; set { if (text == value) return; text = value; Page?.Ribbon?.Rebuild(); } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Visible { get => visible; set { if (visible == value) return; visible = value; Page?.Ribbon?.Rebuild(); } }
        private bool enabled = true;
        public bool Enabled { get => enabled; set { enabled = value; Page?.Ribbon?.Rebuild(); } }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        public BarItemLinkCollection ItemLinks { get; }
        public RibbonPage Page { get; internal set; }
        public RibbonControl Ribbon => Page?.Ribbon;
        /// <summary>Unchecked in the customisation form: not shown, whatever Visible says.</summary>
        internal bool HiddenByUser { get; set; }
        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
    }

    public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
    {
        private readonly RibbonPage page;
        internal RibbonPageGroupCollection(RibbonPage page) { this.page = page; }
        public void AddRange(RibbonPageGroup[] groups) { foreach (var g in groups) Add(g); }
        protected override void InsertItem(int index, RibbonPageGroup item) { base.InsertItem(index, item); item.Page = page; page.Ribbon?.Rebuild(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); page.Ribbon?.Rebuild(); }
    }

    public class RibbonPage : Component
    {
        private string text = "";
        private bool visible = true;
        public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
        public RibbonPage(string text) : this() { this.text = text; }
        public string Text { get => text; set { if (text == value) return; text = value; Ribbon?.Rebuild(); } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Visible { get => visible; set { if (visible == value) return; visible = value; Ribbon?.Rebuild(); } }
        public RibbonPageGroupCollection Groups { get; }
        public RibbonControl Ribbon { get; internal set; }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        /// <summary>Unchecked in the customisation form: not shown, whatever Visible says.</summary>
        internal bool HiddenByUser { get; set; }
    }

    public class RibbonPageCollection : Collection<RibbonPage>
    {
        private readonly RibbonControl ribbon;
        internal RibbonPageCollection(RibbonControl ribbon) { this.ribbon = ribbon; }
        public void AddRange(RibbonPage[] pages) { foreach (var p in pages) Add(p); }
        protected override void InsertItem(int index, RibbonPage item) { base.InsertItem(index, item); item.Ribbon = ribbon; ribbon.Rebuild(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); ribbon.Rebuild(); }
    }

    /// <summary>Shows the pages as tabs of item boxes; raises ItemClick for every item clicked.</summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        /// <summary>The height with a page shown: the tabs over the groups' three rows and captions.</summary>
        private const int ExpandedHeight = 140;
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly Dictionary<TabPage, RibbonPage> tabPages = new Dictionary<TabPage, RibbonPage>();
        private int initializing;
        private bool minimized;
        private CommandLayout commandLayout;
        private RibbonViewInfo viewInfo;
        private readonly ToolStripDropDown pagePopup = new ToolStripDropDown { Padding = Padding.Empty };

        public RibbonControl()
        {
            Pages = new RibbonPageCollection(this);
            Items = new RibbonBarItems(this);
            Manager = new BarManager();
            Dock = DockStyle.Top;
            Height = ExpandedHeight;
            Controls.Add(tabs);
            tabs.MouseUp += (s, e) => ShowMinimizedPage();
            // The right-click menu opens the customisation form.
            tabs.ContextMenuStrip = new ContextMenuStrip();
            tabs.ContextMenuStrip.Items.Add("Customize the Ribbon...", null, (s, e) => ShowCustomizationForm());
        }

        public RibbonPageCollection Pages { get; }
        public RibbonBarItems Items { get; }
        public BarManager Manager { get; }
        public RibbonStatusBar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public event ItemClickEventHandler ItemClick;
        public event EventHandler MinimizedChanged;
        public event EventHandler<CommandLayoutChangedEventArgs> CommandLayoutChanged;
        public event EventHandler<CustomizationFormShowingEventArgs> CustomizationFormShowing;

        /// <summary>Classic or simplified layout of the pages (both shown as tabs of item boxes).</summary>
        public CommandLayout CommandLayout
        {
            get => commandLayout;
            set
            {
                if (commandLayout == value) return;
                commandLayout = value;
                CommandLayoutChanged?.Invoke(this, new CommandLayoutChangedEventArgs());
            }
        }

        /// <summary>Saves the ribbon's state: minimized, layout, selected page, and each page's and group's check in the customisation form.</summary>
        public void SaveLayoutToXml(string path)
        {
            new System.Xml.Linq.XElement("Ribbon",
                new System.Xml.Linq.XAttribute("Minimized", Minimized),
                new System.Xml.Linq.XAttribute("CommandLayout", CommandLayout),
                new System.Xml.Linq.XAttribute("SelectedPage", SelectedPage?.Name ?? ""),
                Pages.Select(p => new System.Xml.Linq.XElement("Page", new System.Xml.Linq.XAttribute("Name", p.Name ?? ""), new System.Xml.Linq.XAttribute("Visible", !p.HiddenByUser),
                    p.Groups.Select(g => new System.Xml.Linq.XElement("Group", new System.Xml.Linq.XAttribute("Name", g.Name ?? ""), new System.Xml.Linq.XAttribute("Visible", !g.HiddenByUser))))))
                .Save(path);
        }

        public void RestoreLayoutFromXml(string path)
        {
            var doc = System.Xml.Linq.XElement.Load(path);
            Minimized = (bool)doc.Attribute("Minimized");
            CommandLayout = (CommandLayout)Enum.Parse(typeof(CommandLayout), (string)doc.Attribute("CommandLayout"));
            foreach (var pe in doc.Elements("Page"))
            {
                var page = Pages.FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name == (string)pe.Attribute("Name"));
                if (page == null) continue;
                page.HiddenByUser = !(bool)pe.Attribute("Visible");
                foreach (var ge in pe.Elements("Group"))
                {
                    var group = page.Groups.FirstOrDefault(g => !string.IsNullOrEmpty(g.Name) && g.Name == (string)ge.Attribute("Name"));
                    if (group != null) group.HiddenByUser = !(bool)ge.Attribute("Visible");
                }
            }
            Rebuild();
            SelectedPage = Pages.FirstOrDefault(p => p.Name == (string)doc.Attribute("SelectedPage")) ?? SelectedPage;
        }

        public bool Minimized
        {
            get => minimized;
            set
            {
                if (minimized == value) return;
                minimized = value;
                Height = value ? tabs.ItemSize.Height + 6 : ExpandedHeight;
                MinimizedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public RibbonPage SelectedPage
        {
            get => tabs.SelectedTab != null && tabPages.TryGetValue(tabs.SelectedTab, out var p) ? p : null;
            set
            {
                var tab = tabPages.FirstOrDefault(kv => kv.Value == value).Key;
                if (tab != null) tabs.SelectedTab = tab;
            }
        }

        public RibbonViewInfo ViewInfo => viewInfo ??= CreateViewInfo();

        protected virtual RibbonViewInfo CreateViewInfo() => new RibbonViewInfo(this);

        internal void RaiseItemClick(ItemClickEventArgs e)
        {
            pagePopup.Close();
            ItemClick?.Invoke(this, e);
        }

        /// <summary>A minimized ribbon shows the clicked tab's page over the window until an item or the window is clicked.</summary>
        private void ShowMinimizedPage()
        {
            if (!minimized || SelectedPage == null) return;
            foreach (ToolStripItem old in pagePopup.Items.Cast<ToolStripItem>().ToList()) old.Dispose();
            var content = PageView(SelectedPage);
            content.Dock = DockStyle.None;
            content.Size = new Size(Width, ExpandedHeight);
            pagePopup.Items.Add(new ToolStripControlHost(content) { AutoSize = false, Size = content.Size, Margin = Padding.Empty, Font = Font });
            pagePopup.Show(PointToScreen(new Point(0, Height)));
        }

        /// <summary>
        /// The customisation form: each page and its groups with a check; OK shows the checked ones and
        /// hides the others. CustomizationFormShowing is raised before it shows.
        /// </summary>
        private void ShowCustomizationForm()
        {
            using var form = new Form { Text = "Customize the Ribbon", StartPosition = FormStartPosition.CenterParent, Size = new Size(360, 480), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false };
            var tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
            foreach (var page in Pages)
            {
                var node = new TreeNode(page.Text) { Tag = page, Checked = !page.HiddenByUser };
                foreach (var group in page.Groups) node.Nodes.Add(new TreeNode(group.Text) { Tag = group, Checked = !group.HiddenByUser });
                tree.Nodes.Add(node);
            }
            tree.ExpandAll();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.AddRange(new Control[] { tree, buttons });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            // The checks take effect before the form closes: a FormClosed handler sees them.
            form.FormClosing += (s, e) =>
            {
                if (form.DialogResult != DialogResult.OK) return;
                foreach (TreeNode node in tree.Nodes)
                {
                    ((RibbonPage)node.Tag).HiddenByUser = !node.Checked;
                    foreach (TreeNode child in node.Nodes) ((RibbonPageGroup)child.Tag).HiddenByUser = !child.Checked;
                }
                Rebuild();
            };
            CustomizationFormShowing?.Invoke(this, new CustomizationFormShowingEventArgs(form));
            form.ShowDialog(FindForm());
        }

        /// <summary>Lays the pages out again.</summary>
        public void LayoutChanged() => Rebuild();

        public void BeginInit() => initializing++;
        public void EndInit() { if (initializing > 0) initializing--; Rebuild(); }

        internal void Rebuild()
        {
            if (initializing > 0) return;
            pagePopup.Close();
            var selected = SelectedPage;
            var scrolled = tabPages.ToDictionary(kv => kv.Value, kv => ((ScrollableControl)kv.Key.Controls[0]).AutoScrollPosition);
            tabs.SuspendLayout();
            foreach (TabPage old in tabs.TabPages.Cast<TabPage>().ToList()) old.Dispose();
            tabs.TabPages.Clear();
            tabPages.Clear();
            foreach (var page in Pages.Where(p => p.Visible && !p.HiddenByUser))
            {
                var tab = new TabPage(page.Text);
                tab.Controls.Add(PageView(page));
                tabs.TabPages.Add(tab);
                tabPages[tab] = page;
            }
            if (selected != null) SelectedPage = selected;
            tabs.ResumeLayout(true);
            // Each page keeps where it was scrolled to.
            foreach (var kv in tabPages.Where(kv => scrolled.ContainsKey(kv.Value)))
                ((ScrollableControl)kv.Key.Controls[0]).AutoScrollPosition = new Point(-scrolled[kv.Value].X, -scrolled[kv.Value].Y);
        }

        /// <summary>A page's groups side by side (a page wider than the window scrolls), each a captioned box of its shown items.</summary>
        private FlowLayoutPanel PageView(RibbonPage page)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true, ContextMenuStrip = tabs.ContextMenuStrip };
            foreach (var group in page.Groups.Where(g => g.Visible && !g.HiddenByUser))
            {
                var links = group.ItemLinks.Where(l => l.Visible && l.Item.ShownAtRuntime).ToList();
                // The items in columns of three rows, left to right: one row a link.
                var table = new TableLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Location = new Point(3, 16), RowCount = 3, ColumnCount = Math.Max(1, (links.Count + 2) / 3) };
                for (int c = 0; c < table.ColumnCount; c++) table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                for (int i = 0; i < links.Count; i++)
                {
                    var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.None, AutoSize = true, Margin = Padding.Empty };
                    PopupMenu.AddViews(strip.Items, links[i]);
                    table.Controls.Add(strip, i / 3, i % 3);
                }
                var box = new GroupBox { Text = group.Text, Enabled = group.Enabled, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = Padding.Empty };
                box.Controls.Add(table);
                flow.Controls.Add(box);
            }
            return flow;
        }
    }

    public class RibbonBarItems : Collection<BarItem>
    {
        private readonly RibbonControl ribbon;
        internal RibbonBarItems(RibbonControl ribbon) { this.ribbon = ribbon; }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public BarItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        protected override void InsertItem(int index, BarItem item) { base.InsertItem(index, item); item.Manager ??= ribbon.Manager; }
    }

    /// <summary>A status bar of item links (a ToolStrip at the bottom).</summary>
    public class RibbonStatusBar : Control
    {
        private readonly ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill };

        public RibbonStatusBar()
        {
            ItemLinks = new BarItemLinkCollection(this);
            ItemLinks.Changed += (s, e) => Rebuild();
            Dock = DockStyle.Bottom;
            Height = 26;
            Controls.Add(strip);
        }

        public BarItemLinkCollection ItemLinks { get; }
        public RibbonControl Ribbon { get; set; }

        private void Rebuild()
        {
            foreach (ToolStripItem old in strip.Items.Cast<ToolStripItem>().ToList()) old.Dispose();
            strip.Items.Clear();
            foreach (var link in ItemLinks) PopupMenu.AddViews(strip.Items, link);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    public class BaseRibbonViewInfo
    {
        protected BaseRibbonViewInfo(RibbonControl ribbon) { Ribbon = ribbon; }
        public RibbonControl Ribbon { get; }
    }

    public class RibbonItemViewInfo
    {
        public RibbonItemViewInfo(BarItemLink item) { Item = item; }
        public BarItemLink Item { get; }
        public Rectangle Bounds { get; set; }
    }

    public class RibbonToggleSwitchItemViewInfo : RibbonItemViewInfo
    {
        public RibbonToggleSwitchItemViewInfo(BarItemLink item) : base(item) { }
        public Rectangle ToggleContentBounds { get; set; }
    }

    /// <summary>Item size calculation of the painted ribbon: kept for subclasses, not used to paint.</summary>
    public class RibbonItemViewInfoCalculator
    {
        public RibbonItemViewInfoCalculator(BaseRibbonViewInfo viewInfo) { ViewInfo = viewInfo; }
        public BaseRibbonViewInfo ViewInfo { get; }
        protected virtual double PercentRatio => 0.5;
        protected virtual Rectangle GetToggleBounds(RibbonItemViewInfo item) =>
            item is RibbonToggleSwitchItemViewInfo t ? t.ToggleContentBounds : item.Bounds;
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    using DevExpress.XtraBars.Ribbon.ViewInfo;

    public class RibbonViewInfo : BaseRibbonViewInfo
    {
        public RibbonViewInfo(RibbonControl ribbon) : base(ribbon) { }
        protected virtual RibbonItemViewInfoCalculator CreateItemCalculator() => new RibbonItemViewInfoCalculator(this);
    }
}

namespace DevExpress.XtraBars.Navigation
{
    public class SelectedPageChangedEventArgs : EventArgs
    {
        public SelectedPageChangedEventArgs(object page) { Page = page; }
        public object Page { get; }
    }
}
