/*
 * Adapts a Gantt chart control to the IGanttView contract, turning domain activities, resources,
 * precedences and holidays into chart tasks, resource rows, dependencies and work calendars. In
 * the other direction it turns chart events back into string activity IDs and resource codes:
 * selection, drag, resize, double-click, zoom and context-menu requests. LoadModel clears and
 * refills the lookup maps between long activity IDs, int task IDs and resource codes, and almost
 * every later call depends on those maps. The two Initialize overloads store display settings on
 * the task mapper and the chart; caption colour and caption font rely on the node configuration
 * kept by the system overload. Bars span the prepare and teardown envelope, so times that cross
 * the boundary go through ToProcessTimes with per-task offsets. Auxiliary charts under the diagram
 * are filled by LoadAuxData and the Refresh methods, and SwitchAuxChart picks the renderer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using SkiaSharp;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncGantt.Components;
using SyncGantt.Controls;
using SyncGantt.Models;
using SyncGantt.Models.Events;
using SyncGantt.Models.Timeline;
using SyncGantt.Services;
using SyncPlanLite.util;
using SyncGantt.Models.Progress;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.gantt.abstractions;
using SyncPlanLite.view.control.gantt.sync.mapper;
using Point = System.Drawing.Point;
using WorkCalendar = SyncGantt.Models.WorkCalendar;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// 좌변 Gantt 뷰의 SyncGantt 구현.
    /// SyncGantt 컨트롤을 IGanttView 계약에 맞춰 감싸는 어댑터로, 활동·자원·선행관계를 SyncGantt 모델로 변환해 표시한다.
    /// </summary>
    public sealed class SyncGanttView : XtraUserControl, IGanttView
    {
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Guide-line colour and width used by ResolveGuideLineStyle while no date-line
        /// configuration has been given through Initialize.
        /// </summary>
        private static readonly (SKColor Color, float StrokeWidth) DefaultGuideLineStyle = (new SKColor(128, 128, 128), 1f);
        /// <summary>
        /// One bar style instance is given both to the chart and to the task mapper's BaseBarStyle
        /// in the constructor, so bars built by the mapper and the chart's own default share one
        /// border.
        /// </summary>
        private static readonly TaskBarStyle BarStyle = new TaskBarStyle
        {
            BorderWidth = 1f,
            BorderColor = new SKColor(26, 29, 35, 153)
        };

        /// <summary>
        /// Zoom level forced after every LoadModel, and by SetTimeScale when the chart has no
        /// tasks, regardless of the zoom in use before.
        /// </summary>
        private const ZoomLevel LoadZoomLevel = ZoomLevel.Day;
        /// <summary>
        /// Pixel height for both the same-order and the unassigned auxiliary panels; set in the
        /// constructor and set again once the handle exists and the control has a height.
        /// </summary>
        private const int AuxGanttPanelHeight = 60;
        /// <summary>
        /// Upper bound on the timeline header font size: a 10pt table font gives an 8.25pt header,
        /// and a 7pt table font stays 7pt.
        /// </summary>
        private const float TimelineHeaderMaxFontSize = 8.25f;
        /// <summary>
        /// Markup written as-is to a temporary icon file by ResolveTaskIconFile; the file is
        /// rewritten only when its length differs from these bytes, so an edit that keeps the same
        /// byte count leaves an old file in place.
        /// </summary>
        private const string FixedStartCircleSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 32 32\">\r\n  <circle cx=\"16\" cy=\"16\" r=\"14\" fill=\"#000\"/>\r\n</svg>";
        /// <summary>
        /// Priority values sent to the chart with the fixed-start and approval-status icons; the
        /// two markers are given distinct values.
        /// </summary>
        private const int FixedStartIconPriority = 50;
        private const int ApprovalStatusIconPriority = 40;
        private const string ApprovalStatusDiamondSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 32 32\">\r\n  <path d=\"M16 2 L30 16 L16 30 L2 16 Z\" fill=\"#000\"/>\r\n</svg>";

        /// <summary>
        /// The wrapped chart control; it is created in the constructor, and all display and
        /// interaction calls in this class go through it.
        /// </summary>
        private readonly GanttChartControl _gantt;
        /// <summary>
        /// Kept as resource codes, not ids, so ApplyAlwaysLanedResources can resolve them again
        /// after each LoadModel reassigns resource ids; null means the chart's laned list is
        /// cleared.
        /// </summary>
        private List<string> _alwaysLanedResourceCodes;
        /// <summary>
        /// Stored so the grid columns can be rebuilt when a text extender arrives later and column
        /// captions change.
        /// </summary>
        private GanttLeftTableConfiguration _leftTableConfig;
        /// <summary>
        /// Source of localized labels; null until SetTextExtender, and while null, label lookups
        /// return null or empty text.
        /// </summary>
        private ControlTextExtender _textExtender;
        /// <summary>
        /// Date-line styles from the system configuration; null before Initialize, in which case
        /// guide lines use DefaultGuideLineStyle.
        /// </summary>
        private GanttDateLineConfiguration _dateLineConfig;
        /// <summary>
        /// Set only inside WithoutTimeScaleNotify so zoom changes made during loading don't raise
        /// TimeScaleChanged to the host.
        /// </summary>
        private bool _suppressTimeScaleNotify;
        /// <summary>
        /// Single saved zoom and unit width; CaptureTimeScale overwrites it and
        /// RestoreCapturedTimeScale consumes it.
        /// </summary>
        private (ZoomLevel Zoom, int PixelsPerUnit)? _capturedTimeScale;
        /// <summary>
        /// Progress layer height and offset in configuration units out of 500; null until
        /// Initialize, and kept so a row-height change can scale them again.
        /// </summary>
        private (int Height, int VerticalOffset)? _progressLayerGeometry;
        /// <summary>
        /// Split-set layer kept so its border overflow can be recomputed when the bar height
        /// changes with the row height.
        /// </summary>
        private NodeLayerInfo _splitSetLayer;
        /// <summary>
        /// Makes ApplyAuxGanttHeights run its body once, after the handle exists and the control
        /// has a positive height.
        /// </summary>
        private bool _auxGanttHeightsApplied;
        /// <summary>
        /// Holidays from the last LoadModel, reused by RefreshBreakCalendar when one resource's
        /// break calendar is rebuilt on its own.
        /// </summary>
        private IReadOnlyList<entity.Holiday> _holidays;
        private readonly UnassignedTasksRenderer _unassignedRenderer;
        /// <summary>
        /// Created by InitializeContextMenu; while null, context-menu and Delete/Edit keyboard
        /// requests do nothing.
        /// </summary>
        private SyncGanttContextMenuManager _contextMenu;
        /// <summary>
        /// Key of the last drag-preview request; the same task, times and target row return
        /// _lastPreviewResult without calling the resolver again.
        /// </summary>
        private (int TaskId, DateTime Start, DateTime End, int? ResourceId)? _lastPreviewKey;
        /// <summary>
        /// Result cached for _lastPreviewKey, null when that request produced no window or could
        /// not be resolved.
        /// </summary>
        private SyncGantt.Models.DragPreviewResult? _lastPreviewResult;
        /// <summary>
        /// Node configuration stored by the system Initialize; while null, RefreshCaptionDisplay
        /// returns at once and caption text uses the table font.
        /// </summary>
        private GanttNodeConfiguration _captionColorSource;
        /// <summary>
        /// Set in Initialize when the activity columns contain IsApprovalStatus, and passed to the
        /// mapper's caption settings.
        /// </summary>
        private bool _italicByApprovalStatus;
        /// <summary>
        /// User-configured caption colour text; null means the system description layer colour is
        /// used.
        /// </summary>
        private string _userDescriptionFontColor;
        private string _userPlannerNoteFontColor;
        private string _tableFontName;
        private float _tableFontSize;
        private bool _tableFontBold;
        /// <summary>
        /// Null when the fixed-start layer is hidden or the icon file could not be prepared;
        /// otherwise one icon shared by every marked task.
        /// </summary>
        private TaskIconInfo[] _fixedStartIcons;
        /// <summary>
        /// Null when the approval layer is hidden, the ApprovalStatus column is absent, or the icon
        /// file failed.
        /// </summary>
        private TaskIconInfo[] _approvalStatusIcons;
        /// <summary>
        /// Approval status that marks a task; null turns tracking off, and an empty string matches
        /// activities whose status is null or empty.
        /// </summary>
        private string _approvalStatusFilterValue;
        /// <summary>
        /// Backing store for TaskTooltipTextResolver, whose setter also attaches or detaches the
        /// chart's tooltip content callback.
        /// </summary>
        private Func<long, string> _taskTooltipTextResolver;

        /// <summary>
        /// Renderer for the same-order panel, built with no dependency chain builder.
        /// </summary>
        private readonly DependencyPathStripRenderer _orderGanttRenderer = new DependencyPathStripRenderer((IDependencyChainBuilder)null);
        /// <summary>
        /// Two-way map between long activity IDs and int task IDs; the task mapper adds entries as
        /// it projects activities, parked ones included.
        /// </summary>
        private readonly ActivityIdMap _activityIdMap = new ActivityIdMap();
        /// <summary>
        /// Map used by the resource mapper to give each projected resource its int id; cleared at
        /// the start of each load.
        /// </summary>
        private readonly ResourceIdMap _resourceIdMap = new ResourceIdMap();
        private readonly ActivityToGanttTaskMapper _taskMapper = new ActivityToGanttTaskMapper();
        private readonly ResourceToGanttResourceMapper _resourceMapper = new ResourceToGanttResourceMapper();
        private readonly WorkCalendarMapper _calendarMapper = new WorkCalendarMapper();
        private readonly PrecedenceToTaskDependencyMapper _dependencyMapper = new PrecedenceToTaskDependencyMapper();
        private readonly HumanResourceToUsageMapper _humanResourceMapper = new HumanResourceToUsageMapper();
        private readonly InventoryTrendToPointMapper _inventoryTrendMapper = new InventoryTrendToPointMapper();
        private readonly SubResourceToUsageMapper _subResourceMapper = new SubResourceToUsageMapper();
        private readonly PlanGuideToUsageMapper _planGuideMapper = new PlanGuideToUsageMapper();
        private readonly ResourceHistogramRenderer _resourceHistogramRenderer = new ResourceHistogramRenderer();
        private readonly HumanResourceHistogramRenderer _humanResourceHistogramRenderer = new HumanResourceHistogramRenderer();
        private readonly InventoryTrendRenderer _inventoryTrendRenderer = new InventoryTrendRenderer();
        private readonly SubResourceHistogramRenderer _subResourceHistogramRenderer = new SubResourceHistogramRenderer();
        private readonly SCurveRenderer _sCurveRenderer = new SCurveRenderer();
        private readonly ResourceUsageGridRenderer _resourceUsageGridRenderer = new ResourceUsageGridRenderer();
        /// <summary>
        /// Tasks that this view placed on resource rows. Parked tasks from LoadModel are not
        /// entered, so selection helpers, colours and the data range only see row tasks.
        /// </summary>
        private readonly Dictionary<int, GanttTask> _tasksById = new Dictionary<int, GanttTask>();
        /// <summary>
        /// Resource code to row id under ordinal comparison; filled in LoadModel for each resource
        /// with a non-empty code other than "unassigned".
        /// </summary>
        private readonly Dictionary<string, int> _resourceIdByCode = new Dictionary<string, int>(StringComparer.Ordinal);
        /// <summary>
        /// Reverse of _resourceIdByCode, used to report resource codes back to the host from chart
        /// row ids.
        /// </summary>
        private readonly Dictionary<int, string> _resourceCodeById = new Dictionary<int, string>();
        /// <summary>
        /// Resources each task may move to, taken from its BOR entries; a task without an entry
        /// makes ResolveMovableResources return null.
        /// </summary>
        private readonly Dictionary<int, HashSet<int>> _movableResourceIdsByTask = new Dictionary<int, HashSet<int>>();
        /// <summary>
        /// Colours set through SetTaskColors, kept by activity ID so tasks re-projected by
        /// UpdateTask or UpsertTask get their colour back; LoadModel clears them.
        /// </summary>
        private readonly Dictionary<long, SKColor> _barColorsByActivityId = new Dictionary<long, SKColor>();
        /// <summary>
        /// Named guide lines; the chart gets the whole value list again after each change through
        /// RebuildGuideLines.
        /// </summary>
        private readonly Dictionary<string, GuideLine> _guideLinesByName = new Dictionary<string, GuideLine>(StringComparer.Ordinal);
        /// <summary>
        /// Mirror of the chart's zoom level, updated by the ZoomChanged handler and by every method
        /// here that sets a zoom.
        /// </summary>
        private ZoomLevel _activeZoom = LoadZoomLevel;
        /// <summary>
        /// Row height tracked here because BarHeightPx, and through it the progress bar and
        /// split-set border, is derived from it.
        /// </summary>
        private int _rowHeight = GanttConstants.RowHeight;
        /// <summary>
        /// Calendars last registered, by calendar id and ignoring case. Not cleared by LoadModel,
        /// so a reload registers only calendars whose content changed.
        /// </summary>
        private readonly Dictionary<string, WorkCalendar> _appliedResourceCalendars = new Dictionary<string, WorkCalendar>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// When false, RefreshFontSettings leaves the grid cell and header fonts null, but the
        /// timeline header still takes the table font.
        /// </summary>
        private bool _applyTableFontToGrid = true;
        /// <summary>
        /// Tasks whose activity has ApplyFixStartTime set; maintained by TrackTaskMarkers and read
        /// by ResolveTaskIcons.
        /// </summary>
        private readonly HashSet<int> _fixedStartTaskIds = new HashSet<int>();
        private readonly HashSet<int> _approvalStatusTaskIds = new HashSet<int>();
        /// <summary>
        /// Prepare and teardown offsets per task; only tasks with a non-zero offset are present,
        /// and a missing entry means bar times equal process times.
        /// </summary>
        private readonly Dictionary<int, (TimeSpan Start, TimeSpan End)> _envelopeOffsetsByTask = new Dictionary<int, (TimeSpan Start, TimeSpan End)>();
        /// <summary>
        /// List reused by ResolveTaskIcons when it merges icon sources; each merging call replaces
        /// its contents.
        /// </summary>
        private readonly List<TaskIconInfo> _reusableTaskIcons = new List<TaskIconInfo>(2);
        /// <summary>
        /// Resource tooltip items in a fixed order; ApplyResourceTooltipTexts replaces their labels
        /// with localized text, and SetShowResourceTooltip toggles Enabled.
        /// </summary>
        private readonly ResourceTooltipSettings _resourceTooltipSettings = new ResourceTooltipSettings
        {
            Items = new List<ResourceTooltipItem>
            {
                new ResourceTooltipItem { Source = ResourceTooltipField.Code, Order = 0 },
                new ResourceTooltipItem { Source = ResourceTooltipField.Name, Order = 1 },
                new ResourceTooltipItem { Source = ResourceTooltipField.GroupCode, Order = 2 },
                new ResourceTooltipItem { Source = ResourceTooltipField.GroupName, Order = 3 }
            }
        };
        /// <summary>
        /// Task tooltip settings with no items; SetShowTaskTooltip only toggles Enabled.
        /// </summary>
        private readonly TaskTooltipSettings _taskTooltipSettings = new TaskTooltipSettings { Items = new List<TaskTooltipItem>() };

        /// <summary>
        /// Receives the selected activity ID as a number, or null when no mapped task is selected;
        /// raised from OnGanttTaskSelectionChanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<long?> ActivitySelected { get; set; }

        /// <summary>
        /// Relays clicks from the context menu manager with this view as sender.
        /// </summary>
        public event EventHandler<SyncGanttMenuItemClickedEventArgs> MenuItemClicked;

        /// <summary>
        /// Builds the chart, sets its interaction defaults and subscribes to its events. Handlers
        /// translate task and resource ids through the lookup maps, so events before the first
        /// LoadModel carry null activity IDs or are not raised.
        /// </summary>
        public SyncGanttView()
        {
            _gantt = new GanttChartControl(false) { Dock = System.Windows.Forms.DockStyle.Fill };
            _gantt.SetZoom(_activeZoom);
            _gantt.TaskMoveMode = TaskMoveMode.Overlaid;
            _gantt.FilterResourceHistogramBySelection = true;
            _gantt.TaskSelectionChanged += OnGanttTaskSelectionChanged;
            // The level is recorded before the suppression check so _activeZoom stays correct even
            // for zoom changes made while loading.
            _gantt.ZoomChanged += (_, e) =>
            {
                _activeZoom = e.Level;
                if (_suppressTimeScaleNotify)
                {
                    return;
                }

                // Reports the level by enum name, the same form ApplyTimeScale parses back.
                TimeScaleChanged?.Invoke(this, new GanttTimeScaleChangedEventArgs
                {
                    ZoomLevelName = _activeZoom.ToString(),
                    PixelsPerUnit = e.PixelsPerUnit
                });
            };
            Controls.Add(_gantt);

            // 화면 하단 보조 갠트(같은 오더 활동): 기본 표시, 고정 높이.
            _gantt.SetOrderGanttRenderer(_orderGanttRenderer);
            // Panel visibility set here is replaced by the system configuration in Initialize.
            _gantt.SetOrderGanttVisible(true);
            _gantt.SetOrderGanttHeight(AuxGanttPanelHeight);

            // 미배치 활동 보조 갠트.
            _unassignedRenderer = new UnassignedTasksRenderer(_gantt.UnassignedParking);
            // The unassigned panel uses the chart's parking area as its source and shows parked
            // tasks in one row.
            _gantt.SetUnassignedGanttRenderer(_unassignedRenderer);
            _gantt.SetUnassignedGanttVisible(true);
            _gantt.SetUnassignedGanttSingleRowMode(true);
            _gantt.SetUnassignedGanttHeight(AuxGanttPanelHeight);

            // 이동 가능 자원은 활동별 BOR 자원 집합으로 조회한다.
            _gantt.SetMovableResourceHighlightSettings(new MovableResourceHighlightSettings
            {
                Enabled = true,
                ShowWhileDragging = true,
                ShowWhilePinned = true,
                TintNonMovableRowsWhileDragging = true,
                TintNonMovableRowsWhilePinned = false,
                MultiTaskCombineMode = MovableResourceSetCombineMode.Intersection
            });
            // Movable rows come from _movableResourceIdsByTask; with several tasks picked, the
            // chart combines their sets by intersection as set above.
            _gantt.MovableResourceResolver = ResolveMovableResources;

            // 호스트가 처리하는 단축키는 컨트롤이 소비하지 않도록 예약한다.
            _gantt.HostReservedKeys.Add(Keys.Escape);
            // Escape and Alt+Left/Right are listed as host keys so the chart leaves them to the
            // host form.
            _gantt.HostReservedKeys.Add(Keys.Left | Keys.Alt);
            _gantt.HostReservedKeys.Add(Keys.Right | Keys.Alt);

            // Ctrl+wheel zooms vertically and Ctrl+Shift+wheel pans vertically on top of the
            // default wheel bindings.
            _gantt.SetWheelShortcutSettings(WheelShortcutSettings.CreateDefault()
                .Bind(Keys.Control, WheelAction.ZoomVertically)
                .Bind(Keys.Control | Keys.Shift, WheelAction.PanVertically));

            // 선행후행 마우스오버 강조선: 기본값 ON.
            _gantt.SetSelectionGuideLinesVisible(true);

            _gantt.SetDependencyDisplayMode(DependencyDisplayMode.ExpandedTaskChain);
            _gantt.ShowDependencyViolations = true;
            // Violation flags are pushed from the domain through SetDependencyViolation and
            // SetDependencyViolations, using each precedence's IsViolation.
            _gantt.DependencyViolationEvaluationMode = DependencyViolationEvaluationMode.External;
            // Propagation is turned off, so a moved bar's links are not used by the chart to
            // schedule other tasks.
            _gantt.SchedulePropagationMode = SchedulePropagationMode.Disabled;
            _gantt.SetTaskBarStyle(BarStyle);
            // Icons per bar come from ResolveTaskIcons, which merges the fixed-start,
            // approval-status and host-supplied icons.
            _gantt.TaskIconResolver = ResolveTaskIcons;
            _taskMapper.BaseBarStyle = BarStyle;
            _gantt.SetTaskTooltipSettings(_taskTooltipSettings);

            // 선택이 바뀌면 활동 ID로 올려 보낸다.
            _gantt.SelectionService.SelectionChanged += (_, e) =>
            {
                // A task missing from the activity map is reported as null, the same as an empty
                // selection.
                var activityId = e.CurrentTask != null ? ToActivityIdString(e.CurrentTask.Id) : null;
                TaskSelectionChanged?.Invoke(this, activityId);
            };

            // 미배치 작업은 하단 미배치 갠트가 관리하므로 별도 이벤트로 올라온다.
            _gantt.UnassignedTaskSelectionChanged += (_, e) =>
            {
                // Parked tasks are selected in the unassigned panel, and that selection is
                // reported through its own event.
                var activityId = e.TaskId.HasValue ? ToActivityIdString(e.TaskId.Value) : null;
                UnassignedTaskSelectionChanged?.Invoke(this, activityId);
            };

            // 자원 목록에서 자원 선택 시 자원 코드를 올려 보낸다.
            _gantt.GetGanttGridView().SelectionChanged += (_, _) =>
            {
                // A null code, from an empty selection or rows without a known code, raises
                // nothing, so the host keeps its last resource.
                var resourceCode = GetFirstSelectedResourceCode();
                if (resourceCode != null)
                {
                    ResourceSelectionChanged?.Invoke(this, resourceCode);
                }
            };

            // 확대 비율(%) 변경을 올려보낸다.
            _gantt.ZoomFactorChanged += (_, e) => ZoomFactorChanged?.Invoke(this, e.ZoomFactor);

            // The ID is null when the double-clicked task has no mapped activity.
            _gantt.TaskDoubleClicked += (_, e) => TaskDoubleClicked?.Invoke(this, ToActivityIdString(e.TaskId));

            _gantt.TaskModifying += (_, e) =>
            {
                var activityId = ToActivityIdString(e.TaskId);
                // Unmapped tasks are neither reported nor cancelled, so the chart goes ahead with
                // its own change.
                if (activityId == null) return;
                // 바는 준비·정리 시간을 포함한 창이므로 도메인으로 올리기 전 가공 시간으로 변환한다.
                var (processStart, processEnd) = ToProcessTimes(e.TaskId, e.ProposedStart, e.ProposedEnd);
                // The target resource comes from ResolveProposedResourceCode, which falls back to
                // the current resource only for resizes.
                var args = new GanttTaskModifyingEventArgs
                {
                    ActivityId = activityId,
                    Kind = ToModificationKind(e.Kind),
                    ProposedStart = processStart,
                    ProposedEnd = processEnd,
                    ProposedResourceCode = ResolveProposedResourceCode(e.ProposedResourceId, e.TaskId, ToModificationKind(e.Kind)),
                    PressCtrlKey = (ModifierKeys & Keys.Control) == Keys.Control
                };
                TaskModifying?.Invoke(this, args);
                // Cancellation is passed back in one direction only: the host can veto, but cannot
                // clear a cancel the chart set already.
                if (args.Cancel)
                {
                    e.Cancel = true;
                }
            };

            _gantt.TaskModified += (_, e) =>
            {
                var activityId = ToActivityIdString(e.TaskId);
                if (activityId == null) return;
                // Old and new bar windows both become process times, while NewBarStart keeps the
                // raw bar start for hosts that need it.
                var (oldProcessStart, oldProcessEnd) = ToProcessTimes(e.TaskId, e.OldStart, e.OldEnd);
                var (newProcessStart, newProcessEnd) = ToProcessTimes(e.TaskId, e.NewStart, e.NewEnd);
                TaskModified?.Invoke(this, new GanttTaskModifiedEventArgs
                {
                    ActivityId = activityId,
                    Kind = ToModificationKind(e.Kind),
                    OldStart = oldProcessStart,
                    OldEnd = oldProcessEnd,
                    NewStart = newProcessStart,
                    NewEnd = newProcessEnd,
                    NewBarStart = e.NewStart,
                    NewResourceCode = ResolveResourceCode(e.NewResourceIds),
                    PressCtrlKey = (ModifierKeys & Keys.Control) == Keys.Control,
                    PressShiftKey = (ModifierKeys & Keys.Shift) == Keys.Shift
                });
            };

            // 드래그 중 동일 모델 기준으로 배치를 미리 산출한다.
            _gantt.DragPreviewResolver = ResolveDragPreview;
        }

        // 드래그 중(매 마우스 이동)에 동일 모델 기준으로 배치를 산출한다. 같은 요청이 반복되면 직전 결과를 돌려준다.
        private SyncGantt.Models.DragPreviewResult? ResolveDragPreview(SyncGantt.Models.DragPreviewRequest request)
        {
            // Without a resolver nothing is cached and every move returns no preview.
            var resolver = PreviewPlacementResolver;
            if (resolver == null)
            {
                return null;
            }

            // Mouse moves often repeat the same snapped times, so the whole request forms the
            // cache key.
            var key = (request.TaskId, request.ProposedStart, request.ProposedEnd, request.TargetResourceId);
            // A repeat returns the cached result even when it is null, so a failed lookup is not
            // retried until the request changes.
            if (_lastPreviewKey == key)
            {
                return _lastPreviewResult;
            }
            // The key is stored before the lookups below, so a request that fails any check is
            // cached as having no preview.
            _lastPreviewKey = key;
            _lastPreviewResult = null;

            var activityId = ToActivityIdString(request.TaskId);
            if (activityId == null)
            {
                return null;
            }
            // A drag still over the bar's own row may carry no target id; then the task's first
            // assigned resource is used.
            var resourceCode = ResolveResourceCodeById(request.TargetResourceId) ?? ResolveAssignedResourceCode(request.TaskId);
            if (resourceCode == null)
            {
                return null;
            }
            // The resolver works in process times, as the model does; ProposedBarStart passes the
            // raw bar start as well.
            var (processStart, processEnd) = ToProcessTimes(request.TaskId, request.ProposedStart, request.ProposedEnd);
            var windowResult = resolver(new GanttPreviewPlacementRequest
            {
                ActivityId = activityId,
                ProposedStart = processStart,
                ProposedEnd = processEnd,
                ProposedBarStart = request.ProposedStart,
                ResourceCode = resourceCode
            });
            // The returned window goes to the chart unchanged as the preview bar's start and end.
            if (windowResult.HasValue)
            {
                var window = windowResult.Value;
                _lastPreviewResult = new SyncGantt.Models.DragPreviewResult(window.Start, window.End);
            }
            return _lastPreviewResult;
        }

        // SyncGantt가 주는 행은 자원 id뿐이므로 활동이 이미 배치된 자원을 코드로 돌려준다.
        private string ResolveAssignedResourceCode(int taskId)
        {
            // Only tasks in _tasksById are found, so parked tasks resolve to null.
            if (!_tasksById.TryGetValue(taskId, out var task))
            {
                return null;
            }
            var assignedIds = task.AssignedResourceIds;
            // Only the first assigned resource counts; a task with no allocation gives null.
            return assignedIds.Count > 0 && _resourceCodeById.TryGetValue(assignedIds[0], out var code) ? code : null;
        }

        // 목표 행을 알 수 없으면 리사이즈에 한해 활동의 현재 자원으로 대체한다.
        private string ResolveProposedResourceCode(int? resourceId, int taskId, GanttModificationKind kind)
        {
            // A known target row always wins, whatever the kind of change.
            var code = ResolveResourceCodeById(resourceId);
            if (code != null)
            {
                return code;
            }
            // Only ResizeStart and ResizeEnd fall back to the task's first assigned resource; for
            // a move to a row without a known code the result stays null. Example: resizing a bar
            // on row 7 with no proposed row returns row 7's code.
            return kind is GanttModificationKind.ResizeStart
                or GanttModificationKind.ResizeEnd && _tasksById.TryGetValue(taskId, out var task)
                && task.AssignedResourceIds is { Count: > 0 } assignedIds
                && _resourceCodeById.TryGetValue(assignedIds[0], out var assignedCode)
                ? assignedCode
                : null;
        }

        /// <summary>
        /// Null ids and ids that are not in the code map both give null.
        /// </summary>
        private string ResolveResourceCodeById(int? resourceId)
            => resourceId is { } id && _resourceCodeById.TryGetValue(id, out var code) ? code : null;

        /// <summary>
        /// Unlike the other resolvers this one reports "unassigned", not null, when the first id is
        /// missing or unknown.
        /// </summary>
        private string ResolveResourceCode(IReadOnlyList<int> resourceIds)
            => resourceIds.Count > 0 && _resourceCodeById.TryGetValue(resourceIds[0], out var code)
                ? code
                : "unassigned";

        /// <summary>
        /// ResizeStart, ResizeEnd, Park and Unpark map by name; every other kind, including Move,
        /// is reported as Move.
        /// </summary>
        private static GanttModificationKind ToModificationKind(SyncGantt.Models.Events.TaskModificationKind kind) => kind switch
        {
            SyncGantt.Models.Events.TaskModificationKind.ResizeStart => GanttModificationKind.ResizeStart,
            SyncGantt.Models.Events.TaskModificationKind.ResizeEnd => GanttModificationKind.ResizeEnd,
            SyncGantt.Models.Events.TaskModificationKind.Park => GanttModificationKind.Park,
            SyncGantt.Models.Events.TaskModificationKind.Unpark => GanttModificationKind.Unpark,
            _ => GanttModificationKind.Move
        };

        public event EventHandler<string> TaskSelectionChanged;
        public event EventHandler<string> UnassignedTaskSelectionChanged;
        public event EventHandler<string> TaskDoubleClicked;
        public event EventHandler<int> ZoomFactorChanged;
        public event EventHandler<GanttTimeScaleChangedEventArgs> TimeScaleChanged;
        public event EventHandler<string> ResourceSelectionChanged;
        public event EventHandler<GanttTaskModifyingEventArgs> TaskModifying;
        public event EventHandler<GanttTaskModifiedEventArgs> TaskModified;

        // 드래그 프리뷰 배치 요청 해석자. 모델 확정 배치와 같은 규칙으로 산출해야 하므로 호출부가 주입한다.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<GanttPreviewPlacementRequest, GanttBarWindow?> PreviewPlacementResolver { get; set; }

        // 활동별 추가 아이콘을 호출부가 제공한다.
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<string, IEnumerable<TaskIconInfo>> ActivityIconResolver { get; set; }

        /// <summary>아이콘 배율을 적용하고 최소 아이콘 크기를 바 높이에 맞춰 제한한다.</summary>
        public void SetTaskIconScaleRatio(float scaleRatio)
        {
            // The minimum icon size is capped at the scaled bar height: with a 44px row the bar is
            // 26px, so a 0.5 ratio caps it at 13px.
            var settings = _gantt.TaskStatusIconSettings.Clone();
            settings.DefaultScaleRatio = scaleRatio;
            settings.MinIconPx = Math.Min(settings.MinIconPx, BarHeightPx * scaleRatio);
            _gantt.SetTaskStatusIconSettings(settings);
        }

        /// <summary>
        /// Walks the grid's selected rows in their collection order and returns the code of the
        /// first row bound to a resource known to this view.
        /// </summary>
        public string GetFirstSelectedResourceCode()
        {
            foreach (DataGridViewRow row in _gantt.GetGanttGridView().SelectedRows)
            {
                if (row.DataBoundItem is SyncGantt.Models.Resource resource && _resourceCodeById.TryGetValue(resource.Id, out var code))
                {
                    return code;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes an existing task in place from a changed activity; activities not in the map are
        /// ignored rather than added.
        /// </summary>
        public void UpdateTask(entity.Activity activity)
        {
            if (activity == null)
            {
                return;
            }
            if (!_activityIdMap.TryGetTaskId(activity.Id, out var taskId))
            {
                return;
            }

            // Set inside the ApplyToTasks callback and read after ApplyToTasks returns, to decide
            // whether the selection guide lines need a refresh.
            var datesChanged = false;
            _gantt.ApplyToTasks(new[] { taskId }, task =>
            {
                var oldDates = (task.StartDate, task.EndDate);
                // The projection can overwrite BarColor, so a colour from SetTaskColors is put
                // back right after it.
                _taskMapper.ApplyProjection(activity, task);
                RestoreBarColor(activity.Id, task);
                // Envelope offsets are refreshed here so later ToProcessTimes calls use the
                // activity's current prepare and teardown times.
                TrackTaskMarkers(task.Id, activity);
                datesChanged = oldDates.StartDate != task.StartDate || oldDates.EndDate != task.EndDate;
                // Allocations are rebuilt from scratch, leaving at most one: the activity's
                // resource, when it is not "unassigned" and is a known row.
                task.ResourceAllocations.Clear();
                if (!string.IsNullOrEmpty(activity.ResourceCode) && activity.ResourceCode != "unassigned"
                    && _resourceIdByCode.TryGetValue(activity.ResourceCode, out var resourceId))
                {
                    // Hours are ProcessTime divided by 60 and clamped at zero: 90 gives 1.5, and a
                    // negative value gives 0.
                    task.ResourceAllocations.Add(new ResourceAllocation
                    {
                        ResourceId = resourceId,
                        TaskId = task.Id,
                        EstimatedHours = Math.Max(0d, (double)activity.ProcessTime / 60d)
                    });
                }
                // The task's resource data has just changed, so its cached resource data is
                // invalidated.
                task.InvalidateResourceCache();
            }, false);

            // Guide lines are refreshed only when the bar's dates moved, and
            // RefreshSelectionGuideLines also checks that this task is the selected one.
            if (datesChanged)
            {
                RefreshSelectionGuideLines(taskId);
            }
        }

        /// <summary>
        /// Updates a task the chart already holds, or creates one. A mapped ID whose task the chart
        /// no longer holds is projected again as a new task.
        /// </summary>
        public void UpsertTask(entity.Activity activity)
        {
            if (activity == null)
            {
                return;
            }
            if (_activityIdMap.TryGetTaskId(activity.Id, out var existingTaskId) && _gantt.GetTaskById(existingTaskId) != null)
            {
                UpdateTask(activity);
                // A task the chart placed on a row itself (a parked bar dropped on a row) is one of the view's tasks from now on.
                _tasksById[existingTaskId] = _gantt.GetTaskById(existingTaskId);
                return;
            }

            // Project adds the new ID pair to _activityIdMap, which later lookups depend on.
            var task = _taskMapper.Project(activity, _activityIdMap);
            RestoreBarColor(activity.Id, task);
            // WorkingDuration is set to the bar span, the same way LoadModel sets it.
            task.WorkingDuration = task.EndDate - task.StartDate;
            TrackTaskMarkers(task.Id, activity);
            task.ResourceAllocations.Clear();
            if (!string.IsNullOrEmpty(activity.ResourceCode) && activity.ResourceCode != "unassigned"
                && _resourceIdByCode.TryGetValue(activity.ResourceCode, out var resourceId))
            {
                task.ResourceAllocations.Add(new ResourceAllocation
                {
                    ResourceId = resourceId,
                    TaskId = task.Id,
                    EstimatedHours = Math.Max(0d, (double)activity.ProcessTime / 60d)
                });
            }
            // The task is also recorded locally so it counts for selection, colours and drag
            // lookups like tasks loaded by LoadModel.
            _gantt.UpsertTask(task);
            _tasksById[task.Id] = task;
            // A movable set is stored only when some BOR resource is a known row; otherwise any
            // earlier set stays in place.
            var movableIds = ResolveBorResourceIds(activity.Bors, _resourceIdByCode);
            if (movableIds != null)
            {
                _movableResourceIdsByTask[task.Id] = movableIds;
            }
        }

        /// <summary>
        /// Adds one link to the chart; if either activity is unknown the call does nothing. Lag
        /// hours come from MoveTime, and the violation flag is set only when true.
        /// </summary>
        public void AddPrecedence(entity.Precedence precedence)
        {
            if (precedence == null)
            {
                return;
            }
            if (!_activityIdMap.TryGetTaskId(precedence.PrecedingActivityId, out var predecessorId)
                || !_activityIdMap.TryGetTaskId(precedence.FollowingActivityId, out var successorId))
            {
                return;
            }
            _gantt.AddPrecedence(
                predecessorId,
                successorId,
                PrecedenceDependencyConvert.ToDependencyType(precedence.LinkRelationType),
                PrecedenceDependencyConvert.MoveTimeToLagHours(precedence.MoveTime),
                DependencyLagConstraint.None);
            if (precedence.IsViolation)
            {
                _gantt.SetDependencyViolation(predecessorId, successorId, true);
            }
        }

        /// <summary>
        /// Removes the link between the two tasks; unknown activities are ignored.
        /// </summary>
        public void RemovePrecedence(entity.Precedence precedence)
        {
            if (precedence == null)
            {
                return;
            }
            if (!_activityIdMap.TryGetTaskId(precedence.PrecedingActivityId, out var predecessorId)
                || !_activityIdMap.TryGetTaskId(precedence.FollowingActivityId, out var successorId))
            {
                return;
            }
            _gantt.RemovePrecedence(predecessorId, successorId);
        }

        /// <summary>
        /// Sends violation state for all given links in one batch, both true and false. Removed,
        /// null or unmapped precedences are skipped, and no call is made when none remain.
        /// </summary>
        public void RefreshPrecedenceViolations(IEnumerable<entity.Precedence> precedences)
        {
            if (precedences == null)
            {
                return;
            }
            var states = new List<DependencyViolationState>();
            foreach (var precedence in precedences)
            {
                if (precedence != null && !((entity.PersistableObject)precedence).Removed
                    && _activityIdMap.TryGetTaskId(precedence.PrecedingActivityId, out var predecessorId)
                    && _activityIdMap.TryGetTaskId(precedence.FollowingActivityId, out var successorId))
                {
                    states.Add(new DependencyViolationState
                    {
                        PredecessorId = predecessorId,
                        SuccessorId = successorId,
                        IsViolated = precedence.IsViolation
                    });
                }
            }
            if (states.Count > 0)
            {
                _gantt.SetDependencyViolations(states);
            }
        }

        /// <summary>
        /// Rebuilds one resource's break calendar after its breaks change, using the "RES-{id}" id
        /// scheme of LoadModel and the holidays of the last load.
        /// </summary>
        public void RefreshBreakCalendar(entity.Resource resource)
        {
            if (resource == null || string.IsNullOrEmpty(resource.ResourceCode))
            {
                return;
            }
            if (!_resourceIdByCode.TryGetValue(resource.ResourceCode, out var resourceId))
            {
                return;
            }
            var calendarId = $"RES-{resourceId}";
            var breaks = resource.GetActiveNonWorkingIntervals();
            var calendar = _calendarMapper.ProjectResourceCalendar(breaks, _holidays, FullWorkingBase(), calendarId);
            _gantt.MapResource(resourceId, calendarId);
            _gantt.RefreshResourceCalendar(calendar);
            // Recording the calendar lets the next LoadModel see it as applied and skip
            // registering it again when its content is unchanged.
            _appliedResourceCalendars[calendarId] = calendar;
        }

        /// <summary>
        /// Re-applies a resource's display fields to its existing row; unknown codes and rows not
        /// found in the chart are ignored.
        /// </summary>
        public void RefreshResource(entity.Resource resource)
        {
            if (resource == null || string.IsNullOrEmpty(resource.ResourceCode))
            {
                return;
            }
            if (!_resourceIdByCode.TryGetValue(resource.ResourceCode, out var resourceId))
            {
                return;
            }
            var ganttResource = _gantt.GetResources().FirstOrDefault(r => r.Id == resourceId);
            if (ganttResource == null)
            {
                return;
            }
            // 용량은 적재 시 고정한 값을 유지한다.
            var capacity = ganttResource.Capacity;
            _resourceMapper.ApplyProjection(resource, ganttResource);
            ganttResource.Capacity = capacity;
        }

        /// <summary>
        /// Applies the system configuration. Order matters: caption alignment and clipping come
        /// before RefreshCaptionDisplay, which reads the caption settings as they are then. The
        /// node configuration is stored before SetTableFont so the caption font can use it. The
        /// approval filter must be set before LoadModel for approval markers to be tracked.
        /// </summary>
        public void Initialize(SystemConfiguration systemConfig)
        {
            var leftTable = systemConfig.GanttLeftTable;
            _gantt.SetAlternateRowBackgroundVisible(leftTable.AlternatingRowVisible);
            _gantt.SetAlternateRowBackColor(leftTable.GetAlternatingRowBackColor());
            SetResourceGridColumns(leftTable);
            _dateLineConfig = systemConfig.GanttDateLine;
            RefreshGuideLineStyles();

            var nodeConfig = systemConfig.GanttNode;
            // The configured opacity is clamped to 0..255 before it becomes the alpha byte: 300
            // gives 255, and -5 gives 0.
            var progressColor = ((LayerInfo)nodeConfig.ProgressLayer).GetColor();
            _taskMapper.ProgressDisplay = new ProgressDisplaySettings
            {
                Visible = ((LayerInfo)nodeConfig.ProgressLayer).Visible,
                FieldName = nodeConfig.ProgressFieldName,
                Color = new SKColor(progressColor.R, progressColor.G, progressColor.B, (byte)Math.Clamp(nodeConfig.ProgressLayerOpacity, 0, 255))
            };
            _progressLayerGeometry = (nodeConfig.ProgressLayerHeight, nodeConfig.ProgressLayer.VerticalOffset);
            // Turns the stored geometry into chart ratios using the current bar height.
            ApplyProgressBarLayout();

            var fixedLayer = nodeConfig.FixedLayer;
            // The fixed pattern colour keeps the layer's RGB with a fixed alpha of 100.
            var fixedColor = ((LayerInfo)fixedLayer).GetColor();
            _taskMapper.FixedDisplay = new FixedDisplaySettings
            {
                Visible = ((LayerInfo)fixedLayer).Visible,
                PatternColor = new SKColor(fixedColor.R, fixedColor.G, fixedColor.B, 100),
                FillPattern = ConfigStyleMapping.ToSyncGantt(fixedLayer.FillPattern)
            };

            // These replace the visibility the constructor set for both auxiliary panels.
            _gantt.SetOrderGanttVisible(systemConfig.OrderGanttVisible);
            _gantt.SetUnassignedGanttVisible(systemConfig.UnassignedGanttVisible);
            ApplyFixedStartTimeIcon(nodeConfig.FixedStartTimeLayer);
            ApplyViolationIcon(nodeConfig.IsViolationLayer);
            ApplyNonWorkingSegmentDisplay(ConfigStyleMapping.ToSyncGantt(systemConfig.BreakShapeCriteria));
            ApplyOverlapHighlight();
            // Stored before use so SetRowHeight can apply the border again later.
            _splitSetLayer = nodeConfig.SplitSetLayer;
            ApplySplitSetBorder();
            ApplyCampaignHighlight(nodeConfig.CampaignDisplayLayer);
            ApplySegmentDisplay(nodeConfig);
            ApplyShortBarCaptionDisplay();
            ApplyCaptionAlignment(nodeConfig.GetCaptionHorizontalAlignment(), nodeConfig.GetCaptionLinePlacement());
            // From here on, RefreshCaptionDisplay and ResolveCaptionFontStyle can read the node
            // configuration.
            _captionColorSource = nodeConfig;
            SetTableFont(leftTable.GetSubtitleFont(), leftTable.UseSubtitleFontText);
            // The approval icon needs both a visible layer and an ApprovalStatus column.
            ApplyApprovalStatusIcon(nodeConfig.ApprovalStatusLayer, BaseColumn.Exist(systemConfig.GanttDataTable.ActivityColumns, "ApprovalStatus"));
            // Italic captions follow a different column, IsApprovalStatus, than the approval icon.
            _italicByApprovalStatus = BaseColumn.Exist(systemConfig.GanttDataTable.ActivityColumns, "IsApprovalStatus");
            RefreshCaptionDisplay();
            ApplyResizeTimeSnap(systemConfig.ActivityRightXResize);
            // Drag previews from the chart are not fitted to the work calendar.
            _gantt.DragPreviewFollowsCalendar = false;
        }

        /// <summary>
        /// An undefined mode value becomes the enum's default instead of reaching the chart.
        /// </summary>
        private void ApplyNonWorkingSegmentDisplay(SyncGantt.Models.NonWorkingDisplayMode displayMode)
        {
            var mode = Enum.IsDefined(typeof(SyncGantt.Models.NonWorkingDisplayMode), displayMode) ? displayMode : default;
            var style = _gantt.GetNonWorkingSegmentStyle();
            style.DisplayMode = mode;
            _gantt.ApplyNonWorkingSegmentStyle(style);
        }

        /// <summary>
        /// One horizontal and one vertical alignment go to every caption item; unknown values
        /// become Left and Center.
        /// </summary>
        private void ApplyCaptionAlignment(CaptionHorizontalAlignment horizontal, CaptionLinePlacement placement)
        {
            var horizontalAlignment = horizontal switch
            {
                CaptionHorizontalAlignment.Center => TaskCaptionHorizontalAlignment.Center,
                CaptionHorizontalAlignment.Right => TaskCaptionHorizontalAlignment.Right,
                _ => TaskCaptionHorizontalAlignment.Left
            };
            var verticalAlignment = placement switch
            {
                CaptionLinePlacement.Top => TaskCaptionVerticalAlignment.Top,
                CaptionLinePlacement.Bottom => TaskCaptionVerticalAlignment.Bottom,
                _ => TaskCaptionVerticalAlignment.Center
            };
            var settings = _gantt.TaskCaptionSettings.Clone();
            foreach (var item in settings.Items)
            {
                item.HorizontalAlignment = horizontalAlignment;
                item.VerticalAlignment = verticalAlignment;
            }
            _gantt.SetTaskCaptionSettings(settings);
        }

        /// <summary>
        /// Captions are clipped, and narrow bars have no minimum inside width, so even very short
        /// bars draw their caption inside.
        /// </summary>
        private void ApplyShortBarCaptionDisplay()
        {
            var settings = _gantt.TaskCaptionSettings.Clone();
            settings.OverflowMode = CaptionOverflowMode.Clip;
            settings.NarrowBar.MinInsideWidthPx = 0f;
            _gantt.SetTaskCaptionSettings(settings);
        }

        /// <summary>
        /// Stores the user's caption colours. If it runs before the system Initialize, the refresh
        /// returns early, but the colours are kept for the later refresh.
        /// </summary>
        public void Initialize(UserConfiguration userConfig)
        {
            _userDescriptionFontColor = userConfig.Gantt.DescriptionFontColor;
            _userPlannerNoteFontColor = userConfig.Gantt.PlannerNoteFontColor;
            RefreshCaptionDisplay();
        }

        /// <summary>
        /// Builds the mapper's caption colours in one of two modes: colour rules, keyed by rule id,
        /// or fixed description and planner-note colours.
        /// </summary>
        private void RefreshCaptionDisplay()
        {
            var nodeConfig = _captionColorSource;
            if (nodeConfig == null)
            {
                return;
            }

            // Black is used when the configured default colour text gives no colour.
            var defaultColor = ColorUtil.GetColor(nodeConfig.CaptionDefaultColorText, Color.Black);
            var colorByKey = new Dictionary<string, SKColor>(StringComparer.Ordinal);
            CaptionColorRuleEvaluator ruleEvaluator = null;
            if (nodeConfig.UseCaptionColorRules)
            {
                // Each active rule gets a colour under its Id, with the configured default passed
                // to GetColor as the fallback when the rule's text is missing.
                ruleEvaluator = new CaptionColorRuleEvaluator(nodeConfig.CaptionColorRules);
                foreach (var rule in ruleEvaluator.ActiveRules)
                {
                    colorByKey[rule.Id] = ToSKColor(ColorUtil.GetColor(rule.ColorText ?? string.Empty, defaultColor));
                }
            }
            else
            {
                // A hidden description layer gives black text, while a hidden planner-note layer
                // still uses its own layer colour.
                var descriptionLayer = nodeConfig.DescriptionTextLayer;
                var plannerNoteLayer = nodeConfig.PlannerNoteTextLayer;
                var descriptionColor = descriptionLayer.Visible
                    ? ResolveUserColor(_userDescriptionFontColor, descriptionLayer.GetColor())
                    : Color.Black;
                var plannerNoteColor = plannerNoteLayer.Visible
                    ? ResolveUserColor(_userPlannerNoteFontColor, plannerNoteLayer.GetColor())
                    : plannerNoteLayer.GetColor();
                colorByKey["Description"] = ToSKColor(descriptionColor);
                colorByKey["PlannerNote"] = ToSKColor(plannerNoteColor);
                // The single-space key is fixed to black.
                colorByKey[" "] = ToSKColor(Color.Black);
                // In this mode the default caption colour follows the description colour, not the
                // configured default.
                defaultColor = descriptionColor;
            }

            // The mapper gets these settings; BaseSettings takes the chart's caption settings as
            // they are at this call through Clone.
            _taskMapper.CaptionDisplay = new CaptionDisplaySettings
            {
                BaseSettings = _gantt.TaskCaptionSettings.Clone(),
                ColorByKey = colorByKey,
                DefaultColor = ToSKColor(defaultColor),
                ColorRuleEvaluator = ruleEvaluator,
                ItalicByApprovalStatus = _italicByApprovalStatus
            };
        }

        /// <summary>
        /// Turns configuration units out of 500 into a height ratio and a pixel offset. Example:
        /// height 250 gives 0.5; offset 100 at a 44px row gives 26 * 100 / 500 = 5.2px.
        /// </summary>
        private void ApplyProgressBarLayout()
        {
            if (_progressLayerGeometry is not { } geometry)
            {
                return;
            }
            _gantt.SetProgressBarLayout(new ProgressBarLayout
            {
                HeightRatio = geometry.Height / 500f,
                VerticalOffset = BarHeightPx * geometry.VerticalOffset / 500f
            });
        }

        /// <summary>
        /// Bar height is 26/44 of the row height: 44 gives 26px, and 26, the smallest allowed row,
        /// gives about 15.4px.
        /// </summary>
        private float BarHeightPx => _rowHeight * 26f / 44f;

        private void ApplyOverlapHighlight()
        {
            // Overlapping bars are highlighted in red without any configuration.
            _gantt.SetOverlapHighlightSettings(new OverlapHighlightSettings
            {
                Enabled = true,
                Color = ToSKColor(GanttColors.Red)
            });
        }

        /// <summary>
        /// Draws split-set borders from the stored layer; does nothing before Initialize.
        /// </summary>
        private void ApplySplitSetBorder()
        {
            var layer = _splitSetLayer;
            if (layer == null)
            {
                return;
            }
            var color = ((LayerInfo)layer).GetColor();
            // Only the height above 500 counts, split between the two sides: 700 gives 100 units,
            // or 26 * 100 / 500 = 5.2px per side at a 44px row; 500 or less gives 0.
            var overflow = Math.Max(0, layer.Height - 500) / 2f;
            _gantt.SetSplitSetBorderSettings(new SplitSetBorderSettings
            {
                Enabled = ((LayerInfo)layer).Visible,
                Color = ToSKColor(color),
                StrokeWidth = layer.LineThickness,
                DashStyle = ConfigStyleMapping.ToSyncGantt(layer.LineType),
                VerticalOverflow = BarHeightPx * overflow / 500f
            });
        }

        /// <summary>
        /// A Dock value of exactly 350 puts the band at the bottom; any other value puts it at the
        /// top.
        /// </summary>
        private void ApplyCampaignHighlight(CampaignDisplayInfo campaign)
        {
            _gantt.SetCampaignHighlightSettings(new CampaignHighlightSettings
            {
                Enabled = campaign.Visible,
                Dock = campaign.Dock == 350 ? CampaignBandDock.Bottom : CampaignBandDock.Top,
                ColorMode = campaign.IsRandomColor() ? CampaignBandColorMode.Random : CampaignBandColorMode.Solid,
                SolidColor = ToSKColor(campaign.GetSolidColor())
            });
        }

        /// <summary>
        /// The envelope outline is shown when either the prepare or the teardown segment is
        /// enabled.
        /// </summary>
        private void ApplySegmentDisplay(GanttNodeConfiguration nodeConfig)
        {
            _taskMapper.PrepareSegmentVisible = nodeConfig.ExistPrepareTime;
            _taskMapper.TeardownSegmentVisible = nodeConfig.ExistTeardownTime;
            _gantt.SetSegmentEnvelopeOutlineVisible(nodeConfig.ExistPrepareTime || nodeConfig.ExistTeardownTime);
            _gantt.SetPrepareTeardownDashedBorderVisible(nodeConfig.SetPrepareTeardownTimeDash);
        }

        // 바 창(준비~정리 포함)을 가공 시간 구간으로 변환한다.
        private (DateTime Start, DateTime End) ToProcessTimes(int taskId, DateTime barStart, DateTime barEnd)
        {
            // Tasks without recorded offsets have bars equal to process times.
            if (!_envelopeOffsetsByTask.TryGetValue(taskId, out var offsets))
            {
                return (barStart, barEnd);
            }
            var processStart = barStart + offsets.Start;
            var processEnd = barEnd - offsets.End;
            // Example: bar 08:00–12:00 with a 30-minute prepare and 15-minute teardown gives
            // 08:30–11:45. If the offsets add up to more than the bar, the end is set equal to the
            // start, giving a zero-length span.
            return (processStart, processEnd < processStart ? processStart : processEnd);
        }

        public void HighlightSplitSet(string splitGroupKey)
        {
            _gantt.HighlightSplitSet(splitGroupKey);
        }

        /// <summary>
        /// Only null falls back to the system colour; any other text, including empty, goes to
        /// GetColor.
        /// </summary>
        private static Color ResolveUserColor(string userColorText, Color systemColor)
        {
            if (userColorText == null)
            {
                return systemColor;
            }
            return ColorUtil.GetColor(userColorText);
        }

        private static SKColor ToSKColor(Color color) => new SKColor(color.R, color.G, color.B, color.A);

        /// <summary>
        /// Builds the fixed-start icon, or sets it to null when the layer is hidden or the file
        /// cannot be prepared. Only RGB goes into the tint: R 255, G 0, B 128 gives "#FF0080".
        /// </summary>
        private void ApplyFixedStartTimeIcon(NodeLayerInfo layerInfo)
        {
            var iconFile = ((LayerInfo)layerInfo).Visible
                ? ResolveTaskIconFile("fixed_start_circle.svg", Encoding.UTF8.GetBytes(FixedStartCircleSvg))
                : null;
            if (iconFile == null)
            {
                _fixedStartIcons = null;
                return;
            }
            var color = ((LayerInfo)layerInfo).GetColor();
            _fixedStartIcons = new[]
            {
                new TaskIconInfo
                {
                    SourceType = TaskStatusIconSourceType.File,
                    Source = iconFile,
                    Placement = ToIconPlacement(layerInfo.GetIconPlacement()),
                    TintColorHex = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
                    Priority = FixedStartIconPriority
                }
            };
        }

        /// <summary>
        /// When turned off, the filter value and the marked task set are cleared too, so no task
        /// keeps an approval icon.
        /// </summary>
        private void ApplyApprovalStatusIcon(NodeLayerInfo layerInfo, bool columnExists)
        {
            var iconFile = ((LayerInfo)layerInfo).Visible && columnExists
                ? ResolveTaskIconFile("approval_status_diamond_filled.svg", Encoding.UTF8.GetBytes(ApprovalStatusDiamondSvg))
                : null;
            if (iconFile == null)
            {
                _approvalStatusIcons = null;
                _approvalStatusFilterValue = null;
                _approvalStatusTaskIds.Clear();
                return;
            }
            // A null filter from the configuration becomes empty, which matches activities with no
            // approval status.
            _approvalStatusFilterValue = layerInfo.GetFilterValue() ?? string.Empty;
            var color = ((LayerInfo)layerInfo).GetColor();
            // Tasks are marked only when TrackTaskMarkers runs after this, during LoadModel,
            // UpdateTask or UpsertTask.
            _approvalStatusIcons = new[]
            {
                new TaskIconInfo
                {
                    SourceType = TaskStatusIconSourceType.File,
                    Source = iconFile,
                    Placement = ToIconPlacement(layerInfo.GetIconPlacement()),
                    TintColorHex = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
                    Priority = ApprovalStatusIconPriority
                }
            };
        }

        /// <summary>
        /// Layer visibility also switches violation display on or off. When hidden, the icon is
        /// left as it was.
        /// </summary>
        private void ApplyViolationIcon(NodeLayerInfo layerInfo)
        {
            _gantt.ShowDependencyViolations = ((LayerInfo)layerInfo).Visible;
            if (!((LayerInfo)layerInfo).Visible)
            {
                return;
            }
            var color = ((LayerInfo)layerInfo).GetColor();
            var current = _gantt.DependencyViolationIcon;
            // Source and priority come from the chart's current violation icon; only placement and
            // tint follow the layer.
            _gantt.DependencyViolationIcon = new TaskIconInfo
            {
                SourceType = current.SourceType,
                Source = current.Source,
                Placement = ToIconPlacement(layerInfo.GetIconPlacement()),
                TintColorHex = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
                Priority = current.Priority
            };
        }

        /// <summary>
        /// Placements are matched by enum name; a name with no counterpart becomes Right.
        /// </summary>
        private static TaskStatusIconPlacement ToIconPlacement(TaskIconPlacement placement)
        {
            return Enum.TryParse<TaskStatusIconPlacement>(placement.ToString(), out var result)
                ? result
                : TaskStatusIconPlacement.Right;
        }

        // SVG 아이콘은 임시 폴더에 파일로 준비해 경로로 넘긴다.
        private static string ResolveTaskIconFile(string fileName, byte[] content)
        {
            try
            {
                // Icons live in a fixed folder under the user's temp path, created if missing.
                var directory = Path.Combine(Path.GetTempPath(), "SmartGantt", "TaskIcons");
                Directory.CreateDirectory(directory);
                var path = Path.Combine(directory, fileName);
                // A file is written when missing or when its size differs from the expected bytes,
                // and is reused otherwise.
                if (!File.Exists(path) || new FileInfo(path).Length != content.Length)
                {
                    File.WriteAllBytes(path, content);
                }
                return path;
            }
            catch (Exception ex)
            {
                // Any I/O failure is logged and returns null, which turns that icon off rather
                // than failing Initialize.
                _log.Error($"작업 표식 아이콘을 준비하지 못했습니다: {fileName} {ex}");
                return null;
            }
        }

        /// <summary>
        /// Called by the chart for each bar. With no host icons and at most one marker, the shared
        /// marker array, or null, is returned directly and nothing is allocated.
        /// </summary>
        private IEnumerable<TaskIconInfo> ResolveTaskIcons(GanttTask task)
        {
            var fixedStartIcons = _fixedStartIcons != null && _fixedStartTaskIds.Contains(task.Id) ? _fixedStartIcons : null;
            var approvalStatusIcons = _approvalStatusIcons != null && _approvalStatusTaskIds.Contains(task.Id) ? _approvalStatusIcons : null;
            // The host resolver is called on every call for mapped tasks, so it should be cheap.
            var activityIcons = ActivityIconResolver != null && ToActivityIdString(task.Id) is { } activityId
                ? ActivityIconResolver(activityId)
                : null;

            if (activityIcons == null)
            {
                if (fixedStartIcons == null)
                {
                    return approvalStatusIcons;
                }
                if (approvalStatusIcons == null)
                {
                    return fixedStartIcons;
                }
            }

            // The merged order is fixed-start, approval status, then host icons. The same list
            // instance comes back on each merging call, so its contents change on the next one.
            _reusableTaskIcons.Clear();
            if (fixedStartIcons != null)
            {
                _reusableTaskIcons.AddRange(fixedStartIcons);
            }
            if (approvalStatusIcons != null)
            {
                _reusableTaskIcons.AddRange(approvalStatusIcons);
            }
            if (activityIcons != null)
            {
                _reusableTaskIcons.AddRange(activityIcons);
            }
            return _reusableTaskIcons.Count > 0 ? _reusableTaskIcons : null;
        }

        /// <summary>
        /// Records the per-task state that icons and time conversion depend on; it has to run
        /// whenever an activity is projected onto a task.
        /// </summary>
        private void TrackTaskMarkers(int taskId, entity.Activity activity)
        {
            var offsets = _taskMapper.GetEnvelopeOffsets(activity);
            // Zero offsets remove the entry, so ToProcessTimes returns the bar unchanged for that
            // task.
            if (offsets.Item1 == TimeSpan.Zero && offsets.Item2 == TimeSpan.Zero)
            {
                _envelopeOffsetsByTask.Remove(taskId);
            }
            else
            {
                _envelopeOffsetsByTask[taskId] = offsets;
            }

            if (activity.ApplyFixStartTime)
            {
                _fixedStartTaskIds.Add(taskId);
            }
            else
            {
                _fixedStartTaskIds.Remove(taskId);
            }

            // Ordinal, case-sensitive match, with a null status taken as empty.
            if (_approvalStatusFilterValue != null
                && string.Equals(activity.ApprovalStatus ?? string.Empty, _approvalStatusFilterValue, StringComparison.Ordinal))
            {
                _approvalStatusTaskIds.Add(taskId);
                return;
            }
            _approvalStatusTaskIds.Remove(taskId);
        }

        /// <summary>
        /// Stores the font's name, size and bold flag, not the Font object, and rebuilds all chart
        /// font styles from them.
        /// </summary>
        public void SetTableFont(Font tableFont, bool applyToLeftTable = true)
        {
            if (tableFont == null) throw new ArgumentNullException(nameof(tableFont));
            _tableFontName = tableFont.Name;
            _tableFontSize = tableFont.Size;
            _tableFontBold = tableFont.Bold;
            _applyTableFontToGrid = applyToLeftTable;
            RefreshFontSettings();
        }

        private void RefreshFontSettings()
        {
            // The chart's current font settings are changed and passed back whole, so fields not
            // set here are kept.
            var fontSettings = _gantt.FontSettings;
            // When the table font is not applied to the left table, the grid fonts are null.
            fontSettings.GridCell = _applyTableFontToGrid ? NewTableFontStyle() : null;
            fontSettings.GridHeader = _applyTableFontToGrid ? NewTableFontStyle() : null;
            fontSettings.TimelineHeader = NewTimelineHeaderFontStyle();
            fontSettings.TaskCaption = ResolveCaptionFontStyle();
            _gantt.SetFontSettings(fontSettings);
        }

        /// <summary>
        /// Null before the first SetTableFont. IsBold is null rather than false for a regular font.
        /// </summary>
        private GanttFontStyle NewTableFontStyle()
        {
            if (_tableFontName == null)
            {
                return null;
            }
            return new GanttFontStyle
            {
                FontFamily = _tableFontName,
                FontSize = _tableFontSize,
                IsBold = _tableFontBold ? true : null
            };
        }

        private GanttFontStyle NewTimelineHeaderFontStyle()
        {
            var style = NewTableFontStyle();
            if (style == null)
            {
                return null;
            }
            // Example: a 10pt table font gives an 8.25pt header.
            style.FontSize = Math.Min(style.FontSize, TimelineHeaderMaxFontSize);
            return style;
        }

        /// <summary>
        /// Captions use the label font when the node configuration asks for it, and the table font
        /// otherwise.
        /// </summary>
        private GanttFontStyle ResolveCaptionFontStyle()
        {
            var nodeConfig = _captionColorSource;
            if (nodeConfig == null || !nodeConfig.UseLabelFont)
            {
                return NewTableFontStyle();
            }
            // A blank label font name becomes the fixed family name here, and the size is clamped
            // to 1..20, so 28 becomes 20.
            var fontName = string.IsNullOrWhiteSpace(nodeConfig.LabelFontName) ? "맑은 고딕" : nodeConfig.LabelFontName;
            return new GanttFontStyle
            {
                FontFamily = fontName,
                FontSize = Math.Clamp(nodeConfig.LabelFontSize, 1, 20),
                IsBold = nodeConfig.LabelFontBold
            };
        }

        /// <summary>
        /// Snapping applies only to the right edge and only while Alt is held, in steps of the
        /// configured number of minutes.
        /// </summary>
        private void ApplyResizeTimeSnap(ActivityRightXResizeConfiguration config)
        {
            _gantt.SetResizeTimeSnapSettings(new ResizeTimeSnapSettings
            {
                Mode = config.TimeSnapMode switch
                {
                    TimeSnapModeCriteria.Absolute => TimeSnapMode.Absolute,
                    TimeSnapModeCriteria.Relative => TimeSnapMode.Relative,
                    _ => TimeSnapMode.None
                },
                Modifier = Keys.Alt,
                StepMinutes = config.TimeUnitsPerStep,
                ApplyToLeftEdge = false
            });
        }

        public void SetNodesOverlaid(bool nodesOverlaid)
        {
            // Overlaid draws a row's bars on top of each other; Laned gives overlapping bars
            // separate lanes.
            _gantt.TaskMoveMode = nodesOverlaid ? TaskMoveMode.Overlaid : TaskMoveMode.Laned;
        }

        public void SetAlwaysLanedResources(IEnumerable<string> resourceCodes)
        {
            // Empty codes are dropped; a null argument clears the chart's list.
            _alwaysLanedResourceCodes = resourceCodes?.Where(code => !string.IsNullOrEmpty(code)).ToList();
            ApplyAlwaysLanedResources();
        }

        /// <summary>
        /// Turns the stored codes into current row ids; codes with no row are skipped. LoadModel
        /// runs this again because ids change on each load.
        /// </summary>
        private void ApplyAlwaysLanedResources()
        {
            if (_alwaysLanedResourceCodes == null)
            {
                _gantt.SetAlwaysLanedResources(null);
                return;
            }
            var resourceIds = new List<int>(_alwaysLanedResourceCodes.Count);
            foreach (var code in _alwaysLanedResourceCodes)
            {
                if (_resourceIdByCode.TryGetValue(code, out var resourceId))
                {
                    resourceIds.Add(resourceId);
                }
            }
            _gantt.SetAlwaysLanedResources(resourceIds);
        }

        public void SetResourceGridColumns(GanttLeftTableConfiguration leftTable)
        {
            if (leftTable == null)
            {
                return;
            }
            _leftTableConfig = leftTable;
            ApplyResourceGridColumns();
        }

        private void ApplyResourceGridColumns()
        {
            if (_leftTableConfig == null)
            {
                return;
            }
            // A temporary Graphics supplies the DPI for column widths and is disposed at the end
            // of the method.
            using var graphics = _gantt.CreateGraphics();
            // Column captions are looked up through the text extender, or given null keys' results
            // when there is none.
            _gantt.SetResourceGridColumns(ResourceGridColumnResolver.Resolve(
                _leftTableConfig,
                key => _textExtender?.GetString(key),
                (int)graphics.DpiX));
        }

        public void SetHideNonWorking(bool hide)
        {
            _gantt.SetHideNonWorking(hide);
        }

        public void SetShowHiddenSeams(bool show)
        {
            _gantt.SetShowHiddenSeams(show);
        }

        public void SetShowDateBoundaryLines(bool show)
        {
            _gantt.SetShowDateBoundaryLines(show);
        }

        public void SetShowGuideLineLabels(bool show)
        {
            _gantt.SetShowGuideLineLabels(show);
        }

        public void SetShowResourceTooltip(bool show)
        {
            // The shared settings object is changed and then given to the chart again.
            _resourceTooltipSettings.Enabled = show;
            _gantt.SetResourceTooltipSettings(_resourceTooltipSettings);
        }

        /// <summary>
        /// Replaces tooltip labels with localized text. Keys with blank text keep their current
        /// label, and the chart is updated only if some label changed.
        /// </summary>
        private void ApplyResourceTooltipTexts()
        {
            if (_textExtender == null)
            {
                return;
            }
            var changed = false;
            foreach (var item in _resourceTooltipSettings.Items)
            {
                var textKey = item.Source switch
                {
                    ResourceTooltipField.Code => "ResourceCode",
                    ResourceTooltipField.Name => "ResourceName",
                    ResourceTooltipField.GroupCode => "DivisionCode",
                    ResourceTooltipField.GroupName => "DivisionName",
                    _ => null
                };
                if (textKey == null)
                {
                    continue;
                }
                var text = _textExtender.GetString(textKey);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    item.Label = text;
                    changed = true;
                }
            }
            if (changed)
            {
                _gantt.SetResourceTooltipSettings(_resourceTooltipSettings);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<long, string> TaskTooltipTextResolver
        {
            get => _taskTooltipTextResolver;
            set
            {
                _taskTooltipTextResolver = value;
                // The chart's callback is attached only while a host resolver exists.
                _gantt.TaskTooltipContentResolver = value == null ? null : ResolveTaskTooltipText;
            }
        }

        private string ResolveTaskTooltipText(GanttTask task)
        {
            // Chart task ids are turned back into activity IDs; unmapped tasks get no tooltip.
            if (!_activityIdMap.TryGetActivityId(task.Id, out var activityId))
            {
                return null;
            }
            return _taskTooltipTextResolver?.Invoke(activityId);
        }

        public void SetShowTaskTooltip(bool show)
        {
            _taskTooltipSettings.Enabled = show;
            _gantt.SetTaskTooltipSettings(_taskTooltipSettings);
        }

        public void SetShowPrecedenceAtMouseOver(bool show)
        {
            // Switches the link highlight shown when the mouse is over a bar.
            _gantt.ShowDependencyHighlightAtMouseOver = show;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Posted to the message queue so the heights are applied after handle creation ends
            // and the first layout has given the control its size.
            BeginInvoke(new Action(ApplyAuxGanttHeights));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // After the first success, later resizes return at once because of the one-time flag.
            ApplyAuxGanttHeights();
        }

        // 보조 갠트 높이는 핸들이 생기고 크기가 잡힌 뒤 한 번만 적용한다.
        private void ApplyAuxGanttHeights()
        {
            // Returns until the handle exists and the control has a positive height; the flag then
            // makes it a one-time call.
            if (_auxGanttHeightsApplied || !IsHandleCreated || Height <= 0)
            {
                return;
            }
            _auxGanttHeightsApplied = true;
            _gantt.SetOrderGanttHeight(AuxGanttPanelHeight);
            _gantt.SetUnassignedGanttHeight(AuxGanttPanelHeight);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The selection handler is detached, and every owned renderer and the context menu
                // manager are disposed.
                _gantt.TaskSelectionChanged -= OnGanttTaskSelectionChanged;
                _orderGanttRenderer.Dispose();
                _unassignedRenderer?.Dispose();
                _resourceHistogramRenderer.Dispose();
                _humanResourceHistogramRenderer.Dispose();
                _inventoryTrendRenderer.Dispose();
                _subResourceHistogramRenderer.Dispose();
                _sCurveRenderer.Dispose();
                _resourceUsageGridRenderer.Dispose();
                _contextMenu?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sends the numeric ID to ActivitySelected; it runs alongside the SelectionService
        /// handler, which sends the string ID.
        /// </summary>
        private void OnGanttTaskSelectionChanged(object sender, TaskSelectionChangedEventArgs e)
        {
            long? activityId = null;
            var task = e.CurrentTask;
            if (task != null && _activityIdMap.TryGetActivityId(task.Id, out var id))
            {
                activityId = id;
            }
            ActivitySelected?.Invoke(activityId);
        }

        /// <summary>
        /// Can be called again: the old manager is disposed, and the handlers are removed before
        /// being added so each is subscribed once.
        /// </summary>
        public void InitializeContextMenu(SystemConfiguration systemConfig, ControlTextExtender textExtender = null, SyncGanttVariant variant = SyncGanttVariant.Main)
        {
            _contextMenu?.Dispose();
            _contextMenu = new SyncGanttContextMenuManager(_gantt, variant, textExtender);
            _contextMenu.Initialize(systemConfig.GanttContextMenu);
            _contextMenu.MenuItemClicked += (_, e) => MenuItemClicked?.Invoke(this, e);
            // The chart's built-in menu is turned off so right-clicks reach
            // OnGanttContextMenuRequested.
            _gantt.UseBuiltInContextMenu = false;
            _gantt.ContextMenuRequested -= OnGanttContextMenuRequested;
            _gantt.ContextMenuRequested += OnGanttContextMenuRequested;
            _gantt.KeyboardHandler.CommandRequested -= OnKeyboardCommandRequested;
            _gantt.KeyboardHandler.CommandRequested += OnKeyboardCommandRequested;
        }

        private void OnGanttContextMenuRequested(object sender, ContextMenuRequestedEventArgs e)
        {
            // Task and row ids become an activity ID and resource code; either is null when the
            // click had no mapped task or row.
            var target = new SyncGanttContextMenuTarget
            {
                ActivityId = e.TaskId is { } taskId && _activityIdMap.TryGetActivityId(taskId, out var activityId)
                    ? activityId
                    : null,
                ResourceCode = ResolveResourceCodeById(e.ClickedResource?.Id),
                ClickedTime = e.ClickedTime
            };
            _contextMenu?.ShowFor(e.Target, e.ScreenLocation, target);
        }

        public void SetMenuItemChecked(string menuName, bool isChecked)
        {
            _contextMenu?.SetItemChecked(menuName, isChecked);
        }

        private void OnKeyboardCommandRequested(object sender, KeyboardCommandEventArgs e)
        {
            // Only Delete and Edit go to the context menu manager; other commands are ignored.
            switch (e.Command)
            {
                case KeyboardCommandType.Delete:
                    _contextMenu?.HandleDeleteKey();
                    return;
                case KeyboardCommandType.Edit:
                    _contextMenu?.HandleEditKey();
                    return;
            }
        }

        /// <summary>
        /// Replaces the whole model: it clears the maps, builds resource rows and calendars,
        /// projects activities, attaches links, loads the chart without zoom notifications,
        /// registers changed calendars, hands parked tasks to the unassigned panel and raises
        /// GanttLoad last.
        /// </summary>
        public void LoadModel(
            IEnumerable<entity.Resource> resources,
            IEnumerable<entity.Activity> activities,
            IEnumerable<entity.Precedence> precedences = null,
            DateTime? alignStart = null,
            IEnumerable<entity.Holiday> holidays = null)
        {
            _activityIdMap.Clear();
            _resourceIdMap.Clear();
            _tasksById.Clear();
            _movableResourceIdsByTask.Clear();
            _fixedStartTaskIds.Clear();
            _approvalStatusTaskIds.Clear();
            _envelopeOffsetsByTask.Clear();
            _resourceCodeById.Clear();
            _barColorsByActivityId.Clear();
            // Kept as a list so RefreshBreakCalendar can use the holidays again later.
            _holidays = holidays as IReadOnlyList<entity.Holiday> ?? holidays?.ToList();

            var baseCalendar = FullWorkingBase();
            // Code maps are rebuilt because the resource mapper assigns new ids on each load.
            _resourceIdByCode.Clear();
            var ganttResources = new List<SyncGantt.Models.Resource>();
            var breakCalendars = new List<(int ResourceId, WorkCalendar Calendar)>();
            var plainCalendars = new List<(int ResourceId, string CalendarId)>();
            foreach (var resource in resources)
            {
                // The "unassigned" resource gets no row; its activities are parked below.
                if (resource.ResourceCode == "unassigned")
                {
                    continue;
                }
                var ganttResource = _resourceMapper.Project(resource, _resourceIdMap);
                // The "RES-{id}" scheme must match RefreshBreakCalendar so both refer to the same
                // calendar.
                var calendarId = $"RES-{ganttResource.Id}";
                ganttResource.CalendarId = calendarId;
                // Every row gets a capacity of 24, which RefreshResource keeps later.
                ganttResource.Capacity = 24d;
                ganttResources.Add(ganttResource);
                // A resource with an empty code still gets a row, but hosts cannot refer to it by
                // code.
                if (!string.IsNullOrEmpty(resource.ResourceCode))
                {
                    _resourceIdByCode[resource.ResourceCode] = ganttResource.Id;
                    _resourceCodeById[ganttResource.Id] = resource.ResourceCode;
                }
                // Resources with breaks get a calendar built now; the rest are only noted, and
                // their calendar ids are checked against the applied set below.
                var breaks = resource.GetActiveNonWorkingIntervals();
                if (breaks.Count > 0)
                {
                    breakCalendars.Add((ganttResource.Id, _calendarMapper.ProjectResourceCalendar(breaks, holidays, baseCalendar, calendarId)));
                }
                else
                {
                    plainCalendars.Add((ganttResource.Id, calendarId));
                }
            }

            var tasks = new List<GanttTask>();
            var parkedTasks = new List<ParkedTask>();
            foreach (var activity in activities)
            {
                // Every activity is projected, parked ones included, so the ID map also covers
                // parked tasks.
                var task = _taskMapper.Project(activity, _activityIdMap);
                task.WorkingDuration = task.EndDate - task.StartDate;
                TrackTaskMarkers(task.Id, activity);
                var movableIds = ResolveBorResourceIds(activity.Bors, _resourceIdByCode);
                if (movableIds != null)
                {
                    _movableResourceIdsByTask[task.Id] = movableIds;
                }
                // Parked tasks go to the unassigned panel only; they stay out of the row task list
                // and _tasksById.
                if (activity.ResourceCode == "unassigned")
                {
                    parkedTasks.Add(new ParkedTask { Task = task });
                    continue;
                }
                // An activity whose code is not a loaded row still gets a bar, just with no
                // allocation.
                if (!string.IsNullOrEmpty(activity.ResourceCode) && _resourceIdByCode.TryGetValue(activity.ResourceCode, out var resourceId))
                {
                    task.ResourceAllocations.Add(new ResourceAllocation
                    {
                        ResourceId = resourceId,
                        TaskId = task.Id,
                        EstimatedHours = Math.Max(0d, (double)activity.ProcessTime / 60d)
                    });
                }
                tasks.Add(task);
                _tasksById[task.Id] = task;
            }

            if (precedences != null)
            {
                foreach (var precedence in precedences)
                {
                    // Removed precedences are skipped before projection.
                    if (((entity.PersistableObject)precedence).Removed)
                    {
                        continue;
                    }
                    var dependency = _dependencyMapper.TryProject(precedence, _activityIdMap);
                    // Links are stored on the successor task. Links whose successor is parked or
                    // unmapped are dropped.
                    if (dependency != null && _tasksById.TryGetValue(dependency.SuccessorId, out var successor))
                    {
                        successor.DependencyLinks.Add(dependency);
                    }
                }
            }

            // Loading and resetting zoom can raise ZoomChanged, and the suppression keeps that
            // from reaching the host as a user time-scale change.
            WithoutTimeScaleNotify(() =>
            {
                _gantt.LoadResourcesAndTasks(ganttResources, tasks, true);
                _gantt.SetZoom(LoadZoomLevel);
                _activeZoom = LoadZoomLevel;
            });
            _gantt.GetGanttGridView().ResetRowHeights();

            // Calendar changes are grouped in one update scope, ended by the using block.
            using (_gantt.BeginCalendarUpdate())
            {
                _gantt.ApplyCalendar(_calendarMapper.Project(holidays, baseCalendar));
                // 휴식 구간이 없어진 자원은 이전에 적용된 달력을 기본 달력으로 되돌린다.
                foreach (var (resourceId, calendarId) in plainCalendars)
                {
                    // A resource whose breaks are gone gets a break-free calendar, but only if a
                    // calendar with breaks was applied to it before. Resources never changed keep
                    // the chart's own mapping.
                    if (_appliedResourceCalendars.ContainsKey(calendarId))
                    {
                        breakCalendars.Add((resourceId, _calendarMapper.ProjectResourceCalendar(null, holidays, baseCalendar, calendarId)));
                    }
                }
                // 내용이 바뀐 달력만 다시 등록한다.
                foreach (var (resourceId, calendar) in breakCalendars)
                {
                    // Calendars are registered only when new or changed, and mapped to a resource
                    // only when new. Example: an unchanged calendar is skipped; one with a new
                    // break is registered again but not remapped.
                    if (!_appliedResourceCalendars.TryGetValue(calendar.Id, out var applied) || !WorkCalendarMapper.HasSameContent(applied, calendar))
                    {
                        _gantt.RegisterCalendar(calendar);
                        if (applied == null)
                        {
                            _gantt.MapResource(resourceId, calendar.Id);
                        }
                        _appliedResourceCalendars[calendar.Id] = calendar;
                    }
                }
            }

            // Parked tasks go into the unassigned service after the main load.
            _gantt.UnassignedTaskService.Hydrate(parkedTasks);
            if (alignStart.HasValue)
            {
                _gantt.ScrollToDate(alignStart.Value, TimelineScrollAlignment.Left, 0);
            }
            // Split layout is refreshed on a later message, and only when a handle exists to post
            // to.
            if (IsHandleCreated)
            {
                BeginInvoke(new Action(() => _gantt.RefreshSplitLayout()));
            }
            // The always-laned codes are resolved again against the new row ids.
            ApplyAlwaysLanedResources();
            GanttLoad?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler GanttLoad;

        /// <summary>
        /// Suspends or resumes layout of this control only; the chart's own drawing is not
        /// suspended here.
        /// </summary>
        public void SuspendUpdate(bool suspend)
        {
            if (suspend)
            {
                SuspendLayout();
                return;
            }
            ResumeLayout();
        }

        public void EndLoading()
        {
            _gantt.RefreshSplitLayout();
        }

        public void SetTimeScale(DateTime start, DateTime end)
        {
            // With no tasks there is no data span, so the range is fitted and the zoom reset
            // quietly before the visible range is set.
            if (!_gantt.GetTasks().Any())
            {
                WithoutTimeScaleNotify(() =>
                {
                    _gantt.FitDateRangeIntoView(start, end, null);
                    _gantt.SetZoom(LoadZoomLevel);
                    _activeZoom = LoadZoomLevel;
                });
            }
            _gantt.SetVisibleDateRange(start, end);
        }

        public bool MoveDate(DateTime date)
        {
            // Scrolling is refused outside the span of loaded task dates (from the first task's
            // day), and the call returns false when there are no tasks.
            if (!TryGetDataRange(out var min, out var max))
            {
                return false;
            }
            // The lower bound is the first start's midnight, while the upper bound is the exact
            // latest end, so a time later on that day is still refused.
            if (date < min.Date || date > max)
            {
                return false;
            }
            _gantt.ScrollToDate(date, TimelineScrollAlignment.Left, 0);
            return true;
        }

        public void SyncHorizontalScroll(DateTime date)
        {
            // Unlike MoveDate, this scroll has no range check.
            _gantt.ScrollToDate(date, TimelineScrollAlignment.Left, 0);
        }

        public void SetActiveTimeScale(string timeScaleName, short sectionIdx, int unitWidth)
        {
            // The name is translated through TimeScaleZoomMap; a unit width of zero or less keeps
            // the chart's current width.
            _activeZoom = TimeScaleZoomMap.FromTimeScaleName(timeScaleName);
            _gantt.SetZoom(_activeZoom);
            if (unitWidth > 0)
            {
                _gantt.SetPixelsPerUnit(unitWidth);
            }
        }

        public void SetActiveTimeScaleUnitWidth(short sectionIdx, int unitWidth)
        {
            // The visible centre date is kept while the unit width changes.
            KeepingViewportCenter(() => _gantt.SetPixelsPerUnit(unitWidth));
        }

        private void WithoutTimeScaleNotify(Action apply)
        {
            // The finally block clears the flag even when the load throws, so later zoom changes
            // are reported again.
            _suppressTimeScaleNotify = true;
            try
            {
                apply();
            }
            finally
            {
                _suppressTimeScaleNotify = false;
            }
        }

        public string ActiveZoomLevelName => _activeZoom.ToString();

        public bool ApplyTimeScale(string zoomLevelName, int pixelsPerUnit)
        {
            // Zoom names must match the enum; unknown names return false and change nothing.
            if (!Enum.TryParse<ZoomLevel>(zoomLevelName, out var zoom))
            {
                return false;
            }
            _activeZoom = zoom;
            _gantt.SetZoom(zoom);
            // A non-positive width keeps the width the chart has for the new zoom.
            if (pixelsPerUnit > 0)
            {
                _gantt.SetPixelsPerUnit(pixelsPerUnit);
            }
            return true;
        }

        public int ZoomFactor => _gantt.ZoomFactor;

        public void SetZoomFactor(int percent)
        {
            _gantt.SetZoomFactor(percent);
        }

        /// <summary>
        /// The interface's short zoom factor goes through the int overload unchanged.
        /// </summary>
        void IGanttView.SetZoomFactor(short zoomFactor) => SetZoomFactor((int)zoomFactor);

        public int ZoomInFactor()
        {
            return _gantt.ZoomInFactor();
        }

        public int ZoomOutFactor()
        {
            return _gantt.ZoomOutFactor();
        }

        public void ResetZoomFactor()
        {
            _gantt.ResetZoomFactor();
        }

        public void CaptureTimeScale()
        {
            // One slot only: a second capture overwrites the first.
            _capturedTimeScale = (_activeZoom, _gantt.GetPixelsPerUnit());
        }

        public bool RestoreCapturedTimeScale()
        {
            // Returns false when nothing was captured or the capture was already restored; a
            // restore uses up the capture.
            if (!_capturedTimeScale.HasValue)
            {
                return false;
            }
            var (zoom, pixelsPerUnit) = _capturedTimeScale.Value;
            _capturedTimeScale = null;
            _activeZoom = zoom;
            _gantt.SetZoom(zoom);
            if (pixelsPerUnit > 0)
            {
                _gantt.SetPixelsPerUnit(pixelsPerUnit);
            }
            return true;
        }

        public string GetActiveTimeScaleName()
        {
            return TimeScaleZoomMap.ToTimeScaleName(_activeZoom);
        }

        public int GetActiveTimeScaleUnitWidth(short sectionIdx = 0)
        {
            return _gantt.GetPixelsPerUnit();
        }

        public (DateTime, DateTime) GetCurrentViewDates()
        {
            var range = _gantt.GetVisibleDateRange();
            return (range.Start, range.End);
        }

        public IReadOnlyList<string> GetSelectNodeIds()
        {
            // Selected tasks without a mapped activity are left out, and the chart's order is
            // kept.
            var activityIds = new List<string>();
            foreach (var taskId in _gantt.GetSelectedTaskIds())
            {
                var activityId = ToActivityIdString(taskId);
                if (activityId != null)
                {
                    activityIds.Add(activityId);
                }
            }
            return activityIds;
        }

        public string GetUnassignedSelectNodeId()
        {
            // Reads the unassigned panel's selection, which is separate from the row selection.
            if (_gantt.UnassignedSelectedTaskId is not { } taskId)
            {
                return null;
            }
            return ToActivityIdString(taskId);
        }

        public bool IsEmptySelectNodeIds()
        {
            return _gantt.SelectedTaskCount == 0;
        }

        public void ClearSelectNodeIds(bool marked = true)
        {
            _gantt.SelectionService.ClearSelection();
        }

        /// <summary>
        /// Adds one task to the selection only if it is not already selected, so repeated calls
        /// don't toggle it off. Parked tasks are not found.
        /// </summary>
        public void AddSelectNode(string activityId)
        {
            if (!TryGetTask(activityId, out var taskId, out var task))
            {
                return;
            }
            if (!_gantt.SelectionService.IsSelected(taskId))
            {
                _gantt.SelectionService.ToggleSelect(task);
            }
        }

        /// <summary>
        /// Deselects only if selected, which is the mirror of AddSelectNode.
        /// </summary>
        public void UnselectNode(string activityId)
        {
            if (!TryGetTask(activityId, out var taskId, out var task))
            {
                return;
            }
            if (_gantt.SelectionService.IsSelected(taskId))
            {
                _gantt.SelectionService.ToggleSelect(task);
            }
        }

        public bool ExistSelectNodeIds(string activityId)
        {
            return TryToTaskId(activityId, out var taskId) && _gantt.SelectionService.IsSelected(taskId);
        }

        /// <summary>
        /// Checks only the ID map, so parked activities count as existing.
        /// </summary>
        public bool ExistNode(string activityId)
        {
            return TryToTaskId(activityId, out _);
        }

        public void MarkingNode(string activityId)
        {
            // Selects by task id straight through the chart, without checking _tasksById.
            if (TryToTaskId(activityId, out var taskId))
            {
                _gantt.SelectTaskById(taskId);
            }
        }

        /// <summary>
        /// Replaces the whole selection with the tasks found; if none are found the current
        /// selection is left alone.
        /// </summary>
        public void SelectNodes(IReadOnlyList<string> activityIds)
        {
            var tasks = new List<GanttTask>(activityIds.Count);
            foreach (var activityId in activityIds)
            {
                if (TryGetTask(activityId, out _, out var task))
                {
                    tasks.Add(task);
                }
            }
            if (tasks.Count == 0)
            {
                return;
            }
            _gantt.SelectionService.SetSelection(tasks);
        }

        public string GetFirstVisibleResourceCode()
        {
            // Null when the chart reports no visible rows or the first visible row has no code.
            if (_gantt.GetVisibleResourceRowRange() is not { } range)
            {
                return null;
            }
            return ResolveResourceCodeById(range.FirstResourceId);
        }

        public bool ScrollToResourceRow(string resourceCode)
        {
            // False for null or unknown codes, or when the chart cannot scroll to the row.
            return resourceCode != null
                && _resourceIdByCode.TryGetValue(resourceCode, out var resourceId)
                && _gantt.ScrollToResourceRow(resourceId);
        }

        public bool IsTaskInView(string activityId)
        {
            return TryToTaskId(activityId, out var taskId) && _gantt.IsTaskInView(taskId);
        }

        public string GetFirstSelectNodeId()
        {
            // First and last follow the order GetSelectNodeIds returns.
            var activityIds = GetSelectNodeIds();
            return activityIds.Count > 0 ? activityIds[0] : null;
        }

        public string GetLastSelectNodeId()
        {
            var activityIds = GetSelectNodeIds();
            return activityIds.Count > 0 ? activityIds[activityIds.Count - 1] : null;
        }

        public string GetPrimarySelectNodeId()
        {
            // The chart's primary selected task, which need not be first in the selection list.
            var task = _gantt.GetSelectedTask();
            return task != null ? ToActivityIdString(task.Id) : null;
        }

        public DateTime? GetTaskStartTime(string activityId)
        {
            if (!TryGetTask(activityId, out var taskId, out var task))
            {
                return null;
            }
            // Start and end are reported as process times, without the prepare and teardown parts
            // of the bar.
            return ToProcessTimes(taskId, task.StartDate, task.EndDate).Start;
        }

        public DateTime? GetTaskEndTime(string activityId)
        {
            if (!TryGetTask(activityId, out var taskId, out var task))
            {
                return null;
            }
            return ToProcessTimes(taskId, task.StartDate, task.EndDate).End;
        }

        public string GetTaskResourceCode(string activityId)
        {
            if (!TryGetTask(activityId, out _, out var task))
            {
                return null;
            }
            // Parked or unknown activities give null here, while a row task with no resource gives
            // "unassigned".
            return ResolveResourceCode(task.AssignedResourceIds);
        }

        public void SetPointerMode()
        {
            // Pointer mode here also makes the chart read-only; SetEditable is the call that gives
            // pointer mode with editing.
            _gantt.SetInteractionMode(InteractionMode.Pointer);
            _gantt.IsReadOnly = true;
        }

        public void SetPanningMode()
        {
            // Panning and link modes both allow editing.
            _gantt.SetPanningMode(true);
            _gantt.IsReadOnly = false;
        }

        public void SetLinkMode()
        {
            _gantt.SetLinkMode(true);
            _gantt.IsReadOnly = false;
        }

        public void SetEditable(bool editable)
        {
            _gantt.SetInteractionMode(InteractionMode.Pointer);
            _gantt.IsReadOnly = !editable;
        }

        public int GetHeight()
        {
            return _gantt.Height;
        }

        public void SetLeftTableDiagramWidthRatioEx(double ratio)
        {
            _gantt.SetLeftTableDiagramWidthRatio(ratio);
        }

        public void SetLeftTableColumnWidth(short index, int width)
        {
            _gantt.SetLeftTableColumnWidth(index, width);
        }

        public void SetRowHeight(int delta)
        {
            // The row height changes by a delta with a floor of 26: 30 minus 10 gives 26. Layouts
            // based on bar height are applied again.
            _rowHeight = Math.Max(26, _rowHeight + delta);
            _gantt.SetRowHeight(_rowHeight);
            ApplyProgressBarLayout();
            ApplySplitSetBorder();
        }

        public void DeleteNode(string activityId)
        {
            // The map lookup must run before the entry is removed below.
            if (!TryToTaskId(activityId, out var taskId))
            {
                return;
            }
            // The task is removed from the chart first, then from local lookups, and the ID pair
            // is removed last.
            _gantt.DeleteTasksByIds(new[] { taskId });
            _tasksById.Remove(taskId);
            _envelopeOffsetsByTask.Remove(taskId);
            if (long.TryParse(activityId, out var id))
            {
                _activityIdMap.Remove(id);
            }
        }

        public int ZoomInTimeScale()
        {
            var px = 0;
            // Returns the unit width the chart reports for the new step, keeping the centre date.
            KeepingViewportCenter(() => px = _gantt.ZoomInStep());
            return px;
        }

        public int ZoomOutTimeScale()
        {
            var px = 0;
            KeepingViewportCenter(() => px = _gantt.ZoomOutStep());
            return px;
        }

        // 단위 폭을 바꾼 뒤에도 보이는 구간의 중앙 날짜를 유지한다.
        private void KeepingViewportCenter(Action changeUnitWidth)
        {
            // Example: a 00:00–12:00 visible range has its centre at 06:00, which is scrolled back
            // to after the width changes.
            var range = _gantt.GetVisibleDateRange();
            var center = range.Start + TimeSpan.FromTicks((range.End - range.Start).Ticks / 2L);
            changeUnitWidth();
            _gantt.ScrollToDate(center);
        }

        public void SetHorizontalCenterAlign()
        {
            var task = _gantt.GetSelectedTask();
            if (task == null)
            {
                return;
            }
            // Scrolls to the selected task's bar start with the chart's default alignment; nothing
            // happens with no selection.
            _gantt.ScrollToDate(task.StartDate);
        }

        public bool FitDateRangeIntoView(DateTime start, DateTime end, TimeSpan? margin = null)
        {
            return _gantt.FitDateRangeIntoView(start, end, margin);
        }

        public void SetTextExtender(ControlTextExtender textExtender)
        {
            // Texts for the auxiliary headers, resource tooltips and grid columns are applied
            // again; existing guide-line labels keep their text.
            _textExtender = textExtender;
            ApplyAuxGanttHeaderTexts();
            ApplyResourceTooltipTexts();
            ApplyResourceGridColumns();
        }

        private void ApplyAuxGanttHeaderTexts()
        {
            if (_textExtender == null)
            {
                return;
            }
            var messages = _gantt.AuxGanttMessages.Clone();
            var changed = false;
            // Each header is replaced only when its localized text is not blank, and the chart is
            // updated only if one changed.
            var orderHeader = _textExtender.GetString("SameOrderActivity");
            if (!string.IsNullOrWhiteSpace(orderHeader))
            {
                messages.OrderGanttPlaceholderHeaderText = orderHeader;
                changed = true;
            }
            var unassignedHeader = _textExtender.GetString("UnassignedActivity");
            var unassignedCountFormat = _textExtender.GetString("UnassignedStoredCount");
            if (!string.IsNullOrWhiteSpace(unassignedHeader) && !string.IsNullOrWhiteSpace(unassignedCountFormat))
            {
                // The placeholder shows a count of zero: with a "{0} stored" format it reads
                // header, dash, "0 stored". The live format puts the header and count on separate
                // lines.
                messages.UnassignedGanttPlaceholderHeaderText = unassignedHeader + " — " + string.Format(unassignedCountFormat, 0);
                messages.UnassignedGanttHeaderTextFormat = unassignedHeader + "\n" + unassignedCountFormat;
                changed = true;
            }
            if (changed)
            {
                _gantt.SetAuxGanttMessages(messages);
            }
        }

        public void SetGuideLine(string guideLineName, DateTime date, bool visible)
        {
            // Hiding removes the line and rebuilds only if it existed.
            if (!visible)
            {
                if (_guideLinesByName.Remove(guideLineName))
                {
                    RebuildGuideLines();
                }
                return;
            }
            // Style and label are fixed when a line is first created; later calls only move its
            // date.
            if (!_guideLinesByName.TryGetValue(guideLineName, out var guideLine))
            {
                var (color, strokeWidth, dashStyle) = ResolveGuideLineStyle(guideLineName);
                guideLine = new GuideLine
                {
                    Color = color,
                    StrokeWidth = strokeWidth,
                    DashStyle = dashStyle,
                    Label = BuildGuideLineLabel(guideLineName)
                };
                _guideLinesByName[guideLineName] = guideLine;
            }
            guideLine.Date = date;
            RebuildGuideLines();
        }

        // The selected node's start and end lines, as the legacy chart's date lines of the same names.
        public void SetNodeStartEndLine(DateTime start, DateTime end, bool visible)
        {
            SetGuideLine("NodeStart", start, visible);
            SetGuideLine("NodeEnd", end, visible);
        }

        /// <summary>
        /// Hides both lines; the dates given don't matter when hiding.
        /// </summary>
        public void ClearNodeDateLine() => SetNodeStartEndLine(DateTime.MinValue, DateTime.MinValue, false);

        private (SKColor Color, float StrokeWidth, SyncGantt.Models.GuideLineDashStyle DashStyle) ResolveGuideLineStyle(string guideLineName)
        {
            // Without a date-line configuration every line is a solid default grey.
            if (_dateLineConfig == null)
            {
                var (defaultColor, defaultWidth) = DefaultGuideLineStyle;
                return (defaultColor, defaultWidth, SyncGantt.Models.GuideLineDashStyle.Solid);
            }
            var style = _dateLineConfig.GetStyle(guideLineName);
            // Gray is passed to GetColor as the fallback colour, and a missing line type gives a
            // solid line.
            var color = style.GetColor(Color.Gray);
            var lineType = style.LineType;
            return (
                ToSKColor(color),
                style.LineThickness,
                lineType.HasValue ? ConfigStyleMapping.ToSyncGantt(lineType.Value) : SyncGantt.Models.GuideLineDashStyle.Solid);
        }

        /// <summary>
        /// Restyles lines created before Initialize supplied the date-line configuration; called
        /// from Initialize.
        /// </summary>
        private void RefreshGuideLineStyles()
        {
            if (_guideLinesByName.Count == 0)
            {
                return;
            }
            foreach (var (name, guideLine) in _guideLinesByName)
            {
                var (color, strokeWidth, dashStyle) = ResolveGuideLineStyle(name);
                guideLine.Color = color;
                guideLine.StrokeWidth = strokeWidth;
                guideLine.DashStyle = dashStyle;
            }
            RebuildGuideLines();
        }

        public void SetTaskColors(IReadOnlyDictionary<long, Color> colorsByActivityId)
        {
            // In read-only mode the call is ignored entirely, and stored colours are left
            // unchanged.
            if (_gantt.IsReadOnly)
            {
                return;
            }
            // The stored colours are replaced as a whole, but bars missing from the new set keep
            // their current colour until projected again.
            _barColorsByActivityId.Clear();
            foreach (var pair in colorsByActivityId)
            {
                var barColor = ToSKColor(pair.Value);
                _barColorsByActivityId[pair.Key] = barColor;
                // Parked tasks are not in _tasksById; their colour is stored and applied if
                // UpdateTask or UpsertTask later projects them.
                if (_activityIdMap.TryGetTaskId(pair.Key, out var taskId) && _tasksById.TryGetValue(taskId, out var task))
                {
                    task.BarColor = barColor;
                }
            }
            _gantt.RefreshTaskAppearance();
        }

        private void RestoreBarColor(long activityId, GanttTask task)
        {
            if (_barColorsByActivityId.TryGetValue(activityId, out var barColor))
            {
                task.BarColor = barColor;
            }
        }

        public void ShowPrecedence(string activityId)
        {
            // A known activity highlights its own chain; null or unknown IDs switch to showing
            // every link.
            if (activityId != null && TryToTaskId(activityId, out var taskId))
            {
                _gantt.HighlightDependencyChain(taskId);
                return;
            }
            _gantt.SetDependencyDisplayMode(DependencyDisplayMode.All);
        }

        public void HidePrecedences()
        {
            _gantt.SetDependencyLinksVisible(false);
        }

        /// <summary>
        /// Highlights again the chain of a known activity; unknown IDs do nothing.
        /// </summary>
        public void UpdatePrecedence(string activityId)
        {
            if (TryToTaskId(activityId, out var taskId))
            {
                _gantt.HighlightDependencyChain(taskId);
            }
        }

        public bool PinMovableResourceHighlight(IReadOnlyCollection<long> activityIds)
        {
            // Unknown activity IDs are skipped. If none remain or the chart refuses the pin, any
            // earlier pin is cleared and false is returned.
            var taskIds = new List<int>(activityIds.Count);
            foreach (var activityId in activityIds)
            {
                if (_activityIdMap.TryGetTaskId(activityId, out var taskId))
                {
                    taskIds.Add(taskId);
                }
            }
            if (taskIds.Count > 0 && _gantt.PinMovableResourceHighlight(taskIds))
            {
                return true;
            }
            _gantt.ClearPinnedMovableResourceHighlight();
            return false;
        }

        public void ClearPinnedMovableResourceHighlight()
        {
            _gantt.ClearPinnedMovableResourceHighlight();
        }

        public void SetShowMovableResourcesOnSelection(bool show)
        {
            // Only the grid-while-selected flag changes; the other highlight settings are kept.
            var settings = _gantt.GetMovableResourceHighlightSettings();
            settings.ShowInGridWhileSelected = show;
            _gantt.SetMovableResourceHighlightSettings(settings);
        }

        private bool TryToTaskId(string activityId, out int taskId)
        {
            taskId = 0;
            // The string must parse as a long and be in the map; otherwise taskId is 0 and the
            // result is false.
            return long.TryParse(activityId, out var id) && _activityIdMap.TryGetTaskId(id, out taskId);
        }

        private string ToActivityIdString(int taskId)
        {
            return _activityIdMap.TryGetActivityId(taskId, out var activityId) ? activityId.ToString() : null;
        }

        private bool TryGetTask(string activityId, out int taskId, out GanttTask task)
        {
            task = null;
            // Also requires the task in _tasksById, so parked activities fail here even though
            // TryToTaskId finds them.
            return TryToTaskId(activityId, out taskId) && _tasksById.TryGetValue(taskId, out task);
        }

        private bool TryGetDataRange(out DateTime min, out DateTime max)
        {
            min = default;
            max = default;
            // Only row tasks count, and an empty set gives false.
            if (_tasksById.Count == 0)
            {
                return false;
            }
            min = _tasksById.Values.Min(t => t.StartDate);
            max = _tasksById.Values.Max(t => t.EndDate);
            return true;
        }

        private void RebuildGuideLines()
        {
            // The chart gets the full current list every time, not just one change.
            _gantt.SetGuideLines(_guideLinesByName.Values.ToList());
            _gantt.RefreshGuideLines();
        }

        private void RefreshSelectionGuideLines(int taskId)
        {
            // Guide lines are shown again only when the changed task is the selected one.
            if (_gantt.GetSelectedTask()?.Id != taskId)
            {
                return;
            }
            _gantt.SetSelectionGuideLinesVisible(true);
        }

        private string BuildGuideLineLabel(string guideLineName)
        {
            if (_textExtender == null)
            {
                return string.Empty;
            }
            // The label key is the line name plus "GuideLine"; with no text extender the label is
            // empty.
            return _textExtender.GetString(guideLineName + "GuideLine");
        }

        private HashSet<int> ResolveMovableResources(GanttTask task)
        {
            // Null when the task has no BOR resources among the loaded rows.
            return _movableResourceIdsByTask.TryGetValue(task.Id, out var resourceIds) ? resourceIds : null;
        }

        private static HashSet<int> ResolveBorResourceIds(IEnumerable<entity.Bor> bors, IReadOnlyDictionary<string, int> resourceIdByCode)
        {
            // Returns null, not an empty set, when no BOR code is a known row, so no movable entry
            // is stored.
            if (bors == null)
            {
                return null;
            }
            HashSet<int> resourceIds = null;
            foreach (var bor in bors)
            {
                if (!string.IsNullOrEmpty(bor.ResourceCode) && resourceIdByCode.TryGetValue(bor.ResourceCode, out var resourceId))
                {
                    resourceIds ??= new HashSet<int>();
                    resourceIds.Add(resourceId);
                }
            }
            return resourceIds;
        }

        // 모든 요일을 하루 종일 근무로 두는 기준 달력.
        private static WorkCalendar FullWorkingBase()
        {
            // A new instance on each call: all seven days run from midnight to the last local
            // time, so only holidays and breaks remove working time.
            var calendar = new WorkCalendar
            {
                Id = "SOURCE",
                Name = "소스 기준 달력",
                TimeZoneId = "Asia/Seoul"
            };
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                calendar.WorkingDayPatterns.Add(new WorkingDayPattern
                {
                    Day = day,
                    Segments =
                    {
                        new WorkSegment { Start = NodaTime.LocalTime.Midnight, End = NodaTime.LocalTime.MaxValue }
                    }
                });
            }
            return calendar;
        }

        public void LoadAuxData(
            IReadOnlyDictionary<KeyValuePair<string, string>, List<entity.HumanResource>> humanUsage,
            IReadOnlyDictionary<KeyValuePair<string, string>, List<entity.HumanResource>> humanCapacity,
            IReadOnlyDictionary<string, List<entity.InventoryTrend>> inventoryTrends,
            IReadOnlyDictionary<string, List<entity.SubResourceUsageData>> subResourceUsage,
            Func<string, entity.Resource> subResourceResolver = null,
            AuxChartMode initialMode = AuxChartMode.ResourceHistogram,
            IReadOnlyCollection<string> inventoryItemCodes = null)
        {
            // Only human resource, inventory and sub-resource modes load data here; the other
            // modes show what their renderer already has.
            switch (initialMode)
            {
                case AuxChartMode.HumanResource:
                    RefreshHumanResourceAuxData(humanUsage, humanCapacity);
                    break;
                case AuxChartMode.InventoryTrend:
                    RefreshInventoryTrendAuxData(inventoryTrends, inventoryItemCodes);
                    break;
                case AuxChartMode.SubResource:
                    RefreshSubResourceAuxData(subResourceUsage, subResourceResolver);
                    break;
            }
            // The auxiliary chart is made visible before the renderer switch.
            _gantt.SetAuxChartVisible(true);
            SwitchAuxChart(initialMode);
        }

        public void RefreshHumanResourceAuxData(
            IReadOnlyDictionary<KeyValuePair<string, string>, List<entity.HumanResource>> humanUsage,
            IReadOnlyDictionary<KeyValuePair<string, string>, List<entity.HumanResource>> humanCapacity)
        {
            // The mapper returns resources, usage and capacity, which go to the chart in one call.
            var result = _humanResourceMapper.Project(humanUsage, humanCapacity);
            _gantt.LoadHumanResourceUsage(result.Resources, result.Usages, result.Capacities);
        }

        public void RefreshInventoryTrendAuxData(IReadOnlyDictionary<string, List<entity.InventoryTrend>> inventoryTrends, IReadOnlyCollection<string> itemCodes = null)
        {
            // Projection and loading are timed separately and written to the debug log, with the
            // item filter shown as all or limited.
            var stopwatch = Stopwatch.StartNew();
            var result = _inventoryTrendMapper.Project(inventoryTrends, itemCodes);
            var projectMs = stopwatch.Elapsed.TotalMilliseconds;
            stopwatch.Restart();
            _gantt.LoadInventoryTrend(result.Items, result.Points);
            _log.Debug(
                "[로드 속도] 재고차트 범위 {0} · 품목 {1}건 · 포인트 {2}건 - 투영 {3:F1}ms, 주입 {4:F1}ms",
                new object[] { itemCodes == null ? "전체" : "한정", result.Items.Count, result.Points.Count, projectMs, stopwatch.Elapsed.TotalMilliseconds });
        }

        public void RefreshSubResourceAuxData(IReadOnlyDictionary<string, List<entity.SubResourceUsageData>> subResourceUsage, Func<string, entity.Resource> subResourceResolver = null)
        {
            // An optional resolver lets the mapper look up the resource behind each sub-resource
            // code.
            var result = _subResourceMapper.Project(subResourceUsage, subResourceResolver);
            _gantt.LoadSubResourceUsage(result.SubResources, result.Usages);
        }

        public void RefreshPlanGuideAuxData(entity.Activity selectedActivity, IReadOnlyList<entity.PlanGuide> planGuides, IReadOnlyList<entity.Activity> activities)
        {
            // Plan-guide series are loaded through the sub-resource usage call, so they take that
            // slot's data.
            var result = _planGuideMapper.Project(selectedActivity, planGuides, activities);
            _gantt.LoadSubResourceUsage(result.Series, result.Usages);
        }

        public void SetInventoryValueScale(bool useLogScale)
        {
            // Switches inventory values between a log scale and a linear scale.
            _gantt.InventoryValueScale = useLogScale ? InventoryValueScale.Logarithmic : InventoryValueScale.Linear;
        }

        public void HideAuxChart()
        {
            _gantt.SetAuxChartVisible(false);
        }

        public void ApplySelectionFilter(IReadOnlyCollection<string> humanCodes, IReadOnlyCollection<string> subResourceCodes, IReadOnlyCollection<string> inventoryItemCodes)
        {
            // All three filters are set together, each collection given as-is.
            _gantt.HumanResourceVisibleCodes = humanCodes;
            _gantt.SubResourceVisibleCodes = subResourceCodes;
            _gantt.InventoryVisibleItemCodes = inventoryItemCodes;
        }

        public void ApplyHumanResourceFilter(IReadOnlyCollection<string> humanCodes)
        {
            _gantt.HumanResourceVisibleCodes = humanCodes;
        }

        public void ApplyResourceFilter(IEnumerable<string> resourceCodes)
        {
            // A null argument removes the row filter; unknown or null codes are skipped, so a list
            // with no known codes filters with an empty id list.
            if (resourceCodes == null)
            {
                _gantt.GetGanttGridView().ApplyResourceFilter((List<int>)null);
                return;
            }
            var resourceIds = new List<int>();
            foreach (var code in resourceCodes)
            {
                if (code != null && _resourceIdByCode.TryGetValue(code, out var resourceId))
                {
                    resourceIds.Add(resourceId);
                }
            }
            _gantt.GetGanttGridView().ApplyResourceFilter(resourceIds);
        }

        private void SwitchAuxChart(AuxChartMode mode)
        {
            // Any mode not listed, including ResourceHistogram, uses the resource histogram
            // renderer.
            IAuxChartRenderer renderer = mode switch
            {
                AuxChartMode.HumanResource => _humanResourceHistogramRenderer,
                AuxChartMode.InventoryTrend => _inventoryTrendRenderer,
                AuxChartMode.SubResource => _subResourceHistogramRenderer,
                AuxChartMode.SCurve => _sCurveRenderer,
                AuxChartMode.ResourceUsageGrid => _resourceUsageGridRenderer,
                _ => _resourceHistogramRenderer
            };
            _gantt.SetAuxChartRenderer(renderer, mode);
        }
    }
}
