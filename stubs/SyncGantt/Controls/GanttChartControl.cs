// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Controls.
// GanttChartControl, the Gantt chart: a resource grid on the left, the rows with one bar per task
// over the visible time window on the right, and strips below for the order chain, the unassigned
// (parked) tasks and an auxiliary chart. This part holds the state and the API the program calls:
// loading and changing tasks, resources, links and calendars, the time scale (zoom level, pixels
// per unit, zoom factor, scrolling), selection, settings and the auxiliary data. Drawing is in
// GanttChartControl.Paint.cs, mouse and keys in GanttChartControl.Input.cs. Written from the
// program's callers (view/control/gantt/sync/SyncGanttView.cs and its context menu manager).
using SyncGantt.Components;
using SyncGantt.Models;
using SyncGantt.Models.Events;
using SyncGantt.Models.Progress;
using SyncGantt.Models.Timeline;
using SyncGantt.Services;

namespace SyncGantt.Controls;

/// <summary>Which chart the auxiliary strip shows. The second names are the same charts under the
/// names the gantt module uses.</summary>
public enum AuxChartMode
{
    ResourceHistogram,
    HumanResource,
    InventoryTrend,
    SubResource,
    SCurve,
    ResourceUsageGrid,
    Histogram = ResourceHistogram,
    HumanTime = HumanResource,
    InventoryLevel = InventoryTrend,
    SOfDelay = SCurve,
    ResourceGrid = ResourceUsageGrid,
}

public partial class GanttChartControl : UserControl
{
    internal const int HeaderHeight = 36;
    private const int MaxPixelsPerUnit = 800;
    private const int MinPixelsPerUnit = 2;

    private readonly SplitContainer _split;
    private readonly GanttGridView _grid;
    private readonly GanttCanvas _canvas;
    private readonly HScrollBar _hScroll;
    private readonly GanttStrip _orderStrip;
    private readonly GanttStrip _unassignedStrip;
    private readonly GanttStrip _auxStrip;

    private readonly List<Resource> _resources = new List<Resource>();
    private List<Resource> _shownResources = new List<Resource>();
    private List<int> _resourceFilter;
    private readonly List<GanttTask> _tasks = new List<GanttTask>();
    private readonly Dictionary<int, GanttTask> _taskById = new Dictionary<int, GanttTask>();
    private readonly Dictionary<string, WorkCalendar> _calendars = new Dictionary<string, WorkCalendar>(StringComparer.Ordinal);
    private readonly Dictionary<int, string> _calendarIdByResource = new Dictionary<int, string>();
    private WorkCalendar _baseCalendar;
    private List<GuideLine> _guideLines = new List<GuideLine>();

    private ZoomLevel _zoom = ZoomLevel.Days;
    private int _pixelsPerUnit = DefaultPixelsPerUnit(ZoomLevel.Days);
    private DateTime _viewStart = DateTime.Today;
    private DateTime? _rangeStart;
    private DateTime? _rangeEnd;
    private int _zoomFactor = 100;
    private int _baseRowHeight = 44;
    private double _diagramRatio = 0.25;

    private TaskBarStyle _barStyle = new TaskBarStyle();
    private TaskCaptionSettings _captionSettings = new TaskCaptionSettings();
    private TaskStatusIconSettings _iconSettings = new TaskStatusIconSettings();
    private NonWorkingSegmentStyle _nonWorkingStyle = new NonWorkingSegmentStyle();
    private ProgressBarLayout _progressLayout = new ProgressBarLayout();
    private OverlapHighlightSettings _overlapSettings = new OverlapHighlightSettings();
    private SplitSetBorderSettings _splitSetSettings = new SplitSetBorderSettings();
    private CampaignHighlightSettings _campaignSettings = new CampaignHighlightSettings();
    private MovableResourceHighlightSettings _movableSettings = new MovableResourceHighlightSettings();
    private ResizeTimeSnapSettings _resizeSnap = new ResizeTimeSnapSettings();
    private WheelShortcutSettings _wheel = WheelShortcutSettings.CreateDefault();
    private ResourceTooltipSettings _resourceTooltip = new ResourceTooltipSettings();
    private TaskTooltipSettings _taskTooltip = new TaskTooltipSettings();
    private AuxGanttMessages _auxMessages = new AuxGanttMessages();
    private DependencyDisplayMode _dependencyDisplayMode = DependencyDisplayMode.All;
    private bool _dependencyLinksVisible = true;
    private int? _highlightChainTaskId;
    private string _highlightSplitSet;
    private HashSet<int> _pinnedMovable;
    private bool _alternateRows;
    private Color _alternateRowBackColor = Color.FromArgb(245, 247, 250);
    private bool _selectionGuideLines;
    private bool _showDateBoundaryLines;
    private bool _showGuideLineLabels = true;
    private bool _segmentEnvelopeOutline;
    private bool _prepareTeardownDashed;
    private InteractionMode _interactionMode = InteractionMode.Pointer;

    private IGanttStripRenderer _orderRenderer;
    private IGanttStripRenderer _unassignedRenderer;
    private IAuxChartRenderer _auxRenderer;
    private AuxChartMode _auxMode;

