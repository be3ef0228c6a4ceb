/*
 * Holds the hybrid view's settings: whether it shows, its Gantt mode, a height ratio of 30 by
 * default and its views, empty by default.
 */
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 하이브리드 뷰 설정.
/// </summary>
public class HybridViewConfiguration
{
    public bool Visible { get; set; }
    public bool GanttViewMode { get; set; }
    public int HeightRatio { get; set; } = 30;
    public ViewInfo[] ViewInfos { get; set; } = [];
}
