// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: the events of VcGantt with their delegate types and argument classes.
// The stand-in raises the node, group, diagram, interaction, scrolling and tool tip events
// (see VcGantt.View.cs); the others are declared so that the callers can subscribe.
using System;
using System.Drawing;

namespace NETRONIC.XGantt
{
    /// <summary>Common base: a handler answers through ReturnStatus.</summary>
    public class VcEventArgs : EventArgs
    {
        public VcReturnStatus ReturnStatus { get; set; } = VcReturnStatus.vcRetStatDefault;
    }

    /// <summary>
    /// The argument classes with empty bodies carry only ReturnStatus in this stub, so a handler
    /// can read nothing about the box, curve, link or other object involved, unlike XGantt, whose
    /// argument classes for these events report that object.
    /// </summary>
    public class VcBoxClickingEventArgs : VcEventArgs { }
    public class VcBoxCreatedEventArgs : VcEventArgs { }
    public class VcBoxCreatingEventArgs : VcEventArgs { }
    public class VcBoxModifiedEventArgs : VcEventArgs { }
    public class VcBoxModifyingEventArgs : VcEventArgs { }
    public class VcCalendarGridClickingEventArgs : VcEventArgs { }
    public class VcComponentScrolledEventArgs : VcEventArgs { }
    public class VcComponentScrollingEventArgs : VcEventArgs
    {
        public VcScrollAction ScrollAction { get; internal set; }
        public VcScrollOrientation ScrollOrientation { get; internal set; }
    }
    public class VcCurveClickingEventArgs : VcEventArgs { }
    public class VcCurveModifiedEventArgs : VcEventArgs { }
    public class VcCurveModifyingEventArgs : VcEventArgs { }
    public class VcCurveModifyingExEventArgs : VcEventArgs { }
    public class VcCurvePointDeletingEventArgs : VcEventArgs { }
    public class VcCurvePointDeletingExEventArgs : VcEventArgs { }
    public class VcCurvePointInsertingEventArgs : VcEventArgs { }
    public class VcCurvePointInsertingExEventArgs : VcEventArgs { }
    public class VcDataModifiedEventArgs : VcEventArgs { }
    public class VcDataRecordCreatedEventArgs : VcEventArgs { }
    public class VcDataRecordCreatingEventArgs : VcEventArgs { }
    public class VcDataRecordDeletedEventArgs : VcEventArgs { }
    public class VcDataRecordDeletingEventArgs : VcEventArgs { }
    public class VcDataRecordModifiedEventArgs : VcEventArgs { }
    public class VcDataRecordModifyingEventArgs : VcEventArgs { }
    public class VcDataRecordNotFoundEventArgs : VcEventArgs { }
    public class VcDateLineClickingEventArgs : VcEventArgs { }
    public class VcDateLineModifiedEventArgs : VcEventArgs { public VcDateLine DateLine { get; internal set; } }
    public class VcDateLineModifyingEventArgs : VcEventArgs { public VcDateLine DateLine { get; internal set; } }
    public class VcDateShowingEventArgs : VcEventArgs { }
    public class VcDiagramClickingEventArgs : VcEventArgs
    {
        public int X { get; internal set; }
        public int Y { get; internal set; }
    }
    public class VcDiagramHorizontalScrolledEventArgs : VcEventArgs { public DateTime CurStartDate { get; internal set; } }
    public class VcDiagramHorizontalScrollingEventArgs : VcEventArgs { }
    public class VcDragCompletingEventArgs : VcEventArgs { }
    public class VcDragEventArgs : VcEventArgs { }
    public class VcDragStartingEventArgs : VcEventArgs { }
    public class VcErrorOccuringEventArgs : VcEventArgs
    {
        public int Code { get; internal set; }
        public string Text { get; internal set; }
    }
    public class VcFieldSelectingEventArgs : VcEventArgs { }
    public class VcGroupClickingEventArgs : VcEventArgs
    {
        public VcGroup Group { get; internal set; }
        public int X { get; internal set; }
        public int Y { get; internal set; }
    }
    public class VcGroupDeletingEventArgs : VcEventArgs { }
    public class VcGroupModifiedEventArgs : VcEventArgs { }
    public class VcGroupModifyingEventArgs : VcEventArgs { }
    public class VcGroupsMarkedEventArgs : VcEventArgs { }
    public class VcGroupsMarkingEventArgs : VcEventArgs { }
    public class VcHelpRequestedEventArgs : VcEventArgs { }
    public class VcHistogramClickingEventArgs : VcEventArgs { }
    public class VcHistogramCurveNameShowingInMenuEventArgs : VcEventArgs { }
    public class VcHistogramsHeightChangedEventArgs : VcEventArgs { }
    public class VcHistogramsHeightChangingEventArgs : VcEventArgs { }
    public class VcHistogramsHeightChangingExEventArgs : VcEventArgs { }
    public class VcInInteractionEventsEndedEventArgs : VcEventArgs { }
    public class VcInPlaceEditorShowingEventArgs : VcEventArgs { }
    public class VcInteractionEndedEventArgs : VcEventArgs { }
    public class VcInteractionModeChangedEventArgs : VcEventArgs { }
    public class VcInteractionModeChangingEventArgs : VcEventArgs { public VcInteractionMode NewInteractionMode { get; internal set; } }
    public class VcInteractionObjectChangedEventArgs : VcEventArgs { public VcInInteractionMode InInteractionMode { get; internal set; } }
    public class VcInteractionStartedEventArgs : VcEventArgs { public VcInInteractionMode InInteractionMode { get; internal set; } }
    public class VcLegendViewClosedEventArgs : VcEventArgs { }
    public class VcLinkCreatedEventArgs : VcEventArgs { }
    public class VcLinkCreatingEventArgs : VcEventArgs { }
    public class VcLinkDeletedEventArgs : VcEventArgs { }
    public class VcLinkDeletingEventArgs : VcEventArgs { }
    public class VcLinksClickingEventArgs : VcEventArgs { }
    public class VcNodeClickingEventArgs : VcEventArgs
    {
        public VcNode Node { get; internal set; }
        public int X { get; internal set; }
        public int Y { get; internal set; }
    }
    public class VcNodeCreatedEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodeCreatingEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodeDeletedEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodeDeletingEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodeModifiedEventArgs : VcEventArgs
    {
        public VcNode Node { get; internal set; }
        public bool IsLast { get; internal set; }
    }
    public class VcNodeModifiedExEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodeModifyingEventArgs : VcEventArgs
    {
        public VcNode Node { get; internal set; }
        public VcNode OldNode { get; internal set; }
        public VcModificationTypes ModificationType { get; internal set; }
    }
    public class VcNodeResizeStartingEventArgs : VcEventArgs { public VcNode Node { get; internal set; } }
    public class VcNodesMarkedEventArgs : VcEventArgs { }
    public class VcNodesMarkingEventArgs : VcEventArgs { }
    public class VcNumericScaleClickingEventArgs : VcEventArgs { }
    public class VcNumericScaleRescaledEventArgs : VcEventArgs { }
    public class VcNumericScaleRescalingEventArgs : VcEventArgs { }
    public class VcObjectDrawEventArgs : VcEventArgs { }
    public class VcObjectDrawnEventArgs : VcEventArgs
    {
        public Graphics Graphics { get; internal set; }
        public Rectangle CompleteRect { get; internal set; }
        public VcObjectType ObjectType { get; internal set; }
    }
    public class VcPrintingCompletedEventArgs : VcEventArgs { }
    public class VcResourceSchedulingProgressingEventArgs : VcEventArgs { }
    public class VcResourceSchedulingWarningEventArgs : VcEventArgs { }
    public class VcSashButtonClickedEventArgs : VcEventArgs { }
    public class VcStatusLineTextShowingEventArgs : VcEventArgs { }
    public class VcTableClickingEventArgs : VcEventArgs { }
    public class VcTableColumnWidthChangedEventArgs : VcEventArgs { public VcTable Table { get; internal set; } }
    public class VcTableColumnWidthChangingEventArgs : VcEventArgs { }
    public class VcTableColumnWidthOptimizingEventArgs : VcEventArgs { }
    public class VcTableWidthChangedEventArgs : VcEventArgs { }
    public class VcTableWidthChangingEventArgs : VcEventArgs { }
    public class VcTableWidthChangingExEventArgs : VcEventArgs { public double TableDiagramWidthRatio { get; internal set; } }
    public class VcTextEntrySupplyingEventArgs : VcEventArgs { }
    public class VcTimeScaleChangedEventArgs : VcEventArgs { }
    public class VcTimeScaleClickingEventArgs : VcEventArgs { }
    public class VcTimeScaleEndModifiedEventArgs : VcEventArgs { }
    public class VcTimeScaleSectionRescaledEventArgs : VcEventArgs { }
    public class VcTimeScaleSectionRescaledExEventArgs : VcEventArgs { }
    public class VcTimeScaleSectionRescalingEventArgs : VcEventArgs
    {
        public VcTimeScale TimeScale { get; internal set; }
        public int SectionIndex { get; internal set; }
        public int NewBasicUnitWidth { get; internal set; }
    }
    public class VcTimeScaleSectionRescalingExEventArgs : VcEventArgs { }
    public class VcTimeScaleSectionStartModifiedEventArgs : VcEventArgs { }
    public class VcTimeScaleSectionStartModifyingEventArgs : VcEventArgs { }
    public class VcTimeScaleStartModifiedEventArgs : VcEventArgs { }
    public class VcToolTipTextSupplyingEventArgs : VcEventArgs
    {
        public object HitObject { get; internal set; }
        public VcObjectType HitObjectType { get; internal set; }
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public string Text { get; set; }
    }
    public class VcViewComponentsSizeModifiedEventArgs : VcEventArgs { }
    public class VcWorldViewClosedEventArgs : VcEventArgs { }
    public class VcZoomFactorModifiedEventArgs : VcEventArgs { }

