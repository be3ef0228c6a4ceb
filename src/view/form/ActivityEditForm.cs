/*
 * Builds a modal editor for one Activity: for each configured column it reads a value from the
 * activity, or from an object reached through it, and adds a matching DevExpress editor to a
 * layout group. SetActivityInfo drives AddControl, which calls CreateEditControl and pairs columns
 * of the same group side by side. Every editor shares BaseEdit_EditValueChanged, which writes the
 * new value back into the same object, sets Dirty and IsRefresh, and keeps the fixed-start-time
 * and fixed flags in step. On closing, IsSave can turn a cancel into OK when there are unsaved
 * changes, and the caller reads Dirty, IsRefresh and PressCtrl afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Mask;
using DevExpress.Data.Mask.Internal;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using Padding = DevExpress.XtraLayout.Utils.Padding;

namespace SyncPlanLite.view.form;

/// <summary>
/// Holds the activity being edited and the column setup. The constructor must run
/// InitializeComponent before it builds any editor, because the editors are added to layoutControl
/// and layoutControlGroup1.
/// </summary>
public class ActivityEditForm : EscForm
{
    /// <summary>
    /// Label that replaces the localized Quantity caption when the activity's OperationStatus is 9.
    /// </summary>
    public static string QuantityName { get; set; } = "실적";
    /// <summary>
    /// DisplayMember of the resource lookup. The lookup is bound to dictionary entries, so "Value"
    /// shows the mapped text and "Key" would show the code.
    /// </summary>
    public static string ResourceCodeDisplay { get; set; } = "Value";
    public static string DateTimeFormat { get; set; } = "yyyy-MM-dd HH:mm";
    /// <summary>
    /// Height of a one-line editor. Editors taller than this get an explicit item height in
    /// AddControl.
    /// </summary>
    protected static readonly int TextEditDefaultHeight = 24;

    protected bool _isEditable;
    protected bool _showOnlyStartTime;
    protected readonly DetailedColumn[] _columns;
    protected readonly RecalculationColumn[] _editColumns;
    protected readonly RecalculationColumn[] _readOnlyActivityEditColumnInfos;
    protected Dictionary<string, string> _resourceCodes;
    protected HashSet<string> _productVersions;
    protected bool _autoFixedOnEdit;

    private System.ComponentModel.IContainer components;
    protected ButtonPanel btnPanel;
    protected System.Windows.Forms.ToolTip toolTip;
    protected LayoutControlGroup Root;
    protected LayoutControl layoutControl;
    protected LayoutControlGroup layoutControlGroup1;

    public Activity Activity { get; set; }
    public bool Dirty { get; set; }
    public bool PressCtrl { get; set; }
    public bool IsRefresh { get; set; }
    public bool AutoFixedOnFixStartTime { get; set; }

    public ActivityEditForm(
        ControlTextExtender textExtender,
        EditFormConfiguration editFormConfiguration,
        RecalculationColumn[] editColumns,
        Activity activity,
        Dictionary<string, string> bors,
        HashSet<string> productVersions,
        bool editable,
        bool autoFixedOnEdit,
        bool showOnlyStartTime)
    {
        InitializeComponent();

        Activity = activity;
        _resourceCodes = bors;
        _productVersions = productVersions;
        _columns = editFormConfiguration.Columns;
        _readOnlyActivityEditColumnInfos = editFormConfiguration.ReadOnlyActivityEditColumns;
        _editColumns = editColumns;
        _isEditable = editable;
        _autoFixedOnEdit = autoFixedOnEdit;
        _showOnlyStartTime = showOnlyStartTime;
        _textExtender = textExtender;

        // Updates are batched so the group lays out once after all items are added rather than
        // once per item.
        layoutControl.BeginUpdate();
        layoutControlGroup1.BeginUpdate();
        SetActivityInfo();
        layoutControlGroup1.EndUpdate();
        layoutControl.EndUpdate();

        Dirty = false;
        _isEditable = true;

        // Button에 설정 해야 실행 됨
        AcceptButton = btnPanel.OkButton;
        CancelButton = btnPanel.CancelButton;

        textExtender.UpdateControl(this, "ActivityEditMenu");
        textExtender.UpdateControl(btnPanel, "Ok", "Cancel", "Option", "Save");

        layoutControlGroup1.Text = activity.ItemCode;

        // The content height is Root's height with the last item's current height replaced by its
        // MaxSize height. For a memo item that AddControl pinned, MaxSize equals the height it
        // set.
        var lastItem = layoutControl.Items.LastOrDefault();
        var height = Root.Height - (lastItem?.Height ?? 0);
        height += (lastItem != null) ? lastItem.MaxSize.Height : 0;

        // delta is the non-client border height, so the form height is derived from the client
        // content plus the button panel.
        var delta = Height - ClientRectangle.Height;
        Height = FormSize.GetHeight(delta, layoutControl.Margin.Vertical,
            Root.Spacing.Height, height, btnPanel.Height);
    }

    private void SetActivityInfo()
    {
        // i indexes the full _columns array even when only StartTime is shown, so AddControl's
        // separator check still compares against the next configured column.
        for (int i = 0; i < _columns.Length; i++)
        {
            var info = _columns[i];
            if (_showOnlyStartTime)
            {
                if (info.Code != "StartTime")
                {
                    continue;
                }
            }

            // Falls back to the column's own name when there is no text extender or it returns
            // null.
            var name = _textExtender?.GetString(info.GetName()) ?? info.GetName();
            if (info.Code == "Quantity" && Activity.OperationStatus == 9)
            {
                name = QuantityName;
            }

            AddControl(i, info, name);
        }
    }

    private void AddControl(int i, DetailedColumn info, string text)
    {
        // When a column has a ClassName, the value lives on an object reached from Activity: first
        // a property of that type, then a method result, and otherwise Activity itself.
        // BaseEdit_EditValueChanged resolves the target the same way, so reads and writes hit the
        // same object.
        var obj = Activity as object;
        var className = nameof(Activity);
        if (!string.IsNullOrEmpty(info.ClassName))
        {
            var propType = Type.GetType(info.ClassName);
            className = Type.GetType(info.ClassName)?.Name;
            var propValue = FieldUtil.GetPropValue(Activity, propType);
            var methodValue = MethodUtil.InvokeMethod(Activity, propType);
            var value = propValue ?? methodValue ?? Activity;
            obj = value;
        }

        // A null property becomes "", so the editor never starts with a null value.
        var displayValue = FieldUtil.GetPropValue(obj, info.Code) ?? "";
        var layoutControlItem = new LayoutControlItem(layoutControlGroup1, true)
        {
            Text = text,
            Name = $"{className}{info.Code}LayoutControlItem",
            Control = CreateEditControl(info, displayValue),
        };

        // Taller editors such as two-line memos get an item height of control plus vertical
        // spacing, and MaxSize pins it so the layout does not stretch them.
        if (layoutControlItem.Control.Height > TextEditDefaultHeight)
        {
            layoutControlItem.Height = layoutControlItem.Control.Height + layoutControlItem.Spacing.Top +
                                       layoutControlItem.Spacing.Bottom;
            layoutControlItem.MaxSize = new System.Drawing.Size(0, layoutControlItem.Height);
        }

        // Columns are paired within their GroupCode. For a group A, B, C, B has index 1 and moves
        // to the right of A, which sits at Count - 2 because the new item is last, while C starts
        // a new row.
        if (!_showOnlyStartTime &&
            _columns.Where(c => c.GroupCode == info.GroupCode).ToList().IndexOf(info) % 2 > 0)
        {
            layoutControlItem.Move(layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 2],
                InsertType.Right);
            layoutControlItem.Spacing = new Padding(10, 0, 0, 0);
        }

        // A separator closes a group when the next column belongs to another group, unless the
        // last item already is one.
        if (i + 1 < _columns.Length && info.GroupCode != _columns[i + 1].GroupCode &&
            layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 1].GetType() != typeof(SimpleSeparator))
        {
            layoutControlGroup1.AddItem(new SimpleSeparator { Spacing = new Padding(0, 0, 5, 5) });
        }
    }

    private BaseEdit CreateEditControl(DetailedColumn info, object value)
    {
        BaseEdit baseEdit;
        switch (info.Type)
        {
            case "Int32":
            case "Double":
            case "Decimal":
                var spinEdit = new SpinEdit();
                // Numeric fields default to thousands grouping with no decimals, and the mask also
                // serves as the display format.
                var format = "#,##0";
                if (!string.IsNullOrEmpty(info.Format))
                {
                    format = info.Format;
                }

                spinEdit.Properties.UseMaskAsDisplayFormat = true;
                spinEdit.Properties.DisplayFormat.FormatString = format;
                spinEdit.Properties.DisplayFormat.FormatType = FormatType.Numeric;
                spinEdit.Properties.EditFormat.FormatString = format;
                spinEdit.Properties.EditFormat.FormatType = FormatType.Numeric;
                spinEdit.Properties.MaskSettings.Configure<MaskSettings<MaskType>.Numeric>
                    (settings => { settings.AutoHideDecimalSeparator = true; });
                baseEdit = spinEdit;
                break;
            case "Boolean":
                baseEdit = new CheckEdit { Text = "" };
                break;
            case "DateTime":
                var de = new DateEdit();
                de.Properties.CalendarDateEditing = true;
                var dateFormat = "yyyy-MM-dd HH:mm";
                if (!string.IsNullOrEmpty(info.Format))
                {
                    dateFormat = info.Format;
                }
                
                // Start and end times cannot be cleared, while other date fields may be left
                // empty.
                if (info.Code == "StartTime" || info.Code == "EndTime")
                {
                    de.Properties.AllowNullInput = DefaultBoolean.False;
                }
                
                de.Properties.MaskSettings.Set("mask", dateFormat);
                de.Properties.UseMaskAsDisplayFormat = true;
                baseEdit = de;
                break;
            case "List":
                var memoEdit = new MemoEdit();
                // Co-products are shown one per line as "name (id)". The memo is one row tall for
                // a single entry and two rows otherwise, and other lists always get two rows.
                if (info.Code == nameof(Activity.BomCoproducts))
                {
                    var data = (List<BomCoproduct>)value;
                    value = string.Join("\r\n",
                        data.Select(coItem => $"{coItem.ItemName} ({coItem.ItemId})"));
                    if (data.Count > 1)
                    {
                        memoEdit.Height = TextEditDefaultHeight * 2;
                    }
                    else
                    {
                        memoEdit.Height = TextEditDefaultHeight;
                    }
                }
                else
                {
                    memoEdit.Height = TextEditDefaultHeight * 2;
                }

                memoEdit.MaximumSize = new System.Drawing.Size(0, memoEdit.Height);
                baseEdit = memoEdit;
                break;
            default:
                if (info.Code == nameof(Activity.ResourceCode))
                {
                    var lookUpEdit = new LookUpEdit();
                    var resourceCode = Activity.ResourceCode;
                    // The activity's current resource code is added to the shared dictionary when
                    // it is missing, so the lookup can show it. This changes the dictionary the
                    // caller passed in.
                    if (!_resourceCodes.ContainsKey(resourceCode))
                    {
                        _resourceCodes.Add(resourceCode, resourceCode);
                    }

                    // A BindingSource over the dictionary exposes its KeyValuePair entries, so the
                    // code (Key) is stored and ResourceCodeDisplay picks the shown text.
                    lookUpEdit.Properties.DataSource = new BindingSource(_resourceCodes, null);
                    lookUpEdit.Properties.DisplayMember = ResourceCodeDisplay;
                    lookUpEdit.Properties.ValueMember = "Key";
                    lookUpEdit.EditValue = resourceCode;
                    baseEdit = lookUpEdit;
                }
                else if (info.Code == EntityConstants.ProductVer)
                {
                    var lookUpEdit = new LookUpEdit();
                    lookUpEdit.Properties.DataSource = _productVersions.ToList();
                    lookUpEdit.EditValue = Activity.GetProductVer();
                    baseEdit = lookUpEdit;
                }
                else
                {
                    baseEdit = new TextEdit();
                }
                break;
        }

        // Name and Tag carry the column code. GetBaseEdit finds editors by this name, and the
        // change handler uses it as the property name.
        baseEdit.Name = info.Code;
        baseEdit.Tag = info.Code;
        // The initial value is assigned before the handler is attached, so loading the form does
        // not raise a change or set Dirty.
        baseEdit.EditValue = value;
        baseEdit.EditValueChanged += BaseEdit_EditValueChanged;
        layoutControl.Controls.Add(baseEdit);

        // The local holds whether the column is editable, so the editor is read-only when
        // IsEditable returns false.
        var readOnly = IsEditable(info.Code);
        baseEdit.ReadOnly = !readOnly;

        return baseEdit;
    }

    private bool IsEditable(string columnCode)
    {
        // A normal activity allows columns listed in _editColumns while _isEditable is set. A
        // read-only activity allows only columns in the read-only edit list, whatever _isEditable
        // is.
        return !Activity.ReadOnly
            ? RecalculationColumn.Exist(_editColumns, columnCode) && !Activity.ReadOnly && _isEditable
            : RecalculationColumn.Exist(_readOnlyActivityEditColumnInfos, columnCode);
    }

    public virtual void IsSave()
    {
        // Only a cancel with pending changes asks the user. OK upgrades the result to OK so the
        // caller applies the edits, and closing the message box otherwise keeps the result.
        if (DialogResult == DialogResult.Cancel && Dirty)
        {
            var result = XtraMessageBox.Show($"저장되지 않은 변경 사항이 있습니다. 저장하시겠습니까?", "경고",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            switch (result)
            {
                case DialogResult.OK:
                    DialogResult = DialogResult.OK;
                    break;
                case DialogResult.Cancel:
                    DialogResult = DialogResult.Cancel;
                    break;
                default:
                    return;
            }
        }
    }

    public void AddPressCtrlControl()
    {
        // The check box gets a fixed name because GetPressCtrlControl finds it by that name.
        var checkEdit = new CheckEdit() { Name = "PressCtrlKeyCheckBox", Text = "", ToolTip = _textExtender?.GetString("PressCtrlKeyCheckBoxToolTip") };
        var layoutControlItem = new LayoutControlItem(layoutControlGroup1, true) { Control = checkEdit };
        layoutControlItem.Text = _textExtender?.GetString("PressCtrlKeyCheckBox");
        layoutControlItem.Name = "PressCtrlKeyCheckBoxItem";
        layoutControlItem.TextVisible = true;
    }

    private CheckEdit GetPressCtrlControl()
    {
        // The search is recursive, and null is returned when AddPressCtrlControl was never called,
        // so the setter and getter below do nothing or return false.
        var controls = layoutControl.Controls.Find("PressCtrlKeyCheckBox", true);
        if (controls == null || !controls.Any())
        {
            return null;
        }

        return (CheckEdit)controls.First();
    }

    public void SetPressCtrlKey(bool press)
    {
        var pressCtrlControl = GetPressCtrlControl();
        if (pressCtrlControl == null)
        {
            return;
        }

        pressCtrlControl.EditValue = press;
    }

    public bool GetPressCtrlKey()
    {
        var pressCtrlControl = GetPressCtrlControl();
        if (pressCtrlControl == null)
        {
            return false;
        }

        return (bool)pressCtrlControl.EditValue;
    }

    private void SetEditValue(string editName, object value)
    {
        var baseEdit = GetBaseEdit(editName);

        if (baseEdit == null)
        {
            return;
        }

        baseEdit.EditValue = value;
    }

    private BaseEdit GetBaseEdit(string editName)
    {
        // Searches the form's whole control tree by name, which is the column code set in
        // CreateEditControl. A column that was not shown yields null.
        var controls = Controls.Find(editName, true);
        var control = controls?.FirstOrDefault();
        return control as BaseEdit;
    }

    private void CancelBtn_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void OkBtn_Click(object sender, EventArgs e)
    {
        // The check box state is copied into PressCtrl here because the controls are disposed once
        // the form closes.
        DialogResult = DialogResult.OK;
        PressCtrl = GetPressCtrlKey();
    }

    private void BaseEdit_EditValueChanged(object sender, EventArgs e)
    {
        if (sender == null)
        {
            return;
        }

        var edit = (BaseEdit)sender;
        var value = edit.EditValue;
        var editName = edit.Name;

        // Resolves the target object the same way AddControl did. RecalculationColumn is tried
        // first, then DetailedColumn.
        var obj = Activity as object;
        var className = RecalculationColumn.Find(_editColumns, editName)?.ClassName ??
                        DetailedColumn.Find(_columns, editName)?.ClassName;
        if (!string.IsNullOrEmpty(className))
        {
            var propType = Type.GetType(className);
            var fieldValue = FieldUtil.GetPropValue(Activity, propType);
            var methodValue = MethodUtil.InvokeMethod(Activity, propType);
            var propValue = fieldValue ?? methodValue ?? Activity;
            obj = propValue;
        }

        var oldValue = FieldUtil.GetPropValue(obj, editName);
        // This equality test ends the cascades below. When SetEditValue writes a value the
        // property already holds, the handler returns here.
        if ((oldValue == null && value == null) || Equals(oldValue, value))
        {
            return;
        }

        Dirty = true;
        // A cleared editor writes "" rather than null into the property.
        FieldUtil.SetPropValue(obj, editName, value ?? "");

        switch (editName)
        {
            case EntityConstants.MoQuantity:
            case EntityConstants.MoMakeQuantity:
            case nameof(Activity.MoDescription):
                Activity.SetMoUpdated(true);
                break;
            // Checking or unchecking ApplyFixStartTime shows the stored FixStartTime, or now when
            // there is none. If that changes the date editor, the FixStartTime case then runs and
            // writes the date into the activity.
            case nameof(Activity.ApplyFixStartTime):
                SetEditValue("FixStartTime", Activity.FixStartTime ?? DateTime.Now);
                ApplyAutoFixedOnFixStartTime();
                break;
            // Picking a fix start time also turns on ApplyFixStartTime and shows it checked.
            case nameof(Activity.FixStartTime):
                Activity.ApplyFixStartTime = true;
                SetEditValue(nameof(Activity.ApplyFixStartTime), Activity.ApplyFixStartTime);
                ApplyAutoFixedOnFixStartTime();
                break;
        }

        // With auto-fix on, editing any field except IsFixed marks the activity fixed and updates
        // the IsFixed editor if it is shown.
        if (_autoFixedOnEdit && editName != nameof(Activity.IsFixed))
        {
            Activity.SetFixed(true);
            SetEditValue(nameof(Activity.IsFixed), Activity.IsFixed);
        }

        // Only columns flagged Recalculate in _editColumns request a refresh. Columns found only
        // in _columns never do.
        if ((RecalculationColumn.Find(_editColumns, editName)?.Recalculate ?? false))
        {
            IsRefresh = true;
        }

        Activity.Updated = true;
        // When the value lives on a nested object, that object is flagged Updated as well as the
        // activity.
        if (!string.IsNullOrEmpty(className))
        {
            FieldUtil.SetPropValue(obj, nameof(Activity.Updated), true);
        }
    }

    private void ApplyAutoFixedOnFixStartTime()
    {
        // The IsFixed editor is refreshed only when the sync reports that it changed the flag.
        if (Activity.SyncFixedWithFixStartTime(AutoFixedOnFixStartTime))
        {
            SetEditValue(nameof(Activity.IsFixed), Activity.IsFixed);
        }
    }

    private void ActivityEditForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        IsSave();
    }

    private void EditGrid_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
    {
        // Reacts only when a cell becomes selected, and clears the selection if the cell is
        // read-only.
        if (e.Cell == null || e.StateChanged != DataGridViewElementStates.Selected)
        {
            return;
        }

        if (!e.Cell.Selected)
        {
            return;
        }

        if (e.Cell.ReadOnly)
        {
            e.Cell.Selected = false;
        }
    }

    private void ActivityEditForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Disposes the form itself once it has closed.
        Dispose(true);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Sets up a layout control that fills the area above a bottom-docked 44-pixel button panel. It
    /// wires OK and Cancel to their handlers and the closing events to IsSave and disposal.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityEditForm));
        toolTip = new System.Windows.Forms.ToolTip(components);
        layoutControl = new LayoutControl();
        Root = new LayoutControlGroup();
        layoutControlGroup1 = new LayoutControlGroup();
        btnPanel = new ButtonPanel();
        ((System.ComponentModel.ISupportInitialize)layoutControl).BeginInit();
        ((System.ComponentModel.ISupportInitialize)Root).BeginInit();
        ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
        SuspendLayout();

        layoutControl.Dock = DockStyle.Fill;
        layoutControl.Location = new System.Drawing.Point(0, 0);
        layoutControl.Name = "layoutControl";
        layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize =
            new System.Drawing.Rectangle(358, 259, 1023, 966);
        layoutControl.Root = Root;
        layoutControl.Size = new System.Drawing.Size(602, 902);
        layoutControl.TabIndex = 8;
        layoutControl.Text = "layoutControl";

        Root.GroupBordersVisible = false;
        Root.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup1 });
        Root.Name = "Root";
        Root.Size = new System.Drawing.Size(602, 902);
        Root.Spacing = new Padding(10, 10, 11, 11);
        Root.Text = "선택한 Item명";
        Root.TextLocation = Locations.Default;
        Root.TextVisible = false;

        layoutControlGroup1.AppearanceGroup.Font = new System.Drawing.Font("맑은 고딕", 12F, System.Drawing.FontStyle.Bold);
        layoutControlGroup1.AppearanceGroup.FontStyleDelta = System.Drawing.FontStyle.Bold;
        layoutControlGroup1.AppearanceGroup.Options.UseFont = true;
        layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
        layoutControlGroup1.Name = "layoutControlGroup1";
        layoutControlGroup1.Size = new System.Drawing.Size(602, 902);
        layoutControlGroup1.Spacing = new Padding(10, 10, 10, 0);
        layoutControlGroup1.Text = "작업 편집";

        btnPanel.Dock = DockStyle.Bottom;
        btnPanel.Location = new System.Drawing.Point(0, 902);
        btnPanel.Name = "btnPanel";
        btnPanel.Size = new System.Drawing.Size(602, 44);
        btnPanel.TabIndex = 6;
        btnPanel.OkClick += OkBtn_Click;
        btnPanel.CancelClick += CancelBtn_Click;

        Appearance.Options.UseFont = true;
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(602, 946);
        Controls.Add(layoutControl);
        Controls.Add(btnPanel);
        Name = "ActivityEditForm";
        Text = "작업 편집";
        FormClosing += ActivityEditForm_FormClosing;
        FormClosed += ActivityEditForm_FormClosed;

        ((System.ComponentModel.ISupportInitialize)layoutControl).EndInit();
        ((System.ComponentModel.ISupportInitialize)Root).EndInit();
        ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
        ResumeLayout(false);
    }

    /// <summary>
    /// Named cell positions for Id and Value.
    /// </summary>
    protected static class CellIdx
    {
        public const int Id = 0;
        public const int Value = 2;
    }
}
