namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 위 상태 아이콘의 위치. SyncGantt 쪽 같은 이름 값으로 바뀐다.
/// </summary>
public enum TaskIconPlacement
{
    Left,
    Right,
}
