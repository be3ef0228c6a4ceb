// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: the VcGantt control's properties, collections and record calls. Nodes
// and links are records of the data tables named by NodesDataTableName and LinksDataTableName;
// rows (groups) come from the grouping field of level 0 and, when that field relates to another
// table, from that table's records. The drawing and mouse handling are in VcGantt.View.cs.
// Printing, export, configuration files, scheduling, world and legend view, snapping and the
// like are plain properties or calls with no effect.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace NETRONIC.XGantt
{
    public partial class VcGantt : Control
    {
        private readonly VcDataTable ownNodes, ownLinks;
        private readonly Dictionary<string, object> indexed = new();
        private readonly Dictionary<string, VcGroup> groupsByName = new();
        private readonly Dictionary<VcNode, VcGroup> nodeGroups = new();
        private List<VcGroup> groups = new();
        private bool groupsDirty = true;
        private bool suspended;

        public VcGantt()
        {
            DataTableCollection = new VcDataTableCollection(this);
            LayerCollection = new VcLayerCollection(this);
            MapCollection = new VcMapCollection(this);
            FilterCollection = new VcFilterCollection(this);
            DateLineCollection = new VcDateLineCollection(this);
            TimeScaleCollection = new VcTimeScaleCollection(this);
            TableCollection = new VcTableCollection(this);
            HistogramCollection = new VcHistogramCollection(this);
            CalendarCollection = new VcCalendarCollection(this);
            LinkAppearanceCollection = new VcLinkAppearanceCollection(this);
            GroupLevelLayoutCollection = new VcGroupLevelLayoutCollection(this);
            NodeCollection = new VcNodeCollection(this);
            LinkCollection = new VcLinkCollection(this);
            GroupCollection = new VcGroupCollection(this);
            ownNodes = new VcDataTable(this) { Name = "" };
            ownLinks = new VcDataTable(this) { Name = "" };
            // A new chart has one table; the program sets up its time scales (BaseGantt).
            TableCollection.Add("Standard");
            InitializeView();
        }

        // ---- collections ----
        [Browsable(false)] public VcDataTableCollection DataTableCollection { get; }
        [Browsable(false)] public VcLayerCollection LayerCollection { get; }
        [Browsable(false)] public VcMapCollection MapCollection { get; }
        [Browsable(false)] public VcFilterCollection FilterCollection { get; }
        [Browsable(false)] public VcDateLineCollection DateLineCollection { get; }
        [Browsable(false)] public VcTimeScaleCollection TimeScaleCollection { get; }
        [Browsable(false)] public VcTableCollection TableCollection { get; }
        [Browsable(false)] public VcHistogramCollection HistogramCollection { get; }
        [Browsable(false)] public VcCalendarCollection CalendarCollection { get; }
        [Browsable(false)] public VcLinkAppearanceCollection LinkAppearanceCollection { get; }
        [Browsable(false)] public VcGroupLevelLayoutCollection GroupLevelLayoutCollection { get; }
        [Browsable(false)] public VcNodeCollection NodeCollection { get; }
        [Browsable(false)] public VcLinkCollection LinkCollection { get; }
        [Browsable(false)] public VcGroupCollection GroupCollection { get; }
        /// <summary>The table left of the diagram: the active table of TableCollection.</summary>
        [Browsable(false)] public VcTable LeftTable => TableCollection.Active;
        [Browsable(false)] public VcTable RightTable { get; } = new VcTable(null) { Name = "Right", Visible = false };

        // ---- properties the chart uses ----
        public string NodesDataTableName { get; set; }
        public string LinksDataTableName { get; set; }
        public int NodeStartDateDataFieldIndex { get; set; } = -1;
        public int NodeEndDateDataFieldIndex { get; set; } = -1;
        public int MinimumRowHeight { get; set; } = 500;
        public int RowMargins { get; set; }
        public short ZoomFactor { get; private set; } = 100;
        public VcTimeUnit TimeUnit { get; set; } = VcTimeUnit.vcMinute;
        public short TimeUnitsPerStep { get; set; } = 1;
        public bool VerticalNodeMovementAllowed { get; set; } = true;
        public bool AllLayersMovingTogether { get; set; } = true;
        public bool AllLayersMovingTogetherAlways { get; set; }
        public VcFilter ActiveNodeFilter { get; set; }
        public bool ToolTipTextSupplyingEventEnabled { get; set; }
        public bool ScrollEventsEnabled { get; set; }
        public bool InInteractionEventsEnabled { get; set; }
        public Color DiagramBackgroundColor { get; set; } = Color.White;
        public Color DiagramAlternatingRowBackgroundColor { get; set; } = Color.White;
        public Color SelectedRowBackgroundColor { get; set; } = Color.FromArgb(220, 232, 250);
        public VcInteractionMode InteractionMode { get; set; }
        public bool WaitCursorEnabled { get; set; }

        // ---- properties kept without effect ----
        public VcConfigurationStorage ConfigurationStorage { get; set; }
        public bool NodeCreationAtDroppingEnabled { get; set; }
        public bool PhantomDrawingWhileDraggingEnabled { get; set; }
        public bool InbuiltMouseCursorWhileDraggingEnabled { get; set; }
        public bool SelectedNodesMovingTogether { get; set; }
        public int KeepingNodesTogetherDataFieldIndex { get; set; } = -1;
        public string FilePath { get; set; }
        public int NodeToolTipTextDataFieldIndex { get; set; } = -1;
        public DateTime StartDateForAutomaticScheduling { get; set; }
        public DateTime EndDateForAutomaticScheduling { get; set; }
        public bool EventsSecurityCheck { get; set; }
        public short PhantomLayerHeight { get; set; }
        public bool LayersWithNonWorkInterval { get; set; }
        public bool ZoomingPerMouseWheelAllowed { get; set; }
        public short DiagramHistogramHeightRatio { get; set; }
        public bool NodesUseCalendars { get; set; }
        public bool NodeCreationWithDialog { get; set; }
        public bool NodeCreationAllowed { get; set; }
        public bool NodeCreationViaDoubleClick { get; set; }
        public short LeftTableDiagramWidthRatio { get; set; }
        public bool TimeScaleDialogEnabled { get; set; }
        public string DateOutputFormat { get; set; }
        public bool TimeScaleRescalingAllowed { get; set; }
        public bool TextEntrySupplyingEventEnabled { get; set; }
        public Font DialogFont { get; set; }
        public short RightTableDiagramWidthRatio { get; set; }
        public string DoubleOutputFormat { get; set; }
        public VcArrangementType Arrangement { get; set; }
        public bool HorizontalMovementWhileDraggingAllowed { get; set; }
        public int NodeCalendarNameDataFieldIndex { get; set; } = -1;
        public int NodeDurationDataFieldIndex { get; set; } = -1;
        public int LinkTypeDataFieldIndex { get; set; } = -1;
        public int NodeRowNumberDataFieldIndex { get; set; } = -1;
        public int HierarchyDataFieldIndex { get; set; } = -1;
        public bool ContextMenuForBoxesEnabled { get; set; }
        public Color HistogramSeparationLineColor { get; set; }
        public bool OverlapLayerEnabled { get; set; }
        public bool AutomaticSchedulingEnabled { get; set; }
        public int InitialRowCount { get; set; }
        public bool NumericScaleRescalingAllowed { get; set; }
        public bool CtrlCXVProcessingEnabled { get; set; }
        public bool MouseProcessingEnabled { get; set; } = true;
        public bool TableColumnWidthOptimizationAllowed { get; set; }
        public bool BoxCreationAllowed { get; set; }
        public bool ExtendedEditingBehavior { get; set; }
        public bool ExtendedDataTablesEnabled { get; set; }
        public int ToolTipDuration { get; set; }
        public int ToolTipChangeDuration { get; set; }
        public int ToolTipPointerDuration { get; set; }
        public bool ToolTipShowAfterClick { get; set; }
        public bool MultipleBoxMarkingAllowed { get; set; }
        public bool RowHeightReductionEnabled { get; set; }
        public Color TrackingSpaceBackgroundColor { get; set; }
        public Color TrackingSpacePatternColor { get; set; }
        public VcFillPattern TrackingSpacePattern { get; set; }
        public bool UseSnapTargetsInInteractions { get; set; }
        public Color ViewComponentsBorderColor { get; set; }
        public Color ViewComponentsBackgroundColor { get; set; }
        public bool Sash3DStyleEnabled { get; set; }
        public bool UseTwinLineSashPhantom { get; set; }
        public bool PanningModeAllowed { get; set; }
        public bool SelectionViaRubberRectAllowed { get; set; }
        public VcSnapTargetNodesSelectionMode SnapTargetNodesSelectionMode { get; set; }
        public bool ForceIDGenerationWhileDraggingEnabled { get; set; }
        public bool ShowSnapLines { get; set; }
        public bool ShowSnapMarkings { get; set; }
        public bool DraggingViaDiagramComponentAllowed { get; set; }
        public double DiagramHistogramHeightRatioEx { get; set; }
        public bool DiagramVisible { get; set; } = true;
        public bool VerticalNodeMovementViaTableAllowed { get; set; }
        public bool GroupOptimizationOnInteractionsEnabled { get; set; }
        public bool InPlaceEditingOnNodesInTableEnabled { get; set; }
        public bool InPlaceEditingOnNodesInDiagramEnabled { get; set; }
        public bool InPlaceEditingOnGroupsInTableEnabled { get; set; }
        public bool InPlaceEditingOnGroupsInDiagramEnabled { get; set; }
        public int SubRowMargins { get; set; }
        public VcArrowKeyMode ArrowKeyMode { get; set; }
        public short ArrowKeyStepSizeMultiplier { get; set; }
        public int PartialLoadThreshold { get; set; }
        public double LeftTableDiagramWidthRatioEx { get; set; }
        public double RightTableDiagramWidthRatioEx { get; set; }
        public bool DirectDataWritingModeEnabled { get; set; }
        public bool UseHigherTableDiagramWidthRatioPrecision { get; set; }
        public bool ConsiderLinkRelationTypesOnNodeDragging { get; set; }
        public bool UseHigherDiagramHistogramHeightRatioPrecision { get; set; }
        public bool DraggingViaTableComponentAllowed { get; set; }
        public bool MovingLayersAsNodeWithShiftKeyAllowed { get; set; }
        public bool RoundedLinkSlantsEnabled { get; set; }
        public bool FontAntiAliasingEnabled { get; set; }
        public bool LeavingControlWhileDraggingAllowed { get; set; }
        [Browsable(false)] public VcDataDefinition DataDefinition { get; } = new();
        [Browsable(false)] public VcScheduler Scheduler { get; } = new();
        [Browsable(false)] public VcResourceScheduler2 ResourceScheduler2 { get; } = new();
        [Browsable(false)] public VcHierarchyLevelLayout HierarchyLevelLayout { get; } = new();
        [Browsable(false)] public VcNodeLevelLayout NodeLevelLayout { get; } = new();
        [Browsable(false)] public VcCalendarGridCollection CalendarGridCollection { get; } = new();
        [Browsable(false)] public VcDateLineGridCollection DateLineGridCollection { get; } = new();
        [Browsable(false)] public VcLegendView LegendView { get; } = new();
        [Browsable(false)] public VcLineFormatCollection LineFormatCollection { get; } = new();
        [Browsable(false)] public VcInfoWindow InfoWindow { get; } = new();
        [Browsable(false)] public VcCalendarProfileCollection CalendarProfileCollection { get; } = new();
        [Browsable(false)] public VcBoxFormatCollection BoxFormatCollection { get; } = new();
        [Browsable(false)] public VcBoxCollection BoxCollection { get; } = new();
        [Browsable(false)] public VcWorldView WorldView { get; } = new();
        [Browsable(false)] public VcBorderArea BorderArea { get; } = new();
        [Browsable(false)] public VcWorkdayCollection WorkdayCollection { get; } = new();
        [Browsable(false)] public VcWorkweekCollection WorkweekCollection { get; } = new();
        [Browsable(false)] public VcPrinter Printer { get; } = new();
        [Browsable(false)] public VcUpdateBehaviorCollection UpdateBehaviorCollection { get; } = new();
        public int ChartWidthInMillimeters => Width * 254 / 960;
        public int ChartHeightInMillimeters => Height * 254 / 960;

        // ---- indexed properties (get_X / set_X) ----
        private T Indexed<T>(string name, object index, T fallback) =>
            indexed.TryGetValue(name + "|" + index, out var value) ? (T)value : fallback;
        private void SetIndexed(string name, object index, object value) => indexed[name + "|" + index] = value;

        public bool get_EnableFeature(int feature) => Indexed("EnableFeature", feature, false);
        public void set_EnableFeature(int feature, bool value) => SetIndexed("EnableFeature", feature, value);
        public int get_GroupingDataFieldIndex(short level) => GroupLevelLayoutCollection.GroupLevelLayoutByIndex(level).GroupDataFieldIndex;
        public void set_GroupingDataFieldIndex(short level, int value) =>
            GroupLevelLayoutCollection.GroupLevelLayoutByIndex(level).GroupDataFieldIndex = value;
        public bool get_GroupingModificationsAllowed(short level) => Indexed("GroupingModificationsAllowed", level, true);
        public void set_GroupingModificationsAllowed(short level, bool value) => SetIndexed("GroupingModificationsAllowed", level, value);
        public int get_GroupLineNodeSortingDataFieldIndex(short level) => Indexed("GroupLineNodeSorting", level, -1);
        public void set_GroupLineNodeSortingDataFieldIndex(short level, int value) => SetIndexed("GroupLineNodeSorting", level, value);
        public int get_GroupSortingDataFieldIndex(short level) => Indexed("GroupSorting", level, -1);
        public void set_GroupSortingDataFieldIndex(short level, int value) => SetIndexed("GroupSorting", level, value);
        public VcNodeSortingOrder get_GroupSortingOrder(short level) => Indexed("GroupSortingOrder", level, default(VcNodeSortingOrder));
        public void set_GroupSortingOrder(short level, VcNodeSortingOrder value) => SetIndexed("GroupSortingOrder", level, value);
        public int get_LinkPredecessorDataFieldIndex(short identifier) => Indexed("LinkPredecessor", identifier, -1);
        public void set_LinkPredecessorDataFieldIndex(short identifier, int value) { SetIndexed("LinkPredecessor", identifier, value); Changed(); }
        public int get_LinkSuccessorDataFieldIndex(short identifier) => Indexed("LinkSuccessor", identifier, -1);
        public void set_LinkSuccessorDataFieldIndex(short identifier, int value) { SetIndexed("LinkSuccessor", identifier, value); Changed(); }
        public int get_NodeSortingDataFieldIndex(short level) => Indexed("NodeSorting", level, -1);
        public void set_NodeSortingDataFieldIndex(short level, int value) => SetIndexed("NodeSorting", level, value);
        public VcNodeSortingOrder get_NodeSortingOrder(short level) => Indexed("NodeSortingOrder", level, default(VcNodeSortingOrder));
        public void set_NodeSortingOrder(short level, VcNodeSortingOrder value) => SetIndexed("NodeSortingOrder", level, value);
        public short get_SashThickness(VcSashType sash) => Indexed("SashThickness", sash, (short)4);
        public void set_SashThickness(VcSashType sash, short value) => SetIndexed("SashThickness", sash, value);
        public bool get_SummaryBarsVisible(short level) => Indexed("SummaryBarsVisible", level, false);
        public void set_SummaryBarsVisible(short level, bool value) => SetIndexed("SummaryBarsVisible", level, value);
        public VcViewComponent get_ViewComponent(VcComponentType component) => new();

        // ---- records ----
        internal VcDataTable NodesTable => DataTableCollection.DataTableByName(NodesDataTableName) ?? ownNodes;
        internal VcDataTable LinksTable => DataTableCollection.DataTableByName(LinksDataTableName) ?? ownLinks;
        internal IEnumerable<VcNode> Nodes => NodesTable.DataRecordCollection.Items.OfType<VcNode>();
        internal IEnumerable<VcLink> Links => LinksTable.DataRecordCollection.Items.OfType<VcLink>();

        /// <summary>Adds a node from an object[] of field values or a string of ';'-separated values.</summary>
        public VcNode InsertNodeRecord(object nodeRecordContent) => NodesTable.DataRecordCollection.Add(nodeRecordContent) as VcNode;
        public VcNode UpdateNodeRecord(object nodeRecordContent) => (VcNode)UpdateRecord(NodesTable, nodeRecordContent);
        public bool DeleteNodeRecord(object nodeRecordContent) => DeleteRecord(NodesTable, nodeRecordContent);
        public VcLink InsertLinkRecord(object linkRecordContent) => LinksTable.DataRecordCollection.Add(linkRecordContent) as VcLink;
        public VcLink UpdateLinkRecord(object linkRecordContent) => (VcLink)UpdateRecord(LinksTable, linkRecordContent);
        public bool DeleteLinkRecord(object linkRecordContent) => DeleteRecord(LinksTable, linkRecordContent);

        private static VcDataRecord UpdateRecord(VcDataTable table, object content)
        {
            var record = table.DataRecordCollection.DataRecordByID(table.NewRecord(content).ID);
            record?.Fill(content);
            record?.Update();
            return record;
        }

        private static bool DeleteRecord(VcDataTable table, object content)
        {
            var record = table.DataRecordCollection.DataRecordByID(table.NewRecord(content).ID);
            if (record == null) return false;
            table.DataRecordCollection.Remove(record);
            return true;
        }

        public VcNode GetNodeByID(object nodeID) => NodesTable.DataRecordCollection.DataRecordByID(nodeID) as VcNode;
        public VcLink GetLinkByID(object linkID) => LinksTable.DataRecordCollection.DataRecordByID(linkID) as VcLink;
        public VcLink GetLinkByNodeIDs(object predecessorID, object successorID) =>
            Links.FirstOrDefault(l => l.PredecessorID == predecessorID?.ToString() && l.SuccessorID == successorID?.ToString());

        /// <summary>The position of the field in the named data table, -1 when it has none.</summary>
        public int DetectFieldIndex(string dataTableName, string fieldName) =>
            DataTableCollection.DataTableByName(dataTableName)?.DataTableFieldCollection.Items.FindIndex(f => f.Name == fieldName) ?? -1;
        public string DetectDataTableName(int fieldIndex) => NodesTable.Name;
        public string DetectDataTableFieldName(int fieldIndex) =>
            NodesTable.DataTableFieldCollection.Items.ElementAtOrDefault(fieldIndex)?.Name;

        /// <summary>Redraws; EndLoading shows the records inserted since.</summary>
        public new void Update() => Changed();
        public bool EndLoading() { Changed(); return true; }

        public void SuspendUpdate(bool suspendFlag)
        {
            suspended = suspendFlag;
            if (!suspended) Invalidate();
        }

        /// <summary>WithAllRecords and ResetDataConfig drop every record; there is no stored configuration to go back to.</summary>
        public bool Reset(VcResetAction resetAction)
        {
            if (resetAction == VcResetAction.ResetXMLConfig) return true;
            foreach (var table in DataTableCollection.Items.Append(ownNodes).Append(ownLinks)) table.DataRecordCollection.Clear();
            Changed();
            return true;
        }

        // ---- rows ----
        internal void Changed(bool structure = true)
        {
            if (structure) groupsDirty = rangeDirty = true;
            if (!suspended) Invalidate();
        }

        internal List<VcGroup> Groups { get { RebuildGroups(); return groups; } }
        internal VcGroup GroupOf(VcNode node) { RebuildGroups(); return nodeGroups.TryGetValue(node, out var g) ? g : null; }

        private void RebuildGroups()
        {
            if (!groupsDirty) return;
            groupsDirty = false;
            int field = GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0).GroupDataFieldIndex;
            var list = new List<VcGroup>();
            var seen = new HashSet<VcGroup>();
            nodeGroups.Clear();
            VcGroup Row(string name)
            {
                if (!groupsByName.TryGetValue(name, out var g)) groupsByName[name] = g = new VcGroup { Gantt = this, Name = name };
                if (seen.Add(g)) { list.Add(g); g.Nodes.Clear(); g.Record = null; }
                return g;
            }
            // A grouping field related to another table (e.g. the resource table) gives a row per record of it.
            var relation = field >= 0 && field < NodesTable.DataTableFieldCollection.Count
                ? NodesTable.DataTableFieldCollection.Items[field].RelationshipFieldIndex : -1;
            var related = relation < 0 ? null
                : DataTableCollection.Items.FirstOrDefault(t => t != NodesTable && t != LinksTable);
            if (related != null)
                foreach (var record in related.DataRecordCollection.Items)
                    Row(record.get_DataField(relation)?.ToString() ?? "").Record = record;
            foreach (var node in Nodes)
            {
                var row = Row(field >= 0 ? node.get_DataField(field)?.ToString() ?? "" : node.ID);
                row.Nodes.Add(node);
                nodeGroups[node] = row;
            }
            groups = list;
        }

        // ---- calls without effect here ----
        public int AdminElements(int elementType) => 0;
        public int ConvertDistance(VcDistanceConversionType conversionType, int value) => value;
        public bool DumpConfiguration(string fileName, VcEncoding encoding) => false;
        public bool ExportGraphicsToFile(string fileName, VcPrintOutputFormat format) => false;
        public bool ExportGraphicsToFileEx(string fileName, VcPrintOutputFormat format, short sizeX, short sizeY) => false;
        public bool FitHistogramsIntoView() => false;
        public bool GroupNodes(bool onOff) { Changed(); return true; }
        public int IdentifyField(int x, int y) => -1;
        public void ImportConfiguration(string fileName) { }
        public void InitializeForWebService() { }
        public bool Load(string fileName) => false;
        public VcPrintResultState PrintEx() => VcPrintResultState.vcPrintDone;
        public void PrintToFile(string fileName) { }
        public void RecalculateAllStructureCodes() { }
        public bool SaveAsEx(string fileName, VcEncoding encoding) => false;
        public bool ScheduleProject(DateTime startDate, DateTime endDate) => false;
        public void SetImageResource(string imageName, Image image) { }
        public void ShowAboutDialog() { }
        public bool ShowExportGraphicsDialog() => false;
        public bool ShowGroupEditDialog(VcGroup group) => false;
        public bool ShowLinkEditDialog(VcLink link) => false;
        public bool ShowNodeEditDialog(VcNode node) => false;
        public bool ShowPageSetupDialog() => false;
        public bool ShowPrintDialog() => false;
        public bool ShowPrinterSetupDialog() => false;
        public bool ShowPrintPreviewDialog() => false;
        public bool SortGroups() { Changed(); return true; }
        public bool SortNodes() { Changed(); return true; }
        public void UpdateRowNumberFields() { }
    }
}
