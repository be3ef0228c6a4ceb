/*
 * Shows a dialog where the user picks one daily work-time pattern and the resources it applies to.
 * After construction, the caller fills both sides with InitializeResourceGrid and
 * InitializeWorktimeGrid. The pattern list is built from the distinct pattern names. Picking a
 * pattern shows its time ranges in the lower grid. OK copies the chosen name and checked resource
 * codes into the public properties, unless no pattern is chosen, in which case the user is asked
 * whether to cancel.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;

namespace SyncPlanLite.view.form;

public class DailyWorktimeForm : EscForm
{
	//라디오버튼 그룹의 내부 높이
	protected static readonly int RadioGroupHeight = 430;

	//그리드의 외부 높이
	protected static readonly int GridHeight = 250;
	
	private IContainer components = null;
	/// <summary>
	/// Stays empty unless OK is pressed with a pattern selected.
	/// </summary>
	public string DailyWorktimePatternName { get; protected set; } = string.Empty;
	public List<string> ResourceCodes { get; protected set; } = new List<string>();
	/// <summary>
	/// Holds the rows of every pattern; the selection handler filters it by name.
	/// </summary>
	protected List<DailyWorktime> DailyWorktimes = new List<DailyWorktime>();

	public DailyWorktimeForm(ControlTextExtender textExtender, DateTime startTime)
	{
		InitializeComponent();
		// Must be set before UpdateText, which does nothing while the extender is null.
		_textExtender = textExtender;
		UpdateText(startTime);
		AcceptButton = buttonPanel1.OkButton;
		CancelButton = buttonPanel1.CancelButton;
	}

	/// <summary>
	/// 컨트롤의 텍스트를 업데이트해 준다.
	/// </summary>
	protected virtual void UpdateText(DateTime startTime)
	{
		// Without an extender the designer's Korean texts remain.
		if (_textExtender == null) return;
		_textExtender.UpdateControl(this, new[] { "DailyWorktimeMenu" });
		_textExtender.UpdateControl(buttonPanel1, "Ok", "Cancel", "Option", "Save");
		_textExtender.UpdateControl(layoutControlGroup1, "SelectResourceApply");
		// For a start of March 14 this gives "03/14 " followed by the translated menu name.
		labelControl.Text = $@"{startTime:MM/dd} {_textExtender.GetString("DailyWorktimeMenu")}";
	}

	/// <summary>
	/// 부서 그리드 초기화 메서드로, 부서 데이터와 자원을 설정하고 선택 자원을 체크한다.
	/// </summary>
	/// <param name="divisions">부서 정보</param>
	/// <param name="selectedResource">선택 자원</param>
	/// <param name="resources">자원</param>
	public void InitializeResourceGrid(Dictionary<string, string> divisions, Resource? selectedResource,List<Resource> resources)
	{
		resourceGrid1.Initialize(_textExtender, divisions, resources);
		// A null selection leaves every resource unchecked.
		if (selectedResource != null) resourceGrid1.CheckedResource(selectedResource);
	}

	/// <summary>
	/// 근무시간 그리드 초기화 메서드로, 근무시간 데이터로 근무패턴 목록을 초기화한다.
	/// </summary>
	/// <param name="dailyWorktimes">근무시간</param>
	public void InitializeWorktimeGrid(List<DailyWorktime> dailyWorktimes)
	{
		// Clearing first keeps repeated calls from duplicating items.
		radioGroup1.Properties.Items.Clear();
		// Several rows sharing one pattern name yield a single radio item, in first-seen order.
		dailyWorktimes
			.Select(d => d.PatternName)
			.Distinct()
			.ToList()
			.ForEach(p => radioGroup1.Properties.Items.Add(new RadioGroupItem(p, p)));
		
		// The group only grows past 430 when there are many patterns, so the form is made taller
		// to fit it.
		if (radioGroup1.Height > RadioGroupHeight)
		{
			var rectangle = RectangleToScreen(ClientRectangle);
			// Distance from the window's top edge to its client area, that is, the title bar and
			// border.
			int frameTop = rectangle.Top - Top;
			
			Size = new Size(Size.Width, radioGroup1.Height + buttonPanel1.Height + GridHeight + labelControl.Height +
			                            frameTop/*타이틀바 제외 설정*/);
		}
		
		DailyWorktimes = dailyWorktimes;
	}
	
	/// <summary>
	/// 선택한 근무패턴에 맞게 표시할 근무시간 테이블을 변경한다.
	/// </summary>
	private void RadioGroup1_EditValueChanged(object sender, EventArgs e)
	{
		// Builds new rows holding only the times and a translated period label, so the stored rows
		// are never altered.
		var selectDailyWorktimes = DailyWorktimes
			.Where(d => d.PatternName == radioGroup1.EditValue.ToString())
			.Select(d => new DailyWorktime
			{
				StartTime = d.StartTime,
				EndTime = d.EndTime,
				PeriodType = _textExtender?.GetString($"DailyWorktime{d.GetPeriodType()}")
			}).ToList(); // a list: Mono's BindingSource resets the enumerator it is given
		
		dailyWorktimeSource.DataSource = selectDailyWorktimes;
		// Columns are refitted because label widths change with each pattern.
		gridView1.BestFitColumns();
	}

	/// <summary>
	/// 변경 내용을 저장한다
	/// </summary>
	private void ButtonPanel1_OkClick(object sender, EventArgs e)
	{
		if (radioGroup1.EditValue == null)
		{
			var result = _textExtender?.ShowMessageBox("NotSelectDailyWorktime", "Cancel", MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question, false, null);
			if (result == System.Windows.Forms.DialogResult.OK)
			{
				// The caller sees Cancel, so no pattern or resources are applied.
				DialogResult = DialogResult.Cancel;
				Close();
			}
			else
			{
				// The OK button has set OK: None keeps the dialog open.
				DialogResult = DialogResult.None;
			}
			
			return;
		}
		
		// Radio values are the pattern-name strings added in InitializeWorktimeGrid.
		DailyWorktimePatternName = (string)radioGroup1.EditValue;
		ResourceCodes = resourceGrid1.GetSelectResourceCodes();
	}


	protected override void Dispose(bool disposing)
	{
		// components owns the BindingSource created in InitializeComponent.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Of the nine grid columns, only StartTime, EndTime and PeriodType are visible.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		var resources = new System.ComponentModel.ComponentResourceManager(typeof(DailyWorktimeForm));
		buttonPanel1 = new control.ButtonPanel();
		labelControl = new LabelControl();
		layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
		radioGroup1 = new RadioGroup();
		gridControl1 = new GridControl();
		dailyWorktimeSource = new BindingSource(components);
		gridView1 = new GridView();
		colPlantCode = new GridColumn();
		colPatternName = new GridColumn();
		colStartTime = new GridColumn();
		colEndTime = new GridColumn();
		colPeriodType = new GridColumn();
		colAdded = new GridColumn();
		colUpdated = new GridColumn();
		colRemoved = new GridColumn();
		colIsRefresh = new GridColumn();
		resourceGrid1 = new control.ResourceGrid();
		Root = new DevExpress.XtraLayout.LayoutControlGroup();
		layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
		layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
		layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
		emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
		layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
		layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
		((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
		layoutControl1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(gridControl1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(dailyWorktimeSource)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(radioGroup1.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
		SuspendLayout();
		
		// buttonPanel1
		buttonPanel1.Dock = DockStyle.Bottom;
		buttonPanel1.EnabledCancelButton = true;
		buttonPanel1.EnabledOkButton = true;
		buttonPanel1.EnabledOptionalButton = true;
		buttonPanel1.EnabledSaveButton = true;
		buttonPanel1.Location = new Point(0, 699);
		buttonPanel1.Name = "buttonPanel1";
		buttonPanel1.Size = new Size(693, 54);
		buttonPanel1.TabIndex = 0;
		buttonPanel1.TextCancelButton = "취소";
		buttonPanel1.TextOkButton = "확인";
		buttonPanel1.TextOptionalButton = "옵션";
		buttonPanel1.TextSaveButton = "저장";
		buttonPanel1.VisibleCancelButton = true;
		buttonPanel1.VisibleOkButton = true;
		buttonPanel1.VisibleOptinalButton = false;
		buttonPanel1.VisibleSaveButton = false;
		buttonPanel1.OkClick += ButtonPanel1_OkClick;
		
		// labelControl
		labelControl.Appearance.Font = new Font("맑은 고딕", 12F, FontStyle.Bold, GraphicsUnit.Point, 129);
		labelControl.Appearance.Options.UseFont = true;
		labelControl.Location = new Point(12, 12);
		labelControl.Name = "labelControl";
		labelControl.Padding = new Padding(0, 4, 0, 3);
		labelControl.Size = new Size(151, 28);
		labelControl.StyleController = layoutControl1;
		labelControl.TabIndex = 1;
		labelControl.Text = "00/00 근무패턴 선택";
		
		// layoutControl1
		layoutControl1.Controls.Add(resourceGrid1);
		layoutControl1.Controls.Add(gridControl1);
		layoutControl1.Controls.Add(radioGroup1);
		layoutControl1.Controls.Add(labelControl);
		layoutControl1.Dock = DockStyle.Fill;
		layoutControl1.Location = new Point(0, 0);
		layoutControl1.Name = "layoutControl1";
		layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(1050, 436, 963, 852);
		layoutControl1.Root = Root;
		layoutControl1.Size = new Size(693, 699);
		layoutControl1.TabIndex = 5;
		layoutControl1.Text = "layoutControl1";
		
		// resourceGrid1
		resourceGrid1.Location = new Point(352, 35);
		resourceGrid1.Name = "resourceGrid1";
		resourceGrid1.Size = new Size(326, 649);
		resourceGrid1.TabIndex = 0;

		// radioGroup1
		radioGroup1.Location = new Point(12, 44);
		radioGroup1.Name = "radioGroup1";
		radioGroup1.Size = new Size(328, 417);
		radioGroup1.StyleController = layoutControl1;
		radioGroup1.TabIndex = 2;
		radioGroup1.EditValueChanged += RadioGroup1_EditValueChanged;
		
		// gridControl1
		gridControl1.DataSource = dailyWorktimeSource;
		gridControl1.Location = new Point(12, 470);
		gridControl1.MainView = gridView1;
		gridControl1.Name = "gridControl1";
		gridControl1.Size = new Size(328, 217);
		gridControl1.TabIndex = 3;
		gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView1 });
		
		// dailyWorktimeSource
		dailyWorktimeSource.DataSource = typeof(DailyWorktime);
		
		// gridView1
		gridView1.Columns.AddRange(new[]
		{
			colPlantCode, colPatternName, colStartTime, colEndTime, colPeriodType, colAdded, colUpdated, colRemoved,
			colIsRefresh
		});
		gridView1.GridControl = gridControl1;
		gridView1.Name = "gridView1";
		gridView1.OptionsView.ShowGroupPanel = false;
		
		// colPlantCode
		colPlantCode.FieldName = "PlantCode";
		colPlantCode.Name = "colPlantCode";
		
		// colPatternName
		colPatternName.FieldName = "PatternName";
		colPatternName.Name = "colPatternName";
		
		// colStartTime
		colStartTime.FieldName = "StartTime";
		colStartTime.Name = "colStartTime";
		colStartTime.Visible = true;
		colStartTime.VisibleIndex = 0;
		
		// colEndTime
		colEndTime.FieldName = "EndTime";
		colEndTime.Name = "colEndTime";
		colEndTime.Visible = true;
		colEndTime.VisibleIndex = 1;
		
		// colPeriodType
		colPeriodType.FieldName = "PeriodType";
		colPeriodType.Name = "colPeriodType";
		colPeriodType.Visible = true;
		colPeriodType.VisibleIndex = 2;
		
		// colAdded
		colAdded.FieldName = "Added";
		colAdded.Name = "colAdded";
		
		// colUpdated
		colUpdated.FieldName = "Updated";
		colUpdated.Name = "colUpdated";
		
		// colRemoved
		colRemoved.FieldName = "Removed";
		colRemoved.Name = "colRemoved";
		
		// colIsRefresh
		colIsRefresh.FieldName = "IsRefresh";
		colIsRefresh.Name = "colIsRefresh";
		
		// Root
		Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
		Root.GroupBordersVisible = false;
		Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[]
		{
			layoutControlItem1, layoutControlItem2, layoutControlItem3, emptySpaceItem1, layoutControlGroup1
		});
		Root.Name = "Root";
		Root.Size = new Size(693, 699);
		Root.TextVisible = false;
		
		// layoutControlItem1
		layoutControlItem1.Control = labelControl;
		layoutControlItem1.Location = new Point(0, 0);
		layoutControlItem1.Name = "layoutControlItem1";
		layoutControlItem1.Size = new Size(155, 32);
		layoutControlItem1.TextSize = new Size(0, 0);
		layoutControlItem1.TextVisible = false;
		
		// layoutControlItem2
		layoutControlItem2.Control = radioGroup1;
		layoutControlItem2.Location = new Point(0, 32);
		layoutControlItem2.Name = "layoutControlItem2";
		layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 2, 7);
		layoutControlItem2.Size = new Size(332, 426);
		layoutControlItem2.TextSize = new Size(0, 0);
		layoutControlItem2.TextVisible = false;
		
		// layoutControlItem3
		layoutControlItem3.Control = gridControl1;
		layoutControlItem3.Location = new Point(0, 458);
		layoutControlItem3.Name = "layoutControlItem3";
		layoutControlItem3.Size = new Size(332, 221);
		layoutControlItem3.TextSize = new Size(0, 0);
		layoutControlItem3.TextVisible = false;
		
		// emptySpaceItem1
		emptySpaceItem1.AllowHotTrack = false;
		emptySpaceItem1.Location = new Point(155, 0);
		emptySpaceItem1.Name = "emptySpaceItem1";
		emptySpaceItem1.Size = new Size(177, 32);
		emptySpaceItem1.TextSize = new Size(0, 0);
		
		// layoutControlGroup1
		layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem4 });
		layoutControlGroup1.Location = new Point(332, 0);
		layoutControlGroup1.Name = "layoutControlGroup1";
		layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
		layoutControlGroup1.Size = new Size(341, 679);
		layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(7, 2, 2, 2);
		layoutControlGroup1.Text = "적용할 부서 선택";
		
		// layoutControlItem4
		layoutControlItem4.Control = resourceGrid1;
		layoutControlItem4.Location = new Point(0, 0);
		layoutControlItem4.Name = "layoutControlItem4";
		layoutControlItem4.Size = new Size(330, 653);
		layoutControlItem4.TextSize = new Size(0, 0);
		layoutControlItem4.TextVisible = false;
		
		// DailyWorktimeForm
		Appearance.Options.UseFont = true;
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(693, 753);
		
		Controls.Add(layoutControl1);
		Controls.Add(buttonPanel1);
		Name = "DailyWorktimeForm";
		Text = "일근무패턴 선택";
		((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
		layoutControl1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(gridControl1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(dailyWorktimeSource)).EndInit();
		((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(radioGroup1.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
		((System.ComponentModel.ISupportInitialize)(emptySpaceItem1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
		ResumeLayout(false);
	}
	
	#region About Control

	private control.ButtonPanel buttonPanel1;
	private LabelControl labelControl;
	private DevExpress.XtraLayout.LayoutControl layoutControl1;
	private DevExpress.XtraLayout.LayoutControlGroup Root;
	private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
	private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
	private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
	private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
	private RadioGroup radioGroup1;
	private GridControl gridControl1;
	private GridView gridView1;
	private BindingSource dailyWorktimeSource;
	private GridColumn colPlantCode;
	private GridColumn colPatternName;
	private GridColumn colStartTime;
	private GridColumn colEndTime;
	private GridColumn colPeriodType;
	private GridColumn colAdded;
	private GridColumn colUpdated;
	private GridColumn colRemoved;
	private GridColumn colIsRefresh;
	private ResourceGrid resourceGrid1;
	private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
	private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;

	#endregion
}