    /// <param name="enableAnimation">Animated scrolling and zooming; a plain setting here.</param>
    public GanttChartControl(bool enableAnimation)
    {
        EnableAnimation = enableAnimation;
        SelectionService = new TaskSelectionService();
        SelectionService.SelectionChanged += (_, e) =>
        {
            GridMovableSet = _movableSettings.ShowInGridWhileSelected ? MovableSetOf(e.SelectedTasks) : null;
            TaskSelectionChanged?.Invoke(this, e);
            RefreshAll();
        };
        UnassignedParking = new UnassignedParking();
        UnassignedParking.Changed += (_, _) =>
        {
            if (UnassignedSelectedTaskId is { } id && UnassignedParking.Find(id) == null)
            {
                SetUnassignedSelection(null);
            }
            UpdateScrollBar();
            RefreshAll();
        };
        UnassignedTaskService = new UnassignedTaskService(UnassignedParking);
        KeyboardHandler = new GanttKeyboardHandler();
        DependencyViolationIcon = new TaskIconInfo
        {
            SourceType = TaskStatusIconSourceType.BuiltIn,
            Source = "violation",
            Placement = TaskStatusIconPlacement.Right,
            TintColorHex = "#E53935",
            Priority = 100,
        };

        _grid = new GanttGridView(this) { Dock = DockStyle.Fill };
        _canvas = new GanttCanvas(this) { Dock = DockStyle.Fill };
        _hScroll = new HScrollBar { Dock = DockStyle.Bottom };
        _hScroll.ValueChanged += (_, _) => OnScrollBarMoved();
        _split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        _split.Panel1.Controls.Add(_grid);
        _split.Panel2.Controls.Add(_canvas);
        _split.Panel2.Controls.Add(_hScroll);
        _split.SplitterMoved += (_, _) =>
        {
            if (_split.Width > 0)
            {
                _diagramRatio = (double)_split.SplitterDistance / _split.Width;
            }
            RefreshAll();
        };
        _orderStrip = new GanttStrip(this, GanttStripKind.Order) { Dock = DockStyle.Bottom, Height = 60 };
        _unassignedStrip = new GanttStrip(this, GanttStripKind.Unassigned) { Dock = DockStyle.Bottom, Height = 60 };
        _auxStrip = new GanttStrip(this, GanttStripKind.Aux) { Dock = DockStyle.Bottom, Height = 120, Visible = false };
        // Docked last is laid out first: the order strip is at the very bottom.
        Controls.Add(_split);
        Controls.Add(_auxStrip);
        Controls.Add(_unassignedStrip);
        Controls.Add(_orderStrip);
        _toolTip = new ToolTip();
        ApplyRowHeight();
    }

    public event EventHandler<TaskSelectionChangedEventArgs> TaskSelectionChanged;
    public event EventHandler<UnassignedTaskSelectionChangedEventArgs> UnassignedTaskSelectionChanged;
    public event EventHandler<ZoomChangedEventArgs> ZoomChanged;
    public event EventHandler<ZoomFactorChangedEventArgs> ZoomFactorChanged;
    public event EventHandler<TaskDoubleClickedEventArgs> TaskDoubleClicked;
    public event EventHandler<TaskModifyingEventArgs> TaskModifying;
    public event EventHandler<TaskModifiedEventArgs> TaskModified;
    public event EventHandler<ContextMenuRequestedEventArgs> ContextMenuRequested;

    public bool EnableAnimation { get; set; }
    public TaskSelectionService SelectionService { get; }
    public UnassignedParking UnassignedParking { get; }
    public UnassignedTaskService UnassignedTaskService { get; }
    public GanttKeyboardHandler KeyboardHandler { get; }
    /// <summary>Keys the chart leaves to the form that hosts it.</summary>
    public ICollection<Keys> HostReservedKeys { get; } = new HashSet<Keys>();
    public TaskMoveMode TaskMoveMode { get; set; }
    /// <summary>The resource histogram counts only the resources of the selected task.</summary>
    public bool FilterResourceHistogramBySelection { get; set; }
    /// <summary>Rows a task may move to; null from the resolver means any row.</summary>
    public Func<GanttTask, IEnumerable<int>> MovableResourceResolver { get; set; }
    public Func<GanttTask, IEnumerable<TaskIconInfo>> TaskIconResolver { get; set; }
    /// <summary>Asked on every move of a dragged bar; a result places the bar there.</summary>
    public Func<DragPreviewRequest, DragPreviewResult?> DragPreviewResolver { get; set; }
    public bool DragPreviewFollowsCalendar { get; set; }
    public Func<GanttTask, string> TaskTooltipContentResolver { get; set; }
    public bool ShowDependencyViolations { get; set; }
    public DependencyViolationEvaluationMode DependencyViolationEvaluationMode { get; set; }
    public SchedulePropagationMode SchedulePropagationMode { get; set; }
    public TaskIconInfo DependencyViolationIcon { get; set; }
    public bool ShowDependencyHighlightAtMouseOver { get; set; }
    /// <summary>The chart has no menu of its own; right-clicks raise ContextMenuRequested.</summary>
    public bool UseBuiltInContextMenu { get; set; }
    /// <summary>A read-only chart selects but does not let bars be dragged.</summary>
    public bool IsReadOnly { get; set; }
    public GanttFontSettings FontSettings { get; private set; } = new GanttFontSettings();
    public TaskStatusIconSettings TaskStatusIconSettings => _iconSettings;
    public TaskCaptionSettings TaskCaptionSettings => _captionSettings;
    public AuxGanttMessages AuxGanttMessages => _auxMessages;
    public int ZoomFactor => _zoomFactor;
    public int? UnassignedSelectedTaskId { get; private set; }
    public int SelectedTaskCount => SelectionService.SelectedTasks.Count;
    public InventoryValueScale InventoryValueScale { get => _inventoryScale; set { _inventoryScale = value; RefreshAll(); } }
    /// <summary>Codes shown by the human resource chart; null shows all.</summary>
    public IReadOnlyCollection<string> HumanResourceVisibleCodes { get => _humanCodes; set { _humanCodes = value; RefreshAll(); } }
    public IReadOnlyCollection<string> SubResourceVisibleCodes { get => _subCodes; set { _subCodes = value; RefreshAll(); } }
    public IReadOnlyCollection<string> InventoryVisibleItemCodes { get => _inventoryCodes; set { _inventoryCodes = value; RefreshAll(); } }

