using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.user;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control.gantt;

/// <summary>
/// The core of the legacy Gantt control: the names of what it sets up in the chart (data tables,
/// layers, maps, filters, tables, date lines, time scales, histograms, calendars), setting that up
/// from the system configuration, and the selection, time scale and view calls the charts and the
/// form use. The other parts forward the chart's own properties, methods and events.
/// </summary>
public partial class BaseGantt
{
    #region Names

    /// <summary>
    /// Prefix that turns a configured alignment ("Left", "Center", "Right") into the name of a
    /// VcFormatFieldAlignment member.
    /// </summary>
    public const string VcFormatFieldPrefixes = "VcFormatFieldAlignment_";

    /// <summary>
    /// The order and unassigned charts draw over time scales of their own, named with this prefix
    /// before the main chart's time scale name.
    /// </summary>
    public const string DivisionTimeScalePrefixes = "Division";

    // Node layers (BaseNodeGantt); the progress layer is also the name of the progress field.
    public const string BaseLayerName = "Base";
    public const string StartedLayerName = "Started";
    public const string PrepareLayerName = "Prepare";
    public const string TeardownLayerName = "Teardown";
    public const string ProgressLayerName = EntityConstants.Progress;
    public const string OverlapLayerName = "Overlap";
    public const string TextLayerName = "Text";

    // Links: the violation link is drawn by the precedence field of the same name.
    public const string StandardLinkName = "StandardLink";
    public const string ViolationLinkName = EntityConstants.IsViolation;
    public const string VisiblePrecedenceFilterName = "VisiblePrecedence";
    public const string ViolationPrecedenceFilterName = "ViolationPrecedence";

    /// <summary>Flags are kept in the data fields as bool.ToString() text.</summary>
    public const string TrueComparisonValue = "True";
    public const string FalseComparisonValue = "False";

    // Maps: GetMapName puts the type name after the column code.
    public const string ColorMapName = "ColorMap";
    public const string FontMapName = "FontMap";
    public const string GraphicsMapName = "GraphicsMap";
    public const string EditableDivisionFontMapName = "EditableDivisionFontMap";
    public const string ActivityCaptionFontMapName = "ActivityCaptionFontMap";
    public const string DescriptionFontColorMapName = "DescriptionFontColorMap";
    public const string AlternatingRowColorMapName = "AlternatingRowColorMap";
    public const string CalendarGridMapName = "CalendarGridMap";

    // Tables left of the diagram and their formats.
    public const string StandardTableName = "Standard";
    public const string DivisionTableName = "Division";
    public const string StandardTableStandardListCaptionName = "StandardListCaption";
    public const string StandardTableSubtitleName = "Subtitle";

    // Date lines: the names are also the keys of their styles in the system configuration.
    public const string DateLinePlanStartName = "PlanStart";
    public const string DateLineFixDurationName = "FixDuration";
    public const string DateLineLockedDurationName = "LockedDuration";
    public const string DateLineNodeStartName = "NodeStart";
    public const string DateLineNodeEndName = "NodeEnd";

    // Histograms and curves below the diagram.
    public const string HistogramName = "Histogram";
    public const string HistogramLoadCurveName = "Load";
    public const string HistogramBaseLineName = "BaseLine";
    public const string HistogramCurveFillReference1Name = HistogramBaseLineName;
    public const string HistogramCapacityName = "Capacity";
    public const string HistogramCapacity2Name = "Capacity2";
    public const string InventoryChartName = "InventoryChart";
    public const string HumanChartName = "HumanChart";
    public const string HumanChartFixedQuantityName = "FixedQuantity";
    public const string SubResourceChartName = "SubResourceChart";
    public const string CustomChartName = "CustomChart";
    public const string HistogramDoubleOutputFormat = "0.##";
    /// <summary>Largest step of a histogram's numeric scale.</summary>
    public const double HistogramMaxUnit = 100000;

    // Calendars: one per resource (named by its code), the base calendar with the holidays.
    public const string CalendarGridName = "CalendarGrid";
    public const string BaseCalendarName = "BaseCalendar";
    public const string HolidayCalendarName = "Holiday";
    public const string CalendarProfileName = "Holiday";

    /// <summary>
    /// Unit widths of a time scale section, in 1/100 mm per basic unit. A day starts at 12 mm; the
    /// finer scales start at the narrowest width the form allows (75), so zooming switches to
    /// them as soon as the coarser scale is wide enough (GanttControl.OptimizeTimeScale).
    /// </summary>
    public const int DefaultDayUnitWidth = 1200;
    public const int MinimumUnitWidth = 75;
    /// <summary>
    /// Widest minute (about 16 mm): zooming in on the minute scale stops there. It is the narrowest
    /// width plus whole zoom steps (150), so zooming out again comes down to 75 and back to the hour
    /// scale.
    /// </summary>
    public const int MaximumMinuteUnitWidth = MinimumUnitWidth + 10 * 150;

