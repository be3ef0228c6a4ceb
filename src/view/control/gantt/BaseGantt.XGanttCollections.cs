/*
 * Exposes the settings and sub-objects of the embedded vcGantt on BaseGantt, so forms, derived
 * views and the designer reach them through the user control. Every member reads or writes the
 * same-named vcGantt property directly, with no caching, validation or conversion in between. As a
 * result, BaseGantt holds none of this state, and range checks, defaults and exceptions all come
 * from vcGantt. Members marked Browsable(true) appear under the NETRONIC category in the
 * Properties window; the others are hidden there. All members are virtual, so a derived view can
 * override any of them.
 */
using DevExpress.XtraEditors;
using NETRONIC.XGantt;
using SyncPlanLite.view.control.gantt.abstractions;
using System.ComponentModel;
using System.Windows.Forms;

namespace SyncPlanLite.view.control.gantt
{
    public partial class BaseGantt : XtraUserControl, IGanttView
    {
        /// <summary>
        /// The getter and setter forward straight to vcGantt, and no value is kept in BaseGantt.
        /// Reading the property back therefore returns whatever vcGantt currently reports, not a
        /// value remembered by this wrapper. If vcGantt is null when this runs, the access throws
        /// NullReferenceException, and the same holds for every member below.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/sets whether a selection via rubber rect is allowed"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool SelectionViaRubberRectAllowed
        { get { return vcGantt.SelectionViaRubberRectAllowed; } set { vcGantt.SelectionViaRubberRectAllowed = value; } }

        /// <summary>
        /// The type is the library enum itself, so callers need the NETRONIC.XGantt namespace to
        /// set it. No mapping to an application-level type happens here.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the snap target nodes selection mode"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VcSnapTargetNodesSelectionMode SnapTargetNodesSelectionMode
        { get { return vcGantt.SnapTargetNodesSelectionMode; } set { vcGantt.SnapTargetNodesSelectionMode = value; } }

        /// <summary>
        /// Because of DesignerSerializationVisibility.Hidden, a value chosen in the Properties
        /// window is not written into the designer-generated code. Any value the application needs
        /// at run time has to be assigned in code; the same applies to every Hidden member in this
        /// file.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether vcGantt should generate a new unique ID during OLE dragging"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ForceIDGenerationWhileDraggingEnabled
        { get { return vcGantt.ForceIDGenerationWhileDraggingEnabled; } set { vcGantt.ForceIDGenerationWhileDraggingEnabled = value;  } }

