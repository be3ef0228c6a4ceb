namespace SmartGanttConfiguration.user;

/// <summary>
/// 다중 데이터 그리드의 분할 위치.
/// </summary>
public class MultiDataGridConfiguration
{
    public int SplitterPosition { get; set; }
    public int SplitterPosition1 { get; set; }
    public int SplitterPosition2 { get; set; }
    public int SplitterPosition3 { get; set; }
}
