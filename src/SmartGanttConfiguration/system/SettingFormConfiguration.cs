using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 설정 화면 설정.
/// </summary>
public class SettingFormConfiguration
{
    public DetailedColumn[] DisplayLabelColumns { get; set; } = [];
}
