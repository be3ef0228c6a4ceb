namespace SmartGanttConfiguration.info;

/// <summary>
/// 기준선 선 모양. SyncGantt 쪽 열거형과 값이 같아야 한다.
/// </summary>
public enum GuideLineDashStyle
{
    Solid,
    Dash,
    Dot,
    DashDot,
}
