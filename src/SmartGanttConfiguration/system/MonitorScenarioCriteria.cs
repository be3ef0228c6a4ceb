namespace SmartGanttConfiguration.system;

/// <summary>
/// 모니터링 모드의 시나리오 선택 기준 (지정한 이름과 버전, 또는 세그먼트의 최신).
/// </summary>
public enum MonitorScenarioCriteria
{
    NAME_AND_VERSION = 0,
    Designated = NAME_AND_VERSION,
    SEGMENT = 1,
    Segment = SEGMENT,
}
