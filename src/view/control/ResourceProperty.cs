/*
 * Builds a read-only property panel for a Resource from column definitions and fills it with
 * values. Initialize must run first: it clears earlier editors, stores the columns and text
 * source, and calls SetResourceInfo, which lays out one labeled editor per column through
 * AddControl and CreateEditControl. Each editor is named by GetControlName, and SetInitValue and
 * SetValue rebuild that name to find the editor they clear or fill.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.view.control
{
    public partial class ResourceProperty : UserControl
    {
        protected SmartGanttForm _smartGanttForm;
        /// <summary>
        /// Column definitions in display order; null leaves the panel empty, since SetResourceInfo,
        /// SetInitValue and SetValue all return early on it.
        /// </summary>
        protected DetailedColumn[] _columns;
        public static string DateTimeFormat { get; set; } = "yyyy-MM-dd HH:mm";
        protected ControlTextExtender _textExtender;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Resource Resource { get; set; }
        public ResourceProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 초기 Resource Property 설정
        /// </summary>
        /// <param name="resourcePropertyConfiguration"></param>
        public void Initialize(SmartGanttForm smartGanttForm, ControlTextExtender textExtender, ResourcePropertyConfiguration resourcePropertyConfiguration)
        {
            // Layout updates are batched until the matching EndUpdate calls below, after the whole
            // editor set is rebuilt.
            layoutControl1.BeginUpdate();
            layoutControlGroup1.BeginUpdate();
            //설정된 컨트롤 제거
            layoutControlGroup1.Clear();
            // Editors from an earlier call are removed and disposed, since the new ones get the
            // same names and a name lookup could otherwise find an old editor.
            List<BaseEdit> baseEdits = layoutControl1.Controls.OfType<BaseEdit>().ToList();
            foreach (BaseEdit baseEdit in baseEdits)
            {
                layoutControl1.Controls.Remove(baseEdit);
                baseEdit.Dispose();
            }

            _smartGanttForm = smartGanttForm;

            _columns = resourcePropertyConfiguration.ResourcePropertyColumns;
            _textExtender = textExtender;
            SetResourceInfo();
            layoutControlGroup1.EndUpdate();
            layoutControl1.EndUpdate();

            textExtender.UpdateControl(this, "ResourcePropertyView");
        }

        //Resource 속성값 설정
        private void SetResourceInfo()
        {
            if (_columns == null) return;

            //같은 클래스의 그룹의 레이아웃 갯수 초기화
            int[] index = new int[_columns.Length];
            // index[i] is the position of column i among the columns with the same group code,
            // counted through the whole array, with a null group code counted as the empty code.
            // For groups A, A, B, A the positions are 0, 1, 0, 2.
            var duplicateScore = new Dictionary<string, int>();
            for (int i = 0; i < _columns.Length; i++)
            {
                string key = _columns[i].GroupCode ?? string.Empty;
                duplicateScore.TryGetValue(key, out int value);
                index[i] = value;
                duplicateScore[key] = value + 1;
            }

            for (int i = 0; i < _columns.Length; i++)
            {
                DetailedColumn info = _columns[i];
                // The label is the text source's string when it returns one, otherwise the column
                // name.
                string text = _textExtender?.GetString(info.GetName()) ?? info.GetName();
                AddControl(i, index[i], info, text);
            }
        }

        //LayoutControl에 xtraControl 추가
        private void AddControl(int i, int groupIndex, DetailedColumn info, string text)
        {
            //addControl하는 순서대로 controlName 설정
            string controlName = GetControlName(info);
            // The item is created inside layoutControlGroup1, so it is already the group's last
            // item when it is positioned below.
            LayoutControlItem layoutControlItem = new LayoutControlItem(layoutControlGroup1, true)
            {
                Text = text,
                Name = controlName + "LayoutControlItem",
                Control = CreateEditControl(info, controlName)
            };

            //홀수열이면 이전 레이아웃과 같은 행에 놓이도록 설정
            if (groupIndex % 2 == 1)
            {
                // An odd position joins the row of the item before it, which is at Count - 2
                // because the new item is last, with a 10-pixel gap on its left. For groups A, A,
                // A the first two share a row and the third starts a new one.
                layoutControlItem.Move(layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 2], InsertType.Right);
                layoutControlItem.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            }

            //다음 컬럼의 그룹코드와 해당 열 그룹코드가 다를경우 구분선 추가
            if (i + 1 < _columns?.Length && info.GroupCode != _columns[i + 1].GroupCode && layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 1].GetType() != typeof(SimpleSeparator))
            {
                // A separator follows only when the next column has a different group code, so the
                // last column never gets one; it adds 5 pixels above and below.
                layoutControlGroup1.AddItem(new SimpleSeparator()
                {
                    Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5)
                });
            }
        }

        //속성값 바인딩을 위해 컨트롤 네이밍
        private static string GetControlName(DetailedColumn info)
        {
            // The name is a class name plus the column code, so a code Capacity gives
            // ResourceCapacity. A ClassName column uses the short name of the resolved type, and
            // if Type.GetType returns null the name is just the code.
            string className = typeof(Resource).Name;
            if (!string.IsNullOrEmpty(info.ClassName))
            {
                className = Type.GetType(info.ClassName)?.Name;
            }
            return className + info.Code;
        }

        //DetailedColumn의 Type에 따라 DevExpress컨트롤 생성
        private BaseEdit CreateEditControl(DetailedColumn info, string controlName)
        {
            BaseEdit edit;

            // The editor is chosen by the column's type string; any type not listed gets a plain
            // TextEdit.
            switch (info.Type)
            {
                case "Int32":
                case "Double":
                case "Decimal":
                    SpinEdit spinEdit = new SpinEdit();
                    // Numbers default to grouped integers, so 1234567 shows as 1,234,567; a column
                    // Format replaces this for both display and editing.
                    string format = "#,##0";
                    if (!string.IsNullOrEmpty(info.Format))
                    {
                        format = info.Format;
                    }
                    spinEdit.Properties.UseMaskAsDisplayFormat = true;
                    spinEdit.Properties.DisplayFormat.FormatString = format;
                    spinEdit.Properties.DisplayFormat.FormatType = FormatType.Numeric;
                    spinEdit.Properties.EditFormat.FormatString = format;
                    spinEdit.Properties.EditFormat.FormatType = FormatType.Numeric;
                    //숫자 입력 시 소수점 없는 정수는 정수로 보이게 설정
                    spinEdit.Properties.MaskSettings.Configure<DevExpress.Data.Mask.Internal.MaskSettings<DevExpress.XtraEditors.Mask.MaskType>.Numeric>(settings => settings.AutoHideDecimalSeparator = true);
                    edit = spinEdit;
                    break;
                case "Boolean":
                    edit = new CheckEdit() { Text = "" };
                    break;
                case "DateTime":
                    DateEdit dateEdit = new DateEdit { Properties = { CalendarDateEditing = true } };
                    // Dates use year-month-day hours:minutes unless the column gives a Format,
                    // which becomes the mask and, through UseMaskAsDisplayFormat, the display
                    // format too.
                    string dateTimeformat = "yyyy-MM-dd HH:mm";
                    if (!string.IsNullOrEmpty(info.Format))
                        dateTimeformat = info.Format;
                    dateEdit.Properties.MaskSettings.Set("mask", dateTimeformat);
                    dateEdit.Properties.UseMaskAsDisplayFormat = true;
                    edit = dateEdit;
                    break;
                case "Text":
                    // Long text is a memo capped at 70 pixels high; SetEditValue writes it through
                    // Text.
                    edit = new MemoEdit() { ReadOnly = true, MaximumSize = new System.Drawing.Size(int.MaxValue, 70) };
                    break;
                default:
                    edit = new TextEdit();
                    break;
            }
            // The name is the lookup key for SetValue and SetInitValue; being in layoutControl1
            // lets the next Initialize dispose it.
            edit.Name = controlName;
            edit.Tag = info.Code;
            edit.ReadOnly = true; //설비 속성 편집 금지
            layoutControl1.Controls.Add(edit);
            return edit;
        }

        //Resource Property 창 초기 설정
        public void SetInitValue()
        {
            // Resets the title, with a fixed caption when no text source gives one, and then
            // empties every editor.
            layoutControlGroup1.Text = _textExtender?.GetString("ResourcePropertyView") ?? "설비정보";
            if (_columns == null) return;

            foreach (DetailedColumn info in _columns)
            {
                SetEditValue(GetControlName(info), "");
            }
        }

        //Resource Property값 갱신
        public void SetValue(Resource resource, string text)
        {
            // The clone is stored in Resource, and every value below is read from it rather than
            // from the argument.
            Resource = (Resource)resource.Clone();
            layoutControlGroup1.Text = text;
            if (_columns == null) return;

            foreach (DetailedColumn info in _columns)
            {
                object instance = Resource;
                if (!string.IsNullOrEmpty(info.ClassName))
                {
                    // A ClassName column reads from a related object: a property of that type on
                    // the resource wins, then a method result, then the resource itself. Both
                    // lookups run before the choice.
                    Type type = Type.GetType(info.ClassName);
                    object obj = FieldUtil.GetPropValue(Resource, type);
                    object method = MethodUtil.InvokeMethod(Resource, type);
                    obj ??= method ?? Resource;
                    instance = obj;
                }

                string controlName = GetControlName(info);
                BaseEdit baseEdit = GetControl(controlName);
                if (baseEdit != null)
                {
                    // The column code names the property to read; a null value becomes an empty
                    // string, and ReadOnly is set again after filling.
                    object val = FieldUtil.GetPropValue(instance, info.Code) ?? "";
                    SetEditValue(baseEdit, val);
                    baseEdit.ReadOnly = true;
                }
            }
        }

        private BaseEdit GetControl(string name)
        {
            // Searches layoutControl1 and its children by name and returns the first match, or
            // null when there is none.
            Control[] arr = layoutControl1.Controls.Find(name, true);
            if (arr == null || !arr.Any()) return null;
            return (BaseEdit)arr.First();
        }

        //이름으로 찾은 control에 값을 set
        private void SetEditValue(string editName, object value)
        {
            BaseEdit baseEdit = GetBaseEdit(editName);
            if (baseEdit is null) return;
            SetEditValue(baseEdit, value);
        }

        //BaseEdit 값 설정
        private static void SetEditValue(BaseEdit baseEdit, object value)
        {
            // A memo is written through its Text property. An empty value clears the
            // previous text.
            if (baseEdit is MemoEdit memo)
            {//memo의 경우 제대로 갱신이 안되어 예외처리
                if (string.IsNullOrEmpty(value?.ToString())) { memo.Text = string.Empty; return; }
                memo.Text = value.ToString();
                return;
            }

            baseEdit.EditValue = value;
        }

        //이름 조회를 통해 해당 control 찾기
        private BaseEdit GetBaseEdit(string editName)
        {
            // Unlike GetControl this searches the whole user control, and returns null if the
            // first match is not a BaseEdit.
            return Controls.Find(editName, true)?.FirstOrDefault() as BaseEdit;
        }

        #region System에서 자동생성한 코드
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.propertyPanelControl = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propertyPanelControl)).BeginInit();
            this.propertyPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(2, 2);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(840, 537, 648, 400);
            this.layoutControl1.Root = this.Root;
            this.layoutControl1.Size = new System.Drawing.Size(146, 184);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup1});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(146, 184);
            this.Root.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.AppearanceGroup.Font = new System.Drawing.Font("맑은 고딕", 12F, System.Drawing.FontStyle.Bold);
            this.layoutControlGroup1.AppearanceGroup.FontStyleDelta = System.Drawing.FontStyle.Bold;
            this.layoutControlGroup1.AppearanceGroup.Options.UseFont = true;
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(126, 146);
            this.layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Text = "설비정보";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.propertyPanelControl);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(150, 188);
            this.panelControl1.TabIndex = 1;
            // 
            // propertyPanelControl
            // 
            this.propertyPanelControl.Controls.Add(this.layoutControl1);
            this.propertyPanelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyPanelControl.Location = new System.Drawing.Point(0, 0);
            this.propertyPanelControl.Name = "propertyPanelControl";
            this.propertyPanelControl.Size = new System.Drawing.Size(150, 188);
            this.propertyPanelControl.TabIndex = 2;
            // 
            // ResourceProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ResourceProperty";
            this.Size = new System.Drawing.Size(150, 188);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propertyPanelControl)).EndInit();
            this.propertyPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
