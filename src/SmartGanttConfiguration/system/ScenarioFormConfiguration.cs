namespace SmartGanttConfiguration.system;

/// <summary>
/// 시나리오 화면 설정.
/// </summary>
public class ScenarioFormConfiguration
{
    public bool ShowScenarioFormAfterLogin { get; set; } = true;
}
