namespace SmartGanttConfiguration.system;

/// <summary>
/// 오른쪽 크기 조절 뒤 수량을 정하는 방식.
/// </summary>
public enum RightResizeQuantityModeCriteria
{
    Duration,
    ByScheduleResourceCapacity,
}
