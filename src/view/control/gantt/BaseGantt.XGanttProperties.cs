using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NETRONIC.XGantt;
using SyncPlanLite.view.control.gantt.abstractions;
using DateTime = System.DateTime;

namespace SyncPlanLite.view.control.gantt;

public partial class BaseGantt : DevExpress.XtraEditors.XtraUserControl, IGanttView {
    /// <summary>
    /// Contains access to the NETRONIC.XGantt.VcGantt control
    /// </summary>
    protected VcGantt vcGantt;

    /// <summary>
    /// Returns/Sets whether node creation on dropping is automatic
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether node creation on dropping is automatic"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NodeCreationAtDroppingEnabled {
        // Every property here forwards straight to vcGantt with no caching of its own. The getter
        // and setter therefore need vcGantt to be non-null as soon as anything reads them,
        // including the designer's property grid, which calls getters at design time. Because each
        // property is marked DesignerSerializationVisibility.Hidden, values edited in the grid are
        // not written into InitializeComponent. Any setting that must survive a reload has to be
        // applied in code or stored inside vcGantt itself.
        get => vcGantt.NodeCreationAtDroppingEnabled;
        set => vcGantt.NodeCreationAtDroppingEnabled = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt should display it's own phantoms during OLE dragging
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt should display it's own phantoms during OLE dragging"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool PhantomDrawingWhileDraggingEnabled {
        // This is a plain pass-through, so the same value is visible through both this control and
        // vcGantt. A subclass override changes only what callers of BaseGantt see, not what
        // vcGantt does internally.
        get => vcGantt.PhantomDrawingWhileDraggingEnabled;
        set => vcGantt.PhantomDrawingWhileDraggingEnabled = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt should set it's own cursors during OLE dragging
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt should set it's own cursors during OLE dragging"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool InbuiltMouseCursorWhileDraggingEnabled {
        get => vcGantt.InbuiltMouseCursorWhileDraggingEnabled;
        set => vcGantt.InbuiltMouseCursorWhileDraggingEnabled = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt moves all selected nodes
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt moves all selected nodes"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool SelectedNodesMovingTogether {
        // This works together with AllLayersMovingTogether and AllLayersMovingTogetherAlways
        // below. All three are forwarded independently, so this wrapper does nothing to keep them
        // consistent with each other.
        get => vcGantt.SelectedNodesMovingTogether;
        set => vcGantt.SelectedNodesMovingTogether = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt moves all marked nodes
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt moves all marked nodes"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool AllLayersMovingTogether {
        get => vcGantt.AllLayersMovingTogether;
        set => vcGantt.AllLayersMovingTogether = value;
    }

    /// <summary>
    /// Browsable(false) keeps this index out of the property grid. It is expected to be set in code
    /// once the data field layout is known, because the number refers to a position in vcGantt's
    /// data definition.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int KeepingNodesTogetherDataFieldIndex {
        get => vcGantt.KeepingNodesTogetherDataFieldIndex;
        set => vcGantt.KeepingNodesTogetherDataFieldIndex = value;
    }

    /// <summary>
    /// The filter object is handed over by reference. Changes made to the returned VcFilter act on
    /// whatever vcGantt holds, not on a copy kept by this class.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual VcFilter ActiveNodeFilter {
        get => vcGantt.ActiveNodeFilter;
        set => vcGantt.ActiveNodeFilter = value;
    }

    /// <summary>
    /// Setting this path only forwards the string. Whether it loads or saves anything is up to
    /// vcGantt, and this wrapper never validates or normalises the value.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string FilePath {
        get => vcGantt.FilePath;
        set => vcGantt.FilePath = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeToolTipTextDataFieldIndex {
        get => vcGantt.NodeToolTipTextDataFieldIndex;
        set => vcGantt.NodeToolTipTextDataFieldIndex = value;
    }

    /// <summary>
    /// This and EndDateForAutomaticScheduling are hidden from the grid and from normal IntelliSense
    /// through EditorBrowsableState.Advanced. They are forwarded separately, so this wrapper never
    /// checks that the start lies before the end.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual DateTime StartDateForAutomaticScheduling {
        get => vcGantt.StartDateForAutomaticScheduling;
        set => vcGantt.StartDateForAutomaticScheduling = value;
    }

    /// <summary>
    /// This is the counterpart of StartDateForAutomaticScheduling. Setting one does not adjust the
    /// other here.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual DateTime EndDateForAutomaticScheduling {
        get => vcGantt.EndDateForAutomaticScheduling;
        set => vcGantt.EndDateForAutomaticScheduling = value;
    }

    /// <summary>
    /// Returns/Sets the events security check
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the events security check"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool EventsSecurityCheck {
        // This is forwarded as is. Turning it off changes vcGantt's own event behaviour, and
        // nothing in this class compensates for that.
        get => vcGantt.EventsSecurityCheck;
        set => vcGantt.EventsSecurityCheck = value;
    }

    /// <summary>
    /// Returns/Sets the phantom layer height
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the phantom layer height"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short PhantomLayerHeight {
        // The type is short to match vcGantt's property. A value outside the short range cannot be
        // assigned, and callers holding an int must cast.
        get => vcGantt.PhantomLayerHeight;
        set => vcGantt.PhantomLayerHeight = value;
    }

    /// <summary>
    /// Returns/Sets the ShowNonWorkInterval property
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the ShowNonWorkInterval property"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool LayersWithNonWorkInterval {
        // The description names ShowNonWorkInterval, but the value actually forwarded is
        // vcGantt.LayersWithNonWorkInterval.
        get => vcGantt.LayersWithNonWorkInterval;
        set => vcGantt.LayersWithNonWorkInterval = value;
    }

    /// <summary>
    /// Returns/Sets whether zooming per ctrl+mouse wheel is allowed
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether zooming per ctrl+mouse wheel is allowed"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool ZoomingPerMouseWheelAllowed {
        get => vcGantt.ZoomingPerMouseWheelAllowed;
        set => vcGantt.ZoomingPerMouseWheelAllowed = value;
    }

    /// <summary>
    /// Returns/Sets diagram/histogram height ratio
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets diagram/histogram height ratio"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short DiagramHistogramHeightRatio {
        // This is a ratio between the diagram and histogram areas, held as a short. This class
        // applies no bounds, so any range limits come from vcGantt.
        get => vcGantt.DiagramHistogramHeightRatio;
        set => vcGantt.DiagramHistogramHeightRatio = value;
    }

    /// <summary>
    /// Returns/Sets whether the active calendar is assigned to the nodes of vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the active calendar is assigned to the nodes of vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NodesUseCalendars {
        get => vcGantt.NodesUseCalendars;
        set => vcGantt.NodesUseCalendars = value;
    }

    /// <summary>
    /// Returns/Sets the interaction mode of vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the interaction mode of vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual VcInteractionMode InteractionMode {
        get => vcGantt.InteractionMode;
        set => vcGantt.InteractionMode = value;
    }

    /// <summary>
    /// Returns/Sets whether the internal edit dialog pops up for newly created nodes
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the internal edit dialog pops up for newly created nodes"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NodeCreationWithDialog {
        get => vcGantt.NodeCreationWithDialog;
        set => vcGantt.NodeCreationWithDialog = value;
    }

    /// <summary>
    /// Returns/Sets whether new nodes can be created via user interactions
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether new nodes can be created via user interactions"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NodeCreationAllowed {
        get => vcGantt.NodeCreationAllowed;
        set => vcGantt.NodeCreationAllowed = value;
    }

    /// <summary>
    /// Returns/Sets whether new nodes can be created via double click
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether new nodes can be created via double click"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NodeCreationViaDoubleClick {
        get => vcGantt.NodeCreationViaDoubleClick;
        set => vcGantt.NodeCreationViaDoubleClick = value;
    }

    /// <summary>
    /// Returns/Sets the left table/diagram width ratio
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the left table/diagram width ratio"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short LeftTableDiagramWidthRatio {
        // The left and right table ratios are separate properties. Adjusting one here does not
        // rebalance the other.
        get => vcGantt.LeftTableDiagramWidthRatio;
        set => vcGantt.LeftTableDiagramWidthRatio = value;
    }

    /// <summary>
    /// Returns/Sets whether the internal time scale dialog is activated
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the internal time scale dialog is activated"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool TimeScaleDialogEnabled {
        get => vcGantt.TimeScaleDialogEnabled;
        set => vcGantt.TimeScaleDialogEnabled = value;
    }

    /// <summary>
    /// Returns/Sets the format dates are displayed in vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the format dates are displayed in vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string DateOutputFormat {
        // The format string is passed through unchecked. An empty or invalid format is vcGantt's
        // concern, not this wrapper's.
        get => vcGantt.DateOutputFormat;
        set => vcGantt.DateOutputFormat = value;
    }

    /// <summary>
    /// Returns/Sets the time unit used for durations and moving of nodes
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the time unit used for durations and moving of nodes"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual VcTimeUnit TimeUnit {
        // This unit also sets the scale of TimeUnitsPerStep. Changing it alters how far a single
        // move step goes.
        get => vcGantt.TimeUnit;
        set => vcGantt.TimeUnit = value;
    }

    /// <summary>
    /// Returns/Sets whether the time scale resolution can be modified
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the time scale resolution can be modified"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool TimeScaleRescalingAllowed {
        get => vcGantt.TimeScaleRescalingAllowed;
        set => vcGantt.TimeScaleRescalingAllowed = value;
    }

    /// <summary>
    /// Returns/Sets the number of time units used when moving a node
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the number of time units used when moving a node"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short TimeUnitsPerStep {
        // A step is measured in TimeUnit. If TimeUnit is hours and this value is 4, each move
        // covers 4 hours.
        get => vcGantt.TimeUnitsPerStep;
        set => vcGantt.TimeUnitsPerStep = value;
    }

    /// <summary>
    /// Returns/Sets whether the OnSupplyTextEntryEvent is enabled
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the OnSupplyTextEntryEvent is enabled"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool TextEntrySupplyingEventEnabled {
        get => vcGantt.TextEntrySupplyingEventEnabled;
        set => vcGantt.TextEntrySupplyingEventEnabled = value;
    }

    /// <summary>
    /// Returns/Sets the dialog font of vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the dialog font of vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Font DialogFont {
        // The Font instance is shared with vcGantt. Disposing it elsewhere affects vcGantt's
        // dialogs.
        get => vcGantt.DialogFont;
        set => vcGantt.DialogFont = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt's tool tips are enabled
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt's tool tips are enabled"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool ToolTipTextSupplyingEventEnabled {
        get => vcGantt.ToolTipTextSupplyingEventEnabled;
        set => vcGantt.ToolTipTextSupplyingEventEnabled = value;
    }

    /// <summary>
    /// Returns/Sets the right table/diagram width ratio
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the right table/diagram width ratio"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short RightTableDiagramWidthRatio {
        get => vcGantt.RightTableDiagramWidthRatio;
        set => vcGantt.RightTableDiagramWidthRatio = value;
    }

    /// <summary>
    /// Returns the zooming factor
    /// </summary>
    [Category("NETRONIC"), Description("Returns the zooming factor"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual short ZoomFactor => vcGantt.ZoomFactor;

    /// <summary>
    /// Returns/Sets the minimal row height
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the minimal row height"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int MinimumRowHeight {
        get => vcGantt.MinimumRowHeight;
        set => vcGantt.MinimumRowHeight = value;
    }

    /// <summary>
    /// Returns/Sets the row margins
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the row margins"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int RowMargins {
        get => vcGantt.RowMargins;
        set => vcGantt.RowMargins = value;
    }

    /// <summary>
    /// Returns/Sets the format doubles are displayed in vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the format doubles are displayed in vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string DoubleOutputFormat {
        // Like DateOutputFormat, this string is forwarded without validation.
        get => vcGantt.DoubleOutputFormat;
        set => vcGantt.DoubleOutputFormat = value;
    }

    /// <summary>
    /// Returns/Sets the arrangement type of vcGantt
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the arrangement type of vcGantt"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual VcArrangementType Arrangement {
        get => vcGantt.Arrangement;
        set => vcGantt.Arrangement = value;
    }

    /// <summary>
    /// Returns/Sets the horizontal movement in OLE dragging if target control
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the horizontal movement in OLE dragging if target control"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool HorizontalMovementWhileDraggingAllowed {
        get => vcGantt.HorizontalMovementWhileDraggingAllowed;
        set => vcGantt.HorizontalMovementWhileDraggingAllowed = value;
    }

    /// <summary>
    /// This is hidden from the grid and meant to be set in code together with the link data field
    /// indices such as LinkTypeDataFieldIndex.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual string LinksDataTableName {
        get => vcGantt.LinksDataTableName;
        set => vcGantt.LinksDataTableName = value;
    }

    /// <summary>
    /// The data field index properties from here down are all positions in vcGantt's data
    /// definition. They have to match the table layout that is in use, because this class never
    /// checks them.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeCalendarNameDataFieldIndex {
        get => vcGantt.NodeCalendarNameDataFieldIndex;
        set => vcGantt.NodeCalendarNameDataFieldIndex = value;
    }

    /// <summary>
    /// Duration, start date and end date indices are set independently. Keeping them coherent with
    /// each other is left to vcGantt and the caller.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeDurationDataFieldIndex {
        get => vcGantt.NodeDurationDataFieldIndex;
        set => vcGantt.NodeDurationDataFieldIndex = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeEndDateDataFieldIndex {
        get => vcGantt.NodeEndDateDataFieldIndex;
        set => vcGantt.NodeEndDateDataFieldIndex = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeStartDateDataFieldIndex {
        get => vcGantt.NodeStartDateDataFieldIndex;
        set => vcGantt.NodeStartDateDataFieldIndex = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int LinkTypeDataFieldIndex {
        get => vcGantt.LinkTypeDataFieldIndex;
        set => vcGantt.LinkTypeDataFieldIndex = value;
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int NodeRowNumberDataFieldIndex {
        get => vcGantt.NodeRowNumberDataFieldIndex;
        set => vcGantt.NodeRowNumberDataFieldIndex = value;
    }

    /// <summary>
    /// This is hidden from the grid like the other field indices. The value is forwarded unchanged.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int HierarchyDataFieldIndex {
        get => vcGantt.HierarchyDataFieldIndex;
        set => vcGantt.HierarchyDataFieldIndex = value;
    }

    /// <summary>
    /// Returns/Sets whether vcGantt moves a node always
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether vcGantt moves a node always"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool AllLayersMovingTogetherAlways {
        // This is forwarded on its own, separately from AllLayersMovingTogether. The wrapper does
        // not resolve any conflict between the two flags.
        get => vcGantt.AllLayersMovingTogetherAlways;
        set => vcGantt.AllLayersMovingTogetherAlways = value;
    }

    /// <summary>
    /// Return/Sets a background color for the currently selected row
    /// </summary>
    [Category("NETRONIC"), Description("Return/Sets a background color for the currently selected row"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color SelectedRowBackgroundColor {
        get => vcGantt.SelectedRowBackgroundColor;
        set => vcGantt.SelectedRowBackgroundColor = value;
    }

    /// <summary>
    /// Returns/Sets whether a context menu appears for boxes
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether a context menu appears for boxes"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool ContextMenuForBoxesEnabled {
        get => vcGantt.ContextMenuForBoxesEnabled;
        set => vcGantt.ContextMenuForBoxesEnabled = value;
    }

    /// <summary>
    /// Returns/Sets whether nodes are allowed to be moved vertically via diagram
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether nodes are allowed to be moved vertically via diagram"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool VerticalNodeMovementAllowed {
        get => vcGantt.VerticalNodeMovementAllowed;
        set => vcGantt.VerticalNodeMovementAllowed = value;
    }

    /// <summary>
    /// Returns/Sets the histogram separation line color
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the histogram separation line color"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color HistogramSeparationLineColor {
        get => vcGantt.HistogramSeparationLineColor;
        set => vcGantt.HistogramSeparationLineColor = value;
    }

    /// <summary>
    /// Returns/Sets whether the overlap layer is enabled
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the overlap layer is enabled"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool OverlapLayerEnabled {
        get => vcGantt.OverlapLayerEnabled;
        set => vcGantt.OverlapLayerEnabled = value;
    }

    /// <summary>
    /// Returns/Sets the auto schedule flag
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the auto schedule flag"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced)]
    public virtual bool AutomaticSchedulingEnabled {
        // This flag is marked Advanced, so it is hidden from normal IntelliSense while still
        // browsable in the grid. Its effect depends on the scheduling dates, which are set only
        // from code.
        get => vcGantt.AutomaticSchedulingEnabled;
        set => vcGantt.AutomaticSchedulingEnabled = value;
    }

    /// <summary>
    /// Returns/Sets the number of initial rows
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets the number of initial rows"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual int InitialRowCount {
        // This is forwarded unchanged. Because designer serialization is hidden, a value set in
        // the grid is not kept in the generated code.
        get => vcGantt.InitialRowCount;
        set => vcGantt.InitialRowCount = value;
    }

    /// <summary>
    /// Returns/Sets whether the numeric scale resolution can be modified
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the numeric scale resolution can be modified"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool NumericScaleRescalingAllowed {
        get => vcGantt.NumericScaleRescalingAllowed;
        set => vcGantt.NumericScaleRescalingAllowed = value;
    }

    /// <summary>
    /// Returns/Sets whether the Ctrl-C, Ctrl-X and Ctrl-V keys are processed
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether the Ctrl-C, Ctrl-X and Ctrl-V keys are processed"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool CtrlCXVProcessingEnabled {
        get => vcGantt.CtrlCXVProcessingEnabled;
        set => vcGantt.CtrlCXVProcessingEnabled = value;
    }

    /// <summary>
    /// Returns/sets whether mouse events should be processed by the control itself
    /// </summary>
    [Category("NETRONIC"), Description("Returns/sets whether mouse events should be processed by the control itself"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool MouseProcessingEnabled {
        get => vcGantt.MouseProcessingEnabled;
        set => vcGantt.MouseProcessingEnabled = value;
    }

    /// <summary>
    /// Returns/Sets whether a table column width can be optimized
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether a table column width can be optimized"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool TableColumnWidthOptimizationAllowed {
        get => vcGantt.TableColumnWidthOptimizationAllowed;
        set => vcGantt.TableColumnWidthOptimizationAllowed = value;
    }

    /// <summary>
    /// Returns/Sets whether new boxes can be created via user interactions
    /// </summary>
    [Category("NETRONIC"), Description("Returns/Sets whether new boxes can be created via user interactions"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual bool BoxCreationAllowed
    {
        // This is the box counterpart of NodeCreationAllowed. The two are separate flags on
        // vcGantt.
        get => vcGantt.BoxCreationAllowed;
        set => vcGantt.BoxCreationAllowed = value;
    }
}
