/*
 * Edits a caller's list of layouts in a dialog, where each layout is a name plus an ordered list
 * of division keys. The grid shows one row per layout from a DataTable with Id and Name columns.
 * The focused grid row decides which layout the buttons act on: GetSelectedId reads that row's Id,
 * and each handler finds the Layouts entry with that id. Each change of focus rebuilds both list
 * boxes through SetSelectLayout. Add, remove, rename and reorder actions write straight into the
 * Layouts objects, so the caller's list holds the result without a separate save step.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System.Data;
using SmartGanttConfiguration;
using SyncPlanLite.util;
using SyncPlanLite.view.control;

namespace SyncPlanLite.view.form
{
    public partial class ModifyLayoutForm : EscForm
    {
        /// <summary>
        /// The layouts list is stored by reference, so every later change here also changes the
        /// caller's list.
        /// </summary>
        public ModifyLayoutForm(ControlTextExtender textExtender, int selectId, List<Layouts> layouts, Dictionary<string, int> divisionCodes)
        {
            InitializeComponent();
            SelectLayoutId = selectId;
            Layouts = layouts;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            textExtender.UpdateControl(this, "EditLayout");
            textExtender.UpdateControl(layoutNameGroupControl, "LayoutName");
            textExtender.UpdateControl(selectedDivisionCodeGroupControl, "SelectedDivisionCode");
            textExtender.UpdateControl(allDivisionCodeGroupControl, "AllDivisionCode");
            textExtender.UpdateControl(buttonPanel, "Ok", "Cancel", "Save", "Save");
            upBtn.Hint = textExtender.GetString("ToUpperOfSelectedDivision");
            downBtn.Hint = textExtender.GetString("ToLowerOfSelectedDivision");
            addBtn.Hint = textExtender.GetString("AddDivision");
            removeBtn.Hint = textExtender.GetString("RemoveDivision");
            addLayoutBtn.Hint = textExtender.GetString("AddLayout");
            removeLayoutBtn.Hint = textExtender.GetString("AddSelectedLayout");

            // The "unassigned" key is dropped here, so SelectLayout never offers it in the
            // available list.
            DivisionCodes = divisionCodes
                .Where(r => r.Key != "unassigned")
                .ToDictionary(r => r.Key, r => r.Value);
        }

        public Dictionary<string, int> DivisionCodes { get; set; }

        public int SelectLayoutId { get; set; } = -1;

        public List<Layouts> Layouts { get; set; } = [];

        /// <summary>
        /// The grid rows are filled from Layouts first, so that LocateByValue can find
        /// SelectLayoutId among them; a value of -1 or lower skips the initial focus and list
        /// refresh.
        /// </summary>
        private void ModifyLayoutForm_Load(object sender, EventArgs e)
        {
            if (Layouts.Count > 0)
            {
                var dt = (DataTable)gridControl.DataSource;
                foreach (var layout in Layouts)
                {
                    dt.Rows.Add(layout.LayoutId, layout.Name);
                }
            }

            if (SelectLayoutId <= -1)
            {
                return;
            }

            gridView.FocusedRowHandle = gridView.LocateByValue("Id", SelectLayoutId);
            SetSelectLayout();
        }

        private void AddLayoutBtn_ItemClick(object sender, EventArgs e)
        {
            var dt = (DataTable)gridControl.DataSource;
            // The new id is one more than the highest existing id, or 1 when there are no layouts.
            // The grid row is added but not focused, so SetSelectLayout refreshes the boxes for
            // whichever row already has focus.
            var name = "새 레이아웃";
            // The id is one more than the highest existing id. With ids 1, 2, 3 the new id is 4,
            // and the name gets "4" appended.
            var id = Layouts.Select(l => l.LayoutId).DefaultIfEmpty(0).Max() + 1;
            name = $"{name}{id}";
            dt.Rows.Add(id, name);

            // DisplayOrder starts empty, so this layout initially shows every division key as
            // available.
            Layouts.Add(new Layouts { LayoutId = id, Name = name, DisplayOrder = [] });
            SetSelectLayout();
        }

        /// <summary>
        /// A layout with a non-empty DisplayOrder fills the selected box with that order. A missing
        /// layout, or one with a null or empty order, puts every key in the available box.
        /// </summary>
        private void SetSelectLayout()
        {
            var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
            if (layout?.DisplayOrder != null && layout.DisplayOrder.Count > 0)
            {
                SelectLayout(layout.Name, layout.DisplayOrder);
            }
            else
            {
                SelectLayout(GetSelectedName(), []);
            }
        }

        /// <summary>
        /// Returns 0 when no row is focused (negative handle), and lookups with 0 then match only a
        /// layout whose id is 0.
        /// </summary>
        private int GetSelectedId()
        {
            var rowHandle = gridView.FocusedRowHandle;
            if (rowHandle >= 0)
            {
                return (int)gridView.GetRowCellValue(rowHandle, "Id");
            }

            return 0;
        }

        private string GetSelectedName()
        {
            var rowHandle = gridView.FocusedRowHandle;
            return gridView.FocusedRowHandle >= 0 ? gridView.GetRowCellValue(rowHandle, "Name").ToString() ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// The Layouts entry is removed before the grid row, because GetSelectedId reads the id
        /// from the row that is still focused. Once the table is empty, both list boxes are
        /// cleared.
        /// </summary>
        private void RemoveLayoutBtn_ItemClick(object sender, EventArgs e)
        {
            if (gridView.SelectedRowsCount <= 0) return;
            var dt = (DataTable)gridControl.DataSource;

            var selectedId = GetSelectedId();
            var idx = Layouts.FindIndex(l => l.LayoutId == selectedId);
            Layouts.RemoveAt(idx);

            gridView.DeleteSelectedRows();

            if (IsEmpty(dt))
            {
                ClearModifyLayoutForm();
            }
        }

        private void ClearModifyLayoutForm()
        {
            resourceListBox.Items.Clear();
            selectResourceListBox.Items.Clear();
        }

        private static bool IsEmpty(DataTable source) => source.Rows.Count == 0;

        /// <summary>
        /// Example: DivisionCodes {A:2, B:1, C:3} and layout [C] give a selected box of [C] and an
        /// available box of [B, A], sorted by value. The layout's own order is kept as it is, and
        /// the first available key is preselected so Add works at once.
        /// </summary>
        private void SelectLayout(string layoutName, List<string> layout)
        {
            selectResourceListBox.Items.Clear();
            resourceListBox.Items.Clear();

            var selectedLayout = new List<string>();

            if (layout.Count > 0)
            {
                selectedLayout = layout;
            }

            selectResourceListBox.Items.AddRange(selectedLayout.ToArray());

            var unSelectedLayout = new List<string>();
            if (DivisionCodes.Count > 0)
            {
                // diffKey is a lazy query, so it is evaluated again by Any and by each Contains
                // call below.
                var diffKey = DivisionCodes
                    .OrderBy(r => r.Value)
                    .Select(r => r.Key)
                    .Except(layout);

                if (diffKey.Any())
                {
                    unSelectedLayout = DivisionCodes
                        .Where(r => diffKey.Contains(r.Key))
                        .OrderBy(r => r.Value)
                        .Select(d => d.Key)
                        .ToList();
                }
            }
            resourceListBox.Items.AddRange(unSelectedLayout.ToArray());

            if (resourceListBox.Items.Count > 0)
                resourceListBox.SetSelected(0, true);
        }

        /// <summary>
        /// Moves the selected available key to the end of the layout's order and of the selected
        /// box. Selecting index+1 before removing the item keeps the selection in place: with
        /// [A,B,C] and A selected, B is selected and A is removed, so B sits at index 0 and stays
        /// selected.
        /// </summary>
        private void AddBtn_ItemClick(object sender, EventArgs e)
        {
            if (resourceListBox.SelectedIndex <= -1) return;

            var item = (string)resourceListBox.SelectedItem;
            if (string.IsNullOrEmpty(item)) return;

            var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
            if (layout != null)
            {
                // DisplayOrder can be null on layouts passed in, so it is created on first use.
                layout.DisplayOrder ??= [];
                layout.DisplayOrder.Add(item);
            }
            
            selectResourceListBox.Items.Add(item);

            if (resourceListBox.Items.Count > resourceListBox.SelectedIndex + 1)
                resourceListBox.SetSelected(resourceListBox.SelectedIndex + 1, true);

            resourceListBox.Items.Remove(item);
        }

        /// <summary>
        /// The same selection step as in Add applies here. The returned key is appended to the end
        /// of the available list, not placed back by its value order.
        /// </summary>
        private void RemoveBtn_ItemClick(object sender, EventArgs e)
        {
            if (selectResourceListBox.SelectedIndex <= -1) return;

            var index = selectResourceListBox.SelectedIndex;
            var item = (string)selectResourceListBox.SelectedItem;

            var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
            layout?.DisplayOrder?.Remove(item);

            if (selectResourceListBox.Items.Count > selectResourceListBox.SelectedIndex + 1)
                selectResourceListBox.SetSelected(selectResourceListBox.SelectedIndex + 1, true);

            selectResourceListBox.Items.Remove(item);
            resourceListBox.Items.Add(item);
        }

        /// <summary>
        /// Moves the item up by removing and reinserting it, so [A,B,C] with C selected becomes
        /// [A,C,B]. DisplayOrder is then rebuilt from the box contents, so the list box defines the
        /// stored order. Index 0 does nothing.
        /// </summary>
        private void UpBtn_ItemClick(object sender, EventArgs e)
        {
            if (selectResourceListBox.SelectedIndex <= -1) return;

            var index = selectResourceListBox.SelectedIndex;
            var item = selectResourceListBox.SelectedItem.ToString()!;

            if (index > 0)
            {
                selectResourceListBox.Items.RemoveAt(index);
                selectResourceListBox.Items.Insert(index - 1, item);
                selectResourceListBox.SetSelected(index - 1, true);

                var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
                if (layout == null) return;

                layout.DisplayOrder = selectResourceListBox.Items.Cast<string>().ToList();
            }
        }

        /// <summary>
        /// Mirror of UpBtn_ItemClick: [A,B,C] with A selected becomes [B,A,C], and the last item
        /// does not move.
        /// </summary>
        private void DownBtn_ItemClick(object sender, EventArgs e)
        {
            if (selectResourceListBox.SelectedIndex <= -1) return;

            var index = selectResourceListBox.SelectedIndex;
            var item = selectResourceListBox.SelectedItem.ToString()!;

            if (index < selectResourceListBox.Items.Count - 1)
            {
                selectResourceListBox.Items.RemoveAt(index);
                selectResourceListBox.Items.Insert(index + 1, item);
                selectResourceListBox.SetSelected(index + 1, true);

                var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
                if (layout == null) return;

                layout.DisplayOrder = selectResourceListBox.Items.Cast<string>().ToList();
            }
        }

        /// <summary>
        /// Changes are already stored in Layouts, so rebuilding the boxes on each focus change
        /// loses no edits.
        /// </summary>
        private void GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            SetSelectLayout();
        }

        /// <summary>
        /// Only the Name column is visible, so e.Value is taken as the new name of the focused
        /// row's layout.
        /// </summary>
        private void GridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var layout = Layouts.Find(l => l.LayoutId == GetSelectedId());
            if (layout == null) return;

            layout.Name = e.Value.ToString() ?? "";
        }
    }
}
