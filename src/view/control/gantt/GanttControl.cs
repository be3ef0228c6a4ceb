/*
 * Builds and drives a gantt view of resources and activities on top of the node-menu gantt base.
 * Configuration arrives through the two Initialize overloads and later through
 * UpdateSystemConfiguration and UpdateMonitoringMode, which create or restyle named date lines,
 * maps, histograms and left-table formats, so a name must exist before it is restyled. Selection
 * is held in SelectNodeIds and shown precedence links in VisiblePrecedenceIds; marking, deleting,
 * precedence display and the modification handlers all share these lists. A node drag passes
 * through OnNodeModifying, which records modifier keys and sets ModifyingEnd, and then
 * OnNodeModified, which raises VcNodeModified only when that flag is set and then resets the
 * interaction state. Histograms are switched by name, and most curve operations do nothing unless
 * the named histogram is the active one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using NETRONIC.XGantt;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.eventArgs;
namespace SyncPlanLite.view.control.gantt
{
    // 생성계획모듈의 공통 간트 컨트롤
    public class GanttControl : BaseNodeMenuGantt
    {
        /// <summary>
        /// Signature of VcNodeModified, raised from OnNodeModified once an interaction has
        /// finished.
        /// </summary>
        public delegate void NodeModifiedEventHandler(
            object sender, 
            NodeModifiedEventArgs e
        );
		
		/// <summary>
		/// Signature of VcNodeModifying; a handler may change ReturnStatus on the args, and
		/// OnNodeModifying copies that value back to the gantt event.
		/// </summary>
		public delegate void NodeModifyingEventHandler(
			object sender, 
			NodeModifyingEventArgs e
		);

        /// <summary>
        /// Reset moves the plan-start date line to this time, and the fix and locked duration lines
        /// as well when those parameters are on.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime ScenarioStartTime { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool LeftTableAlternatingRowVisible { get; private set; }
        
        /// <summary>
        /// Defaults to the "DivisionName" code with the name "Default"; the internal setter lets
        /// other types in the same assembly replace it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SmartGanttConfiguration.info.CodeNameInfo NodeLayerDefaultColorInfo { get; internal set; } = new SmartGanttConfiguration.info.CodeNameInfo(
            "DivisionName", 
            "Default",
            "Resource" // 뷰 이름으로 수정해도됨 ex) Activity, VResourceUtilizationView
        );
        
        /// <summary>
        /// Column name used for activity filtering, "DemandCode" unless code in the same assembly
        /// changes it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ActivityFilterColumn { get; internal set; } = "DemandCode";
        
        /// <summary>
        /// True while the current interaction is a right-edge resize; OnNodeModifying sets it to
        /// false at the start of every call and to true only in the RightXSizing case.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsResizeRightX { get; set; }
        
        /// <summary>
        /// OnNodeModified reports whether this is non-null through NodeModifiedEventArgs and then
        /// sets it back to null, so it applies to a single modification.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? EditStartTime { get; set; }

        /// <summary>
        /// Mirrors the Checked state of ActivityFilterMenu; it reads false and ignores writes while
        /// that menu is null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ActivityFilterChecked
        {
            get => ActivityFilterMenu is not null && ActivityFilterMenu.Checked;
            set
            {
                if (ActivityFilterMenu is not null)
                {
                    ActivityFilterMenu.Checked = value;
                }
            }
        }

        /// <summary>
        /// Ids of selected nodes in the order they were added; AddSelectNode keeps each id once. It
        /// is not readonly because ClearSelectNodeIds replaces the list instead of emptying it.
        /// </summary>
        protected List<string> SelectNodeIds = new List<string>();
        /// <summary>
        /// Link ids collected by ExploreLinkDependencies and shown by DrawVisibleLinks; the list
        /// also acts as the visited set that stops the recursive walk from following a link twice.
        /// </summary>
        protected readonly List<string> VisiblePrecedenceIds = new List<string>();
        /// <summary>
        /// Modifier keys captured in OnNodeModifying and passed on in the modified event;
        /// OnNodeModified clears both flags afterwards.
        /// </summary>
        protected bool PressCtrlKey = false;
        protected bool PressShiftKey = false;
        /// <summary>
        /// Node that the next FocusModifiedNode scrolls to; null makes it scroll to a date instead.
        /// The modification and double-click handlers set it, and FocusModifiedNode clears it after
        /// use.
        /// </summary>
        protected string FocusNodeId = null;
        /// <summary>
        /// Copied from ActivityRightXResize.IsResizeable; together with Editable it decides whether
        /// GetSizeable allows expand-only resizing.
        /// </summary>
        protected bool RightXResizeable;
        
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime LockedDuration { get; set; }
		
        /// <summary>
        /// Applies a changed system configuration to a control that is already initialized. Unlike
        /// Initialize, it adds the fix-duration line and the alternating-row map only when they are
        /// not there yet, so repeated calls create no duplicates; the locked-duration line is
        /// restyled here but never added.
        /// </summary>
        public override void UpdateSystemConfiguration(SmartGanttConfiguration.SystemConfiguration systemConfig)
        {
            base.UpdateSystemConfiguration(systemConfig);
            
            // An empty BreakShapeCriteria leaves the current non-work interval shape unchanged.
            SetVcNonWorkIntervalShape(systemConfig.BreakShapeCriteria.ToString());
            RightXResizeable = systemConfig.ActivityRightXResize.IsResizeable;
            
            // The first numeric scale of each of the five histograms follows the left-table
            // subtitle font. HistogramByName must find every name, so the human, sub-resource and
            // custom charts created by InitializeHistograms have to exist before this runs.
            UpdateFirstNumericScaleFont(HistogramName, systemConfig.GanttLeftTable.GetSubtitleFont());
            UpdateFirstNumericScaleFont(InventoryChartName, systemConfig.GanttLeftTable.GetSubtitleFont());
            UpdateFirstNumericScaleFont(HumanChartName, systemConfig.GanttLeftTable.GetSubtitleFont());
            UpdateFirstNumericScaleFont(SubResourceChartName, systemConfig.GanttLeftTable.GetSubtitleFont());
            UpdateFirstNumericScaleFont(CustomChartName, systemConfig.GanttLeftTable.GetSubtitleFont());
            
            // The fix-duration option can be switched on after initialization, so its line is
            // created the first time the option is seen with the lookup returning null.
            if (systemConfig.UseParameterFixDuration && vcGantt.DateLineCollection.DateLineByName(DateLineFixDurationName) == null)
            {
                AddDateLine(DateLineFixDurationName, systemConfig.GanttDateLine.GetStyle(DateLineFixDurationName), 0, true, false);
            }
            
            // Restyles every named date line from the new date-line configuration.
            RefreshDateLineStyles(systemConfig.GanttDateLine);
            
            // The alternating-row map is created only on the first update where the option is on;
            // if the option is later turned off, the map stays in place.
            if (systemConfig.GanttLeftTable.AlternatingRowVisible && vcGantt.MapCollection.MapByName(AlternatingRowColorMapName) == null)
            {
                CreateAlternatingRowColorMap(systemConfig.GanttLeftTable.GetAlternatingRowBackColor());
            }

            // Rebuilds column widths and the caption and subtitle formats from the new left-table
            // settings, then makes the standard table active again.
            InitializeStandardTableFormat(systemConfig.GanttLeftTable);
        }

        /// <summary>
        /// Changes only the first numeric scale of the named histogram; the name must resolve to an
        /// existing histogram, because the result is used without a null check.
        /// </summary>
        protected void UpdateFirstNumericScaleFont(string histogramName, System.Drawing.Font font)
        {
            vcGantt.HistogramCollection.HistogramByName(histogramName).NumericScaleCollection.FirstNumericScale().Font = font;
        }

        /// <summary>
        /// Full first-time setup. The non-work interval shape is set before base.Initialize runs;
        /// after that come the histograms, the three standard date lines, the optional fix and
        /// locked duration lines, and finally the component's interaction switches.
        /// </summary>
        public override void Initialize(SmartGanttConfiguration.SystemConfiguration systemConfig)
        {
            SetVcNonWorkIntervalShape(systemConfig.BreakShapeCriteria.ToString());
            base.Initialize(systemConfig);
            RightXResizeable = systemConfig.ActivityRightXResize.IsResizeable;
            
            // Histograms are set up here before any later font update looks them up by name.
            InitializeHistograms(systemConfig.GanttLeftTable.GetSubtitleFont());
            InitializeDateLines(systemConfig);
            // Unlike UpdateSystemConfiguration, this adds the line without checking whether it
            // exists, so it relies on running once per control.
            if (systemConfig.UseParameterFixDuration)
            {
                AddDateLine(DateLineFixDurationName, systemConfig.GanttDateLine.GetStyle(DateLineFixDurationName), 0, true, false);
            }

            if (systemConfig.UseParameterLockedDuration)
            {
                AddDateLine(DateLineLockedDurationName, systemConfig.GanttDateLine.GetStyle(DateLineLockedDurationName), 0, false, false);
            }
            
            // Turns on dragging and in-table editing. The component's own Ctrl+C/X/V handling is
            // switched off, while multiple box marking, scale rescaling, wheel zoom, tooltip and
            // scroll events are switched on.
            SetEnabledDrag(true);
            vcGantt.InPlaceEditingOnNodesInTableEnabled = true;
            vcGantt.TableColumnWidthOptimizationAllowed = false;
            vcGantt.CtrlCXVProcessingEnabled = false;
            vcGantt.MultipleBoxMarkingAllowed = true;
            vcGantt.TimeScaleDialogEnabled = true;
            vcGantt.TimeScaleRescalingAllowed = true;
            vcGantt.NumericScaleRescalingAllowed = true;
            vcGantt.ZoomingPerMouseWheelAllowed = true;
            vcGantt.ToolTipTextSupplyingEventEnabled = true;
            vcGantt.ScrollEventsEnabled = true;
            vcGantt.EventsSecurityCheck = true;
            vcGantt.FontAntiAliasingEnabled = false;
            vcGantt.ConsiderLinkRelationTypesOnNodeDragging = true;
            vcGantt.GroupOptimizationOnInteractionsEnabled = true;
            vcGantt.InInteractionEventsEnabled = true;
            // UpdatePrecedence and HidePrecedences turn this off for a while, set the cursor
            // themselves, and set it back to true when they finish.
            vcGantt.WaitCursorEnabled = true;
            vcGantt.PanningModeAllowed = true;
            // SetRowHeight rejects a change that would make the base layer height plus the change
            // fall below this minimum.
            vcGantt.MinimumRowHeight = 500;
        }

        /// <summary>
        /// Applies the base user settings, then the Gantt.NodesOverlaid setting.
        /// </summary>
        public override void Initialize(SmartGanttConfiguration.UserConfiguration userConfig)
        {
            base.Initialize(userConfig);
            
            SetNodesOverlaid(userConfig.Gantt.NodesOverlaid);
        }

        /// <summary>
        /// Creates the plan-start line and the pair of node start and end lines that follow the
        /// marked or edited node; the collection is updated once, after all three are added.
        /// </summary>
        protected virtual void InitializeDateLines(SmartGanttConfiguration.SystemConfiguration systemConfig)
        {
            var dateLineConfig = systemConfig.GanttDateLine;
            AddDateLine(DateLinePlanStartName, dateLineConfig.GetStyle(DateLinePlanStartName), 1, false, true);
            AddDateLine(DateLineNodeStartName, dateLineConfig.GetStyle(DateLineNodeStartName), 10, false, false);
            AddDateLine(DateLineNodeEndName, dateLineConfig.GetStyle(DateLineNodeEndName), 10, false, false);
            vcGantt.DateLineCollection.Update();
        }

        /// <summary>
        /// Restyles all five named lines, including the optional fix and locked duration lines, and
        /// then updates the collection once.
        /// </summary>
        protected virtual void RefreshDateLineStyles(SmartGanttConfiguration.system.GanttDateLineConfiguration dateLineConfig)
        {
            UpdateDateLineStyle(DateLinePlanStartName, dateLineConfig.GetStyle(DateLinePlanStartName));
            UpdateDateLineStyle(DateLineFixDurationName, dateLineConfig.GetStyle(DateLineFixDurationName));
            UpdateDateLineStyle(DateLineLockedDurationName, dateLineConfig.GetStyle(DateLineLockedDurationName));
            UpdateDateLineStyle(DateLineNodeStartName, dateLineConfig.GetStyle(DateLineNodeStartName));
            UpdateDateLineStyle(DateLineNodeEndName, dateLineConfig.GetStyle(DateLineNodeEndName));
            vcGantt.DateLineCollection.Update();
        }

        /// <summary>
        /// Prepares five histograms and hides each of them until ShowHistogramByName shows it. The
        /// load histogram gets a linear, filled load curve; the inventory chart gains a base-line
        /// curve; the human, sub-resource and custom charts get a capacity curve in place of their
        /// base line.
        /// </summary>
        protected virtual void InitializeHistograms(System.Drawing.Font font)
        {
            vcGantt.UseHigherDiagramHistogramHeightRatioPrecision = true;
            vcGantt.DiagramHistogramHeightRatio = -1;
            vcGantt.DiagramHistogramHeightRatioEx = -1;
            
            var histogram = vcGantt.HistogramCollection.HistogramByName(HistogramName);
            var curveCollection = histogram.CurveCollection;

            InitializeFirstNumericScale(histogram, font);

            // The load curve has to exist in the load histogram already, because CurveByName's
            // result is used directly.
            var curve = curveCollection.CurveByName(HistogramLoadCurveName);
            curve.Source = VcCurveSource.VsCurveSource_Values;
            curve.LineType = VcLineType.VsLineType_Linear;
            curve.FillReference1Name = HistogramCurveFillReference1Name;
            curve.FillReference1BackgroundColor = System.Drawing.Color.LightSkyBlue;

            histogram.Visible = false;

            var inventoryChart = vcGantt.HistogramCollection.HistogramByName(InventoryChartName);
            InitializeFirstNumericScale(inventoryChart, font);

            curveCollection = inventoryChart.CurveCollection;
            // This base line uses equidistant points, unlike the capacity curves of the other
            // charts.
            curve = curveCollection.Add(HistogramBaseLineName);
            curve.LineColor = GanttColors.Red;
            curve.Source = VcCurveSource.VsCurveSource_Values;
            curve.PointsEquidistant = true;
            curve.LineThickness = 1;

            inventoryChart.Visible = false;

            // Any existing human chart is deleted first, so CreateHistogram starts from a new
            // histogram. The sub-resource and custom charts are created without this step.
            vcGantt.HistogramCollection.DeleteHistogram(HumanChartName);
            var humanChart = vcGantt.HistogramCollection.CreateHistogram(HumanChartName);
            InitializeFirstNumericScale(humanChart, font);

            curveCollection = humanChart.CurveCollection;
            // The base line is removed and a capacity curve added with non-equidistant points; the
            // same steps follow for the sub-resource and custom charts.
            curveCollection.Remove(HistogramBaseLineName);
            curve = curveCollection.Add(HistogramCapacityName);
            curve.LineColor = GanttColors.Red;
            curve.Source = VcCurveSource.VsCurveSource_Values;
            curve.PointsEquidistant = false;
            curve.LineThickness = 1;

            humanChart.Visible = false;

            var subResourceChart = vcGantt.HistogramCollection.CreateHistogram(SubResourceChartName);
            InitializeFirstNumericScale(subResourceChart, font);

            curveCollection = subResourceChart.CurveCollection;
            curveCollection.Remove(HistogramBaseLineName);
            curve = curveCollection.Add(HistogramCapacityName);
            curve.LineColor = GanttColors.Red;
            curve.Source = VcCurveSource.VsCurveSource_Values;
            curve.PointsEquidistant = false;
            curve.LineThickness = 1;

            subResourceChart.Visible = false;

            var customChart = vcGantt.HistogramCollection.CreateHistogram(CustomChartName);
            InitializeFirstNumericScale(customChart, font);

            curveCollection = customChart.CurveCollection;
            curveCollection.Remove(HistogramBaseLineName);
            curve = curveCollection.Add(HistogramCapacityName);
            curve.LineColor = GanttColors.Red;
            curve.Source = VcCurveSource.VsCurveSource_Values;
            curve.PointsEquidistant = false;
            curve.LineThickness = 1;

            customChart.Visible = false;
        }
        
        /// <summary>
        /// Gives a histogram's first numeric scale the header colours, the shared double output
        /// format and the subtitle font; its line colour is the same as its background colour.
        /// </summary>
        private static void InitializeFirstNumericScale(VcHistogram histogram, System.Drawing.Font font)
        {
            var numericScale = histogram.NumericScaleCollection.FirstNumericScale();
            numericScale.BackgroundColor = GanttColors.BackColor;
            numericScale.FontColor = GanttColors.HeaderFontColor;
            numericScale.LineColor = GanttColors.BackColor;
            numericScale.DoubleOutputFormat = HistogramDoubleOutputFormat;
            numericScale.Font = font;
        }

        /// <summary>
        /// Creates this class's maps before calling the base, so the division-name map, the Bor map
        /// and the optional alternating-row map exist before the base map setup runs.
        /// </summary>
        protected override void InitializeMap(SmartGanttConfiguration.SystemConfiguration systemConfig)
        {
            CreateDivisionNameMap();
            CreateBorMap();

            if (systemConfig.GanttLeftTable.AlternatingRowVisible)
            {
                CreateAlternatingRowColorMap(systemConfig.GanttLeftTable.GetAlternatingRowBackColor());
            }
            base.InitializeMap(systemConfig);
        }
        
        /// <summary>
        /// Creates two output-value maps for "DivisionName": the one named with the false flag,
        /// which SetSubtitleFormatField binds to the division column background, and the one named
        /// with the true flag.
        /// </summary>
        protected virtual void CreateDivisionNameMap()
        {
            var mapName = GetMapName(VcMapType.VsMapType_OutputValues, "DivisionName", false);
            var checkMapName = GetMapName(VcMapType.VsMapType_OutputValues, "DivisionName", true);
            
            AddMap(mapName, VcMapType.VsMapType_OutputValues);
            AddMap(checkMapName, VcMapType.VsMapType_OutputValues);
        }
		
		#region Init left table format
		/// <summary>
		/// After the base table format, applies the standard table format built from the same
		/// left-table configuration.
		/// </summary>
		protected override void InitializeLeftTableFormat(SmartGanttConfiguration.system.GanttLeftTableConfiguration leftTableConfig)
		{
			base.InitializeLeftTableFormat(leftTableConfig);
			InitializeStandardTableFormat(leftTableConfig);
		}
        	
		/// <summary>
		/// Drives the whole left table from one column list. List position i sets table column i+1
		/// for the width and format field i for the caption and subtitle, so the order in
		/// GetColumns must match the field layout of the standard table.
		/// </summary>
		protected void InitializeStandardTableFormat(SmartGanttConfiguration.system.GanttLeftTableConfiguration config)
		{
			var table = vcGantt.TableCollection.TableByName(StandardTableName);
			var columns = GetColumns(config);

			SetColumnWidths(table, columns);
			
			var formatCollection = table.TableFormatCollection;
			
			InitializeStandardListCaptionFormat(formatCollection, config, columns);
			InitializeSubtitleFormat(formatCollection, config, columns);
			
			// Makes the formatted standard table the active one, so it is the table displayed.
			vcGantt.TableCollection.Active = table;
		}

		/// <summary>
		/// Lists the left-table columns in display order, taking visibility and width from
		/// configuration. Only the division and resource name columns take the configured subtitle
		/// alignment as their second alignment. The last entry has an empty name and field index
		/// -1, which InitializeSubtitleFormat turns into the Bor bitmap column.
		/// </summary>
		public List<TableColumn> GetColumns(SmartGanttConfiguration.system.GanttLeftTableConfiguration config)
		{
			var columnAlignment = GetAlignment(config.SubtitleAlignment);
			// Nineteen entries: seven fixed resource columns, ten ResAttr columns, NoAutoPlan and
			// the Bor column. Only the resource quantity caption allows two text lines.
			return new()
			{
				new TableColumn(
					"DivisionName", 
					config.VisibleDivisionColumn, 
					config.DivisionColumnWidth,
					alignment2: columnAlignment,
					fieldIndex: ResourceFieldIndex.DivisionName
				),
				new TableColumn(
					"ResourceNumber", 
					config.VisibleResourceNumberColumn, 
					config.ResourceNumberColumnWidth,
					fieldIndex: ResourceFieldIndex.DisplayOrder
				),
				new TableColumn(
					"ResourceName", 
					config.VisibleResourceColumn, 
					config.ResourceColumnWidth,
					alignment2: columnAlignment,
					fieldIndex: ResourceFieldIndex.ResourceName
				),
				new TableColumn(
					"ResourceQuantityColumnName", 
					config.VisibleResourceQuantityColumn, 
					config.ResourceQuantityColumnWidth,
					fieldIndex: ResourceFieldIndex.Quantity,
					maxLines: 2
				),
				new TableColumn(
					"ResourceTypeColumn", 
					config.VisibleResourceTypeColumn, 
					config.ResourceTypeColumnWidth,
					fieldIndex: ResourceFieldIndex.ResourceType
				),
				new TableColumn(
					"ResourceModelColumn", 
					config.VisibleResourceModelColumn, 
					config.ResourceModelColumnWidth,
					fieldIndex: ResourceFieldIndex.ResourceModel
				),
				new TableColumn(
					"StatusColumn", 
					config.VisibleStatusColumn, 
					config.StatusColumnWidth,
					fieldIndex: ResourceFieldIndex.Status
				),
				new TableColumn(
					"ResAttr01Column",
					config.VisibleResAttr01Column,
					config.ResAttr01ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr01
				),
				new TableColumn(
					"ResAttr02Column",
					config.VisibleResAttr02Column,
					config.ResAttr02ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr02
				),
				new TableColumn(
					"ResAttr03Column",
					config.VisibleResAttr03Column,
					config.ResAttr03ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr03
				),
				new TableColumn(
					"ResAttr04Column",
					config.VisibleResAttr04Column,
					config.ResAttr04ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr04
				),
				new TableColumn(
					"ResAttr05Column",
					config.VisibleResAttr05Column,
					config.ResAttr05ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr05
				),
				new TableColumn(
					"ResAttr06Column",
					config.VisibleResAttr06Column,
					config.ResAttr06ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr06
				),
				new TableColumn(
					"ResAttr07Column",
					config.VisibleResAttr07Column,
					config.ResAttr07ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr07
				),
				new TableColumn(
					"ResAttr08Column",
					config.VisibleResAttr08Column,
					config.ResAttr08ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr08
				),
				new TableColumn(
					"ResAttr09Column",
					config.VisibleResAttr09Column,
					config.ResAttr09ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr09
				),
				new TableColumn(
					"ResAttr10Column",
					config.VisibleResAttr10Column,
					config.ResAttr10ColumnWidth,
					fieldIndex: ResourceFieldIndex.ResAttr10
				),
				new TableColumn(
					"NoAutoPlanColumn",
					config.VisibleNoAutoPlanColumn,
					config.NoAutoPlanColumnWidth,
					fieldIndex: ResourceFieldIndex.NoAutoPlan
				),
				new TableColumn(
					"",
					config.VisibleBorColumn,
					config.BorColumnWidth,
					fieldIndex: -1
				)
			};
		}

		/// <summary>
		/// Table columns are numbered from 1 while the list starts at 0, so entry i sets column
		/// i+1. A hidden column gets width 0 instead of being removed, which keeps the numbering of
		/// the later columns unchanged.
		/// </summary>
		private void SetColumnWidths(VcTable table, List<TableColumn> columns)
		{
			for (short i = 0; i < columns.Count; i++)
			{
				table.set_ColumnWidth((short)(i + 1), columns[i].IsVisible ? columns[i].Width : 0);
			}
		}
		
		/// <summary>
		/// Writes one caption field per column, using the list index directly as the format field
		/// index, in the header colours and the subtitle font.
		/// </summary>
		private void InitializeStandardListCaptionFormat(VcTableFormatCollection formatCollection, SmartGanttConfiguration.system.GanttLeftTableConfiguration config, List<TableColumn> columns)
		{
			var format = formatCollection.FormatByName(StandardTableStandardListCaptionName);
			var font = config.GetSubtitleFont();
			
			for (short i = 0; i < columns.Count; i++)
			{
				SetFormatField(format, i, columns[i].Name, font, columns[i].Alignment1, columns[i].MaxLines);
			}
		}
		
		/// <summary>
		/// The caption text is looked up through TextExtender when it is set and returns a value;
		/// otherwise the raw column name is shown as constant text.
		/// </summary>
		private void SetFormatField(
			VcTableFormat format, 
			short index, 
			string text, 
			System.Drawing.Font font, 
			VcFormatFieldAlignment alignment, 
			short maxLines = 1)
		{
			var field = format.get_FormatField(index);
			field.TextFont = font;
			field.TextFontColor = GanttColors.HeaderFontColor;
			field.BackgroundColor = GanttColors.BackColor;
			field.Alignment = alignment;
			field.MaximumTextLineCount = maxLines;
			field.ConstantText = TextExtender?.GetString(text) ?? text;
		}

		/// <summary>
		/// Binds each data column to its subtitle field; the entry with field index -1 becomes the
		/// Bor bitmap field instead.
		/// </summary>
		private void InitializeSubtitleFormat(VcTableFormatCollection formatCollection, SmartGanttConfiguration.system.GanttLeftTableConfiguration config, List<TableColumn> columns)
		{
			var format = formatCollection.FormatByName(StandardTableSubtitleName);
			
			for (short i = 0; i < columns.Count; i++)
			{
				if (columns[i].FieldIndex != -1)
				{
					SetSubtitleFormatField(format, i, columns[i].FieldIndex, columns[i].Alignment2, config);
				}
				else
				{
					SetBorFormatField(format, i);
				}
			}
		}
		
		/// <summary>
		/// Builds an enum member name from VcFormatFieldPrefixes plus the configured text and reads
		/// its value by reflection. If the prefix plus "Left" names an existing member, that member
		/// is returned; an unknown or empty name finds no field and falls back to center alignment.
		/// </summary>
		private VcFormatFieldAlignment GetAlignment(string alignmentString)
		{
			return (VcFormatFieldAlignment)
			       ((typeof(VcFormatFieldAlignment).GetField(VcFormatFieldPrefixes + alignmentString)?.GetValue(null)) ??
			        VcFormatFieldAlignment.VcFormatFieldAlignment_Center);
		}

		/// <summary>
		/// Binds a subtitle field to a data column. The background is white unless a map overrides
		/// it per row, and the font comes from the editable-division font map keyed by the row's
		/// IsEditable value.
		/// </summary>
		private void SetSubtitleFormatField(
			VcTableFormat format, 
			short index, 
			int dataFieldIndex,
			VcFormatFieldAlignment alignment,
			SmartGanttConfiguration.system.GanttLeftTableConfiguration config)
		{
			var field = format.get_FormatField(index);
			field.BackgroundColor = System.Drawing.Color.White;
			
			// The alternating-row map has a single "False" entry, so only rows whose
			// AlternatingRow value matches it get the alternate colour.
			if (config.AlternatingRowVisible)
			{
				field.BackgroundColorMapName = AlternatingRowColorMapName;
				field.BackgroundColorDataFieldIndex = ResourceFieldIndex.AlternatingRow;
			}
			
			field.Pattern = VcFillPatternSingleColored.VcFillPatternSingleColored_2457;
			field.TextDataFieldIndex = dataFieldIndex;
			field.TextFontMapName = EditableDivisionFontMapName;
			field.TextFontDataFieldIndex = ResourceFieldIndex.IsEditable;
			field.Alignment = alignment;

			// Field 0 is given the division map after the alternating-row binding, so the division
			// column is coloured by division even when alternating rows are on.
			if (index == 0) // division name column
			{
				var mapName = GetMapName(VcMapType.VsMapType_OutputValues, "DivisionName", false);
				field.BackgroundColorMapName = mapName;
				field.BackgroundColorDataFieldIndex = ResourceFieldIndex.DivisionName;
			}
		}

		/// <summary>
		/// The Bor column is a bitmap field. Its background comes from the "BorChecked" map, whose
		/// "True" and "NoAutoPlan" entries are coloured in CreateBorMap; other values keep white.
		/// </summary>
		private void SetBorFormatField(VcTableFormat format, short index)
		{
			var field = format.get_FormatField(index);
			field.Type = VcFormatFieldType.Bitmap;
			field.Pattern = VcFillPatternSingleColored.VcFillPatternSingleColored_2457;
			field.BackgroundColor = System.Drawing.Color.White;
			field.BackgroundColorMapName = GetMapName(VcMapType.VsMapType_OutputValues, "BorChecked", false);
			field.BackgroundColorDataFieldIndex = DetectResourceFieldIndex("BorChecked");
		}
		#endregion
		
		/// <summary>
		/// Chooses the monitoring-mode or the normal left-table subtitle font and applies it to
		/// every time scale and to the editable-division and activity caption font maps. Table
		/// widths and formats are handled separately, in UpdateTableFormat.
		/// </summary>
		public override void UpdateMonitoringMode(bool monitoringMode, SmartGanttConfiguration.SystemConfiguration config)
		{
			base.UpdateMonitoringMode(monitoringMode, config);
			var subtitleFont = monitoringMode ? config.MonitoringMode.LeftTable.GetSubtitleFont() : config.GanttLeftTable.GetSubtitleFont();
			
			UpdateTimeScaleFont(subtitleFont);
			UpdateEditableDivisionFontMap(subtitleFont);
			UpdateActivityCaptionFontMap(subtitleFont);
		}

		/// <summary>
		/// Picks the monitoring-mode left table or the normal one and refreshes the standard table
		/// from it.
		/// </summary>
		protected override void UpdateTableFormat(bool monitoringMode, SmartGanttConfiguration.SystemConfiguration config)
		{
			var leftTableConfig = monitoringMode ? config.MonitoringMode.LeftTable : config.GanttLeftTable;
			UpdateLeftTableFormat(leftTableConfig);
		}

		/// <summary>
		/// A lighter refresh than InitializeStandardTableFormat. It sets widths for all columns,
		/// and it changes fonts and alignment only when the matching Use flags are on.
		/// </summary>
		protected void UpdateLeftTableFormat(SmartGanttConfiguration.system.GanttLeftTableConfiguration leftTableConfig)
		{
			var table = vcGantt.TableCollection.TableByName(StandardTableName);
			var columns = GetColumns(leftTableConfig);
			
			for (var i = 0; i < columns.Count; i++)
			{
				UpdateColumnWidth(table, (short)(i + 1), columns[i].IsVisible, columns[i].Width);
			}

			if (leftTableConfig.UseSubtitleFontText)
			{
				var format = table.TableFormatCollection.FormatByName(StandardTableStandardListCaptionName);
				
				// Every caption field the format holds gets the subtitle font, not just the fields
				// that correspond to listed columns.
				for (short i = 0; i < format.FormatFieldCount; i++)
				{
					format.get_FormatField(i).TextFont = leftTableConfig.GetSubtitleFont();
				}
			}

			// The configured alignment is applied only to subtitle fields 0 and 1, the division
			// and resource number columns in GetColumns order.
			if (leftTableConfig.UseSubtitleAlignment)
			{
				// Same reflection lookup as GetAlignment: an unknown name falls back to center.
				var alignment = (VcFormatFieldAlignment)
				                (typeof(VcFormatFieldAlignment)
					                .GetField(VcFormatFieldPrefixes + leftTableConfig.SubtitleAlignment)
					                ?.GetValue(null) ?? VcFormatFieldAlignment.VcFormatFieldAlignment_Center);
				var format = table.TableFormatCollection.FormatByName(StandardTableSubtitleName);
				
				format.get_FormatField(0).Alignment = alignment;
				format.get_FormatField(1).Alignment = alignment;
			}
		}

		/// <summary>
		/// A hidden column gets width 0, so column numbers stay the same for the later columns.
		/// </summary>
		protected static void UpdateColumnWidth(VcTable table, short columnIndex, bool visibleColumn, int columnWidth)
		{
			if (visibleColumn)
			{
				table.set_ColumnWidth(columnIndex, columnWidth);
			}
			else
			{
				table.set_ColumnWidth(columnIndex, 0);
			}
		}

		/// <summary>
		/// Applies the font to every time scale in the collection, whether it is active or not.
		/// </summary>
		protected void UpdateTimeScaleFont(System.Drawing.Font font)
		{
			foreach (VcTimeScale timeScale in vcGantt.TimeScaleCollection)
			{
				timeScale.Font = font;
			}
		}
		
		/// <summary>
		/// Rewrites the font of the "True" and "False" entries of the editable-division font map; a
		/// missing map is skipped. Both entries must already exist. The size is cut to an integer,
		/// so 9.75 pt becomes 9.
		/// </summary>
		protected void UpdateEditableDivisionFontMap(System.Drawing.Font font)
		{
			var map = GetMap(EditableDivisionFontMapName, false);
			
			if (map is null) return;
			
			var trueEntry = map.GetMapEntry("True");
			trueEntry.FontName = font.Name;
			trueEntry.FontSize = (int) font.Size;
			
			var falseEntry = map.GetMapEntry("False");
			falseEntry.DataFieldValue = "False";
			falseEntry.FontName = font.Name;
			falseEntry.FontSize = (int) font.Size;
			
			MapCollection.Update();
		}

		/// <summary>
		/// Creates the "BorChecked" map with two entries: "True" in a stronger blue and
		/// "NoAutoPlan" in a lighter blue; UpdateBor writes one of these values, or another value,
		/// into resource records.
		/// </summary>
		protected virtual void CreateBorMap()
		{
			var mapName = GetMapName(VcMapType.VsMapType_OutputValues, "BorChecked", false);
			var map = AddMap(mapName, VcMapType.VsMapType_OutputValues);
			
			var checkedMapEntry = map.CreateEntry();
			checkedMapEntry.DataFieldValue = "True";
			checkedMapEntry.Color = System.Drawing.Color.DeepSkyBlue;

			var noAutoPlanMapEntry = map.CreateEntry();
			noAutoPlanMapEntry.DataFieldValue = "NoAutoPlan";
			noAutoPlanMapEntry.Color = System.Drawing.Color.SkyBlue;
		}
		
		/// <summary>
		/// The single entry matches rows whose alternating-row field is "False"; rows with other
		/// values keep the base background.
		/// </summary>
		protected virtual void CreateAlternatingRowColorMap(System.Drawing.Color alternatingRowBackColor)
		{
			var map = AddMap(AlternatingRowColorMapName, VcMapType.VsMapType_OutputValues);
			var mapEntry = map.CreateEntry();
			mapEntry.DataFieldValue = "False";
			mapEntry.Color = alternatingRowBackColor;
		}
		
		/// <summary>
		/// Keeps the base layout and turns on coloured separation lines at the first group level
		/// only.
		/// </summary>
		protected override void InitializeGroupLevelLayout()
		{
			base.InitializeGroupLevelLayout();
			var firstGroupLevelLayout = vcGantt.GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0);
			firstGroupLevelLayout.SeparationLinesVisible = true;
			firstGroupLevelLayout.SeparationLineColor = GanttColors.SeparationLineColor;
		}
		
		/// <summary>
		/// After the base node setup, adds the campaign start and end layers when the campaign
		/// display layer is visible. With a random-colour setting, the "CampaignDisplayType" colour
		/// map is created first, so the layers can bind to it.
		/// </summary>
		protected override void InitializeNode(SmartGanttConfiguration.system.GanttNodeConfiguration nodeConfig, CodeNameInfo defaultColorInfo)
		{
			base.InitializeNode(nodeConfig, defaultColorInfo);
			
			var layerInfo = nodeConfig.CampaignDisplayLayer;
			
			if (!layerInfo.Visible)
			{
				return;
			}

			if (layerInfo.IsRandomColor())
			{
				CreateColorMap("CampaignDisplayType");
			}

			SetCampaignDisplayLayer(CampaignDisplayType.Start, VcLayerShape.VcLayerShape_SolidRectangle_height70, layerInfo);
			SetCampaignDisplayLayer(CampaignDisplayType.End, VcLayerShape.VcLayerShape_RectangularOpenEnd_height70, layerInfo);
		}

		/// <summary>
		/// Each layer's filter matches activities whose CampaignDisplayType equals the given type
		/// and whose CampaignId equals the highlight value. At first that value is
		/// CampaignHighlightNoneValue, so only activities with that id match until
		/// HighlightCampaign replaces the sub-condition. If an exception occurs, it is logged and
		/// the remaining steps for that layer are skipped.
		/// </summary>
		private void SetCampaignDisplayLayer(CampaignDisplayType type, VcLayerShape shape, CampaignDisplayInfo config)
		{
			try
			{
				var campaignDisplayTypeColumnIndex = DetectActivityFieldIndex("CampaignDisplayType");
				var layerName = CampaignLayerName(type);
				
				// The value is wrapped in double quotes, so Start becomes "Start" including the
				// quotes, the string form the filter compares against.
				AddFilter(layerName, VcOperator.VsOperator_Equal, campaignDisplayTypeColumnIndex, $"\"{type}\"");
				var campaignIdColumnIndex = DetectActivityFieldIndex("CampaignId");
				AddFilterSubCondition(layerName, VcConnectionOperator.VsConnectionOperator_And, VcOperator.VsOperator_Equal,
					campaignIdColumnIndex, $"\"{CampaignHighlightNoneValue}\"");
				// The layer spans from the activity's NodeStart field to its NodeEnd field, and
				// its vertical position comes from the configured Dock.
				var layer = AddLayer(layerName, shape, ActivityFieldIndex.NodeStart, VcLineType.VsLineType_Linear);
				layer.BackgroundColor = config.GetSolidColor();
				layer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;
				layer.FilterName = layerName;
				layer.VerticalOffset = config.Dock;

				// In random-colour mode the colour is chosen per CampaignId through the campaign
				// map, in place of the single solid colour.
				if (config.IsRandomColor())
				{
					layer.BackgroundColorMapName = GetMapName(VcMapType.VsMapType_OutputValues, "CampaignDisplayType", false);
					layer.BackgroundColorDataFieldIndex = DetectActivityFieldIndex("CampaignId");
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
			}
		}

		/// <summary>
		/// Start gives "CampaignDisplayTypeStart"; this one name serves as both the layer name and
		/// the filter name.
		/// </summary>
		private static string CampaignLayerName(CampaignDisplayType type) =>
			$"CampaignDisplayType{type}";

		/// <summary>
		/// A null, empty or blank id is replaced by the none value, which switches the highlight
		/// off instead of matching activities without a campaign.
		/// </summary>
		public void HighlightCampaign(string campaignId)
		{
			SetCampaignHighlightId(string.IsNullOrWhiteSpace(campaignId)
				? CampaignHighlightNoneValue
				: campaignId);
		}

		public void ClearCampaignHighlight()
		{
			SetCampaignHighlightId(CampaignHighlightNoneValue);
		}

		/// <summary>
		/// A blank key is replaced by SplitSetNoneValue, in the same way as HighlightCampaign.
		/// </summary>
		public void HighlightSplitSet(string splitGroupKey)
		{
			SetSplitSetHighlightKey(string.IsNullOrWhiteSpace(splitGroupKey)
				? SplitSetNoneValue
				: splitGroupKey);
		}

		public void ClearSplitSetHighlight()
		{
			SetSplitSetHighlightKey(SplitSetNoneValue);
		}

		/// <summary>
		/// Rewrites the And sub-condition of the split-set layer filter with the quoted key; the
		/// gantt is redrawn only when SetFilterSubCondition reports a change.
		/// </summary>
		private void SetSplitSetHighlightKey(string splitGroupKey)
		{
			var changed = SetFilterSubCondition(
				SplitSetLayerName,
				(int)VcConnectionOperator.VsConnectionOperator_And,
				"\"" + splitGroupKey + "\"");

			if (changed)
			{
				vcGantt.Update();
			}
		}

		/// <summary>
		/// The two layers whose filters SetCampaignHighlightId rewrites together.
		/// </summary>
		private static readonly CampaignDisplayType[] CampaignLayerTypes =
		{
			CampaignDisplayType.Start,
			CampaignDisplayType.End
		};

		/// <summary>
		/// Highlight value meaning that no campaign is selected; layer filters compare against it
		/// while nothing is highlighted.
		/// </summary>
		private const string CampaignHighlightNoneValue = "__CAMPAIGN_NONE__";

		/// <summary>
		/// Puts the same quoted id into the filter of both campaign layers and redraws once if
		/// either changed. The |= operator keeps the loop running for both layers instead of
		/// stopping at the first change.
		/// </summary>
		private void SetCampaignHighlightId(string campaignId)
		{
			var condition = "\"" + campaignId + "\"";
			var changed = false;

			foreach (var type in CampaignLayerTypes)
			{
				changed |= SetFilterSubCondition(
					CampaignLayerName(type),
					(int)VcConnectionOperator.VsConnectionOperator_And,
					condition);
			}

			if (changed)
			{
				vcGantt.Update();
			}
		}

		/// <summary>
		/// Adds one interval per holiday to the base calendar, creating the calendar if needed.
		/// Each interval is named HolidayCalendarName plus the holiday's list index and runs from
		/// the holiday to one day after its Date value. Any exception is logged, and the calendar
		/// collection update is then skipped.
		/// </summary>
		public virtual void SetHolidays(List<Holiday> holidays, SmartGanttConfiguration.SystemConfiguration systemConfig, string dayStarTime)
        {
            try
            {
                var calendar = vcGantt.CalendarCollection.CalendarByName(BaseCalendarName) ??
                               vcGantt.CalendarCollection.Add(BaseCalendarName);
                
                foreach (var holiday in holidays)
                {
                    var index = holidays.IndexOf(holiday);
                    var interval = calendar.IntervalCollection.Add(
                        $"{HolidayCalendarName}{index}"
                    );
                    
                    interval.CalendarProfileName = CalendarProfileName;
                    
                    var startDateTime = holiday.Date;
                    // The end is taken from the original date, so moving the start later shortens
                    // the interval rather than shifting it.
                    var endDateTime = holiday.Date.AddDays(1);
                    var useHolidayDayStartTime = systemConfig.CalenderSystemConfig.UseHolidayDayStartTime;
                    var useHolidayStartTime = systemConfig.CalenderSystemConfig.UseHolidayStartTime;
                    var holidayStartTime = 0;
                    // Only a date at hour 0 is moved. The day-start time takes precedence over the
                    // fixed holiday start hour; with neither flag set the offset stays 0.
                    if (startDateTime.Hour == 0)
                    {
                        if (useHolidayDayStartTime)
                        {
                            // Only the hour of dayStarTime is used, so "07:30" gives 7 and the
                            // interval starts at 07:00. DateTime.Parse throws on unreadable text,
                            // and the catch below logs that exception.
                            holidayStartTime = DateTime.Parse(dayStarTime).Hour;
                        }
                        else if (useHolidayStartTime)
                        {
                            holidayStartTime = systemConfig.CalenderSystemConfig.HolidayStartTime;
                        }
                        startDateTime = startDateTime.AddHours(holidayStartTime);
                    }
                    
                    interval.StartDateTime = startDateTime;
                    interval.EndDateTime = endDateTime;
                }
                
                vcGantt.CalendarCollection.Update();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// The main gantt shows only those popup menu entries whose MainGanttVisible flag is set.
        /// </summary>
        protected override bool GetPopupMenuItemVisible(MenuArg menu)
        {
            return menu.MainGanttVisible;
        }

        /// <summary>
        /// Clears the control for a new scenario. The date lines return to ScenarioStartTime, added
        /// curves of the active histogram are removed, node lines are hidden, calendars are
        /// emptied, all records are reset, the calendar grid map is cleared, and the view is
        /// redrawn.
        /// </summary>
        public override void Reset(SmartGanttConfiguration.SystemConfiguration systemConfig)
        {
            base.Reset(systemConfig);
            
            SetDateline(DateLinePlanStartName, ScenarioStartTime, true);
            
            if (systemConfig.UseParameterFixDuration)
            {
                SetDateline(DateLineFixDurationName, ScenarioStartTime, true);
            }
            if (systemConfig.UseParameterLockedDuration)
            {
                SetDateline(DateLineLockedDurationName, ScenarioStartTime, true);
            }
            
            // RemoveAllHistogramCurve acts only on the active histogram, so this passes the active
            // histogram's own name.
            if (GetActiveHistogram() != null)
            {
                var histogramName = GetActiveHistogram().Name;
                RemoveAllHistogramCurve(histogramName);
            }

            ClearNodeDateLine();
            ResetCalendar();
            vcGantt.Reset(VcResetAction.VsResetAction_WithAllRecords);
            ClearMap(CalendarGridMapName);
            vcGantt.Update();
        }
        
        /// <summary>The user's colours of the break and holiday calendars; an empty setting keeps the current one.</summary>
        public System.Drawing.Color BreakCalendarColor { get; private set; } = GanttColors.LightRed;
        public System.Drawing.Color HolidayCalendarColor { get; private set; } = GanttColors.LightRed;

        public virtual void SetCalendarColor(string breakCalendarColor, string holidayCalendarColor)
        {
            BreakCalendarColor = ColorUtil.GetColor(breakCalendarColor, BreakCalendarColor);
            HolidayCalendarColor = ColorUtil.GetColor(holidayCalendarColor, HolidayCalendarColor);
        }

        /// <summary>
        /// Calls Clear on each calendar but leaves the calendars in the collection, so
        /// InitializeCalendars and SetHolidays can reuse them by name.
        /// </summary>
        public virtual void ResetCalendar()
        {
            var calendarCollection = vcGantt.CalendarCollection;
            for (short i = 0; i < calendarCollection.Count; i++)
            {
                calendarCollection.CalendarByIndex(i).Clear();
            }
        }

        /// <summary>
        /// Builds a link record with PrecedenceColumnCount slots. Slot 0 holds the id, and each
        /// precedence column is filled from the property of the same code read through FieldUtil,
        /// with null stored as an empty string.
        /// </summary>
        public virtual void AddPrecedence(Precedence prec)
		{
			var rowValue = new object[PrecedenceColumnCount];
            rowValue[0] = prec.Id;
            
			foreach (var column in PrecedenceColumns.Select(c => c.Code))
			{
                var columnValue = FieldUtil.GetPropValue(prec, column) ?? "";
				var index = BaseColumn.FindIndex(PrecedenceColumns, column);
				rowValue[index] = columnValue;
			}
			
			vcGantt.InsertLinkRecord(rowValue);
		}
        
		/// <summary>
		/// Writes value into the BorChecked field of each listed resource record, skipping codes
		/// that are not in the "Resource" data table. Example: value "True" with
		/// borCheckedNoAutoPlan set stores "NoAutoPlan" for a resource flagged NoAutoPlan and
		/// "True" for the others; value "False" is stored unchanged for every resource.
		/// </summary>
		public virtual void UpdateBor(List<Bor> bors, string value, bool borCheckedNoAutoPlan = false)
		{
			var resourceDataTable = vcGantt.DataTableCollection.DataTableByName("Resource");

			foreach (var bor in bors)
			{
				var resourceRecord = resourceDataTable.DataRecordCollection
					.DataRecordByID(bor.ResourceCode);

				if (resourceRecord == null) continue;
				
				var borCheckedValue = value;
				if (value == "True" & borCheckedNoAutoPlan && bor.NoAutoPlan) borCheckedValue = "NoAutoPlan";
				resourceRecord.set_DataField(BaseColumn.FindIndex(ResourceColumns, "BorChecked"), borCheckedValue);
				resourceRecord.Update();
			}
		}

		/// <summary>
		/// After the base refresh, copies the activity's IsViolation flag onto the node's first
		/// outgoing link, if the node is still in the gantt.
		/// </summary>
		public override void UpdateNode(Activity activity)
		{
			base.UpdateNode(activity);
			
			var vcNode = GetNodeByID(activity.Id);
			
			if (vcNode is null) return;
			
			SetViolationByNode(vcNode, activity.IsViolation);
		}

		/// <summary>
		/// Only the first outgoing link of the node is marked.
		/// </summary>
		public void SetViolationByNode(VcNode node, bool isViolation)
		{
			if (node is null) return;
			
			var link = node.OutgoingLinks.FirstLink();
			SetViolation(link, isViolation);
		}
		
		/// <summary>
		/// Resizing is limited to expand-only when right-edge resizing is configured and the
		/// control is editable; otherwise the base decides.
		/// </summary>
		protected override VcLayerSizeability GetSizeable()
		{
			if (RightXResizeable && Editable)
			{
				return VcLayerSizeability.VcLayerSizeability_ExpendOnly;
			}

			return base.GetSizeable();
		}
		
		/// <summary>
		/// The base always clears the marking. The node date lines and the local id list are reset
		/// only while the control is visible.
		/// </summary>
		public override void ClearSelectNodeIds(bool marked = true)
		{
			base.ClearSelectNodeIds(marked);

			if (!Visible) return;
			
			ClearNodeDateLine();
			SelectNodeIds = new List<string>();
		}

		/// <summary>
		/// Removes every copy of the id, although AddSelectNode adds each id only once.
		/// </summary>
		public override void UnselectNode(string activityId)
		{
			base.UnselectNode(activityId);
			SelectNodeIds.RemoveAll(id => id == activityId);
		}

		public override List<string> GetSelectNodeIds() => SelectNodeIds;
		/// <summary>
		/// Treats null and an empty list the same way.
		/// </summary>
		public override bool IsEmptySelectNodeIds() => SelectNodeIds is null || !(SelectNodeIds.Count > 0);

		/// <summary>
		/// Null hides the node date lines. Otherwise the node is added to SelectNodeIds before the
		/// base marks it, and the start and end lines move to its span.
		/// </summary>
		public override void MarkingNode(VcNode node)
		{
			if (node is null)
			{
				ClearNodeDateLine();
				return;
			}
			
			AddSelectNode(node);
			base.MarkingNode(node);
			
			var startDate = GetNodeStartDateTime(node);
			var endDate = GetNodeEndDateTime(node);
			
			SetNodeStartEndLine(startDate, endDate, true);
		}
		
		/// <summary>
		/// The id leaves the selection first, so the selection never refers to a deleted node.
		/// </summary>
		public override void DeleteNode(string activityId)
		{
			SelectNodeIds.RemoveAll(id => id == activityId);
			base.DeleteNode(activityId);
		}
		
		/// <summary>
		/// Ignores null and any node the gantt no longer finds by its ID. The id is appended once,
		/// but the call is passed to the base every time.
		/// </summary>
		public override void AddSelectNode(VcNode node)
		{
			if (node == null) return;
			
			if (vcGantt.GetNodeByID(node.ID) is null)
			{
				return;
			}
			if (!ExistSelectNodeIds(node.ID))
			{
				SelectNodeIds.Add(node.ID);
			}
			base.AddSelectNode(node);
		}

		/// <summary>
		/// Looks up the id added most recently.
		/// </summary>
		public virtual VcNode GetLastSelectNode()
		{
			var lastSelectedNodeId = SelectNodeIds.LastOrDefault();
			return GetNodeByID(lastSelectedNodeId);
		}
		
		/// <summary>
		/// Ids whose node no longer resolves are skipped, so the result can be shorter than
		/// SelectNodeIds.
		/// </summary>
		public override List<VcNode> GetSelectNodes()
		{
			var nodes = new List<VcNode>();
			
			foreach (var nodeId in SelectNodeIds)
			{
				var node = GetNodeByID(nodeId);
				if (node != null)
				{
					nodes.Add(node);
				}
			}
			
			return nodes;
		}

		/// <summary>
		/// Does nothing while the control is hidden, and then FocusNodeId is kept for a later call.
		/// Otherwise it scrolls to the recorded node, or to date when there is none, and then
		/// forgets the node, so the next call falls back to the date.
		/// </summary>
		public virtual void FocusModifiedNode(DateTime date)
		{
			if (!Visible) return;
			
			if (FocusNodeId == null)
			{
				MoveDate(date);
			}
			else
			{
				var node = vcGantt.GetNodeByID(FocusNodeId);
				vcGantt.ScrollToNode(node);
			}

			FocusNodeId = null;
		}

		/// <summary>
		/// Stores the id's string form; null clears the focus target.
		/// </summary>
		public virtual void SetFocusNodeId(object id)
		{
			FocusNodeId = id is not null ? id.ToString() : null;
		}
		
		/// <summary>
		/// Selects the groups of active records in the gantt's group collection and returns that
		/// collection.
		/// </summary>
		public virtual VcGroupCollection GetSelectedGroupCollection()
		{
			var groupCollection = vcGantt.GroupCollection;
			groupCollection.SelectGroups(VcGroupSelectionType.VsGroupSelectionType_ActiveRecords);
			
			return groupCollection;
		}
		
		/// <summary>
		/// A null id becomes a null node, which ShowPrecedence(VcNode) turns into hiding all
		/// precedences.
		/// </summary>
		public override void ShowPrecedence(string activityId)
        {
			var node = activityId == null ? null : GetNodeByID(activityId);
            ShowPrecedence(node);
        }

		/// <summary>
		/// Ids whose node is not found are ignored.
		/// </summary>
		public override void UpdatePrecedence(string activityId)
		{
			var node = GetNodeByID(activityId);
			
			if (node is not null)
			{
				UpdatePrecedence(node);
			}
		}

		/// <summary>
		/// Limits the link collection to links selected by their visible field and returns it for
		/// iteration.
		/// </summary>
		public virtual VcLinkCollection GetVisibleLinkCollection()
		{
			var linkCollection = vcGantt.LinkCollection;
			linkCollection.SelectLinks(VcSelectionType.VsSelectionType_WithVisibleField);

			return linkCollection;
		}

		/// <summary>
		/// Recomputes the shown precedence chain. All visible links are hidden, predecessors and
		/// successors are walked recursively to collect link ids, and those links are then shown,
		/// all inside a suspended update with a wait cursor set by hand. node must not be null,
		/// because the walk reads its link collections.
		/// </summary>
		public virtual void UpdatePrecedence(VcNode node)
		{
			vcGantt.WaitCursorEnabled = false;
			vcGantt.Cursor = Cursors.WaitCursor;
			vcGantt.SuspendUpdate(true);

			// This also clears VisiblePrecedenceIds, so the walk starts with no visited links.
			HidePrecedences();
			ExploreLinkDependencies(node, LinkDirection.Predecessor);
			ExploreLinkDependencies(node, LinkDirection.Successor);
			DrawVisibleLinks();
			
			vcGantt.SuspendUpdate(false);
			vcGantt.Update();
            
			vcGantt.Cursor = Cursors.Arrow;
			vcGantt.WaitCursorEnabled = true;
		}
		
		/// <summary>
		/// Null hides every precedence. Otherwise the update is wrapped in a second suspend around
		/// UpdatePrecedence's own.
		/// </summary>
		public virtual void ShowPrecedence(VcNode node)
        {
            if (node is null)
            {
                HidePrecedences();
                return;
            }
            
            vcGantt.SuspendUpdate(true);
			
            UpdatePrecedence(node);
            vcGantt.SuspendUpdate(false);
		}

		/// <summary>
		/// Sets the visible field of every currently visible link to false and clears the id list,
		/// inside a suspended update with a wait cursor.
		/// </summary>
		public override void HidePrecedences()
		{
			vcGantt.WaitCursorEnabled = false;
			vcGantt.Cursor = Cursors.WaitCursor;
			vcGantt.SuspendUpdate(true);

			foreach (VcLink link in GetVisibleLinkCollection())
			{
				SetVisibleField(link, false);
			}
			VisiblePrecedenceIds.Clear();
			
			vcGantt.SuspendUpdate(false);
			vcGantt.Cursor = Cursors.Arrow;
			vcGantt.WaitCursorEnabled = true;
		}

		/// <summary>
		/// Sets the visible field to true for each collected id; a link that no longer resolves is
		/// skipped by SetVisibleField.
		/// </summary>
		public virtual void DrawVisibleLinks()
		{
			foreach (var index in VisiblePrecedenceIds)
			{
				var link = vcGantt.GetLinkByID(index);
				SetVisibleField(link, true);
			}
		}
		
		/// <summary>
		/// Depth-first walk in one direction. For predecessors it follows incoming links to the
		/// node named in PrecedingActivityId; for successors it follows outgoing links to
		/// FollowingActivityId. Ids already visited are skipped, so cycles end. Example: for A→B→C
		/// with predecessors from C, it collects B→C, then A→B, and stops at A.
		/// </summary>
		public virtual void ExploreLinkDependencies(VcNode node, LinkDirection linkDirection)
		{
			var precColumnIndex =  BaseColumn.FindIndex(PrecedenceColumns, "PrecedingActivityId");
			var follColumnIndex =  BaseColumn.FindIndex(PrecedenceColumns, "FollowingActivityId");

			VcLinkCollection linkCollection = null;
			if (linkDirection == LinkDirection.Predecessor)
			{
				linkCollection = node.IncomingLinks;
			}
			else if (linkDirection == LinkDirection.Successor)
			{
				linkCollection = node.OutgoingLinks;
			}

			if (linkCollection is null) return;
			
			foreach (VcLink link in linkCollection)
			{
				if (VisiblePrecedenceIds.Contains(link.ID)) continue;
				
				VisiblePrecedenceIds.Add(link.ID);
				var targetColumnIndex = linkDirection == LinkDirection.Predecessor ? precColumnIndex : follColumnIndex;
				var subNode =  vcGantt.GetNodeByID(link.get_DataField(targetColumnIndex));
				ExploreLinkDependencies(subNode, linkDirection);
			}
		}
		
		/// <summary>
		/// A link is a violation when GetLeadTime returns anything but zero. When editable, the
		/// result is stored in the link's IsViolation field; otherwise only the line colour of the
		/// standard link appearance is set, red for a violation.
		/// </summary>
		public virtual void SetLinkViolation(VcNode node, VcLink link, bool editable)
		{
			var appearance = GetStandardLinkAppearance();
			appearance.LineColor = GanttColors.LinkColor;

			var isViolation = false;
			if (link == null)
			{
				isViolation = false;
			}
			else
			{
				var successorNode = link.SuccessorNode;
				var leadTime = GetLeadTime(successorNode, link, node);
            
				if (leadTime != 0)
				{
					isViolation = true;
				}
			}
			
			if (editable)
			{
				SetViolation(link, isViolation);
			}
			else if (isViolation)
			{
				appearance.LineColor = GanttColors.Red;
			}
			else
			{
				appearance.LineColor = GanttColors.LinkColor;
			}
		}
        
		/// <summary>
		/// Measures in minutes from the reference point of the predecessor to the node's start,
		/// then adjusts by the link's MoveTime according to the relation type. The start and end
		/// fields must hold DateTime values and MoveTime a double, because they are unboxed
		/// directly. Example: "EBS", predecessor ends 10:00, node starts 11:30, MoveTime 60; the
		/// gap is 90 and 60 &lt;= 90, so the result is 0.
		/// </summary>
		public virtual double GetLeadTime(VcNode node, VcLink link, VcNode precNode)
        {
            var relationTypeIndex = BaseColumn.FindIndex(PrecedenceColumns, "RelationType");
			var moveTimeIndex = BaseColumn.FindIndex(PrecedenceColumns, "MoveTime");

			var startTime = (DateTime)node.get_DataField(StartTimeIndex);
            var activityTime = new DateTime();
            var fieldValue = link.get_DataField(relationTypeIndex).ToString();
            // A code starting with "S" compares against the predecessor's start and one starting
            // with "E" against its end; any other code leaves activityTime at the default
            // DateTime.
            if (fieldValue?.StartsWith("S", StringComparison.Ordinal) == true)
            {
				activityTime = (DateTime)precNode.get_DataField(StartTimeIndex);
            }
			else if (fieldValue?.StartsWith("E", StringComparison.Ordinal) == true)
			{
				activityTime = (DateTime)precNode.get_DataField(EndTimeIndex);
            }

			var moveTime = (double)link.get_DataField(moveTimeIndex);
            var leadTime = (startTime - activityTime).TotalMinutes;
            
            // A positive gap smaller than MoveTime becomes the shortfall, for example a gap of 30
            // with MoveTime 60 gives 30.
            if (moveTime > leadTime && leadTime > 0)
            {
                leadTime = moveTime - leadTime;
            }
            
            // For "ES" and "SS", any difference from MoveTime becomes MoveTime minus the value.
            if (fieldValue == "ES" || fieldValue == "SS")
            {
                if (moveTime != leadTime)
                {
                    leadTime = moveTime - leadTime;
                }
            }
            else if (fieldValue == "EBS" || fieldValue == "SBS")
            {
                if (moveTime <= leadTime)
                {
                    leadTime = 0;
                }
            }
            
            return leadTime;
		}
		
		/// <summary>
		/// The flag is stored as "True" or "False" text; the column index is looked up before the
		/// null check, and a null link is ignored.
		/// </summary>
		public void SetVisibleField(VcLink link, bool visible)
		{
			var columnIndex = BaseColumn.FindIndex(PrecedenceColumns, "IsVisible");
			
			if (link is null) return;
			
			link.set_DataField(columnIndex, visible.ToString());
			link.Update();
		}

		/// <summary>
		/// Stored as "True" or "False" text in the link's IsViolation column, then applied with
		/// Update.
		/// </summary>
		public void SetViolation(VcLink link, bool isViolation)
		{
			if (link is null) return;
			
			var linkIndex = BaseColumn.FindIndex(PrecedenceColumns, "IsViolation");
			
			link.set_DataField(linkIndex, isViolation.ToString());
			link.Update();
		}
		
        public virtual string GetActiveTimeScaleName()
        {
            return GetActiveTimeScale().Name;
        }
		
        /// <summary>
        /// Hides both node lines and parks them at DateTime.MinValue.
        /// </summary>
        public override void ClearNodeDateLine()
        {
            SetNodeStartEndLine(DateTime.MinValue, DateTime.MinValue, false);
        }
        
        #region Refresh Resource Gantt
		/// <summary>
		/// Replaces one resource's non-work intervals. The calendar grid is detached from the first
		/// group level while the calendar is cleared and refilled, then attached again. The
		/// calendar named by resourceCode has to exist already, as InitializeCalendars creates it.
		/// Any exception is logged and the remaining steps are skipped.
		/// </summary>
		public virtual void RefreshCalendar(string resourceCode, List<ResourceBreak> resourceBreaks)
        {
            try
            {
                var groupCollection = vcGantt.GroupLevelLayoutCollection;
                var firstLayout = groupCollection.GroupLevelLayoutByIndex((short)0);
                firstLayout.CalendarGridName = string.Empty;
                groupCollection.Update();
                
                var calendarCollection = vcGantt.CalendarCollection;
                var calendar = calendarCollection.CalendarByName(resourceCode);
                calendar.Clear();
                resourceBreaks.ForEach(res => { calendar.AddNonWorkInterval(res.StartTime, res.EndTime); });
                calendarCollection.Update();
                
                firstLayout.CalendarGridName = CalendarGridName;
                groupCollection.Update();
            }
            catch (Exception e)
            {
                _log.Error($"RefreshCalendar Exception : {e}");
            }
		}

        /// <summary>
        /// Creates or reuses a calendar per resource code, skipping "unassigned", and appends that
        /// resource's non-working intervals to whatever the calendar already holds. Each code is
        /// also added to the calendar grid map, which must exist, until the map has 150 entries;
        /// later codes still get a calendar but no map entry.
        /// </summary>
        public virtual void InitializeCalendars(List<Resource> resources)
        {
            _log.Debug("InitializeCalendars");
            var mapCollection = vcGantt.MapCollection;
            var calendarCollection = vcGantt.CalendarCollection;
            var addedMap = mapCollection.MapByName(CalendarGridMapName);

            foreach (var resource in resources)
            {
                var resourceCode = resource.ResourceCode;
                if (resourceCode == "unassigned") continue;
                
                var calendar = calendarCollection.CalendarByName(resourceCode) ??
						calendarCollection.Add(resourceCode);
                
                resource.NonWorkingIntervals.ForEach(
                    cal => calendar.AddNonWorkInterval(cal.StartTime, cal.EndTime)
                );
                
                if (addedMap.GetMapEntry(resourceCode) is null && addedMap.Count < 150)
                {
                    var entry = addedMap.CreateEntry();
                    entry.DataFieldValue = resourceCode;
                    entry.Text = resourceCode;
                }
            }
        }

        /// <summary>
        /// Same holiday intervals as SetHolidays, but each holiday covers its whole date without
        /// any start-hour shift.
        /// </summary>
        public virtual void InitializeHolidays(List<Holiday> holidays)
        {
            try
            {
                var calendar = vcGantt.CalendarCollection.CalendarByName(BaseCalendarName) ??
                               vcGantt.CalendarCollection.Add(BaseCalendarName);
                
                foreach (var holiday in holidays)
                {
                    var index = holidays.IndexOf(holiday);
                    var interval = calendar.IntervalCollection.Add(
                        $"{HolidayCalendarName}{index}"
                    );
                    
                    interval.CalendarProfileName = CalendarProfileName;
                    interval.StartDateTime = holiday.Date;
                    interval.EndDateTime = holiday.Date.AddDays(1);
                }
                
                vcGantt.CalendarCollection.Update();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
		#endregion

		/// <summary>
		/// Both lines share one visibility flag; start and end are placed independently.
		/// </summary>
		public override void SetNodeStartEndLine(DateTime start, DateTime end, bool visible)
		{
			SetDateline(DateLineNodeStartName, start, visible);
			SetDateline(DateLineNodeEndName, end, visible);
		}

		/// <summary>
		/// Scrolls so that the start of the first selected node is centred; nothing happens when no
		/// node is selected.
		/// </summary>
		public override void SetHorizontalCenterAlign()
		{
			var nodeCollection = GetSelectedNodeCollection();
			
			if (nodeCollection.Count > 0)
			{
				var currDate = DateTime.Parse(nodeCollection.FirstNode().get_DataField(StartTimeIndex).ToString() ?? "");
				vcGantt.ScrollToDate(currDate, VcHorizontalAlignment.VcHorizontalAlignment_Center, 0);
			}
		}
		
        /// <summary>
        /// Widens the first section of the active scale by 150, passed through
        /// LimitMinuteTimeScaleUnitWidth. OptimizeTimeScale may then switch to the next scale, the
        /// view is centred again on the selection, and the width of whichever scale is now active
        /// is returned.
        /// </summary>
        public override int ZoomInTimeScale()
        {
            var timeScaleCollection = vcGantt.TimeScaleCollection;
            var prevTimeScale = timeScaleCollection.Active;
            prevTimeScale.get_Section(0).UnitWidth = LimitMinuteTimeScaleUnitWidth(prevTimeScale.get_Section(0).UnitWidth + 150);
                
            var isChange = OptimizeTimeScale(1);
			SetHorizontalCenterAlign();
            if (isChange) prevTimeScale = timeScaleCollection.Active;

            return prevTimeScale.get_Section(0).UnitWidth;
        }

        /// <summary>
        /// Narrows by 150 only when the width is above 150, so 300 becomes 150 and 150 stays 150.
        /// It then tries to switch to the previous scale and recentres.
        /// </summary>
        public override int ZoomOutTimeScale()
        {
            var timeScaleCollection = vcGantt.TimeScaleCollection;
            var prevTimeScale = timeScaleCollection.Active;
            if (prevTimeScale.get_Section(0).UnitWidth > 150)
            {
                prevTimeScale.get_Section(0).UnitWidth -= 150;
            }
            
            var isChange = OptimizeTimeScale(2);
			SetHorizontalCenterAlign();
            if (isChange) prevTimeScale = timeScaleCollection.Active;

            return prevTimeScale.get_Section(0).UnitWidth;
        }

        /// <summary>
        /// zoom 1 targets the next scale index and zoom 2 the previous one. The index is the
        /// TimeUnitType value parsed from the active scale's name, which the code uses as the
        /// position in the collection. Example: index 0 with width 2400 and target width 80;
        /// 2400/24 = 100 ≥ 80, so index 1 becomes active with width 100.
        /// </summary>
        public virtual bool OptimizeTimeScale(int zoom)
        {
            var ticks = new []{1, 24 ,60, 1, 24, 60};
            var timeScaleCollection = vcGantt.TimeScaleCollection;
            var currTimeScale = timeScaleCollection.Active;
            var timeScaleEnumLength = Enum.GetValues(typeof(TimeUnitType)).Length;
            var currTimeScaleIndex = (int)StringEnum.StringToEnum<TimeUnitType>(currTimeScale.Name);

            if (zoom == 1 && currTimeScaleIndex + 1 < timeScaleEnumLength)
            {
                var changeIndex = (short)(currTimeScaleIndex + 1);
                var changeTimeScale = timeScaleCollection.TimeScaleByIndex(changeIndex);
                
                // Integer division truncates, so 250/24 gives 10.
                if (currTimeScale.get_Section(0).UnitWidth / ticks[changeIndex] >= changeTimeScale.get_Section(0).UnitWidth)
                {
                    changeTimeScale.get_Section(0).UnitWidth = currTimeScale.get_Section(0).UnitWidth / ticks[changeIndex];
                    timeScaleCollection.Active = changeTimeScale;
                    return true;
                }
            }
            else if (zoom == 2 && currTimeScaleIndex - 1 >= 0)
            {
                var changeIndex = (short) (currTimeScaleIndex - 1);
                var changeTimeScale = timeScaleCollection.TimeScaleByIndex(changeIndex);
                // Zooming out multiplies by the factor of the current index and switches only if
                // the result does not exceed the target's present width.
                if (currTimeScale.get_Section(0).UnitWidth * ticks[currTimeScaleIndex] <= changeTimeScale.get_Section(0).UnitWidth)
                {
                    changeTimeScale.get_Section(0).UnitWidth = currTimeScale.get_Section(0).UnitWidth * ticks[currTimeScaleIndex];
                    timeScaleCollection.Active = changeTimeScale;
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// height is a change, not a size: it is added to the row margins and to every layer except
        /// the overlap layer. The change is rejected when the base layer height plus it falls below
        /// MinimumRowHeight; with the 500 set in Initialize, a base of 520 and a change of -30
        /// gives 490, so nothing changes.
        /// </summary>
        public override void SetRowHeight(int height)
        {
            var layerCollection = vcGantt.LayerCollection;
            var baseLayerHeight = layerCollection.LayerByName(BaseLayerName).Height;
            if (baseLayerHeight + height < vcGantt.MinimumRowHeight)
            {
                return;
            }

            vcGantt.RowMargins += height;
            
            foreach (VcLayer layer in layerCollection)
            {
                if (layer.Name == OverlapLayerName) continue;
                
                layer.Height += height;
            }
            
            // After resizing, the first selected node is scrolled back into view.
            var vcNodeCollection = GetSelectedNodeCollection();
            if (vcNodeCollection.Count > 0)
            {
                var node = vcNodeCollection.FirstNode();
                vcGantt.ScrollToNode(node);
            }
        }

        #region Histogram
		/// <summary>
		/// Acts only when histogramName is the active histogram, or when none is active, and never
		/// on the load histogram. The base line loses its second fill reference, capacity curves
		/// lose their values, and every other curve is removed; the active histogram's numeric
		/// scale is then reset.
		/// </summary>
		public virtual void RemoveAllHistogramCurve(string histogramName)
		{
			var activeHistogram = vcGantt.HistogramCollection.Active;

			if (activeHistogram is not null)
			{
				if (activeHistogram.Name != histogramName)
				{
					return;
				}
			}

			if (histogramName == HistogramName)
			{
				return;
			}

			var histogram = vcGantt.HistogramCollection.HistogramByName(histogramName);
			var curveCollection = histogram.CurveCollection;

			foreach (VcCurve curve in curveCollection)
			{
				if (curve.Name == HistogramBaseLineName)
				{
					curve.FillReference2Name = null;
				}
				else if (curve.Name == HistogramCapacityName || curve.Name == HistogramCapacity2Name)
				{
					curve.Clear();
				}
				else
				{
					curveCollection.Remove(curve.Name);
				}
			}
			
			ClearHistogramNumericScale();
		}
		
		/// <summary>
		/// Removes one curve, but only from the active histogram and never from the load histogram.
		/// </summary>
		public virtual void RemoveHistogramCurve(string histogramName, string curveName)
		{
			var activeHistogram = vcGantt.HistogramCollection.Active;
			if (activeHistogram?.Name != histogramName)
			{
				return;
			}
			
			if(histogramName == HistogramName)
			{
				return;
			}

			var histogram = vcGantt.HistogramCollection.HistogramByName(histogramName);
			var curveCollection = histogram.CurveCollection;
			curveCollection.Remove(curveName);
		}

		/// <summary>
		/// Adds a curve to the active histogram once. Its colour comes from GetHashCodeColor on the
		/// name combined with a random number, so the same name can get a different colour each
		/// time. On the inventory chart with a thickness above 1, the curve from AddNegativeCurve
		/// must already exist, and its second fill reference is pointed at the new curve.
		/// </summary>
		public virtual void AddHistogramCurve(string histogramName, string curveName, short lineThickness = 2)
		{
			var activeHistogram = vcGantt.HistogramCollection.Active;
			if (activeHistogram?.Name != histogramName)
			{
				return;
			}
			
			var histogram = vcGantt.HistogramCollection.HistogramByName(histogramName);
			var curveCollection = histogram.CurveCollection;
			
			if (curveCollection.CurveByName(curveName) != null)
			{
				return;
			}
			
			var curve = curveCollection.Add(curveName);
			var rnd = new Random();
			var color = GanttColors.GetHashCodeColor(Constants.GetKey(curveName, rnd.Next().ToString()), 0.7);
			
			curve.LineColor = color;
			curve.Source = VcCurveSource.VsCurveSource_Values;
			curve.PointsEquidistant = false;
			curve.LineThickness = lineThickness;

			if (histogramName == InventoryChartName && lineThickness > 1)
			{
				curveCollection.CurveByName(GetNegativeCurveName(curveName)).FillReference2Name = curveName;
			}
		}
		
		/// <summary>
		/// Same guards as the other overload, but the colour is given and the first values are set
		/// from startDate and value right away.
		/// </summary>
		public virtual void AddHistogramCurve(string histogramName, string curveName, System.Drawing.Color color, DateTime startDate, string value,
			short lineThickness = 2)
		{
			var activeHistogram = vcGantt.HistogramCollection.Active;
			if (activeHistogram?.Name != histogramName)
			{
				return;
			}
			
			var histogram = vcGantt.HistogramCollection.HistogramByName(histogramName);
			var curveCollection = histogram.CurveCollection;
			
			if (curveCollection.CurveByName(curveName) != null)
			{
				return;
			}
			
			var curve = curveCollection.Add(curveName);
			curve.LineColor = color;
			curve.Source = VcCurveSource.VsCurveSource_Values;
			curve.PointsEquidistant = false;
			curve.LineThickness = lineThickness;
			curve.SetValues(startDate, value);
		}
		
		/// <summary>
		/// Creates the red, equidistant companion curve named by GetNegativeCurveName with a red
		/// second fill; call it before AddHistogramCurve on the inventory chart, which links the
		/// two curves.
		/// </summary>
		public VcCurve AddNegativeCurve(VcCurveCollection curveCollection, string curveName)
		{
			var curve = curveCollection.Add(GetNegativeCurveName(curveName));
			curve.LineColor = GanttColors.Red;
			curve.Source = VcCurveSource.VsCurveSource_Values;
			curve.PointsEquidistant = true;
			curve.LineThickness = 1;
			curve.FillReference2BackgroundColor = GanttColors.Red;
			return curve;
		}

		/// <summary>
		/// For example "Stock" gives "Stock_BaseLine".
		/// </summary>
		public string GetNegativeCurveName(string curveName) => curveName + "_BaseLine";

		public virtual VcHistogram GetActiveHistogram()
		{
			return vcGantt.HistogramCollection.Active;
		}
        		
		public virtual void SetActiveHistogram(VcHistogram histogram)
        {
            vcGantt.HistogramCollection.Active = histogram;
        }
		
		public virtual VcHistogram GetHistogramByName(string name)
		{
			return vcGantt.HistogramCollection.HistogramByName(name);
		}

		/// <summary>
		/// Shows or hides a histogram and makes it active, or clears the active histogram when
		/// hiding. The inventory and human charts start their nominal scale at -1, and every
		/// histogram gets a nominal maximum of 10.
		/// </summary>
		public virtual void ShowHistogramByName(string histogramName, bool visible)
		{
			var histogram = GetHistogramByName(histogramName);
			histogram.Visible = visible;
			
			if (visible)
			{
				SetActiveHistogram(histogram);
			}
			else
			{
				SetActiveHistogram(null);
			}

			if (histogramName == InventoryChartName || histogramName == HumanChartName)
			{
				histogram.NominalScaleMinimum = -1;
			}

			histogram.NominalScaleMaximum = 10;
		}
		
		/// <summary>
		/// Resets the active histogram's scale to unit steps of 1 with a y range from -1 to 10;
		/// does nothing when no histogram is active.
		/// </summary>
		public virtual void ClearHistogramNumericScale()
		{
			var histogram = GetActiveHistogram();
			if (histogram == null) return;
			
			var numericScale = histogram.NumericScaleCollection.Active;

			numericScale.MajorTicksEx = 1;
			numericScale.MinorTicksEx = 1;
			numericScale.UnitEx = 1;
			numericScale.UnitWidth = 400;
			histogram.SetMinYValue(-1);
			histogram.SetMaxYValue(10);
		}
		
		/// <summary>
		/// Splits max into 10 steps when negatives are shown and 11 otherwise, rounding the step up
		/// and clamping it between 1 and HistogramMaxUnit. Example: max 95 with visibleMinus gives
		/// a step of 10 and y from -10 to 100; without it, 95/11 rounds up to 9 and y runs from 0
		/// to 99.
		/// </summary>
		public virtual void SetActiveHistogramNumericScale(decimal max, bool visibleMinus = true)
		{
			var histogram = GetActiveHistogram();
			var numericScale = histogram.NumericScaleCollection.Active;
			var segmentCount = visibleMinus ? 10 : 11;

			var unit = Convert.ToDouble(Math.Ceiling(max / segmentCount));

			if (unit > HistogramMaxUnit)
			{
				unit = HistogramMaxUnit;
			}
			else if (unit <= 0)
			{
				unit = 1;
			}

			var min = Convert.ToInt32(unit * -1);
			
			if (!visibleMinus)
			{
				min = 0;
			}
			
			numericScale.MajorTicksEx = unit;
			numericScale.MinorTicksEx = unit;
			numericScale.UnitEx = unit;
			numericScale.UnitWidth = 400;
			
			histogram.SetMinYValue(min);
			histogram.SetMaxYValue(Convert.ToInt32(unit * segmentCount));
		}

		/// <summary>
		/// True only when exactly one curve besides the base, capacity and fixed-quantity curves is
		/// present.
		/// </summary>
		public virtual bool IsSingleCurveExceptBaseCurve(string histogramName)
		{
			var curveCollection = GetHistogramByName(histogramName).CurveCollection;
			var count = 0;

			foreach (VcCurve curve in curveCollection)
			{
				if (!IsBaseCurve(curve.Name))
				{
					count++;
				}
			}

			return count == 1;
		}

		/// <summary>
		/// The four curve names that the histograms treat as structure rather than data.
		/// </summary>
		public virtual bool IsBaseCurve(string curveName)
		{
			return new[] {HistogramBaseLineName, HistogramCapacityName, HistogramCapacity2Name, HumanChartFixedQuantityName}.Contains(curveName);
		}
        #endregion
        
		/// <summary>
		/// Before the base click handling, recolours the standard link appearance for the node's
		/// first outgoing link in non-editable mode.
		/// </summary>
		protected override void OnNodeLeftClicking(object sender, VcNodeClickingEventArgs e)
		{
			var link = vcGantt.GetNodeByID(e.Node.ID).OutgoingLinks?.FirstLink();
			SetLinkViolation(e.Node, link, false);
            
			base.OnNodeLeftClicking(sender, e);
		}

		/// <summary>
		/// The base handles the click first, then the right-clicked node joins SelectNodeIds.
		/// </summary>
		protected override void OnNodeRightClicking(object sender, VcNodeClickingEventArgs e)
		{
			base.OnNodeRightClicking(sender, e);
			AddSelectNode(e.Node);
		}
		
		public event NodeModifyingEventHandler VcNodeModifying;
        /// <summary>
        /// Runs during and at the end of a node drag or resize. It shows the date lines for the
        /// edge being changed, and a right-edge resize or a move clears the selection. When live
        /// update is off or the interaction was aborted, it ends the interaction, raises
        /// VcNodeModifying and copies the handler's ReturnStatus back. ModifyingEnd is set only in
        /// that case, and OnNodeModified reads it.
        /// </summary>
        protected override void OnNodeModifying(object sender, VcNodeModifyingEventArgs e)
        {
			DebugUtil.TraceMethod();
            // Reset first, so an early failure never leaves a stale true behind.
            ModifyingEnd = false;
            
            try
            {
                SetIsResizeRightX(false);
                
                switch (InInteractionMode)
                {
                    case VcInInteractionMode.VsInInteractionMode_LeftXSizing:
                    case VcInInteractionMode.VsInInteractionMode_LeftXSizingAndLeftXMoving:
                        SetNodeStartEndLine(GetNodeStartDateTime(e.Node), GetNodeEndDateTime(e.Node), true);
                        break;
                    case VcInInteractionMode.VsInInteractionMode_RightXSizing:
                        SetIsResizeRightX(true);
                        SetDateline(DateLineNodeEndName, GetNodeEndDateTime(e.Node), true);
                        ClearSelectNodeIds(true);
                        break;
                    case VcInInteractionMode.VsInInteractionMode_XMoving:
                        SetDateline(DateLineNodeStartName, GetNodeStartDateTime(e.Node), true);
                        ClearSelectNodeIds(true);
                        break;
                    case VcInInteractionMode.VsInInteractionMode_NColumnChanging:
                    case VcInInteractionMode.VsInInteractionMode_NColumnChangingAndXMoving:
                        SetNodeStartEndLine(GetNodeStartDateTime(e.Node), GetNodeEndDateTime(e.Node), true);
                        break;
                }
                
                var link = vcGantt.GetNodeByID(e.Node.ID).OutgoingLinks?.FirstLink();
                SetLinkViolation(e.Node, link, false);
                
                // With live update on, intermediate calls only update the lines and link colour,
                // and the event is not raised.
                if (!IsLiveUpdate || InInteractionMode == VcInInteractionMode.VsInInteractionMode_Abort)
                {
                    // Setting the mode to None lets the mode check in OnNodeModified pass for this
                    // interaction.
                    InInteractionMode = VcInInteractionMode.VsInInteractionMode_None;

                    // Only one flag is set per call, with Ctrl taking precedence; OnNodeModified
                    // clears both.
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        PressCtrlKey = true;
                    }
                    else if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        PressShiftKey = true;
                    }

                    var args = new NodeModifyingEventArgs(e.ReturnStatus, e.ModificationType, e.Node, e.OldNode, PressCtrlKey);
                    VcNodeModifying?.Invoke(this, args);
                    e.ReturnStatus = args.ReturnStatus;
                    ModifyingEnd = true;
                }
                else
                {
                    ModifyingEnd = false;
                }
            }
            catch (Exception ex)
			{
				_log.Error($"NodeModifying Exception : {ex}");
                // Any exception rejects the modification, so the gantt does not keep a
                // half-handled change.
                e.ReturnStatus = VcReturnStatus.VsReturnStatus_Reject;
                ModifyingEnd = false;
            }
            
            // A rejection, from a handler or from the catch, hides the node lines and restores the
            // standard link colour.
            if (e.ReturnStatus == VcReturnStatus.VsReturnStatus_Reject)
            {
                ClearNodeDateLine();
                SetStandardLinkColor(GanttColors.LinkColor);
            }
        }
        
        public void SetIsResizeRightX(bool isResizeRightX)
        {
            IsResizeRightX = isResizeRightX;
        }
        
        public event NodeModifiedEventHandler VcNodeModified;
        /// <summary>
        /// Raises VcNodeModified only when the interaction has ended with mode Abort or None and
        /// OnNodeModifying completed it. Either way, the node lines then follow the node's new
        /// span, the node becomes the target of FocusModifiedNode, and EditStartTime and the key
        /// flags are cleared.
        /// </summary>
        protected override void OnNodeModified(object sender, VcNodeModifiedEventArgs e)
        {
        	DebugUtil.TraceMethod();
			
            if (InInteractionMode == VcInInteractionMode.VsInInteractionMode_Abort ||
                InInteractionMode == VcInInteractionMode.VsInInteractionMode_None)
            {
                if (ModifyingEnd)
                {
                    VcNodeModified?.Invoke(this, 
	                    new NodeModifiedEventArgs(e.IsLast, e.Node, EditStartTime is not null, PressCtrlKey, PressShiftKey));
                }
            }
            
			var vcNode = vcGantt.GetNodeByID(e.Node.ID);
			SetNodeStartEndLine(GetNodeStartDateTime(vcNode), GetNodeEndDateTime(vcNode), true);
            FocusNodeId = e.Node.ID;
            
            EditStartTime = null;
            PressCtrlKey = false;
            PressShiftKey = false;
		}

        /// <summary>
        /// The double-clicked node becomes the focus target before the base handling runs.
        /// </summary>
        protected override void OnNodeLeftDoubleClicking(object sender, VcNodeClickingEventArgs e)
        {
            FocusNodeId = e.Node.ID;
            base.OnNodeLeftDoubleClicking(sender, e);
        }
        
        /// <summary>
        /// Rebuilds the campaign colours. The first 150 ids fill the base map; after that, entries
        /// overflow into copies named with a numeric suffix, each bound to copied start and end
        /// layers. Example: with 160 ids, id 150 finds the base map full, 150/150 = 1, so map "…1"
        /// and layers "CampaignDisplayTypeStart1" and "End1" receive ids 150 to 159.
        /// </summary>
        public void UpdateCampaignDisplayLayerColorMap(IEnumerable<string> campaignIds)
        {
	        var typeMapName = GetMapName(VcMapType.VsMapType_OutputValues, "CampaignDisplayType", false);
	        var campaignDisplayTypeMap = GetMap(typeMapName, false);
	        ClearMap(campaignDisplayTypeMap);
	        
	        if (campaignDisplayTypeMap is null) return;
	        
	        var idx = 0;
	        foreach (var id in campaignIds)
	        {
		        if (campaignDisplayTypeMap.Count >= 150)
		        {
			        var mIdx = idx / 150;
			        var mName = $"{typeMapName}{mIdx}";
			        // An overflow map from an earlier call is reused; otherwise the base map is
			        // copied, and the copy is emptied right after.
			        var newMap = GetMap(mName, true) ?? MapCollection.Copy(typeMapName, mName);
			        campaignDisplayTypeMap = newMap;
			        ClearMap(campaignDisplayTypeMap);
			        var startLayer = CopyLayer(CampaignLayerName(CampaignDisplayType.Start), mIdx);
			        SetLayerColorMap(startLayer, nameof(Activity), mName, nameof(Activity.CampaignDisplayType));
			        var endLayer = CopyLayer(CampaignLayerName(CampaignDisplayType.End), mIdx);
			        SetLayerColorMap(endLayer, nameof(Activity), mName, nameof(Activity.CampaignDisplayType));
		        }
		        var newEntry = campaignDisplayTypeMap.CreateEntry();
		        newEntry.DataFieldValue = id;
		        // The colour depends on the id's overall position, not on which map holds it.
		        newEntry.Color = GanttColors.GetCategoryColor(idx);
		        idx++;
	        }
	        
	        MapCollection.Update();
        }
        
        /// <summary>
        /// Reuses an existing copy named layerName plus idx, or copies the layer, then places it
        /// right after the original; "CampaignDisplayTypeStart" with 2 gives
        /// "CampaignDisplayTypeStart2".
        /// </summary>
        public VcLayer CopyLayer(string layerName, int idx)
        {
	        var newLayer = LayerCollection.LayerByName($"{layerName}{idx}") ??
	                       LayerCollection.Copy(layerName, $"{layerName}{idx}");
	        newLayer.PutInOrderAfter(layerName);
	        return newLayer;
        }

        /// <summary>
        /// Stores the parsed shape in the VcNonWorkIntervalShape property without touching existing
        /// layers; Initialize calls it before base.Initialize.
        /// </summary>
        private void SetVcNonWorkIntervalShape(string breakShape)
        {
	        if (string.IsNullOrEmpty(breakShape))
	        {
		        return; // 없을 경우 Gantt Designer 에서 등록한 값
	        }
	        
	        VcNonWorkIntervalShape = StringEnum.StringToEnum<VcNonWorkIntervalShape>(breakShape);
        }
        
        /// <summary>
        /// Applies the parsed shape directly to every layer currently in the layer collection.
        /// </summary>
        public void UpdateVcNonWorkIntervalShape(string breakShape)
        {
	        if (string.IsNullOrEmpty(breakShape))
	        {
		        return; // 없을 경우 Gantt Designer 에서 등록한 값
	        }
	        
	        var nonWorkIntervalShape = StringEnum.StringToEnum<VcNonWorkIntervalShape>(breakShape);
	        foreach (VcLayer layer in vcGantt.LayerCollection)
	        {
		        layer.NonWorkIntervalShape = nonWorkIntervalShape;
	        }
	        
        }
    }
}
