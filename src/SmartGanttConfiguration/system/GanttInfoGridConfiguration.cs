/*
 * Info grid settings: grid settings keyed by name, plus filter and highlight condition lists, all
 * starting empty.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// 간트 정보 그리드 설정.
/// </summary>
public class GanttInfoGridConfiguration
{
    public Dictionary<string, GridSettings> GridSettings { get; set; } = new();
    public List<FilterConditionInfo> FilterSettings { get; set; } = new();
    public List<HighlightConditionInfo> HighlightSettings { get; set; } = new();
}
