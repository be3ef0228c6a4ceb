// Stand-in for DevExpress WinForms: DevExpress.XtraEditors (forms, user controls, panels, group
// control, label, buttons, split container, list box, the editors TextEdit/MemoEdit/ButtonEdit,
// SpinEdit, DateEdit, ComboBoxEdit, CheckEdit, RadioGroup, LookUpEdit/GridLookUpEdit/
// SearchLookUpEdit, PictureEdit, ProgressBarControl, XtraMessageBox) with .Controls (editor
// buttons, item collections, event args), .Mask and .DXErrorProvider. Written from the callers in
// this repository. Each editor is a WinForms control holding a plain WinForms control inside: its
// EditValue holds what the user or the code puts in and EditValueChanging/EditValueChanged fire.
// Appearance and look-and-feel are plain properties with no effect.
using System.ComponentModel;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A control whose appearance other editors share (plain: no effect).</summary>
    public interface IStyleController { }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public class FormIconOptions
    {
        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
        public Image Image { get; set; }
        public Icon Icon { get; set; }
    }

    public class XtraForm : Form
    {
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public FormIconOptions IconOptions { get; } = new FormIconOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>An auto-sized form lays out its docked controls at its size (Mono's Form leaves them at their designer bounds).</summary>
        protected override void OnLayout(LayoutEventArgs levent) { base.OnLayout(levent); if (AutoSize) LayoutEngine.Layout(this, levent); }

        /// <summary>Whether the form's code set its result or closed it while a button's click handlers ran (SimpleButton).</summary>
        internal bool ResultGiven;

        public new DialogResult DialogResult
        {
            get => base.DialogResult;
            set { ResultGiven = true; base.DialogResult = value; }
        }

        protected override void OnFormClosing(FormClosingEventArgs e) { ResultGiven = true; base.OnFormClosing(e); }
    }

    public class XtraUserControl : UserControl
    {
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle
        {
            get => border;
            set { border = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        private BorderStyles border = BorderStyles.Default;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);
    }

    /// <summary>A panel with its caption drawn at the top.</summary>
    public class GroupControl : PanelControl
    {
        private const int CaptionHeight = 20;
        private bool showCaption = true;

        public GroupControl()
        {
            Padding = new Padding(2, CaptionHeight, 2, 2);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool ShowCaption
        {
            get => showCaption;
            set { showCaption = value; Padding = new Padding(2, value ? CaptionHeight : 2, 2, 2); Invalidate(); }
        }
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!showCaption) return;
            var font = AppearanceCaption.Options.UseFont ? AppearanceCaption.Font : Font;
            using var line = new Pen(SystemColors.ControlDark);
            e.Graphics.DrawLine(line, 0, CaptionHeight - 2, Width, CaptionHeight - 2);
            TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(4, 0, Width - 8, CaptionHeight - 2), ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        public LabelControl() { AutoSize = true; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public bool AllowHtmlString { get; set; }
        public IStyleController StyleController { get; set; }
        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None && value != LabelAutoSizeMode.Vertical; }
        }
        public override string Text
        {
            get => base.Text;
            // Tags are stripped here and the rest is shown as plain text; DevExpress, with
            // AllowHtmlString on, renders them as formatting such as bold, italic or color.
            set => base.Text = AllowHtmlString ? System.Text.RegularExpressions.Regex.Replace(value ?? "", "<[^>]+>", "") : value;
        }

        /// <summary>With AutoSizeMode Vertical the label is as high as its lines.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // The height is measured with no width limit, so only line breaks in the text add
            // lines; DevExpress with Vertical wraps the text at the label's width and grows to
            // fit.
            if (autoSizeMode == LabelAutoSizeMode.Vertical) Height = TextRenderer.MeasureText(Text, Font).Height;
        }

        /// <summary>A label not sized to its text keeps it on its lines, aligned as its appearance says (a Label wraps it at its width).</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (AutoSize || Appearance.TextOptions.WordWrap == WordWrap.Wrap) { base.OnPaint(e); return; }
            var align = Appearance.TextOptions.HAlignment switch { HorzAlignment.Far => StringAlignment.Far, HorzAlignment.Center => StringAlignment.Center, _ => StringAlignment.Near };
            using var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);
            using var format = new StringFormat(StringFormatFlags.NoWrap) { Alignment = align };
            e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
        }
    }

    public class SimpleButtonImageOptions : ImageOptions
    {
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { ImageOptions = new SimpleButtonImageOptions(); }
        public SimpleButtonImageOptions ImageOptions { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public bool AutoWidthInLayoutControl { get; set; }
        public IStyleController StyleController { get; set; }

        /// <summary>
        /// A click on a button with a result in a modal form: the click handlers have the last word on
        /// the form's result, as on .NET. Mono closes a modal form as soon as its result is set, so the
        /// button gives its result after the handlers, unless they set the form's result (None keeps
        /// it open) or closed it.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            var result = DialogResult;
            if (result == DialogResult.None || FindForm() is not XtraForm form || !form.Modal)
            {
                base.OnClick(e);
                return;
            }
            form.ResultGiven = false;
            DialogResult = DialogResult.None;
            try { base.OnClick(e); }
            finally { DialogResult = result; }
            if (!form.ResultGiven) form.DialogResult = result;
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The image from ImageOptions is taken only once, when the control is created, and
            // only if no Image is set; DevExpress also shows later changes to ImageOptions.
            if (Image == null && ImageOptions.ImageToShow is Image image)
            {
                Image = image;
                TextImageRelation = TextImageRelation.ImageBeforeText;
            }
        }
    }

    /// <summary>A button that opens its drop-down control (a popup menu) under itself.</summary>
    public class DropDownButton : SimpleButton
    {
        public object DropDownControl { get; set; }
        public bool ActAsDropDown { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // This stub opens the drop-down on any click, whatever ActAsDropDown says; DevExpress,
            // with ActAsDropDown off, opens it only from the button's arrow part, and a click
            // elsewhere raises only Click.
            ShowDropDown();
        }

        public void ShowDropDown()
        {
            if (DropDownControl is DevExpress.XtraBars.PopupMenu menu)
                menu.ShowPopup(PointToScreen(new Point(0, Height)));
        }
    }

    public class SplitGroupPanel : Panel, ISupportInitialize
    {
        public SplitGroupPanel() { Dock = DockStyle.Fill; }
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);
    }

    /// <summary>Two panels split by a splitter; Horizontal puts them side by side.</summary>
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        private SplitPanelVisibility panelVisibility;

        public SplitContainerControl()
        {
            Orientation = Orientation.Vertical;
            Panel1 = new SplitGroupPanel();
            Panel2 = new SplitGroupPanel();
            base.Panel1.Controls.Add(Panel1);
            base.Panel2.Controls.Add(Panel2);
        }

        /// <summary>The panels that hold the two sides' controls.</summary>
        public new SplitGroupPanel Panel1 { get; }
        public new SplitGroupPanel Panel2 { get; }

        public bool Horizontal
        {
            get => Orientation == Orientation.Vertical;
            set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
        }

        public int SplitterPosition
        {
            get => SplitterDistance;
            set { if (value > 0) SplitterDistance = value; }
        }

        public SplitPanelVisibility PanelVisibility
        {
            get => panelVisibility;
            set
            {
                panelVisibility = value;
                Panel1Collapsed = value == SplitPanelVisibility.Panel2;
                Panel2Collapsed = value == SplitPanelVisibility.Panel1;
            }
        }

        public bool Collapsed
        {
            get => Panel1Collapsed || Panel2Collapsed;
            set => Panel1Collapsed = value;
        }

        public new SplitFixedPanel FixedPanel
        {
            get => (SplitFixedPanel)(int)base.FixedPanel;
            set => base.FixedPanel = (System.Windows.Forms.FixedPanel)(int)value;
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);
    }

    public class ParseSearchControlTextEventArgs : EventArgs
    {
        public ParseSearchControlTextEventArgs(string text) { SearchControlText = text; }
        public string SearchControlText { get; }
        public bool Handled { get; set; }
        public DevExpress.Data.Filtering.CriteriaOperator FindCriteria { get; private set; }
        public Func<string, DevExpress.Data.DisplayTextHighlightRange[]> Highlight { get; private set; }
        public void SetFindCriteriaAndHighlight(DevExpress.Data.Filtering.CriteriaOperator criteria, Func<string, DevExpress.Data.DisplayTextHighlightRange[]> highlight)
        {
            FindCriteria = criteria;
            Highlight = highlight;
        }
    }

    public delegate void ParseSearchControlTextEventHandler(object sender, ParseSearchControlTextEventArgs e);

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
        public event ParseSearchControlTextEventHandler ParseSearchControlText;

        /// <summary>Keeps the items whose text fits the search text (through ParseSearchControlText when handled).</summary>
        public IEnumerable<object> FilterItems(string searchText)
        {
            var args = new ParseSearchControlTextEventArgs(searchText);
            ParseSearchControlText?.Invoke(this, args);
            foreach (var item in Items)
            {
                string text = GetItemText(item);
                bool fit = args.Handled && args.FindCriteria is not null
                    ? args.FindCriteria.Fit(_ => text)
                    : text.IndexOf(searchText ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0;
                if (fit) yield return item;
            }
        }
    }

    /// <summary>Base of the editors: a control holding an inner WinForms control and an EditValue.</summary>
    public abstract class BaseEdit : Control, ISupportInitialize
    {
        private object editValue;
        private bool showing;
        private bool fromUser;
        private RepositoryItem properties;
        private string errorText;
        private readonly Label errorLabel = new Label { Dock = DockStyle.Right, AutoSize = true, ForeColor = Color.Red, Visible = false };

        protected BaseEdit()
        {
            SetStyle(ControlStyles.Selectable, false);
            properties = CreateRepositoryItem();
            properties.Changed += (s, e) => ApplyProperties();
        }

        protected abstract RepositoryItem CreateRepositoryItem();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItem Properties => properties;

        /// <summary>Uses the given repository item (its settings and events) for this editor.</summary>
        internal void UseProperties(RepositoryItem item)
        {
            properties = item;
            item.Changed += (s, e) => ApplyProperties();
            ApplyProperties();
            ShowValue();
        }

        /// <summary>The inner WinForms control that the user works with.</summary>
        protected Control Inner { get; private set; }

        protected void SetInner(Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            Controls.Add(errorLabel);
            inner.KeyDown += (s, e) => { OnKeyDown(e); properties.RaiseKeyDown(this, e); };
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.Enter += (s, e) => OnEnter(e);
            inner.Leave += (s, e) => OnLeave(e);
            inner.Validating += (s, e) => OnValidating(e);
            inner.Validated += (s, e) => OnValidated(e);
            inner.Click += (s, e) => OnClick(e);
            inner.MouseDown += (s, e) => OnMouseDown(e);
            inner.MouseUp += (s, e) => OnMouseUp(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public virtual object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                var changing = new ChangingEventArgs(editValue, value);
                EditValueChanging?.Invoke(this, changing);
                properties.RaiseEditValueChanging(this, changing);
                if (changing.Cancel)
                {
                    ShowValue();
                    return;
                }
                editValue = changing.NewValue;
                IsModified = true;
                ShowValue();
                OnEditValueChanged();
            }
        }

        public event ChangingEventHandler EditValueChanging;
        public event EventHandler EditValueChanged;

        internal void ShowEditValue(object value)
        {
            editValue = value;
            ShowValue();
        }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            properties.RaiseEditValueChanged(this);
            base.OnTextChanged(EventArgs.Empty);
        }

        /// <summary>Puts EditValue into the inner control.</summary>
        protected void ShowValue()
        {
            // What the user typed stays as typed until the editor is left.
            if (Inner == null || fromUser) return;
            showing = true;
            try { ShowValueCore(); }
            finally { showing = false; }
        }

        protected abstract void ShowValueCore();

        /// <summary>Called by the inner control when the user changed it.</summary>
        protected void UserChanged(object value)
        {
            if (showing) return;
            fromUser = true;
            try { EditValue = value; }
            finally { fromUser = false; }
        }

        protected virtual void ApplyProperties()
        {
            if (Inner != null) Inner.Enabled = Enabled;
        }

        public override string Text
        {
            get => properties.GetDisplayText(EditValue);
            set => EditValue = value;
        }

        public bool ReadOnly { get => properties.ReadOnly; set => properties.ReadOnly = value; }
        public bool IsModified { get; set; }

        /// <summary>The error shown at the editor's right while it is set.</summary>
        public string ErrorText
        {
            get => errorText;
            // The error shows as red text in a label at the editor's right; DevExpress shows an
            // error icon instead, with the text as its tooltip.
            set { errorText = value; errorLabel.Text = value; errorLabel.Visible = !string.IsNullOrEmpty(value); }
        }

        public AppearanceObject Appearance => properties.Appearance;
        public BorderStyles BorderStyle { get => properties.BorderStyle; set => properties.BorderStyle = value; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public object ToolTipController { get; set; }
        public string ToolTip { get; set; }
        public IStyleController StyleController { get; set; }

        public virtual bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (!e.Cancel) OnValidated(EventArgs.Empty);
            return !e.Cancel;
        }

        /// <summary>
        /// Only editors whose inner control is a ComboBox open a list here, so on a DateEdit this
        /// does nothing; in DevExpress a DateEdit's ShowPopup opens its calendar.
        /// </summary>
        public void ShowPopup() { if (Inner is ComboBox c) c.DroppedDown = true; }
        public void Reset() => EditValue = null;

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); ApplyProperties(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Inner?.Focus(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); if (Inner != null) Inner.Font = Font; }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Inner != null && FixedHeight && (specified & BoundsSpecified.Height) != 0) height = Math.Max(20, Inner.PreferredSize.Height) + CaptionHeight;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected virtual bool FixedHeight => properties.AutoHeight;
        /// <summary>The height of a caption the editor shows above its box.</summary>
        protected virtual int CaptionHeight => 0;
        protected override Size DefaultSize => new Size(100, 20);

        public void BeginInit() { }
        public void EndInit() { ApplyProperties(); ShowValue(); }
    }

    /// <summary>One-line text editor (a TextBox). The value is the text, or a number with a numeric mask.</summary>
    public class TextEdit : BaseEdit
    {
        private readonly TextBox box;
        private readonly Label caption = new Label { Dock = DockStyle.Top, Height = 16, Visible = false };
        private bool captionShown;

        public TextEdit() : this(new TextBox()) { }

        protected TextEdit(TextBox inner)
        {
            box = inner;
            SetInner(box);
            Controls.Add(caption);
            box.TextChanged += (s, e) => UserChanged(ParseText(box.Text));
            box.Leave += (s, e) => ShowValue();
            ApplyProperties();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;
        protected override int CaptionHeight => captionShown ? caption.Height : 0;
        public TextBox MaskBox => box;
        public int SelectionStart { get => box.SelectionStart; set => box.SelectionStart = value; }
        public int SelectionLength { get => box.SelectionLength; set => box.SelectionLength = value; }
        public string SelectedText { get => box.SelectedText; set => box.SelectedText = value; }

        /// <summary>Text of the box; while the user types, the typed text.</summary>
        public override string Text
        {
            get => box.Focused ? box.Text : base.Text;
            set => EditValue = value;
        }

        protected virtual object ParseText(string text)
        {
            // No mask restricts typing in this stub: a numeric mask only makes the text parse to a
            // decimal, and text that does not parse keeps the old value; DevExpress masks reject
            // characters that do not fit as they are typed.
            if (Properties.IsNumericMask || EditValue is decimal || EditValue is int || EditValue is double || EditValue is long)
            {
                if (string.IsNullOrWhiteSpace(text)) return null;
                return decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) ? d : EditValue;
            }
            return text;
        }

        protected override void ShowValueCore()
        {
            string text = box.Focused ? Properties.GetEditText(EditValue) : Properties.GetDisplayText(EditValue);
            if (box.Text != text) box.Text = text;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            box.ReadOnly = Properties.ReadOnly;
            // The advanced mode's label shows above the box.
            caption.Text = Properties.AdvancedModeOptions.Label;
            if (captionShown != caption.Text.Length > 0)
            {
                caption.Visible = captionShown = caption.Text.Length > 0;
                if (FixedHeight) Height = 0;
            }
            if (Properties.PasswordChar != '\0') box.PasswordChar = Properties.PasswordChar;
            box.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
            box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            box.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
            box.TextAlign = Properties.Appearance.TextOptions.HAlignment switch
            {
                HorzAlignment.Center => HorizontalAlignment.Center,
                HorzAlignment.Far => HorizontalAlignment.Right,
                _ => HorizontalAlignment.Left
            };
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : base(new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true }) { }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();
        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
        protected override bool FixedHeight => false;
    }

    /// <summary>A number editor (a NumericUpDown); EditValue and Value are decimals.</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly NumericUpDown spin = new NumericUpDown { Minimum = -1000000000000m, Maximum = 1000000000000m };

        public SpinEdit()
        {
            SetInner(spin);
            spin.ValueChanged += (s, e) => UserChanged(spin.Value);
            // Mono's NumericUpDown raises no KeyUp and takes a typed number only when it is left:
            // its text box gives the key and the number as typed (within the box's bounds).
            var box = spin.Controls.OfType<TextBox>().Single();
            box.KeyUp += (s, e) => OnKeyUp(e);
            box.TextChanged += (s, e) =>
            {
                if (decimal.TryParse(box.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var typed)) UserChanged(Math.Min(Math.Max(typed, spin.Minimum), spin.Maximum));
            };
            EditValue = 0m;
            ApplyProperties();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();
        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        public decimal Value
        {
            get => EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
            set => EditValue = value;
        }

        public override object EditValue
        {
            get => base.EditValue;
            set => base.EditValue = value is null or DBNull or decimal ? value : Convert.ToDecimal(value is string s && s.Length == 0 ? 0 : value, CultureInfo.CurrentCulture);
        }

        protected override void ShowValueCore()
        {
            // The box shows the value with the properties' decimals, and that text is no typed value: a
            // value set in code stays as set (IsFloatValue limits what the planner types).
            var p = Properties;
            spin.ThousandsSeparator = (p.DisplayFormat.FormatString ?? "").Contains(",") || (p.MaskSettings.MaskExpression ?? "").StartsWith("N", StringComparison.OrdinalIgnoreCase);
            spin.DecimalPlaces = p.IsFloatValue ? Math.Min(10, p.DecimalPlaces) : 0;
            // A value that is no number (put into a bar edit item in code) leaves the box as it is.
            if (EditValue is string text && !decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out _)) return;
            decimal v = Value;
            if (v < spin.Minimum) v = spin.Minimum;
            if (v > spin.Maximum) v = spin.Maximum;
            if (spin.Value != v) spin.Value = v;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            var p = Properties;
            bool limited = p.MinValue != 0 || p.MaxValue != 0;
            // When both limits are 0, this stub still clamps values to plus or minus 10^12;
            // DevExpress leaves the value unlimited in that case.
            spin.Minimum = limited ? p.MinValue : -1000000000000m;
            spin.Maximum = limited ? Math.Max(p.MinValue, p.MaxValue) : 1000000000000m;
            spin.Increment = p.Increment;
            spin.ReadOnly = p.ReadOnly;
            spin.InterceptArrowKeys = !p.ReadOnly;
            ShowValue();
        }
    }

    /// <summary>A date and time editor (a DateTimePicker); EditValue is a DateTime or null.</summary>
    public class DateEdit : BaseEdit
    {
        private readonly DateTimePicker picker = new DateTimePicker { Format = DateTimePickerFormat.Custom };

        public DateEdit()
        {
            SetInner(picker);
            picker.ValueChanged += (s, e) =>
            {
                picker.CustomFormat = Properties.DateFormat;
                UserChanged(picker.Value);
            };
            ApplyProperties();
            ShowValue();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();
        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public DateTime DateTime
        {
            get => EditValue is DateTime d ? d : DateTime.MinValue;
            set => EditValue = value;
        }

        /// <summary>
        /// Here this is the value as a nullable DateTime; in DevExpress DateTimeOffset gives the
        /// value as a DateTimeOffset.
        /// </summary>
        public DateTime? DateTimeOffset => EditValue as DateTime?;

        protected override void ShowValueCore()
        {
            string format = Properties.DateFormat;
            if (EditValue is DateTime d)
            {
                picker.CustomFormat = format;
                if (d < picker.MinDate) d = picker.MinDate;
                if (d > picker.MaxDate) d = picker.MaxDate;
                if (picker.Value != d) picker.Value = d;
            }
            else
            {
                picker.CustomFormat = " ";
            }
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            picker.Enabled = Enabled && !Properties.ReadOnly;
            picker.ShowUpDown = false;
            ShowValue();
        }
    }

    /// <summary>A drop-down list of items (a ComboBox); EditValue is the chosen item or the typed text.</summary>
    public class ComboBoxEdit : BaseEdit
    {
        private readonly ComboBox combo = new ComboBox();

        public ComboBoxEdit()
        {
            SetInner(combo);
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (combo.SelectedIndex >= 0) UserChanged(Properties.Items[combo.SelectedIndex]);
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            };
            combo.TextUpdate += (s, e) => UserChanged(combo.Text);
            Properties.Items.Changed += (s, e) => FillItems();
            ApplyProperties();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => Properties.Items.IndexOf(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
        }

        public object SelectedItem { get => SelectedIndex >= 0 ? EditValue : null; set => EditValue = value; }

        private void FillItems()
        {
            combo.BeginUpdate();
            combo.Items.Clear();
            foreach (var item in Properties.Items) combo.Items.Add(item ?? "");
            combo.EndUpdate();
            ShowValue();
        }

        protected override void ShowValueCore()
        {
            int index = Properties.Items.IndexOf(EditValue);
            if (combo.SelectedIndex != index) combo.SelectedIndex = index;
            if (index < 0) combo.Text = Properties.GetDisplayText(EditValue);
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            combo.Enabled = Enabled && !Properties.ReadOnly;
            combo.MaxDropDownItems = Math.Max(1, Properties.DropDownRows);
            if (combo.Items.Count != Properties.Items.Count) FillItems();
        }
    }

    /// <summary>A check box; EditValue is the Checked state.</summary>
    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox box = new CheckBox();

        public CheckEdit()
        {
            SetInner(box);
            box.CheckStateChanged += (s, e) => UserChanged(box.CheckState == CheckState.Indeterminate ? null : (object)box.Checked);
            base.EditValue = false;
            ApplyProperties();
            ShowValue();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();
        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;
        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get => EditValue is bool b && b;
            set => EditValue = value;
        }

        public CheckState CheckState
        {
            get => EditValue is bool b ? (b ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;
            set => EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked);
        }

        public override string Text
        {
            get => Properties.Caption;
            set => Properties.Caption = value;
        }

        public override object EditValue
        {
            get => base.EditValue;
            set => base.EditValue = value is string s ? bool.TryParse(s, out var b) && b : value is int i ? i != 0 : value;
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ShowValueCore()
        {
            var state = CheckState;
            if (box.CheckState != state) box.CheckState = state;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            box.Text = Properties.Caption;
            box.AutoCheck = !Properties.ReadOnly;
        }

        protected override bool FixedHeight => false;
    }

    /// <summary>A group of radio buttons; EditValue is the Value of the chosen item.</summary>
    public class RadioGroup : BaseEdit
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { WrapContents = true };

        public RadioGroup()
        {
            SetInner(panel);
            Properties.Items.Changed += (s, e) => FillItems();
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemRadioGroup();
        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => Properties.Items.IndexOfValue(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
        }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void FillItems()
        {
            panel.Controls.Clear();
            foreach (RadioGroupItem item in Properties.Items)
            {
                var radio = new RadioButton { Text = item.Description, AutoSize = true, Enabled = item.Enabled, Tag = item };
                radio.CheckedChanged += (s, e) => { if (radio.Checked) UserChanged(item.Value); };
                panel.Controls.Add(radio);
            }
            ShowValue();
        }

        protected override void ShowValueCore()
        {
            foreach (RadioButton radio in panel.Controls)
                radio.Checked = Equals(((RadioGroupItem)radio.Tag).Value, EditValue);
        }

        protected override bool FixedHeight => false;
    }

    /// <summary>A drop-down list over a data source (a ComboBox): it shows DisplayMember and its
    /// EditValue is the ValueMember of the chosen row.</summary>
    public class LookUpEditBase : BaseEdit
    {
        private readonly ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DrawMode = DrawMode.OwnerDrawFixed };
        private List<object> rows = new List<object>();

        protected LookUpEditBase()
        {
            SetInner(combo);
            // A value that is no row (none, or a multi-select view's) shows the item's display text, as CustomDisplayText leaves it.
            combo.DrawItem += (s, e) =>
            {
                e.DrawBackground();
                string text = e.Index >= 0 ? (string)combo.Items[e.Index] : (e.State & DrawItemState.ComboBoxEdit) != 0 ? Text : "";
                TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            };
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (combo.SelectedIndex >= 0 && combo.SelectedIndex < rows.Count)
                    RowPicked(rows[combo.SelectedIndex]);
            };
            combo.DropDownClosed += (s, e) =>
            {
                // A cancelled QueryCloseUp keeps the list open (it opens again).
                var query = new CancelEventArgs();
                LookUpProperties.RaiseQueryCloseUp(this, query);
                if (query.Cancel) { BeginInvoke(new Action(() => combo.DroppedDown = true)); return; }
                LookUpProperties.RaiseCloseUp(this, new CloseUpEventArgs(EditValue, true));
            };
            combo.DropDown += (s, e) => { ApplyProperties(); OnPopup(); LookUpProperties.RaisePopup(this); };
            combo.KeyDown += (s, e) => { if (e.KeyCode == Keys.F4) combo.DroppedDown = true; };
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEdit();
        private RepositoryItemLookUpEditBase LookUpProperties => (RepositoryItemLookUpEditBase)base.Properties;

        /// <summary>Runs as the list opens, before Popup is raised.</summary>
        protected virtual void OnPopup() { }

        /// <summary>A row picked in the list becomes the value.</summary>
        protected virtual void RowPicked(object row) => UserChanged(LookUpProperties.GetValue(row));

        /// <summary>The text of a row in the list.</summary>
        protected virtual string RowText(object row) => LookUpProperties.GetDisplay(row);

        public object GetSelectedDataRow() => LookUpProperties.GetDataSourceRowByKeyValue(EditValue);

        public object GetColumnValue(string fieldName)
        {
            var row = GetSelectedDataRow();
            return row == null ? null : RepositoryItemLookUpEditBase.GetField(row, fieldName);
        }

        public int ItemIndex
        {
            get => rows.FindIndex(r => Equals(LookUpProperties.GetValue(r), EditValue));
            set => EditValue = value >= 0 && value < rows.Count ? LookUpProperties.GetValue(rows[value]) : null;
        }

        public override string Text
        {
            get => LookUpProperties.GetDisplayText(EditValue);
            set
            {
                int i = rows.FindIndex(r => RowText(r) == value);
                if (i >= 0) ItemIndex = i;
            }
        }

        protected override void ShowValueCore()
        {
            int index = ItemIndex;
            if (combo.SelectedIndex != index) combo.SelectedIndex = index;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            var p = LookUpProperties;
            rows = p.Rows().ToList();
            combo.BeginUpdate();
            combo.Items.Clear();
            // Each row shows as one line of text in a plain list; DevExpress's lookup popup shows
            // the rows in the item's columns, with headers.
            foreach (var r in rows) combo.Items.Add(RowText(r));
            combo.EndUpdate();
            combo.Enabled = Enabled && !p.ReadOnly;
            ShowValue();
        }
    }

    public class LookUpEdit : LookUpEditBase
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEdit();
        public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;
    }

    public class GridLookUpEdit : LookUpEditBase
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemGridLookUpEdit();
        public new RepositoryItemGridLookUpEdit Properties => (RepositoryItemGridLookUpEdit)base.Properties;

        /// <summary>The popup's grid shows the item's rows in its View (as DevExpress binds them on popup).</summary>
        protected override void OnPopup()
        {
            var view = Properties.View;
            if (view.GridControl == null) new DevExpress.XtraGrid.GridControl().MainView = view;
            if (view.GridControl.DataSource != Properties.DataSource) view.GridControl.DataSource = Properties.DataSource;
        }

        /// <summary>A picked row (one picked with the list closed too) is focused in the view; with a multi-select view it is selected, or unselected when it was (the value stays).</summary>
        protected override void RowPicked(object row)
        {
            var view = Properties.View;
            OnPopup();
            int handle = Enumerable.Range(0, view.DataRowCount).First(h => view.GetRow(h) == row);
            if (!view.OptionsSelection.MultiSelect) { view.FocusedRowHandle = handle; base.RowPicked(row); return; }
            if (view.IsRowSelected(handle)) view.UnselectRow(handle); else view.SelectRow(handle);
            ShowValue();
        }

        /// <summary>Without a display member, a row reads as the popup's grid shows it: its view's visible columns.</summary>
        protected override string RowText(object row)
        {
            var shown = Properties.View.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            return Properties.DisplayMember.Length > 0 || shown.Count == 0 ? base.RowText(row)
                : string.Join(" ", shown.Select(c => Convert.ToString(RepositoryItemLookUpEditBase.GetField(row, c.FieldName), CultureInfo.CurrentCulture)));
        }
    }

    public class SearchLookUpEdit : GridLookUpEdit
    {
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSearchLookUpEdit();
        public new RepositoryItemSearchLookUpEdit Properties => (RepositoryItemSearchLookUpEdit)base.Properties;
    }

    /// <summary>Shows an image (or an SVG image drawn plainly).</summary>
    public class PictureEdit : BaseEdit
    {
        private readonly PictureBox box = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom };
        private DevExpress.Utils.Svg.SvgImage svgImage;

        public PictureEdit() { SetInner(box); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPictureEdit();
        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;
        public Image Image { get => EditValue as Image; set => EditValue = value; }
        public DevExpress.Utils.Svg.SvgImage SvgImage
        {
            get => svgImage;
            // The SVG is turned into a 32 by 32 bitmap once and then scaled by the picture box;
            // DevExpress draws the SVG at the size the editor shows it.
            set { svgImage = value; Image = value?.Render(new Size(32, 32)); }
        }
        protected override void ShowValueCore() => box.Image = EditValue as Image;
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            box.SizeMode = Properties.SizeMode switch
            {
                PictureSizeMode.Stretch => PictureBoxSizeMode.StretchImage,
                PictureSizeMode.Clip => PictureBoxSizeMode.Normal,
                _ => PictureBoxSizeMode.Zoom
            };
        }
        protected override bool FixedHeight => false;
    }

    /// <summary>A progress bar; Position is the value.</summary>
    public class ProgressBarControl : BaseEdit
    {
        private readonly ProgressBar bar = new ProgressBar();

        public ProgressBarControl() { SetInner(bar); base.EditValue = 0; ApplyProperties(); }
        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemProgressBar();
        public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;

        public int Position
        {
            get => EditValue == null ? 0 : Convert.ToInt32(EditValue);
            set => EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
        }

        public void Increment(int value) => Position += value;
        protected override void ShowValueCore() => bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Position));
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            bar.Minimum = Properties.Minimum;
            bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            bar.Step = Properties.Step;
            ShowValue();
        }
        protected override bool FixedHeight => false;
    }

    public class XtraMessageBoxArgs
    {
        public XtraMessageBoxArgs() { }
        public XtraMessageBoxArgs(IWin32Window owner, string text, string caption, DialogResult[] buttons, Icon icon, int defaultButtonIndex)
        {
            Owner = owner; Text = text; Caption = caption; Buttons = buttons; Icon = icon; DefaultButtonIndex = defaultButtonIndex;
        }
        public IWin32Window Owner { get; set; }
        public string Text { get; set; }
        public string Caption { get; set; }
        public DialogResult[] Buttons { get; set; } = { DialogResult.OK };
        public Icon Icon { get; set; }
        public int DefaultButtonIndex { get; set; }
        public bool DoNotShowAgainCheckBoxVisible { get; set; }
        public string DoNotShowAgainCheckBoxText { get; set; } = "Do not show this message again";
        public DefaultBoolean AllowHtmlText { get; set; }
        public event EventHandler<XtraMessageShowingArgs> Showing;
        public event EventHandler<XtraMessageBoxLoadArgs> Load;
        public event EventHandler<XtraMessageBoxClosedArgs> Closed;
        internal void RaiseShowing(XtraMessageShowingArgs e) => Showing?.Invoke(this, e);
        internal void RaiseLoad(XtraMessageBoxLoadArgs e) => Load?.Invoke(this, e);
        internal void RaiseClosed(XtraMessageBoxClosedArgs e) => Closed?.Invoke(this, e);
    }

    public class XtraMessageShowingArgs : EventArgs
    {
        internal XtraMessageShowingArgs(Form form, Dictionary<DialogResult, SimpleButton> buttons) { Form = form; this.buttons = buttons; }
        private readonly Dictionary<DialogResult, SimpleButton> buttons;
        public Form Form { get; }
        public IReadOnlyDictionary<DialogResult, SimpleButton> Buttons => new ButtonMap(buttons);

        private sealed class ButtonMap : Dictionary<DialogResult, SimpleButton>, IReadOnlyDictionary<DialogResult, SimpleButton>
        {
            public ButtonMap(Dictionary<DialogResult, SimpleButton> source) : base(source) { }
            SimpleButton IReadOnlyDictionary<DialogResult, SimpleButton>.this[DialogResult key] => TryGetValue(key, out var b) ? b : null;
        }
    }

    /// <summary>Load of a box with the "do not show again" check box: RestoreFromRegistry reads a saved answer.</summary>
    public class XtraMessageBoxLoadArgs : EventArgs
    {
        internal XtraMessageBoxLoadArgs(string key) { Key = key; }
        internal string Key { get; }
        internal DialogResult? Saved { get; private set; }
        public bool ShowMessage => Saved == null;
        public void RestoreFromRegistry()
        {
            using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(XtraMessageBox.RegistryPath);
            if (k?.GetValue(Key) is string s && Enum.TryParse(s, out DialogResult r)) Saved = r;
        }
    }

    public class XtraMessageBoxClosedArgs : EventArgs
    {
        internal XtraMessageBoxClosedArgs(string key, DialogResult result, bool doNotShowAgain) { Key = key; DialogResult = result; DoNotShowAgain = doNotShowAgain; }
        internal string Key { get; }
        public DialogResult DialogResult { get; }
        public bool DoNotShowAgain { get; }
        public void SaveToRegistry()
        {
            if (!DoNotShowAgain) return;
            using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(XtraMessageBox.RegistryPath);
            k?.SetValue(Key, DialogResult.ToString());
        }
    }

    public static class XtraMessageHelper
    {
        public static Icon MessageBoxIconToIcon(MessageBoxIcon icon) => icon switch
        {
            MessageBoxIcon.Error => SystemIcons.Error,
            MessageBoxIcon.Warning => SystemIcons.Warning,
            MessageBoxIcon.Question => SystemIcons.Question,
            MessageBoxIcon.Information => SystemIcons.Information,
            _ => null
        };
    }

    /// <summary>Shows a message box and returns the answer.</summary>
    public static class XtraMessageBox
    {
        internal const string RegistryPath = @"Software\SyncPlanLite\MessageBox";
        public static DefaultBoolean AllowHtmlText { get; set; }

        /// <summary>
        /// These overloads show the plain WinForms message box, not the skinned DevExpress one.
        /// </summary>
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);

        /// <summary>Shows a box with the given buttons (their text set by Showing) and the "do not show again" check box.</summary>
        public static DialogResult Show(XtraMessageBoxArgs args)
        {
            string key = ((args.Caption ?? "") + "\n" + (args.Text ?? "")).GetHashCode().ToString("X8", CultureInfo.InvariantCulture);
            var load = new XtraMessageBoxLoadArgs(key);
            args.RaiseLoad(load);
            if (load.Saved is DialogResult saved) return saved;

            using var form = new Form
            {
                Text = args.Caption ?? "", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(12)
            };
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            if (args.Icon != null) layout.Controls.Add(new PictureBox { Image = args.Icon.ToBitmap(), Size = new Size(36, 36), SizeMode = PictureBoxSizeMode.CenterImage }, 0, 0);
            // AllowHtmlText, on the args or on XtraMessageBox, is never read here, so tags in the
            // text show as typed; DevExpress with it on renders them as formatting.
            layout.Controls.Add(new Label { Text = args.Text ?? "", AutoSize = true, MaximumSize = new Size(520, 0), Margin = new Padding(6) }, 1, 0);
            CheckBox doNotShow = null;
            if (args.DoNotShowAgainCheckBoxVisible)
            {
                doNotShow = new CheckBox { Text = args.DoNotShowAgainCheckBoxText, AutoSize = true };
                layout.Controls.Add(doNotShow, 1, 1);
            }
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            var map = new Dictionary<DialogResult, SimpleButton>();
            var results = args.Buttons ?? new[] { DialogResult.OK };
            for (int i = results.Length - 1; i >= 0; i--)
            {
                var b = new SimpleButton { Text = results[i].ToString(), DialogResult = results[i], AutoSize = true };
                map[results[i]] = b;
                buttons.Controls.Add(b);
            }
            layout.Controls.Add(buttons, 1, 2);
            form.Controls.Add(layout);
            if (results.Length > 0)
            {
                int index = args.DefaultButtonIndex >= 0 && args.DefaultButtonIndex < results.Length ? args.DefaultButtonIndex : 0;
                var def = map[results[index]];
                form.AcceptButton = def;
                form.Shown += (s, e) => def.Focus();
            }
            if (map.TryGetValue(DialogResult.Cancel, out var cancel)) form.CancelButton = cancel;
            args.RaiseShowing(new XtraMessageShowingArgs(form, map));
            var result = args.Owner != null ? form.ShowDialog(args.Owner) : form.ShowDialog();
            args.RaiseClosed(new XtraMessageBoxClosedArgs(key, result, doNotShow?.Checked == true));
            return result;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat }
    public enum ButtonPredefines { Glyph, Ellipsis, Close, Right, Left, Up, Down, OK, Plus, Minus, Redo, Undo, Delete, Search, Clear, Separator, Combo, DropDown }
    public enum BestFitMode { None, BestFit }
    public enum PictureSizeMode { Clip, Stretch, Zoom }
    public enum TextEditStyles { Standard, DisableTextEditor }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption) : this(kind) { Caption = caption; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class EditorButtonCollection : System.Collections.ObjectModel.Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { base.InsertItem(index, item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class ComboBoxItemCollection : System.Collections.ObjectModel.Collection<object>
    {
        private int updates;
        public event EventHandler Changed;
        public void AddRange(object[] items) { BeginUpdate(); foreach (var i in items) Add(i); EndUpdate(); }
        public void AddRange(System.Collections.ICollection items) { BeginUpdate(); foreach (var i in items) Add(i); EndUpdate(); }
        public void BeginUpdate() => updates++;
        public void EndUpdate() { if (--updates <= 0) { updates = 0; OnChanged(); } }
        private void OnChanged() { if (updates == 0) Changed?.Invoke(this, EventArgs.Empty); }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
    }

    public class RadioGroupItemCollection : System.Collections.ObjectModel.Collection<RadioGroupItem>
    {
        public event EventHandler Changed;
        public void AddRange(RadioGroupItem[] items) { foreach (var i in items) Add(i); }
        public int IndexOfValue(object value) { for (int i = 0; i < Count; i++) if (Equals(this[i].Value, value)) return i; return -1; }
        protected override void InsertItem(int index, RadioGroupItem item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; Caption = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public LookUpColumnInfo(string fieldName, string caption, int width) : this(fieldName, caption) { Width = width; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : System.Collections.ObjectModel.Collection<LookUpColumnInfo>
    {
        public void AddRange(LookUpColumnInfo[] columns) { foreach (var c in columns) Add(c); }
        public LookUpColumnInfo this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool accept) { Value = value; AcceptValue = accept; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
    }

    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, Numeric, Regular, Simple, Custom }

    /// <summary>Mask settings kept as name/value pairs ("mask" is the edit mask, also used as the display format).</summary>
    public class MaskSettings
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal event EventHandler Changed;

        public void Set(string name, object value)
        {
            values[name] = value;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public object Get(string name) => values.TryGetValue(name, out var v) ? v : null;

        public string MaskExpression { get => Get("mask") as string; set => Set("mask", value); }

        /// <summary>Lets an action set typed mask settings, then keeps what it set.</summary>
        public void Configure<T>(Action<T> configure) where T : MaskSettings, new()
        {
            var typed = new T();
            foreach (var kv in values) typed.values[kv.Key] = kv.Value;
            configure(typed);
            foreach (var kv in typed.values) values[kv.Key] = kv.Value;
            if (typed is Numeric n) Set("autoHideDecimalSeparator", n.AutoHideDecimalSeparator);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public class Numeric : MaskSettings
        {
            public bool AutoHideDecimalSeparator { get; set; }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical }

    /// <summary>Shows error icons beside controls through a WinForms ErrorProvider.</summary>
    public class DXErrorProvider : Component, ISupportInitialize
    {
        private readonly ErrorProvider provider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) { container?.Add(this); }
        public ContainerControl ContainerControl { get => provider.ContainerControl; set => provider.ContainerControl = value; }
        public void SetError(Control control, string errorText) => SetError(control, errorText, ErrorType.Default);
        public void SetError(Control control, string errorText, ErrorType errorType)
        {
            // The error type is ignored here, so every error gets the same WinForms error icon;
            // DevExpress shows a different icon for Information, Warning and Critical.
            provider.SetError(control, errorText ?? "");
        }
        public void BeginInit() { }
        public void EndInit() { }
        protected override void Dispose(bool disposing) { if (disposing) provider.Dispose(); base.Dispose(disposing); }
    }
}
