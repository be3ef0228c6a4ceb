namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 글자의 가로 정렬.
/// </summary>
public enum CaptionHorizontalAlignment
{
    Left,
    Center,
    Right,
}
