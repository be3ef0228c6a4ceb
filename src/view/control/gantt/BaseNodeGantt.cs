/*
 * Drives a NETRONIC XGantt control (vcGantt) that draws scheduled activities as stacked bar layers
 * and their precedences as links. The chart is built from system and user configuration: data
 * tables, color and font maps, filters, layers and link appearances.
 * Initialize(SystemConfiguration) sets up caption color rules, then runs the base initialization,
 * then caches field indexes and builds node layers and links. InitializeDataTable and
 * InitializeMap override base hooks. Activities enter through AddNode and UpdateNode, which turn
 * each ActivityColumns entry into a field value; the column's position in that array is the field
 * index that the getters and setters use. Color maps are named by GetMapName, and UpdateColorMap
 * spills them into numbered sub-maps with cloned layers once a map holds 150 entries.
 */
using DevExpress.XtraEditors;
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.view.control.gantt
{
    public class BaseNodeGantt : BaseGantt
    {
        /// <summary>
        /// Column definitions of the "Activity" and "Precedence" data tables. The position
        /// BaseColumn.FindIndex returns for a column code is used directly as the row slot in
        /// AddNode and as the field index in get_DataField and set_DataField.
        /// </summary>
        protected DataTableColumn[] ActivityColumns = [];
        protected DataTableColumn[] PrecedenceColumns = [];

        /// <summary>
        /// Lengths of the column arrays, captured in InitializeDataTable. ActivityColumnCount sizes
        /// the row array that AddNode inserts.
        /// </summary>
        protected int ActivityColumnCount;
        protected int PrecedenceColumnCount;
        /// <summary>
        /// When one of these is false, InitializeNodeLayer creates no prepare or teardown layer,
        /// and UpdateSystemConfiguration does not rebind that layer's background color.
        /// </summary>
        protected bool ExistPrepareTime = true;
        protected bool ExistTeardownTime = true;
        /// <summary>
        /// Current edit mode. AddLayer and AddTextLayer read it so that layers created later match
        /// the mode last set by SetEditable.
        /// </summary>
        protected bool Editable;
        /// <summary>
        /// Cached field indexes filled in InitializeDataTable. InitializeNodeLayer and
        /// InitializeLink read them, so they must run after the data tables exist.
        /// </summary>
        protected PrecedenceFieldIndex PrecedenceFieldIndex = new();
        protected ActivityFieldIndex ActivityFieldIndex = new();
        /// <summary>
        /// Set only through SetDivisionColors. While it is null, GetColor returns White for
        /// division columns.
        /// </summary>
        protected SmartGanttConfiguration.user.DivisionColorConfiguration DivisionColors;
        /// <summary>
        /// Progress bar settings, overwritten by InitializeNode from the node configuration.
        /// </summary>
        protected NodeLayerInfo ProgressLayer { get; set; } = new NodeLayerInfo();
        protected string ProgressFieldName { get; set; } = "Progress";
        /// <summary>
        /// Used as the alpha channel (0 to 255) in Color.FromArgb. The default 90 gives a fill of
        /// about 35 percent opacity over the bars below.
        /// </summary>
        protected int ProgressLayerOpacity { get; set; } = 90;
        protected int ProgressLayerHeight { get; set; } = 500;
        /// <summary>
        /// The visibility and default color of these layers decide whether and how
        /// ApplyCaptionUserColors recolors caption text.
        /// </summary>
        protected LayerInfo DescriptionTextLayer { get; set; } = new LayerInfo();
        protected LayerInfo PlannerNoteTextLayer { get; set; } = new LayerInfo();

        /// <summary>
        /// When true, prepare and teardown layers get a gray dashed outline. When false, they get
        /// no line and a transparent line color.
        /// </summary>
        protected bool SetPrepareTeardownTimeDash { get; set; }
        /// <summary>
        /// Assigned to each layer that AddLayer creates.
        /// </summary>
        protected VcNonWorkIntervalShape VcNonWorkIntervalShape { get; set; }

        /// <summary>
        /// Label font settings copied by InitializeLabelFont. ApplyCaptionFontEntry passes them to
        /// GanttNodeConfiguration.ResolveCaptionFont when it fills caption font map entries.
        /// </summary>
        protected bool UseLabelFont { get; set; }
        protected string LabelFontName { get; set; } = "맑은 고딕";
        protected int LabelFontSize { get; set; } = 9;
        protected bool LabelFontBold { get; set; }
        /// <summary>
        /// True exactly when an evaluator exists. It switches on the FontColorKey column, fills the
        /// description color map with rule entries, and stops user caption colors and
        /// UpdateFontColorKey from overwriting rule results.
        /// </summary>
        protected bool UseCaptionColorRules => CaptionColorEvaluator != null;
        protected SyncPlanLite.util.CaptionColorRuleEvaluator CaptionColorEvaluator { get; set; }
        /// <summary>
        /// Color of the default " " entry in the rule color map, and the fallback passed to
        /// ColorUtil.GetColor for each rule's color text.
        /// </summary>
        protected Color CaptionDefaultColor { get; set; } = Color.Black;

        /// <summary>
        /// Raised by MarkingNode(VcNode) at most once per call, just before the chart scrolls to
        /// bring the marked node into view.
        /// </summary>
        public event EventHandler? ViewJumping;

        /// <summary>
        /// Names of the activity fields that bound the whole node bar. Initialize turns them into
        /// NodeStartIndex and NodeEndIndex, and InitializeDataTable turns them into
        /// ActivityFieldIndex.NodeStart and NodeEnd.
        /// </summary>
        public string NodeStartField { get; set; } = "PrepareStartTime";
        public string NodeEndField { get; set; } = "TeardownEndTime";
        /// <summary>
        /// Node configuration kept so that RefreshCaptionAlignment can reapply the alignment of
        /// both caption format fields later.
        /// </summary>
        protected GanttNodeConfiguration CaptionAlignmentSource { get; set; } = new GanttNodeConfiguration();

        /// <summary>
        /// Short field positions in ActivityColumns, computed once in Initialize. They are not
        /// recomputed if ActivityColumns changes afterwards.
        /// </summary>
        public short NodeStartIndex { get; set; }
        public short NodeEndIndex { get; set; }
        public short StartTimeIndex { get; set; }
        public short EndTimeIndex { get; set; }

        /// <summary>
        /// Reapplies system settings to a chart that is already built. It copies the node flags,
        /// rebinds existing layer background colors to the first ribbon color info, refreshes the
        /// editable-division and caption font maps, then commits the maps and realigns the
        /// captions. Unlike InitializeNode, it neither creates layers nor copies progress settings.
        /// </summary>
        public override void UpdateSystemConfiguration(SystemConfiguration systemConfig)
        {
            base.UpdateSystemConfiguration(systemConfig);

            DescriptionTextLayer = systemConfig.GanttNode.DescriptionTextLayer;
            PlannerNoteTextLayer = systemConfig.GanttNode.PlannerNoteTextLayer;

            NodeStartField = systemConfig.GanttNode.StartFieldName;
            NodeEndField = systemConfig.GanttNode.EndFieldName;

            ExistPrepareTime = systemConfig.GanttNode.ExistPrepareTime;
            ExistTeardownTime = systemConfig.GanttNode.ExistTeardownTime;
            SetPrepareTeardownTimeDash = systemConfig.GanttNode.SetPrepareTeardownTimeDash;

            // Only the first ribbon color info is used as the default color source, so ColorInfos
            // needs at least one entry.
            var ribbonColorInfo = systemConfig.Ribbon.ColorInfos[0];
            var systemDefaultColorTableName = ribbonColorInfo.TableName;
            var systemDefaultColorCode = ribbonColorInfo.Code;
            // For a code "C", the map name is "C" followed by ColorMapName; the prepare variant
            // puts PrepareLayerName between them.
            var mapName = GetMapName(VcMapType.Color, systemDefaultColorCode);
            var prepareMapName = GetMapName(VcMapType.Color, systemDefaultColorCode, true);

            // The started, prepare and teardown layers share this one data field but look it up in
            // different maps. The prepare map holds lighter colors for the same values.
            var defaultFieldIndex = vcGantt.DetectFieldIndex(systemDefaultColorTableName, systemDefaultColorCode);

            UpdateLayerBackgroundColor(StartedLayerName, mapName, defaultFieldIndex);
            if (ExistPrepareTime)
            {
                UpdateLayerBackgroundColor(PrepareLayerName, prepareMapName, defaultFieldIndex);
            }
            if (ExistTeardownTime)
            {
                UpdateLayerBackgroundColor(TeardownLayerName, prepareMapName, defaultFieldIndex);
            }

            // The subtitle font feeds both the editable-division font map and the caption font
            // map.
            var subtitleFont = systemConfig.GanttLeftTable.GetSubtitleFont();

            // 가변 구분 차트 폰트 update
            var editableDivisionFontMap = GetMap(EditableDivisionFontMapName);
            // The "True" and "False" entries are looked up here, not created, so this relies on
            // CreateEditableDivisionFontMap having added them.
            if (editableDivisionFontMap != null)
            {
                var fontEntryTrue = editableDivisionFontMap.GetMapEntry("True");
                fontEntryTrue.FontName = subtitleFont.Name;
                fontEntryTrue.FontSize = (int)subtitleFont.Size;
                fontEntryTrue.FontBody = VcFontBody.vcBold;

                var fontEntryFalse = editableDivisionFontMap.GetMapEntry("False");
                fontEntryFalse.FontName = subtitleFont.Name;
                fontEntryFalse.FontSize = (int)subtitleFont.Size;
                fontEntryFalse.FontBody = VcFontBody.vcRegular;
            }

            // Must run before RefreshActivityCaptionFontMap, because ApplyCaptionFontEntry reads
            // the label font fields this sets.
            InitializeLabelFont(systemConfig.GanttNode);

            RefreshActivityCaptionFontMap(subtitleFont);

            UpdateMapCollection();

            // RefreshCaptionAlignment reads CaptionAlignmentSource, which InitializeLabelFont
            // replaced just above.
            RefreshCaptionAlignment();
        }

        /// <summary>
        /// Points a named layer's background at a color map and data field. GetMap first creates
        /// the map as a color map when it is missing, so the layer does not reference an absent
        /// map.
        /// </summary>
        protected void UpdateLayerBackgroundColor(string layerName, string mapName, int fieldIndex)
        {
            GetMap(mapName);
            var stdLayer = vcGantt.LayerCollection.LayerByName(layerName);
            stdLayer.BackgroundColorMapName = mapName;
            stdLayer.BackgroundColorDataFieldIndex = fieldIndex;
        }

        /// <summary>
        /// Order matters here. Caption color rules come first, then base initialization, then
        /// cached start, end and time indexes, then left table, node layers, the approval font
        /// override, links, and a final control update.
        /// </summary>
        public override void Initialize(SystemConfiguration systemConfig)
        {
            // base.Initialize 등록 캡션 레이어가 캡션을 채우기 전에 규칙을 확보해야 한다.
            InitializeCaptionColorRules(systemConfig.GanttNode);

            base.Initialize(systemConfig);

            // Falls back to the default configuration's activity columns when nothing has assigned
            // a non-null array.
            ActivityColumns ??= new GanttDataTableConfiguration().ActivityColumns;

            // These cached indexes serve MarkingNode, GetStartTime, GetEndTime, SetStartTime,
            // SetEndTime and the node span getters.
            NodeStartIndex = (short)BaseColumn.FindIndex(ActivityColumns, NodeStartField);
            NodeEndIndex = (short)BaseColumn.FindIndex(ActivityColumns, NodeEndField);
            StartTimeIndex = (short)BaseColumn.FindIndex(ActivityColumns, "StartTime");
            EndTimeIndex = (short)BaseColumn.FindIndex(ActivityColumns, "EndTime");

            InitializeLeftTableFormat(systemConfig.GanttLeftTable);
            // InitializeNode builds layers from ActivityFieldIndex and caption settings, so it
            // needs InitializeDataTable and InitializeMap to have run.
            InitializeNode(systemConfig.GanttNode, systemConfig.Ribbon.ColorInfos[0]);
            // Runs after InitializeNode so that it can replace the caption font data field, which
            // InitializeNodeLayer set to ResourceFieldIndex.IsEditable.
            SetApprovalStatusFieldIndex(systemConfig);
            InitializeLink();
            vcGantt.Update();
        }

        /// <summary>
        /// Reads the default caption color, with Black as fallback. An evaluator is built only when
        /// the configuration enables rules; otherwise it is null, which turns UseCaptionColorRules
        /// off everywhere.
        /// </summary>
        protected virtual void InitializeCaptionColorRules(GanttNodeConfiguration nodeConfig)
        {
            CaptionDefaultColor = ColorUtil.GetColor(nodeConfig.CaptionDefaultColorText, Color.Black);

            CaptionColorEvaluator = nodeConfig.UseCaptionColorRules
                ? new SyncPlanLite.util.CaptionColorRuleEvaluator(nodeConfig.CaptionColorRules)
                : null;
        }

        /// <summary>
        /// When the system's activity columns include IsApprovalStatus, the first caption field
        /// chooses its font from that field instead of the editable flag. With no such column, the
        /// font binding is left alone.
        /// </summary>
        private void SetApprovalStatusFieldIndex(SystemConfiguration systemConfig)
        {
            var isApprovalStatusActivityColumn = systemConfig.GanttDataTable.ActivityColumns.FirstOrDefault(c => c.Code == "IsApprovalStatus");
            if (isApprovalStatusActivityColumn != null)
            {
                var textLayer = GetTextLayer();
                textLayer.Format.get_FormatField(0).TextFontDataFieldIndex = DetectActivityFieldIndex("IsApprovalStatus");
            }
        }


        /// <summary>
        /// Applies user-level settings after the base class. Division colors are replaced only when
        /// the user configuration supplies them, so otherwise the earlier ones stay.
        /// </summary>
        public override void Initialize(SmartGanttConfiguration.UserConfiguration userConfig)
        {
            base.Initialize(userConfig);

            if (userConfig.Gantt.Colors != null)
            {
                SetDivisionColors(userConfig.Gantt.Colors);
            }
            // 캡션 색상 규칙 사용 시 글자색은 캡션 색상 맵이 관리하므로 덮어쓰지 않는다.
            if (!UseCaptionColorRules)
            {
                ApplyCaptionUserColors(userConfig.Gantt);
            }
        }

        /// <summary>
        /// 사용자 설정의 캡션 글자색을 적용한다.
        /// </summary>
        protected virtual void ApplyCaptionUserColors(SmartGanttConfiguration.user.GanttConfiguration ganttConfig)
        {
            // For each visible caption layer, the user's color wins when it is set, and the
            // layer's configured color is used otherwise. SetDescriptionFontColor paints every
            // text format field a fixed color, while SetPlannerNoteFontColor changes only the
            // "PlannerNote" map entry.
            if (DescriptionTextLayer.Visible)
            {
                if (ganttConfig.DescriptionFontColor != null)
                {
                    SetDescriptionFontColor(ColorUtil.GetColor(ganttConfig.DescriptionFontColor));
                }
                else
                {
                    SetDescriptionFontColor(DescriptionTextLayer.GetColor());
                }
            }
            if (PlannerNoteTextLayer.Visible)
            {
                if (ganttConfig.PlannerNoteFontColor != null)
                {
                    SetPlannerNoteFontColor(ColorUtil.GetColor(ganttConfig.PlannerNoteFontColor));
                }
                else
                {
                    SetPlannerNoteFontColor(PlannerNoteTextLayer.GetColor());
                }
            }
        }

        /// <summary>
        /// Creates the Activity and Precedence tables, then caches field indexes, links activity
        /// resource codes to resources, and makes activities the node source. UseCaptionColorRules
        /// is read here, so the evaluator must already exist when this override runs.
        /// </summary>
        protected override void InitializeDataTable(GanttDataTableConfiguration tableConfiguration)
        {
            // With rules enabled, the column set gains a FontColorKey column; the split group key
            // column is then appended in either case. Both changes alter ActivityColumns positions
            // before anything caches them.
            ActivityColumns = UseCaptionColorRules
                ? tableConfiguration.WithFontColorKeyColumn()
                : tableConfiguration.ActivityColumns;
            ActivityColumns = tableConfiguration.WithSplitGroupKeyColumn(ActivityColumns);
            ActivityColumnCount = ActivityColumns.Length;
            CreateDataTable("Activity", ActivityColumns);

            PrecedenceColumns = tableConfiguration.PrecedenceColumns;
            PrecedenceColumnCount = PrecedenceColumns.Length;
            CreateDataTable("Precedence", PrecedenceColumns);

            // The base class runs after both tables exist, and the field detection below runs
            // after it.
            base.InitializeDataTable(tableConfiguration);

            PrecedenceFieldIndex = new PrecedenceFieldIndex
            {
                FollowingActivityId = DetectPrecedenceFieldIndex("FollowingActivityId"),
                PrecedingActivityId = DetectPrecedenceFieldIndex("PrecedingActivityId"),
                LinkRelationType = DetectPrecedenceFieldIndex("LinkRelationType"),
                IsViolation = DetectPrecedenceFieldIndex(ViolationLinkName),
                IsVisible = DetectPrecedenceFieldIndex("IsVisible")
            };

            ActivityFieldIndex = new ActivityFieldIndex
            {
                NodeStart = DetectActivityFieldIndex(NodeStartField),
                NodeEnd = DetectActivityFieldIndex(NodeEndField),
                DemandCode = DetectActivityFieldIndex("DemandCode"),
                Description = DetectActivityFieldIndex("Description"),
                FontColorKey = BaseColumn.Exist(ActivityColumns, "FontColorKey") ? DetectActivityFieldIndex("FontColorKey") : -1
            };

            // The Activity table's ResourceCode field is related to the resource data through
            // ResourceFieldIndex.ResourceCode.
            var resourceTable = vcGantt.DataTableCollection.DataTableByName("Activity");
            var resourceCodeField = resourceTable.DataTableFieldCollection.DataTableFieldByName("ResourceCode");
            resourceCodeField.RelationshipFieldIndex = ResourceFieldIndex.ResourceCode;

            vcGantt.NodesDataTableName = "Activity";
            // Each node's calendar is chosen by its ResourceCode value.
            vcGantt.NodeCalendarNameDataFieldIndex = DetectActivityFieldIndex("ResourceCode");
        }

        /// <summary>
        /// Shows the left table with a fixed 50/50 split between table and diagram, using the
        /// higher-precision ratio.
        /// </summary>
        protected virtual void InitializeLeftTableFormat(GanttLeftTableConfiguration leftTableConfig)
        {
            vcGantt.UseHigherTableDiagramWidthRatioPrecision = true;
            vcGantt.LeftTableDiagramWidthRatio = (short)50;
            vcGantt.LeftTableDiagramWidthRatioEx = 50;
            vcGantt.LeftTable.Visible = true;
        }

        /// <summary>
        /// Builds maps in dependency order: editable-division font map, label font settings (needed
        /// by the caption font map), caption font map, IsDelay maps, caption color map, default
        /// ribbon color maps, then the base maps.
        /// </summary>
        protected override void InitializeMap(SystemConfiguration systemConfig)
        {
            var font = systemConfig.GanttLeftTable.GetSubtitleFont();
            CreateEditableDivisionFontMap(font);
            InitializeLabelFont(systemConfig.GanttNode);
            CreateActivityCaptionFontMap(font);
            
            CreateIsDelayMap(systemConfig.ActivityDelay.EarlyCompletedVisible);

            CreateDescriptionFontMap(systemConfig.GanttNode.PlannerNoteTextLayer.GetColor());

            var ribbonColorCode = systemConfig.Ribbon.ColorInfos[0].Code;

            CreateColorMap(ribbonColorCode);
            // Appending PrepareLayerName to the code yields the same name as GetMapName(Color,
            // code, true). For code "C", both give "C" + PrepareLayerName + ColorMapName.
            CreateColorMap(ribbonColorCode + PrepareLayerName);

            
            base.InitializeMap(systemConfig);
        }

        /// <summary>
        /// Copies node, progress and caption layer settings from the configuration, builds all node
        /// layers, and commits the layer collection.
        /// </summary>
        protected virtual void InitializeNode(GanttNodeConfiguration nodeConfig, CodeNameInfo defaultColorInfo)
        {
            DescriptionTextLayer = nodeConfig.DescriptionTextLayer;
            PlannerNoteTextLayer = nodeConfig.PlannerNoteTextLayer;

            NodeStartField = nodeConfig.StartFieldName;
            NodeEndField = nodeConfig.EndFieldName;

            ExistPrepareTime = nodeConfig.ExistPrepareTime;
            ExistTeardownTime = nodeConfig.ExistTeardownTime;
            SetPrepareTeardownTimeDash = nodeConfig.SetPrepareTeardownTimeDash;

            ProgressLayer = nodeConfig.ProgressLayer;
            ProgressLayerOpacity = nodeConfig.ProgressLayerOpacity;
            ProgressLayerHeight = nodeConfig.ProgressLayerHeight;
            ProgressFieldName = nodeConfig.ProgressFieldName;

            InitializeNodeLayer(defaultColorInfo);
            LayerCollection.Update();
        }

        /// <summary>
        /// Creates, in this order, the base, started, prepare, teardown, progress, overlap and text
        /// layers. The started, prepare and teardown layers take their background color from the
        /// default color maps, keyed by the first ribbon color column.
        /// </summary>
        protected void InitializeNodeLayer(CodeNameInfo defaultColorInfo)
        {
            var tableName = defaultColorInfo.TableName;
            var columnName = defaultColorInfo.Code;
            var mapName = GetMapName(VcMapType.Color, columnName);
            var prepareMapName = GetMapName(VcMapType.Color, columnName, true);
            var fieldIndex = vcGantt.DetectFieldIndex(tableName, columnName);
            // Both maps are created before any layer references them.
            GetMap(mapName);
            GetMap(prepareMapName);

            // White rectangle spanning the whole node from NodeStart to NodeEnd, with a solid
            // black outline.
            var baseLayer = AddLayer(BaseLayerName, VcLayerShape.vcLayerRectangle, ActivityFieldIndex.NodeStart, VcLineType.vcSolid, Color.Black);
            baseLayer.BackgroundColor = Color.White;
            baseLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;

            // The started layer shows only for activities whose field named ProgressLayerName is
            // not "0".
            AddFilter(StartedLayerName, VcOperator.vcOperatorNotEqual, DetectActivityFieldIndex(ProgressLayerName), "0");

            // The started layer spans StartTime to EndTime and is colored through the default
            // color map.
            var startedLayer = AddLayer(StartedLayerName, VcLayerShape.vcLayerRectangle, DetectActivityFieldIndex("StartTime"));
            startedLayer.FilterName = StartedLayerName;
            startedLayer.BackgroundColorMapName = mapName;
            startedLayer.BackgroundColorDataFieldIndex = fieldIndex;
            startedLayer.EndDataFieldIndex = DetectActivityFieldIndex("EndTime");

            // The dash setting gives the prepare and teardown outlines either a gray dashed line
            // or no visible line.
            var prepareTeardownLayerType = SetPrepareTeardownTimeDash ? VcLineType.vcDashed : VcLineType.vcNone;
            var prepareTeardownLayerColor = SetPrepareTeardownTimeDash ? Color.Gray : Color.Transparent;
            if (ExistPrepareTime)
            {
                var prepareLayer = AddLayer(PrepareLayerName, VcLayerShape.vcLayerRectangle, DetectActivityFieldIndex("PrepareStartTime"), prepareTeardownLayerType, prepareTeardownLayerColor);
                prepareLayer.BackgroundColorMapName = prepareMapName;
                prepareLayer.BackgroundColorDataFieldIndex = fieldIndex;
                prepareLayer.EndDataFieldIndex = DetectActivityFieldIndex("PrepareEndTime");
            }

            if (ExistTeardownTime)
            {
                var teardownLayer = AddLayer(TeardownLayerName, VcLayerShape.vcLayerRectangle, DetectActivityFieldIndex("TeardownStartTime"), prepareTeardownLayerType, prepareTeardownLayerColor);
                teardownLayer.BackgroundColorMapName = prepareMapName;
                teardownLayer.BackgroundColorDataFieldIndex = fieldIndex;
                teardownLayer.EndDataFieldIndex = DetectActivityFieldIndex("TeardownEndTime");
            }

            // If ProgressFieldName is not among the activity columns, a warning is logged and no
            // progress layer or filter is created.
            var hasProgressField = BaseColumn.Exist(ActivityColumns, ProgressFieldName);
            if (!hasProgressField)
            {
                _log.Warn($"진행률 컬럼 '{ProgressFieldName}'이(가) 작업 컬럼 설정에 없어 진행률 표시를 건너뜁니다.");

            }

            if (ProgressLayer.Visible && hasProgressField)
            {
                var progressFieldIndex = DetectActivityFieldIndex(ProgressFieldName);
                // Only activities whose progress exceeds the configured filter value get the
                // progress bar.
                AddFilter(ProgressLayerName, VcOperator.vcOperatorGreaterThan, progressFieldIndex, ProgressLayer.GetFilterValue());

                var progressLayer = AddLayer(ProgressLayerName, VcLayerShape.vcLayerRectangle, DetectActivityFieldIndex("StartTime"), height: ProgressLayerHeight);
                progressLayer.FilterName = ProgressLayerName;
                progressLayer.EndDataFieldIndex = DetectActivityFieldIndex("EndTime");
                // The completion field makes the bar fill the fraction of StartTime to EndTime
                // given by the progress value.
                progressLayer.CompletionDataFieldIndex = progressFieldIndex;
                // With opacity 90, the progress color is drawn at alpha 90 of 255 over the started
                // layer.
                progressLayer.BackgroundColor = Color.FromArgb(ProgressLayerOpacity, ProgressLayer.GetColor());
                progressLayer.NonWorkIntervalBackgroundColor = Color.Transparent;
                progressLayer.VerticalOffset = ProgressLayer.VerticalOffset;
            }

            // Overlap layer, 50 high, with a red fill and outline, marking where nodes overlap.
            var overlapLayer = AddLayer(OverlapLayerName, VcLayerShape.vcLayerRectangle, ActivityFieldIndex.NodeStart, VcLineType.vcSolid, GanttColors.Red, 50);
            overlapLayer.UsedAsOverlapLayer = true;
            overlapLayer.BackgroundColor = GanttColors.Red;

            // Transparent layer spanning the node, which only carries caption text.
            var textLayer = AddLayer(TextLayerName, VcLayerShape.vcLayerRectangle, ActivityFieldIndex.NodeStart, VcLineType.vcSolid, Color.Black);
            textLayer.BackgroundColor = Color.Transparent;
            textLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;

            // The first caption field shows DisplayLabel0. Its font comes from the caption font
            // map keyed by the resource IsEditable value. Its color comes from the caption color
            // map, keyed by FontColorKey or, without that column, by Description.
            var captionProgressLayerField = textLayer.Format.get_FormatField(0);
            captionProgressLayerField.Alignment = CaptionAlignmentSource.GetCaptionFieldAlignment(true);

            captionProgressLayerField.LeftMargin = 1;
            captionProgressLayerField.TextLineCount = 1;
            captionProgressLayerField.TextDataFieldIndex = vcGantt.DetectFieldIndex("Activity", "DisplayLabel0");
            captionProgressLayerField.TextFontMapName = ActivityCaptionFontMapName;
            captionProgressLayerField.TextFontDataFieldIndex = ResourceFieldIndex.IsEditable;
            captionProgressLayerField.TextFontColorMapName = DescriptionFontColorMapName;
            captionProgressLayerField.TextFontColorDataFieldIndex = ActivityFieldIndex.FontColorKey < 0 ? ActivityFieldIndex.Description : ActivityFieldIndex.FontColorKey;

            // AddTextLayer copies field 0 to create field 1 bound to DisplayLabel1. Field 1
            // inherits field 0's margin and color binding, and its font map and alignment are then
            // set again.
            AddTextLayer("Activity", "DisplayLabel1");

            var captionHiddenLayerField = textLayer.Format.get_FormatField(1);
            captionHiddenLayerField.TextFontMapName = ActivityCaptionFontMapName;
            captionHiddenLayerField.TextFontDataFieldIndex = ResourceFieldIndex.IsEditable;
            captionHiddenLayerField.Alignment = CaptionAlignmentSource.GetCaptionFieldAlignment(false);
        }

        /// <summary>
        /// Binds links to the Precedence table and creates two appearances chosen by filters.
        /// Visible links that are not violations are drawn in LinkColor; visible violations are
        /// drawn in red. Both require IsVisible to equal TrueComparisonValue.
        /// </summary>
        protected void InitializeLink()
        {
            vcGantt.LinksDataTableName = "Precedence";
            vcGantt.set_LinkPredecessorDataFieldIndex(0, PrecedenceFieldIndex.PrecedingActivityId);
            vcGantt.set_LinkSuccessorDataFieldIndex(0, PrecedenceFieldIndex.FollowingActivityId);
            vcGantt.LinkTypeDataFieldIndex = PrecedenceFieldIndex.LinkRelationType;

            AddFilter(VisiblePrecedenceFilterName, VcOperator.vcOperatorEqual, PrecedenceFieldIndex.IsVisible, TrueComparisonValue, VcDataTableType.vcDataTableLinks);
            // AddFilterSubCondition connects the new condition to the first one with And.
            AddFilterSubCondition(VisiblePrecedenceFilterName, VcConnectionOperator.vcAnd, VcOperator.vcOperatorEqual, PrecedenceFieldIndex.IsViolation, FalseComparisonValue);

            AddFilter(ViolationPrecedenceFilterName, VcOperator.vcOperatorEqual, PrecedenceFieldIndex.IsVisible, TrueComparisonValue, VcDataTableType.vcDataTableLinks);
            AddFilterSubCondition(ViolationPrecedenceFilterName, VcConnectionOperator.vcAnd, VcOperator.vcOperatorEqual, PrecedenceFieldIndex.IsViolation, TrueComparisonValue);

            var standardLink = vcGantt.LinkAppearanceCollection.Add(StandardLinkName);
            standardLink.LineType = VcLineType.vcLineType0;
            standardLink.LineThickness = 2;
            standardLink.LineColor = GanttColors.LinkColor;
            standardLink.RoutingType = VcLinkRoutingType.vcLinkRoutingRightAngles;
            standardLink.SuccessorPortSymbol = VcLinkSuccessorPortSymbol.vcLinkSuccessorPortArrow;
            standardLink.FilterName = VisiblePrecedenceFilterName;

            var violationLink = vcGantt.LinkAppearanceCollection.Add(ViolationLinkName);
            violationLink.LineType = VcLineType.vcLineType0;
            violationLink.LineThickness = 2;
            violationLink.LineColor = GanttColors.Red;
            violationLink.RoutingType = VcLinkRoutingType.vcLinkRoutingRightAngles;
            violationLink.SuccessorPortSymbol = VcLinkSuccessorPortSymbol.vcLinkSuccessorPortArrow;
            violationLink.FilterName = ViolationPrecedenceFilterName;
        }

        /// <summary>
        /// Fills the IsDelay color map with entries -1, 0 and 1, plus 2 when early completion is
        /// shown. The prepare map gets the light variant of each color. Entries are created by
        /// their text, so -1 becomes "-1".
        /// </summary>
        protected virtual void CreateIsDelayMap(bool earlyCompletedVisible)
        {
            var map = AddMap(GetMapName(VcMapType.Color, "IsDelay"), VcMapType.Color);
            CreateEntryColor(map, -1, GanttColors.Red);
            CreateEntryColor(map, 0, GanttColors.Yellow);
            CreateEntryColor(map, 1, GanttColors.Blue);

            if (earlyCompletedVisible)
            {
                CreateEntryColor(map, 2, GanttColors.Green);
            }

            map = AddMap(GetMapName(VcMapType.Color, "IsDelay", true), VcMapType.Color);
            CreateEntryColor(map, -1, GanttColors.LightRed);
            CreateEntryColor(map, 0, GanttColors.LightYellow);
            CreateEntryColor(map, 1, GanttColors.LightBlue);

            if (earlyCompletedVisible)
            {
                CreateEntryColor(map, 2, GanttColors.LightGreen);
            }
        }

        public void SetDivisionColors(SmartGanttConfiguration.user.DivisionColorConfiguration colors)
        {
            DivisionColors = colors;
        }

        /// <summary>
        /// Restores the standard link color to LinkColor before base handling. Any temporary color
        /// set with SetStandardLinkColor lasts only until an interaction ends.
        /// </summary>
        protected override void OnInteractionEnded(object? sender, VcInteractionEndedEventArgs e)
        {
            SetStandardLinkColor(GanttColors.LinkColor);
            base.OnInteractionEnded(sender, e);
        }

        public VcLinkAppearance GetStandardLinkAppearance()
        {
            return vcGantt.LinkAppearanceCollection.LinkAppearanceByName(StandardLinkName);
        }

        public void SetStandardLinkColor(Color color)
        {
            var link = GetStandardLinkAppearance();
            link.LineColor = color;
        }

        /// <summary>
        /// Folds the division table into one visible column. Column 1 gets the summed width of all
        /// visible left table columns, and columns 2 to 4 get zero width. The subtitle field is
        /// then bound to the given data field, and the division table is made the active table.
        /// </summary>
        protected void InitializeDivisionTableFormat(GanttLeftTableConfiguration leftTableConfig, int textDataFieldIndex)
        {
            var tableCollection = vcGantt.TableCollection;
            var divisionTable = tableCollection.TableByName(DivisionTableName);
            var divisionFormat = divisionTable.TableFormatCollection;

            var totalColumnWidth = CalculateTotalColumnWidth(leftTableConfig);
            divisionTable.set_ColumnWidth(1, totalColumnWidth);
            divisionTable.set_ColumnWidth(2, 0);
            divisionTable.set_ColumnWidth(3, 0);
            divisionTable.set_ColumnWidth(4, 0);

            divisionTable.Visible = true;

            var divisionSubtitleFormat = divisionFormat.FormatByName(StandardTableSubtitleName);
            var divisionSubtitle = divisionSubtitleFormat.get_FormatField(0);
            divisionSubtitle.ConstantText = "";
            divisionSubtitle.TextDataFieldIndex = textDataFieldIndex;
            divisionSubtitle.TextFont = leftTableConfig.GetSubtitleFont();
            divisionSubtitle.BackgroundColor = GanttColors.BackColor;
            divisionSubtitle.TextFontColor = GanttColors.HeaderFontColor;
            divisionSubtitle.Pattern = VcFillPatternSingleColored.vcFillMediumShading2Horizontal;
            divisionSubtitle.Alignment = VcFormatFieldAlignment.vcFormatFieldAlignMiddle | VcFormatFieldAlignment.vcFormatFieldAlignLeft;

            tableCollection.Active = divisionTable;
        }

        public virtual void UpdateMonitoringMode(bool monitoringMode, SystemConfiguration config)
        {
            UpdateTableFormat(monitoringMode, config);
        }

        /// <summary>
        /// Monitoring mode sizes the division table from the monitoring left table settings;
        /// otherwise the normal left table settings are used.
        /// </summary>
        protected virtual void UpdateTableFormat(bool monitoringMode, SystemConfiguration config)
        {
            if (monitoringMode)
            {
                UpdateDivisionTableFormat(config.MonitoringMode.LeftTable);
            }
            else
            {
                UpdateDivisionTableFormat(config.GanttLeftTable);
            }
        }

        /// <summary>
        /// Recomputes only column 1's width, and replaces the subtitle font only when
        /// UseSubtitleFontText is set.
        /// </summary>
        protected void UpdateDivisionTableFormat(GanttLeftTableConfiguration leftTableConfig)
        {
            var divisionTable = vcGantt.TableCollection.TableByName(DivisionTableName);

            var totalColumnWidth = CalculateTotalColumnWidth(leftTableConfig);
            divisionTable.set_ColumnWidth(1, totalColumnWidth);

            if (leftTableConfig.UseSubtitleFontText)
            {
                var divisionSubtitleLeft = divisionTable.TableFormatCollection.FormatByName(StandardTableSubtitleName).get_FormatField(0);
                divisionSubtitleLeft.TextFont = leftTableConfig.GetSubtitleFont();
            }
        }

        /// <summary>
        /// Sums the widths of the visible columns only. For example, a visible division column of
        /// 100, a visible resource column of 80 and a hidden status column of 60 give 180.
        /// </summary>
        private int CalculateTotalColumnWidth(GanttLeftTableConfiguration leftTableConfig)
        {
            return 0
                + (leftTableConfig.VisibleDivisionColumn ? leftTableConfig.DivisionColumnWidth : 0)
                + (leftTableConfig.VisibleResourceNumberColumn ? leftTableConfig.ResourceNumberColumnWidth : 0)
                + (leftTableConfig.VisibleResourceColumn ? leftTableConfig.ResourceColumnWidth : 0)
                + (leftTableConfig.VisibleResourceQuantityColumn ? leftTableConfig.ResourceQuantityColumnWidth : 0)
                + (leftTableConfig.VisibleResourceTypeColumn ? leftTableConfig.ResourceTypeColumnWidth : 0)
                + (leftTableConfig.VisibleResourceModelColumn ? leftTableConfig.ResourceModelColumnWidth : 0)
                + (leftTableConfig.VisibleStatusColumn ? leftTableConfig.StatusColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr01Column ? leftTableConfig.ResAttr01ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr02Column ? leftTableConfig.ResAttr02ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr03Column ? leftTableConfig.ResAttr03ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr04Column ? leftTableConfig.ResAttr04ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr05Column ? leftTableConfig.ResAttr05ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr06Column ? leftTableConfig.ResAttr06ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr07Column ? leftTableConfig.ResAttr07ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr08Column ? leftTableConfig.ResAttr08ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr09Column ? leftTableConfig.ResAttr09ColumnWidth : 0)
                + (leftTableConfig.VisibleResAttr10Column ? leftTableConfig.ResAttr10ColumnWidth : 0)
                + (leftTableConfig.VisibleNoAutoPlanColumn ? leftTableConfig.NoAutoPlanColumnWidth : 0)
                + (leftTableConfig.VisibleBorColumn ? leftTableConfig.BorColumnWidth : 0);
        }

        /// <summary>
        /// Synchronizes one activity with the chart. A missing node is inserted unless the activity
        /// is removed, and loading is ended. A removed activity deletes the existing node.
        /// Otherwise every field is rewritten and the node is updated. Any exception is logged with
        /// the activity and rethrown.
        /// </summary>
        public virtual void UpdateNode(Activity activity)
        {
            try
            {
                var ganttNode = GetNodeByID(activity.Id);

                if (ganttNode == null)
                {
                    if (!activity.Removed)
                    {
                        AddNode(activity);
                        vcGantt.EndLoading();
                    }

                    return;
                }

                if (activity.Removed)
                {
                    DeleteNode(ganttNode.ID);
                    return;
                }

                UpdateNodeByActivity(activity, ganttNode);

                ganttNode.Update();
            }
            catch (Exception e)
            {
                _log.Error("Error while updating node: " + e.Message);
                _log.Error($"Activity details: {activity}");
                throw;
            }
        }

        /// <summary>
        /// Writes each configured column's value into the node at that column's position. No node
        /// update is issued here; UpdateNode calls Update afterwards.
        /// </summary>
        protected void UpdateNodeByActivity(Activity activity, VcNode node)
        {
            foreach (var column in ActivityColumns)
            {
                var value = GetActivityColumnValue(activity, column);
                var dataIndex = BaseColumn.FindIndex(ActivityColumns, column.Code);
                node.set_DataField(dataIndex, value);
            }
        }

        /// <summary>
        /// Builds a row sized to ActivityColumnCount, placing each value at its column position.
        /// Slots without a column stay null.
        /// </summary>
        public virtual void AddNode(Activity activity)
        {
            var row = new object[ActivityColumnCount];
            foreach (var column in ActivityColumns)
            {
                var value = GetActivityColumnValue(activity, column);
                var dataIndex = BaseColumn.FindIndex(ActivityColumns, column.Code);
                row[dataIndex] = value;
            }

            vcGantt.InsertNodeRecord(row);
        }

        /// <summary>
        /// Maps a column to an activity value. A few codes have special handling; the rest go
        /// through GetPropertyValue. A null result becomes "", so no cell receives null.
        /// </summary>
        public object GetActivityColumnValue(Activity activity, DataTableColumn columnInfo)
        {
            object value;
            switch (columnInfo.Code)
            {
                case "DemandCode":
                    value = activity.GetDemandCode();
                    break;
                case "IsFixed":
                    value = activity.GetIsFixed();
                    break;
                case "DisplayLabel0":
                    // A label "A\nB" gives "A" here and "B" for DisplayLabel1. A single-line label
                    // gives an empty DisplayLabel1, and a null label gives "" for both.
                    value = activity.DisplayLabel?.Split('\n')[0] ?? String.Empty;
                    break;
                case "DisplayLabel1":
                    var display = (activity.DisplayLabel ?? "").Split('\n');
                    value = display.Length > 1 ? display[1] : "";
                    break;
                case "Description":
                    value = activity.GetDescription();
                    break;
                case "FontColorKey":
                    // With rules enabled, the evaluator's result, which
                    // CreateCaptionColorRuleEntries keys by rule id, is the key. Otherwise the key
                    // is "Description", "PlannerNote" or " ", as GetFontColorKey decides.
                    value = CaptionColorEvaluator != null
                        ? CaptionColorEvaluator.Resolve(activity)
                        : GetFontColorKey(activity.GetDescription(), activity.PlannerNote);
                    break;
                default:
                    value = activity.GetPropertyValue(columnInfo);
                    break;
            }

            return value ?? "";
        }

        
        /// <summary>
        /// Changes only the first group level layout.
        /// </summary>
        public virtual void SetNodesOverlaid(bool nodesOverlaid)
        {
            vcGantt.GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0).NodesOverlaid = nodesOverlaid;
        }

        public override void MarkingNode(string activityId)
        {
            var node = GetNodeByID(activityId);

            if (node != null)
            {
                MarkingNode(node);
            }
        }

        /// <summary>
        /// Marks the node, then scrolls vertically when its row is off screen and horizontally when
        /// its whole span lies outside the visible dates. Both checks can fire, but NotifyJump
        /// raises ViewJumping only once. The casts expect the node start and end fields to hold
        /// DateTime values.
        /// </summary>
        public virtual void MarkingNode(VcNode node)
        {
            if (node == null)
            {
                return;
            }

            node.Marked = true;

            var jumpNotified = false;
            void NotifyJump()
            {
                if (jumpNotified) return;
                jumpNotified = true;
                ViewJumping?.Invoke(this, EventArgs.Empty);
            }

            if (!node.NodeRowInView())
            {
                NotifyJump();
                vcGantt.ScrollToNode(node, VcVerticalAlignment.vcVerticalAlignNotSpecified);
            }

            var nodeStart = (DateTime)node.get_DataField(NodeStartIndex);
            var nodeEnd = (DateTime)node.get_DataField(NodeEndIndex);
            var viewMinDate = default(DateTime);
            var viewMaxDate = default(DateTime);
            vcGantt.GetCurrentViewDates(ref viewMinDate, ref viewMaxDate);
            // For example, with the view showing day 1 to day 7 and the node spanning day 8 to day
            // 9, viewMaxDate is before nodeStart, so the chart scrolls to the node's start.
            if (viewMinDate > nodeEnd || viewMaxDate < nodeStart)
            {
                NotifyJump();
                vcGantt.ScrollToDate(nodeStart, VcHorizontalAlignment.vcHorizontalAlignNotSpecified, 2);
            }
        }

        /// <summary>
        /// SetPointerMode runs first. Then the flag, the all-layers-moving options, and each
        /// existing layer's Movable and Sizeable settings follow the new mode, and the control is
        /// updated.
        /// </summary>
        public virtual void SetEditable(bool editable)
        {
            SetPointerMode();

            Editable = editable;

            vcGantt.AllLayersMovingTogether = Editable;
            vcGantt.AllLayersMovingTogetherAlways = Editable;
            vcGantt.MovingLayersAsNodeWithShiftKeyAllowed = Editable;

            var layers = vcGantt.LayerCollection;
            var sizeable = GetSizeable();

            foreach (VcLayer layer in layers)
            {
                layer.Movable = Editable;
                layer.Sizeable = sizeable;
            }

            vcGantt.Update();
        }

        /// <summary>
        /// No resizing by default. Subclasses return another value to let layers be resized.
        /// </summary>
        protected virtual VcLayerSizeability GetSizeable()
        {
            return VcLayerSizeability.vcSizeNone;
        }

        /// <summary>
        /// Sets one fixed text color on every format field of the text layer, creating the layer if
        /// it is missing.
        /// </summary>
        public void SetDescriptionFontColor(Color color)
        {
            var textLayer = GetTextLayer();

            for (short i = 0; i < textLayer.Format.FormatFieldCount; i++)
            {
                var field = textLayer.Format.get_FormatField(i);
                field.TextFontColor = color;
            }
        }

        /// <summary>
        /// Does nothing when the caption color map or its "PlannerNote" entry is missing.
        /// </summary>
        public void SetPlannerNoteFontColor(Color color)
        {
            var map = MapCollection.MapByName(DescriptionFontColorMapName);
            var mapEntry = map?.GetMapEntry("PlannerNote");
            if (mapEntry != null)
            {
                mapEntry.Color = color;
            }
        }

        /// <summary>
        /// Creates a layer with the given start field and these defaults: height 500, no line,
        /// transparent line color, thickness 1. It is not sizeable, its movability follows
        /// Editable, and its legend text is the layer name.
        /// </summary>
        public virtual VcLayer AddLayer(string layerName, VcLayerShape shape, int startDataFieldIndex,
            VcLineType lineType = VcLineType.vcNone, Color? lineColor = null,
            int height = 500, short lineThickness = 1)
        {
            var layer = vcGantt.LayerCollection.Add(layerName);
            layer.LegendText = layerName;
            layer.Shape = shape;
            layer.StartDataFieldIndex = startDataFieldIndex;
            layer.Height = height;
            layer.NonWorkIntervalShape = VcNonWorkIntervalShape;
            layer.Movable = Editable;
            layer.Sizeable = VcLayerSizeability.vcSizeNone;
            layer.LineType = lineType;
            layer.LineThickness = lineThickness;
            layer.LineColor = lineColor ?? Color.Transparent;

            return layer;
        }
        
        /// <summary>
        /// Adds a caption line by copying format field 0 as a new column field, then binding the
        /// copy to the given table field.
        /// </summary>
        public virtual void AddTextLayer(string tableName, string fieldName)
        {
            var layer = GetTextLayer();
            var textLayerField = layer.Format.CopyFormatField(VcFormatFieldPosition.Column, 0);
            textLayerField.TextDataFieldIndex = vcGantt.DetectFieldIndex(tableName, fieldName);
            layer.Movable = Editable;
            layer.Sizeable = VcLayerSizeability.vcSizeNone;
        }

        /// <summary>
        /// Creates an empty layer with the name when none exists, instead of returning null.
        /// </summary>
        public VcLayer GetLayer(string layerName)
        {
            var layer = vcGantt.LayerCollection.LayerByName(layerName);

            if (layer == null)
            {
                layer = vcGantt.LayerCollection.Add(layerName);
            }

            return layer;
        }

        public VcLayer GetTextLayer()
        {
            return GetLayer(TextLayerName);
        }

        public virtual void SetLayerColorMap(string layerName, string tableName, string mapName, string columnName, Color? backColor=null)
        {
            var layer = GetLayer(layerName);
            SetLayerColorMap(layer, tableName, mapName, columnName, backColor);
        }
        /// <summary>
        /// Without backColor, the layer's own background is Transparent, so only map colors show.
        /// </summary>
        public virtual void SetLayerColorMap(VcLayer layer, string tableName, string mapName, string columnName, Color? backColor=null)
        {
            layer.BackgroundColor = backColor == null ? Color.Transparent : backColor.Value;
            layer.BackgroundColorMapName = mapName;
            layer.BackgroundColorDataFieldIndex = vcGantt.DetectFieldIndex(tableName, columnName);
        }

        /// <summary>
        /// Rebuilds the color or font maps for a column from a list of values. It clears the base
        /// and prepare maps, removes numbered layers and maps left from an earlier call, and
        /// rebinds the three base layers. It then adds one entry per non-empty value, spilling into
        /// numbered maps and layers, and finally repairs comma values and commits the maps.
        /// </summary>
        public virtual void UpdateColorMap(VcMapType mapType, string tableName, string columnName, List<string> sourceList)
        {
            var mapCltn = vcGantt.MapCollection;
            mapCltn.SelectMaps(0); // 모든 맵 선택

            var mapName = GetMapName(mapType, columnName);
            var prepareMapName = GetMapName(mapType, columnName, true);
            var map = GetMap(mapName);
            var prepareMap = GetMap(prepareMapName);
            ClearMap(map);
            ClearMap(prepareMap);
            ClearMapAndLayer();
            SetLayerColorMap(StartedLayerName, tableName, mapName, columnName);
            SetLayerColorMap(PrepareLayerName, tableName, prepareMapName, columnName);
            SetLayerColorMap(TeardownLayerName, tableName, prepareMapName, columnName);

            var listCount = sourceList.Count;
            for (int i = 0; i < listCount; i++)
            {
                var value = sourceList[i];
                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }


                // With 400 non-empty values, values 0 to 149 go into the base map. At i = 150 the
                // base map is full, so map 1 is used; at i = 300 map 1 is full, so map 2 is used.
                // Empty values delay the switch, because the index comes from i, not from the
                // entry count.
                if ((map != null && map.Count >= 150)) // sub맵 150개 마다 Layer, map 생성
                {
                    var maxMapIdx = i / 150;
                    CopyMapAndLayer(mapType, tableName, columnName, maxMapIdx);
                    map = mapCltn.MapByName($"{mapName}{maxMapIdx}");
                    prepareMap = mapCltn.MapByName($"{prepareMapName}{maxMapIdx}");
                }

                // A value containing a comma is stored in double quotes, which is also how
                // GetMapEntry stores such names.
                if (value.Contains(','))
                {
                    value = $"\"{value}\"";
                }
                var mapEntry = map?.CreateEntry();
                if (mapEntry != null)
                {
                    mapEntry.DataFieldValue = value;
                }
                var prepareMapEntry = prepareMap?.CreateEntry();
                if (prepareMapEntry != null)
                {
                    prepareMapEntry.DataFieldValue = value;
                }

                if (mapType == VcMapType.Color)
                {
                    Color color;
                    if (columnName == "ColorCode")
                    {
                        // ColorCode values are hex RGB without the "#"; for example "FF0000"
                        // becomes red.
                        color = System.Drawing.ColorTranslator.FromHtml($"#{value}");
                    }
                    else
                    {
                        color = GetColor(columnName, value, i);
                    }

                    if (mapEntry != null)
                    {
                        mapEntry.Color = color;
                    }

                    if (prepareMapEntry != null)
                    {
                        // Prepare and teardown entries use a much lighter shade of the same color.
                        prepareMapEntry.Color = ControlPaint.LightLight(color);
                    }
                }
            }

            CheckCommaColorMap(mapType, columnName, sourceList, mapCltn, mapName, prepareMapName);

            UpdateMapCollection();
        }

        /// <summary>
        /// Second pass over values containing commas. Each one is found in the map chosen by its
        /// list index divided by 150. Index 5 gives null, which interpolates to nothing and selects
        /// the base map; index 160 selects map "…1". If the map has no entry under the raw value, a
        /// quoted entry is created and recolored.
        /// </summary>
        protected void CheckCommaColorMap(VcMapType mapType, string columnName, List<string> sourceList, VcMapCollection mapCltn, string mapName, string prepareMapName)
        {
            var commaColors = sourceList.Select((l, i) => new { value = l, index = i }).Where(l => !string.IsNullOrEmpty(l.value) && l.value.Contains(',')).ToList();
            if (!commaColors.Any())
            {
                return;
            }

            var commaColorCount = commaColors.Count;
            for (int i = 0; i < commaColorCount; i++)
            {
                var colorCode = commaColors[i];
                var value = colorCode.value;

                int? maxMapIdx = colorCode.index / 150 == 0 ? null : colorCode.index / 150;
                var map = mapCltn.MapByName($"{mapName}{maxMapIdx}");
                var prepareMap = mapCltn.MapByName($"{prepareMapName}{maxMapIdx}");

                var mapEntry = map.GetMapEntry(value);
                if (mapEntry == null)
                {
                    mapEntry = map.CreateEntry();
                    mapEntry.DataFieldValue = "\"" + value + "\"";
                }
                var prepareMapEntry = prepareMap.GetMapEntry(value);
                if (prepareMapEntry == null)
                {
                    prepareMapEntry = prepareMap.CreateEntry();
                    prepareMapEntry.DataFieldValue = "\"" + value + "\"";
                }

                if (mapType == VcMapType.Color)
                {
                    // GetColor receives i, the position within the comma-value list, as its
                    // category index.
                    var color = GetColor(columnName, value, i);
                    mapEntry.Color = color;
                    prepareMapEntry.Color = ControlPaint.LightLight(color);
                }
            }
        }


        /// <summary>
        /// Walks numbered started layers from 1 upward, stopping at the first missing number, and
        /// removes the started, prepare and teardown layers with that suffix. For example, Started1
        /// and Started2 are removed, and the walk stops at 3. A prepare layer with the same suffix
        /// must exist. The maps go only when the started layer's map name contains the number.
        /// </summary>
        public virtual void ClearMapAndLayer()
        {
            var layerCltn = vcGantt.LayerCollection;
            var i = 1;
            while (true)
            {
                var layerName = $"{StartedLayerName}{i}";
                var prepareLayerName = $"{PrepareLayerName}{i}";
                var teardownLayerName = $"{TeardownLayerName}{i}";
                var layer = layerCltn.LayerByName(layerName);
                if (layer == null)
                {
                    break;
                }

                var mapName = layer.BackgroundColorMapName;
                var prepareMapName = layerCltn.LayerByName(prepareLayerName).BackgroundColorMapName;
                layerCltn.Remove(layerName);
                layerCltn.Remove(prepareLayerName);
                layerCltn.Remove(teardownLayerName);
                if (mapName.Contains($"{i}"))
                {
                    RemoveMap(mapName);
                    RemoveMap(prepareMapName);
                }

                i++;
            }
        }

        /// <summary>
        /// Removes the map only if it exists.
        /// </summary>
        private void RemoveMap(string mapName)
        {
            if (MapCollection.MapByName(mapName) != null)
            {
                MapCollection.Remove(mapName);
            }
        }


        /// <summary>
        /// Division columns use the user's division colors, or White. ApprovalStatus uses the fixed
        /// approval palette. Any other column takes a category color by index.
        /// </summary>
        protected virtual Color GetColor(string code, string value, int idx)
        {
            if (code == "DivisionName" || code == "DivisionCode")
            {
                return DivisionColors?.GetColor(value) ?? Color.White;
            }

            if (code == "ApprovalStatus")
            {
                return GanttColors.GetApprovalStatusColor(value);
            }

            return GanttColors.GetCategoryColor(idx);
        }


        /// <summary>
        /// 캡션 강조 표시색 맵(DescriptionFontColor)을 구성한다. 색상 규칙 사용 시 등록한 규칙 엔트리와 기본 엔트리, 그렇지 않으면 비고 표시색.
        /// </summary>
        protected virtual void CreateDescriptionFontMap(Color plannerNoteColor)
        {
            // The rule branch registers the default " " entry and one entry per rule id. The other
            // branch registers " " in black and "PlannerNote" in the planner note color, matching
            // two of the keys GetFontColorKey returns.
            var map = AddMap(DescriptionFontColorMapName, VcMapType.Color);
            if (UseCaptionColorRules)
            {
                CreateCaptionColorRuleEntries(map);
            }
            else
            {
                var mapEntry = map.CreateEntry();
                mapEntry.DataFieldValue = " ";
                mapEntry.Color = Color.Black;
                var mapEntry2 = map.CreateEntry();
                mapEntry2.DataFieldValue = "PlannerNote";
                mapEntry2.Color = plannerNoteColor;
            }
        }

        /// <summary>
        /// 캡션 색상 규칙 엔트리를 등록한다.
        /// </summary>
        protected virtual void CreateCaptionColorRuleEntries(VcMap map)
        {
            var defaultEntry = map.CreateEntry();
            defaultEntry.DataFieldValue = " ";
            defaultEntry.Color = CaptionDefaultColor;
            foreach (var rule in CaptionColorEvaluator?.ActiveRules ?? Array.Empty<CaptionColorRuleInfo>())
            {
                // The default entry counts toward the 150 limit, so at most 149 rules are
                // registered.
                if (map.Count >= 150)
                {
                    _log.Warn("캡션 색상 규칙 맵 엔트리가 상한(150)에 도달해 이후 규칙을 등록하지 않습니다.");
                    break;
                }

                var entry = map.CreateEntry();
                entry.DataFieldValue = rule.Id;
                entry.Color = ColorUtil.GetColor(rule.ColorText ?? string.Empty, CaptionDefaultColor);
            }
        }

        /// <summary>
        /// A non-blank description takes priority over a non-blank planner note; with neither, the
        /// key is a single space. For example, description "  " with planner note "x" gives
        /// "PlannerNote".
        /// </summary>
        public static string GetFontColorKey(string description, string plannerNote)
        {
            if (!string.IsNullOrWhiteSpace(description))
                return "Description";
            if (!string.IsNullOrWhiteSpace(plannerNote))
                return "PlannerNote";
            return " ";
        }

        /// <summary>
        /// "True" entries are bold and "False" entries regular, both in the given font. The size is
        /// truncated to an int, so 9.75 becomes 9.
        /// </summary>
        protected virtual void CreateEditableDivisionFontMap(Font font)
        {
            var editableDivisionNameFontMap = AddMap(EditableDivisionFontMapName, VcMapType.Font);
            var editableMapEntryObj = editableDivisionNameFontMap.CreateEntry();
            editableMapEntryObj.DataFieldValue = "True";
            editableMapEntryObj.FontName = font.Name;
            editableMapEntryObj.FontSize = (int)font.Size;
            editableMapEntryObj.FontBody = VcFontBody.vcBold;

            var notEditableMapEntryObj = editableDivisionNameFontMap.CreateEntry();
            notEditableMapEntryObj.DataFieldValue = "False";
            notEditableMapEntryObj.FontName = font.Name;
            notEditableMapEntryObj.FontSize = (int)font.Size;
            notEditableMapEntryObj.FontBody = VcFontBody.vcRegular;
        }

        /// <summary>
        /// 레이블 폰트 설정과 캡션 정렬 설정 원본을 초기화한다.
        /// </summary>
        protected void InitializeLabelFont(GanttNodeConfiguration nodeConfig)
        {
            // Keeps the configuration itself as the alignment source, so later
            // RefreshCaptionAlignment calls read from it.
            CaptionAlignmentSource = nodeConfig;
            UseLabelFont = nodeConfig.UseLabelFont;
            LabelFontName = nodeConfig.LabelFontName;
            LabelFontSize = nodeConfig.LabelFontSize;
            LabelFontBold = nodeConfig.LabelFontBold;
        }

        /// <summary>
        /// Keys "True" and "False" match the editable flag that the caption font field is bound to.
        /// ApplyCaptionFontEntry decides each entry's font from the label font settings and the
        /// table font.
        /// </summary>
        protected virtual void CreateActivityCaptionFontMap(Font tableFont)
        {
            var captionFontMap = AddMap(ActivityCaptionFontMapName, VcMapType.Font);

            var editableEntry = captionFontMap.CreateEntry();
            editableEntry.DataFieldValue = "True";
            ApplyCaptionFontEntry(editableEntry, tableFont, editable: true);

            var notEditableEntry = captionFontMap.CreateEntry();
            notEditableEntry.DataFieldValue = "False";
            ApplyCaptionFontEntry(notEditableEntry, tableFont, editable: false);
        }

        /// <summary>
        /// 저장된 캡션 정렬 설정(CaptionAlignmentSource)을 텍스트 레이어에 다시 적용한다.
        /// </summary>
        protected void RefreshCaptionAlignment()
        {
            var textLayer = vcGantt.LayerCollection.LayerByName(TextLayerName);
            // Needs both caption fields. Without the text layer or its second field, nothing is
            // changed.
            if (textLayer == null || textLayer.Format.FormatFieldCount < 2)
            {
                return;
            }
            textLayer.Format.get_FormatField(0).Alignment = CaptionAlignmentSource.GetCaptionFieldAlignment(true);
            textLayer.Format.get_FormatField(1).Alignment = CaptionAlignmentSource.GetCaptionFieldAlignment(false);
            LayerCollection.Update();
        }

        /// <summary>
        /// Updates the existing "True" and "False" entries in place. A missing map or entry is
        /// skipped.
        /// </summary>
        protected void RefreshActivityCaptionFontMap(Font tableFont)
        {
            var captionFontMap = vcGantt.MapCollection.MapByName(ActivityCaptionFontMapName);
            if (captionFontMap == null)
            {
                return;
            }

            ApplyCaptionFontEntry(captionFontMap.GetMapEntry("True"), tableFont, editable: true);
            ApplyCaptionFontEntry(captionFontMap.GetMapEntry("False"), tableFont, editable: false);
        }

        /// <summary>
        /// 레이블 폰트를 사용하지 않을 때 캡션 폰트 맵을 테이블 폰트로 갱신한다.
        /// </summary>
        public virtual void UpdateActivityCaptionFontMap(Font tableFont)
        {
            // When the label font is in use, captions keep it, so table font changes are ignored
            // here.
            if (UseLabelFont)
            {
                return;
            }

            RefreshActivityCaptionFontMap(tableFont);
            UpdateMapCollection();
        }

        /// <summary>
        /// Copies the font name, size and body resolved from the label font settings and the table
        /// font into the entry. A null entry is skipped.
        /// </summary>
        private void ApplyCaptionFontEntry(VcMapEntry? mapEntry, Font tableFont, bool editable)
        {
            if (mapEntry == null)
            {
                return;
            }

            var resolved = GanttNodeConfiguration.ResolveCaptionFont(UseLabelFont, LabelFontName, LabelFontSize, LabelFontBold, tableFont, editable);
            mapEntry.FontName = resolved.fontName;
            mapEntry.FontSize = resolved.fontSize;
            mapEntry.FontBody = resolved.fontBody;
        }

        /// <summary>
        /// Creates an empty color map for the code unless the code contains DivisionName or
        /// IsDelay, or the map already exists. IsDelay maps come from CreateIsDelayMap.
        /// </summary>
        public virtual void CreateColorMap(string code)
        {
            if (code.Contains("DivisionName") || code.Contains("IsDelay"))
            {
                return;
            }

            var mapName = GetMapName(VcMapType.Color, code);
            var map = MapCollection.MapByName(mapName);

            if (map != null)
            {
                return;
            }

            AddMap(mapName, VcMapType.Color);
        }

        /// <summary>
        /// Builds names as code, then the optional prepare marker, then the type suffix. An unknown
        /// map type gets no suffix.
        /// </summary>
        public virtual string GetMapName(VcMapType type, string code = "", bool isPrepareMap = false)
        {
            var mapName = type switch
            {
                VcMapType.Color => ColorMapName,
                VcMapType.Font => FontMapName,
                VcMapType.Graphics => GraphicsMapName,
                _ => ""
            };

            var prepareMap = isPrepareMap ? PrepareLayerName : "";

            return $"{code}{prepareMap}{mapName}";
        }

        /// <summary>
        /// With copyStatus true, this only looks the map up and returns null when it is absent;
        /// numbered sub-maps are probed that way. Otherwise a missing map is created as a color
        /// map, whatever the name.
        /// </summary>
        public virtual VcMap? GetMap(string mapName, bool copyStatus = false)
        {
            var map = vcGantt.MapCollection.MapByName(mapName);

            if (map == null && !copyStatus)
            {
                map = AddMap(mapName, VcMapType.Color);
            }

            return map;
        }
        
        /// <summary>
        /// Looks up the entry by the raw name and creates it only when it is missing. A name with a
        /// comma is stored quoted; for example, A,B is stored as "A,B" in double quotes.
        /// </summary>
        public virtual VcMapEntry GetMapEntry(VcMap map, string mapEntryName)
        {
            var mapEntry = map.GetMapEntry(mapEntryName);
            if (mapEntry == null)
            {
                mapEntryName = SyncPlanLite.util.StringUtil.AddQuotesIfContainsComma(mapEntryName);
                mapEntry = map.CreateEntry();
                mapEntry.DataFieldValue = mapEntryName;
            }
            return mapEntry;
        }

        /// <summary>
        /// Selects all maps before the lookup, then deletes entries one at a time from the front
        /// until the map is empty. It returns the map, or null when no map has that name.
        /// </summary>
        public virtual VcMap? ClearMap(string mapName)
        {
            var mapCltn = vcGantt.MapCollection;
            mapCltn.SelectMaps(0); // 모든 맵 선택

            var map = mapCltn.MapByName(mapName);

            if (map == null || map.Count == 0)
            {
                return map;
            }

            while (map.Count > 0)
            {
                map.DeleteEntry(map.FirstMapEntry());
            }

            return map;
        }
        /// <summary>
        /// Same clearing for a map object already in hand. A null or empty map is left as is.
        /// </summary>
        public virtual void ClearMap(VcMap map)
        {
            if (map == null || map.Count == 0)
            {
                return;
            }

            while (map.Count > 0)
            {
                map.DeleteEntry(map.FirstMapEntry());
            }
        }

        /// <summary>
        /// Searches the base map, then map 1, map 2 and so on, until a numbered map is missing. The
        /// first map that has the entry gets the color, and the matching prepare map entry gets the
        /// light shade. For example, an entry in map 2 is found after checking the base map and map
        /// 1.
        /// </summary>
        public void UpdateMapEntryColor(string columnName, string mapEntry, Color color)
        {
            var mapName = GetMapName(VcMapType.Color, columnName);
            var prepareMapName = GetMapName(VcMapType.Color, columnName, true);
            var mapCounts = 0;
            VcMap? map;
            while ((map = GetMap(mapCounts == 0 ? mapName : $"{mapName}{mapCounts}", true)) != null)
            {
                var mapEntryObj = map.GetMapEntry(mapEntry);
                if (mapEntryObj != null)
                {
                    mapEntryObj.Color = color;
                    var prepareMapEntry = GetMap(mapCounts == 0 ? prepareMapName : $"{prepareMapName}{mapCounts}", true)?.GetMapEntry(mapEntry);
                    if (prepareMapEntry != null)
                    {
                        prepareMapEntry.Color = ControlPaint.LightLight(color);
                    }
                    // Stops at the first match, then MapCollection.Update below applies the
                    // change.
                    break;
                }

                mapCounts++;
            }

            MapCollection.Update();
        }

        /// <summary>
        /// Gets or copies the numbered map, and its prepare variant when requested, and clears
        /// them. With a numeric index and a color map type, it also gets or copies the numbered
        /// started, prepare and teardown layers, binds them to the numbered maps, and orders each
        /// after its base layer. A null index leaves the name unchanged, so the base map itself is
        /// found and cleared.
        /// </summary>
        public virtual void CopyMapAndLayer(VcMapType mapType, string tableName, string columnName, int? idx = null, bool existPrepareMap = true)
        {
            var mapCltn = vcGantt.MapCollection;
            var mapName = GetMapName(mapType, columnName);
            var copyMap = GetMap($"{mapName}{idx}", true);
            copyMap ??= mapCltn.Copy(mapName, $"{mapName}{idx}");
            var map = copyMap;
            ClearMap(map);

            var prepareMapName = "";
            if (existPrepareMap)
            {
                prepareMapName = GetMapName(mapType, columnName, true);
                var copyPrepareMap = GetMap($"{prepareMapName}{idx}", true);
                copyPrepareMap ??= mapCltn.Copy(prepareMapName, $"{prepareMapName}{idx}");
                map = copyPrepareMap;
                ClearMap(map);
            }

            // Map changes are committed before any layer is bound to the new maps.
            mapCltn.Update();

            if (idx == null || mapType != VcMapType.Color)
            {
                return;
            }

            var layerCltn = vcGantt.LayerCollection;

            var copyLayer = layerCltn.LayerByName($"{StartedLayerName}{idx}");
            copyLayer ??= layerCltn.Copy(StartedLayerName, $"{StartedLayerName}{idx}");

            var layer = copyLayer;
            SetLayerColorMap(layer, tableName, $"{mapName}{idx}", columnName);
            layer.PutInOrderAfter(StartedLayerName);

            if (existPrepareMap)
            {
                var copyPrepareLayer = layerCltn.LayerByName($"{PrepareLayerName}{idx}");
                copyPrepareLayer ??= layerCltn.Copy(PrepareLayerName, $"{PrepareLayerName}{idx}");
                layer = copyPrepareLayer;
                SetLayerColorMap(layer, tableName, $"{prepareMapName}{idx}", columnName);
                layer.PutInOrderAfter(PrepareLayerName);

                var copyTeardownLayer = layerCltn.LayerByName($"{TeardownLayerName}{idx}");
                copyTeardownLayer ??= layerCltn.Copy(TeardownLayerName, $"{TeardownLayerName}{idx}");
                layer = copyTeardownLayer;
                SetLayerColorMap(layer, tableName, $"{prepareMapName}{idx}", columnName);
                layer.PutInOrderAfter(TeardownLayerName);
            }

            layerCltn.Update();
        }

        /// <summary>
        /// Selects maps of the given type. For each map whose name contains mapName and ends in a
        /// number, it removes the numbered started, prepare and teardown layers whose background
        /// map name contains mapName, then removes the map. Maps without a trailing number are
        /// kept.
        /// </summary>
        public virtual void RemoveMapsAndLayers(VcMapType mapType, string mapName)
        {
            var layerCltn = vcGantt.LayerCollection;
            var mapCltn = vcGantt.MapCollection;


            mapCltn.SelectMaps(mapType);
            var maps = mapCltn;
            foreach (VcMap map in maps)
            {
                if (map.Name.Contains(mapName))
                {
                    var endNumber = GeneralRegex.GetEndNumber(map.Name);
                    if (endNumber != null)
                    {
                        var prepareLayer = layerCltn.LayerByName($"{PrepareLayerName}{endNumber}");
                        if (prepareLayer != null && prepareLayer.BackgroundColorMapName.Contains(mapName))
                        {
                            layerCltn.Remove($"{PrepareLayerName}{endNumber}");
                        }

                        var layer = layerCltn.LayerByName($"{StartedLayerName}{endNumber}");
                        if (layer != null && layer.BackgroundColorMapName.Contains(mapName))
                        {
                            layerCltn.Remove($"{StartedLayerName}{endNumber}");
                        }

                        var teardownLayer = layerCltn.LayerByName($"{TeardownLayerName}{endNumber}");
                        if (teardownLayer != null && teardownLayer.BackgroundColorMapName.Contains(mapName))
                        {
                            layerCltn.Remove($"{TeardownLayerName}{endNumber}");
                        }

                        mapCltn.Remove(map.Name);
                    }
                }
            }
        }


        /// <summary>
        /// The entry's data value is replaced only when a non-empty one is given.
        /// </summary>
        public virtual void SetMapEntryColor(VcMapEntry mapEntry, Color color, string dataFieldValue = null)
        {
            mapEntry.Color = color;
            if (!string.IsNullOrEmpty(dataFieldValue))
            {
                mapEntry.DataFieldValue = dataFieldValue;
            }
        }

        /// <summary>
        /// The value is matched as text, so an int -1 finds or creates entry "-1".
        /// </summary>
        public virtual void CreateEntryColor(VcMap map, object dataFieldValue, Color color)
        {
            var mapEntry = GetMapEntry(map, dataFieldValue.ToString() ?? "");
            mapEntry.Color = color;
        }

        /// <summary>
        /// The font size is truncated to an int.
        /// </summary>
        public virtual void CreateEntryFont(VcMap map, string dataFieldValue, Font font)
        {
            var mapEntry = GetMapEntry(map, dataFieldValue);
            mapEntry.FontName = font.Name;
            mapEntry.FontSize = (int)font.Size;
        }

        public virtual VcFilter AddFilter(string filterName)
        {
            return vcGantt.FilterCollection.Add(filterName);
        }

        /// <summary>
        /// Creates a filter with one condition at index 0 on the given table, which by default is
        /// the activities table.
        /// </summary>
        public virtual VcFilter AddFilter(string filterName, VcOperator vcOperator, int dataFieldIndex, string comparisonValue, VcDataTableType dataTableType = VcDataTableType.vcDataTableActivities)
        {
            var filter = AddFilter(filterName);
            filter.DataDefinitionTable = dataTableType;
            var filterSubCondition = filter.AddSubCondition(0);
            filterSubCondition.Operator = vcOperator;
            filterSubCondition.DataFieldIndex = dataFieldIndex;
            filterSubCondition.ComparisonValueAsString = comparisonValue;

            return filter;
        }

        /// <summary>
        /// Rewrites condition 0 of an existing filter.
        /// </summary>
        public virtual void SetFilter(string filterName, int fieldIndex, string compareString)
        {
            var filter = vcGantt.FilterCollection.FilterByName(filterName);
            var filterSubCond = filter.get_SubCondition(0);
            filterSubCond.DataFieldIndex = fieldIndex;
            filterSubCond.ComparisonValueAsString = compareString;
        }

        /// <summary>
        /// 서브 조건의 비교값을 갱신한다. 값이 바뀔 때만 대입하고, 변경했으면 true를 반환한다.
        /// </summary>
        public virtual bool SetFilterSubCondition(string filterName, short subConditionIndex, string compareString)
        {
            var filter = vcGantt.FilterCollection.FilterByName(filterName);
            // Returns false, changing nothing, when the filter is missing or has no condition at
            // that index.
            if (filter == null || filter.SubConditionCount <= subConditionIndex) return false;
            var filterSubCond = filter.get_SubCondition(subConditionIndex);
            if (filterSubCond.ComparisonValueAsString == compareString) return false;
            filterSubCond.ComparisonValueAsString = compareString;
            return true;
        }

        /// <summary>
        /// Chains a condition onto an existing filter. The current last condition gets the
        /// connection operator, then the new one is appended. For a filter with one condition,
        /// condition 0 gets And and condition 1 is added.
        /// </summary>
        public virtual void AddFilterSubCondition(string filterName, VcConnectionOperator connectionOperator, VcOperator vcOperator, int dataFieldIndex, string comparisonValue)
        {
            var filter = vcGantt.FilterCollection.FilterByName(filterName);
            if (filter == null) return;
            var lastSubCondition = filter.get_SubCondition((short)(filter.SubConditionCount - 1));
            lastSubCondition.ConnectionOperator = connectionOperator;
            var filterSubCondition = filter.AddSubCondition(filter.SubConditionCount);
            filterSubCondition.Operator = vcOperator;
            filterSubCondition.DataFieldIndex = dataFieldIndex;
            filterSubCondition.ComparisonValueAsString = comparisonValue;
        }

        /// <summary>
        /// Node fields hold text such as "True"; Convert.ToBoolean accepts True or False in any
        /// letter case. A null node or value gives false.
        /// </summary>
        public bool GetIsFixed(VcNode node)
        {
            if (node == null) return false;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "IsFixed");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return false;
            return Convert.ToBoolean(value.ToString());
        }

        public bool GetIsParallel(VcNode node)
        {
            if (node == null) return false;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "IsParallel");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return false;
            return Convert.ToBoolean(value.ToString());
        }

        /// <summary>
        /// The string getters return null for a null node or an empty field, and the field's text
        /// otherwise.
        /// </summary>
        public virtual string GetDemandCode(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "DemandCode");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        public virtual string GetItemCode(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "ItemCode");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        public virtual string GetItemName(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "ItemName");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        public virtual string GetResourceCode(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "ResourceCode");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        /// <summary>
        /// The time getters return DateTime.MinValue for a null node or field, and otherwise parse
        /// the field text with DateTime.Parse under the current culture.
        /// </summary>
        public virtual DateTime GetPrepareStartTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "PrepareStartTime");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }
        public virtual DateTime GetPrepareEndTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "PrepareEndTime");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }
        /// <summary>
        /// StartTime and EndTime use the indexes cached in Initialize rather than a fresh column
        /// lookup.
        /// </summary>
        public virtual DateTime GetStartTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = StartTimeIndex;
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }
        public virtual DateTime GetEndTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = EndTimeIndex;
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }
        public virtual DateTime GetTeardownStartTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "TeardownStartTime");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }
        public virtual DateTime GetTeardownEndTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "TeardownEndTime");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return DateTime.MinValue;
            return DateTime.Parse(value.ToString() ?? "");
        }

        /// <summary>
        /// The node span getters read the cached NodeStartIndex and NodeEndIndex the same way.
        /// </summary>
        public virtual DateTime GetNodeStartDateTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var start = node.get_DataField(NodeStartIndex);
            if (start == null) return DateTime.MinValue;
            return DateTime.Parse(start.ToString() ?? "");
        }
        public virtual DateTime GetNodeEndDateTime(VcNode node)
        {
            if (node == null) return DateTime.MinValue;
            var end = node.get_DataField(NodeEndIndex);
            if (end == null) return DateTime.MinValue;
            return DateTime.Parse(end.ToString() ?? "");
        }

        
        /// <summary>
        /// Left returns the latest node in the same group that starts strictly earlier; Right
        /// returns the earliest that starts strictly later. Nodes starting at the same time are
        /// skipped. Up and Down search neighbouring visible groups. A node without a group gives
        /// null.
        /// </summary>
        public virtual VcNode? GetAdjacentNode(VcNode current, GanttArrowDirection direction)
        {
            var group = current?.SuperGroup;
            if (group == null)
            {
                return null;
            }

            var currentStart = GetNodeStartDateTime(current);

            var groupNodes = GetGroupNodesOrderedByStart(group);

            return direction switch
            {
                GanttArrowDirection.Left => groupNodes.LastOrDefault(n => GetNodeStartDateTime(n) < currentStart),
                GanttArrowDirection.Right => groupNodes.FirstOrDefault(n => GetNodeStartDateTime(n) > currentStart),
                GanttArrowDirection.Up => FindNodeInAdjacentGroup(group, -1, currentStart),
                GanttArrowDirection.Down => FindNodeInAdjacentGroup(group, 1, currentStart),
                _ => null
            };
        }

        /// <summary>
        /// Steps through visible groups in the given direction from the current one, and picks the
        /// node whose start is nearest the reference. For example, with reference 10:00 and
        /// candidates 9:00 and 10:30, 10:30 wins. On a tie, the stable sort keeps the earlier start
        /// first. A group that is not visible gives null.
        /// </summary>
        private VcNode? FindNodeInAdjacentGroup(VcGroup currentGroup, int step, DateTime referenceStart)
        {
            var visibleGroups = GetVisibleGroupsInOrder();
            var currentIndex = visibleGroups.FindIndex(g => g.ID == currentGroup.ID);
            if (currentIndex < 0)
            {
                return null;
            }

            for (var index = currentIndex + step; index >= 0 && index < visibleGroups.Count; index += step)
            {
                var nodes = GetGroupNodesOrderedByStart(visibleGroups[index]);
                if (nodes.Count > 0)
                {
                    // 빈 그룹은 건너뛰고 다음 그룹에서 수평 시작시각이 가장 가까운 노드 선택
                    return nodes.OrderBy(n => Math.Abs((GetNodeStartDateTime(n) - referenceStart).Ticks)).First();
                }
            }

            return null;
        }
        
        /// <summary>
        /// Restricts the group collection selection to visible groups, then copies them in the
        /// order it enumerates them.
        /// </summary>
        private List<VcGroup> GetVisibleGroupsInOrder()
        {
            var groupCollection = vcGantt.GroupCollection;
            groupCollection.SelectGroups(VcGroupSelectionType.vcGroupSelVisible);

            var groups = new List<VcGroup>();
            foreach (VcGroup group in groupCollection)
            {
                groups.Add(group);
            }

            return groups;
        }

        /// <summary>
        /// Sorts by node start; nodes with equal starts keep their collection order.
        /// </summary>
        private List<VcNode> GetGroupNodesOrderedByStart(VcGroup group)
        {
            var nodes = new List<VcNode>();
            foreach (VcNode node in group.NodeCollection)
            {
                nodes.Add(node);
            }

            return nodes.OrderBy(GetNodeStartDateTime).ToList();
        }
        

        public double GetProgress(VcNode node)
        {
            if (node == null)
            {
                return 0;
            }

            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, ProgressLayerName);
            var value = node.get_DataField(fieldIndex);
            if (value == null)
            {
                return 0;
            }

            var strValue = value.ToString();
            if (string.IsNullOrEmpty(strValue))
            {
                return 0;
            }

            return Convert.ToDouble(strValue);
        }

        public virtual string GetDescription(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "Description");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        public virtual string GetCampaignId(VcNode node)
        {
            if (node == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "CampaignId");
            var value = node.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }


        
        /// <summary>
        /// The setters do nothing for a null node and write into the column found by code.
        /// </summary>
        public virtual void SetResourceCode(VcNode node, string resourceCode)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "ResourceCode");
            node.set_DataField(index, resourceCode);
        }

        public virtual void SetStartTime(VcNode node, DateTime startTime)
        {
            if (node == null) return;
            var startTimeIndex = StartTimeIndex;
            // Times are stored as "yyyy-MM-dd HH:mm" text, so seconds are dropped: 08:30:45 reads
            // back as 08:30.
            node.set_DataField(startTimeIndex, startTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetPrepareStartTime(VcNode node, DateTime prepareStartTime)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "PrepareStartTime");
            node.set_DataField(index, prepareStartTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetPrepareEndTime(VcNode node, DateTime prepareEndTime)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "PrepareEndTime");
            node.set_DataField(index, prepareEndTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetEndTime(VcNode node, DateTime endTime)
        {
            if (node == null) return;
            var endTimeIndex = EndTimeIndex;
            node.set_DataField(endTimeIndex, endTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetTeardownStartTime(VcNode node, DateTime teardownStartTime)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "TeardownStartTime");
            node.set_DataField(index, teardownStartTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetTeardownEndTime(VcNode node, DateTime teardownEndTime)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "TeardownEndTime");
            node.set_DataField(index, teardownEndTime.ToString("yyyy-MM-dd HH:mm"));
        }
        public virtual void SetIsFixed(VcNode node, bool isFixed)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "IsFixed");
            node.set_DataField(index, isFixed.ToString());
        }
        /// <summary>
        /// Progress is stored as the decimal itself, in the field named ProgressLayerName, which
        /// GetProgress reads.
        /// </summary>
        public virtual void SetProgress(VcNode node, decimal progress)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, ProgressLayerName);
            node.set_DataField(index, progress);
        }
        /// <summary>
        /// Writes line i of the label into DisplayLabel{i}. For example, "A\nB" sets DisplayLabel0
        /// to A and DisplayLabel1 to B. A single-line label leaves DisplayLabel1 as it was.
        /// </summary>
        public virtual void SetDisplayLabel(VcNode node, string displayLabel)
        {
            if (node == null) return;
            var label = displayLabel.Split('\n');
            for (int i = 0; i < label.Length; i++)
            {
                var index = BaseColumn.FindIndex(ActivityColumns, $"{"DisplayLabel"}{i}");
                node.set_DataField(index, label[i]);
            }
        }
        /// <summary>
        /// A null description is stored as "", and the caption color key is then recomputed from
        /// the raw description.
        /// </summary>
        public virtual void SetDescription(VcNode node, string description)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "Description");
            node.set_DataField(index, description ?? "");
            UpdateFontColorKey(node, description);
        }

        protected virtual void UpdateFontColorKey(VcNode node, string description)
        {
            // 캡션 색상 규칙 사용 시 FontColorKey는 규칙 평가 결과이므로 Description·비고 키로 덮어쓰지 않는다
            if (UseCaptionColorRules)
            {
                return;
            }

            // Nothing happens without a FontColorKey column. Otherwise the node's own PlannerNote
            // field, when that column exists, decides the key together with the new description.
            var fieldIndex = BaseColumn.FindIndex(ActivityColumns, "FontColorKey");
            if (fieldIndex < 0) return;
            var plannerNoteIndex = BaseColumn.FindIndex(ActivityColumns, "PlannerNote");
            var plannerNote = plannerNoteIndex < 0 ? null : node.get_DataField(plannerNoteIndex)?.ToString();
            node.set_DataField(fieldIndex, GetFontColorKey(description, plannerNote));
        }

        public virtual void SetCampaignId(VcNode node, string campaignId)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "CampaignId");
            node.set_DataField(index, campaignId ?? "");
        }

        /// <summary>
        /// The violation flag is stored as "True" or "False" in the activity field named
        /// ViolationLinkName.
        /// </summary>
        public virtual void SetViolation(VcNode node, bool isViolation)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, ViolationLinkName);
            node.set_DataField(index, isViolation.ToString());
        }

        public virtual void SetApplyFixStartTime(VcNode node, bool applyFixStartTime)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "ApplyFixStartTime");
            node.set_DataField(index, applyFixStartTime.ToString());
        }

        public virtual void SetCut(VcNode node, bool isCut)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "Cut");
            node.set_DataField(index, isCut.ToString());
        }
        public virtual void SetIsParallel(VcNode node, bool isParallel)
        {
            if (node == null) return;
            var index = BaseColumn.FindIndex(ActivityColumns, "IsParallel");
            node.set_DataField(index, isParallel.ToString());
        }

        /// <summary>
        /// Resource group fields are located in ResourceColumns, not ActivityColumns.
        /// </summary>
        public virtual string GetDivisionCode(VcGroup group)
        {
            if (group == null) return null;
            var fieldIndex = BaseColumn.FindIndex(ResourceColumns, "DivisionCode");
            var value = group.get_DataField(fieldIndex);
            if (value == null) return null;
            return value.ToString();
        }

        /// <summary>
        /// Writes the quantity into the group's Quantity field and refreshes the group.
        /// </summary>
        public virtual void SetResourceQuantity(VcGroup group, int quantity)
        {
            if (group == null) return;
            var index = BaseColumn.FindIndex(ResourceColumns, "Quantity");
            group.set_DataField(index, quantity);

            group.Update();
        }

        /// <summary>
        /// Shows the flag as "O" for true or "X" for false in NoAutoPlanDisplay.
        /// </summary>
        public virtual void SetResourceNoAutoPlan(VcGroup group, bool noAutoPlan)
        {
            if (group == null) return;
            var index = BaseColumn.FindIndex(ResourceColumns, "NoAutoPlanDisplay");
            group.set_DataField(index, noAutoPlan ? "O" : "X");

            group.Update();
        }
        
        public int DetectPrecedenceFieldIndex(string fieldName)
        {
            return vcGantt.DetectFieldIndex("Precedence", fieldName);
        }
        public int DetectActivityFieldIndex(string fieldName)
        {
            return vcGantt.DetectFieldIndex("Activity", fieldName);
        }

        /// <summary>
        /// Ignored while the control is hidden or the date line does not exist. The date changes
        /// only when showing the line, so hiding it keeps its last date.
        /// </summary>
        public virtual void SetDateline(string datelineName, DateTime datelineDate, bool isVisible)
        {
            if (!Visible)
            {
                return;
            }

            var dateline = vcGantt.DateLineCollection.DateLineByName(datelineName);
            if (dateline == null)
            {
                return;
            }

            if (isVisible)
            {
                dateline.Date = datelineDate;
            }

            dateline.Visible = isVisible;
            vcGantt.DateLineCollection.Update();
        }

        /// <summary>
        /// Creates an identifiable date line that is not a snap target and does not follow the
        /// current date. It starts hidden by default.
        /// </summary>
        public void AddDateLine(string datelineName, Color color, short thickness = 1, short priority = 10,
            bool movable = false, bool visible = false, VcLineType lineType = VcLineType.vcSolid)
        {
            var dateline = vcGantt.DateLineCollection.Add(datelineName);
            dateline.Identifiable = true;
            dateline.SnapTarget = false;
            dateline.LineType = lineType;
            dateline.AlwaysAtCurrentDate = false;
            dateline.LineThickness = thickness;
            dateline.LineColor = color;
            dateline.Priority = priority;
            dateline.Movable = movable;
            dateline.Visible = visible;
        }

        /// <summary>
        /// 기준선 스타일(색·굵기·선형)로 기준선을 등록한다.
        /// </summary>
        public void AddDateLine(string datelineName, DateLineStyleInfo style, short priority = 10,
            bool movable = false, bool visible = false)
        {
            // Gray is the fallback color when the style gives none, and the style's dash setting
            // becomes a line type through LineTypeOf.
            AddDateLine(datelineName, style.GetColor(Color.Gray), (short)style.LineThickness, priority,
                movable, visible, LineTypeOf(style));
        }

        /// <summary>
        /// A missing dash style or Solid gives a solid line; any other dash style gives a dashed
        /// line.
        /// </summary>
        private static VcLineType LineTypeOf(DateLineStyleInfo style) =>
            style.LineType is null or GuideLineDashStyle.Solid ? VcLineType.vcSolid : VcLineType.vcDashed;

        /// <summary>
        /// Restyles an existing date line and ignores unknown names. Unlike SetDateline, it issues
        /// no collection update.
        /// </summary>
        public void UpdateDateLineStyle(string datelineName, DateLineStyleInfo style)
        {
            var dateline = vcGantt.DateLineCollection.DateLineByName(datelineName);
            if (dateline == null)
            {
                return;
            }

            dateline.LineColor = style.GetColor(Color.Gray);
            dateline.LineThickness = (short)style.LineThickness;
            dateline.LineType = LineTypeOf(style);
        }

        /// <summary>
        /// Removes each date line by name; an empty collection returns at once.
        /// </summary>
        public void ClearDateLine()
        {
            var dateLineCltn = vcGantt.DateLineCollection;
            if (dateLineCltn.Count == 0)
            {
                return;
            }

            foreach (VcDateLine dateLine in dateLineCltn)
            {
                dateLineCltn.Remove(dateLine.Name);
            }
        }

        /// <summary>
        /// Logs the control name, the event arguments, and the error code and text, then lets the
        /// base class handle the error.
        /// </summary>
        protected override void OnErrorOccuring(object sender, VcErrorOccuringEventArgs e)
        {
            _log.Error("On error occuring " + Name);
            _log.Error(e);
            _log.Error($"{e.Code} {e.Text}");
            base.OnErrorOccuring(sender, e);
        }
    }
}
