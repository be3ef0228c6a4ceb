// Stand-in for DevExpress WinForms: DevExpress.Utils (appearance, text and format options, tool
// tips, SVG images, TablePanel/StackPanel layout, design-time attributes, menus) and
// DevExpress.LookAndFeel / DevExpress.Export. Written from the callers in this repository.
// Appearance, skins and look-and-feel are plain properties with no effect; FormatInfo formats
// values; TablePanel and StackPanel place their child controls.
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Utils
{
    /// <summary>
    /// Most option and appearance types here are plain data, and real work happens in only a few
    /// places. FormatInfo falls back to plain conversion when formatting is off or fails.
    /// ImageOptions renders an SvgImage when it has no bitmap. DXPopupMenu builds a
    /// ContextMenuStrip from its items that disposes itself once closed. TablePanel rebuilds the
    /// TableLayoutPanel styles whenever its column or row collections change and again at EndInit.
    /// </summary>
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum Locations { Default, Top, Bottom, Left, Right }

    /// <summary>Formats a value by FormatType and FormatString (composite "{0:...}" or a plain format).</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public IFormatProvider Format { get; set; }

        public string GetDisplayText(object value)
        {
            if (value == null || value is DBNull)
                return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString))
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            try
            {
                if (FormatString.Contains("{0"))
                    return string.Format(Format ?? CultureInfo.CurrentCulture, FormatString, value);
                if (value is IFormattable f)
                    return f.ToString(FormatString, Format ?? CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Colors and font of a painted element: kept, not painted.</summary>
    public class AppearanceObject
    {
        public Font Font { get; set; } = Control.DefaultFont;
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public FontStyle FontStyleDelta { get; set; }
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public void Reset() { ForeColor = BackColor = BackColor2 = BorderColor = Color.Empty; }
    }

    public class ImageOptions
    {
        public Image Image { get; set; }
        public Svg.SvgImage SvgImage { get; set; }
        public Size SvgImageSize { get; set; }
        public int ImageIndex { get; set; } = -1;
        public Image ImageToShow => Image ?? SvgImage?.Render(SvgImageSize);
    }


    public class ToolTipItem
    {
        public string Text { get; set; }
    }

    public class ToolTipItemCollection : System.Collections.ObjectModel.Collection<ToolTipItem>
    {
        public void Add(string text) => Add(new ToolTipItem { Text = text });
    }

    public class ToolTipTitleItem : ToolTipItem { }

    /// <summary>A tool tip of several text items; its text is the items' text line by line.</summary>
    public class SuperToolTip
    {
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
        public bool AllowHtmlText { get; set; }
        public string Text => string.Join(Environment.NewLine, Items.Select(i => i.Text).Where(t => !string.IsNullOrEmpty(t)));
        public void Setup(SuperToolTipSetupArgs args)
        {
            Items.Clear();
            if (!string.IsNullOrEmpty(args.Title.Text)) Items.Add(new ToolTipTitleItem { Text = args.Title.Text });
            if (!string.IsNullOrEmpty(args.Contents.Text)) Items.Add(new ToolTipItem { Text = args.Contents.Text });
            if (!string.IsNullOrEmpty(args.Footer.Text)) Items.Add(new ToolTipItem { Text = args.Footer.Text });
        }
    }

    public class SuperToolTipSetupArgs
    {
        public ToolTipItem Title { get; } = new ToolTipItem();
        public ToolTipItem Contents { get; } = new ToolTipItem();
        public ToolTipItem Footer { get; } = new ToolTipItem();
        public bool AllowHtmlText { get; set; }
    }

    /// <summary>Shows tool tips through a WinForms ToolTip.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip tip = new ToolTip();
        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
        /// <summary>
        /// AllowHtmlText is only stored. SetToolTip passes the text unchanged to a WinForms
        /// ToolTip, so any tags show as raw text, unlike DevExpress, which renders its HTML-like
        /// tags when this is on.
        /// </summary>
        public bool AllowHtmlText { get; set; }
        public void SetToolTip(Control control, string text) => tip.SetToolTip(control, text);
        protected override void Dispose(bool disposing) { if (disposing) tip.Dispose(); base.Dispose(disposing); }
    }

}

