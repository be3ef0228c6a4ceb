/*
 * Shows a list of code pairs with checkboxes, used either for division and skill codes or for item
 * code and name, depending on a flag. The constructor loads localized captions into shared static
 * texts and picks the title and column headers. The Load handler turns GridData into grid rows and
 * ticks the pairs flagged true. OK replaces GridData with only the ticked pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Mvvm.Native;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form;

public partial class ChartSelectListForm : EscForm
{
    /// <summary>
    /// Each key holds the two codes shown in one row, and the value marks whether that row starts
    /// ticked.
    /// </summary>
    public Dictionary<KeyValuePair<string, string>, bool> GridData = new();

    public ChartSelectListForm(ControlTextExtender textExtender, Dictionary<KeyValuePair<string, string>, bool> skillList, bool isHumanChart)
    {
        InitializeComponent();
        // These texts are static, so each new instance overwrites the captions for every form of
        // this type.
        HumanResourceFormText = textExtender.GetString("HumanResourceFormText");
        DivisionCodeText = textExtender.GetString("DivisionCodeText");
        SkillCodeText = textExtender.GetString("SkillCodeText");
        InvChartFormText = textExtender.GetString("InvChartFormText");
        ItemCodeText = textExtender.GetString("ItemCodeText");
        ItemNameText = textExtender.GetString("ItemNameText");

        textExtender.UpdateControl(btnPanel, "Ok", "Cancel", "Option", "Save");

        // Until OK, this refers to the caller's dictionary; OK assigns a new dictionary, so the
        // caller's one is left unchanged.
        GridData = skillList;
        if (isHumanChart)
        {
            Text = HumanResourceFormText;
            code1Column.Caption = DivisionCodeText;
            code2Column.Caption = SkillCodeText;
        }
        else
        {
            Text = InvChartFormText;
            code1Column.Caption = ItemCodeText;
            code2Column.Caption = ItemNameText;
        }
        AcceptButton = btnPanel.OkButton;
        CancelButton = btnPanel.CancelButton;
    }

    private void HumanResourceListForm_Load(object sender, EventArgs e)
    {
        if (GridData.Count <= 0)
        {
            return;
        }
        List<Data> dataList = new();

        foreach (var pair in GridData) { dataList.Add(new Data(pair.Key.Key, pair.Key.Value)); }
        gridControl1.DataSource = dataList;

        dataGridView.BestFitColumns();

        // GridData에서 value가 true인 행을 찾아 해당 행 인덱스를 dataGridView에 설정합니다.
        if (dataGridView.RowCount <= 0)
        {
            return;
        }
        // Relies on the grid rows following the dictionary's enumeration order. A true pair at
        // position 2 ticks row 2.
        GridData.Select((pair, index) => new { pair, index }).Where(x => x.pair.Value).Select(x => x.index).ForEach(row => dataGridView.SelectRow(row));
    }

    private void OkBtn_Click(object sender, EventArgs e)
    {
        Dictionary<KeyValuePair<string, string>, bool> data = new();

        foreach(int row in dataGridView.GetSelectedRows())
        {
            // Every kept pair maps to true, and unticked pairs drop out instead of becoming false.
            data.Add(new KeyValuePair<string, string>(dataGridView.GetRowCellValue(row, "Code1Column").ToString() ?? string.Empty, dataGridView.GetRowCellValue(row, "Code2Column").ToString() ?? string.Empty) , true);
        }
        GridData = data;
        DialogResult = DialogResult.OK;
    }

    private class Data
    {
        public string Code1Column { get; set; }
        public string Code2Column { get; set; }

        public Data(string code1Column, string code2Column)
        {
            Code1Column = code1Column;
            Code2Column = code2Column;
        }
    }
}
