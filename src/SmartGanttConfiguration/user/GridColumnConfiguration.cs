namespace SmartGanttConfiguration.user;

/// <summary>
/// 작업 그리드의 열 순서와 폭.
/// </summary>
public class GridColumnConfiguration
{
    public Dictionary<string, int> ActivityGridColumnVisibleIndexes { get; set; } = new();
    public Dictionary<string, int> ActivityGridColumnWidths { get; set; } = new();
}
