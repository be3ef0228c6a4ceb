using System.ComponentModel;
using System.Windows.Forms;

namespace SyncPlanLite.view.form;

partial class ChartSelectListForm
{
    private IContainer components = null;

    // 인력 표시 선택 폼 리소스 대응
    public static string HumanResourceFormText { get; set; } = "인력 표시 선택";
    public static string DivisionCodeText { get; set; } = "부서코드";
    public static string SkillCodeText { get; set; } = "기술코드";

    // 재고 표시 선택 폼 리소스 대응
    public static string InvChartFormText { get; set; } = "재고 표시 선택";
    public static string ItemCodeText { get; set; } = "제품코드";
    public static string ItemNameText { get; set; } = "제품명";

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new(typeof(ChartSelectListForm));
        btnPanel = new control.ButtonPanel();
        gridControl1 = new DevExpress.XtraGrid.GridControl();
        dataGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
        code1Column = new DevExpress.XtraGrid.Columns.GridColumn();
        code2Column = new DevExpress.XtraGrid.Columns.GridColumn();
        ((ISupportInitialize)gridControl1).BeginInit();
        ((ISupportInitialize)dataGridView).BeginInit();
        SuspendLayout();
        // 
        // btnPanel
        // 
        btnPanel.Dock = DockStyle.Bottom;
        btnPanel.EnabledCancelButton = true;
        btnPanel.EnabledOkButton = true;
        btnPanel.EnabledOptionalButton = true;
        btnPanel.EnabledSaveButton = true;
        btnPanel.Location = new System.Drawing.Point(10, 332);
        btnPanel.Name = "btnPanel";
        btnPanel.Size = new System.Drawing.Size(478, 36);
        btnPanel.TabIndex = 1;
        btnPanel.TextCancelButton = "취소";
        btnPanel.TextOkButton = "확인";
        btnPanel.TextOptionalButton = "저장";
        btnPanel.TextSaveButton = "저장";
        btnPanel.VisibleCancelButton = true;
        btnPanel.VisibleOkButton = true;
        btnPanel.VisibleOptinalButton = false;
        btnPanel.VisibleSaveButton = false;
        btnPanel.OkClick += OkBtn_Click;
        // 
        // gridControl1
        // 
        gridControl1.Dock = DockStyle.Fill;
        gridControl1.Location = new System.Drawing.Point(10, 10);
        gridControl1.MainView = dataGridView;
        gridControl1.Name = "gridControl1";
        gridControl1.Size = new System.Drawing.Size(478, 322);
        gridControl1.TabIndex = 0;
        gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { dataGridView });
        // 
        // dataGridView
        // 
        dataGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { code1Column, code2Column });
        dataGridView.GridControl = gridControl1;
        dataGridView.Name = "dataGridView";
        dataGridView.OptionsSelection.MultiSelect = true;
        dataGridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
        dataGridView.OptionsView.ShowGroupPanel = false;
        dataGridView.OptionsView.ShowIndicator = false;
        // 
        // code1Column
        // 
        code1Column.AppearanceHeader.Options.UseTextOptions = true;
        code1Column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        code1Column.Caption = "부서코드";
        code1Column.FieldName = "Code1Column";
        code1Column.Name = "code1Column";
        code1Column.OptionsColumn.AllowEdit = false;
        code1Column.Visible = true;
        code1Column.VisibleIndex = 1;
        // 
        // code2Column
        // 
        code2Column.AppearanceHeader.Options.UseTextOptions = true;
        code2Column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        code2Column.Caption = "기술코드";
        code2Column.FieldName = "Code2Column";
        code2Column.Name = "code2Column";
        code2Column.OptionsColumn.AllowEdit = false;
        code2Column.Visible = true;
        code2Column.VisibleIndex = 2;
        // 
        // ChartSelectListForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(498, 368);
        Controls.Add(gridControl1);
        Controls.Add(btnPanel);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "ChartSelectListForm";
        Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
        Text = "재고 표시 선택";
        Load += HumanResourceListForm_Load;
        ((ISupportInitialize)gridControl1).EndInit();
        ((ISupportInitialize)dataGridView).EndInit();
        ResumeLayout(false);
    }

    #endregion

    protected control.ButtonPanel btnPanel;
    protected DevExpress.XtraGrid.GridControl gridControl1;
    protected DevExpress.XtraGrid.Views.Grid.GridView dataGridView;
    protected DevExpress.XtraGrid.Columns.GridColumn code1Column;
    protected DevExpress.XtraGrid.Columns.GridColumn code2Column;
}
