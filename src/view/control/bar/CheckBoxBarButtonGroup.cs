/*
 * Wraps one check item in a bar button group and turns its state into a grid column filter. When
 * the item is checked, GetColumnFilter returns "[code] operator value"; otherwise it returns an
 * empty filter. Check changes are re-raised through CheckedChanged so owners can re-apply filters,
 * and Clear unchecks the item.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using System;

namespace SyncPlanLite.view.control.bar;

public sealed class CheckBoxBarButtonGroup : BarButtonGroup
{
    private readonly BarCheckItem _checkBox;
    private readonly string _code;
    private readonly string _operatorText;
    private readonly string _comparisonValue;

    public event EventHandler CheckedChanged;

    public CheckBoxBarButtonGroup(string labelName, string code, string operatorText, string comparisonValue, bool initChecked)
    {
        this.BeginUpdate();

        _checkBox = new BarCheckItem { Caption = labelName, CheckBoxVisibility = CheckBoxVisibility.BeforeText };
        _code = code;
        _operatorText = operatorText;
        _comparisonValue = comparisonValue;
        _checkBox.CheckedChanged += RepositoryItemCheckEditOnCheckedChanged;
        // Set after the handler is attached, but no outside subscriber can exist yet inside the
        // constructor, so an initial true value reaches no caller.
        _checkBox.Checked = initChecked;

        ItemLinks.Add(_checkBox);
        this.EndUpdate();
    }

    private void RepositoryItemCheckEditOnCheckedChanged(object sender, EventArgs e)
    {
        CheckedChanged?.Invoke(sender, e);
    }

    private string GetValue()
    {
        return _checkBox.Checked.ToString();
    }

    public string GetColumn()
    {
        return _code;
    }

    public ColumnFilterInfo GetColumnFilter()
    {
        // GetValue returns the bool as text, so only the unchecked state matches FalseString.
        if (GetValue() == bool.FalseString)
            return new ColumnFilterInfo();

        // For example, code "Qty", operator ">" and value "0" give "[Qty] > 0"; operator and value
        // are inserted as given, without quoting.
        return new ColumnFilterInfo($"[{_code}] {_operatorText} {_comparisonValue}");
    }

    public void Clear()
    {
        _checkBox.Checked = false;
    }
}