    private InventoryValueScale _inventoryScale;
    private IReadOnlyCollection<string> _humanCodes;
    private IReadOnlyCollection<string> _subCodes;
    private IReadOnlyCollection<string> _inventoryCodes;

    // ---------------------------------------------------------------- tasks and resources

    public GanttGridView GetGanttGridView() => _grid;

    /// <summary>Replaces the rows and the tasks.</summary>
    /// <param name="clearSelection">Clears the selection; otherwise tasks still present stay selected.</param>
    public void LoadResourcesAndTasks(IEnumerable<Resource> resources, IEnumerable<GanttTask> tasks, bool clearSelection)
    {
        _resources.Clear();
        _resources.AddRange(resources ?? Enumerable.Empty<Resource>());
        _tasks.Clear();
        _taskById.Clear();
        foreach (var task in tasks ?? Enumerable.Empty<GanttTask>())
        {
            AddOrReplace(task);
        }
        _pinnedMovable = null;
        _highlightChainTaskId = null;
        if (clearSelection)
        {
            SelectionService.ClearSelection();
        }
        else
        {
            SelectionService.Retain(GetTaskById);
        }
        RebindGrid();
        UpdateScrollBar();
        RefreshAll();
    }

    public IReadOnlyList<Resource> GetResources() => _resources;

    public IReadOnlyList<GanttTask> GetTasks() => _tasks;

    public GanttTask GetTaskById(int taskId) => _taskById.TryGetValue(taskId, out var task) ? task : null;

    /// <summary>Adds the task to the rows, or replaces the one with its id (also a parked one).</summary>
    public void UpsertTask(GanttTask task)
    {
        if (task == null)
        {
            return;
        }
        UnassignedParking.Remove(task.Id);
        AddOrReplace(task);
        SelectionService.Retain(GetTaskById);
        UpdateScrollBar();
        RefreshAll();
    }

    /// <summary>Runs <paramref name="apply"/> on each task (on a row or parked) and redraws.</summary>
    /// <param name="propagateSchedule">Moves successors too; there is no propagation here
    /// (<see cref="SchedulePropagationMode"/>).</param>
    public void ApplyToTasks(IEnumerable<int> taskIds, Action<GanttTask> apply, bool propagateSchedule)
    {
        foreach (var id in taskIds ?? Enumerable.Empty<int>())
        {
            var task = GetTaskById(id) ?? UnassignedParking.Find(id);
            if (task != null)
            {
                apply(task);
                task.InvalidateResourceCache();
            }
        }
        UpdateScrollBar();
        RefreshAll();
    }

    public void DeleteTasksByIds(IEnumerable<int> taskIds)
    {
        var ids = new HashSet<int>(taskIds ?? Enumerable.Empty<int>());
        _tasks.RemoveAll(t => ids.Contains(t.Id));
        foreach (var id in ids)
        {
            _taskById.Remove(id);
            UnassignedParking.Remove(id);
        }
        foreach (var task in _tasks)
        {
            task.DependencyLinks.RemoveAll(l => ids.Contains(l.PredecessorId));
        }
        SelectionService.Retain(GetTaskById);
        RefreshAll();
    }

    public void RefreshTaskAppearance() => RefreshAll();

    public void SetAlwaysLanedResources(IEnumerable<int> resourceIds)
        => AlwaysLanedResourceIds = resourceIds?.ToList();

    /// <summary>Rows whose bars sit in lanes; held only, bars are drawn overlaid.</summary>
    public IReadOnlyList<int> AlwaysLanedResourceIds { get; private set; }

    private void AddOrReplace(GanttTask task)
    {
        if (_taskById.TryGetValue(task.Id, out var existing))
        {
            _tasks[_tasks.IndexOf(existing)] = task;
        }
        else
        {
            _tasks.Add(task);
        }
        _taskById[task.Id] = task;
        task.InvalidateResourceCache();
    }

    // ---------------------------------------------------------------- dependencies

    public void AddPrecedence(int predecessorId, int successorId, DependencyType type, double lagHours, DependencyLagConstraint constraint)
    {
        var successor = GetTaskById(successorId) ?? UnassignedParking.Find(successorId);
        if (successor == null)
        {
            return;
        }
        var link = successor.DependencyLinks.FirstOrDefault(l => l.PredecessorId == predecessorId);
        if (link == null)
        {
            link = new TaskDependency { PredecessorId = predecessorId, SuccessorId = successorId };
            successor.DependencyLinks.Add(link);
        }
        link.Type = type;
        link.LagHours = lagHours;
        link.LagConstraint = constraint;
        RefreshAll();
    }

    public void RemovePrecedence(int predecessorId, int successorId)
    {
        var successor = GetTaskById(successorId) ?? UnassignedParking.Find(successorId);
        successor?.DependencyLinks.RemoveAll(l => l.PredecessorId == predecessorId);
        RefreshAll();
    }

