/*
 * Pairs a caption with a lookup editor in a bar button group, fills the editor from a code-to-name
 * dictionary, and converts the selected code into a grid column filter. Edits in the in-place
 * editor are copied into the bar item's EditValue before EditValueChanged is re-raised, so
 * GetValue and GetColumnFilter read the latest selection. GetValue maps only the codes "1" and "0"
 * to boolean strings, and any other selection yields no filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace SyncPlanLite.view.control.bar;

public sealed class ComboBoxWithLabelBarButtonGroup : BarButtonGroup
{
    private readonly BarEditItem _comboBox;
    private readonly string _code;

    public BarEditItem ComboBoxItem => _comboBox;

    public event EventHandler EditValueChanged;

    public ComboBoxWithLabelBarButtonGroup(string labelName, string code, Dictionary<string, string> dictionary)
    {
        this.BeginUpdate();

        _comboBox = new BarEditItem();
        _code = code;

        var staticItem = new BarStaticItem { Caption = labelName };
        var repositoryItemLookUpEdit = new RepositoryItemLookUpEdit();
        repositoryItemLookUpEdit.EditValueChanged += RepositoryItemLookUpEditOnEditValueChanged;
        SetComboBoxData(repositoryItemLookUpEdit, dictionary);

        _comboBox.Edit = repositoryItemLookUpEdit;

        ItemLinks.Add(staticItem);
        ItemLinks.Add(_comboBox);
        this.EndUpdate();
    }

    private void RepositoryItemLookUpEditOnEditValueChanged(object sender, EventArgs e)
    {
        if (sender == null)
            return;

        // The value is copied to the bar item first, so EditValueChanged handlers that call
        // GetValue see the new selection rather than the previous one.
        _comboBox.EditValue = ((LookUpEdit)sender).EditValue;
        EditValueChanged?.Invoke(sender, e);
    }

    private void SetComboBoxData(RepositoryItemLookUpEdit repositoryItemLookUpEdit, Dictionary<string, string> dictionary)
    {
        var table = new DataTable();
        // Code is the stored value and Name is the displayed text; rows are added after binding,
        // one per dictionary entry.
        table.Columns.AddRange([new DataColumn("Code"), new DataColumn("Name")]);
        repositoryItemLookUpEdit.DataSource = table;
        repositoryItemLookUpEdit.ValueMember = "Code";
        repositoryItemLookUpEdit.DisplayMember = "Name";
        repositoryItemLookUpEdit.NullText = "";

        foreach (var keyValuePair in dictionary)
            table.Rows.Add(keyValuePair.Key, keyValuePair.Value);
    }

    public string GetValue()
    {
        // Only the strings "1" and "0" match; null, an empty string or a non-string value falls to
        // the default and returns an empty string.
        switch (_comboBox.EditValue)
        {
            case "1":
                return bool.TrueString;
            case "0":
                return bool.FalseString;
            default:
                return string.Empty;
        }
    }

    public string GetColumn()
    {
        return _code;
    }

    public ColumnFilterInfo GetColumnFilter()
    {
        // With "1" selected and code "Done", this gives "[Done] = True"; an empty GetValue gives
        // no condition.
        return string.IsNullOrWhiteSpace(GetValue()) ? new ColumnFilterInfo() : new ColumnFilterInfo("[" + _code + "] = " + GetValue());
    }

    public string GetRawEditValue()
    {
        return _comboBox.EditValue?.ToString();
    }

    public void SetEditValue(object value)
    {
        _comboBox.EditValue = value;
    }

    public void Clear()
    {
        // An empty string matches no case in GetValue, so the filter is empty after Clear.
        _comboBox.EditValue = string.Empty;
    }
}
