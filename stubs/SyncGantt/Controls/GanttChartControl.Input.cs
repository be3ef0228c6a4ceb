// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Controls, mouse and
// keys of GanttChartControl: click and Ctrl+click select bars, double-click raises
// TaskDoubleClicked, right-click raises ContextMenuRequested (bar, empty chart, grid row, parked
// bar); dragging a bar moves it in time and to another row, dragging its right (or left) edge
// resizes it, dragging it into the unassigned strip parks it and out of the strip onto a row
// unparks it: the bar follows the placement DragPreviewResolver gives, and on release
// TaskModifying (cancellable) and TaskModified are raised. Dragging empty space pans; the wheel
// scrolls, pans and zooms per WheelShortcutSettings; Delete and F2 go to the keyboard handler.
// Written from the program's callers.
using SyncGantt.Models;
using SyncGantt.Models.Events;

namespace SyncGantt.Controls;

public partial class GanttChartControl
{
    private const int EdgeGripPx = 5;
    private const int DragThresholdPx = 4;

    private readonly ToolTip _toolTip;
    private DragState _drag;
    private (Point Screen, DateTime ViewStart)? _pan;
    private int? _hoverTaskId;

    private sealed class DragState
    {
        public GanttTask Task;
        public TaskModificationKind BaseKind;
        public bool FromParking;
        public Point StartScreen;
        public DateTime OriginalStart;
        public DateTime OriginalEnd;
        public bool Active;
        public TaskModificationKind Kind;
        public DateTime Start;
        public DateTime End;
        public int? ResourceId;
    }

    private bool CanDrag => !IsReadOnly && _interactionMode != InteractionMode.Panning;

    private (GanttTask Task, RectangleF Rect, int Row) HitTask(Point location)
        => LayoutVisibleTasks().LastOrDefault(l => RectangleF.Inflate(l.Rect, 1, 1).Contains(location));

    private TaskModificationKind GripOf(RectangleF rect, Point location)
    {
        if (rect.Width > 3 * EdgeGripPx && location.X >= rect.Right - EdgeGripPx)
        {
            return TaskModificationKind.ResizeEnd;
        }
        return rect.Width > 3 * EdgeGripPx && location.X <= rect.Left + EdgeGripPx ? TaskModificationKind.ResizeStart : TaskModificationKind.Move;
    }

    internal void OnChartResized()
    {
        UpdateScrollBar();
        RefreshAll();
    }

    // ---------------------------------------------------------------- chart canvas