    #endregion

    #region Fields and properties

    protected System.ComponentModel.IContainer components;

    private System.Threading.Timer _nodeClickTimer;
    private bool _isNodeDoubleClick;

    /// <summary>The resource columns of the system configuration, in the order of the Resource table.</summary>
    protected DataTableColumn[] ResourceColumns = [];

    protected ResourceFieldIndex ResourceFieldIndex = new();

    /// <summary>Texts of menus, captions and dialogs; set by the form before Initialize.</summary>
    public ControlTextExtender TextExtender { get; protected set; }

    /// <summary>
    /// The interaction running on the chart (set when one starts or changes); -1 when none runs.
    /// </summary>
    protected VcInInteractionMode InInteractionMode { get; set; } = (VcInInteractionMode)(-1);

    /// <summary>
    /// Whether node changes are reported while the mouse still moves (true) or once the
    /// interaction ends (false, the charts' way).
    /// </summary>
    public bool IsLiveUpdate { get; set; }

    /// <summary>Whether the last node modification went through OnNodeModifying to its end.</summary>
    protected bool ModifyingEnd { get; set; }

    /// <summary>The start of the time scales, as SetTimeScale last set it.</summary>
    public DateTime TimeScaleStartTime { get; protected set; }

    public event EventHandler GanttLoad;

    #endregion

    public BaseGantt()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _nodeClickTimer?.Dispose();
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    private void Gantt_Load(object sender, EventArgs e) => GanttLoad?.Invoke(this, e);

    /// <summary>
    /// The chart's own texts are kept (TextEntrySupplyingEventEnabled is off).
    /// </summary>
    private void TextEntrySupplying(object sender, VcTextEntrySupplyingEventArgs e)
    {
    }

    public virtual void SetTextExtender(ControlTextExtender textExtender) => TextExtender = textExtender;

    #region Initialization

    /// <summary>
    /// Sets up the chart for the system configuration: time scales, tables, histograms, the data
    /// tables with their fields, the maps and the grouping of nodes into rows. Derived charts add
    /// their layers, links, date lines and table formats after this.
    /// </summary>
    public virtual void Initialize(SystemConfiguration systemConfig)
    {
        InitializeTimeScales();
        InitializeTables();
        InitializeHistogramCollection();
        InitializeDataTable(systemConfig.GanttDataTable);
        InitializeMap(systemConfig);
        InitializeGroupLevelLayout();
    }

    /// <summary>The base chart takes nothing from the user settings; BaseNodeGantt takes the colours.</summary>
    public virtual void Initialize(UserConfiguration userConfig)
    {
    }

    /// <summary>The base chart keeps nothing of the system configuration beyond what Initialize set up.</summary>
    public virtual void UpdateSystemConfiguration(SystemConfiguration systemConfig)
    {
    }

    /// <summary>Texts that follow the language; the unassigned chart relabels its row.</summary>
    public virtual void UpdateLocale()
    {
    }

    /// <summary>
    /// One time scale per TimeUnitType (Days, Hours, Minutes, at the index of their value) and the
    /// same again with DivisionTimeScalePrefixes; the days scale is active.
    /// </summary>
    protected virtual void InitializeTimeScales()
    {
        var timeScales = vcGantt.TimeScaleCollection;
        foreach (var prefix in new[] { "", DivisionTimeScalePrefixes })
        {
            foreach (TimeUnitType unit in Enum.GetValues(typeof(TimeUnitType)))
            {
                var section = timeScales.Add(prefix + unit).get_Section(0);
                section.BasicUnit = unit switch
                {
                    TimeUnitType.Days => VcTimeUnit.vcDay,
                    TimeUnitType.Hours => VcTimeUnit.vcHour,
                    _ => VcTimeUnit.vcMinute
                };
                section.UnitWidth = unit == TimeUnitType.Days ? DefaultDayUnitWidth : MinimumUnitWidth;
            }
        }
        timeScales.Active = timeScales.TimeScaleByName(TimeUnitType.Days.ToString());
    }

    /// <summary>
    /// The standard table (column captions and the resource subtitle) and the division table
    /// (one subtitle column) of the order and unassigned charts; the standard table is shown.
    /// </summary>
    protected virtual void InitializeTables()
    {
        var tables = vcGantt.TableCollection;
        var standardTable = tables.Add(StandardTableName);
        standardTable.TableFormatCollection.Add(StandardTableStandardListCaptionName);
        standardTable.TableFormatCollection.Add(StandardTableSubtitleName);
        tables.Add(DivisionTableName).TableFormatCollection.Add(StandardTableSubtitleName);
        tables.Active = standardTable;
    }

