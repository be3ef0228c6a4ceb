/*
 * A column of a user-defined grid, adding table binding, editing, formula and summary settings to
 * BaseColumn.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// 사용자 정의 그리드의 열.
/// </summary>
public class ColumnInfo : BaseColumn
{
    public string TableName { get; set; }

    /// <summary>
    /// TableName 테이블의 실제 열 이름. 없으면 Code.
    /// </summary>
    public string PhysicalColumn
    {
        // For example, with Code "Qty" and no physical name set this returns "Qty"; an empty
        // string falls back to Code as well.
        get => string.IsNullOrEmpty(_physicalColumn) ? Code : _physicalColumn;
        set => _physicalColumn = value;
    }

    private string _physicalColumn;
    public bool Visible { get; set; } = true;
    public int Width { get; set; } = 100;
    public bool Editable { get; set; }
    public string EditorType { get; set; }
    public bool IsFormula { get; set; }
    public string FormulaExpression { get; set; }
    public string ResultType { get; set; }
    public string SumFormat { get; set; }
    public SummaryInfo Summary { get; set; }

    /// <summary>
    /// True only for the four numeric TypeCodes, so "Int" counts while "Float", which maps to
    /// String, does not.
    /// </summary>
    public bool IsNumericType() => GetColumnTypeCode() is TypeCode.Int32 or TypeCode.Int64 or TypeCode.Double or TypeCode.Decimal;
}
