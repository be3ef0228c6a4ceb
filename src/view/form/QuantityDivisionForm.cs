/*
 * Builds a dialog that divides one total quantity among numbered integer spin edit rows and
 * returns the amount for each row in Quantities when confirmed. The total is the sum of the given
 * activities' quantities. A single activity gives a two-row split, while several give one row per
 * activity plus an apply-same-quantity button. Every row except the highest-numbered one is
 * editable. After each edit or key release, SetSpinEditValue rewrites that last row so all rows
 * add up to the total. The constructor must fill _spinEdits last, because the change handler does
 * nothing while that list is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using NLog;

namespace SyncPlanLite.view.form;

public class QuantityDivisionForm : EscForm
{
    /// <summary>
    /// Sum of the activities' quantities, fixed at construction; every balance is computed against
    /// it, and it is shown read-only in the total row.
    /// </summary>
    protected readonly decimal _totalQuantity;
    private IContainer components;
    protected control.ButtonPanel buttonPanel;
    protected LayoutControl layoutControl;
    protected LayoutControlGroup Root;
    protected SpinEdit totalQuantitySpinEdit;
    protected LayoutControlItem totalQuantityLayoutControlItem;
    protected SimpleSeparator simpleSeparator1;
    protected SpinEdit spinEdit001;
    protected LayoutControlItem layoutControlItemSpinEdit001;
    protected List<entity.Activity> _activities = new();
    /// <summary>
    /// Ordered by descending name, so element 0 is the highest-numbered, read-only row that absorbs
    /// the balance and the last element is spinEdit001.
    /// </summary>
    protected List<SpinEdit> _spinEdits = new();
    // Set while the same quantity is written to every row, so those writes are not balanced one by one.
    private bool _applyingSameQuantity;
    /// <summary>
    /// Filled on OK with one value per row, in ascending row order.
    /// </summary>
    public List<decimal> Quantities { get; set; } = new ();

    public QuantityDivisionForm(util.ControlTextExtender textExtender, string itemCode, List<entity.Activity> activities, decimal refQuantity = 1)
    {
        InitializeComponent();
        _textExtender = textExtender;
        _totalQuantity = activities.Sum(a => a.Quantity);
        _activities = activities;
        Root.Text = _textExtender.GetString("Activity") + " " + itemCode;
        totalQuantityLayoutControlItem.Text = _textExtender.GetString("Quantity");
        totalQuantitySpinEdit.Value = _totalQuantity;
        // Layout updates are batched while rows are added, and the form height is computed
        // afterwards from the finished group.
        layoutControl.BeginUpdate();
        if (_activities.Count == 1)
        {
            SetDivisionForm(refQuantity);
        }
        else
        {
            SetMoveQuantityForm();
        }
        layoutControl.EndUpdate();
        ActiveControl = spinEdit001;

        AcceptButton = buttonPanel.OkButton;
        CancelButton = buttonPanel.CancelButton;
        _textExtender.UpdateControl(buttonPanel, new[] { "Ok", "Cancel", "AppliedSameQuantity", "Save" });
        // Non-client height (caption and borders), added to the layout and button panel heights to
        // size the form.
        var caption = Height - ClientRectangle.Height;
        Height = util.FormSize.GetHeight(new[]{ caption, Root.Height, buttonPanel.Height });
        // Must run after all rows exist; until then the empty list makes SpinEdit_EditValueChanged
        // ignore the values set during setup.
        _spinEdits = GetSpinEdits().OrderByDescending(c => c.Name).ToList();
    }

    public QuantityDivisionForm()
    {
    }

    /// <summary>
    /// Splits a single activity into two rows: row 1 is editable from 1 to total minus 1, and row 2
    /// is read-only and starts at the remainder. For a total of 10 and refQuantity 3, the rows
    /// become 3 and 7; a refQuantity of 10 or more leaves row 1 at its current value.
    /// </summary>
    private void SetDivisionForm(decimal refQuantity)
    {
        try
        {
            var label = string.Format(_textExtender?.GetString("ActivityQuantity") ?? string.Empty, "1");
            _textExtender?.UpdateControl(this, new[] { "DivisionActivity" });
            //
            // spinEdit001
            //
            layoutControlItemSpinEdit001.Text = label;

            spinEdit001.Properties.MinValue = 1;
            spinEdit001.Properties.MaxValue = _totalQuantity - 1;

            if (refQuantity < _totalQuantity)
            {
                spinEdit001.Value = refQuantity;
            }
            label = string.Format(_textExtender?.GetString("ActivityQuantity") ?? string.Empty, "2");
            AddLabelSpinEdit(label, 2, _totalQuantity - 1, _totalQuantity - spinEdit001.Value, false);
        }
        catch (Exception ex)
        {
            // Failures are logged with row 1's limits and value instead of propagating, so the
            // dialog still opens.
            _log.Error("SetDivisionForm", ex);
            _log.Debug("Minimum: {0}, Maximum: {1}, Value: {2}", spinEdit001.Properties.MinValue, spinEdit001.Properties.MaxValue, spinEdit001.Value);
        }
    }

    /// <summary>
    /// Gives each activity a row labelled with its resource code; every row but the last accepts 0
    /// up to the total, and the last row is read-only. Also shows the optional button at width 120
    /// and widens the form by the same amount.
    /// </summary>
    private void SetMoveQuantityForm()
    {
        var label = string.Format(_textExtender?.GetString("ActivityQuantity") ?? string.Empty, "1");
        _textExtender?.UpdateControl(this, new[] { "MoveQuantity" });

        buttonPanel.VisibleOptinalButton = true;
        buttonPanel.OptionalButton.Width = 120;
        Width += 120;

        var itemCount = _activities.Count;
        var activity = _activities.First();
        spinEdit001.Properties.MinValue = 0;
        spinEdit001.Properties.MaxValue = _totalQuantity;
        spinEdit001.Value = Math.Round(activity.Quantity);
        layoutControlItemSpinEdit001.Text = $"{activity.ResourceCode}  {label}";

        for (var index = 1; index < itemCount; index++)
        {
            var act = _activities.ElementAt(index);
            var sequence = index + 1;
            label = $"{act.ResourceCode}  {string.Format(_textExtender?.GetString("ActivityQuantity") ?? string.Empty, sequence)}";
            // enabled is false only for the final index, which makes that row the balancing row.
            AddLabelSpinEdit(label, sequence, _totalQuantity, act.Quantity, itemCount - 1 != index);
        }
    }

    /// <summary>
    /// Sums every row except the balancing row and gives the balancing row the remainder. If the
    /// sum passes the total, the edited row is cut back and the balancing row set to 0: with a
    /// total of 10, row 001 at 6 and row 002 edited to 5, the sum of 11 sets 002 to 10 - (11 - 5) =
    /// 4 and the balancing row to 0.
    /// </summary>
    protected virtual void SetSpinEditValue(SpinEdit spinEdit)
    {
        var val = spinEdit.Value;

        var itemCount = _spinEdits.Count;
        var first = _spinEdits.First();
        decimal sum = 0;
        // Starts at 1 to skip element 0, the balancing row itself.
        for (var i = 1; i < itemCount; i++)
        {
            sum += _spinEdits[i].Value;
        }

        if (_totalQuantity - sum < 0)
        {
            spinEdit.Value = _totalQuantity - (sum - val);
            first.Value = 0;
            return;
        }

        first.Value = _totalQuantity - sum;
    }

    /// <summary>
    /// Creates an integer-only row named by a zero-padded index, so name order matches row order
    /// (spinEdit002 before spinEdit010). The row is wired to both recompute handlers and appended
    /// to the layout group. Only the maximum is set, and the row is read-only when enabled is
    /// false.
    /// </summary>
    protected virtual void AddLabelSpinEdit(string label, int index, decimal maximum, decimal value, bool enabled)
    {
        var spinEditNo = new SpinEdit
        {
            Name = $"spinEdit{index:000}",
            Value = value,
            ReadOnly = !enabled,
        };
        spinEditNo.Properties.UseMaskAsDisplayFormat = true;
        spinEditNo.Properties.IsFloatValue = false;
        spinEditNo.Properties.DisplayFormat.FormatString = "#,##0";
        spinEditNo.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
        spinEditNo.Properties.EditFormat.FormatString = "#,##0";
        spinEditNo.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
        spinEditNo.Properties.MaskSettings.Configure<DevExpress.Data.Mask.Internal.MaskSettings<DevExpress.XtraEditors.Mask.MaskType>.Numeric>(v => {
            v.MaskExpression = "N0";
            v.AutoHideDecimalSeparator = true;
        });
        spinEditNo.Properties.MaxValue = maximum;
        spinEditNo.KeyUp += SpinEdit_KeyUp;
        spinEditNo.EditValueChanged += SpinEdit_EditValueChanged;

        var layoutControlItem = new LayoutControlItem
        {
            Text = label,
            Name = $"layoutControlItemSpinEdit{index:000}",
            Control = spinEditNo,
        };
            
        layoutControl.Controls.Add(spinEditNo);
        Root.AddItem(layoutControlItem);
    }

    protected IEnumerable<SpinEdit> GetSpinEdits()
    {
        // Excludes the total row by name, leaving only the quantity rows.
        return layoutControl.Controls.OfType<SpinEdit>().Where(edit => !edit.Name.Contains("total"));
    }

    protected IEnumerable<LayoutControlItem> GetLayoutItems()
    {
        // Applies the same name filter to layout items and also drops separators by exact type.
        return Root.Items.OfType<LayoutControlItem>()
            .Where(item => !item.Name.Contains("total") && item.GetType() != typeof(SimpleSeparator));
    }

    /// <summary>
    /// 확인 버튼 이벤트
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonPanel_OkClick(Object sender, EventArgs e)
    {
        // Rows are read in ascending name order; the first negative value shows a warning, and
        // DialogResult.None keeps the dialog open with Quantities holding only the rows read
        // before it.
        Quantities.Clear();
        var spinEdits = GetSpinEdits().OrderBy(c => c.Name);
        foreach (var spinEdit in spinEdits)
        {
            var value = spinEdit.Value;
            if (value < 0)
            {
                object[] data = new [] { spinEdit.Text };
                _textExtender?.ShowMessageBox("WarningMsgQtyNegative", "Error", MessageBoxButtons.OK, icon:MessageBoxIcon.Warning, false, data);
                DialogResult = DialogResult.None;
                return;
            }
            Quantities.Add(value);
        }
    }

    /// <summary>
    /// 동일물량적용 버튼 이벤트
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected virtual void ButtonPanel_ApplySameQuantityClick(object sender, EventArgs e)
    {
        // Keeps the dialog open after the optional button is clicked.
        DialogResult = DialogResult.None;
        var spinEdits = GetSpinEdits().OrderBy(c => c.Name);
        // Each row is rounded on its own, so the balancing row is recomputed afterwards to keep the
        // total. For example, 10 over 3 rows gives 3, 3 and then 4 in the balancing row.
        var qty = _totalQuantity / spinEdits.Count();
        _applyingSameQuantity = true;
        foreach (var spinEdit in spinEdits)
        {
            spinEdit.Value = Math.Round(qty);
        }
        _applyingSameQuantity = false;
        // Recomputes once after all rows are set, passing spinEdit001, so the balancing row
        // receives the rounding remainder.
        SetSpinEditValue(_spinEdits.Last());
    }

    private void SpinEdit_EditValueChanged(object sender, EventArgs e)
    {
        // Skips bulk writes, read-only rows (including the balancing row written by
        // SetSpinEditValue), and any change made before _spinEdits is filled.
        if (_applyingSameQuantity || sender is not SpinEdit spinEdit || spinEdit.ReadOnly || _spinEdits.Count == 0)
        {
            return;
        }
        SetSpinEditValue(spinEdit);
    }

    /// <summary>
    /// Recomputes the balance on each key release, alongside the value-change handler.
    /// </summary>
    protected virtual void SpinEdit_KeyUp(Object sender, KeyEventArgs e)
    {
        if (sender == null)
        {
            return;
        }

        var spinEdit = (SpinEdit)sender;
        SetSpinEditValue(spinEdit);
    }

    /// <summary>
    /// Releases the designer components before the base form's own cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    ///  Required method for Designer support - do not modify
    ///  the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuantityDivisionForm));
            this.buttonPanel = new SyncPlanLite.view.control.ButtonPanel();
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.totalQuantitySpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.spinEdit001 = new DevExpress.XtraEditors.SpinEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.totalQuantityLayoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleSeparator1 = new DevExpress.XtraLayout.SimpleSeparator();
            this.layoutControlItemSpinEdit001 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalQuantitySpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit001.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.totalQuantityLayoutControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSpinEdit001)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.EnabledCancelButton = true;
            this.buttonPanel.EnabledOkButton = true;
            this.buttonPanel.EnabledOptionalButton = true;
            this.buttonPanel.EnabledSaveButton = true;
            this.buttonPanel.Location = new System.Drawing.Point(0, 117);
            this.buttonPanel.Margin = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(303, 38);
            this.buttonPanel.TabIndex = 6;
            this.buttonPanel.TextCancelButton = "취소";
            this.buttonPanel.TextOkButton = "확인";
            this.buttonPanel.TextOptionalButton = "동일물량적용";
            this.buttonPanel.TextSaveButton = "저장";
            this.buttonPanel.VisibleCancelButton = true;
            this.buttonPanel.VisibleOkButton = true;
            this.buttonPanel.VisibleOptinalButton = false;
            this.buttonPanel.VisibleSaveButton = false;
            this.buttonPanel.OkClick += new System.EventHandler(this.ButtonPanel_OkClick);
            this.buttonPanel.OptionalClick += new System.EventHandler(this.ButtonPanel_ApplySameQuantityClick);
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.totalQuantitySpinEdit);
            this.layoutControl.Controls.Add(this.spinEdit001);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = "layoutControl";
            this.layoutControl.Root = this.Root;
            this.layoutControl.Size = new System.Drawing.Size(303, 117);
            this.layoutControl.TabIndex = 9;
            this.layoutControl.Text = "layoutControl1";
            // 
            // totalQuantitySpinEdit
            // 
            this.totalQuantitySpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.totalQuantitySpinEdit.Location = new System.Drawing.Point(197, 43);
            this.totalQuantitySpinEdit.Name = "totalQuantitySpinEdit";
            this.totalQuantitySpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.totalQuantitySpinEdit.Properties.DisplayFormat.FormatString = "#,##0";
            this.totalQuantitySpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.totalQuantitySpinEdit.Properties.EditFormat.FormatString = "#,##0";
            this.totalQuantitySpinEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.totalQuantitySpinEdit.Properties.IsFloatValue = false;
            this.totalQuantitySpinEdit.Properties.MaskSettings.Set("mask", "N0");
            this.totalQuantitySpinEdit.Properties.ReadOnly = true;
            this.totalQuantitySpinEdit.Size = new System.Drawing.Size(84, 20);
            this.totalQuantitySpinEdit.StyleController = this.layoutControl;
            this.totalQuantitySpinEdit.TabIndex = 4;
            // 
            // spinEdit001
            // 
            this.spinEdit001.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEdit001.Location = new System.Drawing.Point(197, 68);
            this.spinEdit001.Name = "spinEdit001";
            this.spinEdit001.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEdit001.Properties.DisplayFormat.FormatString = "#,##0";
            this.spinEdit001.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEdit001.Properties.EditFormat.FormatString = "#,##0";
            this.spinEdit001.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEdit001.Properties.IsFloatValue = false;
            this.spinEdit001.Properties.MaskSettings.Set("mask", "N0");
            this.spinEdit001.Properties.UseMaskAsDisplayFormat = true;
            this.spinEdit001.Size = new System.Drawing.Size(84, 20);
            this.spinEdit001.StyleController = this.layoutControl;
            this.spinEdit001.TabIndex = 5;
            this.spinEdit001.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SpinEdit_KeyUp);
            this.spinEdit001.EditValueChanged += new System.EventHandler(this.SpinEdit_EditValueChanged);
            // 
            // Root
            // 
            this.Root.AppearanceGroup.Font = new System.Drawing.Font("맑은 고딕", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Root.AppearanceGroup.Options.UseFont = true;
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.totalQuantityLayoutControlItem,
            this.simpleSeparator1,
            this.layoutControlItemSpinEdit001});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(303, 117);
            this.Root.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.Root.Text = "선택한 ItemId";
            // 
            // totalQuantityLayoutControlItem
            // 
            this.totalQuantityLayoutControlItem.Control = this.totalQuantitySpinEdit;
            this.totalQuantityLayoutControlItem.Location = new System.Drawing.Point(0, 0);
            this.totalQuantityLayoutControlItem.Name = "totalQuantityLayoutControlItem";
            this.totalQuantityLayoutControlItem.Size = new System.Drawing.Size(263, 24);
            this.totalQuantityLayoutControlItem.Text = "계획량";
            this.totalQuantityLayoutControlItem.TextSize = new System.Drawing.Size(163, 14);
            // 
            // simpleSeparator1
            // 
            this.simpleSeparator1.AllowHotTrack = false;
            this.simpleSeparator1.Location = new System.Drawing.Point(0, 24);
            this.simpleSeparator1.Name = "simpleSeparator1";
            this.simpleSeparator1.Size = new System.Drawing.Size(263, 1);
            // 
            // layoutControlItemSpinEdit001
            // 
            this.layoutControlItemSpinEdit001.Control = this.spinEdit001;
            this.layoutControlItemSpinEdit001.Location = new System.Drawing.Point(0, 25);
            this.layoutControlItemSpinEdit001.Name = "layoutControlItemSpinEdit001";
            this.layoutControlItemSpinEdit001.Size = new System.Drawing.Size(263, 31);
            this.layoutControlItemSpinEdit001.TextSize = new System.Drawing.Size(163, 14);
            // 
            // QuantityDivisionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(303, 155);
            this.Controls.Add(this.layoutControl);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuantityDivisionForm";
            this.Text = "작업 분할";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.totalQuantitySpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEdit001.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.totalQuantityLayoutControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSpinEdit001)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion
}
