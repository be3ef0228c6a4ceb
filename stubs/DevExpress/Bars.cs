// Stand-in for DevExpress WinForms: DevExpress.XtraBars (bar manager, bars, dock controls, bar
// items: button, check, toggle switch, static, edit, button group, sub item; links; popup menu;
// ItemClick). Written from the callers in this repository. Bars show as ToolStrips in their
// BarDockControl, popup menus as ContextMenuStrips; each shown item is a ToolStripItem kept in step
// with the item's Caption, Enabled, Visibility, check state and edit value; a click raises
// ItemClick with the item and its link. Appearance and paint options are plain properties.
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, All = 63 }
    public enum BarButtonStyle { Default, Check, DropDown }
    public enum CheckBoxVisibility { None, BeforeText }
    public enum BarStaticItemSize { None, Content }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DXToolboxItemAttribute : Attribute
    {
        public DXToolboxItemAttribute(bool defaultType) { }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool isChecked) { Checked = isChecked; }
        public bool Checked { get; }
    }

    public class CustomizationFormShowingEventArgs : EventArgs
    {
        public CustomizationFormShowingEventArgs(Form form) { CustomizationForm = form; }
        public Form CustomizationForm { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Design-time smart-tag filter named in attributes; no run-time role.</summary>
    public class BarButtonItemFilter { }

    /// <summary>Design-time smart-tag actions named in attributes; no run-time role.</summary>
    public class BarButtonItemActionsProvider
    {
        public void AddDropDownMenu() { }
        public void AddDropDownPopupControlContainer() { }
        public void AddGalleryDropDown() { }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemAppearance
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Disabled { get; } = new AppearanceObject();
    }

    public class BarItemImageOptions : ImageOptions
    {
    }

    /// <summary>A command shown through links on bars, ribbon groups and menus.</summary>
    public class BarItem : Component
    {
        private string caption = "";
        private bool enabled = true;
        private BarItemVisibility visibility = BarItemVisibility.Always;
        private SuperToolTip superTip;
        private string hint;
        private readonly List<ToolStripItem> views = new List<ToolStripItem>();

        public string Caption { get => caption; set { caption = value ?? ""; UpdateViews(); } }
        public bool Enabled { get => enabled; set { enabled = value; UpdateViews(); } }
        public BarItemVisibility Visibility
        {
            get => visibility;
            set
            {
                bool changed = visibility != value;
                visibility = value;
                UpdateViews();
                // A ribbon lays out only the items it shows.
                if (changed) foreach (var ribbon in Links.Select(l => l.Ribbon).Where(r => r != null).Distinct().ToList()) ribbon.Rebuild();
            }
        }
        public SuperToolTip SuperTip { get => superTip; set { superTip = value; UpdateViews(); } }
        public string Hint { get => hint; set { hint = value; UpdateViews(); } }
        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public string Description { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public BarItemAppearance ItemAppearance { get; } = new BarItemAppearance();
        public BarManager Manager { get; set; }
        public List<BarItemLink> Links { get; } = new List<BarItemLink>();

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick as a click on the item would.</summary>
        public void PerformClick() => PerformClick(Links.FirstOrDefault());

        public virtual void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            var e = new ItemClickEventArgs(this, link);
            ItemClick?.Invoke(this, e);
            Manager?.RaiseItemClick(e);
            link?.Ribbon?.RaiseItemClick(e);
        }

        internal virtual BarItemLink CreateLink() => new BarItemLink(this);

        internal bool ShownAtRuntime => visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;

        /// <summary>The ToolStripItems that show the item for one link.</summary>
        internal IEnumerable<ToolStripItem> CreateViews(BarItemLink link)
        {
            foreach (var view in CreateViewsCore(link))
            {
                views.Add(view);
                view.Disposed += (s, e) => views.Remove(view);
                UpdateView(view);
                yield return view;
            }
        }

        protected virtual IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            var button = new ToolStripButton(caption) { Tag = link };
            button.Click += (s, e) => PerformClick(link);
            yield return button;
        }

        protected void UpdateViews()
        {
            foreach (var view in views.ToList()) UpdateView(view);
        }

        protected virtual void UpdateView(ToolStripItem view)
        {
            // A button with neither caption nor image shows its name.
            if (view is not ToolStripControlHost && view is not ToolStripSeparator) view.Text = caption.Length == 0 && ImageOptions.Image == null && view is ToolStripButton ? Name : caption;
            view.Enabled = enabled;
            view.Visible = ShownAtRuntime;
            view.ToolTipText = superTip?.Text ?? hint ?? "";
            if (view is ToolStripButton or ToolStripMenuItem or ToolStripDropDownItem)
                view.Image = ImageOptions.Image;
            if (view.Image != null) view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        }
    }

    public class BarButtonItem : BarItem
    {
        private bool down;
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool Down { get => down; set { down = value; UpdateViews(); } }

        public override void PerformClick(BarItemLink link)
        {
            if (ButtonStyle == BarButtonStyle.Check) Down = !Down;
            if (ActAsDropDown && DropDownControl != null)
            {
                DropDownControl.ShowPopup(Cursor.Position);
                return;
            }
            base.PerformClick(link);
        }

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            if (DropDownControl == null)
            {
                foreach (var v in base.CreateViewsCore(link)) yield return v;
                yield break;
            }
            // A drop-down button opens its popup menu's items; unless it only acts as a drop-down,
            // its own part raises ItemClick.
            ToolStripDropDownItem item = ActAsDropDown ? new ToolStripDropDownButton(Caption) : new ToolStripSplitButton(Caption);
            item.Tag = link;
            if (item is ToolStripSplitButton split) split.ButtonClick += (s, e) => base.PerformClick(link);
            item.DropDownOpening += (s, e) =>
            {
                item.DropDownItems.Clear();
                foreach (var l in DropDownControl.ItemLinks) PopupMenu.AddViews(item.DropDownItems, l);
            };
            item.DropDownItems.Add(new ToolStripMenuItem(" "));
            yield return item;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            if (view is ToolStripButton b) b.Checked = down;
        }
    }

    /// <summary>An item with a check state; a click toggles Checked and raises CheckedChanged and ItemClick.</summary>
    public class BarBaseButtonItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                UpdateViews();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, Links.FirstOrDefault()));
            }
        }

        public event ItemClickEventHandler CheckedChanged;

        public override void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            Checked = !Checked;
            base.PerformClick(link);
        }

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            var button = new ToolStripButton(Caption) { Tag = link };
            button.Click += (s, e) => PerformClick(link);
            yield return button;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            if (view is ToolStripButton b) b.Checked = isChecked;
            if (view is ToolStripMenuItem m) m.Checked = isChecked;
        }
    }

    public class BarCheckItem : BarBaseButtonItem
    {
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool check) { Manager = manager; Checked = check; manager?.Items.Add(this); }
        /// <summary>
        /// CheckBoxVisibility is only stored here, and the item always shows as a toggled button.
        /// The library draws a check box before the caption when it is BeforeText.
        /// </summary>
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        internal override BarItemLink CreateLink() => new BarCheckItemLink(this);
    }

    /// <summary>An on/off switch; a click toggles Checked and raises CheckedChanged and ItemClick.</summary>
    public class BarToggleSwitchItem : BarBaseButtonItem
    {
        internal override BarItemLink CreateLink() => new BarToggleSwitchItemLink(this);

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            // The switch is shown as bracketed On or Off text in front of the caption on a plain
            // ToolStripButton. The library draws a sliding toggle control instead.
            view.Text = (Checked ? "[■ On] " : "[Off □] ") + Caption;
        }
    }

    public class BarStaticItem : BarItem
    {
        /// <summary>
        /// AutoSize and Width are only stored and never reach the ToolStripLabel, which always
        /// sizes to its text. In the library, an AutoSize of None makes the item take Width.
        /// </summary>
        public BarStaticItemSize AutoSize { get; set; } = BarStaticItemSize.Content;
        public int Width { get; set; }

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            var label = new ToolStripLabel(Caption) { Tag = link };
            label.Click += (s, e) => PerformClick(link);
            yield return label;
        }
    }

    /// <summary>An editor on a bar: the repository item's editor, whose value is EditValue.</summary>
    public class BarEditItem : BarItem
    {
        private object editValue;
        private RepositoryItem edit;
        private readonly List<DevExpress.XtraEditors.BaseEdit> editors = new List<DevExpress.XtraEditors.BaseEdit>();

        public BarEditItem() { }
        public BarEditItem(BarManager manager, RepositoryItem edit) { Manager = manager; Edit = edit; manager?.Items.Add(this); }

        public RepositoryItem Edit { get => edit; set { edit = value; } }
        public int EditWidth { get; set; } = 100;
        public int Width { get => EditWidth; set => EditWidth = value; }

        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                // The in-ribbon editors only show a value set in code; their Changing event is for user edits.
                foreach (var e in editors) e.ShowEditValue(value);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        /// <summary>A click also activates the shown editor, scrolled into view (F4 then opens its list).</summary>
        public override void PerformClick(BarItemLink link)
        {
            base.PerformClick(link);
            var editor = editors.LastOrDefault(e => e.CanFocus);
            editor?.Focus();
            for (Control c = editor, p = c?.Parent; p != null; c = p, p = p.Parent) (p as ScrollableControl)?.ScrollControlIntoView(c);
        }

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            if (!string.IsNullOrEmpty(Caption)) yield return new ToolStripLabel(Caption) { Tag = link };
            if (edit == null) yield break;
            var editor = edit.CreateEditor();
            editor.ShowEditValue(editValue);
            editor.Width = EditWidth;
            editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
            editors.Add(editor);
            var host = new ToolStripControlHost(editor) { Tag = link, AutoSize = false, Width = EditWidth };
            host.Disposed += (s, e) => editors.Remove(editor);
            yield return host;
        }
    }

    /// <summary>Items shown side by side as one item.</summary>
    public class BarButtonGroup : BarItem
    {
        private int updates;
        public BarButtonGroup() { ItemLinks = new BarItemLinkCollection(null); }
        public BarItemLinkCollection ItemLinks { get; }
        public void BeginUpdate() => updates++;
        public void EndUpdate() { if (updates > 0) updates--; }
        public void AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }

        protected override IEnumerable<ToolStripItem> CreateViewsCore(BarItemLink link)
        {
            foreach (var child in ItemLinks)
                foreach (var v in child.Item.CreateViews(child))
                    yield return v;
        }

        protected override void UpdateView(ToolStripItem view) { }
    }

    /// <summary>A place where an item shows (on a bar, a ribbon group, a menu).</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
        public string Caption => Item.Caption;
        public bool Visible { get; set; } = true;
        public bool Enabled => Item.Enabled;
        public object Data { get; set; }
        internal DevExpress.XtraBars.Ribbon.RibbonControl Ribbon { get; set; }
    }

    public class BarCheckItemLink : BarItemLink
    {
        internal BarCheckItemLink(BarCheckItem item) : base(item) { }
        public new BarCheckItem Item => (BarCheckItem)base.Item;
    }

    public class BarToggleSwitchItemLink : BarItemLink
    {
        internal BarToggleSwitchItemLink(BarToggleSwitchItem item) : base(item) { }
        public new BarToggleSwitchItem Item => (BarToggleSwitchItem)base.Item;
    }

    public class BarItemLinkCollection : ReadOnlyCollection<BarItemLink>
    {
        private readonly object owner;
        internal BarItemLinkCollection(object owner) : base(new List<BarItemLink>()) { this.owner = owner; }
        internal event EventHandler Changed;

        public BarItemLink Add(BarItem item) => Insert(Count, item, false);
        public BarItemLink Add(BarItem item, bool beginGroup) => Insert(Count, item, beginGroup);
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }

        public BarItemLink Insert(int index, BarItem item, bool beginGroup = false)
        {
            var link = item.CreateLink();
            link.BeginGroup = beginGroup;
            link.Ribbon = owner as DevExpress.XtraBars.Ribbon.RibbonControl ?? (owner as DevExpress.XtraBars.Ribbon.RibbonPageGroup)?.Ribbon;
            Items.Insert(index, link);
            item.Links.Add(link);
            Changed?.Invoke(this, EventArgs.Empty);
            return link;
        }

        public void Remove(BarItem item)
        {
            foreach (var l in Items.Where(l => l.Item == item).ToList()) { Items.Remove(l); item.Links.Remove(l); }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Remove(BarItemLink link) { Items.Remove(link); link.Item.Links.Remove(link); Changed?.Invoke(this, EventArgs.Empty); }

        public void Clear()
        {
            foreach (var l in Items) l.Item.Links.Remove(l);
            Items.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A link as the designer keeps it; once the link exists, BeginGroup is the link's.</summary>
    public class LinkPersistInfo
    {
        private bool beginGroup;
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; this.beginGroup = beginGroup; }
        internal LinkPersistInfo(BarItemLink link) { Item = link.Item; Link = link; }
        internal BarItemLink Link { get; }
        public BarItem Item { get; }
        public bool BeginGroup
        {
            get => Link?.BeginGroup ?? beginGroup;
            set { beginGroup = value; if (Link != null) Link.BeginGroup = value; }
        }
    }

    /// <summary>The persist infos: added ones become links; it follows the links added in code too.</summary>
    public class LinksInfo : Collection<LinkPersistInfo>
    {
        private readonly BarItemLinkCollection links;
        private bool following;
        internal LinksInfo(BarItemLinkCollection links) { this.links = links; links.Changed += (_, _) => Follow(); }
        public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
        protected override void InsertItem(int index, LinkPersistInfo item)
        {
            if (following) base.InsertItem(index, item);
            else links.Add(item.Item, item.BeginGroup);
        }

        private void Follow()
        {
            following = true;
            ClearItems();
            foreach (var link in links) Add(new LinkPersistInfo(link));
            following = false;
        }
    }

    public class BarOptions
    {
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool DrawBorder { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool RotateWhenVertical { get; set; } = true;
        public bool DisableCustomization { get; set; }
        public bool DisableClose { get; set; }
    }

    /// <summary>A tool bar; shown as a ToolStrip in the dock control of its DockStyle.</summary>
    public class Bar : Component
    {
        private BarManager manager;
        private ToolStrip strip;
        private bool visible = true;

        public Bar()
        {
            ItemLinks = new BarItemLinkCollection(this);
            LinksPersistInfo = new LinksInfo(ItemLinks);
            ItemLinks.Changed += (s, e) => Rebuild();
        }

        public Bar(BarManager manager, string name) : this() { BarName = name; Text = name; manager?.Bars.Add(this); }

        public BarManager Manager { get => manager; internal set => manager = value; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        /// <summary>
        /// DockCol, DockRow, Offset and FloatLocation are only stored. Place stacks bars in a dock
        /// control in the order they were added, whereas the library orders docked bars by row and
        /// column and can float them at FloatLocation.
        /// </summary>
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public int Offset { get; set; }
        public Point FloatLocation { get; set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public int BarItemHorzIndent { get; set; }
        public bool Visible { get => visible; set { visible = value; if (strip != null) strip.Visible = value; } }
        public Control StandaloneBarDockControl { get; set; }

        /// <summary>As in DevExpress, an item added to a bar of a manager joins the manager's items.</summary>
        public BarItemLink AddItem(BarItem item)
        {
            if (manager != null && !manager.Items.Contains(item)) manager.Items.Add(item);
            return ItemLinks.Add(item);
        }
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }

        internal ToolStrip Strip => strip;

        internal ToolStrip Build()
        {
            strip ??= new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Fill, Stretch = true, Visible = visible, Text = Text };
            Rebuild();
            return strip;
        }

        private void Rebuild()
        {
            if (strip == null) return;
            strip.SuspendLayout();
            foreach (ToolStripItem old in strip.Items.Cast<ToolStripItem>().ToList()) old.Dispose();
            strip.Items.Clear();
            foreach (var link in ItemLinks) PopupMenu.AddViews(strip.Items, link);
            strip.ResumeLayout(true);
        }
    }

    public class Bars : Collection<Bar>
    {
        private readonly BarManager manager;
        internal Bars(BarManager manager) { this.manager = manager; }
        public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
        public Bar this[string name] => this.FirstOrDefault(b => b.BarName == name);
        protected override void InsertItem(int index, Bar item) { base.InsertItem(index, item); item.Manager = manager; manager.BarAdded(item); }
    }

    public class BarManagerItemsCollection : Collection<BarItem>
    {
        private readonly BarManager manager;
        internal BarManagerItemsCollection(BarManager manager) { this.manager = manager; }
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        public BarItem this[string name] => this.FirstOrDefault(i => i.Name == name);
        protected override void InsertItem(int index, BarItem item) { base.InsertItem(index, item); item.Manager ??= manager; }
    }

    /// <summary>Dock area of a form for bars (top, bottom, left, right).</summary>
    public class BarDockControl : Panel
    {
        public BarDockControl() { AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; }
        public BarManager Manager { get; set; }
        internal BarDockStyle BarDock => Dock switch
        {
            DockStyle.Top => BarDockStyle.Top,
            DockStyle.Bottom => BarDockStyle.Bottom,
            DockStyle.Left => BarDockStyle.Left,
            DockStyle.Right => BarDockStyle.Right,
            _ => BarDockStyle.Standalone
        };
    }

    public class StandaloneBarDockControl : BarDockControl { }

    /// <summary>Holds the bars and items of a form and shows the bars once initialized.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        private Control form;
        private bool initializing;
        private bool built;

        public BarManager() { Bars = new Bars(this); Items = new BarManagerItemsCollection(this); }
        public BarManager(IContainer container) : this() { container?.Add(this); }

        public Bars Bars { get; }
        public BarManagerItemsCollection Items { get; }
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public Control Form { get => form; set { form = value; if (!initializing) Build(); } }
        /// <summary>
        /// MainMenu and StatusBar are only stored, and the bars they name are placed like any other
        /// bar. The library gives them a main-menu or status-bar look that stretches across the
        /// form.
        /// </summary>
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        /// <summary>
        /// No customization window exists in this stub, so these two flags change nothing. In the
        /// library, they let the user rearrange and hide bar items at run time.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);

        public void BeginInit() => initializing = true;
        public void EndInit() { initializing = false; Build(); }
        public void BeginUpdate() => initializing = true;
        public void EndUpdate() => EndInit();
        public void ForceInitialize() => Build();

        internal void BarAdded(Bar bar) { if (built) Place(bar); }

        private void Build()
        {
            if (form == null) return;
            built = true;
            foreach (var bar in Bars) Place(bar);
        }

        /// <summary>Puts a bar's ToolStrip into the dock control of its side (made when missing).</summary>
        private void Place(Bar bar)
        {
            if (form == null) return;
            var strip = bar.Build();
            if (strip.Parent != null) return;
            var dock = DockControls.FirstOrDefault(d => d.BarDock == bar.DockStyle);
            if (dock == null)
            {
                // A Standalone bar falls into the Top case here and ends up in a top dock control.
                // The library shows it inside the control set as its StandaloneBarDockControl,
                // which is never read in this stub.
                dock = new BarDockControl
                {
                    Manager = this,
                    Dock = bar.DockStyle switch
                    {
                        BarDockStyle.Bottom => DockStyle.Bottom,
                        BarDockStyle.Left => DockStyle.Left,
                        BarDockStyle.Right => DockStyle.Right,
                        _ => DockStyle.Top
                    }
                };
                DockControls.Add(dock);
                form.Controls.Add(dock);
            }
            strip.Dock = dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right ? DockStyle.Fill : DockStyle.Top;
            if (dock.Dock == DockStyle.Left || dock.Dock == DockStyle.Right) strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            dock.Controls.Add(strip);
        }
    }

    /// <summary>A context menu of bar item links; ShowPopup shows it as a ContextMenuStrip.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip shown;

        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }

        public BarManager Manager { get; set; }
        public DevExpress.XtraBars.Ribbon.RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; }
        public string Name { get; set; }
        public event EventHandler Popup;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }

        public void ShowPopup(Point screenPoint)
        {
            HidePopup();
            var strip = new ContextMenuStrip();
            foreach (var link in ItemLinks) AddViews(strip.Items, link);
            strip.Closed += (s, e) =>
            {
                strip.BeginInvoke(new Action(strip.Dispose));
                if (shown == strip) shown = null;
            };
            shown = strip;
            Popup?.Invoke(this, EventArgs.Empty);
            strip.Show(screenPoint);
        }

        public void ShowPopup(BarManager manager, Point screenPoint) { Manager = manager; ShowPopup(screenPoint); }

        public void HidePopup() => shown?.Close();

        /// <summary>Adds the views of a link (with a separator for BeginGroup) to a ToolStrip item list.</summary>
        internal static void AddViews(ToolStripItemCollection items, BarItemLink link)
        {
            if (!link.Visible) return;
            if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
            foreach (var view in link.Item.CreateViews(link))
            {
                if (link.Item.Alignment == BarItemLinkAlignment.Right) view.Alignment = ToolStripItemAlignment.Right;
                items.Add(view);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