    public void SetDependencyViolation(int predecessorId, int successorId, bool isViolated)
    {
        var successor = GetTaskById(successorId) ?? UnassignedParking.Find(successorId);
        foreach (var link in successor?.DependencyLinks.Where(l => l.PredecessorId == predecessorId) ?? Enumerable.Empty<TaskDependency>())
        {
            link.IsViolated = isViolated;
        }
        RefreshAll();
    }

    public void SetDependencyViolations(IEnumerable<DependencyViolationState> states)
    {
        foreach (var state in states ?? Enumerable.Empty<DependencyViolationState>())
        {
            var successor = GetTaskById(state.SuccessorId) ?? UnassignedParking.Find(state.SuccessorId);
            foreach (var link in successor?.DependencyLinks.Where(l => l.PredecessorId == state.PredecessorId) ?? Enumerable.Empty<TaskDependency>())
            {
                link.IsViolated = state.IsViolated;
            }
        }
        RefreshAll();
    }

    public void SetDependencyDisplayMode(DependencyDisplayMode mode)
    {
        _dependencyDisplayMode = mode;
        _dependencyLinksVisible = true;
        _highlightChainTaskId = null;
        RefreshAll();
    }

    public void SetDependencyLinksVisible(bool visible)
    {
        _dependencyLinksVisible = visible;
        RefreshAll();
    }

    /// <summary>Shows the links of the chain through this task.</summary>
    public void HighlightDependencyChain(int taskId)
    {
        _dependencyLinksVisible = true;
        _dependencyDisplayMode = DependencyDisplayMode.ExpandedTaskChain;
        _highlightChainTaskId = taskId;
        RefreshAll();
    }

    // ---------------------------------------------------------------- calendars

    /// <summary>Groups calendar changes; the chart redraws once when the scope ends.</summary>
    public IDisposable BeginCalendarUpdate() => new CalendarUpdateScope(this);

    /// <summary>The calendar of rows that have none of their own.</summary>
    public void ApplyCalendar(WorkCalendar calendar)
    {
        _baseCalendar = calendar;
        RefreshAll();
    }

    public void RegisterCalendar(WorkCalendar calendar)
    {
        if (calendar != null)
        {
            _calendars[calendar.Id ?? string.Empty] = calendar;
            RefreshAll();
        }
    }

    public void MapResource(int resourceId, string calendarId)
    {
        _calendarIdByResource[resourceId] = calendarId;
        RefreshAll();
    }

    public void RefreshResourceCalendar(WorkCalendar calendar) => RegisterCalendar(calendar);

    internal WorkCalendar CalendarOf(Resource resource)
    {
        var id = _calendarIdByResource.TryGetValue(resource.Id, out var mapped) ? mapped : resource.CalendarId;
        return id != null && _calendars.TryGetValue(id, out var calendar) ? calendar : _baseCalendar;
    }

    private sealed class CalendarUpdateScope : IDisposable
    {
        private GanttChartControl _owner;

        public CalendarUpdateScope(GanttChartControl owner) => _owner = owner;

        public void Dispose()
        {
            _owner?.RefreshAll();
            _owner = null;
        }
    }

    // ---------------------------------------------------------------- time scale

    internal static double UnitTicks(ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter => TimeSpan.TicksPerDay * 91.3125,
        ZoomLevel.Months => TimeSpan.TicksPerDay * 30.4375,
        ZoomLevel.Weeks => TimeSpan.TicksPerDay * 7d,
        ZoomLevel.Days => TimeSpan.TicksPerDay,
        ZoomLevel.Hours => TimeSpan.TicksPerHour,
        ZoomLevel.Minutes15 => TimeSpan.TicksPerMinute * 15d,
        ZoomLevel.Minutes5 => TimeSpan.TicksPerMinute * 5d,
        ZoomLevel.Minute => TimeSpan.TicksPerMinute,
        _ => TimeSpan.TicksPerSecond,
    };

    private static int DefaultPixelsPerUnit(ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter => 120,
        ZoomLevel.Months or ZoomLevel.Weeks => 60,
        _ => 40,
    };

    internal ZoomLevel Zoom => _zoom;

    internal double PixelsPerTick => _pixelsPerUnit / UnitTicks(_zoom);

    /// <summary>X of a time on the chart; far-off times are held a little outside the chart so
    /// drawing coordinates stay small.</summary>
    internal float TimeToX(DateTime time)
        => (float)Math.Max(-100000d, Math.Min(100000d + _canvas.Width, (time - _viewStart).Ticks * PixelsPerTick));

    internal DateTime XToTime(float x) => ClampTime(_viewStart.Ticks + x / PixelsPerTick);

    internal DateTime ViewStart => _viewStart;

    internal DateTime ViewEnd => XToTime(Math.Max(1, _canvas.Width));

    private static DateTime ClampTime(double ticks)
        => new DateTime((long)Math.Max(DateTime.MinValue.Ticks, Math.Min(DateTime.MaxValue.Ticks, ticks)));

    public void SetZoom(ZoomLevel level)
    {
        if (level == _zoom)
        {
            return;
        }
        _zoom = level;
        _pixelsPerUnit = DefaultPixelsPerUnit(level);
        OnTimeScaleChanged();
    }

    public int GetPixelsPerUnit() => _pixelsPerUnit;

