/*
 * Shows a DevExpress dialog where the user picks an item, an operation code and a quantity for a
 * new activity, with choices taken from a GanttModel. The constructor fills the item lookup and
 * sets up the operation lookup's columns, then localizes the captions. Each change of item
 * rebuilds the operation choices from that item's master operation and its routing's operations,
 * and enables quantity entry. Ok_Click validates the three inputs and copies them into the
 * Selected* properties, which the caller reads after the dialog closes.
 */
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.viewmodel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.view.form;

public class NewActivityForm : EscForm
{
    public decimal SelectedQuantity { get; private set; }
    /// <summary>
    /// SelectedItemCode, SelectedItemId, SelectedOperationCode and SelectedQuantity are written
    /// only by a successful Ok_Click; otherwise they keep their initial empty or zero values.
    /// </summary>
    public string SelectedItemCode { get; private set; } = "";
    public string SelectedItemId { get; private set; } = "";

    /// <summary>편집창에서 선택한 SPP_OPERATION_CODE</summary>
    public string SelectedOperationCode { get; private set; } = "";

    /// <summary>설정과 연동: 검색·선별에 품목ID 사용 여부</summary>
    public bool NewActivityUseItemId { get; }

    private readonly GanttModel _model;

    /// <summary>
    /// NewActivityUseItemId must be assigned before LoadItemSearchLookUpEdit runs, because that
    /// method reads it to choose the DISPLAY value and to decide whether to filter rows.
    /// </summary>
    public NewActivityForm(GanttModel model, ControlTextExtender textExtender, bool newActivityUseItemId)
    {
        InitializeComponent();
        _textExtender = textExtender;
        _model = model;
        NewActivityUseItemId = newActivityUseItemId;

        LoadItemSearchLookUpEdit();
        InitOperationSearchLookUpEdit();

        _textExtender.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
        SetLocale();
    }
   
    private void SetLocale()
    {
        Text = _textExtender?.GetString("NewActivityForm");
        item.Text = _textExtender?.GetString("NewActivityFormItem");
        quantity.Text = _textExtender?.GetString("NewActivityFormQuantity");
    }
   
    private void LoadItemSearchLookUpEdit()
    {
        // DISPLAY is the text shown in the editor: the ITEM_ID when the setting is on, otherwise
        // the ITEM_CODE.
        var items = _model.GetSppItemsList().Select(a => new SppItemRow
        {
            ITEM_ID = a.ITEM_ID,
            ITEM_CODE = a.ITEM_CODE,
            ITEM_NAME = a.ITEM_NAME,
            ITEM_ATTR07 = a.ITEM_ATTR07,
            OPERATION_CODE = a.OPERATION_CODE,
            ROUTING_CODE = a.ROUTING_CODE,
            DISPLAY = NewActivityUseItemId ? a.ITEM_ID : a.ITEM_CODE
        }).ToList();

        if (!NewActivityUseItemId)
        {
            // ITEM_ID values must be unique, because ToDictionary throws on a duplicate key.
            var byId = items.ToDictionary(x => x.ITEM_ID);
            items = items.Where(x =>
            {
                // A row is hidden only when its ID contains at least two '#' and the prefix before
                // the last '#' is another row with the same ITEM_CODE. For example, "A#1#2" looks
                // up "A#1" and is dropped if that row has the same code. "A#1", which has a single
                // '#', and "#x", whose '#' is at index 0, are always kept.
                int hash = x.ITEM_ID.LastIndexOf('#');
                if (hash <= 0 || x.ITEM_ID.IndexOf('#') == hash) return true;
                string parentId = x.ITEM_ID.Substring(0, hash);
                return !byId.TryGetValue(parentId, out var parent) || parent.ITEM_CODE != x.ITEM_CODE;
            }).ToList();
        }

        itemSearchLookUpEdit.Properties.DataSource = items;
        itemSearchLookUpEdit.Properties.DisplayMember = "DISPLAY";
        itemSearchLookUpEdit.Properties.ValueMember = "ITEM_ID";
        // Starts with an empty value, which HasSelectedItem treats as no selection.
        itemSearchLookUpEdit.EditValue = "";

        // If the popup view is not a GridView, the default columns stay as they are.
        GridView view = (itemSearchLookUpEdit.Properties as RepositoryItemGridLookUpEditBase)?.View as GridView;
        if (view == null) return;

        view.Columns.Clear();
        // The ITEM_ID column is always created but is visible only when item IDs are in use.
        view.Columns.AddVisible(nameof(SppItemRow.ITEM_ID), "품목ID").Visible = NewActivityUseItemId;
        view.Columns.AddVisible(nameof(SppItemRow.ITEM_CODE), "품목코드");
        view.Columns.AddVisible(nameof(SppItemRow.ITEM_NAME), "품목명");
        view.Columns.AddVisible(nameof(SppItemRow.ITEM_ATTR07), "공정");
    }