    public partial class VcGantt
    {
        public delegate void VcBoxCreatedEventHandler(object sender, VcBoxCreatedEventArgs e);
        public delegate void VcBoxCreatingEventHandler(object sender, VcBoxCreatingEventArgs e);
        public delegate void VcBoxLeftClickingEventHandler(object sender, VcBoxClickingEventArgs e);
        public delegate void VcBoxLeftDoubleClickingEventHandler(object sender, VcBoxClickingEventArgs e);
        public delegate void VcBoxModifiedEventHandler(object sender, VcBoxModifiedEventArgs e);
        public delegate void VcBoxModifyingEventHandler(object sender, VcBoxModifyingEventArgs e);
        public delegate void VcBoxRightClickingEventHandler(object sender, VcBoxClickingEventArgs e);
        public delegate void VcCalendarGridRightClickingEventHandler(object sender, VcCalendarGridClickingEventArgs e);
        public delegate void VcComponentScrolledEventHandler(object sender, VcComponentScrolledEventArgs e);
        public delegate void VcComponentScrollingEventHandler(object sender, VcComponentScrollingEventArgs e);
        public delegate void VcCurveLeftClickingEventHandler(object sender, VcCurveClickingEventArgs e);
        public delegate void VcCurveLeftDoubleClickingEventHandler(object sender, VcCurveClickingEventArgs e);
        public delegate void VcCurveModifiedEventHandler(object sender, VcCurveModifiedEventArgs e);
        public delegate void VcCurveModifyingEventHandler(object sender, VcCurveModifyingEventArgs e);
        public delegate void VcCurveModifyingExEventHandler(object sender, VcCurveModifyingExEventArgs e);
        public delegate void VcCurvePointDeletingEventHandler(object sender, VcCurvePointDeletingEventArgs e);
        public delegate void VcCurvePointDeletingExEventHandler(object sender, VcCurvePointDeletingExEventArgs e);
        public delegate void VcCurvePointInsertingEventHandler(object sender, VcCurvePointInsertingEventArgs e);
        public delegate void VcCurvePointInsertingExEventHandler(object sender, VcCurvePointInsertingExEventArgs e);
        public delegate void VcCurveRightClickingEventHandler(object sender, VcCurveClickingEventArgs e);
        public delegate void VcDataModifiedEventHandler(object sender, VcDataModifiedEventArgs e);
        public delegate void VcDataRecordCreatedEventHandler(object sender, VcDataRecordCreatedEventArgs e);
        public delegate void VcDataRecordCreatingEventHandler(object sender, VcDataRecordCreatingEventArgs e);
        public delegate void VcDataRecordDeletedEventHandler(object sender, VcDataRecordDeletedEventArgs e);
        public delegate void VcDataRecordDeletingEventHandler(object sender, VcDataRecordDeletingEventArgs e);
        public delegate void VcDataRecordModifiedEventHandler(object sender, VcDataRecordModifiedEventArgs e);
        public delegate void VcDataRecordModifyingEventHandler(object sender, VcDataRecordModifyingEventArgs e);
        public delegate void VcDataRecordNotFoundEventHandler(object sender, VcDataRecordNotFoundEventArgs e);
        public delegate void VcDateLineModifiedEventHandler(object sender, VcDateLineModifiedEventArgs e);
        public delegate void VcDateLineModifyingEventHandler(object sender, VcDateLineModifyingEventArgs e);
        public delegate void VcDateLineRightClickingEventHandler(object sender, VcDateLineClickingEventArgs e);
        public delegate void VcDateShowingEventHandler(object sender, VcDateShowingEventArgs e);
        public delegate void VcDiagramHorizontalScrolledEventHandler(object sender, VcDiagramHorizontalScrolledEventArgs e);
        public delegate void VcDiagramHorizontalScrollingEventHandler(object sender, VcDiagramHorizontalScrollingEventArgs e);
        public delegate void VcDiagramLeftClickingEventHandler(object sender, VcDiagramClickingEventArgs e);
        public delegate void VcDiagramLeftDoubleClickingEventHandler(object sender, VcDiagramClickingEventArgs e);
        public delegate void VcDiagramRightClickingEventHandler(object sender, VcDiagramClickingEventArgs e);
        public delegate void VcDragCompletingEventHandler(object sender, VcDragCompletingEventArgs e);
        public delegate void VcDragOverEventHandler(object sender, VcDragEventArgs e);
        public delegate void VcDragStartingEventHandler(object sender, VcDragStartingEventArgs e);
        public delegate void VcErrorOccuringEventHandler(object sender, VcErrorOccuringEventArgs e);
        public delegate void VcFieldSelectingEventHandler(object sender, VcFieldSelectingEventArgs e);
        public delegate void VcGroupDeletingEventHandler(object sender, VcGroupDeletingEventArgs e);
        public delegate void VcGroupLeftClickingEventHandler(object sender, VcGroupClickingEventArgs e);
        public delegate void VcGroupLeftDoubleClickingEventHandler(object sender, VcGroupClickingEventArgs e);
        public delegate void VcGroupModifiedEventHandler(object sender, VcGroupModifiedEventArgs e);
        public delegate void VcGroupModifyingEventHandler(object sender, VcGroupModifyingEventArgs e);
        public delegate void VcGroupRightClickingEventHandler(object sender, VcGroupClickingEventArgs e);
        public delegate void VcGroupsMarkedEventHandler(object sender, VcGroupsMarkedEventArgs e);
        public delegate void VcGroupsMarkingEventHandler(object sender, VcGroupsMarkingEventArgs e);
        public delegate void VcHelpRequestedEventHandler(object sender, VcHelpRequestedEventArgs e);
        public delegate void VcHistogramCurveNameShowingInMenuEventHandler(object sender, VcHistogramCurveNameShowingInMenuEventArgs e);
        public delegate void VcHistogramLeftClickingEventHandler(object sender, VcHistogramClickingEventArgs e);
        public delegate void VcHistogramLeftDoubleClickingEventHandler(object sender, VcHistogramClickingEventArgs e);
        public delegate void VcHistogramRightClickingEventHandler(object sender, VcHistogramClickingEventArgs e);
        public delegate void VcHistogramsHeightChangedEventHandler(object sender, VcHistogramsHeightChangedEventArgs e);
        public delegate void VcHistogramsHeightChangingEventHandler(object sender, VcHistogramsHeightChangingEventArgs e);
        public delegate void VcHistogramsHeightChangingExEventHandler(object sender, VcHistogramsHeightChangingExEventArgs e);
        public delegate void VcInInteractionEventsEndedEventHandler(object sender, VcInInteractionEventsEndedEventArgs e);
        public delegate void VcInPlaceEditorShowingEventHandler(object sender, VcInPlaceEditorShowingEventArgs e);
        public delegate void VcInteractionEndedEventHandler(object sender, VcInteractionEndedEventArgs e);
        public delegate void VcInteractionModeChangedEventHandler(object sender, VcInteractionModeChangedEventArgs e);
        public delegate void VcInteractionModeChangingEventHandler(object sender, VcInteractionModeChangingEventArgs e);
        public delegate void VcInteractionObjectChangedEventHandler(object sender, VcInteractionObjectChangedEventArgs e);
        public delegate void VcInteractionStartedEventHandler(object sender, VcInteractionStartedEventArgs e);
        public delegate void VcLegendViewClosedEventHandler(object sender, VcLegendViewClosedEventArgs e);
        public delegate void VcLinkCreatedEventHandler(object sender, VcLinkCreatedEventArgs e);
        public delegate void VcLinkCreatingEventHandler(object sender, VcLinkCreatingEventArgs e);
        public delegate void VcLinkDeletedEventHandler(object sender, VcLinkDeletedEventArgs e);
        public delegate void VcLinkDeletingEventHandler(object sender, VcLinkDeletingEventArgs e);
        public delegate void VcLinksLeftClickingEventHandler(object sender, VcLinksClickingEventArgs e);
        public delegate void VcLinksLeftDoubleClickingEventHandler(object sender, VcLinksClickingEventArgs e);
        public delegate void VcLinksRightClickingEventHandler(object sender, VcLinksClickingEventArgs e);
        public delegate void VcNodeCreatedEventHandler(object sender, VcNodeCreatedEventArgs e);
        public delegate void VcNodeCreatingEventHandler(object sender, VcNodeCreatingEventArgs e);
        public delegate void VcNodeDeletedEventHandler(object sender, VcNodeDeletedEventArgs e);
        public delegate void VcNodeDeletingEventHandler(object sender, VcNodeDeletingEventArgs e);
        public delegate void VcNodeLeftClickingEventHandler(object sender, VcNodeClickingEventArgs e);
        public delegate void VcNodeLeftDoubleClickingEventHandler(object sender, VcNodeClickingEventArgs e);
        public delegate void VcNodeModifiedEventHandler(object sender, VcNodeModifiedEventArgs e);
        public delegate void VcNodeModifiedExEventHandler(object sender, VcNodeModifiedExEventArgs e);
        public delegate void VcNodeModifyingEventHandler(object sender, VcNodeModifyingEventArgs e);
        public delegate void VcNodeResizeStartingEventHandler(object sender, VcNodeResizeStartingEventArgs e);
        public delegate void VcNodeRightClickingEventHandler(object sender, VcNodeClickingEventArgs e);
        public delegate void VcNodesMarkedEventHandler(object sender, VcNodesMarkedEventArgs e);
        public delegate void VcNodesMarkingEventHandler(object sender, VcNodesMarkingEventArgs e);
        public delegate void VcNumericScaleLeftClickingEventHandler(object sender, VcNumericScaleClickingEventArgs e);
        public delegate void VcNumericScaleLeftDoubleClickingEventHandler(object sender, VcNumericScaleClickingEventArgs e);
        public delegate void VcNumericScaleRescaledEventHandler(object sender, VcNumericScaleRescaledEventArgs e);
        public delegate void VcNumericScaleRescalingEventHandler(object sender, VcNumericScaleRescalingEventArgs e);
        public delegate void VcNumericScaleRightClickingEventHandler(object sender, VcNumericScaleClickingEventArgs e);
        public delegate void VcObjectDrawingEventHandler(object sender, VcObjectDrawEventArgs e);
        public delegate void VcObjectDrawnEventHandler(object sender, VcObjectDrawnEventArgs e);
        public delegate void VcPrintingCompletedEventHandler(object sender, VcPrintingCompletedEventArgs e);
        public delegate void VcResourceSchedulingProgressingEventHandler(object sender, VcResourceSchedulingProgressingEventArgs e);
        public delegate void VcResourceSchedulingWarningEventHandler(object sender, VcResourceSchedulingWarningEventArgs e);
        public delegate void VcSashButtonClickedEventHandler(object sender, VcSashButtonClickedEventArgs e);
        public delegate void VcStatusLineTextShowingEventHandler(object sender, VcStatusLineTextShowingEventArgs e);
        public delegate void VcTableCaptionLeftClickingEventHandler(object sender, VcTableClickingEventArgs e);
        public delegate void VcTableCaptionLeftDoubleClickingEventHandler(object sender, VcTableClickingEventArgs e);
        public delegate void VcTableCaptionRightClickingEventHandler(object sender, VcTableClickingEventArgs e);
        public delegate void VcTableColumnWidthChangedEventHandler(object sender, VcTableColumnWidthChangedEventArgs e);
        public delegate void VcTableColumnWidthChangingEventHandler(object sender, VcTableColumnWidthChangingEventArgs e);
        public delegate void VcTableColumnWidthOptimizingEventHandler(object sender, VcTableColumnWidthOptimizingEventArgs e);
        public delegate void VcTableWidthChangedEventHandler(object sender, VcTableWidthChangedEventArgs e);
        public delegate void VcTableWidthChangingEventHandler(object sender, VcTableWidthChangingEventArgs e);
        public delegate void VcTableWidthChangingExEventHandler(object sender, VcTableWidthChangingExEventArgs e);
        public delegate void VcTimeScaleChangedEventHandler(object sender, VcTimeScaleChangedEventArgs e);
        public delegate void VcTimeScaleEndModifiedEventHandler(object sender, VcTimeScaleEndModifiedEventArgs e);
        public delegate void VcTimeScaleLeftClickingEventHandler(object sender, VcTimeScaleClickingEventArgs e);
        public delegate void VcTimeScaleLeftDoubleClickingEventHandler(object sender, VcTimeScaleClickingEventArgs e);
        public delegate void VcTimeScaleRightClickingEventHandler(object sender, VcTimeScaleClickingEventArgs e);
        public delegate void VcTimeScaleSectionRescaledEventHandler(object sender, VcTimeScaleSectionRescaledEventArgs e);
        public delegate void VcTimeScaleSectionRescaledExEventHandler(object sender, VcTimeScaleSectionRescaledExEventArgs e);
        public delegate void VcTimeScaleSectionRescalingEventHandler(object sender, VcTimeScaleSectionRescalingEventArgs e);
        public delegate void VcTimeScaleSectionRescalingExEventHandler(object sender, VcTimeScaleSectionRescalingExEventArgs e);
        public delegate void VcTimeScaleSectionStartModifiedEventHandler(object sender, VcTimeScaleSectionStartModifiedEventArgs e);
        public delegate void VcTimeScaleSectionStartModifyingEventHandler(object sender, VcTimeScaleSectionStartModifyingEventArgs e);
        public delegate void VcTimeScaleStartModifiedEventHandler(object sender, VcTimeScaleStartModifiedEventArgs e);
        public delegate void VcToolTipTextSupplyingEventHandler(object sender, VcToolTipTextSupplyingEventArgs e);
        public delegate void VcViewComponentsSizeModifiedEventHandler(object sender, VcViewComponentsSizeModifiedEventArgs e);
        public delegate void VcWorldViewClosedEventHandler(object sender, VcWorldViewClosedEventArgs e);
        public delegate void VcZoomFactorModifiedEventHandler(object sender, VcZoomFactorModifiedEventArgs e);
        public delegate void VcTextEntrySupplyingEventHandler(object sender, VcTextEntrySupplyingEventArgs e);

