// Stand-in for DevExpress WinForms: DevExpress.XtraLayout (layout control, groups, control items,
// empty space items, separators) and DevExpress.XtraLayout.Utils (Padding, visibility, insert
// types). Written from the callers in this repository. The layout control places the items of its
// root group in rows: designer items by their Location, added items each in a new row, Move puts
// an item beside or above another. A control item shows its caption (left or on top) and its
// control; a group shows its items inside, with its caption when its borders are visible.
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>
    /// Items sit in rows keyed by a double RowKey and ordered within a row by ColKey; a new item
    /// starts with a key of at least 1e6, so Add can tell it from an item given a designer Location
    /// and put it in a fresh row below the others. Changes to an item or group call PerformLayout
    /// on the owning LayoutControl, whose OnLayout passes the client area to Root.Arrange, which
    /// recurses into subgroups. Every item adds its caption, control, line or border as a direct
    /// child of the LayoutControl rather than of its group. BeginUpdate or BeginInit skips
    /// arranging until the matching EndUpdate or EndInit.
    /// </summary>
    public enum LayoutVisibility { Always, Never, OnlyInRuntime }
    public enum InsertType { Left, Right, Top, Bottom }

    /// <summary>Spacing or padding of a layout item.</summary>
    public struct Padding
    {
        public Padding(int all) { Left = Right = Top = Bottom = all; }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int All { get => Left; set { Left = Right = Top = Bottom = value; } }
        public int Width => Left + Right;
        public int Height => Top + Bottom;
        public static Padding Empty => new Padding(0);
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, Custom }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>
    /// Has no members in this stub, unlike the DevExpress class, which holds the layout control's
    /// view settings.
    /// </summary>
    public class OptionsView
    {
    }

    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        private Size size;
        private string text = "";
        private LayoutVisibility visibility = LayoutVisibility.Always;
        private static int order;

        protected BaseLayoutItem() { RowKey = 1e6 + order++; }

        public string Name { get; set; }
        public object Tag { get; set; }
        public string Text { get => text; set { text = value ?? ""; OnTextChanged(); } }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        /// <summary>
        /// Only Locations.Top is honoured here; every other value, Right and Bottom included, puts
        /// the caption at the left, unlike DevExpress, which places it on the side named.
        /// </summary>
        public Locations TextLocation { get; set; }
        /// <summary>
        /// MinSize is never read here, and a positive MaxSize.Width fixes the item's width whatever
        /// SizeConstraintsType is, unlike DevExpress, which applies these limits only when
        /// SizeConstraintsType is Custom.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        /// <summary>
        /// Stored only; Arrange always stretches the control over the whole area left after the
        /// caption, unlike DevExpress, which aligns the control within the item by this setting.
        /// </summary>
        public HorzAlignment ContentHorzAlignment { get; set; }
        public bool AllowHotTrack { get; set; }
        public Utils.Padding Padding { get; set; } = new Utils.Padding(5);
        public Utils.Padding Spacing { get; set; }
        public LayoutControlGroup Parent { get; internal set; }
        public LayoutControl Owner => Parent?.Owner ?? (this as LayoutControlGroup)?.OwnerControl;

        public LayoutVisibility Visibility
        {
            get => visibility;
            set { visibility = value; OnVisibilityChanged(); Owner?.PerformLayout(); }
        }

        internal bool Shown => visibility == LayoutVisibility.Always || visibility == LayoutVisibility.OnlyInRuntime;

        public Point Location
        {
            get => new Point((int)ColKey, (int)RowKey);
            set { ColKey = value.X; RowKey = value.Y; }
        }

        /// <summary>Designer size if set, else what the item needs (a group filled at run time: its rows).</summary>
        public Size Size
        {
            get => size.Height > 0 && !(this is LayoutControlGroup g && g.Items.Any(i => i.AddedInRow)) ? size : new Size(size.Width, PreferredHeight());
            set => size = value;
        }

        public int Width { get => Size.Width; set => size = new Size(value, size.Height); }
        public int Height { get => Size.Height; set => size = new Size(size.Width, value); }

        /// <summary>Placed in a new row when added, not at a designer location.</summary>
        internal bool AddedInRow { get; set; }

        /// <summary>Row and column order within the parent group.</summary>
        internal double RowKey { get; set; }
        internal double ColKey { get; set; }

        /// <summary>Puts this item beside, above or below another item of the same group.</summary>
        public void Move(BaseLayoutItem target, InsertType insertType)
        {
            switch (insertType)
            {
                case InsertType.Left: RowKey = target.RowKey; ColKey = target.ColKey - 0.5; break;
                case InsertType.Right: RowKey = target.RowKey; ColKey = target.ColKey + 0.5; break;
                case InsertType.Top: RowKey = target.RowKey - 0.5; ColKey = 0; break;
                default: RowKey = target.RowKey + 0.5; ColKey = 0; break;
            }
            Owner?.PerformLayout();
        }

        internal abstract int PreferredHeight();
        internal abstract void Arrange(Rectangle bounds);
        internal virtual void Hide() { }
        protected virtual void OnTextChanged() { }
        protected virtual void OnVisibilityChanged() { }
        public void BeginInit() { }
        public void EndInit() => Owner?.PerformLayout();
    }

    /// <summary>An item holding one control with its caption.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        private Control control;
        private readonly Label caption = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };

        /// <summary>An item keeps 2 px around its control, as the designer sizes count it.</summary>
        public LayoutControlItem() { Padding = new Utils.Padding(2); }
        public LayoutControlItem(LayoutControlGroup parent, bool addToGroup) : this()
        {
            if (addToGroup) parent.AddItem(this);
        }
        public LayoutControlItem(LayoutControl layout, Control control) : this()
        {
            Control = control;
            layout.Root.AddItem(this);
        }

        public Control Control
        {
            get => control;
            set
            {
                control = value;
                if (control != null && Owner != null && control.Parent != Owner) Owner.Controls.Add(control);
                Owner?.PerformLayout();
            }
        }

        protected override void OnTextChanged() { caption.Text = Text; Owner?.PerformLayout(); }
        protected override void OnVisibilityChanged() { if (!Shown) Hide(); }

        private bool CaptionShown => TextVisible && Text.Length > 0;
        private bool CaptionOnTop => TextLocation == Locations.Top;

        private int CaptionWidth => TextSize.Width > 0 ? TextSize.Width : TextRenderer.MeasureText(Text, caption.Font).Width + 6;
        private int CaptionHeight => TextSize.Height > 0 ? TextSize.Height : caption.Font.Height + 4;

        internal override int PreferredHeight()
        {
            int h = control?.Height ?? 20;
            if (CaptionShown && CaptionOnTop) h += CaptionHeight;
            return h + Padding.Height + Spacing.Height;
        }

        internal override void Hide()
        {
            caption.Visible = false;
            if (control != null) control.Visible = false;
        }

        internal override void Arrange(Rectangle r)
        {
            var owner = Owner;
            if (owner == null) return;
            if (caption.Parent != owner) owner.Controls.Add(caption);
            if (control != null && control.Parent != owner) owner.Controls.Add(control);
            r = new Rectangle(r.X + Spacing.Left + Padding.Left, r.Y + Spacing.Top + Padding.Top,
                Math.Max(0, r.Width - Spacing.Width - Padding.Width), Math.Max(0, r.Height - Spacing.Height - Padding.Height));
            caption.Visible = CaptionShown;
            caption.Text = Text;
            if (CaptionShown)
            {
                if (CaptionOnTop)
                {
                    caption.Bounds = new Rectangle(r.X, r.Y, r.Width, CaptionHeight);
                    r = new Rectangle(r.X, r.Y + CaptionHeight, r.Width, Math.Max(0, r.Height - CaptionHeight));
                }
                else
                {
                    caption.Bounds = new Rectangle(r.X, r.Y, CaptionWidth, Math.Min(r.Height, Math.Max(CaptionHeight, control?.Height ?? 0)));
                    r = new Rectangle(r.X + CaptionWidth + 4, r.Y, Math.Max(0, r.Width - CaptionWidth - 4), r.Height);
                }
            }
            if (control != null)
            {
                control.Visible = true;
                control.Bounds = r;
            }
        }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { TextVisible = false; }
        public EmptySpaceItem(LayoutControlGroup parent) : this() { parent.AddItem(this); }
        internal override int PreferredHeight() => 10;
        internal override void Arrange(Rectangle bounds) { }
    }

    public class SimpleSeparator : BaseLayoutItem
    {
        private readonly Label line = new Label { BorderStyle = BorderStyle.Fixed3D, AutoSize = false, Height = 2 };
        public SimpleSeparator() { TextVisible = false; Padding = Utils.Padding.Empty; }
        internal override int PreferredHeight() => 2 + Spacing.Height;
        internal override void Hide() => line.Visible = false;
        internal override void Arrange(Rectangle r)
        {
            if (Owner == null) return;
            if (line.Parent != Owner) Owner.Controls.Add(line);
            line.Visible = true;
            line.Bounds = new Rectangle(r.X + Spacing.Left, r.Y + Spacing.Top, Math.Max(0, r.Width - Spacing.Width), 2);
        }
    }

    public class LayoutGroupItemCollection : ReadOnlyCollection<BaseLayoutItem>
    {
        private readonly LayoutControlGroup group;
        internal LayoutGroupItemCollection(LayoutControlGroup group) : base(new List<BaseLayoutItem>()) { this.group = group; }
        public void AddRange(BaseLayoutItem[] items) => group.AddRange(items);
        public void Add(BaseLayoutItem item) => group.Add(item);
        public void Remove(BaseLayoutItem item) => group.Remove(item);
        public void Clear() => group.Clear();
        internal void AddItem(BaseLayoutItem item) => Items.Add(item);
        internal void RemoveItem(BaseLayoutItem item) => Items.Remove(item);
        internal void ClearItems() => Items.Clear();
        public BaseLayoutItem FindByName(string name) => Items.FirstOrDefault(i => i.Name == name);
    }

    /// <summary>A group of layout items in rows.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        private readonly GroupBox border = new GroupBox();
        private int updates;

        public LayoutControlGroup() { Items = new LayoutGroupItemCollection(this); }
        public LayoutControlGroup(LayoutControl owner) : this() { OwnerControl = owner; }

        internal LayoutControl OwnerControl { get; set; }
        public LayoutGroupItemCollection Items { get; }
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public AppearanceObject AppearanceGroup { get; } = new AppearanceObject();

        public void AddRange(BaseLayoutItem[] items) { foreach (var i in items) Add(i); }
        protected override void OnTextChanged() => border.Text = TextVisible ? Text : "";

        public void Add(BaseLayoutItem item)
        {
            // Designer items keep their Location; others go in a new row below.
            if (item.RowKey >= 1e6) { item.RowKey = (Items.Count == 0 ? 0 : Items.Max(i => i.RowKey)) + 1; item.ColKey = 0; item.AddedInRow = true; }
            item.Parent = this;
            Items.AddItem(item);
            if (item is LayoutControlItem ci && ci.Control != null && Owner != null && ci.Control.Parent != Owner) Owner.Controls.Add(ci.Control);
            Owner?.PerformLayout();
        }

        public BaseLayoutItem AddItem(BaseLayoutItem item) { Add(item); return item; }
        public LayoutControlItem AddItem() => (LayoutControlItem)AddItem(new LayoutControlItem());
        public LayoutControlItem AddItem(string text, Control control) => (LayoutControlItem)AddItem(new LayoutControlItem { Text = text, Control = control });

        public void Remove(BaseLayoutItem item)
        {
            Items.RemoveItem(item);
            item.Hide();
            item.Parent = null;
            Owner?.PerformLayout();
        }

        public void Clear()
        {
            foreach (var i in Items.ToList()) Remove(i);
        }

        public void BeginUpdate() => updates++;
        public void EndUpdate() { if (updates > 0) updates--; Owner?.PerformLayout(); }

        private IEnumerable<List<BaseLayoutItem>> Rows() =>
            Items.Where(i => i.Shown).GroupBy(i => i.RowKey).OrderBy(g => g.Key).Select(g => g.OrderBy(i => i.ColKey).ToList());

        private bool Framed => GroupBordersVisible && Parent != null;
        private int CaptionHeight => Framed && TextVisible ? 20 : 0;

        internal override int PreferredHeight()
        {
            int h = Rows().Sum(row => row.Max(i => i.Size.Height));
            return h + CaptionHeight + (Framed ? Padding.Height : 0) + Spacing.Height;
        }

        /// <summary>Content height of a group: its rows, not a designer size.</summary>
        public new int Height => PreferredHeight();

        internal override void Hide()
        {
            border.Visible = false;
            foreach (var i in Items) i.Hide();
        }

        internal override void Arrange(Rectangle r)
        {
            var owner = Owner;
            if (owner == null || updates > 0) return;
            if (Framed)
            {
                if (border.Parent != owner) owner.Controls.Add(border);
                border.Text = TextVisible ? Text : "";
                border.Bounds = new Rectangle(r.X + Spacing.Left, r.Y + Spacing.Top, Math.Max(0, r.Width - Spacing.Width), Math.Max(0, r.Height - Spacing.Height));
                border.Visible = true;
                border.SendToBack();
                r = new Rectangle(r.X + Spacing.Left + Padding.Left, r.Y + Spacing.Top + CaptionHeight + Padding.Top,
                    Math.Max(0, r.Width - Spacing.Width - Padding.Width), Math.Max(0, r.Height - Spacing.Height - CaptionHeight - Padding.Height));
            }
            foreach (var hidden in Items.Where(i => !i.Shown)) hidden.Hide();
            ArrangeItems(Items.Where(i => i.Shown).ToList(), r);
        }

        /// <summary>
        /// Lays items out in rows; designer items that stand in columns side by side (each wholly left
        /// or right of an x) are laid out column by column, the left one at its designer width.
        /// </summary>
        private static void ArrangeItems(List<BaseLayoutItem> items, Rectangle r)
        {
            int left = items.Count == 0 ? 0 : (int)items.Min(i => i.ColKey);
            int split = items.All(i => i.Width > 0) ? items.Select(i => (int)i.ColKey)
                .Where(x => x > left && items.All(o => o.ColKey >= x || o.ColKey + o.Width <= x)).DefaultIfEmpty().Min() : 0;
            if (split > 0)
            {
                int w = Math.Min(r.Width, split - left);
                ArrangeItems(items.Where(i => i.ColKey < split).ToList(), new Rectangle(r.X, r.Y, w, r.Height));
                ArrangeItems(items.Where(i => i.ColKey >= split).ToList(), new Rectangle(r.X + w, r.Y, r.Width - w, r.Height));
                return;
            }
            int y = r.Y;
            foreach (var row in items.GroupBy(i => i.RowKey).OrderBy(g => g.Key).Select(g => g.OrderBy(i => i.ColKey).ToList()))
            {
                int h = row.Max(i => i.Size.Height);
                int fixedWidth = row.Where(i => i.MaxSize.Width > 0).Sum(i => i.MaxSize.Width);
                int flexible = row.Count(i => i.MaxSize.Width <= 0);
                int share = flexible > 0 ? Math.Max(0, r.Width - fixedWidth) / flexible : 0;
                int x = r.X;
                foreach (var item in row)
                {
                    int w = item.MaxSize.Width > 0 ? item.MaxSize.Width : share;
                    if (item == row[row.Count - 1]) w = Math.Max(0, r.Right - x);
                    item.Arrange(new Rectangle(x, y, w, h));
                    x += w;
                }
                y += h;
            }
        }
    }

    public class LayoutItemList : List<BaseLayoutItem>
    {
        public BaseLayoutItem FindByName(string name) => Find(i => i.Name == name);
    }

    /// <summary>Places the items of its Root group over its client area.</summary>
    public class LayoutControl : ContainerControl, ISupportInitialize, DevExpress.XtraEditors.IStyleController
    {
        private LayoutControlGroup root;
        private int updates;

        public LayoutControl() { Root = new LayoutControlGroup { GroupBordersVisible = false, TextVisible = false }; }

        public LayoutControlGroup Root
        {
            get => root;
            set { root = value; root.OwnerControl = this; root.Parent = null; PerformLayout(); }
        }

        /// <summary>Every item of the layout, groups included, in the order they were added.</summary>
        public LayoutItemList Items
        {
            get
            {
                var list = new LayoutItemList();
                void Walk(LayoutControlGroup g) { foreach (var i in g.Items) { list.Add(i); if (i is LayoutControlGroup sub) Walk(sub); } }
                list.Add(root);
                Walk(root);
                return list;
            }
        }

        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public OptionsView OptionsView { get; } = new OptionsView();
        /// <summary>
        /// Stored only; this stub offers no customization menu or form, unlike DevExpress, where
        /// true lets users rearrange the layout at run time.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginUpdate() => updates++;
        public void EndUpdate() { if (updates > 0) updates--; PerformLayout(); }
        public void BeginInit() => updates++;
        public void EndInit() => EndUpdate();

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (updates > 0 || root == null) return;
            var r = ClientRectangle;
            root.Arrange(new Rectangle(r.X + root.Padding.Left, r.Y + root.Padding.Top, Math.Max(0, r.Width - root.Padding.Width), Math.Max(0, r.Height - root.Padding.Height)));
        }
    }
}
