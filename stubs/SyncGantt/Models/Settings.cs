// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Models, the chart's
// settings objects as the program sets them: bar style and fill patterns, captions, status icons,
// guide lines, highlights (overlap, split set, campaign, movable resources), resize snapping, wheel
// shortcuts, tooltips, resource grid columns, fonts and the strip messages. The chart uses the ones
// that decide what is drawn where (colours, patterns, captions, icons, guide lines, highlights,
// snapping, wheel); fonts and the finer look are plain properties. Written from the program's callers.
using SkiaSharp;

namespace SyncGantt.Models;

public enum BorderDashStyle
{
    Solid,
    Dash,
    Dot,
    DashDot,
    DashDotDot,
}

public enum GuideLineDashStyle
{
    Solid,
    Dash,
    Dot,
    DashDot,
    DashDotDot,
}

public enum FillPatternType
{
    None,
    ForwardDiagonal,
    BackwardDiagonal,
    Cross,
    DiagonalCross,
    Horizontal,
    Vertical,
}

public enum NonWorkingDisplayMode
{
    None,
    Hatch,
    Fill,
}

public class TaskBarStyle
{
    public float BorderWidth { get; set; } = 1f;
    public SKColor BorderColor { get; set; } = new SKColor(60, 60, 60);
    public BorderDashStyle BorderDashStyle { get; set; }
    public FillPatternType FillPattern { get; set; }
    public SKColor PatternForegroundColor { get; set; } = new SKColor(0, 0, 0, 100);

    public TaskBarStyle Clone() => (TaskBarStyle)MemberwiseClone();
}

/// <summary>How non-working time of a row is drawn.</summary>
public class NonWorkingSegmentStyle
{
    public NonWorkingDisplayMode DisplayMode { get; set; }
    public SKColor Color { get; set; } = new SKColor(0, 0, 0, 24);

    public NonWorkingSegmentStyle Clone() => (NonWorkingSegmentStyle)MemberwiseClone();
}

public enum CaptionOverflowMode
{
    Ellipsis,
    Clip,
}

public enum TaskCaptionHorizontalAlignment
{
    Left,
    Center,
    Right,
}

public enum TaskCaptionVerticalAlignment
{
    Top,
    Center,
    Bottom,
}

/// <summary>One caption line of a bar; the chart writes the task name with it.</summary>
public class TaskCaptionItem
{
    public TaskCaptionHorizontalAlignment HorizontalAlignment { get; set; }
    public TaskCaptionVerticalAlignment VerticalAlignment { get; set; } = TaskCaptionVerticalAlignment.Center;
    public string ColorHex { get; set; } = "#000000";
    public bool IsItalic { get; set; }

    public TaskCaptionItem Clone() => (TaskCaptionItem)MemberwiseClone();
}

public class NarrowBarCaptionSettings
{
    /// <summary>A bar narrower than this gets its caption beside it instead of inside.</summary>
    public float MinInsideWidthPx { get; set; } = 24f;

    public NarrowBarCaptionSettings Clone() => (NarrowBarCaptionSettings)MemberwiseClone();
}

public class TaskCaptionSettings
{
    public List<TaskCaptionItem> Items { get; set; } = new List<TaskCaptionItem> { new TaskCaptionItem() };
    public CaptionOverflowMode OverflowMode { get; set; }
    public NarrowBarCaptionSettings NarrowBar { get; set; } = new NarrowBarCaptionSettings();

    public TaskCaptionSettings Clone() => new TaskCaptionSettings
    {
        Items = Items.Select(i => i.Clone()).ToList(),
        OverflowMode = OverflowMode,
        NarrowBar = NarrowBar.Clone(),
    };
}

public enum TaskStatusIconSourceType
{
    BuiltIn,
    File,
}

/// <summary>Where a status icon sits on its bar.</summary>
public enum TaskStatusIconPlacement
{
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
}

/// <summary>A marker on a bar. The chart draws it as a dot in <see cref="TintColorHex"/>; the
/// source (a file path or a built-in name) is held only.</summary>
public class TaskIconInfo
{
    public TaskStatusIconSourceType SourceType { get; set; }
    public string Source { get; set; } = string.Empty;
    public TaskStatusIconPlacement Placement { get; set; } = TaskStatusIconPlacement.Right;
    public string TintColorHex { get; set; } = "#000000";
    /// <summary>Higher first, nearest the bar edge.</summary>
    public int Priority { get; set; }
}

