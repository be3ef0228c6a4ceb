/*
 * Re-raises the NETRONIC VcGantt chart's events as public events of this control, so outside code
 * subscribes here rather than to the chart. Each protected virtual On... handler gets the chart's
 * sender and event args and passes both unchanged to the matching event. Many handlers first set a
 * default on e.ReturnStatus: vcRetStatNoPopup for most right clicks, and vcRetStatFalse for some
 * modify, mark and double-click actions. Because the default is written before subscribers run, a
 * subscriber can still change it. A few handlers also keep shared state: InInteractionMode is set
 * while an interaction runs and decides whether OnNodeModifiedEx forwards anything, and a one-shot
 * timer keeps single clicks on a node apart from double clicks.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using System.Drawing.Drawing2D;
using SyncPlanLite.util;
using SyncPlanLite.view.control.gantt.abstractions;
using SyncPlanLite.view.form;

namespace SyncPlanLite.view.control.gantt
{
    public partial class BaseGantt : DevExpress.XtraEditors.XtraUserControl, IGanttView
    {
        #region 各种事件,等外部程序挂号调用
        /// <summary>
        /// Public events typed with the chart's own VcGantt delegate types, so subscribers get the
        /// same event args object the chart raised, and any ReturnStatus they set goes straight
        /// back to the chart. An event stays null until something subscribes, and the handlers
        /// below do nothing in that case.
        /// </summary>
        public event VcGantt.VcNodeLeftDoubleClickingEventHandler VcNodeLeftDoubleClicking;
        public event VcGantt.VcNodeModifiedEventHandler VcNodeModified;
        public event VcGantt.VcNodeModifiedExEventHandler VcNodeModifiedEx;
        public event VcGantt.VcNodeModifyingEventHandler VcNodeModifying;
        public event VcGantt.VcNodeResizeStartingEventHandler VcNodeResizeStarting;
        public event VcGantt.VcNodeRightClickingEventHandler VcNodeRightClicking;
        public event VcGantt.VcNodesMarkedEventHandler VcNodesMarked;
        public event VcGantt.VcNumericScaleLeftClickingEventHandler VcNumericScaleLeftClicking;
        public event VcGantt.VcNumericScaleLeftDoubleClickingEventHandler VcNumericScaleLeftDoubleClicking;
        public event VcGantt.VcNumericScaleRescaledEventHandler VcNumericScaleRescaled;
        public event VcGantt.VcNumericScaleRescalingEventHandler VcNumericScaleRescaling;
        public event VcGantt.VcNumericScaleRightClickingEventHandler VcNumericScaleRightClicking;
        public event VcGantt.VcObjectDrawingEventHandler VcObjectDrawing;
        public event VcGantt.VcObjectDrawnEventHandler VcObjectDrawn;
        public event VcGantt.VcPrintingCompletedEventHandler VcPrintingCompleted;
        public event VcGantt.VcResourceSchedulingProgressingEventHandler VcResourceSchedulingProgressing;
        public event VcGantt.VcResourceSchedulingWarningEventHandler VcResourceSchedulingWarning;
        public event VcGantt.VcSashButtonClickedEventHandler VcSashButtonClicked;
        public event VcGantt.VcStatusLineTextShowingEventHandler VcStatusLineTextShowing;
        public event VcGantt.VcTableCaptionLeftClickingEventHandler VcTableCaptionLeftClicking;
        public event VcGantt.VcTableCaptionLeftDoubleClickingEventHandler VcTableCaptionLeftDoubleClicking;
        public event VcGantt.VcTableCaptionRightClickingEventHandler VcTableCaptionRightClicking;
        public event VcGantt.VcTableColumnWidthChangedEventHandler VcTableColumnWidthChanged;
        public event VcGantt.VcTableColumnWidthChangingEventHandler VcTableColumnWidthChanging;
        public event VcGantt.VcTableColumnWidthOptimizingEventHandler VcTableColumnWidthOptimizing;
        public event VcGantt.VcTableWidthChangedEventHandler VcTableWidthChanged;
        public event VcGantt.VcTableWidthChangingEventHandler VcTableWidthChanging;
        public event VcGantt.VcTableWidthChangingExEventHandler VcTableWidthChangingEx;
        public event VcGantt.VcTimeScaleChangedEventHandler VcTimeScaleChanged;
        public event VcGantt.VcTimeScaleEndModifiedEventHandler VcTimeScaleEndModified;
        public event VcGantt.VcTimeScaleLeftClickingEventHandler VcTimeScaleLeftClicking;
        public event VcGantt.VcTimeScaleLeftDoubleClickingEventHandler VcTimeScaleLeftDoubleClicking;
        public event VcGantt.VcTimeScaleRightClickingEventHandler VcTimeScaleRightClicking;
        public event VcGantt.VcTimeScaleSectionRescaledEventHandler VcTimeScaleSectionRescaled;
        public event VcGantt.VcTimeScaleSectionRescaledExEventHandler VcTimeScaleSectionRescaledEx;
        public event VcGantt.VcTimeScaleSectionRescalingEventHandler VcTimeScaleSectionRescaling;
        public event VcGantt.VcTimeScaleSectionRescalingExEventHandler VcTimeScaleSectionRescalingEx;
        public event VcGantt.VcTimeScaleSectionStartModifiedEventHandler VcTimeScaleSectionStartModified;
        public event VcGantt.VcTimeScaleSectionStartModifyingEventHandler VcTimeScaleSectionStartModifying;
        public event VcGantt.VcTimeScaleStartModifiedEventHandler VcTimeScaleStartModified;
        public event VcGantt.VcToolTipTextSupplyingEventHandler VcToolTipTextSupplying;
        public event VcGantt.VcViewComponentsSizeModifiedEventHandler VcViewComponentsSizeModified;
        public event VcGantt.VcWorldViewClosedEventHandler VcWorldViewClosed;
        public event VcGantt.VcZoomFactorModifiedEventHandler VcZoomFactorModified;

        /// <summary>
        /// Standard WinForms drag and mouse events declared on this control, next to the chart
        /// events, for outside code to subscribe to.
        /// </summary>
        public event DragEventHandler DragEnter;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;


        /// <summary>
        /// Carries no data beyond EventArgs, so subscribers only learn that Escape was pressed.
        /// </summary>
        public event EventHandler EscapeKeyClick;

        /// <summary>
        /// The GanttArrowDirection argument tells subscribers which arrow key was pressed, so one
        /// event serves all directions.
        /// </summary>
        public event EventHandler<GanttArrowDirection> ArrowKeyClick;
        #endregion




        #region 各种事件处理程序
        /// <summary>
        /// Shared pattern for the pass-through handlers: the null-conditional Invoke is a no-op
        /// when nobody has subscribed, and sender and args are passed on unchanged. A derived class
        /// that overrides one of these virtual handlers must call the base version, or the matching
        /// public event is never raised.
        /// </summary>
        protected virtual void OnBoxCreated(object sender, VcBoxCreatedEventArgs  e)
        {
            VcBoxCreated?.Invoke(sender, e);
        }

        protected virtual void OnBoxCreating(object sender, VcBoxCreatingEventArgs e)
        {
            VcBoxCreating?.Invoke(sender, e);
        }

        protected virtual void OnBoxLeftClicking(object sender, VcBoxClickingEventArgs e)
        {
            VcBoxLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnBoxLeftDoubleClicking(object sender, VcBoxClickingEventArgs e)
        {
            VcBoxLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnBoxModified(object sender, VcBoxModifiedEventArgs e)
        {
            VcBoxModified?.Invoke(sender, e);
        }

        protected virtual void OnBoxModifying(object sender, VcBoxModifyingEventArgs e)
        {
            VcBoxModifying?.Invoke(sender, e);
        }

        protected virtual void OnBoxRightClicking(object sender, VcBoxClickingEventArgs e)
        {
            VcBoxRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnCalendarGridRightClicking(object sender, VcCalendarGridClickingEventArgs e)
        {
            VcCalendarGridRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnComponentScrolled(object sender, VcComponentScrolledEventArgs e)
        {
            VcComponentScrolled?.Invoke(sender, e);
        }

        protected virtual void OnComponentScrolling(object sender, VcComponentScrollingEventArgs e)
        {
            VcComponentScrolling?.Invoke(sender, e);
        }

        protected virtual void OnCurveLeftClicking(object sender, VcCurveClickingEventArgs e)
        {
            VcCurveLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnCurveLeftDoubleClicking(object sender, VcCurveClickingEventArgs e)
        {
            VcCurveLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnCurveModified(object sender, VcCurveModifiedEventArgs e)
        {
            VcCurveModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises no event. It only answers the chart with vcRetStatFalse, so subscribers are never
        /// told about this step, whatever its outcome.
        /// </summary>
        protected virtual void OnCurveModifying(object sender, VcCurveModifyingEventArgs e)
        {
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
        }

        /// <summary>
        /// Same as OnCurveModifying for the extended variant: the status is fixed to vcRetStatFalse
        /// and nothing is forwarded.
        /// </summary>
        protected virtual void OnCurveModifyingEx(object sender, VcCurveModifyingExEventArgs e)
        {
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
        }

        protected virtual void OnCurvePointDeleting(object sender, VcCurvePointDeletingEventArgs e)
        {
            VcCurvePointDeleting?.Invoke(sender, e);
        }

        protected virtual void OnCurvePointDeletingEx(object sender, VcCurvePointDeletingExEventArgs e)
        {
            VcCurvePointDeletingEx?.Invoke(sender, e);
        }

        protected virtual void OnCurvePointInserting(object sender, VcCurvePointInsertingEventArgs e)
        {
            VcCurvePointInserting?.Invoke(sender, e);
        }

        protected virtual void OnCurvePointInsertingEx(object sender, VcCurvePointInsertingExEventArgs e)
        {
            VcCurvePointInsertingEx?.Invoke(sender, e);
        }

        /// <summary>
        /// The status is set before subscribers run, so vcRetStatNoPopup is only a default that a
        /// subscriber may replace. The same order is used in every right-click handler that sets
        /// this value.
        /// </summary>
        protected virtual void OnCurveRightClicking(object sender, VcCurveClickingEventArgs e)
        {
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcCurveRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnDataModified(object sender, VcDataModifiedEventArgs e)
        {
            VcDataModified?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordCreated(object sender, VcDataRecordCreatedEventArgs e)
        {
            VcDataRecordCreated?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordCreating(object sender, VcDataRecordCreatingEventArgs e)
        {
            VcDataRecordCreating?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordDeleted(object sender, VcDataRecordDeletedEventArgs e)
        {
            VcDataRecordDeleted?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordDeleting(object sender, VcDataRecordDeletingEventArgs e)
        {
            VcDataRecordDeleting?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordModified(object sender, VcDataRecordModifiedEventArgs e)
        {
            VcDataRecordModified?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordModifying(object sender, VcDataRecordModifyingEventArgs e)
        {
            VcDataRecordModifying?.Invoke(sender, e);
        }

        protected virtual void OnDataRecordNotFound(object sender, VcDataRecordNotFoundEventArgs e)
        {
            VcDataRecordNotFound?.Invoke(sender, e);
        }

        protected virtual void OnDateLineModified(object sender, VcDateLineModifiedEventArgs e)
        {
            VcDateLineModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Shows a modal dialog, pre-filled with the date line's current date, whenever the chart
        /// reports a date line being modified. The dialog result picks the outcome: OK writes the
        /// chosen time to the date line, No rejects the change through ReturnStatus, and any other
        /// result, such as Cancel, leaves the status as the chart sent it.
        /// </summary>
        protected virtual void OnDateLineModifying(object sender, VcDateLineModifyingEventArgs e)
        {
            // With a using declaration the form is disposed when the method returns, which comes
            // after the public event below has been raised. Only StartTime is read from the form,
            // and it is read before disposal.
            using var form = new ModifyStartEndTimeForm(TextExtender, e.DateLine.Date);
            var r = form.ShowDialog();
            if (r == DialogResult.OK)
            {
                var dlc = vcGantt.DateLineCollection;
                // The date line is looked up again by name in the chart's DateLineCollection, and
                // the date is set on that entry rather than on e.DateLine. The new date comes from
                // form.StartTime; the form's other values are not used here.
                dlc.DateLineByName(e.DateLine.Name).Date = form.StartTime;
                // Update is called after the date is set so the collection applies the change to
                // the chart.
                dlc.Update();
            }
            else if (r == DialogResult.No)
            {
                // Only the No result rejects the modification.
                e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            }
            // Raised in all three dialog outcomes, after the status has been decided, so
            // subscribers see the final ReturnStatus and can still change it.
            VcDateLineModifying?.Invoke(sender, e);
        }

        protected virtual void OnDateLineRightClicking(object sender, VcDateLineClickingEventArgs e)
        {
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcDateLineRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnDateShowing(object sender, VcDateShowingEventArgs e)
        {
            VcDateShowing?.Invoke(sender, e);
        }

        protected virtual void OnDiagramHorizontalScrolled(object sender, VcDiagramHorizontalScrolledEventArgs e)
        {
            VcDiagramHorizontalScrolled?.Invoke(sender, e);
        }

        protected virtual void OnDiagramHorizontalScrolling(object sender, VcDiagramHorizontalScrollingEventArgs e)
        {
            VcDiagramHorizontalScrolling?.Invoke(sender, e);
        }

        protected virtual void OnDiagramLeftClicking(object sender, VcDiagramClickingEventArgs e)
        {
            VcDiagramLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnDiagramLeftDoubleClicking(object sender, VcDiagramClickingEventArgs e)
        {
            VcDiagramLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnDiagramRightClicking(object sender, VcDiagramClickingEventArgs e)
        {
            // Default of no popup for diagram right clicks, set before subscribers run as in the
            // curve handler.
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcDiagramRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnDragCompleting(object sender, VcDragCompletingEventArgs e)
        {
            VcDragCompleting?.Invoke(sender, e);
        }

        protected virtual void OnDragOver(object sender, VcDragEventArgs e)
        {
            VcDragOver?.Invoke(sender, e);
        }

        protected virtual void OnDragStarting(object sender, VcDragStartingEventArgs e)
        {
            VcDragStarting?.Invoke(sender, e);
        }

        protected virtual void OnErrorOccuring(object sender, VcErrorOccuringEventArgs e)
        {
            VcErrorOccuring?.Invoke(sender, e);
        }

        protected virtual void OnFieldSelecting(object sender, VcFieldSelectingEventArgs e)
        {
            VcFieldSelecting?.Invoke(sender, e);
        }


        protected virtual void OnGroupDeleting(object sender, VcGroupDeletingEventArgs e)
        {
            VcGroupDeleting?.Invoke(sender, e);
        }

        protected virtual void OnGroupLeftClicking(object sender, VcGroupClickingEventArgs e)
        {
            // 单击一个分组
            DebugUtil.TraceMethod();
            VcGroupLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnGroupLeftDoubleClicking(object sender, VcGroupClickingEventArgs e)
        {
            VcGroupLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnGroupModified(object sender, VcGroupModifiedEventArgs e)
        {
            VcGroupModified?.Invoke(sender, e);
        }

        protected virtual void OnGroupModifying(object sender, VcGroupModifyingEventArgs e)
        {
            VcGroupModifying?.Invoke(sender, e);
        }

        protected virtual void OnGroupRightClicking(object sender, VcGroupClickingEventArgs e)
        {
            // Same no-popup default for group right clicks.
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcGroupRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnGroupsMarked(object sender, VcGroupsMarkedEventArgs e)
        {
            VcGroupsMarked?.Invoke(sender, e);
        }

        protected virtual void OnGroupsMarking(object sender, VcGroupsMarkingEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcGroupsMarking?.Invoke(sender, e);
        }


        protected virtual void OnHelpRequested(object sender, VcHelpRequestedEventArgs e)
        {
            VcHelpRequested?.Invoke(sender, e);
        }

        protected virtual void OnHistogramCurveNameShowingInMenu(object sender, VcHistogramCurveNameShowingInMenuEventArgs e)
        {
            VcHistogramCurveNameShowingInMenu?.Invoke(sender, e);
        }

        protected virtual void OnHistogramLeftClicking(object sender, VcHistogramClickingEventArgs e)
        {
            VcHistogramLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnHistogramLeftDoubleClicking(object sender, VcHistogramClickingEventArgs e)
        {
            VcHistogramLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnHistogramRightClicking(object sender, VcHistogramClickingEventArgs e)
        {
            // Same no-popup default for histogram right clicks.
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcHistogramRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnHistogramsHeightChanged(object sender, VcHistogramsHeightChangedEventArgs e)
        {
            VcHistogramsHeightChanged?.Invoke(sender, e);
        }

        protected virtual void OnHistogramsHeightChanging(object sender, VcHistogramsHeightChangingEventArgs e)
        {
            VcHistogramsHeightChanging?.Invoke(sender, e);
        }

        protected virtual void OnHistogramsHeightChangingEx(object sender, VcHistogramsHeightChangingExEventArgs e)
        {
            VcHistogramsHeightChangingEx?.Invoke(sender, e);
        }

        protected virtual void OnInInteractionEventsEnded(object sender, VcInInteractionEventsEndedEventArgs e)
        {
            // Sets the mode to -1, a value that none of the named VcInInteractionMode members is
            // shown to use here, as a marker that no interaction is running. OnNodeModifiedEx
            // checks for this value as well as for vcsimNone.
            InInteractionMode = (VcInInteractionMode)(-1);
            VcInInteractionEventsEnded?.Invoke(sender, e);
        }

        protected virtual void OnInPlaceEditorShowing(object sender, VcInPlaceEditorShowingEventArgs e)
        {
            VcInPlaceEditorShowing?.Invoke(sender, e);
        }

        protected virtual void OnInteractionEnded(object sender, VcInteractionEndedEventArgs e)
        {
            VcInteractionEnded?.Invoke(sender, e);
        }

        protected virtual void OnInteractionModeChanged(object sender, VcInteractionModeChangedEventArgs e)
        {
            VcInteractionModeChanged?.Invoke(sender, e);
        }

        protected virtual void OnInteractionModeChanging(object sender, VcInteractionModeChangingEventArgs e)
        {
            VcInteractionModeChanging?.Invoke(sender, e);
        }

        protected virtual void OnInteractionObjectChanged(object sender, VcInteractionObjectChangedEventArgs e)
        {
            // Keeps InInteractionMode in step with the chart whenever the interaction target
            // changes. OnNodeModifiedEx reads the stored value.
            InInteractionMode = e.InInteractionMode;
            VcInteractionObjectChanged?.Invoke(sender, e);
        }

        protected virtual void OnInteractionStarted(object sender, VcInteractionStartedEventArgs e)
        {
            // Records the mode as soon as an interaction begins. OnInInteractionEventsEnded resets
            // it to -1.
            InInteractionMode = e.InInteractionMode;
            VcInteractionStarted?.Invoke(sender, e);
        }

        protected virtual void OnLegendViewClosed(object sender, VcLegendViewClosedEventArgs e)
        {
            VcLegendViewClosed?.Invoke(sender, e);
        }

        protected virtual void OnLinkCreated(object sender, VcLinkCreatedEventArgs e)
        {
            VcLinkCreated?.Invoke(sender, e);
        }

        protected virtual void OnLinkCreating(object sender, VcLinkCreatingEventArgs e)
        {
            VcLinkCreating?.Invoke(sender, e);
        }

        protected virtual void OnLinkDeleted(object sender, VcLinkDeletedEventArgs e)
        {
            VcLinkDeleted?.Invoke(sender, e);
        }

        protected virtual void OnLinkDeleting(object sender, VcLinkDeletingEventArgs e)
        {
            VcLinkDeleting?.Invoke(sender, e);
        }

        protected virtual void OnLinksLeftClicking(object sender, VcLinksClickingEventArgs e)
        {
            VcLinksLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnLinksLeftDoubleClicking(object sender, VcLinksClickingEventArgs e)
        {
            VcLinksLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnLinksRightClicking(object sender, VcLinksClickingEventArgs e)
        {
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcLinksRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnNodeCreated(object sender, VcNodeCreatedEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeCreated?.Invoke(sender, e);
        }

        protected virtual void OnNodeCreating(object sender, VcNodeCreatingEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeCreating?.Invoke(sender, e);
        }

        protected virtual void OnNodeDeleted(object sender, VcNodeDeletedEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeDeleted?.Invoke(sender, e);
        }

        protected virtual void OnNodeDeleting(object sender, VcNodeDeletingEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeDeleting?.Invoke(sender, e);
        }

        protected virtual void OnNodeLeftClicking(object sender, VcNodeClickingEventArgs e)
        {
            DebugUtil.TraceMethod();
            // Every fresh click clears the double-click flag. OnNodeLeftDoubleClicking sets it to
            // true again.
            _isNodeDoubleClick = false;
            // Disposing the pending timer drops any single click still waiting. If two nodes are
            // clicked in quick succession, only the later click reaches subscribers.
            _nodeClickTimer?.Dispose();
            // A single click is held back for the system double-click time and then raised from a
            // timer. A double click that comes first disposes the timer, so subscribers get either
            // the click or the double click, not both. The timer is one-shot (period Infinite).
            // Its callback runs on a thread-pool thread and hands the click to the UI thread, where
            // VcNodeLeftClicking handlers run.
            _nodeClickTimer = new System.Threading.Timer(_ =>
            {
                // IsHandleCreated is checked because BeginInvoke needs a window handle. If the
                // control has no handle when the timer fires, for example because it was closed
                // during the wait, the click is dropped rather than raised.
                if (IsHandleCreated) BeginInvoke(new Action(() => VcNodeLeftClicking?.Invoke(sender, e)));
            }, null, SystemInformation.DoubleClickTime, Timeout.Infinite);
        }

        protected virtual void OnNodeLeftDoubleClicking(object sender, VcNodeClickingEventArgs e)
        {
            DebugUtil.TraceMethod();
            // Marks that a double click happened. OnNodeLeftClicking resets the flag on the next
            // single click.
            _isNodeDoubleClick = true;
            // Disposing the timer stops the single click that the first half of this double click
            // had scheduled. Setting the field to null lets the next single click create a new
            // timer and lets a later double click skip disposal.
            _nodeClickTimer?.Dispose();
            _nodeClickTimer = null;
            // vcRetStatFalse is sent to the chart as a default and is written before subscribers
            // run, so a subscriber can still replace it.
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            VcNodeLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnNodeModified(object sender, VcNodeModifiedEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeModified?.Invoke(sender, e);
        }
        //node modify: when modifying and end
        protected virtual void OnNodeModifiedEx(object sender, VcNodeModifiedExEventArgs e)
        {
            // InInteractionMode use to determining that if Modification is ending.
            if (IsLiveUpdate && ((int)InInteractionMode == -1 || InInteractionMode == VcInInteractionMode.vcsimNone) && this.ModifyingEnd)
            {
                // VcNodeModifiedEx is forwarded only when three things hold: IsLiveUpdate is true,
                // InInteractionMode is -1 (set by OnInInteractionEventsEnded) or vcsimNone, and
                // ModifyingEnd is true. If the chart raises this event while an interaction is
                // still running, InInteractionMode still holds the value stored by
                // OnInteractionStarted, and the event is dropped without a trace.
                DebugUtil.TraceMethod();
                VcNodeModifiedEx?.Invoke(sender, e);
            }
        }
        //node modify:  - when modifying
        protected virtual void OnNodeModifying(object sender, VcNodeModifyingEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeModifying?.Invoke(sender, e);
        }

        protected virtual void OnNodeResizeStarting(object sender, VcNodeResizeStartingEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodeResizeStarting?.Invoke(sender, e);
        }

        protected virtual void OnNodeRightClicking(object sender, VcNodeClickingEventArgs e)
        {
            DebugUtil.TraceMethod();
            // Default of no popup for node right clicks, set before subscribers run.
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcNodeRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnNodesMarked(object sender, VcNodesMarkedEventArgs e)
        {
            DebugUtil.TraceMethod();
            VcNodesMarked?.Invoke(sender, e);
        }

        protected virtual void OnNodesMarking(object sender, VcNodesMarkingEventArgs e)
        {
            // Raises no event. Every marking attempt on nodes is answered with vcRetStatFalse, and
            // subscribers cannot change that here.
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
        }

        protected virtual void OnNumericScaleLeftClicking(object sender, VcNumericScaleClickingEventArgs e)
        {
            VcNumericScaleLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnNumericScaleLeftDoubleClicking(object sender, VcNumericScaleClickingEventArgs e)
        {
            VcNumericScaleLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnNumericScaleRescaled(object sender, VcNumericScaleRescaledEventArgs e)
        {
            VcNumericScaleRescaled?.Invoke(sender, e);
        }

        protected virtual void OnNumericScaleRescaling(object sender, VcNumericScaleRescalingEventArgs e)
        {
            VcNumericScaleRescaling?.Invoke(sender, e);
        }

        protected virtual void OnNumericScaleRightClicking(object sender, VcNumericScaleClickingEventArgs e)
        {
            // Unlike most right-click handlers in this class, it leaves ReturnStatus as the chart
            // delivered it and sets no default.
            VcNumericScaleRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnObjectDrawing(object sender, VcObjectDrawEventArgs e)
        {
            VcObjectDrawing?.Invoke(sender, e);
        }

        protected virtual void OnObjectDrawn(object sender, VcObjectDrawnEventArgs e)
        {
            VcObjectDrawn?.Invoke(sender, e);
        }

        protected virtual void OnPrintingCompleted(object sender, VcPrintingCompletedEventArgs e)
        {
            VcPrintingCompleted?.Invoke(sender, e);
        }

        protected virtual void OnResourceSchedulingProgressing(object sender, VcResourceSchedulingProgressingEventArgs e)
        {
            VcResourceSchedulingProgressing?.Invoke(sender, e);
        }

        protected virtual void OnResourceSchedulingWarning(object sender, VcResourceSchedulingWarningEventArgs e)
        {
            VcResourceSchedulingWarning?.Invoke(sender, e);
        }


        protected virtual void OnSashButtonClicked(object sender, VcSashButtonClickedEventArgs e)
        {
            VcSashButtonClicked?.Invoke(sender, e);
        }

        protected virtual void OnStatusLineTextShowing(object sender, VcStatusLineTextShowingEventArgs e)
        {
            VcStatusLineTextShowing?.Invoke(sender, e);
        }

        protected virtual void OnTableCaptionLeftClicking(object sender, VcTableClickingEventArgs e)
        {
            VcTableCaptionLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnTableCaptionLeftDoubleClicking(object sender, VcTableClickingEventArgs e)
        {
            VcTableCaptionLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnTableCaptionRightClicking(object sender, VcTableClickingEventArgs e)
        {
            // Table caption right clicks also get no no-popup default, so the status is whatever
            // the chart sent unless a subscriber sets it.
            VcTableCaptionRightClicking?.Invoke(sender, e);
        }

        protected virtual void OnTableColumnWidthChanged(object sender, VcTableColumnWidthChangedEventArgs e)
        {
            VcTableColumnWidthChanged?.Invoke(sender, e);
        }

        protected virtual void OnTableColumnWidthChanging(object sender, VcTableColumnWidthChangingEventArgs e)
        {
            VcTableColumnWidthChanging?.Invoke(sender, e);
        }

        protected virtual void OnTableColumnWidthOptimizing(object sender, VcTableColumnWidthOptimizingEventArgs e)
        {
            VcTableColumnWidthOptimizing?.Invoke(sender, e);
        }

        protected virtual void OnTableWidthChanged(object sender, VcTableWidthChangedEventArgs e)
        {
            VcTableWidthChanged?.Invoke(sender, e);
        }

        protected virtual void OnTableWidthChanging(object sender, VcTableWidthChangingEventArgs e)
        {
            VcTableWidthChanging?.Invoke(sender, e);
        }

        protected virtual void OnTableWidthChangingEx(object sender, VcTableWidthChangingExEventArgs e)
        {
            VcTableWidthChangingEx?.Invoke(sender, e);
        }

        protected virtual void OnTimeScaleChanged(object sender, VcTimeScaleChangedEventArgs e)
        {
            VcTimeScaleChanged?.Invoke(sender, e);
        }

        protected virtual void OnTimeScaleEndModified(object sender, VcTimeScaleEndModifiedEventArgs e)
        {
            VcTimeScaleEndModified?.Invoke(sender, e);
        }

        protected virtual void OnTimeScaleLeftClicking(object sender, VcTimeScaleClickingEventArgs e)
        {
            VcTimeScaleLeftClicking?.Invoke(sender, e);
        }

        protected virtual void OnTimeScaleLeftDoubleClicking(object sender, VcTimeScaleClickingEventArgs e)
        {
            // vcRetStatFalse is the default answer to a time scale double click, written before
            // subscribers run so they can replace it.
            e.ReturnStatus = VcReturnStatus.vcRetStatFalse;
            VcTimeScaleLeftDoubleClicking?.Invoke(sender, e);
        }

        protected virtual void OnTimeScaleRightClicking(object sender, VcTimeScaleClickingEventArgs e)
        {
            // No-popup default for time scale right clicks, set before subscribers run as in the
            // other right-click handlers.
            e.ReturnStatus = VcReturnStatus.vcRetStatNoPopup;
            VcTimeScaleRightClicking?.Invoke(sender, e);
        }
        #endregion

    }
}
