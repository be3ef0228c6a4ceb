using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 권한 화면 설정.
/// </summary>
public class AccessRightFormConfiguration
{
    public ViewArg[] AccessRightGridRows { get; set; } = [];
}