    public void SetPixelsPerUnit(int pixelsPerUnit)
    {
        var value = Math.Max(MinPixelsPerUnit, Math.Min(MaxPixelsPerUnit, pixelsPerUnit));
        if (value == _pixelsPerUnit)
        {
            return;
        }
        _pixelsPerUnit = value;
        OnTimeScaleChanged();
    }

    /// <summary>Widens the unit by a quarter, going to the next finer level past the widest; returns
    /// the new pixels per unit.</summary>
    public int ZoomInStep()
    {
        var wider = (int)Math.Ceiling(_pixelsPerUnit * 1.25);
        if (wider > MaxPixelsPerUnit / 4 && _zoom < ZoomLevel.Seconds)
        {
            _zoom++;
            _pixelsPerUnit = DefaultPixelsPerUnit(_zoom);
        }
        else
        {
            _pixelsPerUnit = Math.Min(MaxPixelsPerUnit, wider);
        }
        OnTimeScaleChanged();
        return _pixelsPerUnit;
    }

    public int ZoomOutStep()
    {
        var narrower = (int)Math.Floor(_pixelsPerUnit / 1.25);
        if (narrower < 12 && _zoom > ZoomLevel.Quarter)
        {
            _zoom--;
            _pixelsPerUnit = DefaultPixelsPerUnit(_zoom);
        }
        else
        {
            _pixelsPerUnit = Math.Max(MinPixelsPerUnit, narrower);
        }
        OnTimeScaleChanged();
        return _pixelsPerUnit;
    }

    private void OnTimeScaleChanged()
    {
        UpdateScrollBar();
        RefreshAll();
        ZoomChanged?.Invoke(this, new ZoomChangedEventArgs(_zoom, _pixelsPerUnit));
    }

    /// <summary>Sets the range the time axis scrolls over and shows it from its start.</summary>
    public void SetVisibleDateRange(DateTime start, DateTime end)
    {
        _rangeStart = start;
        _rangeEnd = end < start ? start : end;
        _viewStart = start;
        UpdateScrollBar();
        RefreshAll();
    }

    public VisibleDateRange GetVisibleDateRange() => new VisibleDateRange(_viewStart, ViewEnd);

    /// <summary>Chooses the level and unit width that fit the range into the chart width.</summary>
    public bool FitDateRangeIntoView(DateTime start, DateTime end, TimeSpan? margin)
    {
        var width = _canvas.Width;
        if (end <= start || width <= 0)
        {
            return false;
        }
        var pad = margin ?? TimeSpan.Zero;
        var spanTicks = (double)(end - start + pad + pad).Ticks;
        var zoom = _zoom;
        var ppu = width * UnitTicks(zoom) / spanTicks;
        while (ppu < 12 && zoom > ZoomLevel.Quarter)
        {
            zoom--;
            ppu = width * UnitTicks(zoom) / spanTicks;
        }
        while (ppu > MaxPixelsPerUnit / 4 && zoom < ZoomLevel.Seconds)
        {
            zoom++;
            ppu = width * UnitTicks(zoom) / spanTicks;
        }
        _zoom = zoom;
        _pixelsPerUnit = Math.Max(MinPixelsPerUnit, Math.Min(MaxPixelsPerUnit, (int)Math.Floor(ppu)));
        _viewStart = start - pad;
        OnTimeScaleChanged();
        return true;
    }

    public void ScrollToDate(DateTime date) => ScrollToDate(date, TimelineScrollAlignment.Center, 0);

    /// <param name="offset">Pixels between the date and the aligned edge.</param>
    public void ScrollToDate(DateTime date, TimelineScrollAlignment alignment, int offset)
    {
        var x = alignment switch
        {
            TimelineScrollAlignment.Left => offset,
            TimelineScrollAlignment.Right => _canvas.Width - offset,
            _ => _canvas.Width / 2f,
        };
        _viewStart = ClampTime(date.Ticks - x / PixelsPerTick);
        UpdateScrollBar();
        RefreshAll();
    }

    internal void PanBy(float pixels)
    {
        _viewStart = ClampTime(_viewStart.Ticks + pixels / PixelsPerTick);
        UpdateScrollBar();
        RefreshAll();
    }

    public void SetZoomFactor(int percent)
    {
        var value = Math.Max(20, Math.Min(400, percent));
        if (value == _zoomFactor)
        {
            return;
        }
        _zoomFactor = value;
        ApplyRowHeight();
        ZoomFactorChanged?.Invoke(this, new ZoomFactorChangedEventArgs(_zoomFactor));
    }

    public int ZoomInFactor()
    {
        SetZoomFactor(_zoomFactor + 10);
        return _zoomFactor;
    }

    public int ZoomOutFactor()
    {
        SetZoomFactor(_zoomFactor - 10);
        return _zoomFactor;
    }

    public void ResetZoomFactor() => SetZoomFactor(100);

    // scroll bar: the axis from the earliest of range, tasks and view to the latest, in steps of a
    // twentieth of the chart width
    private bool _updatingScroll;
    private DateTime _scrollOrigin;
    private double _scrollStepTicks = 1;

