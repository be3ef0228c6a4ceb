namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 테두리 선 모양. SyncGantt 쪽 열거형과 값이 같아야 한다.
/// </summary>
public enum BorderDashStyle
{
    Solid,
    Dash,
    Dot,
    DashDot,
}
