namespace SmartGanttConfiguration.system;

/// <summary>
/// 수량/시간 계산의 반올림 방식. ROUND 는 반올림, DECREASE 는 내림, 나머지는 올림이다.
/// </summary>
public enum RoundingModeCriteria
{
    // 같은 값의 두 이름은 판마다 다른 이름이다 (001/002).
    WHOLE = 0,
    Round = WHOLE,
    // 반올림
    ROUND = 1,
    OneDecimal = ROUND,
    // 내림
    DECREASE = 2,
    TwoDecimal = DECREASE,
    // 올림
    UpperWhenEndDate = 3,
    스케줄결과 = UpperWhenEndDate,
    ROUNDING = 4,
}