    private void UpdateScrollBar()
    {
        var width = Math.Max(1, _canvas.Width);
        var viewEnd = ViewEnd;
        var all = _tasks.Concat(UnassignedParking.Tasks.Select(p => p.Task)).ToList();
        var min = new[] { _rangeStart ?? _viewStart, _viewStart, all.Count > 0 ? all.Min(t => t.StartDate) : _viewStart }.Min();
        var max = new[] { _rangeEnd ?? viewEnd, viewEnd, all.Count > 0 ? all.Max(t => t.EndDate) : viewEnd }.Max();
        _scrollStepTicks = Math.Max(1, width / 20d / PixelsPerTick);
        _scrollOrigin = min;
        _updatingScroll = true;
        try
        {
            _hScroll.Minimum = 0;
            _hScroll.LargeChange = 20;
            _hScroll.SmallChange = 1;
            _hScroll.Maximum = (int)Math.Min(int.MaxValue / 2, Math.Ceiling((max - min).Ticks / _scrollStepTicks));
            _hScroll.Value = (int)Math.Max(0, Math.Min(_hScroll.Maximum, (_viewStart - min).Ticks / _scrollStepTicks));
        }
        finally
        {
            _updatingScroll = false;
        }
    }

    private void OnScrollBarMoved()
    {
        if (_updatingScroll)
        {
            return;
        }
        _viewStart = ClampTime(_scrollOrigin.Ticks + _hScroll.Value * _scrollStepTicks);
        RefreshAll();
    }

    // ---------------------------------------------------------------- rows and the grid

    internal IReadOnlyList<Resource> ShownResources => _shownResources;

    internal int RowHeight => Math.Max(8, _baseRowHeight * _zoomFactor / 100);

    internal float BarHeight => RowHeight * 26f / 44f;

    /// <summary>Pixels the grid's rows are scrolled up; the chart's rows follow the grid.</summary>
    internal int ScrollOffset => Math.Max(0, _grid.VerticalScrollingOffset);

    internal int FirstRow => ScrollOffset / RowHeight;

    public void SetRowHeight(int height)
    {
        _baseRowHeight = Math.Max(8, height);
        ApplyRowHeight();
    }

    private void ApplyRowHeight()
    {
        _grid.RowTemplate.Height = RowHeight;
        _grid.ResetRowHeights();
        RefreshAll();
    }

    public void SetResourceGridColumns(IEnumerable<ResourceGridColumn> columns) => _grid.SetColumns(columns);

    public void SetLeftTableColumnWidth(short index, int width)
    {
        if (index >= 0 && index < _grid.Columns.Count && width > 0)
        {
            _grid.Columns[index].Width = width;
        }
    }

    /// <summary>Share of the width given to the resource grid.</summary>
    public void SetLeftTableDiagramWidthRatio(double ratio)
    {
        _diagramRatio = Math.Max(0.05, Math.Min(0.9, ratio));
        ApplyDiagramRatio();
    }

    private void ApplyDiagramRatio()
    {
        var distance = (int)(_split.Width * _diagramRatio);
        if (distance > _split.Panel1MinSize && distance < _split.Width - _split.Panel2MinSize)
        {
            _split.SplitterDistance = distance;
        }
    }

    public void SetAlternateRowBackgroundVisible(bool visible)
    {
        _alternateRows = visible;
        _grid.AlternatingRowsDefaultCellStyle.BackColor = visible ? _alternateRowBackColor : Color.Empty;
        RefreshAll();
    }

    public void SetAlternateRowBackColor(Color color)
    {
        _alternateRowBackColor = color;
        SetAlternateRowBackgroundVisible(_alternateRows);
    }

    public VisibleResourceRowRange? GetVisibleResourceRowRange()
    {
        if (_shownResources.Count == 0)
        {
            return null;
        }
        var first = Math.Min(FirstRow, _shownResources.Count - 1);
        var rows = Math.Max(1, (_canvas.Height - HeaderHeight) / RowHeight);
        var last = Math.Min(_shownResources.Count - 1, first + rows - 1);
        return new VisibleResourceRowRange(_shownResources[first].Id, _shownResources[last].Id);
    }

    public bool ScrollToResourceRow(int resourceId)
    {
        var index = _shownResources.FindIndex(r => r.Id == resourceId);
        if (index < 0)
        {
            return false;
        }
        _grid.ScrollToRow(index);
        RefreshAll();
        return true;
    }



    /// <summary>Shows only these rows; null shows all.</summary>
    internal void SetResourceFilter(List<int> resourceIds)
    {
        _resourceFilter = resourceIds?.ToList();
        RebindGrid();
        RefreshAll();
    }

    private void RebindGrid()
    {
        var filter = _resourceFilter == null ? null : new HashSet<int>(_resourceFilter);
        _shownResources = _resources.Where(r => filter == null || filter.Contains(r.Id)).ToList();
        _grid.Bind(_shownResources);
    }

    internal int RowIndexOf(int resourceId) => _shownResources.FindIndex(r => r.Id == resourceId);

    public bool IsTaskInView(int taskId)
    {
        var task = GetTaskById(taskId);
        if (task == null || task.AssignedResourceIds.Count == 0)
        {
            return false;
        }
        var row = RowIndexOf(task.AssignedResourceIds[0]);
        var rows = Math.Max(1, (_canvas.Height - HeaderHeight) / RowHeight);
        return row >= FirstRow && row < FirstRow + rows && task.EndDate > _viewStart && task.StartDate < ViewEnd;
    }

    // ---------------------------------------------------------------- selection

    public IReadOnlyList<int> GetSelectedTaskIds() => SelectionService.SelectedTasks.Select(t => t.Id).ToList();

    public GanttTask GetSelectedTask() => SelectionService.CurrentTask;