public class TaskStatusIconSettings
{
    public float DefaultScaleRatio { get; set; } = 1f;
    public float MinIconPx { get; set; } = 8f;

    public TaskStatusIconSettings Clone() => (TaskStatusIconSettings)MemberwiseClone();
}

/// <summary>A vertical line at a date across the rows.</summary>
public class GuideLine
{
    public DateTime Date { get; set; }
    public SKColor Color { get; set; } = new SKColor(128, 128, 128);
    public float StrokeWidth { get; set; } = 1f;
    public GuideLineDashStyle DashStyle { get; set; }
    public string Label { get; set; } = string.Empty;
}

/// <summary>Marks the time where bars of one row overlap.</summary>
public class OverlapHighlightSettings
{
    public bool Enabled { get; set; }
    public SKColor Color { get; set; } = new SKColor(255, 0, 0);
}

/// <summary>The border drawn around the bars of the split set the code highlights.</summary>
public class SplitSetBorderSettings
{
    public bool Enabled { get; set; }
    public SKColor Color { get; set; } = new SKColor(255, 140, 0);
    public float StrokeWidth { get; set; } = 2f;
    public BorderDashStyle DashStyle { get; set; }
    /// <summary>Pixels the border reaches above and below the bar.</summary>
    public float VerticalOverflow { get; set; }
}

public enum CampaignBandDock
{
    Top,
    Bottom,
}

public enum CampaignBandColorMode
{
    Solid,
    /// <summary>A colour per campaign id.</summary>
    Random,
}

/// <summary>A thin band on the bars that belong to a campaign.</summary>
public class CampaignHighlightSettings
{
    public bool Enabled { get; set; }
    public CampaignBandDock Dock { get; set; }
    public CampaignBandColorMode ColorMode { get; set; }
    public SKColor SolidColor { get; set; } = new SKColor(0, 128, 0);
}

public enum MovableResourceSetCombineMode
{
    Intersection,
    Union,
}

/// <summary>Which rows are lit as places a task may move to (from the chart's
/// MovableResourceResolver), while dragging, while pinned and in the grid while selected.</summary>
public class MovableResourceHighlightSettings
{
    public bool Enabled { get; set; }
    public bool ShowWhileDragging { get; set; } = true;
    public bool ShowWhilePinned { get; set; } = true;
    public bool ShowInGridWhileSelected { get; set; }
    public bool TintNonMovableRowsWhileDragging { get; set; }
    public bool TintNonMovableRowsWhilePinned { get; set; }
    public MovableResourceSetCombineMode MultiTaskCombineMode { get; set; }

    public MovableResourceHighlightSettings Clone() => (MovableResourceHighlightSettings)MemberwiseClone();
}

public enum TimeSnapMode
{
    None,
    /// <summary>The dragged edge lands on a multiple of the step from midnight.</summary>
    Absolute,
    /// <summary>The edge moves by whole steps.</summary>
    Relative,
}

/// <summary>Snapping of a resized edge while <see cref="Modifier"/> is held.</summary>
public class ResizeTimeSnapSettings
{
    public TimeSnapMode Mode { get; set; }
    public Keys Modifier { get; set; } = Keys.Alt;
    public int StepMinutes { get; set; } = 10;
    public bool ApplyToLeftEdge { get; set; }
}

public enum WheelAction
{
    PanVertically,
    PanHorizontally,
    /// <summary>Changes the zoom factor (row height).</summary>
    ZoomVertically,
    /// <summary>Steps the time scale in or out.</summary>
    ZoomTimeScale,
}

/// <summary>What the mouse wheel does for each set of modifier keys.</summary>
public class WheelShortcutSettings
{
    private readonly Dictionary<Keys, WheelAction> _bindings = new Dictionary<Keys, WheelAction>();