    /// <summary>
    /// The load histogram (its load curve first, filled against the base line) and the inventory
    /// chart; the other charts are created by GanttControl. All stay hidden until shown.
    /// </summary>
    protected virtual void InitializeHistogramCollection()
    {
        var histograms = vcGantt.HistogramCollection;
        var histogram = histograms.CreateHistogram(HistogramName);
        histogram.CurveCollection.Add(HistogramLoadCurveName);
        histogram.CurveCollection.Add(HistogramBaseLineName);
        histogram.Visible = false;
        histograms.CreateHistogram(InventoryChartName).Visible = false;
    }

    /// <summary>
    /// The Resource table: a field per resource column, keyed by the resource code, and the field
    /// positions the left table and the maps read.
    /// </summary>
    protected virtual void InitializeDataTable(GanttDataTableConfiguration tableConfiguration)
    {
        ResourceColumns = tableConfiguration.ResourceColumns ?? [];
        CreateDataTable(EntityConstants.Resource, ResourceColumns, EntityConstants.ResourceCode);

        ResourceFieldIndex = new ResourceFieldIndex
        {
            DivisionCode = DetectResourceFieldIndex(EntityConstants.DivisionCode),
            DivisionName = DetectResourceFieldIndex(EntityConstants.DivisionName),
            ResourceCode = DetectResourceFieldIndex(EntityConstants.ResourceCode),
            ResourceName = DetectResourceFieldIndex(EntityConstants.ResourceName),
            DisplayOrder = DetectResourceFieldIndex(EntityConstants.DisplayOrder),
            AlternatingRow = DetectResourceFieldIndex(EntityConstants.AlternatingRow),
            Quantity = DetectResourceFieldIndex(EntityConstants.Quantity),
            NoAutoPlan = DetectResourceFieldIndex(EntityConstants.NoAutoPlan),
            IsEditable = DetectResourceFieldIndex(EntityConstants.IsEditable),
            ResourceType = DetectResourceFieldIndex(EntityConstants.ResourceType),
            ResourceModel = DetectResourceFieldIndex(EntityConstants.ResourceModel),
            Status = DetectResourceFieldIndex(EntityConstants.Status),
            ResAttr01 = DetectResourceFieldIndex(EntityConstants.ResAttr01),
            ResAttr02 = DetectResourceFieldIndex(EntityConstants.ResAttr02),
            ResAttr03 = DetectResourceFieldIndex(EntityConstants.ResAttr03),
            ResAttr04 = DetectResourceFieldIndex(EntityConstants.ResAttr04),
            ResAttr05 = DetectResourceFieldIndex(EntityConstants.ResAttr05),
            ResAttr06 = DetectResourceFieldIndex(EntityConstants.ResAttr06),
            ResAttr07 = DetectResourceFieldIndex(EntityConstants.ResAttr07),
            ResAttr08 = DetectResourceFieldIndex(EntityConstants.ResAttr08),
            ResAttr09 = DetectResourceFieldIndex(EntityConstants.ResAttr09),
            ResAttr10 = DetectResourceFieldIndex(EntityConstants.ResAttr10)
        };
    }

    /// <summary>
    /// A data table with a field per column, typed by the column's type (dates, whole and decimal
    /// numbers, the rest as text). The key field is the named one, else the first.
    /// </summary>
    protected virtual VcDataTable CreateDataTable(string tableName, DataTableColumn[] columns, string keyFieldName = null)
    {
        var table = vcGantt.DataTableCollection.Add(tableName);
        var fields = table.DataTableFieldCollection;
        foreach (var column in columns ?? [])
        {
            var field = fields.Add(column.Code);
            field.Type = column.GetColumnTypeCode() switch
            {
                TypeCode.DateTime => VcDataTableFieldType.vcDateTime,
                TypeCode.Int32 or TypeCode.Int64 => VcDataTableFieldType.vcInteger,
                TypeCode.Double or TypeCode.Decimal => VcDataTableFieldType.vcDouble,
                _ => VcDataTableFieldType.vcAlphanumeric
            };
        }

        var keyCode = keyFieldName ?? columns?.FirstOrDefault()?.Code;
        foreach (VcDataTableField field in fields)
        {
            field.PrimaryKey = field.Name == keyCode;
        }
        return table;
    }