    private bool HasSelectedItem()
    {
        var v = itemSearchLookUpEdit.EditValue?.ToString();
        return !string.IsNullOrEmpty(v);
    }

    /// <summary>
    /// Runs on every item change: the operation list is rebuilt first, then quantity entry is
    /// enabled only while an item value is set.
    /// </summary>
    private void itemSearchLookUpEdit_EditValueChanged(object sender, EventArgs e)
    {
        LoadOperationSearchLookUpEdit();
        quantityTextEdit.Enabled = HasSelectedItem();
    }

    private void InitOperationSearchLookUpEdit()
    {
        // Both members name OPERATION_CODE so that they match the anonymous rows bound in
        // LoadOperationSearchLookUpEdit.
        operationSearchLookUpEdit.Properties.DisplayMember = "OPERATION_CODE";
        operationSearchLookUpEdit.Properties.ValueMember = "OPERATION_CODE";
        GridView view = (operationSearchLookUpEdit.Properties as RepositoryItemGridLookUpEditBase)?.View as GridView;
        if (view == null) return;

        view.Columns.Clear();
        view.Columns.AddVisible("OPERATION_CODE", "공정코드");
    }

    private void LoadOperationSearchLookUpEdit()
    {
        // Reads the focused row of the popup grid rather than resolving EditValue.
        var selectedRow = (itemSearchLookUpEdit.Properties.View as GridView)?.GetFocusedRow() as SppItemRow;

        if (selectedRow == null)
        {
            operationSearchLookUpEdit.Properties.DataSource = null;
            operationSearchLookUpEdit.EditValue = null;
            return;
        }

        // 1. 품목 마스터의 공정 (OPERATION_CODE)을 포함한 공정 목록 생성
        List<string> operationCodesWithPriority = new List<string>();
        bool hasMasterOperation = !string.IsNullOrEmpty(selectedRow.OPERATION_CODE);

        if (hasMasterOperation)
        {
            // 가장 우선순위가 높은 품목 마스터의 공정 코드
            operationCodesWithPriority.Add(selectedRow.OPERATION_CODE);
        }

        // 2. 라우팅 (ROUTING_CODE)에 연결된 공정들 추가
        if (!string.IsNullOrEmpty(selectedRow.ROUTING_CODE))
        {
            // Appends the operation codes of every routing row whose ROUTING_CODE matches the
            // item's routing.
            var routingOperations = _model.GetSppRoutingsList()
                .Where(r => r.ROUTING_CODE == selectedRow.ROUTING_CODE)
                .Select(r => r.OPERATION_CODE);

            operationCodesWithPriority.AddRange(routingOperations);
        }

        // 3. 고유한 코드 리스트 생성 및 LookUpEdit에 바인딩
        var distinctOperationCodes = operationCodesWithPriority.Distinct()
            .Select(code => new { OPERATION_CODE = code })
            .ToList();

        // For example, master "OP10" with routing codes "OP20" and "OP10" binds two entries, and
        // "OP10" becomes the default value.
        operationSearchLookUpEdit.Properties.DataSource = distinctOperationCodes;

        // 4. [새 항목 생성 시 공정코드 설정]
        // 만약 품목 마스터의 공정 값이 있다면 그것을 기본으로 설정합니다.
        // Master Operation이 없으면, 리스트의 첫 번째 항목을 기본값으로 설정합니다.
        operationSearchLookUpEdit.EditValue = hasMasterOperation
            ? selectedRow.OPERATION_CODE
            : distinctOperationCodes.Count > 0 ? distinctOperationCodes[0].OPERATION_CODE : null;
    }

