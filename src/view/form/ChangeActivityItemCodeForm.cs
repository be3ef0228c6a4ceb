/*
 * Lets the user pick one item from a grid and makes its code available after OK. The constructor
 * stores the configured column list and the current code, then fills the grid. The designer
 * columns are replaced by the configured ones, the form is widened to fit them, and the row whose
 * code equals the current code is focused and scrolled into view. That same row is also
 * highlighted through the RowStyle handler. Clicking a row copies a display value into the
 * read-only text box, and OK copies the first selected row's ItemCode into ItemCode.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ButtonPanel = SyncPlanLite.view.control.ButtonPanel;

namespace SyncPlanLite.view.form;

public sealed partial class ChangeActivityItemCodeForm : EscForm
{
    /// <summary>
    /// Set in this form only by the OK handler, from the ItemCode of the first selected row.
    /// </summary>
    public string? ItemCode;
    private readonly List<ActivityChangeItemCodeFormConfiguration.GridColumnInfo> _additionalProperties = new();
    /// <summary>
    /// Code of the item to preselect and highlight; null or empty turns off both the preselection
    /// and the highlight.
    /// </summary>
    private string? _currentItemCode;

    public ChangeActivityItemCodeForm(ControlTextExtender textExtender, List<Item> items, ActivityChangeItemCodeFormConfiguration config, string? currentItemCode = null)
    {
        InitializeComponent();

        _textExtender = textExtender;
        _additionalProperties = config.GridColumns;
        _currentItemCode = currentItemCode;

        // Must run after the configuration and current code are stored, because building the
        // columns and preselecting a row both read those fields.
        LoadItemSearchLookUpEdit(items);

        _textExtender.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
        SetLocale();
    }

    private void SetLocale()
    {
        // locale 적용
        Text = _textExtender?.GetString("ChangeActivityItemCode") ?? string.Empty;
        _textExtender?.UpdateControl(itemIdColumn, "ItemCode");
        _textExtender?.UpdateControl(itemNameColumn, "ItemName");
        _textExtender?.UpdateControl(selectItemControlItem, "SelectActivityItemCode");
        selectItemTextEdit.Properties.NullText = _textExtender?.GetString("SelectItemCodeDisplay");
    }

    private void LoadItemSearchLookUpEdit(List<Item> items)
    {
        itemGridControl.DataSource = items;

        // 기존 컬럼 제거
        itemGridView.Columns.Clear();

        // 추가 속성 컬럼 동적 생성
        if (_additionalProperties is { Count: > 0 })
        {
            // Sum of the configured widths, used to size the form: columns of 120 and 200 give
            // 320.
            int totalWidth = 0;
            for (var i = 0; i < _additionalProperties.Count; i++)
            {
                var prop = _additionalProperties[i];
                // AddField binds the new column to the Item property named by prop.Code. The
                // designer columns were cleared just above, so only configured columns show, in
                // list order.
                var column = itemGridView.Columns.AddField(prop.Code);
                column.Caption = _textExtender?.GetString(prop.Name) ?? prop.Name;
                column.VisibleIndex = i;
                column.OptionsColumn.AllowEdit = false;
                column.Visible = true;
                column.Width = prop.Width;
                totalWidth += prop.Width;
            }

            // 폼 크기 조정
            AdjustFormSize(totalWidth);
        }

        // 현재 코드 품목 선택/표시
        SelectCurrentItem(items);

        // 행 스타일 이벤트 추가 (현재 품목 하이라이트)
        itemGridView.RowStyle += ItemGridView_RowStyle;
    }

    private void AdjustFormSize(int gridWidth)
    {
        const int formMargin = 65; // GridControl 여백 + 폼 테두리 여유 공간 (10 + 10 + 45)
        var requiredWidth = gridWidth + formMargin;
        // Adds the margin and clamps to 400..1200. A grid of 320 needs 385 and gets 400, 800 gives
        // 865, and 1500 gives 1565, which is cut to 1200.
        var newWidth = Math.Max(400, Math.Min(1200, requiredWidth)); // 최소 400px, 최대 1200px

        if (Width != newWidth)
        {
            Width = newWidth;
        }
    }

    private void SelectCurrentItem(List<Item> items)
    {
        if (string.IsNullOrEmpty(_currentItemCode))
        {
            return;
        }

        // The list index is used directly as the grid row handle, and the first item with a
        // matching code wins.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ItemCode == _currentItemCode)
            {
                itemGridView.FocusedRowHandle = i;
                itemGridView.SelectRow(i);
                itemGridView.MakeRowVisible(i);
                DisplaySelectItemName(i);
                break;
            }
        }
    }

    private void Ok_Click(object sender, EventArgs e)
    {
        var selectedRows = itemGridView.GetSelectedRows();
        if (selectedRows == null || selectedRows.Length == 0)
        {
            _textExtender?.ShowMessageBox("ActivityChangeItemCodeFailMsg", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error, false, null);
            // Resetting DialogResult to None keeps the modal form open, so the user can still
            // choose an item.
            DialogResult = DialogResult.None;
            return;
        }

        // If several rows are selected, only the first selected handle is used.
        var item = (Item)itemGridView.GetRow(selectedRows[0])!;
        ItemCode = item.ItemCode;
    }

    private void ItemGridViewRowClick(object sender, RowClickEventArgs e)
    {
        DisplaySelectItemName(e.RowHandle);
    }

    private void DisplaySelectItemName(int rowIdx)
    {
        // Uses the item's ItemName when the grid has an ItemName column and the name is non-empty.
        // Otherwise it falls back to the first column's cell text, and it clears the box when the
        // grid has no columns.
        var item = (Item)itemGridView.GetRow(rowIdx)!;
        
        // 컬럼이 존재하는지 확인하고 안전하게 접근
        if (itemGridView.Columns["ItemName"] != null && !string.IsNullOrEmpty(item.ItemName))
        {
            selectItemTextEdit.Text = item.ItemName;
        }
        else if (itemGridView.Columns.Count > 0)
        {
            // ItemName이 없으면 첫 번째 컬럼 값 사용
            selectItemTextEdit.Text = itemGridView.GetRowCellValue(rowIdx, itemGridView.Columns[0])?.ToString() ?? "";
        }
        else
        {
            selectItemTextEdit.Text = "";
        }
    }

    private void ItemGridView_RowStyle(object? sender, RowStyleEventArgs e)
    {
        // Negative handles are rows that are not data rows, such as group rows. With no current
        // code, nothing is highlighted.
        if (e.RowHandle < 0 || string.IsNullOrEmpty(_currentItemCode))
        {
            return;
        }

        var item = (Item)itemGridView.GetRow(e.RowHandle)!;
        if (item != null && item.ItemCode == _currentItemCode)
        {
            e.Appearance.BackColor = Color.LightBlue;
            // Builds the bold font from the row's current font, so size and family stay the same.
            e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Releases the designer-created components before the base form disposes its controls.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }
}