    /// <summary>Selects the task alone and brings it into view.</summary>
    public void SelectTaskById(int taskId)
    {
        var task = GetTaskById(taskId);
        if (task == null)
        {
            return;
        }
        SelectionService.SetSelection(new[] { task });
        if (!IsTaskInView(taskId))
        {
            if (task.AssignedResourceIds.Count > 0)
            {
                ScrollToResourceRow(task.AssignedResourceIds[0]);
            }
            ScrollToDate(task.StartDate);
        }
    }

    internal void SetUnassignedSelection(int? taskId)
    {
        if (UnassignedSelectedTaskId == taskId)
        {
            return;
        }
        UnassignedSelectedTaskId = taskId;
        RefreshAll();
        UnassignedTaskSelectionChanged?.Invoke(this, new UnassignedTaskSelectionChangedEventArgs(taskId));
    }

    // ---------------------------------------------------------------- movable resources

    public MovableResourceHighlightSettings GetMovableResourceHighlightSettings() => _movableSettings.Clone();

    public void SetMovableResourceHighlightSettings(MovableResourceHighlightSettings settings)
    {
        _movableSettings = settings?.Clone() ?? new MovableResourceHighlightSettings();
        RefreshAll();
    }

    /// <summary>Keeps the rows the tasks may move to lit; false when none of them has a
    /// restriction to show.</summary>
    public bool PinMovableResourceHighlight(IEnumerable<int> taskIds)
    {
        var tasks = (taskIds ?? Enumerable.Empty<int>()).Select(id => GetTaskById(id) ?? UnassignedParking.Find(id)).Where(t => t != null).ToList();
        _pinnedMovable = MovableSetOf(tasks);
        RefreshAll();
        return _pinnedMovable != null;
    }

    public void ClearPinnedMovableResourceHighlight()
    {
        _pinnedMovable = null;
        RefreshAll();
    }

    internal HashSet<int> MovableSetOf(IEnumerable<GanttTask> tasks)
    {
        if (!_movableSettings.Enabled || MovableResourceResolver == null)
        {
            return null;
        }
        HashSet<int> result = null;
        foreach (var task in tasks)
        {
            var ids = MovableResourceResolver(task);
            if (ids == null)
            {
                continue;
            }
            if (result == null)
            {
                result = new HashSet<int>(ids);
            }
            else if (_movableSettings.MultiTaskCombineMode == MovableResourceSetCombineMode.Union)
            {
                result.UnionWith(ids);
            }
            else
            {
                result.IntersectWith(ids);
            }
        }
        return result;
    }

    // ---------------------------------------------------------------- settings

    public void SetTaskBarStyle(TaskBarStyle style) { _barStyle = style ?? new TaskBarStyle(); RefreshAll(); }
    public void SetTaskStatusIconSettings(TaskStatusIconSettings settings) { _iconSettings = settings ?? new TaskStatusIconSettings(); RefreshAll(); }
    public void SetTaskCaptionSettings(TaskCaptionSettings settings) { _captionSettings = settings ?? new TaskCaptionSettings(); RefreshAll(); }
    public NonWorkingSegmentStyle GetNonWorkingSegmentStyle() => _nonWorkingStyle.Clone();
    public void ApplyNonWorkingSegmentStyle(NonWorkingSegmentStyle style) { _nonWorkingStyle = style ?? new NonWorkingSegmentStyle(); RefreshAll(); }
    public void SetProgressBarLayout(ProgressBarLayout layout) { _progressLayout = layout ?? new ProgressBarLayout(); RefreshAll(); }
    public void SetOverlapHighlightSettings(OverlapHighlightSettings settings) { _overlapSettings = settings ?? new OverlapHighlightSettings(); RefreshAll(); }
    public void SetSplitSetBorderSettings(SplitSetBorderSettings settings) { _splitSetSettings = settings ?? new SplitSetBorderSettings(); RefreshAll(); }
    public void SetCampaignHighlightSettings(CampaignHighlightSettings settings) { _campaignSettings = settings ?? new CampaignHighlightSettings(); RefreshAll(); }
    public void SetResizeTimeSnapSettings(ResizeTimeSnapSettings settings) => _resizeSnap = settings ?? new ResizeTimeSnapSettings();
    public void SetWheelShortcutSettings(WheelShortcutSettings settings) => _wheel = settings ?? WheelShortcutSettings.CreateDefault();
    public void SetResourceTooltipSettings(ResourceTooltipSettings settings) => _resourceTooltip = settings ?? new ResourceTooltipSettings();
    public void SetTaskTooltipSettings(TaskTooltipSettings settings) => _taskTooltip = settings ?? new TaskTooltipSettings();
    public void SetFontSettings(GanttFontSettings settings) => FontSettings = settings ?? new GanttFontSettings();
    public void SetAuxGanttMessages(AuxGanttMessages messages) { _auxMessages = messages ?? new AuxGanttMessages(); RefreshAll(); }
    public void SetSegmentEnvelopeOutlineVisible(bool visible) { _segmentEnvelopeOutline = visible; RefreshAll(); }
    public void SetPrepareTeardownDashedBorderVisible(bool visible) { _prepareTeardownDashed = visible; RefreshAll(); }
    public void SetSelectionGuideLinesVisible(bool visible) { _selectionGuideLines = visible; RefreshAll(); }
    public void SetShowDateBoundaryLines(bool show) { _showDateBoundaryLines = show; RefreshAll(); }
    public void SetShowGuideLineLabels(bool show) { _showGuideLineLabels = show; RefreshAll(); }
    /// <summary>Held only: non-working time is shaded, not cut out of the axis.</summary>
    public void SetHideNonWorking(bool hide) => HideNonWorking = hide;
    public bool HideNonWorking { get; private set; }
    /// <summary>Held only, as <see cref="HideNonWorking"/>.</summary>
    public void SetShowHiddenSeams(bool show) => ShowHiddenSeams = show;
    public bool ShowHiddenSeams { get; private set; }
    public void HighlightSplitSet(string splitGroupKey) { _highlightSplitSet = string.IsNullOrEmpty(splitGroupKey) ? null : splitGroupKey; RefreshAll(); }

