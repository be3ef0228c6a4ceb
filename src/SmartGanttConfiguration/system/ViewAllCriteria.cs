namespace SmartGanttConfiguration.system;

/// <summary>
/// 전체 보기의 범위 (전체 스케줄, 또는 읽기 전용 작업을 뺀 스케줄).
/// </summary>
public enum ViewAllCriteria
{
    schedule = 0,
    Schedule = schedule,
    sch_exRO = 1,
    ExcludeReadOnly = sch_exRO,
}