namespace DevExpress.Utils.Svg
{
    using System.IO;
    using System.Text;

    /// <summary>An SVG document kept as text; rendered as a plain square of its first fill colour.</summary>
    public class SvgImage
    {
        public SvgImage() { }
        public SvgImage(string xml) { Xml = xml; }
        public string Xml { get; private set; }
        public double Width { get; set; } = 16;
        public double Height { get; set; } = 16;

        public static SvgImage FromStream(Stream stream)
        {
            using var reader = new StreamReader(stream, Encoding.UTF8);
            return new SvgImage(reader.ReadToEnd());
        }


        public Image Render(Size size)
        {
            int w = size.Width > 0 ? size.Width : 16, h = size.Height > 0 ? size.Height : 16;
            var bmp = new Bitmap(w, h);
            using var g = Graphics.FromImage(bmp);
            Color color = Color.SlateGray;
            var m = System.Text.RegularExpressions.Regex.Match(Xml ?? "", "fill=\"(#[0-9A-Fa-f]{6})\"");
            if (m.Success) color = ColorTranslator.FromHtml(m.Groups[1].Value);
            using var brush = new SolidBrush(color);
            g.FillRectangle(brush, 2, 2, w - 4, h - 4);
            return bmp;
        }

        public static implicit operator SvgImage(byte[] data) => data == null ? null : new SvgImage(Encoding.UTF8.GetString(data));
    }
}

