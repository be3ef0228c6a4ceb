/*
 * Pairs a caption with a 150-wide text editor in a bar button group and turns the entered text
 * into a substring filter on one grid column. Typed text is copied into the bar item's EditValue
 * only when Enter is pressed, so GetColumnFilter reflects the last committed text, and KeyDown is
 * raised only for Enter.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using System;
using System.Windows.Forms;

namespace SyncPlanLite.view.control.bar;

public sealed class TextBoxWithLabelBarButtonGroup : BarButtonGroup
{
    private readonly BarEditItem _textBox;
    private readonly string _code;

    public event KeyEventHandler KeyDown;

    public TextBoxWithLabelBarButtonGroup(string labelName, string code)
    {
        this.BeginUpdate();

        _textBox = new BarEditItem();
        _code = code;

        var staticItem = new BarStaticItem { Caption = labelName };
        var repositoryItemTextEdit = new RepositoryItemTextEdit();
        repositoryItemTextEdit.KeyDown += RepositoryItemTextEditOnKeyDown;
        _textBox.Edit = repositoryItemTextEdit;

        ItemLinks.Add(staticItem);
        ItemLinks.Add(_textBox);
        _textBox.Width = 150;
        this.EndUpdate();
    }

    private void RepositoryItemTextEditOnKeyDown(object sender, KeyEventArgs e)
    {
        if (sender == null)
            return;

        if (e.KeyCode == Keys.Enter)
        {
            _textBox.EditValue = ((TextEdit)sender).EditValue;
            KeyDown?.Invoke(sender, e);
        }
    }

    private string GetValue()
    {
        // A null value becomes an empty string; the cast expects EditValue to hold a string.
        return (string)_textBox.EditValue ?? string.Empty;
    }

    public string GetColumn()
    {
        return _code;
    }

    public ColumnFilterInfo GetColumnFilter()
    {
        // Single quotes are doubled so the text stays inside the literal: O'Neil on column Name
        // gives "[Name] LIKE '%O''Neil%'". Empty or whitespace-only text gives no filter.
        return string.IsNullOrWhiteSpace(GetValue()) ? new ColumnFilterInfo() : new ColumnFilterInfo($"[{_code}] LIKE '%{GetValue().Replace("'", "''")}%'");
    }

    public void Clear()
    {
        _textBox.EditValue = string.Empty;
    }
}
