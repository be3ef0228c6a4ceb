/*
 * Holds the monitoring mode settings: the scenario criterion (segment by default), then the
 * scenario name, version and segment, all empty strings by default, and the left-table setting.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// 모니터링 모드 설정.
/// </summary>
public class MonitoringModeConfiguration
{
    public MonitorScenarioCriteria MonitorScenarioCriteria { get; set; } = MonitorScenarioCriteria.SEGMENT;
    public string ScenarioName { get; set; } = string.Empty;
    public string ScenarioVersion { get; set; } = string.Empty;
    public string Segment { get; set; } = string.Empty;
    public GanttLeftTableConfiguration LeftTable { get; set; } = new();
}