    /// <summary>Wheel scrolls rows, Shift+wheel pans time, Ctrl+wheel steps the time scale,
    /// Ctrl+Shift+wheel changes the row zoom.</summary>
    public static WheelShortcutSettings CreateDefault() => new WheelShortcutSettings()
        .Bind(Keys.None, WheelAction.PanVertically)
        .Bind(Keys.Shift, WheelAction.PanHorizontally)
        .Bind(Keys.Control, WheelAction.ZoomTimeScale)
        .Bind(Keys.Control | Keys.Shift, WheelAction.ZoomVertically)
        .Bind(Keys.Alt, WheelAction.ZoomTimeScale);

    public WheelShortcutSettings Bind(Keys modifiers, WheelAction action)
    {
        _bindings[modifiers & Keys.Modifiers] = action;
        return this;
    }

    internal WheelAction? Resolve(Keys modifiers)
        => _bindings.TryGetValue(modifiers & Keys.Modifiers, out var action) ? action : null;
}

public enum ResourceTooltipField
{
    Code,
    Name,
    GroupCode,
    GroupName,
}

public class ResourceTooltipItem
{
    public ResourceTooltipField Source { get; set; }
    public int Order { get; set; }
    public string Label { get; set; }
}

/// <summary>Tooltip of a resource grid row: one "label: value" line per item.</summary>
public class ResourceTooltipSettings
{
    public bool Enabled { get; set; } = true;
    public List<ResourceTooltipItem> Items { get; set; } = new List<ResourceTooltipItem>();
}

/// <summary>A line of the built-in task tooltip; the program passes none and gives the text
/// through the chart's TaskTooltipContentResolver.</summary>
public class TaskTooltipItem
{
}

public class TaskTooltipSettings
{
    public bool Enabled { get; set; } = true;
    public List<TaskTooltipItem> Items { get; set; } = new List<TaskTooltipItem>();
}

public enum ResourceGridField
{
    Division,
    ResourceNumber,
    Name,
    Quantity,
}

/// <summary>A column of the resource grid: a resource field, or an extra value by key.</summary>
public class ResourceGridColumn
{
    public ResourceGridField? Field { get; set; }
    public string ExtraKey { get; set; }
    public string HeaderText { get; set; }
    public int Width { get; set; } = 100;
}

/// <summary>Font of a part of the chart; a plain setting.</summary>
public class GanttFontStyle
{
    public string FontFamily { get; set; }
    public float FontSize { get; set; }
    public bool? IsBold { get; set; }
}

/// <summary>Fonts of the grid, the time header and the captions; plain settings.</summary>
public class GanttFontSettings
{
    public GanttFontStyle GridCell { get; set; }
    public GanttFontStyle GridHeader { get; set; }
    public GanttFontStyle TimelineHeader { get; set; }
    public GanttFontStyle TaskCaption { get; set; }
}

/// <summary>Header texts of the order and unassigned strips. The unassigned format gets the
/// number of parked tasks as {0}; a placeholder is shown while a strip is empty.</summary>
public class AuxGanttMessages
{
    public string OrderGanttPlaceholderHeaderText { get; set; } = "Same order";
    public string UnassignedGanttPlaceholderHeaderText { get; set; } = "Unassigned — 0";
    public string UnassignedGanttHeaderTextFormat { get; set; } = "Unassigned\n{0}";

    public AuxGanttMessages Clone() => (AuxGanttMessages)MemberwiseClone();
}

public enum TaskMoveMode
{
    /// <summary>Bars of a row overlap each other.</summary>
    Overlaid,
    /// <summary>Bars of a row are meant to sit in lanes; drawn as overlaid here.</summary>
    Laned,
}

public enum InteractionMode
{
    Pointer,
    Panning,
    Link,
}

public enum DependencyDisplayMode
{
    /// <summary>Every link is drawn.</summary>
    All,
    /// <summary>Only the links of the chain through the selected (or highlighted) task.</summary>
    ExpandedTaskChain,
}

public enum DependencyViolationEvaluationMode
{
    /// <summary>The chart judges links from the task dates.</summary>
    Internal,
    /// <summary>The code sets the violation flags.</summary>
    External,
}

/// <summary>Moving a task does not move its successors; the program uses only that.</summary>
public enum SchedulePropagationMode
{
    Disabled,
}

public enum InventoryValueScale
{
    Linear,
    Logarithmic,
}