        public event VcBoxCreatedEventHandler VcBoxCreated;
        public event VcBoxCreatingEventHandler VcBoxCreating;
        public event VcBoxLeftClickingEventHandler VcBoxLeftClicking;
        public event VcBoxLeftDoubleClickingEventHandler VcBoxLeftDoubleClicking;
        public event VcBoxModifiedEventHandler VcBoxModified;
        public event VcBoxModifyingEventHandler VcBoxModifying;
        public event VcBoxRightClickingEventHandler VcBoxRightClicking;
        public event VcCalendarGridRightClickingEventHandler VcCalendarGridRightClicking;
        public event VcComponentScrolledEventHandler VcComponentScrolled;
        public event VcComponentScrollingEventHandler VcComponentScrolling;
        public event VcCurveLeftClickingEventHandler VcCurveLeftClicking;
        public event VcCurveLeftDoubleClickingEventHandler VcCurveLeftDoubleClicking;
        public event VcCurveModifiedEventHandler VcCurveModified;
        public event VcCurveModifyingEventHandler VcCurveModifying;
        public event VcCurveModifyingExEventHandler VcCurveModifyingEx;
        public event VcCurvePointDeletingEventHandler VcCurvePointDeleting;
        public event VcCurvePointDeletingExEventHandler VcCurvePointDeletingEx;
        public event VcCurvePointInsertingEventHandler VcCurvePointInserting;
        public event VcCurvePointInsertingExEventHandler VcCurvePointInsertingEx;
        public event VcCurveRightClickingEventHandler VcCurveRightClicking;
        public event VcDataModifiedEventHandler VcDataModified;
        public event VcDataRecordCreatedEventHandler VcDataRecordCreated;
        public event VcDataRecordCreatingEventHandler VcDataRecordCreating;
        public event VcDataRecordDeletedEventHandler VcDataRecordDeleted;
        public event VcDataRecordDeletingEventHandler VcDataRecordDeleting;
        public event VcDataRecordModifiedEventHandler VcDataRecordModified;
        public event VcDataRecordModifyingEventHandler VcDataRecordModifying;
        public event VcDataRecordNotFoundEventHandler VcDataRecordNotFound;
        public event VcDateLineModifiedEventHandler VcDateLineModified;
        public event VcDateLineModifyingEventHandler VcDateLineModifying;
        public event VcDateLineRightClickingEventHandler VcDateLineRightClicking;
        public event VcDateShowingEventHandler VcDateShowing;
        public event VcDiagramHorizontalScrolledEventHandler VcDiagramHorizontalScrolled;
        public event VcDiagramHorizontalScrollingEventHandler VcDiagramHorizontalScrolling;
        public event VcDiagramLeftClickingEventHandler VcDiagramLeftClicking;
        public event VcDiagramLeftDoubleClickingEventHandler VcDiagramLeftDoubleClicking;
        public event VcDiagramRightClickingEventHandler VcDiagramRightClicking;
        public event VcDragCompletingEventHandler VcDragCompleting;
        public event VcDragOverEventHandler VcDragOver;
        public event VcDragStartingEventHandler VcDragStarting;
        public event VcErrorOccuringEventHandler VcErrorOccuring;
        public event VcFieldSelectingEventHandler VcFieldSelecting;
        public event VcGroupDeletingEventHandler VcGroupDeleting;
        public event VcGroupLeftClickingEventHandler VcGroupLeftClicking;
        public event VcGroupLeftDoubleClickingEventHandler VcGroupLeftDoubleClicking;
        public event VcGroupModifiedEventHandler VcGroupModified;
        public event VcGroupModifyingEventHandler VcGroupModifying;
        public event VcGroupRightClickingEventHandler VcGroupRightClicking;
        public event VcGroupsMarkedEventHandler VcGroupsMarked;
        public event VcGroupsMarkingEventHandler VcGroupsMarking;
        public event VcHelpRequestedEventHandler VcHelpRequested;
        public event VcHistogramCurveNameShowingInMenuEventHandler VcHistogramCurveNameShowingInMenu;
        public event VcHistogramLeftClickingEventHandler VcHistogramLeftClicking;
        public event VcHistogramLeftDoubleClickingEventHandler VcHistogramLeftDoubleClicking;
        public event VcHistogramRightClickingEventHandler VcHistogramRightClicking;
        public event VcHistogramsHeightChangedEventHandler VcHistogramsHeightChanged;
        public event VcHistogramsHeightChangingEventHandler VcHistogramsHeightChanging;
        public event VcHistogramsHeightChangingExEventHandler VcHistogramsHeightChangingEx;
        public event VcInInteractionEventsEndedEventHandler VcInInteractionEventsEnded;
        public event VcInPlaceEditorShowingEventHandler VcInPlaceEditorShowing;
        public event VcInteractionEndedEventHandler VcInteractionEnded;
        public event VcInteractionModeChangedEventHandler VcInteractionModeChanged;
        public event VcInteractionModeChangingEventHandler VcInteractionModeChanging;
        public event VcInteractionObjectChangedEventHandler VcInteractionObjectChanged;
        public event VcInteractionStartedEventHandler VcInteractionStarted;
        public event VcLegendViewClosedEventHandler VcLegendViewClosed;
        public event VcLinkCreatedEventHandler VcLinkCreated;
        public event VcLinkCreatingEventHandler VcLinkCreating;
        public event VcLinkDeletedEventHandler VcLinkDeleted;
        public event VcLinkDeletingEventHandler VcLinkDeleting;
        public event VcLinksLeftClickingEventHandler VcLinksLeftClicking;
        public event VcLinksLeftDoubleClickingEventHandler VcLinksLeftDoubleClicking;
        public event VcLinksRightClickingEventHandler VcLinksRightClicking;
        public event VcNodeCreatedEventHandler VcNodeCreated;
        public event VcNodeCreatingEventHandler VcNodeCreating;
        public event VcNodeDeletedEventHandler VcNodeDeleted;
        public event VcNodeDeletingEventHandler VcNodeDeleting;
        public event VcNodeLeftClickingEventHandler VcNodeLeftClicking;
        public event VcNodeLeftDoubleClickingEventHandler VcNodeLeftDoubleClicking;
        public event VcNodeModifiedEventHandler VcNodeModified;
        public event VcNodeModifiedExEventHandler VcNodeModifiedEx;
        public event VcNodeModifyingEventHandler VcNodeModifying;
        public event VcNodeResizeStartingEventHandler VcNodeResizeStarting;
        public event VcNodeRightClickingEventHandler VcNodeRightClicking;
        public event VcNodesMarkedEventHandler VcNodesMarked;
        public event VcNodesMarkingEventHandler VcNodesMarking;
        public event VcNumericScaleLeftClickingEventHandler VcNumericScaleLeftClicking;
        public event VcNumericScaleLeftDoubleClickingEventHandler VcNumericScaleLeftDoubleClicking;
        public event VcNumericScaleRescaledEventHandler VcNumericScaleRescaled;
        public event VcNumericScaleRescalingEventHandler VcNumericScaleRescaling;
        public event VcNumericScaleRightClickingEventHandler VcNumericScaleRightClicking;
        public event VcObjectDrawingEventHandler VcObjectDrawing;
        public event VcObjectDrawnEventHandler VcObjectDrawn;
        public event VcPrintingCompletedEventHandler VcPrintingCompleted;
        public event VcResourceSchedulingProgressingEventHandler VcResourceSchedulingProgressing;
        public event VcResourceSchedulingWarningEventHandler VcResourceSchedulingWarning;
        public event VcSashButtonClickedEventHandler VcSashButtonClicked;
        public event VcStatusLineTextShowingEventHandler VcStatusLineTextShowing;
        public event VcTableCaptionLeftClickingEventHandler VcTableCaptionLeftClicking;
        public event VcTableCaptionLeftDoubleClickingEventHandler VcTableCaptionLeftDoubleClicking;
        public event VcTableCaptionRightClickingEventHandler VcTableCaptionRightClicking;
        public event VcTableColumnWidthChangedEventHandler VcTableColumnWidthChanged;
        public event VcTableColumnWidthChangingEventHandler VcTableColumnWidthChanging;
        public event VcTableColumnWidthOptimizingEventHandler VcTableColumnWidthOptimizing;
        public event VcTableWidthChangedEventHandler VcTableWidthChanged;
        public event VcTableWidthChangingEventHandler VcTableWidthChanging;
        public event VcTableWidthChangingExEventHandler VcTableWidthChangingEx;
        public event VcTimeScaleChangedEventHandler VcTimeScaleChanged;
        public event VcTimeScaleEndModifiedEventHandler VcTimeScaleEndModified;
        public event VcTimeScaleLeftClickingEventHandler VcTimeScaleLeftClicking;
        public event VcTimeScaleLeftDoubleClickingEventHandler VcTimeScaleLeftDoubleClicking;
        public event VcTimeScaleRightClickingEventHandler VcTimeScaleRightClicking;
        public event VcTimeScaleSectionRescaledEventHandler VcTimeScaleSectionRescaled;
        public event VcTimeScaleSectionRescaledExEventHandler VcTimeScaleSectionRescaledEx;
        public event VcTimeScaleSectionRescalingEventHandler VcTimeScaleSectionRescaling;
        public event VcTimeScaleSectionRescalingExEventHandler VcTimeScaleSectionRescalingEx;
        public event VcTimeScaleSectionStartModifiedEventHandler VcTimeScaleSectionStartModified;
        public event VcTimeScaleSectionStartModifyingEventHandler VcTimeScaleSectionStartModifying;
        public event VcTimeScaleStartModifiedEventHandler VcTimeScaleStartModified;
        public event VcToolTipTextSupplyingEventHandler VcToolTipTextSupplying;
        public event VcViewComponentsSizeModifiedEventHandler VcViewComponentsSizeModified;
        public event VcWorldViewClosedEventHandler VcWorldViewClosed;
        public event VcZoomFactorModifiedEventHandler VcZoomFactorModified;
        public event VcTextEntrySupplyingEventHandler VcTextEntrySupplying;
    }
}
