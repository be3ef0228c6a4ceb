/*
 * User-defined grid settings: grid settings keyed by name, filter and highlight condition lists,
 * and an optional serialised layout kept as raw bytes, null until set.
 */
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 사용자 정의 그리드 설정.
/// </summary>
public class CustomUIGridConfiguration
{
    public Dictionary<string, GridSettings> GridSettings { get; set; } = new();
    public List<FilterConditionInfo> FilterSettings { get; set; } = new();
    public List<HighlightConditionInfo> HighlightSettings { get; set; } = new();
    public byte[] LayoutStream { get; set; }
}
