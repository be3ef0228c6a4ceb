namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 채우기 무늬. SyncGantt 쪽 열거형과 값이 같아야 한다.
/// </summary>
public enum FillPatternType
{
    None,
    ForwardDiagonal,
    BackwardDiagonal,
    Cross,
}
