/*
 * Shows a read-only summary of the logged-in user's permissions in two grids. The constructor
 * localizes captions through the text extender. It fills the access-right grid with a full-access
 * row, then one row per entry of each dictionary property of the user's AccessData, optionally
 * limited to codes marked visible in configuration. It fills the role-permission grid with three
 * fixed role rows. Values pass through GetTextExtenderValue so stored codes appear as localized
 * text. When the role grid loads, both grids are best-fit and the form widens by any amount the
 * access-right columns overflow.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.view.form;

public partial class AccessRightForm : EscForm
{
    private readonly SmartGanttForm _smartGanttForm;

    public AccessRightForm(SmartGanttForm smartGanttForm, ControlTextExtender extender, SystemConfiguration systemConfiguration, GanttModel ganttModel) : base(typeof(AccessRightForm))
    {
        InitializeComponent();

        accessRightGrid.ShowAutoFilterRow = false;
        rolePermissionGrid.ShowAutoFilterRow = false;

        _smartGanttForm = smartGanttForm;

        Text = extender.GetString("PermissionInfo");
        extender.UpdateControl(accessRightGroupControl, ["DataAccessRight"]);
        extender.UpdateControl(rolePermissionGroupControl, ["RolePermission"]);
        // Must be set before the grids are filled, because both fill methods read _textExtender.
        _textExtender = extender;

        SetAccessRightGrid(systemConfiguration, ganttModel);
        SetRolePermissionGrid(systemConfiguration, ganttModel.LoginUser?.RolePermission);
    }

    private void SetAccessRightGrid(SystemConfiguration systemConfiguration, GanttModel ganttModel)
    {
        // Row values added below follow this column order: category, object, raw access and final
        // access.
        ActivityDataGridColumn[] columns = [
            new("Criteria", null, null, "String", null, 150, true, true, true, null),         // 구분
            new("Object", null, null, "String", null, 80, true, true, false, null),          // 대상
            new("Type", "TypeColumn", null, "String", null, 80, true, true, false, null),     // 형태
            new("FinalAccess", null, null, "String", null, 80, true, true, false, null)       // 최종권한
        ];

        accessRightGrid.Initialize(_smartGanttForm, systemConfiguration, columns, _textExtender, []);

        var accessRightGridDataTable = accessRightGrid.DataSource;
        accessRightGridDataTable.BeginLoadData();
        // The first row summarizes full access and leaves the Object and FinalAccess cells empty.
        accessRightGridDataTable.Rows.Add([_textExtender?.GetString("FullAccessRight") ?? "FullAccessRight", "", GetTextExtenderValue(ganttModel.FullAccessRight), ""]);

        var visibleCodeSet = GetVisibleCodeSet(systemConfiguration);
        if (ganttModel.LoginUser?.AccessData != null)
        {
            // Each AccessData property name serves both as the localization key for the category
            // and as the code checked against the visible set.
            foreach (var type in typeof(AccessData).GetProperties())
            {
                var key = type.Name;
                // An empty visible set means no filtering, so every property is listed; otherwise
                // only properties whose name is in the set.
                if (visibleCodeSet.Any() && !visibleCodeSet.Contains(key))
                {
                    continue;
                }

                var category = _textExtender?.GetString(key);
                // A property value that is null or not a Dictionary<string, string> falls back to
                // an empty collection and adds no rows.
                foreach (var pair in type.GetValue(ganttModel.LoginUser.AccessData) as Dictionary<string, string> ?? [])
                {
                    // The model derives the final access from the raw value; both are shown
                    // localized side by side.
                    var finalAccess = ganttModel.GetFinalAccess(pair.Value);
                    accessRightGridDataTable.Rows.Add([category, pair.Key, GetTextExtenderValue(pair.Value), GetTextExtenderValue(finalAccess)]);
                }
            }
        }
        accessRightGridDataTable.EndLoadData();

        accessRightGrid.DataSource = accessRightGridDataTable;
        // Index 3 is the FinalAccess column from the column order above.
        accessRightGrid.Columns[3].ToolTip = GetTextExtenderValue("FinalAccessToolTip");
        accessRightGrid.AllowCellMerge(true);
    }

    private static HashSet<string> GetVisibleCodeSet(SystemConfiguration systemConfiguration)
    {
        // A missing configuration section or row list yields an empty set, which turns the filter
        // off.
        return systemConfiguration.AccessRightForm?.AccessRightGridRows == null
            ? []
            : systemConfiguration.AccessRightForm.AccessRightGridRows.Where(a => a.Visible).Select(a => a.Code).ToHashSet();
    }

    private void SetRolePermissionGrid(SystemConfiguration systemConfiguration, RolePermission? rolePermission)
    {
        ActivityDataGridColumn[] columns = [
            new("Criteria", null, null, "String", null, 150, true, true, false, null),         // 구분
            new("Type", "TypeColumn", null, "String", null, 240, true, true, false, null)    // 형태
        ];

        rolePermissionGrid.Initialize(_smartGanttForm, systemConfiguration, columns, _textExtender, []);

        // With no role permission the grid stays empty, but the tooltip and cell merging are still
        // set up.
        if (rolePermission != null)
        {
            var rolePermissionGridDataTable = rolePermissionGrid.DataSource;
            rolePermissionGridDataTable.BeginLoadData();
            rolePermissionGridDataTable.Rows.Add([_textExtender?.GetString("SmartGantt") ?? "SmartGantt", GetTextExtenderValue(rolePermission.SmartGantt)]);
            rolePermissionGridDataTable.Rows.Add([_textExtender?.GetString("ScenarioPublished") ?? "ScenarioPublished", GetTextExtenderValue(rolePermission.ScenarioPublished)]);
            rolePermissionGridDataTable.Rows.Add([_textExtender?.GetString("ScenarioConfirm") ?? "ScenarioConfirm", GetTextExtenderValue(rolePermission.ScenarioConfirm)]);
            rolePermissionGridDataTable.EndLoadData();
            rolePermissionGrid.DataSource = rolePermissionGridDataTable;
        }

        toolTip.SetToolTip(rolePermissionGroupControl, GetTextExtenderValue("PermissionIndependentToolTip"));
        rolePermissionGrid.AllowCellMerge(true);
    }

    /// <summary>
    /// Null yields an empty string, as does a missing text extender; otherwise the value's string
    /// form is the lookup key.
    /// </summary>
    private string GetTextExtenderValue(Object? value)
    {
        return value == null ? string.Empty : _textExtender?.GetString(value.ToString() ?? string.Empty) ?? string.Empty;
    }

    /// <summary>
    /// Wired to the role grid's Load event; the overflow is never negative, so the form can only
    /// grow wider here.
    /// </summary>
    private void ActivityDataGrid_Load(Object sender, EventArgs e)
    {
        accessRightGrid.BestFitColumns();
        rolePermissionGrid.BestFitColumns();
        ClientSize = new Size(ClientSize.Width + GetAccessRightGridOverWidth(), ClientSize.Height);
    }

    /// <summary>
    /// Adds a fixed allowance of 45 to the column widths; e.g. columns of 150, 80, 80 and 80 give
    /// 435, and a grid width of 336 returns 99, widening a 360 form to 459.
    /// </summary>
    private int GetAccessRightGridOverWidth()
    {
        var gridWidth = accessRightGrid.Width;
        var gridViewWidth = 45;

        foreach (var column in accessRightGrid.Columns)
        {
            gridViewWidth += column.Width;
        }
        if (gridWidth < gridViewWidth)
        {
            return gridViewWidth - gridWidth;
        }

        return 0;
    }
}
