/*
 * A WinForms property panel that builds one DevExpress editor per configured column, fills those
 * editors from a cloned activity, and writes the user's edits back into that clone until a commit
 * hands it to the owning form. Initialize discards old editors and runs SetActivityInfo,
 * AddControl and CreateEditControl to lay out new ones. SetValue and SetInitValue fill the editors
 * inside Populate, whose _populating flag is passed to ActivityPropertyAutoSavePolicy.IsUserEdit
 * so that programmatic fills are not treated as edits. BaseEdit_EditValueChanged copies user
 * values into Activity and marks _saveGuard dirty. TryCommitPendingEdit, which the save button
 * also runs, passes the clone to the form's ActivityPropertyEdit. Initialize must run before any
 * fill, because every later lookup finds an editor by the name built from the class short name
 * plus the column code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view;

namespace SyncPlanLite.view.control
{
    public class ActivityProperty : UserControl
    {
        
        /// <summary>
        /// Owning form. It supplies the model, the system configuration and the commit call, and it
        /// is null-checked at most of its uses.
        /// </summary>
        protected SmartGanttForm _smartGanttForm;
        /// <summary>
        /// Columns in layout order. When this is null, SetActivityInfo and PopulateInitValues build
        /// and fill nothing.
        /// </summary>
        protected DetailedColumn[]? _columns;
        /// <summary>
        /// Columns the user may edit on a writable activity. This list also supplies the
        /// Recalculate flag and the preferred ClassName in the change handler.
        /// </summary>
        protected RecalculationColumn[] _editColumns;
        /// <summary>
        /// Columns that stay editable when the shown activity is read-only or null; IsEditable
        /// reads it.
        /// </summary>
        protected RecalculationColumn[] _readOnlyActivityEditColumns;
        /// <summary>
        /// Fixed height for "List" memo editors; it is also used as their maximum height.
        /// </summary>
        protected int _listHeight;
        /// <summary>
        /// Data source for the ResourceCode lookup, keyed by code. Because the caller's dictionary
        /// reference is stored here, adding the current code during a fill also adds it to the
        /// caller's dictionary.
        /// </summary>
        protected Dictionary<string, string> _resourceCodes;
        /// <summary>
        /// Product versions for the activity being shown. When this is null, the ProductVer lookup
        /// is emptied instead of filled.
        /// </summary>
        protected HashSet<string>? _productVersions;
        protected ControlTextExtender _textExtender;
        /// <summary>
        /// When true, every applied edit except one to IsFixed also sets the activity fixed.
        /// </summary>
        protected bool _autoFixedOnEdit;
        protected const int SaveDebounceMilliseconds = 400;
        /// <summary>
        /// True while Populate runs its fill delegate. The earlier value is restored afterwards, so
        /// a nested Populate does not end the outer one early.
        /// </summary>
        private bool _populating;
        /// <summary>
        /// Set by the first user input after a fill. It is cleared by Populate and ClearEditBuffer
        /// and exposed through HasUncommittedEditorInput.
        /// </summary>
        private bool _hasUncommittedEditorInput;
        private IContainer components = null;
        private LayoutControl layoutControl1;
        private LayoutControlGroup Root;
        private LayoutControlGroup layoutControlGroup1;
        private PanelControl panelControl1;
        private PanelControl imagePanelControl;
        private PanelControl propertyPanelControl;
        private PictureBox pictureBox1;
        private SimpleButton simpleButton1;
        private LayoutControlItem layoutControlItem1;
        /// <summary>
        /// Tracks whether edits await a commit and brackets each save. A fill resets it, each
        /// applied edit marks it dirty, and the commit wraps the form call in TryBeginSave and
        /// EndSave.
        /// </summary>
        protected readonly SaveGuard _saveGuard = new SaveGuard(TimeSpan.FromMilliseconds(SaveDebounceMilliseconds));
        /// <summary>
        /// Label shown on the Quantity item in place of the configured text when the activity's
        /// OperationStatus is 9.
        /// </summary>
        public static string QuantityName { get; set; } = "실적";
        /// <summary>
        /// DisplayMember for the ResourceCode lookup. "Value" shows the dictionary values while the
        /// lookup still stores the keys.
        /// </summary>
        public static string ResourceCodeDisplay {get;set;} = "Value";
        public static string DateTimeFormat { get; set; } = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// The clone being edited. It is null before the first SetValue and after ClearEditBuffer;
        /// the change handler ignores edits while it is null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Activity? Activity { get; set; }

        /// <summary>
        /// Set when an edited column has Recalculate set in _editColumns, and passed to
        /// ActivityPropertyEdit on commit. A fill or a discard clears it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRefresh { get; set; }

        /// <summary>
        /// Passed with _populating to the auto-save policy, and with the dirty flag to decide
        /// HasPendingEdit.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsUpdate { get; set; }

        public ActivityProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds all editors for a new column configuration. Begin/EndUpdate batch the layout
        /// changes so the group is not redrawn once per item.
        /// </summary>
        public void Initialize(SmartGanttForm smartGanttForm, ControlTextExtender textExtender, ActivityPropertyConfiguration activityPropertyConfiguration, RecalculationColumn[] editColumns, int listHeight, bool autoFixedOnEdit)
        {
            layoutControl1.BeginUpdate();
            layoutControlGroup1.BeginUpdate();
            layoutControlGroup1.Clear();
            // ToList takes a copy so editors can be removed while iterating. Only BaseEdit
            // controls are removed, which includes a PressCtrlKey checkbox added earlier, so
            // AddPressCtrlControl must run again after this method.
            foreach (BaseEdit control in layoutControl1.Controls.OfType<BaseEdit>().ToList())
            {
                layoutControl1.Controls.Remove(control);
                control.Dispose();
            }
            _smartGanttForm = smartGanttForm;
            _columns = activityPropertyConfiguration.ActivityPropertyColumns;
            _readOnlyActivityEditColumns = activityPropertyConfiguration.ReadOnlyActivityPropertyColumns;
            _editColumns = editColumns;
            _listHeight = listHeight;
            _textExtender = textExtender;
            _autoFixedOnEdit = autoFixedOnEdit;
            SetActivityInfo();
            layoutControlGroup1.EndUpdate();
            layoutControl1.EndUpdate();

            textExtender.UpdateControl(this, new string[] { "ActivityEditMenu" });
        }

        /// <summary>
        /// The label comes from the text extender and falls back to the column's own name when
        /// there is no extender or no string.
        /// </summary>
        private void SetActivityInfo()
        {
            if (_columns == null) return;
            for (int i = 0; i < _columns.Length; i++)
            {
                var info = _columns[i];
                string text = _textExtender?.GetString(info.GetName()) ?? info.GetName();
                AddControl(i, info, text);
            }
        }

        /// <summary>
        /// Builds the editor name from the class short name plus the column code; for example,
        /// "Activity" plus "StartTime" gives "ActivityStartTime". If ClassName does not resolve to
        /// a type, cName is null and the name is just the code.
        /// </summary>
        private void AddControl(int i, DetailedColumn info, string text)
        {
            string cName = typeof(Activity).Name;
            if(!string.IsNullOrEmpty(info.ClassName))
            {
                cName = Type.GetType(info.ClassName)?.Name;
            }
            string controlName = cName + info.Code;
            BaseEdit control;
            // Any editor already carrying this name is disposed before the new one is created, so
            // a repeated column code does not leave two controls with the same name.
            control = GetBaseEdit(controlName);
            if (control != null)
            {
                Controls.Remove(control);
                control.Dispose();
            }
            control = CreateEditControl(info, controlName);
            var item = new LayoutControlItem(layoutControlGroup1, true)
            {
                Text = text,
                Name = controlName + "LayoutControlItem",
                Control = control,
            };
            // Position of this column among the columns that share its GroupCode, taken modulo 2.
            // With group columns A, B and C, B gets 1 and is placed beside the item before it with
            // 10 px left spacing, while A and C get 0 and start rows. A null _columns gives null,
            // which fails the check.
            int? groupIndexParity = _columns?.Where(c => c.GroupCode == info.GroupCode).ToList().IndexOf(info) % 2;
            if(groupIndexParity > 0)
            {
                item.Move(layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 2], DevExpress.XtraLayout.Utils.InsertType.Left);
                item.Spacing = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            }
            // Adds a separator between groups when the next column's GroupCode differs. No
            // separator is added after the last column, and none is added if the last item is
            // already a separator.
            if(i + 1 < _columns?.Length && info.GroupCode != _columns[i + 1].GroupCode && layoutControlGroup1.Items[layoutControlGroup1.Items.Count - 1].GetType() != typeof(SimpleSeparator))
            {
                layoutControlGroup1.AddItem(new SimpleSeparator() { Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 5, 5) });
            }
        }
        
        /// <summary>
        /// Chooses the editor from the column's type string and falls back to the column code for
        /// lookups. Every editor gets the same handlers and is added to layoutControl1.
        /// </summary>
        private BaseEdit CreateEditControl(DetailedColumn info, string controlName)
        {
            BaseEdit control;
            switch (info.Type)
            {
                case nameof(Int32):
                case nameof(Double):
                case nameof(Decimal):
                    // The default numeric format "#,##0" shows 12345.6 as "12,346". A non-empty
                    // column Format replaces it for both display and edit.
                    string numberFormat = "#,##0";
                    if(!string.IsNullOrEmpty(info.Format))
                    {
                        numberFormat = info.Format;
                    }
                    var spinEdit = new SpinEdit();
                    spinEdit.Properties.UseMaskAsDisplayFormat = true;
                    spinEdit.Properties.DisplayFormat.FormatString = numberFormat;
                    spinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    spinEdit.Properties.EditFormat.FormatString = numberFormat;
                    spinEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;

                    spinEdit.Properties.MaskSettings.Configure<DevExpress.XtraEditors.Mask.MaskSettings.Numeric>(
                    settings =>
                        {
                            settings.AutoHideDecimalSeparator = true;
                        });
                    control = spinEdit;
                    break;
                case nameof(Boolean):
                    control = new CheckEdit()
                    {
                        Text = "",
                    };
                    break;
                case nameof(DateTime):
                    string fString = "yyyy-MM-dd HH:mm";
                    if (!string.IsNullOrEmpty(info.Format))
                    {
                        fString = info.Format;
                    }
                    var dateEdit = new DateEdit();
                    dateEdit.Properties.CalendarDateEditing = true;
                    // StartTime and EndTime refuse empty input; other date columns may be cleared.
                    if(info.Code == "StartTime" || info.Code == "EndTime")
                    {
                        dateEdit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
                    }
                    dateEdit.Properties.MaskSettings.Set("mask", fString);
                    dateEdit.Properties.UseMaskAsDisplayFormat = true;
                    control = dateEdit;
                    break;
                case "Text":
                    // The ReadOnly set here does not last, because PopulateEditors sets ReadOnly
                    // on every editor from IsEditable.
                    control = new MemoEdit();
                    control.ReadOnly = true;
                    control.MaximumSize = new System.Drawing.Size(int.MaxValue, 70);
                    break;
                case "List":
                    int listHeight = _listHeight;
                    // A MaximumSize width of 0 leaves the width unconstrained, so only the height
                    // is capped at _listHeight.
                    control = new MemoEdit()
                    {
                        Height = listHeight,
                        MaximumSize = new System.Drawing.Size(0, listHeight)
                    };
                    break;
                default:
                    switch (info.Code)
                    {
                        // The ResourceCode and ProductVer lookups are created empty; their data
                        // sources are set in PopulateInitValues or PopulateEditors.
                        case "ResourceCode":
                            control = new LookUpEdit();
                            break;
                        case "ProductVer":
                            control = new LookUpEdit();
                            break;
                        default:
                            control = new TextEdit();
                            break;
                    }
                    break;
            }
            control.Name = controlName;
            // The Tag carries the column code, which is how both input handlers map an editor back
            // to its column and property.
            control.Tag = info.Code;
            control.EditValueChanged += (s, e) => BaseEdit_EditValueChanged(s, e);
            control.TextChanged += BaseEdit_UncommittedInput;
            control.KeyDown += BaseEdit_UncommittedInputKeyDown;
            layoutControl1.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// On a writable activity, the column must be in _editColumns and the caller must pass
        /// editable. When Activity is null or read-only, only membership in
        /// _readOnlyActivityEditColumns counts, and the editable argument is ignored.
        /// </summary>
        private bool IsEditable(string columnCode, bool editable)
        {
            if(Activity != null && !Activity.ReadOnly)
            {
                return RecalculationColumn.Exist(_editColumns, columnCode) && !Activity.ReadOnly && editable;
            }
            return RecalculationColumn.Exist(_readOnlyActivityEditColumns, columnCode);
        }

        /// <summary>
        /// Adds a checkbox that Set/GetPressCtrlKey find by the name "PressCtrlKeyCheckBox". Its
        /// label and tooltip come from the text extender and are null without one.
        /// </summary>
        public void AddPressCtrlControl()
        {
            var pressCtrlKeyCheckBox = new CheckEdit()
            {
                Text = "",
                Name = "PressCtrlKeyCheckBox",
                ToolTip = _textExtender?.GetString("PressCtrlKeyCheckBoxToolTip")
            };
            var item = new LayoutControlItem(layoutControlGroup1, true)
            {
                Text = _textExtender?.GetString("PressCtrlKeyCheckBox"),
                Name = "PressCtrlKeyCheckBoxItem",
                Control = pressCtrlKeyCheckBox,
            };
            item.TextVisible = true;
        }

        /// <summary>
        /// The finally block restores the flag and clears the uncommitted-input marker even if the
        /// fill throws, so a failed fill cannot leave the handlers muted.
        /// </summary>
        private void Populate(Action fill)
        {
            var wasPopulating = _populating;
            _populating = true;
            try
            {
                fill();
            }
            finally
            {
                _populating = wasPopulating;
                _hasUncommittedEditorInput = false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasUncommittedEditorInput => _hasUncommittedEditorInput;

        /// <summary>
        /// Forwards key presses, so pressing a key in an editor counts as input even before its
        /// text changes.
        /// </summary>
        private void BaseEdit_UncommittedInputKeyDown(object sender, KeyEventArgs e)
        {
            BaseEdit_UncommittedInput(sender, e);
        }

        private void BaseEdit_UncommittedInput(object sender, EventArgs e)
        {
            // 첫 입력만 진행 표시를 남깁니다; 이후 키 입력은 같은 플래그를 재사용합니다.
            if (_hasUncommittedEditorInput || sender is not BaseEdit edit)
            {
                return;
            }
            // Inputs caused by a fill or disallowed by the policy are ignored. List memos are
            // skipped as well, matching the change handler, which never writes List columns back.
            if (!ActivityPropertyAutoSavePolicy.IsUserEdit(IsUpdate, _populating))
            {
                return;
            }
            string code = edit.Tag?.ToString() ?? string.Empty;
            if (DetailedColumn.Find(_columns, code)?.Type == "List")
            {
                return;
            }

            // The form is notified only on the first input, because the early return above skips
            // every later call until a fill clears the flag.
            _hasUncommittedEditorInput = true;
            _smartGanttForm?.NotifyActivityPropertyEditorInput();
        }

        /// <summary>
        /// Blanks every editor without an activity; the change handler then sees no Activity and
        /// writes nothing.
        /// </summary>
        public void SetInitValue()
        {
            Populate(PopulateInitValues);
        }

        private void PopulateInitValues()
        {
            layoutControlGroup1.Text = _textExtender?.GetString("PropertyView") ?? "PropertyView";
            if (_columns == null) return;
            for (int i = 0; i < _columns.Length; i++)
            {
                var info = _columns[i];
                string cName = typeof(Activity).Name;
                if (!string.IsNullOrEmpty(info.ClassName))
                {
                    cName = Type.GetType(info.ClassName)?.Name;
                }
                string name = cName + info.Code;
                BaseEdit control = GetControl(name);
                if (control != null)
                {
                    switch (info.Code)
                    {
                        // The lookups get an empty BindingSource and an empty EditValue. The
                        // continue skips the generic SetEditValue below, which is used for every
                        // other column.
                        case "ResourceCode":
                            var resourceLookUp = (LookUpEdit)control;
                            resourceLookUp.Properties.DataSource = new BindingSource();
                            resourceLookUp.Properties.DisplayMember = "Value";
                            resourceLookUp.Properties.ValueMember = "Key";
                            resourceLookUp.EditValue = "";
                            continue;
                        case "ProductVer":
                            var productVersionLookUp = (LookUpEdit)control;
                            productVersionLookUp.Properties.DataSource = new BindingSource();
                            productVersionLookUp.EditValue = "";
                            continue;
                    }
                    SetEditValue(name, "");
                }
            }
        }

        /// <summary>
        /// Runs the fill under Populate, so the values it sets do not mark edits or notify the
        /// form.
        /// </summary>
        public void SetValue(Activity activity, string text, Dictionary<string, string> bors, bool editable = true)
        {
            Populate(() => PopulateEditors(activity, text, bors, editable));
        }

        private void PopulateEditors(Activity activity, string text, Dictionary<string, string> bors, bool editable)
        {
            IsRefresh = false;
            // The guard is reset before the new activity is shown, so dirty state from the
            // previous activity cannot be committed against this one.
            _saveGuard.Reset();
            _resourceCodes = bors;
            _productVersions = _smartGanttForm?.Model.GetProductVersions(activity);
            // Later edits write into the object returned by Clone, while the passed activity is
            // still read for ResourceCode and OperationStatus.
            Activity = (Activity)activity.Clone();
            layoutControlGroup1.Text = text;
            for (int i = 0; i < _columns?.Length; i++)
            {
                var info = _columns[i];
                object obj = Activity;
                string cName = typeof(Activity).Name;
                if (!string.IsNullOrEmpty(info.ClassName))
                {
                    Type? type = Type.GetType(info.ClassName);
                    cName = type?.Name;
                    // Resolves the object that holds this column: a property of the given type
                    // wins, then the result of a method of that type, and otherwise Activity
                    // itself. BaseEdit_EditValueChanged repeats this rule, so both places must
                    // stay in step.
                    var prop = obj.GetPropValue(type);
                    var method = obj.InvokeMethod(type);
                    if (prop == null)
                    {
                        prop = method == null ? Activity : method;
                    }
                    obj = prop;
                }
                string name = cName + info.Code;
                BaseEdit control = GetControl(name);
                if (control != null)
                {
                    // A property that is missing or null is shown as an empty string.
                    object v = obj.GetPropValue(info.Code) ?? "";
                    SetEditValue(name, v);
                    if (info.Code == "Quantity" && activity.OperationStatus == 9)
                    {
                        layoutControl1.Items.FindByName(cName + info.Code + "LayoutControlItem").Text = QuantityName;
                    }
                    if (info.Code == "ResourceCode")
                    {
                        string code = activity.ResourceCode;
                        // The current code is added with itself as its display text, so the lookup
                        // can show it even when the caller's list lacks it.
                        if (!_resourceCodes.ContainsKey(code))
                        {
                            _resourceCodes.Add(code, code);
                        }
                        var resourceLookUp = (LookUpEdit)control;
                        resourceLookUp.Properties.DataSource = new BindingSource(_resourceCodes, null);
                        resourceLookUp.Properties.DisplayMember = ResourceCodeDisplay;
                        resourceLookUp.Properties.ValueMember = "Key";
                        resourceLookUp.EditValue = code;
                    }
                    if(info.Code == "ProductVer")
                    {
                        var productVersionLookUp = (LookUpEdit)control;
                        if(_productVersions == null)
                        {
                            // When no product versions are available, the lookup is emptied and
                            // the fill goes on with the remaining columns.
                            productVersionLookUp.Properties.DataSource = new BindingSource();
                            productVersionLookUp.EditValue = "";
                        }
                        else
                        {
                            // The lookup's data source is a new list copied from the set, and the
                            // editor then selects the activity's current product version.
                            productVersionLookUp.Properties.DataSource = _productVersions.ToList();
                            productVersionLookUp.EditValue = Activity.GetProductVer();
                        }
                    }
                    // Editability is worked out again on every fill, because it depends on whether
                    // the activity is read-only and on the editable argument.
                    control.ReadOnly = !IsEditable(info.Code, editable);
                }
            }
        }

        /// <summary>
        /// Searches layoutControl1 recursively and casts the first match to BaseEdit. GetBaseEdit
        /// instead searches the whole user control and returns null when a match is not a BaseEdit.
        /// </summary>
        private BaseEdit? GetControl(string name) 
        {
            Control[] controls = layoutControl1.Controls.Find(name, true);
            if (controls == null || !controls.Any())
            {
                return null;
            }
            return (BaseEdit)controls.First();
        }

        public void SetPressCtrlKey(bool press)
        {
            BaseEdit? control = GetControl("PressCtrlKeyCheckBox");
            if (control == null)
            {
                return;
            }
            control.EditValue = press;
        }

        /// <summary>
        /// Returns false when the checkbox has not been added; otherwise it casts the checkbox's
        /// EditValue straight to bool.
        /// </summary>
        public bool GetPressCtrlKey()
        {
            BaseEdit? control = GetControl("PressCtrlKeyCheckBox");
            if (control == null)
            {
                return false;
            }
            return (bool)control.EditValue;
        }

        /// <summary>
        /// MemoEdit editors get text built from the value. Every other editor receives the value as
        /// is, except the fix start time, where an unset date is shown as empty.
        /// </summary>
        private void SetEditValue(string editName, object value)
        {
            string cName;
            BaseEdit control = GetBaseEdit(editName);
            if (control == null)
            {
                return;
            }
            if (control.GetType() == typeof(MemoEdit))
            {
                var memoEdit = (MemoEdit)control;
                cName = typeof(Activity).Name;
                // cName is always "Activity" here, so column info is found only for editor names
                // built from that prefix; other memos take the ToString path below.
                DetailedColumn? info = _columns?.Where(a => cName + a.Code == editName).FirstOrDefault();
                // An empty value clears the memo, so no earlier activity's text stays shown.
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    memoEdit.Text = string.Empty;
                    return;
                }
                if (info != null && info.Type == "List")
                {
                    if (info.Code == "BomCoproducts")
                    {
                        var list = (List<BomCoproduct>)value;
                        // Each coproduct becomes one line, for example "Bolt (A12)", and the lines
                        // are joined with CRLF.
                        value = string.Join("\r\n", list.Select(coItem => $"{coItem.ItemName} ({coItem.ItemId})"));
                        control.EditValue = value;
                        return;
                    }
                    var cols = (List<string>)value;
                    memoEdit.Text = string.Join(Environment.NewLine, cols);
                    return;
                }
                memoEdit.Text = value.ToString();
                return;
            }
            // The change handler passes FixStartTime.GetValueOrDefault(), so a null start time
            // arrives here as DateTime.MinValue and clears the editor.
            if(editName == "ActivityFixStartTime" && value.Equals(DateTime.MinValue))
            {
                control.EditValue = null;
                return;
            }
            control.EditValue = value;
        }

        private BaseEdit? GetBaseEdit(string editName)
        {
            Control[] controls = this.Controls.Find(editName, true);
            return controls?.FirstOrDefault() as BaseEdit;
        }

        /// <summary>
        /// Writes a user edit into Activity or into the sub-object named by the column's ClassName.
        /// It then applies side effects for specific fields and marks the edit pending.
        /// </summary>
        private void BaseEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (sender == null) return;
            var edit = (BaseEdit)sender;
            object value = edit.EditValue;
            string code = edit.Tag?.ToString() ?? string.Empty;
            if (Activity == null)
            {
                return;
            }
            if (!ActivityPropertyAutoSavePolicy.IsUserEdit(IsUpdate, _populating))
            {
                return;
            }
            if (DetailedColumn.Find(_columns, code)?.Type == "List")
            {
                return;
            }
            object obj = Activity;
            // ClassName from _editColumns takes priority over the one in _columns; when neither
            // gives a value, the property is on Activity itself.
            string className = RecalculationColumn.Find(_editColumns, code)?.ClassName ?? DetailedColumn.Find(_columns, code)?.ClassName;
            if (!string.IsNullOrEmpty(className))
            {
                Type type = Type.GetType(className);
                var prop = obj.GetPropValue(type);
                var method = obj.InvokeMethod(type);
                if (prop == null)
                {
                    prop = method == null ? Activity : method;
                }
                obj = prop;
            }
            object propValue = obj.GetPropValue(code);
            // Skips edits that change nothing. This also stops the loops started by the
            // SetEditValue calls below: the echoed editor fires this handler again, finds the
            // property already equal to the value, and returns.
            if (propValue == null && value == null || Equals(propValue, value))
            {
                return;
            }
            // A cleared editor writes an empty string rather than null.
            obj.SetPropValue(code, value ?? "");
            switch (code)
            {
                case EntityConstants.MoQuantity:
                case EntityConstants.MoMakeQuantity:
                case nameof(Activity.MoDescription):
                    Activity.SetMoUpdated(true);
                    break;
                case nameof(Activity.ApplyFixStartTime):
                    // Turning ApplyFixStartTime on or off shows the stored start time again; a
                    // null start time becomes MinValue and clears the date editor.
                    SetEditValue("ActivityFixStartTime", Activity.FixStartTime.GetValueOrDefault());
                    ApplyAutoFixedOnFixStartTime(Activity);
                    break;
                case nameof(Activity.FixStartTime):
                    // Entering a start time implies applying it, so the flag and its checkbox are
                    // set to match.
                    Activity.ApplyFixStartTime = true;
                    SetEditValue("ActivityApplyFixStartTime", Activity.ApplyFixStartTime);
                    ApplyAutoFixedOnFixStartTime(Activity);
                    break;
            }
            // IsFixed itself is excluded, so the user can still clear fixed after it was set
            // automatically.
            if (_autoFixedOnEdit && code != nameof(Activity.IsFixed))
            {
                Activity.SetFixed(true);
                SetEditValue("ActivityIsFixed", Activity.IsFixed);
            }
            if (_editColumns != null)
            {
                bool isRecalculate = RecalculationColumn.Find(_editColumns, code)?.Recalculate ?? false;
                if (isRecalculate)
                {
                    IsRefresh = true;
                }
            }
            // The sub-object's Updated flag is set only after the guard and the form have been
            // marked, and only when a ClassName redirected the write.
            Activity.Updated = true;
            _saveGuard.MarkDirty();
            MarkGanttModified();
            if (!string.IsNullOrEmpty(className))
            {
                obj.SetPropValue(nameof(Activity.Updated), true);
            }
        }

        /// <summary>
        /// Refreshes the IsFixed checkbox only when SyncFixedWithFixStartTime returns true. The
        /// form's AutoFixedOnFixStartTime setting is passed in, and false is passed when there is
        /// no form.
        /// </summary>
        private void ApplyAutoFixedOnFixStartTime(Activity activity)
        {
            if (activity.SyncFixedWithFixStartTime(_smartGanttForm?.AutoFixedOnFixStartTime == true))
            {
                SetEditValue("ActivityIsFixed", activity.IsFixed);
            }
        }

        /// <summary>
        /// Does nothing without a form or when the model is already dirty. Otherwise the policy
        /// decides, from the save-on-data-save setting, editability and monitoring mode, whether to
        /// put the form into modify mode.
        /// </summary>
        private void MarkGanttModified()
        {
            if (_smartGanttForm == null || _smartGanttForm.Model.Dirty)
            {
                return;
            }
            if (!ActivityPropertyAutoSavePolicy.ShouldMarkModified(
                    _smartGanttForm.SystemConfig.SaveActivityPropertyOnDataSave,
                    _smartGanttForm.IsEditable,
                    _smartGanttForm.MonitoringMode))
            {
                return;
            }
            _smartGanttForm.SetModifyMode(true);
        }

        public void SetImagePanelControlVisible(bool visible)
        {
            imagePanelControl.Visible = visible;
        }

        public void SetImagePanelControlHeight(int height)
        {
            imagePanelControl.Height = height;
        }

        /// <summary>
        /// Exposes the bottom image panel and its picture box so callers can size them and load
        /// images; the designer hides the panel at first.
        /// </summary>
        public PanelControl GetImagePanelControl()
        {
            return imagePanelControl;
        }

        public PictureBox GetPictureBox1()
        {
            return pictureBox1;
        }

        /// <summary>
        /// true if Activity has edits that have not yet been pushed via ActivityPropertyEdit.
        /// View-local: not persisted to Activity fields.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasPendingEdit =>
            ActivityPropertyAutoSavePolicy.HasCommittablePendingEdit(Activity != null, IsUpdate, _saveGuard.IsDirty);

        /// <summary>
        /// 저장 전 현재 포커스된 편집기 값을 확정합니다(콤보박스 검증).
        /// </summary>
        public void CommitFocusedEditor()
        {
            // DoValidate pushes typed but unaccepted text into EditValue. That runs the change
            // handler and can mark the guard dirty, so call this before TryCommitPendingEdit.
            if (layoutControl1.ActiveControl is BaseEdit editor)
            {
                editor.DoValidate();
            }
        }

        /// <summary>저장/차단 결과 확인용; 영속 필드 아님.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long EditingActivityId => Activity?.Id ?? 0L;

        /// <summary>
        /// 잠긴 작업에는 커밋하지 않습니다.
        /// </summary>
        public bool TryCommitPendingEdit()
        {
            // Commit order: nothing pending returns false, then a locked activity is discarded,
            // then the guard must allow the save. EndSave always receives the result, including
            // false when there is no form or the call throws.
            if (Activity == null || !HasPendingEdit)
            {
                return false;
            }
            if (Activity.IsLockedDuration(
                    _smartGanttForm?.SystemConfig.UseParameterLockedDuration,
                    _smartGanttForm?.Model.GetLockedDuration()))
            {
                DiscardLockedActivityEditAndNotify();
                return false;
            }
            if (!_saveGuard.TryBeginSave())
            {
                return false;
            }
            bool ok = false;
            try
            {
                ok = _smartGanttForm?.ActivityPropertyEdit(Activity, IsRefresh) ?? false;
            }
            finally
            {
                _saveGuard.EndSave(ok);
            }
            return ok;
        }

        private void DiscardLockedActivityEditAndNotify()
        {
            // The edit is discarded only when the policy allows it for the save-on-data-save
            // setting; otherwise the pending edit stays dirty and the method returns.
            if (_smartGanttForm == null || !ActivityPropertyAutoSavePolicy.ShouldDiscardUncommittableEdit(_smartGanttForm.SystemConfig.SaveActivityPropertyOnDataSave))
            {
                return;
            }
            // The id is read first, and the view for that id is then refreshed before the
            // notification is shown.
            long activityId = EditingActivityId;
            DiscardPendingEdit();
            _smartGanttForm.RefreshActivityProperty(activityId);
            _smartGanttForm.PopupInformationNotification("LockedActivityPropertyEditCanceled");
        }

        /// <summary>잠긴 편집을 저장하지 않고 버퍼만 비웁니다 — Activity는 유지(토스트용 Code 조회).</summary>
        public void DiscardPendingEdit()
        {
            // Clears only the refresh flag and the guard, so HasPendingEdit turns false while
            // Activity stays available.
            IsRefresh = false;
            _saveGuard.Reset();
        }

        /// <summary>조회 전용 작업으로 전환할 때 저장하지 않는 편집 버퍼를 지웁니다.</summary>
        public void ClearEditBuffer()
        {
            // With Activity null, the change handler ignores further edits, HasPendingEdit becomes
            // false and EditingActivityId returns 0.
            Activity = null;
            _hasUncommittedEditorInput = false;
            DiscardPendingEdit();
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // The save button takes the same path as external commits; its result is not shown to
            // the user.
            TryCommitPendingEdit();
        }

        /// <summary>
        /// Disposes the designer container; the editors created at runtime sit in layoutControl1
        /// rather than in this container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: propertyPanelControl fills the panel and holds layoutControl1, whose
        /// root stacks the editor group above the right-aligned save button, while
        /// imagePanelControl is docked at the bottom and starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            layoutControl1 = new LayoutControl();
            simpleButton1 = new SimpleButton();
            Root = new LayoutControlGroup();
            layoutControlGroup1 = new LayoutControlGroup();
            layoutControlItem1 = new LayoutControlItem();
            panelControl1 = new PanelControl();
            propertyPanelControl = new PanelControl();
            imagePanelControl = new PanelControl();
            pictureBox1 = new PictureBox();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)Root).BeginInit();
            ((ISupportInitialize)layoutControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((ISupportInitialize)propertyPanelControl).BeginInit();
            propertyPanelControl.SuspendLayout();
            ((ISupportInitialize)imagePanelControl).BeginInit();
            imagePanelControl.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(simpleButton1);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(2, 2);
            layoutControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(840, 537, 648, 400);
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(146, 166);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            // 
            // simpleButton1
            // 
            simpleButton1.Location = new System.Drawing.Point(38, 132);
            simpleButton1.Name = "simpleButton1";
            simpleButton1.Size = new System.Drawing.Size(96, 22);
            simpleButton1.StyleController = layoutControl1;
            simpleButton1.TabIndex = 3;
            simpleButton1.Text = "저장";
            simpleButton1.Click += simpleButton1_Click;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup1, layoutControlItem1 });
            Root.Name = "Root";
            Root.Size = new System.Drawing.Size(146, 166);
            Root.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.AppearanceGroup.Font = new System.Drawing.Font("맑은 고딕", 12F, System.Drawing.FontStyle.Bold);
            layoutControlGroup1.AppearanceGroup.FontStyleDelta = System.Drawing.FontStyle.Bold;
            layoutControlGroup1.AppearanceGroup.Options.UseFont = true;
            layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new System.Drawing.Size(126, 120);
            layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            layoutControlGroup1.Text = "정보";
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.ContentHorzAlignment = DevExpress.Utils.HorzAlignment.Far;
            layoutControlItem1.Control = simpleButton1;
            layoutControlItem1.Location = new System.Drawing.Point(0, 120);
            layoutControlItem1.MaxSize = new System.Drawing.Size(100, 26);
            layoutControlItem1.MinSize = new System.Drawing.Size(31, 26);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(126, 26);
            layoutControlItem1.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // panelControl1
            // 
            panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelControl1.Controls.Add(propertyPanelControl);
            panelControl1.Controls.Add(imagePanelControl);
            panelControl1.Dock = DockStyle.Fill;
            panelControl1.Location = new System.Drawing.Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(150, 188);
            panelControl1.TabIndex = 1;
            // 
            // propertyPanelControl
            // 
            propertyPanelControl.Controls.Add(layoutControl1);
            propertyPanelControl.Dock = DockStyle.Fill;
            propertyPanelControl.Location = new System.Drawing.Point(0, 0);
            propertyPanelControl.Name = "propertyPanelControl";
            propertyPanelControl.Size = new System.Drawing.Size(150, 170);
            propertyPanelControl.TabIndex = 2;
            // 
            // imagePanelControl
            // 
            imagePanelControl.Controls.Add(pictureBox1);
            imagePanelControl.Dock = DockStyle.Bottom;
            imagePanelControl.Location = new System.Drawing.Point(0, 170);
            imagePanelControl.Name = "imagePanelControl";
            imagePanelControl.Size = new System.Drawing.Size(150, 18);
            imagePanelControl.TabIndex = 4;
            imagePanelControl.Visible = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Location = new System.Drawing.Point(2, 2);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(146, 14);
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;
            // 
            // ActivityProperty
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelControl1);
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "ActivityProperty";
            Size = new System.Drawing.Size(150, 188);
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)Root).EndInit();
            ((ISupportInitialize)layoutControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((ISupportInitialize)propertyPanelControl).EndInit();
            propertyPanelControl.ResumeLayout(false);
            ((ISupportInitialize)imagePanelControl).EndInit();
            imagePanelControl.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