    public void SetGuideLines(IEnumerable<GuideLine> guideLines) => _guideLines = guideLines?.ToList() ?? new List<GuideLine>();

    public void RefreshGuideLines() => RefreshAll();

    public void SetInteractionMode(InteractionMode mode) => _interactionMode = mode;

    /// <summary>In panning mode a drag moves the view, not the bars.</summary>
    public void SetPanningMode(bool enabled) => _interactionMode = enabled ? InteractionMode.Panning : InteractionMode.Pointer;

    /// <summary>Link mode behaves as pointer mode; links come from the code.</summary>
    public void SetLinkMode(bool enabled) => _interactionMode = enabled ? InteractionMode.Link : InteractionMode.Pointer;

    // ---------------------------------------------------------------- strips and auxiliary chart

    public void SetOrderGanttRenderer(IGanttStripRenderer renderer) { _orderRenderer = renderer; RefreshAll(); }
    public void SetOrderGanttVisible(bool visible) => _orderStrip.Visible = visible;
    public void SetOrderGanttHeight(int height) => _orderStrip.Height = Math.Max(20, height);
    public void SetUnassignedGanttRenderer(IGanttStripRenderer renderer) { _unassignedRenderer = renderer; RefreshAll(); }
    public void SetUnassignedGanttVisible(bool visible) => _unassignedStrip.Visible = visible;
    public void SetUnassignedGanttHeight(int height) => _unassignedStrip.Height = Math.Max(20, height);
    /// <summary>Held only: parked bars share one row.</summary>
    public void SetUnassignedGanttSingleRowMode(bool singleRow) => UnassignedGanttSingleRowMode = singleRow;
    public bool UnassignedGanttSingleRowMode { get; private set; } = true;

    public void SetAuxChartVisible(bool visible) => _auxStrip.Visible = visible;

    public void SetAuxChartRenderer(IAuxChartRenderer renderer, AuxChartMode mode)
    {
        _auxRenderer = renderer;
        _auxMode = mode;
        RefreshAll();
    }

    public void LoadHumanResourceUsage(IEnumerable<HumanResource> resources, IEnumerable<HumanResourceUsagePoint> usages, IEnumerable<HumanResourceCapacityPoint> capacities)
    {
        HumanResources = resources?.ToList() ?? new List<HumanResource>();
        HumanUsages = usages?.ToList() ?? new List<HumanResourceUsagePoint>();
        HumanCapacities = capacities?.ToList() ?? new List<HumanResourceCapacityPoint>();
        RefreshAll();
    }

    public void LoadInventoryTrend(IEnumerable<InventoryItem> items, IEnumerable<InventoryTrendPoint> points)
    {
        InventoryItems = items?.ToList() ?? new List<InventoryItem>();
        InventoryPoints = points?.ToList() ?? new List<InventoryTrendPoint>();
        RefreshAll();
    }

    public void LoadSubResourceUsage(IEnumerable<SubResource> subResources, IEnumerable<SubResourceUsagePoint> usages)
    {
        SubResources = subResources?.ToList() ?? new List<SubResource>();
        SubResourceUsages = usages?.ToList() ?? new List<SubResourceUsagePoint>();
        RefreshAll();
    }

    internal List<HumanResource> HumanResources { get; private set; } = new List<HumanResource>();
    internal List<HumanResourceUsagePoint> HumanUsages { get; private set; } = new List<HumanResourceUsagePoint>();
    internal List<HumanResourceCapacityPoint> HumanCapacities { get; private set; } = new List<HumanResourceCapacityPoint>();
    internal List<InventoryItem> InventoryItems { get; private set; } = new List<InventoryItem>();
    internal List<InventoryTrendPoint> InventoryPoints { get; private set; } = new List<InventoryTrendPoint>();
    internal List<SubResource> SubResources { get; private set; } = new List<SubResource>();
    internal List<SubResourceUsagePoint> SubResourceUsages { get; private set; } = new List<SubResourceUsagePoint>();

    // ---------------------------------------------------------------- layout

    /// <summary>Lays the grid, chart and strips out again.</summary>
    public void RefreshSplitLayout()
    {
        PerformLayout();
        ApplyDiagramRatio();
        UpdateScrollBar();
        RefreshAll();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        if (_split == null)
        {
            return;
        }
        ApplyDiagramRatio();
        UpdateScrollBar();
    }

    internal void RefreshAll()
    {
        _canvas?.Invalidate();
        _orderStrip?.Invalidate();
        _unassignedStrip?.Invalidate();
        _auxStrip?.Invalidate();
        _grid?.Invalidate();
    }

    /// <summary>X of the chart's time origin in the strips, which span the whole control.</summary>
    internal int TimeAreaLeft => _split.Left + _split.Panel2.Left + _canvas.Left;

    internal int TimeAreaWidth => _canvas.Width;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _toolTip.Dispose();
            DisposePaintResources();
        }
        base.Dispose(disposing);
    }
}