    private void Ok_Click(object sender, EventArgs e)
    {
        // Validation rereads the row bound to the editor's current value instead of trusting
        // earlier state, so the result always reflects the displayed selection.
        var selectedRow = itemSearchLookUpEdit.GetSelectedDataRow() as SppItemRow;
        string operationCode = operationSearchLookUpEdit.EditValue?.ToString();

        // Fails if no row is bound to the item value, no operation is chosen, or the quantity text
        // does not parse as a decimal.
        if (selectedRow == null || string.IsNullOrEmpty(operationCode) ||
            !decimal.TryParse(quantityTextEdit.Text, out decimal quantity))
        {
            _textExtender?.ShowMessageBox("AddActivityFailMag", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error, false);
            // Resetting DialogResult to None stops the dialog from returning a result, so the user
            // can correct the input.
            DialogResult = DialogResult.None;
            return;
        }

        // The results are copied only after every check has passed.
        SelectedItemCode = selectedRow.ITEM_CODE;
        SelectedItemId = selectedRow.ITEM_ID;
        SelectedOperationCode = operationCode;
        SelectedQuantity = quantity;
    }
    /// <summary>
    /// Row type bound to the item lookup: ITEM_ID is the value member, DISPLAY is the shown text,
    /// and OPERATION_CODE and ROUTING_CODE feed the operation list.
    /// </summary>
    private sealed class SppItemRow
    {
        public string ITEM_ID { get; set; } = string.Empty;
        public string ITEM_CODE { get; set; } = string.Empty;
        public string DISPLAY { get; set; } = string.Empty;
        public string ITEM_NAME { get; set; }
        public string ITEM_ATTR07 { get; set; }
        public string OPERATION_CODE { get; set; }
        public string ROUTING_CODE { get; set; }
    }

