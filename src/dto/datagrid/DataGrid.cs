/*
 * Defines four grid row shapes, each implementing IDataGridRowDto with an Id, a Group defaulting
 * to "ALL" and two highlight flags held as text that defaults to "False". Times and dates are kept
 * as preformatted strings, not DateTime values. Copy uses MemberwiseClone; every property is a
 * string or a value type, so setting a property on the copy leaves the original row unchanged.
 */
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SyncPlanLite.entity;
using System;
using System.Text.Json.Serialization;

namespace SyncPlanLite.dto.datagrid;

/// <summary>
/// Row keyed by item and demand code, with decimal origin and current quantities and integer inv,
/// fix and new quantities that start at zero.
/// </summary>
public class DataGrid1RowDto : IDataGridRowDto
{
    public int Id { get; set; }
    public String Group { get; set; } = "ALL";
    public string item_code { get; set; } = string.Empty;
    public string due_date { get; set; } = string.Empty;
    public string min_start_time { get; set; } = string.Empty;
    public string max_end_time { get; set; } = string.Empty;
    public string customer_name { get; set; } = string.Empty;
    public string demand_code { get; set; } = string.Empty;
    public decimal origin_quantity { get; set; }
    public decimal quantity { get; set; } = 0;

    public int inv_quantity { get; set; } = 0;
    public int fix_quantity { get; set; } = 0;
    public int new_quantity { get; set; } = 0;

    /// <summary>
    /// A text flag, not a bool; it starts as "False", and any other string is simply a different
    /// value.
    /// </summary>
    public string highlight { get; set; } = "False";

    public string highlight2 { get; set; } = "False";


    /// <summary>
    /// The cast always succeeds because MemberwiseClone returns an object of this row's own runtime
    /// type.
    /// </summary>
    public IDataGridRowDto Copy()
    {
        return (DataGrid1RowDto)this.MemberwiseClone();
    }

    /// <summary>
    /// Empty on purpose: every default comes from the property initializers.
    /// </summary>
    public DataGrid1RowDto()
    {

    }
}

/// <summary>
/// Row per activity, keyed by mo_code and a long act_id, with operation, resource and status names
/// and start and end times as text.
/// </summary>
public class DataGrid2RowDto : IDataGridRowDto
{
    public int Id { get; set; }
    public String Group { get; set; } = "ALL";
    public string mo_code { get; set; } = string.Empty;
    public long act_id { get; set; }
    public string item_code { get; set; } = string.Empty;
    public string item_name { get; set; } = string.Empty;
    public string operation_name { get; set; } = string.Empty;
    public string resource_name { get; set; } = string.Empty;
    public string operation_status { get; set; } = string.Empty;
    public string start_time { get; set; } = string.Empty;
    public string end_time { get; set; } = string.Empty;
    public decimal quantity { get; set; } = 0;

    public string highlight { get; set; } = "False";

    public string highlight2 { get; set; } = "False";

    public IDataGridRowDto Copy()
    {
        return (DataGrid2RowDto)this.MemberwiseClone();
    }

    public DataGrid2RowDto()
    {

    }
}

/// <summary>
/// Item row with integer inventory, reservation and wait quantities plus operation code and name;
/// item_type has no initializer and starts at 0.
/// </summary>
public class DataGrid3RowDto : IDataGridRowDto
{
    public int Id { get; set; }
    public String Group { get; set; } = "ALL";
    public string item_code { get; set; } = string.Empty;
    public string item_name { get; set; } = string.Empty;
    public int item_type { get; set; }
    public int inventory_quantity { get; set; }
    public int reservation_quantity { get; set; }
    public int wait_quantity { get; set; } = 0;
    public string operation_code { get; set; } = string.Empty;
    public string operation_name { get; set; } = string.Empty;

    public string highlight { get; set; } = "False";

    public string highlight2 { get; set; } = "False";
    public IDataGridRowDto Copy()
    {
        return (DataGrid3RowDto)this.MemberwiseClone();
    }

    public DataGrid3RowDto()
    {

    }
}

/// <summary>
/// Item row of integer counts (safety_quantity, quantity, the three pegg counts and prod_quantity),
/// all starting at zero.
/// </summary>
public class DataGrid4RowDto : IDataGridRowDto
{
    public int Id { get; set; }
    public String Group { get; set; } = "ALL";
    public string item_code { get; set; } = string.Empty;
    public string item_name { get; set; } = string.Empty;
    public int item_type { get; set; }
    public int safety_quantity { get; set; } = 0;
    public int quantity { get; set; } = 0;
    public int inv_pegg_quantity { get; set; } = 0;
    public int fixed_new_pegg_quantity { get; set; } = 0;
    public int new_pegg_quantity { get; set; } = 0;
    public int prod_quantity { get; set; } = 0;

    public string highlight { get; set; } = "False";

    public string highlight2 { get; set; } = "False";
    public IDataGridRowDto Copy()
    {
        return (DataGrid4RowDto)this.MemberwiseClone();
    }

    public DataGrid4RowDto()
    {

    }
}
