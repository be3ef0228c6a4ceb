namespace SmartGanttConfiguration.info;

/// <summary>
/// 그리드 열의 요약 (합계 등).
/// </summary>
public class SummaryInfo
{
    /// <summary>
    /// Count, Sum, Min, Max, Average, None (SummaryInfoExtensions).
    /// </summary>
    public string Type { get; set; } = "None";

    /// <summary>
    /// AllRows, Selection, Mixed.
    /// </summary>
    public string Mode { get; set; } = "AllRows";
}
