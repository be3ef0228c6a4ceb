/*
 * Builds and drives a resource filter picker whose chosen resource codes live in the user config's
 * ResourceFilter list. SetResourceFilter fills the look-up with one row per distinct combination
 * of the filter columns' values. The selection-changed handler turns each picked row back into
 * every resource sharing that combination and adds or removes their codes. Closing the drop-down
 * applies the list to the Gantt view. The InitResourceFilter and PreventClose flags carry state
 * between handlers: the first makes the next popup reselect saved codes once, and the second
 * cancels one close request after each mouse-down in the list.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// 자원 필터(GridLookUpEdit) 로직 모듈. SmartGanttForm의 자원 필터 관련 제어 로직을 담당.
/// </summary>
internal sealed class ResourceFilterModule
{
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    private readonly IResourceFilterHost _host;

    public ResourceFilterModule(IResourceFilterHost host)
    {
        _host = host;
    }

    public void SetResourceFilter()
    {
        // Each filter column's Code is used as a Resource property name, both here and in the
        // selection handler.
        List<DataTableColumn> filterColumns = _host.SmartGanttResourceColumns.Where(a => a.Filter).ToList();

        if (filterColumns.Count > 0)
        {
            List<string> columnNames = new List<string>();
            filterColumns.ForEach(i =>
            {
                columnNames.Add(i.Code);
            });

            // Resources with the code "unassigned" are never offered and never enter the filter
            // list.
            List<Resource> allResources = _host.Model.GetResources().FindAll(a => a.ResourceCode != "unassigned");

            List<string> filterColumnNames = filterColumns.Where(c => c.Filter).Select(c => c.Code).ToList();

            // One representative per value combination is kept; a null value counts as an empty
            // string. For example, with filter columns Team and Site, R1 (A, X), R2 (A, X) and R3
            // (B, X) give keys "A|X" and "B|X", so only R1 and R3 are listed.
            List<Resource> resources = allResources
                .GroupBy(r => string.Join("|", filterColumnNames.Select(col => r.GetType().GetProperty(col).GetValue(r)?.ToString() ?? "")))
                .Select(g => g.First())
                .ToList();

            // Columns are cleared before the new source so that PopulateViewColumns rebuilds them
            // from Resource's properties; the loop below then hides every column that is not a
            // filter column.
            _host.RepositoryItemGridLookUpEdit1.View.Columns.Clear();
            _host.RepositoryItemGridLookUpEdit1.DataSource = resources;
            _host.RepositoryItemGridLookUpEdit1.PopulateViewColumns();

            GridView view = _host.RepositoryItemGridLookUpEdit1.View;

            foreach (GridColumn column in view.Columns)
            {
                column.Visible = columnNames.Contains(column.FieldName);
                // Captions come from the "ResourceFilter" text key followed by the field name.
                column.Caption = _host.TextExtender.GetString("ResourceFilter" + column.FieldName);
            }

            view.BestFitColumns();
            // The group panel lets the user group rows, which is what the group-row menu and the
            // popup's expand logic work on.
            view.OptionsView.ShowGroupPanel = true;
            // The next Popup call reselects the saved codes instead of collapsing and expanding
            // groups.
            _host.InitResourceFilter = true;
            // A loaded plan's chart shows the saved filter, as the look-up's text tells.
            repositoryItemGridLookUpEdit1_CloseUp(null, null);
        }
    }

    public void repositoryItemGridLookUpEdit1View_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (!(sender is GridView gridView))
        {
            return;
        }

        List<Resource> resourceList = _host.Model.GetResources().FindAll(a => a.ResourceCode != "unassigned");

        if (resourceList == null || resourceList.Count == 0)
        {
            return;
        }

        List<DataTableColumn> filterColumns = _host.SmartGanttResourceColumns.Where(a => a.Filter).ToList();

        if (filterColumns == null || filterColumns.Count == 0)
        {
            return;
        }

        List<string> columnNames = filterColumns.Select(i => i.Code).ToList();

        // Properties are looked up once per event rather than once per comparison in
        // GetGroupedResources.
        Dictionary<string, System.Reflection.PropertyInfo> propertyCache = columnNames.ToDictionary(
            col => col,
            col => typeof(Resource).GetProperty(col));

        // Finds every resource whose filter-column values match the given one's, compared as
        // strings, so a listed row stands for all resources behind its key.
        List<Resource> GetGroupedResources(Resource resource)
        {
            return resourceList.Where(r => columnNames.All(col =>
                propertyCache[col]?.GetValue(r)?.ToString() == propertyCache[col]?.GetValue(resource)?.ToString())).ToList();
        }

        // A controller row of int.MinValue is handled as a whole-selection change: the list is
        // cleared and rebuilt from every selected data row.
        if (e.ControllerRow == int.MinValue)
        {
            _host.UserConfig.ResourceFilter.Clear();

            for (int i = 0; i < gridView.DataRowCount; i++)
            {
                if (gridView.IsRowSelected(i))
                {
                    if (gridView.GetRow(i) is Resource resource)
                    {
                        foreach (Resource item in GetGroupedResources(resource))
                        {
                            // Contains prevents duplicate codes when two selected rows share
                            // resources.
                            if (!_host.UserConfig.ResourceFilter.Contains(item.ResourceCode))
                            {
                                _host.UserConfig.ResourceFilter.Add(item.ResourceCode);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (gridView.GetRow(e.ControllerRow) is Resource resource)
            {
                List<Resource> groupedResources = GetGroupedResources(resource);

                // For a single row, selecting adds its whole group's codes and deselecting removes
                // them all. For example, unchecking R1 from the example above removes both R1 and
                // R2.
                if (gridView.IsRowSelected(e.ControllerRow))
                {
                    foreach (Resource item in groupedResources)
                    {
                        if (!_host.UserConfig.ResourceFilter.Contains(item.ResourceCode))
                        {
                            _host.UserConfig.ResourceFilter.Add(item.ResourceCode);
                        }
                    }
                }
                else
                {
                    foreach (Resource item in groupedResources)
                    {
                        _host.UserConfig.ResourceFilter.Remove(item.ResourceCode);
                    }
                }
            }
        }
    }

    /// <summary>
    /// SetResourceFilter also calls this directly with null arguments, which are not used.
    /// </summary>
    public void repositoryItemGridLookUpEdit1_CloseUp(object sender, CloseUpEventArgs e)
    {
        // The shown chart keeps the rows of the chosen resources; no choice shows every row.
        _host.SyncGanttView.ApplyResourceFilter(_host.UserConfig.ResourceFilter.Count > 0 ? _host.UserConfig.ResourceFilter : null);
    }

    public void repositoryItemGridLookUpEdit1View_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
        // The custom menu is offered only on group rows; other right-clicks are left alone.
        if (e.HitInfo.InGroupRow)
        {
            GridView view = sender as GridView;
            if (view != null)
            {
                DXPopupMenu menu = new DXPopupMenu();

                menu.Items.Add(new DXMenuItem("그룹 전체 선택", (object s, EventArgs args) =>
                {
                    // The lambda captures the group row handle hit at the moment of the
                    // right-click.
                    SetGroupChecked(view, e.HitInfo.RowHandle, true);
                }));

                menu.Items.Add(new DXMenuItem("그룹 전체 해제", (object s, EventArgs args) =>
                {
                    SetGroupChecked(view, e.HitInfo.RowHandle, false);
                }));

                Control gridControl = view.GridControl;
                // The cursor position is converted to grid-client coordinates so that the menu
                // opens at the pointer.
                System.Drawing.Point pt = gridControl.PointToClient(Control.MousePosition);
                menu.ShowPopup(gridControl, pt);

                // Handled is set by reflection and only when the event args type has such a
                // property.
                e.GetType().GetProperty("Handled")?.SetValue(e, true);
            }
        }
    }

    /// <summary>
    /// One-shot guard: a mouse-down in the list sets PreventClose, so the close request that
    /// follows a click is cancelled and the flag is reset. The next close without a click goes
    /// through.
    /// </summary>
    public void repositoryItemGridLookUpEdit1_QueryCloseUp(object sender, CancelEventArgs e)
    {
        if (_host.PreventClose)
        {
            e.Cancel = true;
            _host.PreventClose = false;
        }
    }

    public void repositoryItemGridLookUpEdit1View_MouseDown(object sender, MouseEventArgs e)
    {
        _host.PreventClose = true;
    }

    public void repositoryItemGridLookUpEdit1_Popup(object sender, EventArgs e)
    {
        GridLookUpEdit gridLookUpEdit = sender as GridLookUpEdit;
        if (gridLookUpEdit == null)
        {
            return;
        }

        GridView gridView = gridLookUpEdit.Properties.View;

        // Only on the first popup after SetResourceFilter are rows whose code is in the saved list
        // selected.
        if (_host.InitResourceFilter)
        {
            for (int i = 0; i < gridView.DataRowCount; i++)
            {
                if (gridView.GetRow(i) is Resource resource)
                {
                    if (_host.UserConfig.ResourceFilter.Contains(resource.ResourceCode))
                    {
                        gridView.SelectRow(i);
                    }
                }
            }

            _host.InitResourceFilter = false;
        }
        else
        {
            // BeginInvoke runs this after the current popup message completes. All groups are
            // collapsed, then each selected row's parent group is expanded; GetParentRowHandle
            // gives InvalidRowHandle for a row outside any group, which is skipped.
            gridLookUpEdit.BeginInvoke(new Action(() =>
            {
                gridView.CollapseAllGroups();

                for (int i = 0; i < gridView.DataRowCount; i++)
                {
                    if (gridView.IsRowSelected(i))
                    {
                        int groupRowHandle = gridView.GetParentRowHandle(i);

                        if (groupRowHandle != GridControl.InvalidRowHandle)
                        {
                            gridView.ExpandGroupRow(groupRowHandle);
                        }
                    }
                }
            }));
        }
    }

    public void repositoryItemGridLookUpEdit1_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
    {
        // An absent config or an empty list shows the plain label; any chosen code shows the
        // filtering label.
        if (_host.UserConfig == null || _host.UserConfig.ResourceFilter == null || _host.UserConfig.ResourceFilter.Count == 0)
        {
            e.DisplayText = _host.TextExtender.GetString("ResourceFilter");
        }
        else
        {
            e.DisplayText = _host.TextExtender.GetString("ResourceFiltering");
        }
    }

    public void ResourceFilterMenuClickEvent()
    {
        // The bar item is clicked first so that the F4 key sent next reaches its editor and opens
        // the drop-down.
        _host.BarEditItem1.PerformClick();
        SendKeys.Send("{F4}");
    }

    /// <summary>
    /// Selects or clears every data row under a group, recursing into nested group rows.
    /// BeginSelection and EndSelection batch the changes, and finally keeps them paired even if a
    /// call throws.
    /// </summary>
    public void SetGroupChecked(GridView view, int groupRowHandle, bool check)
    {
        int childCount = view.GetChildRowCount(groupRowHandle);

        view.BeginSelection();
        try
        {
            for (int i = 0; i < childCount; i++)
            {
                int childHandle = view.GetChildRowHandle(groupRowHandle, i);
                // Negative handles other than group rows are skipped because data rows under a
                // group always have non-negative handles.
                if (childHandle >= 0 || view.IsGroupRow(childHandle))
                {
                    if (view.IsGroupRow(childHandle))
                    {
                        SetGroupChecked(view, childHandle, check);
                    }
                    else
                    {
                        if (check)
                        {
                            view.SelectRow(childHandle);
                        }
                        else
                        {
                            view.UnselectRow(childHandle);
                        }
                    }
                }
            }
        }
        finally
        {
            view.EndSelection();
        }
    }
}
