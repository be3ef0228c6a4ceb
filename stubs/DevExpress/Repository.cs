// Stand-in for DevExpress WinForms: DevExpress.XtraEditors.Repository, the settings objects of the
// editors (RepositoryItem and its kinds for text, memo, button, spin, date, combo box, check,
// radio group, look-up, picture, progress bar and toggle switch). One item is shared by an editor,
// a bar edit item or a grid column; it formats values for display (DisplayFormat, EditFormat, the
// "mask" of MaskSettings, NullText), reads look-up data sources and makes its editor
// (CreateEditor). Written from the callers in this repository.
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Every setter that changes what an editor shows calls OnChanged, which raises the internal
    /// Changed event; the text and mask settings objects forward their own changes the same way.
    /// GetDisplayText first computes text in GetDisplayTextCore, where each kind of item overrides
    /// the rule: null text for null or DBNull, then the format from DisplayFormatString, then the
    /// value's text in the current culture. The CustomDisplayText handler then gets the last word.
    /// GetEditText uses EditFormat when it has a format type and string, and otherwise falls back
    /// to GetDisplayText. CreateEditor builds the editor through the CreateEditorCore override and
    /// then binds it to this item with UseProperties.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool readOnly;
        private BorderStyles borderStyle;

        public RepositoryItem()
        {
            DisplayFormat = new FormatInfo();
            EditFormat = new FormatInfo();
        }

        /// <summary>Raised when a setting that an editor shows has changed.</summary>
        internal event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public string Name { get; set; }
        public object Tag { get; set; }
        public bool ReadOnly { get => readOnly; set { readOnly = value; OnChanged(); } }
        public BorderStyles BorderStyle { get => borderStyle; set { borderStyle = value; OnChanged(); } }
        public bool AutoHeight { get; set; } = true;
        public FormatInfo DisplayFormat { get; }
        public FormatInfo EditFormat { get; }
        public string NullText { get; set; } = "";
        public DefaultBoolean AllowNullInput { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event KeyEventHandler KeyDown;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        internal void RaiseEditValueChanged(object editor) => EditValueChanged?.Invoke(editor, EventArgs.Empty);
        internal void RaiseEditValueChanging(object editor, ChangingEventArgs e) => EditValueChanging?.Invoke(editor, e);
        internal void RaiseKeyDown(object editor, KeyEventArgs e) => KeyDown?.Invoke(editor, e);

        /// <summary>The format used to show a value: the "mask" of a text editor, else DisplayFormat.</summary>
        internal virtual string DisplayFormatString => DisplayFormat.FormatType != FormatType.None ? DisplayFormat.FormatString : null;

        /// <summary>The text shown for a value, as CustomDisplayText leaves it.</summary>
        public string GetDisplayText(object value)
        {
            string text = GetDisplayTextCore(value);
            if (CustomDisplayText == null) return text;
            var e = new CustomDisplayTextEventArgs(value, text);
            CustomDisplayText(this, e);
            return e.DisplayText;
        }

        protected virtual string GetDisplayTextCore(object value)
        {
            if (value == null || value is DBNull) return NullText ?? "";
            string format = DisplayFormatString;
            if (!string.IsNullOrEmpty(format))
                return new FormatInfo { FormatType = FormatType.Custom, FormatString = format }.GetDisplayText(value);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public virtual string GetEditText(object value)
        {
            if (value == null || value is DBNull) return "";
            if (EditFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(EditFormat.FormatString))
                return EditFormat.GetDisplayText(value);
            return GetDisplayText(value);
        }

        /// <summary>Makes an editor of this kind that uses this item.</summary>
        public BaseEdit CreateEditor()
        {
            var editor = CreateEditorCore();
            editor.UseProperties(this);
            return editor;
        }

        protected virtual BaseEdit CreateEditorCore() => new TextEdit();

        public virtual void BeginInit() { }
        public virtual void EndInit() => OnChanged();
    }

    public class AdvancedModeOptions
    {
        private string label;
        internal event EventHandler Changed;
        public string Label { get => label; set { label = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private char passwordChar;

        public RepositoryItemTextEdit()
        {
            MaskSettings.Changed += (s, e) => OnChanged();
            AdvancedModeOptions.Changed += (s, e) => OnChanged();
        }

        public MaskSettings MaskSettings { get; } = new MaskSettings();
        public bool UseMaskAsDisplayFormat { get; set; }
        public char PasswordChar { get => passwordChar; set { passwordChar = value; OnChanged(); } }
        public bool UseSystemPasswordChar { get; set; }
        public int MaxLength { get; set; }
        public AdvancedModeOptions AdvancedModeOptions { get; } = new AdvancedModeOptions();
        public ImageOptions ContextImageOptions { get; } = new ImageOptions();

        internal bool IsNumericMask
        {
            get
            {
                var mask = MaskSettings.MaskExpression;
                return MaskSettings.Get("MaskManagerType") as Type == typeof(DevExpress.Data.Mask.NumericMaskManager)
                    || (!string.IsNullOrEmpty(mask) && (mask.StartsWith("n", StringComparison.OrdinalIgnoreCase) || mask.StartsWith("f", StringComparison.OrdinalIgnoreCase) || mask.StartsWith("#")));
            }
        }

        internal override string DisplayFormatString
        {
            get
            {
                var mask = MaskSettings.MaskExpression;
                if (!string.IsNullOrEmpty(mask) && (UseMaskAsDisplayFormat || DisplayFormat.FormatType == FormatType.None)) return mask;
                return base.DisplayFormatString;
            }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        protected override BaseEdit CreateEditorCore() => new MemoEdit();
    }

    /// <summary>
    /// This class does not override CreateEditorCore, so CreateEditor gives a plain TextEdit here,
    /// unlike DevExpress, where it gives a ButtonEdit.
    /// </summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis)); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private decimal minValue, maxValue;
        private bool isFloatValue = true;
        public decimal MinValue { get => minValue; set { minValue = value; OnChanged(); } }
        public decimal MaxValue { get => maxValue; set { maxValue = value; OnChanged(); } }
        public bool IsFloatValue { get => isFloatValue; set { isFloatValue = value; OnChanged(); } }
        public decimal Increment { get; set; } = 1m;

        /// <summary>Decimal places shown: those of the edit or display format (e.g. "N2", "#,##0.00"), else 2.</summary>
        internal int DecimalPlaces
        {
            get
            {
                foreach (var f in new[] { EditFormat.FormatString, DisplayFormat.FormatString, MaskSettings.MaskExpression })
                {
                    if (string.IsNullOrEmpty(f)) continue;
                    var m = System.Text.RegularExpressions.Regex.Match(f, @"^[NnFf](\d+)$");
                    if (m.Success) return int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                    int dot = f.IndexOf('.');
                    if (dot >= 0) return f.Length - dot - 1;
                    return 0;
                }
                return 2;
            }
        }

        protected override BaseEdit CreateEditorCore() => new SpinEdit();
    }

    /// <summary>
    /// CreateEditorCore is not overridden, so CreateEditor gives a TextEdit in this stub, unlike
    /// DevExpress, where it gives a TimeEdit.
    /// </summary>
    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemDateEdit() { Buttons[0].Kind = ButtonPredefines.Combo; }
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DefaultBoolean CalendarTimeEditing { get; set; }
        public bool CalendarDateEditing { get; set; }
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }

        /// <summary>The date format shown: the mask, else DisplayFormat, else the short date and time.</summary>
        internal string DateFormat
        {
            get
            {
                var f = MaskSettings.MaskExpression;
                if (string.IsNullOrEmpty(f)) f = DisplayFormat.FormatString;
                if (string.IsNullOrEmpty(f)) return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                if (f.Length == 1) return CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(f[0]).FirstOrDefault() ?? f;
                return f.Replace("{0:", "").Replace("}", "");
            }
        }

        internal override string DisplayFormatString => DateFormat;
        protected override BaseEdit CreateEditorCore() => new DateEdit();
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemComboBox()
        {
            Buttons[0].Kind = ButtonPredefines.Combo;
            Items.Changed += (s, e) => OnChanged();
        }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
        protected override BaseEdit CreateEditorCore() => new ComboBoxEdit();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";
        public string Caption { get => caption; set { caption = value ?? ""; OnChanged(); } }
        public bool AutoWidth { get; set; }
        public event EventHandler CheckedChanged;
        internal void RaiseCheckedChanged(object editor) => CheckedChanged?.Invoke(editor, EventArgs.Empty);
        protected override string GetDisplayTextCore(object value) => value is bool b ? (b ? "True" : "False") : base.GetDisplayTextCore(value);
        protected override BaseEdit CreateEditorCore() => new CheckEdit();
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RepositoryItemRadioGroup() { Items.Changed += (s, e) => OnChanged(); }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        protected override string GetDisplayTextCore(object value)
        {
            int i = Items.IndexOfValue(value);
            return i >= 0 ? Items[i].Description : base.GetDisplayTextCore(value);
        }
        protected override BaseEdit CreateEditorCore() => new RadioGroup();
    }

    /// <summary>A look-up over a data source: rows of an IList, a DataTable or an IListSource.</summary>
    public class RepositoryItemLookUpEditBase : RepositoryItemButtonEdit
    {
        private object dataSource;
        private string displayMember = "", valueMember = "";

        public RepositoryItemLookUpEditBase() { Buttons[0].Kind = ButtonPredefines.Combo; }

        public object DataSource { get => dataSource; set { dataSource = value; OnChanged(); } }
        public string DisplayMember { get => displayMember; set { displayMember = value ?? ""; OnChanged(); } }
        public string ValueMember { get => valueMember; set { valueMember = value ?? ""; OnChanged(); } }
        public Size PopupFormMinSize { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public int DropDownRows { get; set; } = 7;
        public bool AutoWidth { get; set; }
        public event CloseUpEventHandler CloseUp;
        public event EventHandler Popup;
        public event CancelEventHandler QueryCloseUp;
        internal void RaiseCloseUp(object editor, CloseUpEventArgs e) => CloseUp?.Invoke(editor, e);
        internal void RaisePopup(object editor) => Popup?.Invoke(editor, EventArgs.Empty);
        internal void RaiseQueryCloseUp(object editor, CancelEventArgs e) => QueryCloseUp?.Invoke(editor, e);

        internal IEnumerable<object> Rows()
        {
            object source = dataSource is IListSource ls ? ls.GetList() : dataSource;
            if (source is IEnumerable e)
                foreach (var r in e) yield return r;
        }

        internal static object GetField(object row, string name)
        {
            if (row == null || string.IsNullOrEmpty(name)) return row;
            if (row is DataRowView drv) return drv.Row.Table.Columns.Contains(name) ? drv[name] : null;
            if (row is DataRow dr) return dr.Table.Columns.Contains(name) ? dr[name] : null;
            if (row is IDictionary d) return d.Contains(name) ? d[name] : null;
            var prop = TypeDescriptor.GetProperties(row).Find(name, true);
            return prop?.GetValue(row);
        }

        internal object GetValue(object row) => GetField(row, valueMember);
        internal string GetDisplay(object row) => Convert.ToString(GetField(row, displayMember), CultureInfo.CurrentCulture) ?? "";

        public object GetDataSourceRowByKeyValue(object keyValue)
        {
            if (keyValue == null) return null;
            return Rows().FirstOrDefault(r => Equals(GetValue(r), keyValue)
                || string.Equals(Convert.ToString(GetValue(r), CultureInfo.InvariantCulture), Convert.ToString(keyValue, CultureInfo.InvariantCulture)));
        }

        protected override string GetDisplayTextCore(object value)
        {
            var row = GetDataSourceRowByKeyValue(value);
            return row == null ? (value == null || value is DBNull ? NullText ?? "" : base.GetDisplayTextCore(value)) : GetDisplay(row);
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public bool ShowFooter { get; set; }
        protected override BaseEdit CreateEditorCore() => new LookUpEdit();
    }

    public class RepositoryItemGridLookUpEditBase : RepositoryItemLookUpEditBase
    {
        public DevExpress.XtraGrid.Views.Grid.GridView View { get; set; } = new DevExpress.XtraGrid.Views.Grid.GridView();

        /// <summary>Makes the view's columns from the fields of the data source's rows.</summary>
        public void PopulateViewColumns()
        {
            var props = ListBindingHelper.GetListItemProperties(DataSource is IListSource ls ? ls.GetList() : DataSource);
            foreach (PropertyDescriptor p in props)
                if (View.Columns.ColumnByFieldName(p.Name) == null) View.Columns.AddVisible(p.Name, p.DisplayName);
        }
        public bool ShowFooter { get; set; }
        protected override BaseEdit CreateEditorCore() => new GridLookUpEdit();
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemGridLookUpEditBase { }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEdit
    {
        protected override BaseEdit CreateEditorCore() => new SearchLookUpEdit();
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode sizeMode;
        public PictureSizeMode SizeMode { get => sizeMode; set { sizeMode = value; OnChanged(); } }
        protected override BaseEdit CreateEditorCore() => new PictureEdit();
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int minimum, maximum = 100, step = 10;
        public int Minimum { get => minimum; set { minimum = value; OnChanged(); } }
        public int Maximum { get => maximum; set { maximum = value; OnChanged(); } }
        public int Step { get => step; set { step = value; OnChanged(); } }
        public bool PercentView { get; set; } = true;
        public bool ShowTitle { get; set; }
        protected override BaseEdit CreateEditorCore() => new ProgressBarControl();
    }

}