namespace DevExpress.Utils.Design
{
    public enum SmartTagActionType { None, OpensDialog }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SmartTagFilterAttribute : Attribute
    {
        public SmartTagFilterAttribute(Type filterProviderType) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class SmartTagActionAttribute : Attribute
    {
        public SmartTagActionAttribute(Type type, string methodName, string name, SmartTagActionType finalAction) { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class SmartTagPropertyAttribute : Attribute
    {
        public SmartTagPropertyAttribute(string displayName, string category, int sortOrder) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DXCategoryAttribute : CategoryAttribute
    {
        public DXCategoryAttribute(string category) : base(category) { }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>A menu item; shown as a ToolStripMenuItem by DXPopupMenu.</summary>
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }
        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { Image = image; }
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();
        public event EventHandler Click;
        public void OnClick() => Click?.Invoke(this, EventArgs.Empty);

        internal ToolStripItem CreateToolStripItem()
        {
            // Only Image or ImageOptions.Image reaches the menu item. SvgImage and
            // ImageOptions.SvgImage are never drawn here, unlike DevExpress menus, which show the
            // SVG icon.
            var item = new ToolStripMenuItem(Caption, Image ?? ImageOptions.Image) { Enabled = Enabled, Visible = Visible, Tag = this };
            item.Click += (s, e) => OnClick();
            return item;
        }
    }

    public class DXMenuItemCollection : System.Collections.ObjectModel.Collection<DXMenuItem>
    {
    }

    public class DXPopupMenu : DXMenuItem
    {
        public DXPopupMenu() { }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        /// <summary>Shows the items as a context menu at a point of the control.</summary>
        public void ShowPopup(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            foreach (var child in Items)
            {
                if (child.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                strip.Items.Add(child.CreateToolStripItem());
            }
            strip.Closed += (s, e) => strip.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, point);
        }
    }
}

namespace DevExpress.Utils.Layout
{
    public enum TablePanelEntityStyle { Absolute, Relative, AutoSize }
    public enum StackPanelLayoutDirection { LeftToRight, RightToLeft, TopDown, BottomUp }

    public abstract class TablePanelEntity
    {
        protected TablePanelEntity() { }
        protected TablePanelEntity(TablePanelEntityStyle style, float size) { Style = style; Size = size; }
        public TablePanelEntityStyle Style { get; set; }
        public float Size { get; set; }
        public bool Visible { get; set; } = true;

        internal SizeType SizeType => Style switch
        {
            TablePanelEntityStyle.Absolute => SizeType.Absolute,
            TablePanelEntityStyle.Relative => SizeType.Percent,
            _ => SizeType.AutoSize
        };
    }

    public class TablePanelColumn : TablePanelEntity
    {
        public TablePanelColumn() { }
        public TablePanelColumn(TablePanelEntityStyle style, float width) : base(style, width) { }
        public float Width { get => Size; set => Size = value; }
    }

    public class TablePanelRow : TablePanelEntity
    {
        public TablePanelRow() { }
        public TablePanelRow(TablePanelEntityStyle style, float height) : base(style, height) { }
        public float Height { get => Size; set => Size = value; }
    }

    public class TablePanelEntityCollection<T> : System.Collections.ObjectModel.Collection<T> where T : TablePanelEntity
    {
        private readonly TablePanel owner;
        internal TablePanelEntityCollection(TablePanel owner) { this.owner = owner; }
        public void AddRange(T[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner.ApplyStyles(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.ApplyStyles(); }
    }

    /// <summary>A grid of columns and rows (absolute, relative or auto size) placing its child controls.</summary>
    public class TablePanel : TableLayoutPanel, ISupportInitialize
    {
        private readonly Dictionary<Control, (int column, int row)> cells = new Dictionary<Control, (int column, int row)>();

        public TablePanel()
        {
            Columns = new TablePanelEntityCollection<TablePanelColumn>(this);
            Rows = new TablePanelEntityCollection<TablePanelRow>(this);
        }

        public TablePanelEntityCollection<TablePanelColumn> Columns { get; }
        public TablePanelEntityCollection<TablePanelRow> Rows { get; }
        public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        internal void ApplyStyles()
        {
            ColumnStyles.Clear();
            RowStyles.Clear();
            ColumnCount = Math.Max(1, Columns.Count);
            RowCount = Math.Max(1, Rows.Count);
            foreach (var c in Columns) ColumnStyles.Add(new ColumnStyle(c.SizeType, c.Size));
            foreach (var r in Rows) RowStyles.Add(new RowStyle(r.SizeType, r.Size));
        }

        public void SetColumn(Control control, int column) { cells[control] = (column, GetRowOf(control)); base.SetColumn(control, column); }
        public void SetRow(Control control, int row) { cells[control] = (GetColumnOf(control), row); base.SetRow(control, row); }
        public void SetCell(Control control, int row, int column) { SetRow(control, row); SetColumn(control, column); }
        private int GetRowOf(Control c) => cells.TryGetValue(c, out var p) ? p.row : 0;
        private int GetColumnOf(Control c) => cells.TryGetValue(c, out var p) ? p.column : 0;
        public void BeginInit() => SuspendLayout();
        public void EndInit() { ApplyStyles(); ResumeLayout(true); }
    }

    /// <summary>Stacks its child controls in one direction.</summary>
    public class StackPanel : FlowLayoutPanel, ISupportInitialize
    {
        private StackPanelLayoutDirection direction;
        public StackPanelLayoutDirection LayoutDirection
        {
            get => direction;
            set
            {
                direction = value;
                FlowDirection = value switch
                {
                    StackPanelLayoutDirection.RightToLeft => FlowDirection.RightToLeft,
                    StackPanelLayoutDirection.TopDown => FlowDirection.TopDown,
                    StackPanelLayoutDirection.BottomUp => FlowDirection.BottomUp,
                    _ => FlowDirection.LeftToRight
                };
            }
        }
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);
    }
}

namespace DevExpress.LookAndFeel
{

    /// <summary>Skin and palette names, kept with no effect.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public static bool ForceCompactUIMode(bool force, bool updateOpenForms = false) { Default.CompactUIModeForced = force; return true; }
        public string SkinName { get; set; } = "Default";
        public string ActiveSvgPaletteName { get; set; } = "";
        public bool CompactUIModeForced { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public void SetSkinStyle(string skinName) { SkinName = skinName; StyleChanged?.Invoke(this, EventArgs.Empty); }
        public void SetSkinStyle(string skinName, string paletteName) { SkinName = skinName; ActiveSvgPaletteName = paletteName; StyleChanged?.Invoke(this, EventArgs.Empty); }
        public event EventHandler StyleChanged;
    }
}

namespace DevExpress.Export
{
    public enum ClipboardMode { Default, Formatted }
}

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        /// <summary>Runs an action on each item.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
