#region Using Directives

using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using NETRONIC.XGantt;
using NLog;
using SyncPlanLite.view.control.gantt.abstractions;

#endregion

namespace SyncPlanLite.view.control.gantt;

/// <summary>
///     Base class for Gantt chart implementations in the application.
///     Provides core functionality for Gantt chart interactions, display, and manipulation.
/// </summary>
/// <remarks>
///     This class implements the common interface and event handling for Gantt chart controls,
///     allowing for consistent behavior across different Gantt chart implementations.
///     It wraps the underlying NETRONIC XGantt control functionality and provides a more
///     user-friendly API with standardized event handling.
/// </remarks>
public partial class BaseGantt : XtraUserControl, IGanttView
{
    /// <summary>
    ///     The NLog logger instance used for logging in this class.
    ///     Logs are used to track errors, warnings, and informational events that occur during execution.
    ///     Use this instance for all logging calls within this class and its derived classes.
    /// </summary>
    /// <returns>
    ///     A <see cref="Logger"/> object for writing log messages.
    /// </returns>
    protected static readonly Logger _log = LogManager.GetCurrentClassLogger();
    #region ==== Overridden virtual protected methods ====

    /// <summary>
    ///     Raises the VcTimeScaleSectionRescaled event to notify subscribers that
    ///     a time scale section has been rescaled.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionRescaledEventArgs"/> that contains event data
    /// about the specific time scale section that was rescaled.</param>
    /// <remarks>
    ///     This method is called when a time scale section has been rescaled and provides
    ///     additional information about the rescaling operation through the event arguments.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section is rescaled, or subscribe to the VcTimeScaleSectionRescaled event.
    /// </remarks>
    protected virtual void OnTimeScaleSectionRescaled(object sender, VcTimeScaleSectionRescaledEventArgs e)
    {
        // The original sender is passed through unchanged, so listeners receive the inner chart
        // control rather than this wrapper. The null-conditional call makes raising with no
        // subscribers a no-op.
        VcTimeScaleSectionRescaled?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleSectionRescaledEx event to notify subscribers that
    ///     a time scale section has been rescaled with extended information.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionRescaledExEventArgs"/> that contains event data
    /// with extended details about the specific time scale section that was rescaled.</param>
    /// <remarks>
    ///     This method is called when a time scale section has been rescaled and provides
    ///     additional information about the rescaling operation through the event arguments.
    ///     This extended version provides more detailed information about the rescaling operation
    ///     compared to the standard OnTimeScaleSectionRescaled method.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section is rescaled.
    /// </remarks>
    protected virtual void OnTimeScaleSectionRescaledEx(object sender, VcTimeScaleSectionRescaledExEventArgs e)
    {
        // This is forwarded separately from the non-extended event, so a listener attached to both
        // is called once for each.
        VcTimeScaleSectionRescaledEx?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleSectionRescaling event to notify subscribers that
    ///     a time scale section is about to be rescaled.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionRescalingEventArgs"/> that contains event data
    /// about the specific time scale section that is about to be rescaled.</param>
    /// <remarks>
    ///     This method is called when a time scale section is about to be rescaled and provides
    ///     additional information about the rescaling operation through the event arguments.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section is about to be rescaled, or subscribe to the VcTimeScaleSectionRescaling event.
    /// </remarks>
    protected virtual void OnTimeScaleSectionRescaling(object sender, VcTimeScaleSectionRescalingEventArgs e)
    {
        // Because e is passed through as the same instance, any change a listener makes to it is
        // seen by the chart that raised the event.
        VcTimeScaleSectionRescaling?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleSectionRescalingEx event to notify subscribers that
    ///     a time scale section is about to be rescaled with extended information.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionRescalingExEventArgs"/> that contains event data
    /// with extended details about the specific time scale section that is about to be rescaled.</param>
    /// <remarks>
    ///     This method is called when a time scale section is about to be rescaled and provides
    ///     additional information about the rescaling operation through the event arguments.
    ///     This extended version provides more detailed information about the rescaling operation
    ///     compared to the standard OnTimeScaleSectionRescaling method.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section is about to be rescaled.
    /// </remarks>
    protected virtual void OnTimeScaleSectionRescalingEx(object sender, VcTimeScaleSectionRescalingExEventArgs e)
    {
        // As with the non-extended rescaling event, e is shared with the chart, so listener
        // changes to it are visible to the chart.
        VcTimeScaleSectionRescalingEx?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleSectionStartModified event to notify subscribers that
    ///     the start of a time scale section has been modified.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionStartModifiedEventArgs"/> that contains event data
    /// about the specific time scale section whose start has been modified.</param>
    /// <remarks>
    ///     This method is called when the start of a time scale section has been modified and
    ///     provides information about the modification through the event arguments.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section's start is modified, or subscribe to the VcTimeScaleSectionStartModified event.
    /// </remarks>
    protected virtual void OnTimeScaleSectionStartModified(object sender, VcTimeScaleSectionStartModifiedEventArgs e)
    {
        // The sender and arguments are forwarded as received; nothing is filtered or copied here.
        VcTimeScaleSectionStartModified?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleSectionStartModifying event to notify subscribers that
    ///     the start of a time scale section is about to be modified.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleSectionStartModifyingEventArgs"/> that contains event data
    /// about the specific time scale section whose start is about to be modified.</param>
    /// <remarks>
    ///     This method is called when the start of a time scale section is about to be modified and
    ///     provides information about the modification through the event arguments.
    ///     Derived classes can override this method to add custom behavior when a time scale
    ///     section's start is about to be modified, or subscribe to the VcTimeScaleSectionStartModifying event.
    /// </remarks>
    protected virtual void OnTimeScaleSectionStartModifying(object sender, VcTimeScaleSectionStartModifyingEventArgs e)
    {
        // The same argument instance goes to every listener in subscription order, so a later
        // listener sees changes made by an earlier one.
        VcTimeScaleSectionStartModifying?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcTimeScaleStartModified event to notify subscribers that
    ///     the start of the time scale has been modified.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcTimeScaleStartModifiedEventArgs"/> that contains event data
    /// about the modification of the time scale start.</param>
    /// <remarks>
    ///     This method is called when the start of the time scale has been modified and
    ///     provides information about the modification through the event arguments.
    ///     Derived classes can override this method to add custom behavior when the time scale
    ///     start is modified, or subscribe to the VcTimeScaleStartModified event.
    /// </remarks>
    protected virtual void OnTimeScaleStartModified(object sender, VcTimeScaleStartModifiedEventArgs e)
    {
        // The sender and arguments are forwarded as received; with no subscribers nothing happens.
        VcTimeScaleStartModified?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcToolTipTextSupplying event to notify subscribers that
    ///     tooltip text is being supplied for a node.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcToolTipTextSupplyingEventArgs"/> that contains event data
    /// about the tooltip text being supplied, including the node for which the tooltip is being requested.</param>
    /// <remarks>
    ///     This method is called when tooltip text is being supplied for a node and provides
    ///     information about the node through the event arguments.
    ///     Derived classes can override this method to customize tooltip text for specific nodes,
    ///     or subscribe to the VcToolTipTextSupplying event.
    /// </remarks>
    protected virtual void OnToolTipTextSupplying(object sender, VcToolTipTextSupplyingEventArgs e)
    {
        // Tooltip text is set on e by listeners; if none is attached, e is left exactly as the
        // chart supplied it.
        VcToolTipTextSupplying?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcViewComponentsSizeModified event to notify subscribers that
    ///     the size of a view component has been modified.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcViewComponentsSizeModifiedEventArgs"/> that contains event data
    /// about the modification of a view component's size.</param>
    /// <remarks>
    ///     This method is called when the size of a view component has been modified and
    ///     provides information about the modification through the event arguments.
    ///     Derived classes can override this method to add custom behavior when a view
    ///     component's size is modified, or subscribe to the VcViewComponentsSizeModified event.
    /// </remarks>
    protected virtual void OnViewComponentsSizeModified(object sender, VcViewComponentsSizeModifiedEventArgs e)
    {
        // The sender and arguments are forwarded as received; with no subscribers nothing happens.
        VcViewComponentsSizeModified?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcWorldViewClosed event to notify subscribers that
    ///     the world view has been closed.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcWorldViewClosedEventArgs"/> that contains event data
    /// about the closing of the world view.</param>
    /// <remarks>
    ///     This method is called when the world view has been closed and
    ///     provides information about the closing through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     the world view is closed, or subscribe to the VcWorldViewClosed event.
    /// </remarks>
    protected virtual void OnWorldViewClosed(object sender, VcWorldViewClosedEventArgs e)
    {
        // The sender and arguments are forwarded as received; with no subscribers nothing happens.
        VcWorldViewClosed?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the VcZoomFactorModified event to notify subscribers that
    ///     the zoom factor has been modified.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="VcZoomFactorModifiedEventArgs"/> that contains event data
    /// about the modification of the zoom factor.</param>
    /// <remarks>
    ///     This method is called when the zoom factor has been modified and
    ///     provides information about the modification through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     the zoom factor is modified, or subscribe to the VcZoomFactorModified event.
    /// </remarks>
    protected virtual void OnZoomFactorModified(object sender, VcZoomFactorModifiedEventArgs e)
    {
        // The sender and arguments are forwarded as received; with no subscribers nothing happens.
        VcZoomFactorModified?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the DragEnter event to notify subscribers that
    ///     a drag-and-drop operation has entered the Gantt chart control.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="DragEventArgs"/> that contains event data
    /// about the drag-and-drop operation.</param>
    /// <remarks>
    ///     This method is called when a drag-and-drop operation enters the Gantt chart control
    ///     and provides information about the operation through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     a drag-and-drop operation enters the control, or subscribe to the DragEnter event.
    /// </remarks>
    protected virtual void OnDragEnter(object sender, DragEventArgs e)
    {
        // A listener must set e.Effect for the drop to be accepted; with no subscribers the effect
        // keeps whatever value it already had.
        DragEnter?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the MouseDown event to notify subscribers that
    ///     a mouse button has been pressed down on the Gantt chart control.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains event data
    /// about the mouse button press.</param>
    /// <remarks>
    ///     This method is called when a mouse button has been pressed down on the Gantt chart
    ///     and provides information about the press through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     a mouse button is pressed down, or subscribe to the MouseDown event.
    /// </remarks>
    protected virtual void OnMouseDown(object sender, MouseEventArgs e)
    {
        // The mouse position in e is relative to the control that raised the event, which is
        // sender and not necessarily this wrapper.
        MouseDown?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the MouseMove event to notify subscribers that
    ///     the mouse cursor has moved over the Gantt chart control.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains event data
    /// about the mouse movement.</param>
    /// <remarks>
    ///     This method is called when the mouse cursor has moved over the Gantt chart
    ///     and provides information about the movement through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     the mouse cursor moves over the Gantt chart, or subscribe to the MouseMove event.
    /// </remarks>
    protected virtual void OnMouseMove(object sender, MouseEventArgs e)
    {
        // This runs on every pointer move over the chart, so listeners should return quickly to
        // keep the UI responsive.
        MouseMove?.Invoke(sender, e);
    }

    /// <summary>
    ///     Raises the MouseUp event to notify subscribers that
    ///     a mouse button has been released after being pressed on the Gantt chart control.
    /// </summary>
    /// <param name="sender">The source of the event, typically the Gantt chart control.</param>
    /// <param name="e">A <see cref="MouseEventArgs"/> that contains event data
    /// about the mouse button release.</param>
    /// <remarks>
    ///     This method is called when a mouse button has been released after being pressed
    ///     on the Gantt chart and provides information about the release through the event arguments.
    ///     Derived classes can override this method to add custom behavior when
    ///     a mouse button is released after being pressed, or subscribe to the MouseUp event.
    /// </remarks>
    protected virtual void OnMouseUp(object sender, MouseEventArgs e)
    {
        // The sender and arguments are forwarded as received; with no subscribers nothing happens.
        MouseUp?.Invoke(sender, e);
    }

    /// <summary>
    ///     Extended KeyDown processing to handle arrow keys for node navigation.
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">A <see cref="KeyEventArgs"/> containing event data.</param>
    protected virtual void OnKeyDown(object sender, KeyEventArgs e)
    {
        // Only Escape and the four arrow keys are acted on; any other key falls through with
        // Handled left unchanged, so the host control keeps its default processing for it.
        switch (e.KeyCode)
        {
            // The KeyEventArgs itself is forwarded for Escape, so a listener can set Handled or
            // SuppressKeyPress to stop further processing.
            case Keys.Escape:
                // Escape is reported as a cancel request but Handled is not set, so the key still
                // reaches the underlying chart and any other KeyDown handlers after listeners run.
                EscapeKeyClick?.Invoke(this, e);
                break;
            case Keys.Up:
                // The sender passed on is this control, not the original sender, so ArrowKeyClick
                // listeners always see the BaseGantt instance whichever inner control raised the
                // key event.
                ArrowKeyClick?.Invoke(this, GanttArrowDirection.Up);
                // Handled is set even when no listener is attached to ArrowKeyClick, so arrow keys
                // never get the chart's own default handling through this path.
                e.Handled = true;
                break;
            case Keys.Down:
                // Down follows the same rule as Up: report the direction, then mark the key as
                // consumed.
                ArrowKeyClick?.Invoke(this, GanttArrowDirection.Down);
                e.Handled = true;
                break;
            case Keys.Left:
                // Left follows the same rule as Up: report the direction, then mark the key as
                // consumed.
                ArrowKeyClick?.Invoke(this, GanttArrowDirection.Left);
                e.Handled = true;
                break;
            case Keys.Right:
                // Right follows the same rule as Up: report the direction, then mark the key as
                // consumed.
                ArrowKeyClick?.Invoke(this, GanttArrowDirection.Right);
                e.Handled = true;
                break;
        }
    }

    #endregion
}
