/*
 * Node layer settings added on top of LayerInfo: shape, filter value, height, line, fill pattern,
 * offsets and icon placement.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// 모양, 조건 값, 위치를 가진 층.
/// </summary>
public partial class NodeLayerInfo : LayerInfo
{
    public string ShapeName { get; set; } = string.Empty;
    public string FilterValue { get; set; } = string.Empty;
    public int Height { get; set; } = 500;
    public int LineThickness { get; set; } = 1;
    public BorderDashStyle LineType { get; set; } = BorderDashStyle.Solid;
    public FillPatternType FillPattern { get; set; } = FillPatternType.ForwardDiagonal;
    public int HorizontalOffset { get; set; }
    public int VerticalOffset { get; set; }
    public TaskIconPlacement IconPlacement { get; set; } = TaskIconPlacement.Right;

    /// <summary>
    /// Turns an empty filter value into null so callers have one case to test for "no filter"; a
    /// non-empty value is returned as it is.
    /// </summary>
    public string GetFilterValue() => string.IsNullOrEmpty(FilterValue) ? null : FilterValue;

    public TaskIconPlacement GetIconPlacement() => IconPlacement;
}