        /// <summary>
        /// This flag and ShowSnapMarkings below forward to separate vcGantt members. Switching one
        /// off leaves the other as it was.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/sets whether the snap lines are shown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShowSnapLines
        { get { return vcGantt.ShowSnapLines; } set { vcGantt.ShowSnapLines = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/sets whether the snap markings are shown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShowSnapMarkings
        { get { return vcGantt.ShowSnapMarkings; } set { vcGantt.ShowSnapMarkings = value; } }

        /// <summary>
        /// Browsable(false) keeps this fill pattern out of the Properties window, unlike the flags
        /// around it. It is still readable and writable from code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VcFillPattern TrackingSpacePattern
        { get { return vcGantt.TrackingSpacePattern; } set { vcGantt.TrackingSpacePattern = value; } }

        /// <summary>
        /// Only the diagram as a drag source is covered here. DraggingViaTableComponentAllowed
        /// further down is an independent flag, so allowing table drags does not turn this one on.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/sets whether OLE dragging is allowed via diagram component"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DraggingViaDiagramComponentAllowed
        { get { return vcGantt.DraggingViaDiagramComponentAllowed; } set { vcGantt.DraggingViaDiagramComponentAllowed = value; } }

        /// <summary>
        /// The double is passed on unchanged, with no clamping here. An out-of-range ratio such as
        /// 1.5 or -0.2 reaches vcGantt as is, and whatever vcGantt does with it surfaces to the
        /// caller. UseHigherDiagramHistogramHeightRatioPrecision below is a separate property set
        /// on its own.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the diagram histogram height ratio"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double DiagramHistogramHeightRatioEx
        { get { return vcGantt.DiagramHistogramHeightRatioEx; } set { vcGantt.DiagramHistogramHeightRatioEx = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether the diagram part is visible"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DiagramVisible
        { get { return vcGantt.DiagramVisible; } set { vcGantt.DiagramVisible = value; } }

        /// <summary>
        /// This forwards a single flag. Whether table-driven vertical moves happen still depends on
        /// vcGantt's own handling.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether nodes are allowed to be moved vertically via table"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool VerticalNodeMovementViaTableAllowed
        { get { return vcGantt.VerticalNodeMovementViaTableAllowed; } set { vcGantt.VerticalNodeMovementViaTableAllowed = value; } }

        /// <summary>
        /// The flag is stored in vcGantt only, and nothing in this wrapper reacts when it changes.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether group optimization is enabled on node interactions"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool GroupOptimizationOnInteractionsEnabled
        { get { return vcGantt.GroupOptimizationOnInteractionsEnabled; } set { vcGantt.GroupOptimizationOnInteractionsEnabled = value; } }

        /// <summary>
        /// The four in-place editing flags cover nodes or groups in the table or the diagram, one
        /// property per combination. Enabling node editing in the table therefore leaves node
        /// editing in the diagram and both group flags untouched; a caller wanting editing
        /// everywhere must set all four.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether in-place editing on nodes in table is enabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InPlaceEditingOnNodesInTableEnabled
        { get { return vcGantt.InPlaceEditingOnNodesInTableEnabled; } set { vcGantt.InPlaceEditingOnNodesInTableEnabled = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether in-place editing on nodes in diagram is enabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InPlaceEditingOnNodesInDiagramEnabled
        { get { return vcGantt.InPlaceEditingOnNodesInDiagramEnabled; } set { vcGantt.InPlaceEditingOnNodesInDiagramEnabled = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether in-place editing on groups in table is enabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InPlaceEditingOnGroupsInTableEnabled
        { get { return vcGantt.InPlaceEditingOnGroupsInTableEnabled; } set { vcGantt.InPlaceEditingOnGroupsInTableEnabled = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether in-place editing on groups in diagram is enabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InPlaceEditingOnGroupsInDiagramEnabled
        { get { return vcGantt.InPlaceEditingOnGroupsInDiagramEnabled; } set { vcGantt.InPlaceEditingOnGroupsInDiagramEnabled = value; } }

        /// <summary>
        /// The int is forwarded without unit conversion, so whatever unit vcGantt uses for sub-row
        /// margins is the unit callers must supply.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the margins between optimized sub rows"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SubRowMargins
        { get { return vcGantt.SubRowMargins; } set { vcGantt.SubRowMargins = value; } }

        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the arrow keys mode"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VcArrowKeyMode ArrowKeyMode
        { get { return vcGantt.ArrowKeyMode; } set { vcGantt.ArrowKeyMode = value; } }

        /// <summary>
        /// Declared as short, so a caller holding an int must cast. In an unchecked context a cast
        /// wraps around: for example, (short)40000 becomes 40000 - 65536 = -25536 before vcGantt
        /// ever sees it.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the arrow keys stepsize multiplier"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short ArrowKeyStepSizeMultiplier
        { get { return vcGantt.ArrowKeyStepSizeMultiplier; } set { vcGantt.ArrowKeyStepSizeMultiplier = value; } }

        /// <summary>
        /// The int is forwarded unchanged. What counts as below or above the threshold is decided
        /// by vcGantt, not here.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the threshold of nodes up to which loading of nodes will be made partial (performance)"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PartialLoadThreshold
        { get { return vcGantt.PartialLoadThreshold; } set { vcGantt.PartialLoadThreshold = value; } }

        /// <summary>
        /// The left and right table width ratios are separate properties. Setting this one does
        /// nothing to RightTableDiagramWidthRatioEx in this wrapper.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the left table diagram width ratio"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double LeftTableDiagramWidthRatioEx
        { get { return vcGantt.LeftTableDiagramWidthRatioEx; } set { vcGantt.LeftTableDiagramWidthRatioEx = value; } }


        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets the right table diagram width ratio"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double RightTableDiagramWidthRatioEx
        { get { return vcGantt.RightTableDiagramWidthRatioEx; } set { vcGantt.RightTableDiagramWidthRatioEx = value; } }


        /// <summary>
        /// Hidden from the Properties window. The mode can still be read and switched from code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DirectDataWritingModeEnabled
        { get { return vcGantt.DirectDataWritingModeEnabled; } set { vcGantt.DirectDataWritingModeEnabled = value; } }


        /// <summary>
        /// This is a separate switch from the two width ratios above, and the wrapper does not tie
        /// its value to theirs.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether the higher precision for table diagram width ratio is used"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool UseHigherTableDiagramWidthRatioPrecision
        { get { return vcGantt.UseHigherTableDiagramWidthRatioPrecision; } set { vcGantt.UseHigherTableDiagramWidthRatioPrecision = value; } }


        /// <summary>
        /// Forwarded as a plain bool. The dragging behaviour it controls lives entirely in vcGantt.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether the link relation types should be considered on node dragging"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ConsiderLinkRelationTypesOnNodeDragging
        { get { return vcGantt.ConsiderLinkRelationTypesOnNodeDragging; } set { vcGantt.ConsiderLinkRelationTypesOnNodeDragging = value; } }


        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether the higher precision for diagram histogram height ratio is used"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool UseHigherDiagramHistogramHeightRatioPrecision
        { get { return vcGantt.UseHigherDiagramHistogramHeightRatioPrecision; } set { vcGantt.UseHigherDiagramHistogramHeightRatioPrecision = value; } }


        /// <summary>
        /// This is the table counterpart of DraggingViaDiagramComponentAllowed. Each flag governs
        /// only its own drag source.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/sets whether OLE dragging is allowed via table component(s)"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DraggingViaTableComponentAllowed
        { get { return vcGantt.DraggingViaTableComponentAllowed; } set { vcGantt.DraggingViaTableComponentAllowed = value; } }


        /// <summary>
        /// From here on, most members are get-only and hand out vcGantt's sub-objects. Without a
        /// setter, callers cannot swap the object through BaseGantt; they can only work with what
        /// vcGantt returns. No copy is made in BaseGantt.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VcDataDefinition DataDefinition
        { get { return vcGantt.DataDefinition; } }


        /// <summary>
        /// LeftTable and RightTable further down share the VcTable type. TableCollection below is a
        /// separate member with its own collection type.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VcTable LeftTable
        { get { return vcGantt.LeftTable; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcTableCollection TableCollection
		{ get { return vcGantt.TableCollection; } }


		/// <summary>
		/// Scheduler and ResourceScheduler2 below are two separate getters returning different
		/// types. Reading one does not touch the other.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcScheduler Scheduler
		{ get { return vcGantt.Scheduler; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcDataTableCollection DataTableCollection
		{ get { return vcGantt.DataTableCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcResourceScheduler2 ResourceScheduler2
		{ get { return vcGantt.ResourceScheduler2; } }


		/// <summary>
		/// GroupLevelLayoutCollection, HierarchyLevelLayout and NodeLevelLayout are separate
		/// getters, each returning its own vcGantt member.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcGroupLevelLayoutCollection GroupLevelLayoutCollection
		{ get { return vcGantt.GroupLevelLayoutCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcHierarchyLevelLayout HierarchyLevelLayout
		{ get { return vcGantt.HierarchyLevelLayout; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcNodeLevelLayout NodeLevelLayout
		{ get { return vcGantt.NodeLevelLayout; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcCalendarGridCollection CalendarGridCollection
		{ get { return vcGantt.CalendarGridCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcDateLineGridCollection DateLineGridCollection
		{ get { return vcGantt.DateLineGridCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcLegendView LegendView
		{ get { return vcGantt.LegendView; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcLineFormatCollection LineFormatCollection
		{ get { return vcGantt.LineFormatCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcInfoWindow InfoWindow
		{ get { return vcGantt.InfoWindow; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcCalendarProfileCollection CalendarProfileCollection
		{ get { return vcGantt.CalendarProfileCollection; } }


		/// <summary>
		/// Get-only int, so the width in millimetres is reported by vcGantt and cannot be set
		/// through BaseGantt. EditorBrowsable(Advanced) lets code editors that honour it leave the
		/// member out of default completion lists.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual int ChartWidthInMillimeters
		{ get { return vcGantt.ChartWidthInMillimeters; } }


		/// <summary>
		/// This is the height counterpart of ChartWidthInMillimeters, with the same read-only,
		/// Advanced-browsable treatment.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual int ChartHeightInMillimeters
		{ get { return vcGantt.ChartHeightInMillimeters; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcBoxFormatCollection BoxFormatCollection
		{ get { return vcGantt.BoxFormatCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcWorldView WorldView
		{ get { return vcGantt.WorldView; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcBorderArea BorderArea
		{ get { return vcGantt.BorderArea; } }


		/// <summary>
		/// The nodes are reached only through this getter. BaseGantt keeps no list of its own
		/// alongside it.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcNodeCollection NodeCollection
		{ get { return vcGantt.NodeCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcTimeScaleCollection TimeScaleCollection
		{ get { return vcGantt.TimeScaleCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcFilterCollection FilterCollection
		{ get { return vcGantt.FilterCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcLayerCollection LayerCollection
		{ get { return vcGantt.LayerCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcDateLineCollection DateLineCollection
		{ get { return vcGantt.DateLineCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcGroupCollection GroupCollection
		{ get { return vcGantt.GroupCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcMapCollection MapCollection
		{ get { return vcGantt.MapCollection; } }


        /// <summary>
        /// This is a settable flag placed among the read-only getters. It is Browsable(true), so it
        /// shows under NETRONIC in the Properties window.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether layers are moved as a node when shift key is pressed"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool MovingLayersAsNodeWithShiftKeyAllowed
		{ get { return vcGantt.MovingLayersAsNodeWithShiftKeyAllowed; } set { vcGantt.MovingLayersAsNodeWithShiftKeyAllowed = value; } }


		/// <summary>
		/// Links, like nodes, are reached only through vcGantt's collection, returned unchanged.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcLinkCollection LinkCollection
		{ get { return vcGantt.LinkCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcTable RightTable
		{ get { return vcGantt.RightTable; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcCalendarCollection CalendarCollection
		{ get { return vcGantt.CalendarCollection; } }


		/// <summary>
		/// WorkdayCollection and WorkweekCollection below are marked EditorBrowsable(Advanced),
		/// unlike CalendarCollection just above, though all three are get-only.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual VcWorkdayCollection WorkdayCollection
		{ get { return vcGantt.WorkdayCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual VcWorkweekCollection WorkweekCollection
		{ get { return vcGantt.WorkweekCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcHistogramCollection HistogramCollection
		{ get { return vcGantt.HistogramCollection; } }


		/// <summary>
		/// The printer object comes straight from vcGantt. Any printing setup done on it is made on
		/// what vcGantt returned.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcPrinter Printer
		{ get { return vcGantt.Printer; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcBoxCollection BoxCollection
		{ get { return vcGantt.BoxCollection; } }


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual VcLinkAppearanceCollection LinkAppearanceCollection
		{ get { return vcGantt.LinkAppearanceCollection; } }


		/// <summary>
		/// This is the only member in the file without DesignerSerializationVisibility.Hidden. It
		/// is also readable and writable, and the setter hands the assigned storage object directly
		/// to vcGantt.
		/// </summary>
		[Browsable(false)]
		public virtual VcConfigurationStorage ConfigurationStorage
		{ get { return vcGantt.ConfigurationStorage; } set { vcGantt.ConfigurationStorage = value; } }


        /// <summary>
        /// This is a rendering flag forwarded without change. It takes effect according to vcGantt,
        /// not this wrapper.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether link slants should be drawn rounded"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool RoundedLinkSlantsEnabled
		{ get { return vcGantt.RoundedLinkSlantsEnabled; } set { vcGantt.RoundedLinkSlantsEnabled = value; } }


        /// <summary>
        /// Like the other settable flags, it is stored only in vcGantt. Toggling it here has the
        /// same effect as toggling it on vcGantt directly.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether font anti-aliasing is enabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool FontAntiAliasingEnabled
		{ get { return vcGantt.FontAntiAliasingEnabled; } set { vcGantt.FontAntiAliasingEnabled = value; } }


        /// <summary>
        /// Forwarded unchanged. Together with the two OLE dragging flags above, it is one of
        /// several independent drag-related switches that the caller sets one by one.
        /// </summary>
        [Browsable(true), Category("NETRONIC"), Description("Returns/Sets whether dragging is allowed to leave the control"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool LeavingControlWhileDraggingAllowed
		{ get { return vcGantt.LeavingControlWhileDraggingAllowed; } set { vcGantt.LeavingControlWhileDraggingAllowed = value; } }
    }
}