    internal void OnChartMouseDown(MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            return;
        }
        var hit = HitTask(e.Location);
        if (hit.Task == null || _interactionMode == InteractionMode.Panning)
        {
            if (hit.Task == null && (ModifierKeys & Keys.Control) == 0)
            {
                SelectionService.ClearSelection();
            }
            _pan = (_canvas.PointToScreen(e.Location), _viewStart);
            return;
        }
        if ((ModifierKeys & Keys.Control) != 0)
        {
            SelectionService.ToggleSelect(hit.Task);
            return;
        }
        if (!SelectionService.IsSelected(hit.Task.Id))
        {
            SelectionService.SetSelection(new[] { hit.Task });
        }
        if (CanDrag)
        {
            BeginDrag(hit.Task, hit.Task.IsMilestone ? TaskModificationKind.Move : GripOf(hit.Rect, e.Location), false, _canvas.PointToScreen(e.Location));
        }
    }

    internal void OnChartMouseMove(MouseEventArgs e)
    {
        var screen = _canvas.PointToScreen(e.Location);
        if (_drag != null)
        {
            UpdateDrag(screen);
            return;
        }
        if (_pan is { } pan)
        {
            _viewStart = pan.ViewStart;
            PanBy(pan.Screen.X - screen.X);
            return;
        }
        var hit = HitTask(e.Location);
        _canvas.Cursor = hit.Task != null && CanDrag && !hit.Task.IsMilestone && GripOf(hit.Rect, e.Location) != TaskModificationKind.Move
            ? Cursors.SizeWE
            : Cursors.Default;
        if (hit.Task?.Id != _hoverTaskId)
        {
            _hoverTaskId = hit.Task?.Id;
            var text = hit.Task != null && _taskTooltip.Enabled ? TaskTooltipContentResolver?.Invoke(hit.Task) : null;
            _toolTip.SetToolTip(_canvas, text ?? string.Empty);
            if (ShowDependencyHighlightAtMouseOver)
            {
                _canvas.Invalidate();
            }
        }
    }

    internal void OnChartMouseUp(MouseEventArgs e)
    {
        var screen = _canvas.PointToScreen(e.Location);
        if (e.Button == MouseButtons.Left)
        {
            _pan = null;
            EndDrag();
            return;
        }
        if (e.Button != MouseButtons.Right)
        {
            return;
        }
        var hit = HitTask(e.Location);
        var row = RowAt(e.Y);
        var resource = row >= 0 ? _shownResources[row] : null;
        DateTime? time = e.Y >= HeaderHeight ? XToTime(e.X) : null;
        if (hit.Task != null)
        {
            if (!SelectionService.IsSelected(hit.Task.Id))
            {
                SelectionService.SetSelection(new[] { hit.Task });
            }
            RequestContextMenu(ContextMenuTargetKind.Node, hit.Task.Id, resource, time, screen);
            return;
        }
        RequestContextMenu(ContextMenuTargetKind.Diagram, null, resource, time, screen);
    }

    internal void OnChartDoubleClick(MouseEventArgs e)
    {
        var hit = HitTask(e.Location);
        if (e.Button == MouseButtons.Left && hit.Task != null)
        {
            CancelDrag();
            TaskDoubleClicked?.Invoke(this, new TaskDoubleClickedEventArgs(hit.Task.Id));
        }
    }

    internal void OnChartWheel(MouseEventArgs e)
    {
        var notches = e.Delta == 0 ? 0 : Math.Sign(e.Delta) * Math.Max(1, Math.Abs(e.Delta) / 120);
        switch (_wheel.Resolve(ModifierKeys) ?? WheelAction.PanVertically)
        {
            case WheelAction.PanVertically:
                _grid.ScrollByWheel(e.Delta);
                break;
            case WheelAction.PanHorizontally:
                PanBy(-notches * Math.Max(10, _canvas.Width / 10f));
                break;
            case WheelAction.ZoomVertically:
                if (notches > 0) ZoomInFactor(); else if (notches < 0) ZoomOutFactor();
                break;
            case WheelAction.ZoomTimeScale:
                var anchor = XToTime(e.X);
                if (notches > 0) ZoomInStep(); else if (notches < 0) ZoomOutStep();
                _viewStart = ClampTime(anchor.Ticks - e.X / PixelsPerTick);
                UpdateScrollBar();
                RefreshAll();
                break;
        }
    }

    internal void RequestContextMenu(ContextMenuTargetKind target, int? taskId, Resource resource, DateTime? time, Point screen)
    {
        ContextMenuRequested?.Invoke(this, new ContextMenuRequestedEventArgs
        {
            Target = target,
            TaskId = taskId,
            ClickedResource = resource,
            ClickedTime = time,
            ScreenLocation = screen,
        });
    }

    // ---------------------------------------------------------------- strips

    internal void OnStripMouseDown(GanttStrip strip, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left || strip.Kind == GanttStripKind.Aux)
        {
            return;
        }
        var taskId = StripHit(strip, e.Location);
        if (strip.Kind == GanttStripKind.Order)
        {
            if (taskId is { } id && GetTaskById(id) is { } task)
            {
                SelectionService.SetSelection(new[] { task });
            }
            return;
        }
        SetUnassignedSelection(taskId);
        if (taskId is { } parkedId && CanDrag && UnassignedParking.Find(parkedId) is { } parked)
        {
            BeginDrag(parked, TaskModificationKind.Move, true, strip.PointToScreen(e.Location));
        }
    }

    internal void OnStripMouseMove(GanttStrip strip, MouseEventArgs e)
    {
        if (_drag != null)
        {
            UpdateDrag(strip.PointToScreen(e.Location));
        }
    }

    internal void OnStripMouseUp(GanttStrip strip, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            EndDrag();
            return;
        }
        if (e.Button != MouseButtons.Right || strip.Kind != GanttStripKind.Unassigned)
        {
            return;
        }
        var taskId = StripHit(strip, e.Location);
        var context = StripContext(strip);
        DateTime? time = e.X >= context.Bounds.Left ? XToTime(e.X - context.Bounds.Left) : null;
        if (taskId != null)
        {
            SetUnassignedSelection(taskId);
            RequestContextMenu(ContextMenuTargetKind.UnassignedNode, taskId, null, time, strip.PointToScreen(e.Location));
            return;
        }
        RequestContextMenu(ContextMenuTargetKind.Diagram, null, null, time, strip.PointToScreen(e.Location));
    }

    internal void OnStripDoubleClick(GanttStrip strip, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left && strip.Kind != GanttStripKind.Aux && StripHit(strip, e.Location) is { } taskId)
        {
            CancelDrag();
            TaskDoubleClicked?.Invoke(this, new TaskDoubleClickedEventArgs(taskId));
        }
    }

    private int? StripHit(GanttStrip strip, Point location)
    {
        var renderer = strip.Kind == GanttStripKind.Order ? _orderRenderer : _unassignedRenderer;
        return renderer?.HitTest(StripContext(strip), location);
    }

    // ---------------------------------------------------------------- dragging

    private void BeginDrag(GanttTask task, TaskModificationKind kind, bool fromParking, Point screen)
    {
        _drag = new DragState
        {
            Task = task,
            BaseKind = kind,
            FromParking = fromParking,
            StartScreen = screen,
            OriginalStart = task.StartDate,
            OriginalEnd = task.EndDate,
            Kind = kind,
            Start = task.StartDate,
            End = task.EndDate,
        };
    }

    private void UpdateDrag(Point screen)
    {
        var drag = _drag;
        if (!drag.Active && Math.Abs(screen.X - drag.StartScreen.X) + Math.Abs(screen.Y - drag.StartScreen.Y) < DragThresholdPx)
        {
            return;
        }
        drag.Active = true;
        var delta = TimeSpan.FromTicks((long)((screen.X - drag.StartScreen.X) / PixelsPerTick));
        var minimum = TimeSpan.FromMinutes(1);
        switch (drag.BaseKind)
        {
            case TaskModificationKind.ResizeEnd:
                drag.Kind = TaskModificationKind.ResizeEnd;
                drag.Start = drag.OriginalStart;
                drag.End = Snap(drag.OriginalEnd + delta, drag.OriginalEnd);
                if (drag.End < drag.Start + minimum) drag.End = drag.Start + minimum;
                drag.ResourceId = null;
                break;
            case TaskModificationKind.ResizeStart:
                drag.Kind = TaskModificationKind.ResizeStart;
                drag.End = drag.OriginalEnd;
                drag.Start = _resizeSnap.ApplyToLeftEdge ? Snap(drag.OriginalStart + delta, drag.OriginalStart) : drag.OriginalStart + delta;
                if (drag.Start > drag.End - minimum) drag.Start = drag.End - minimum;
                drag.ResourceId = null;
                break;
            default:
                UpdateMove(drag, screen, delta);
                break;
        }
        RefreshAll();
    }

    private void UpdateMove(DragState drag, Point screen, TimeSpan delta)
    {
        drag.Start = drag.OriginalStart + delta;
        drag.End = drag.OriginalEnd + delta;
        var overStrip = _unassignedStrip.Visible && _unassignedStrip.RectangleToScreen(_unassignedStrip.ClientRectangle).Contains(screen);
        if (overStrip)
        {
            drag.Kind = drag.FromParking ? TaskModificationKind.Move : TaskModificationKind.Park;
            drag.ResourceId = null;
            return;
        }
        var local = _canvas.PointToClient(screen);
        var row = _canvas.ClientRectangle.Contains(local) ? RowAt(local.Y) : -1;
        drag.ResourceId = row >= 0 ? _shownResources[row].Id : null;
        drag.Kind = drag.FromParking ? TaskModificationKind.Unpark : TaskModificationKind.Move;
        if (drag.FromParking && drag.ResourceId == null)
        {
            return;
        }
        if (DragPreviewResolver?.Invoke(new DragPreviewRequest(drag.Task.Id, drag.Start, drag.End, drag.ResourceId)) is { } preview)
        {
            drag.Start = preview.Start;
            drag.End = preview.End;
        }
    }

    /// <summary>Snaps a resized edge while the snap modifier is held.</summary>
    private DateTime Snap(DateTime value, DateTime original)
    {
        var modifier = _resizeSnap.Modifier & Keys.Modifiers;
        if (_resizeSnap.Mode == TimeSnapMode.None || _resizeSnap.StepMinutes <= 0 || (ModifierKeys & modifier) != modifier)
        {
            return value;
        }
        var step = TimeSpan.FromMinutes(_resizeSnap.StepMinutes).Ticks;
        if (_resizeSnap.Mode == TimeSnapMode.Absolute)
        {
            return new DateTime((long)Math.Round(value.Ticks / (double)step) * step);
        }
        return original + TimeSpan.FromTicks((long)Math.Round((value - original).Ticks / (double)step) * step);
    }

    private void CancelDrag()
    {
        _drag = null;
        RefreshAll();
    }

    private void EndDrag()
    {
        var drag = _drag;
        _drag = null;
        if (drag == null || !drag.Active)
        {
            return;
        }
        // A parked bar dropped off the rows, or a bar dropped back where it was, changes nothing.
        var unchangedMove = drag.Kind == TaskModificationKind.Move && drag.FromParking;
        if (unchangedMove || (drag.Kind == TaskModificationKind.Unpark && drag.ResourceId == null))
        {
            RefreshAll();
            return;
        }
        var task = drag.Task;
        var args = new TaskModifyingEventArgs
        {
            TaskId = task.Id,
            Kind = drag.Kind,
            ProposedStart = drag.Start,
            ProposedEnd = drag.End,
            ProposedResourceId = drag.ResourceId,
        };
        TaskModifying?.Invoke(this, args);
        if (args.Cancel)
        {
            RefreshAll();
            return;
        }
        var oldResourceIds = task.AssignedResourceIds.ToList();
        switch (drag.Kind)
        {
            case TaskModificationKind.Park:
                _tasks.Remove(task);
                _taskById.Remove(task.Id);
                task.ResourceAllocations.Clear();
                UnassignedParking.Add(task);
                SelectionService.Retain(GetTaskById);
                break;
            case TaskModificationKind.Unpark:
                UnassignedParking.Remove(task.Id);
                task.ResourceAllocations.Clear();
                task.ResourceAllocations.Add(new ResourceAllocation { ResourceId = drag.ResourceId.Value, TaskId = task.Id, EstimatedHours = task.EffortHours });
                AddOrReplace(task);
                SetUnassignedSelection(null);
                break;
            case TaskModificationKind.Move when drag.ResourceId is { } target && !oldResourceIds.Contains(target):
                if (task.ResourceAllocations.Count == 0)
                {
                    task.ResourceAllocations.Add(new ResourceAllocation { TaskId = task.Id, EstimatedHours = task.EffortHours });
                }
                task.ResourceAllocations[0].ResourceId = target;
                break;
        }
        task.SetWindow(drag.Start, drag.End);
        task.InvalidateResourceCache();
        UpdateScrollBar();
        RefreshAll();
        TaskModified?.Invoke(this, new TaskModifiedEventArgs
        {
            TaskId = task.Id,
            Kind = drag.Kind,
            OldStart = drag.OriginalStart,
            OldEnd = drag.OriginalEnd,
            NewStart = task.StartDate,
            NewEnd = task.EndDate,
            OldResourceIds = oldResourceIds,
            NewResourceIds = task.AssignedResourceIds.ToList(),
        });
    }

    // ---------------------------------------------------------------- keys

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape && _drag != null)
        {
            CancelDrag();
        }
        if (!HostReservedKeys.Contains(keyData) && (_canvas.Focused || _unassignedStrip.Focused) && KeyboardHandler.Handle(keyData))
        {
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
