using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 리본 메뉴 설정.
/// </summary>
public class RibbonSystemConfiguration
{
    // 이름에 Visible 이 들어간 속성은 같은 이름의 리본 항목 표시 여부가 된다 (SettingsModule.SetRibbonMenuVisible).
    public bool CalcInvBtnVisible { get; set; } = true;
    public bool ChangeActivityColorWarningVisible { get; set; }
    public bool CurveSearchGroupVisible { get; set; } = true;
    public bool HighlightBarButtonGroupVisible { get; set; } = true;
    public bool HumanResourceGroupVisible { get; set; } = true;
    public bool FontVisible { get; set; } = true;
    public CodeNameInfo[] ColorInfos { get; set; } = [];
    public CodeNameInfo[] MoveWorkInfos { get; set; } = [];
    public OpenLatestScenarioBtnCriteria OpenLatestScenarioBtnCriteria { get; set; } = OpenLatestScenarioBtnCriteria.Latest;
}
