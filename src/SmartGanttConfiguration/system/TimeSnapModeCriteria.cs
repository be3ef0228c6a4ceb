namespace SmartGanttConfiguration.system;

/// <summary>
/// 크기 조절 중 시간 맞춤 방식.
/// </summary>
public enum TimeSnapModeCriteria
{
    None,
    KeyInput,
    Always,
    Absolute,
    Relative,
}
