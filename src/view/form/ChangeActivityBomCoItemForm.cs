/*
 * Shows a dialog that lists a BOM's coproduct items in a grid and echoes the clicked row's name in
 * a read-only text box. On OK, the first selected row's code is stored in ItemId for the caller to
 * read. The constructor must bind the data after InitializeComponent and set the text extender
 * before SetLocale, because both steps use them.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using System.Windows.Forms;

namespace SyncPlanLite.view.form;

public partial class ChangeActivityBomCoItemForm: EscForm
{
    public Activity? OldActivity;
    public string? ItemId;
    
    public ChangeActivityBomCoItemForm(ControlTextExtender textExtender, Activity activity, List<BomCoproduct> coItems)
    {
        InitializeComponent();

        this._textExtender = textExtender;
        OldActivity = activity;

        // Runs after InitializeComponent because it binds data to the grid created there.
        LoadItemSearchLookUpEdit(coItems);
        
        this._textExtender.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
        SetLocale();
    }

    protected virtual void SetLocale()
    {
        this.Text = this._textExtender?.GetString("ChangeActivityBomCoItem");
        
        _textExtender?.UpdateControl(itemIdColumn, "ActivityBomCoItemId");
        _textExtender?.UpdateControl(itemNameColumn, "ActivityBomCoItemName");
        _textExtender?.UpdateControl(selectItemControlItem, "ActivityBomCoItem");
        // Replaces the designer's placeholder text for the empty read-only box with the localized
        // one.
        selectItemTextEdit.Properties.NullText = _textExtender?.GetString("SelectBomCoItemDisplay");
    }

    protected virtual void LoadItemSearchLookUpEdit(List<BomCoproduct> coItems)
    {
        // Each coproduct becomes a CodeNameInfo whose Code and Name feed the grid columns bound to
        // those field names. A null item name becomes an empty string.
        var values = coItems.Select(a => new CodeNameInfo(a.ItemId, a.ItemName ?? "", "")).ToList(); 
        coItemGridControl.DataSource = values;
        coItemGridView.BestFitColumns();

        int[] selectedRows = coItemGridView.GetSelectedRows();
        // With an empty list or no selected row, the box keeps its placeholder.
        if (selectedRows == null || selectedRows.Length == 0)
        {
            return;
        }
        DisplaySelectItemName(selectedRows[0]);
    }
    
    protected virtual void Ok_Click(object sender, EventArgs e)
    {
        int[] rowIndexes = coItemGridView.GetSelectedRows();
        if (rowIndexes == null || rowIndexes.Length == 0)
        {
            _textExtender?.ShowMessageBox("ActivityChangeBomCoItemFailMsg", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Resetting the result keeps a modal dialog open so a row can still be picked.
            this.DialogResult = DialogResult.None;
            return;
        }
        
        var selectedItem = (CodeNameInfo)coItemGridView.GetRow(rowIndexes[0]);
        this.ItemId = selectedItem.Code;
    }

    protected virtual void CoItemGridView_RowClick(object sender, RowClickEventArgs e)
    {
        DisplaySelectItemName(e.RowHandle);
    }

    protected virtual void DisplaySelectItemName(int rowIdx)
    {
        var selectedItem = (CodeNameInfo)coItemGridView.GetRow(rowIdx);
        selectItemTextEdit.Text = selectedItem.Name;
    }
}
