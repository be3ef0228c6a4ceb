namespace SmartGanttConfiguration.system;

/// <summary>
/// 품목 코드 변경 화면 설정.
/// </summary>
public class ActivityChangeItemCodeFormConfiguration
{
    public class GridColumnInfo
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public int Width { get; set; } = 100;
    }

    /// <summary>
    /// 품목 그리드에 더 보일 열.
    /// </summary>
    public List<GridColumnInfo> GridColumns { get; set; } = new();
}