    private IContainer components;
    private ButtonPanel buttonPanel;
    private DevExpress.XtraEditors.LabelControl item;
    private DevExpress.XtraEditors.LabelControl quantity;
    private DevExpress.XtraEditors.TextEdit quantityTextEdit;
    private DevExpress.XtraEditors.SearchLookUpEdit itemSearchLookUpEdit;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraEditors.SearchLookUpEdit operationSearchLookUpEdit;
    private DevExpress.XtraEditors.LabelControl operation;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the designer layout. The quantity editor starts disabled, and each BeginInit call is
    /// paired with an EndInit call at the end.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(NewActivityForm));
        buttonPanel = new ButtonPanel();
        item = new DevExpress.XtraEditors.LabelControl();
        quantity = new DevExpress.XtraEditors.LabelControl();
        itemSearchLookUpEdit = new DevExpress.XtraEditors.SearchLookUpEdit();
        quantityTextEdit = new DevExpress.XtraEditors.TextEdit();
        panelControl1 = new DevExpress.XtraEditors.PanelControl();
        operation = new DevExpress.XtraEditors.LabelControl();
        operationSearchLookUpEdit = new DevExpress.XtraEditors.SearchLookUpEdit();
        ((ISupportInitialize)itemSearchLookUpEdit.Properties).BeginInit();
        ((ISupportInitialize)quantityTextEdit.Properties).BeginInit();
        ((ISupportInitialize)panelControl1).BeginInit();
        panelControl1.SuspendLayout();
        ((ISupportInitialize)operationSearchLookUpEdit.Properties).BeginInit();
        SuspendLayout();
        // 
        // buttonPanel
        // 
        buttonPanel.Dock = DockStyle.Bottom;
        buttonPanel.Location = new System.Drawing.Point(0, 123);
        buttonPanel.Margin = new Padding(3, 4, 3, 4);
        buttonPanel.Name = "buttonPanel";
        buttonPanel.Size = new System.Drawing.Size(401, 38);
        buttonPanel.TabIndex = 7;
        buttonPanel.TextOptionalButton = "저장";
        buttonPanel.OkClick += Ok_Click;
        // 
        // item
        // 
        item.Location = new System.Drawing.Point(27, 22);
        item.Margin = new Padding(3, 4, 3, 4);
        item.Name = "item";
        item.Size = new System.Drawing.Size(20, 14);
        item.TabIndex = 1;
        item.Text = "품목";
        // 
        // quantity
        // 
        quantity.Location = new System.Drawing.Point(27, 85);
        quantity.Margin = new Padding(3, 4, 3, 4);
        quantity.Name = "quantity";
        quantity.Size = new System.Drawing.Size(20, 14);
        quantity.TabIndex = 5;
        quantity.Text = "수량";
        // 
        // itemSearchLookUpEdit
        // 
        itemSearchLookUpEdit.Location = new System.Drawing.Point(126, 19);
        itemSearchLookUpEdit.Margin = new Padding(3, 4, 3, 4);
        itemSearchLookUpEdit.Name = "itemSearchLookUpEdit";
        itemSearchLookUpEdit.Properties.BestFitMode = BestFitMode.BestFit;
        itemSearchLookUpEdit.Properties.NullText = "";
        itemSearchLookUpEdit.Properties.PopupFormMinSize = new System.Drawing.Size(600, 400);
        itemSearchLookUpEdit.Size = new System.Drawing.Size(239, 20);
        itemSearchLookUpEdit.TabIndex = 2;
        itemSearchLookUpEdit.EditValueChanged += itemSearchLookUpEdit_EditValueChanged;
        // 
        // quantityTextEdit
        // 
        quantityTextEdit.Enabled = false;
        quantityTextEdit.Location = new System.Drawing.Point(126, 82);
        quantityTextEdit.Margin = new Padding(3, 4, 3, 4);
        quantityTextEdit.Name = "quantityTextEdit";
        quantityTextEdit.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.NumericMaskManager));
        quantityTextEdit.Properties.MaskSettings.Set("mask", "n0");
        quantityTextEdit.Size = new System.Drawing.Size(239, 20);
        quantityTextEdit.TabIndex = 6;
        // 
        // panelControl1
        // 
        panelControl1.Controls.Add(operationSearchLookUpEdit);
        panelControl1.Controls.Add(operation);
        panelControl1.Controls.Add(item);
        panelControl1.Controls.Add(quantity);
        panelControl1.Controls.Add(itemSearchLookUpEdit);
        panelControl1.Controls.Add(quantityTextEdit);
        panelControl1.Dock = DockStyle.Fill;
        panelControl1.Location = new System.Drawing.Point(0, 0);
        panelControl1.Margin = new Padding(3, 4, 3, 4);
        panelControl1.Name = "panelControl1";
        panelControl1.Size = new System.Drawing.Size(401, 123);
        panelControl1.TabIndex = 0;
        // 
        // operation
        // 
        operation.Location = new System.Drawing.Point(27, 53);
        operation.Margin = new Padding(3, 4, 3, 4);
        operation.Name = "operation";
        operation.Size = new System.Drawing.Size(20, 14);
        operation.TabIndex = 3;
        operation.Text = "공정";
        // 
        // operationSearchLookUpEdit
        // 
        operationSearchLookUpEdit.Location = new System.Drawing.Point(126, 50);
        operationSearchLookUpEdit.Margin = new Padding(3, 4, 3, 4);
        operationSearchLookUpEdit.Name = "operationSearchLookUpEdit";
        operationSearchLookUpEdit.Properties.BestFitMode = BestFitMode.BestFit;
        operationSearchLookUpEdit.Properties.NullText = "";
        operationSearchLookUpEdit.Properties.PopupFormMinSize = new System.Drawing.Size(600, 400);
        operationSearchLookUpEdit.Size = new System.Drawing.Size(239, 20);
        operationSearchLookUpEdit.TabIndex = 4;
        // 
        // NewActivityForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(401, 161);
        Controls.Add(panelControl1);
        Controls.Add(buttonPanel);
        Margin = new Padding(3, 4, 3, 4);
        Name = "NewActivityForm";
        SizeGripStyle = SizeGripStyle.Hide;
        Text = "신규 작업";
        ((ISupportInitialize)itemSearchLookUpEdit.Properties).EndInit();
        ((ISupportInitialize)quantityTextEdit.Properties).EndInit();
        ((ISupportInitialize)panelControl1).EndInit();
        panelControl1.ResumeLayout(false);
        panelControl1.PerformLayout();
        ((ISupportInitialize)operationSearchLookUpEdit.Properties).EndInit();
        ResumeLayout(false);
    }
}
