namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 글자 줄의 세로 위치.
/// </summary>
public enum CaptionLinePlacement
{
    Top,
    Center,
    Bottom,
}
