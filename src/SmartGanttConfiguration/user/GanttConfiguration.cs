/*
 * Holds one user's Gantt screen settings: label and tooltip texts with flags that choose the
 * system texts instead (on by default), the time scale and zoom (100 by default), precedence
 * display ("click" by default), overlay, campaign and non-working-time display, editing and popup
 * switches, calendars, font colours and division colours. Every string starts empty except the two
 * font colours, which start null, and the two tri-state texts, which start as
 * UserConfiguration.TriStateSystem.
 */
namespace SmartGanttConfiguration.user;

/// <summary>
/// 간트 화면의 사용자 설정.
/// </summary>
public class GanttConfiguration
{
    public string LabelText { get; set; } = string.Empty;
    public bool UseSystemLabelText { get; set; } = true;
    public string ToolTipText { get; set; } = string.Empty;
    public bool UseSystemToolTipText { get; set; } = true;
    public string TimeScale { get; set; } = string.Empty;
    public int TimeScaleUnitWidth { get; set; }
    public int ZoomFactor { get; set; } = 100;
    public string SyncTimeScaleLevel { get; set; } = string.Empty;
    public double SyncTimeScalePixelsPerUnit { get; set; }
    public string PrecedenceShowMethod { get; set; } = "click";
    public bool NodesOverlaid { get; set; }
    public bool UnassignedNodesOverlaid { get; set; }
    public bool CampaignSingleRow { get; set; }
    public bool HideNonWorking { get; set; }
    public bool ShowHiddenSeams { get; set; }
    public bool IsMoveAloneByPressTheCtrl { get; set; }
    public bool AssignActivityFixStartTime { get; set; }
    public bool ShowTooltipAtMouseOver { get; set; } = true;
    public bool ShowResourceTooltipAtMouseOver { get; set; } = true;
    public bool ShowPopupAtMoveActivity { get; set; }
    public bool ShowPopupAtModifyingTime { get; set; }
    public bool PerformanceReporting { get; set; }
    // True / False / System
    public string ShowActivityProperty { get; set; } = UserConfiguration.TriStateSystem;
    public string ShowMultiDataGrid { get; set; } = UserConfiguration.TriStateSystem;
    public string BreakCalendar { get; set; } = string.Empty;
    public string HolidayCalendar { get; set; } = string.Empty;
    public string DescriptionFontColor { get; set; }
    public string PlannerNoteFontColor { get; set; }
    /// <summary>
    /// Never null on a new object, so GetColor can be called on it straight away.
    /// </summary>
    public DivisionColorConfiguration Colors { get; set; } = new();
}