    /// <summary>The map of the resource calendars the calendar grid reads (InitializeCalendars fills it).</summary>
    protected virtual void InitializeMap(SystemConfiguration systemConfig)
    {
        if (vcGantt.MapCollection.MapByName(CalendarGridMapName) == null)
        {
            AddMap(CalendarGridMapName, VcMapType.VsMapType_OutputValues);
        }
        UpdateMapCollection();
    }

    /// <summary>
    /// Nodes fall into one row per value of the activity's resource code, a row per record of the
    /// Resource table; the rows show their resource's calendar.
    /// </summary>
    protected virtual void InitializeGroupLevelLayout()
    {
        var layout = vcGantt.GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0);
        layout.GroupDataFieldIndex = vcGantt.DetectFieldIndex(vcGantt.NodesDataTableName, EntityConstants.ResourceCode);
        layout.CalendarGridName = CalendarGridName;
    }

    /// <summary>Before a scenario is loaded again: nothing stays selected.</summary>
    public virtual void Reset(SystemConfiguration systemConfig)
    {
        ClearSelectNodeIds(true);
    }

    public VcMap AddMap(string mapName, VcMapType mapType)
    {
        var map = vcGantt.MapCollection.Add(mapName);
        map.Type = mapType;
        return map;
    }

    public void UpdateMapCollection() => vcGantt.MapCollection.Update();

    public int DetectResourceFieldIndex(string fieldName) => vcGantt.DetectFieldIndex(EntityConstants.Resource, fieldName);

    #endregion

    #region Records

    /// <summary>
    /// A row of the chart for the resource: its values in the order of the resource columns, the
    /// AlternatingRow field taking the given flag.
    /// </summary>
    public virtual void AddResource(Resource resource, bool alternatingRow)
    {
        var row = ResourceColumns.Select(column => column.Code == EntityConstants.AlternatingRow
            ? alternatingRow.ToString()
            : FieldUtil.GetPropValue(resource, column.Code) ?? "").ToArray();
        vcGantt.DataTableCollection.DataTableByName(EntityConstants.Resource)?.DataRecordCollection.Add(row);
    }

    /// <summary>Adds a record to the named data table unless one with the id is there.</summary>
    public virtual void AddDataRecord(string tableName, string id, object data)
    {
        var records = vcGantt.DataTableCollection.DataTableByName(tableName)?.DataRecordCollection;
        if (records == null || records.DataRecordByID(id) != null)
        {
            return;
        }
        records.Add(data);
    }

    public virtual void DeleteNode(string activityId)
    {
        var node = GetNodeByID(activityId);
        if (node != null)
        {
            vcGantt.DeleteNodeRecord(node.AllData);
        }
    }

    /// <summary>The row of the group (resource) of that name, or null.</summary>
    public virtual VcGroup GetGroup(string groupName)
    {
        var groups = vcGantt.GroupCollection;
        groups.SelectGroups(VcGroupSelectionType.All);
        return groups.FirstOrDefault(g => g.Name == groupName);
    }

    #endregion

    #region Selection

    /// <summary>The marked nodes (the chart's node collection, selected to them).</summary>
    public virtual VcNodeCollection GetSelectedNodeCollection()
    {
        var nodes = vcGantt.NodeCollection;
        nodes.SelectNodes(VcSelectionType.vcMarked);
        return nodes;
    }

    /// <summary>The ids of the marked nodes; GanttControl keeps them in the order of selection.</summary>
    public virtual List<string> GetSelectNodeIds() => GetSelectedNodeCollection().Select(n => n.ID).ToList();

    /// <summary>With marked (the default) the marks on the nodes go too.</summary>
    public virtual void ClearSelectNodeIds(bool marked = true)
    {
        if (!marked)
        {
            return;
        }
        foreach (var node in GetSelectedNodeCollection())
        {
            node.Marked = false;
        }
    }

    /// <summary>Moving a node or its right edge changes its times; started work may not be changed so.</summary>
    public static bool IsModifyingNode(VcModificationTypes modificationType) =>
        modificationType is VcModificationTypes.vcModificationMove or VcModificationTypes.vcModificationResizeRight;

    /// <summary>Whether the user settings ask for the edit form after a resize (time) or a move.</summary>
    public static bool IsShowEditForm(GanttConfiguration ganttConfig, VcModificationTypes modificationType) =>
        modificationType == VcModificationTypes.vcModificationResizeRight
            ? ganttConfig.ShowPopupAtModifyingTime
            : ganttConfig.ShowPopupAtMoveActivity;

    #endregion

    #region Interaction modes

    public void SetPointerMode() => vcGantt.InteractionMode = VcInteractionMode.vcInteractionModePointer;
    public void SetPanningMode() => vcGantt.InteractionMode = VcInteractionMode.vcInteractionModePan;
    public void SetLinkMode() => vcGantt.InteractionMode = VcInteractionMode.vcInteractionModeLink;
    public void SetNodeMode() => vcGantt.InteractionMode = VcInteractionMode.vcInteractionModeNode;
    public void SetBoxMode() => vcGantt.InteractionMode = VcInteractionMode.vcInteractionModeBox;

    /// <summary>Whether nodes may be dragged out of this chart into another one.</summary>
    public void SetEnabledDrag(bool enabled)
    {
        vcGantt.DraggingViaDiagramComponentAllowed = enabled;
        vcGantt.LeavingControlWhileDraggingAllowed = enabled;
    }

    #endregion

    #region Time scale and view

    public VcTimeScale GetActiveTimeScale() => vcGantt.TimeScaleCollection.Active;

    /// <summary>Makes the named time scale active and, for a positive width, sets its section's unit width.</summary>
    public virtual void SetActiveTimeScale(string timeScaleName, short sectionIdx, int unitWidth)
    {
        var timeScale = vcGantt.TimeScaleCollection.TimeScaleByName(timeScaleName);
        if (timeScale == null)
        {
            return;
        }
        vcGantt.TimeScaleCollection.Active = timeScale;
        if (unitWidth > 0)
        {
            timeScale.get_Section(sectionIdx).UnitWidth = unitWidth;
        }
    }

    public void SetActiveTimeScaleUnitWidth(short sectionIdx, int unitWidth)
    {
        GetActiveTimeScale().get_Section(sectionIdx).UnitWidth = unitWidth;
        vcGantt.Update();
    }

    public int GetActiveTimeScaleUnitWidth(short sectionIdx = 0) => GetActiveTimeScale().get_Section(sectionIdx).UnitWidth;

    /// <summary>On the minute time scale a unit is at most MaximumMinuteUnitWidth wide.</summary>
    public int LimitMinuteTimeScaleUnitWidth(int unitWidth) =>
        GetActiveTimeScale()?.Name == TimeUnitType.Minutes.ToString() ? Math.Min(unitWidth, MaximumMinuteUnitWidth) : unitWidth;

    /// <summary>Every time scale runs from start to end.</summary>
    public void SetTimeScale(DateTime start, DateTime end)
    {
        TimeScaleStartTime = start;
        foreach (VcTimeScale timeScale in vcGantt.TimeScaleCollection)
        {
            timeScale.StartDate = start;
            timeScale.EndDate = end;
        }
        vcGantt.Update();
    }

    /// <summary>Shows the date at the left of the diagram; false when it lies outside the time scale.</summary>
    public bool MoveDate(DateTime date)
    {
        var timeScale = GetActiveTimeScale();
        if (timeScale != null && (date < timeScale.StartDate || (timeScale.EndDate > timeScale.StartDate && date > timeScale.EndDate)))
        {
            return false;
        }
        return vcGantt.ScrollToDate(date, VcHorizontalAlignment.vcHorizontalAlignNotSpecified, 0);
    }

    /// <summary>Follows another chart's scrolling to the date, wherever it lies.</summary>
    public void SyncHorizontalScroll(DateTime date) =>
        vcGantt.ScrollToDate(date, VcHorizontalAlignment.vcHorizontalAlignNotSpecified, 0);

    public void SetZoomFactor(short zoomFactor) => vcGantt.Zoom(zoomFactor);

    public void SetLeftTableDiagramWidthRatioEx(double ratio) => vcGantt.LeftTableDiagramWidthRatioEx = ratio;

    /// <summary>Width of a column (from 1) of the table left of the diagram.</summary>
    public void SetLeftTableColumnWith(short index, int width) => vcGantt.LeftTable.set_ColumnWidth(index, width);

    public int GetHeight(VcComponentType componentType)
    {
        int x = 0, y = 0, width = 0, height = 0;
        vcGantt.GetViewComponentSize(componentType, ref x, ref y, ref width, ref height);
        return height;
    }

    public int GetVerticalScrollPosition() =>
        vcGantt.GetCurrentComponentStart(VcComponentType.vcTimelineView, VcScrollOrientation.vcScrollOrientationVertical);

    /// <summary>Scrolls the rows to the position; false when they are there already.</summary>
    public bool ScrollToVerticalPosition(int position)
    {
        if (GetVerticalScrollPosition() == position)
        {
            return false;
        }
        return vcGantt.ScrollComponentStartTo(VcComponentType.vcTimelineView, VcScrollOrientation.vcScrollOrientationVertical, position);
    }

    #endregion
}
