namespace SmartGanttConfiguration.system;

/// <summary>
/// 최신 시나리오 열기 버튼의 조회 기준.
/// </summary>
public enum OpenLatestScenarioBtnCriteria
{
    Latest = 0,
    OperationSchedule = 1,
    op = OperationSchedule,
    RunPlan = 2,
}
