/*
 * Configures how Gantt bars are drawn: label and tooltip text, which fields hold start, end and
 * progress, caption font and colour rules, and the layers drawn on top of a bar. Every layer
 * defaults to a new instance, and only the campaign layer starts hidden.
 */
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 간트 막대(노드) 설정.
/// </summary>
public partial class GanttNodeConfiguration
{
    public string LabelText { get; set; } = string.Empty;
    public string ToolTipText { get; set; } = string.Empty;
    public string ActivityFilterColumn { get; set; } = string.Empty;
    /// <summary>
    /// The start and end field names default to StartTime and EndTime, while the progress field
    /// name defaults to empty.
    /// </summary>
    public string StartFieldName { get; set; } = "StartTime";
    public string EndFieldName { get; set; } = "EndTime";
    public string ProgressFieldName { get; set; } = string.Empty;
    public bool ExistPrepareTime { get; set; } = true;
    public bool ExistTeardownTime { get; set; } = true;
    public bool SetPrepareTeardownTimeDash { get; set; }
    /// <summary>
    /// Opacity defaults to 90 and layer height to 500, the same height NodeLayerInfo uses by
    /// default.
    /// </summary>
    public int ProgressLayerOpacity { get; set; } = 90;
    public int ProgressLayerHeight { get; set; } = 500;

    public bool UseLabelFont { get; set; }
    public string LabelFontName { get; set; } = string.Empty;
    public int LabelFontSize { get; set; } = 9;
    public bool LabelFontBold { get; set; }
    public CaptionHorizontalAlignment CaptionHorizontalAlignment { get; set; } = CaptionHorizontalAlignment.Left;
    public CaptionLinePlacement CaptionLinePlacement { get; set; } = CaptionLinePlacement.Center;
    public string CaptionDefaultColorText { get; set; } = "Black";
    public bool UseCaptionColorRules { get; set; }
    /// <summary>
    /// The rule list starts as an empty array, and UseCaptionColorRules is a separate switch from
    /// it.
    /// </summary>
    public CaptionColorRuleInfo[] CaptionColorRules { get; set; } = [];

    public NodeLayerInfo ProgressLayer { get; set; } = new();
    public NodeLayerInfo FixedLayer { get; set; } = new();
    public NodeLayerInfo FixedStartTimeLayer { get; set; } = new();
    public NodeLayerInfo ApprovalStatusLayer { get; set; } = new();
    public NodeLayerInfo IsParallelLayer { get; set; } = new();
    public NodeLayerInfo IsViolationLayer { get; set; } = new();
    public NodeLayerInfo SplitSetLayer { get; set; } = new();
    public LayerInfo DescriptionTextLayer { get; set; } = new();
    public LayerInfo PlannerNoteTextLayer { get; set; } = new();
    /// <summary>
    /// The only layer created with Visible set to false; the others keep LayerInfo's own default.
    /// </summary>
    public CampaignDisplayInfo CampaignDisplayLayer { get; set; } = new() { Visible = false };

    /// <summary>
    /// These accessors return the stored enum values unchanged.
    /// </summary>
    public CaptionHorizontalAlignment GetCaptionHorizontalAlignment() => CaptionHorizontalAlignment;

    public CaptionLinePlacement GetCaptionLinePlacement() => CaptionLinePlacement;
}
