namespace SmartGanttConfiguration.info;

/// <summary>
/// 휴식/비가동 구간 표시 방식. SyncGantt 쪽 같은 이름 열거형과 값이 같아야 한다 (ConfigStyleMapping).
/// </summary>
public enum NonWorkingDisplayMode
{
    None,
    Hatch,
    Fill,
}
