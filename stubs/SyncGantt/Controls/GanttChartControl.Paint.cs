// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Controls, drawing of
// GanttChartControl: the time header, the rows (alternating colour, non-working time from the row's
// calendar, movable-resource tint), date and guide lines, one bar per task on its resource row over
// the visible window (colour, style and fill pattern, prepare/teardown parts, progress, caption,
// icons, selection, split-set and campaign marks, overlaps), dependency links and the bar being
// dragged; and the strips with their header and renderer. Written from the program's callers.
using System.Drawing.Drawing2D;
using SkiaSharp;
using SyncGantt.Components;
using SyncGantt.Models;
using SyncGantt.Models.Events;

namespace SyncGantt.Controls;

public partial class GanttChartControl
{
    /// <summary>
    /// Each chart paint first refreshes the set of tasks at either end of a violated link (read
    /// later by the icon drawing) and lays out the visible bars once. That layout is shared by the
    /// bar and overlap pass and the link pass. Rows, date lines, bars, links, guide lines and the
    /// drag ghost are painted in that order, and the header comes last so it covers anything
    /// scrolled beneath it. Strips clear themselves, write a title in the area left of the time
    /// axis, then clip to the time area before handing drawing to their renderer. The strip for
    /// unassigned tasks also draws a dragged task that is being parked.
    /// </summary>
    private Font _italicFont;

    internal HashSet<int> GridMovableSet { get; private set; }

    internal ResourceTooltipSettings ResourceTooltip => _resourceTooltip;

    internal void InvalidateChart()
    {
        _canvas?.Invalidate();
        _orderStrip?.Invalidate();
        _unassignedStrip?.Invalidate();
    }

    private void DisposePaintResources() => _italicFont?.Dispose();

    private float RowTop(int row) => HeaderHeight + row * (float)RowHeight - ScrollOffset;

    private int VisibleRowCount => Math.Max(1, (_canvas.Height - HeaderHeight) / RowHeight + 1);

    private int RowAt(int y)
    {
        if (y < HeaderHeight)
        {
            return -1;
        }
        var row = (y - HeaderHeight + ScrollOffset) / RowHeight;
        return row < _shownResources.Count ? row : -1;
    }

    private RectangleF BarRect(GanttTask task, int row)
    {
        var barHeight = BarHeight;
        var top = RowTop(row) + (RowHeight - barHeight) / 2f;
        var x1 = TimeToX(task.StartDate);
        if (task.IsMilestone)
        {
            return new RectangleF(x1 - barHeight / 2f, top, barHeight, barHeight);
        }
        var x2 = Math.Max(x1 + 2f, TimeToX(task.EndDate));
        return new RectangleF(x1, top, x2 - x1, barHeight);
    }

    /// <summary>Bars on the rows in view that overlap the visible time, in drawing order.</summary>
    private List<(GanttTask Task, RectangleF Rect, int Row)> LayoutVisibleTasks()
    {
        var rowByResource = new Dictionary<int, int>();
        var last = Math.Min(_shownResources.Count, FirstRow + VisibleRowCount);
        for (var row = FirstRow; row < last; row++)
        {
            rowByResource[_shownResources[row].Id] = row;
        }
        var start = _viewStart;
        var end = ViewEnd;
        var result = new List<(GanttTask, RectangleF, int)>();
        foreach (var task in _tasks)
        {
            if (task.EndDate < start || task.StartDate > end || task.AssignedResourceIds.Count == 0
                || !rowByResource.TryGetValue(task.AssignedResourceIds[0], out var row))
            {
                continue;
            }
            result.Add((task, BarRect(task, row), row));
        }
        return result;
    }

    internal void PaintChart(Graphics g, Rectangle client)
    {
        g.Clear(Color.White);
        _violatedTaskIds = ViolatedTaskIds();
        var layout = LayoutVisibleTasks();
        PaintRows(g, client);
        PaintDateLines(g, client);
        PaintTasks(g, layout);
        PaintLinks(g, layout);
        PaintGuideLines(g, client);
        PaintDragGhost(g);
        PaintHeader(g, client);
    }

    // ---------------------------------------------------------------- header

    private static DateTime FloorUnit(DateTime t, ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter => new DateTime(t.Year, (t.Month - 1) / 3 * 3 + 1, 1),
        ZoomLevel.Months => new DateTime(t.Year, t.Month, 1),
        ZoomLevel.Weeks => t.Date.AddDays(-(((int)t.DayOfWeek + 6) % 7)),
        ZoomLevel.Days => t.Date,
        _ => new DateTime(t.Ticks / (long)UnitTicks(zoom) * (long)UnitTicks(zoom)),
    };

    private static DateTime NextUnit(DateTime t, ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter => t.AddMonths(3),
        ZoomLevel.Months => t.AddMonths(1),
        _ => t.AddTicks((long)UnitTicks(zoom)),
    };

    /// <summary>The coarser unit named in the header's upper line, and its label.</summary>
    private static (ZoomLevel Level, Func<DateTime, string> Label) UpperUnit(ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter or ZoomLevel.Months => (ZoomLevel.Quarter, t => $"{t:yyyy} Q{(t.Month - 1) / 3 + 1}"),
        ZoomLevel.Weeks or ZoomLevel.Days => (ZoomLevel.Months, t => t.ToString("yyyy-MM")),
        ZoomLevel.Hours => (ZoomLevel.Days, t => t.ToString("yyyy-MM-dd ddd")),
        ZoomLevel.Minutes15 or ZoomLevel.Minutes5 or ZoomLevel.Minute => (ZoomLevel.Hours, t => t.ToString("MM-dd HH:00")),
        _ => (ZoomLevel.Minute, t => t.ToString("MM-dd HH:mm")),
    };

    private static string UnitLabel(DateTime t, ZoomLevel zoom) => zoom switch
    {
        ZoomLevel.Quarter => $"Q{(t.Month - 1) / 3 + 1}",
        ZoomLevel.Months => t.ToString("MM"),
        ZoomLevel.Weeks => t.ToString("MM-dd"),
        ZoomLevel.Days => t.ToString("dd"),
        ZoomLevel.Hours => t.ToString("HH"),
        ZoomLevel.Seconds => t.ToString("ss"),
        _ => t.ToString("HH:mm"),
    };

    private void PaintHeader(Graphics g, Rectangle client)
    {
        var half = HeaderHeight / 2;
        g.FillRectangle(Brushes.WhiteSmoke, 0, 0, client.Width, HeaderHeight);
        g.DrawLine(Pens.Silver, 0, half, client.Width, half);
        g.DrawLine(Pens.Gray, 0, HeaderHeight - 1, client.Width, HeaderHeight - 1);
        var end = ViewEnd;
        var (upper, upperLabel) = UpperUnit(_zoom);
        for (var t = FloorUnit(_viewStart, upper); t < end; t = NextUnit(t, upper))
        {
            var x = TimeToX(t);
            g.DrawLine(Pens.Silver, x, 0, x, half);
            // Each label stays in its unit: the one held at the left edge is cut where the next begins.
            var left = Math.Max(0, x) + 2;
            g.DrawString(upperLabel(t), Font, Brushes.Black, new RectangleF(left, 2, Math.Max(0, TimeToX(NextUnit(t, upper)) - left), half));
        }
        var labelWidth = g.MeasureString(UnitLabel(_viewStart, _zoom), Font).Width + 4;
        var every = Math.Max(1, (int)Math.Ceiling(labelWidth / Math.Max(1, _pixelsPerUnit)));
        var index = 0;
        for (var t = FloorUnit(_viewStart, _zoom); t < end && index < 5000; t = NextUnit(t, _zoom), index++)
        {
            if (index % every != 0)
            {
                continue;
            }
            var x = TimeToX(t);
            g.DrawLine(Pens.Silver, x, half, x, HeaderHeight);
            g.DrawString(UnitLabel(t, _zoom), Font, Brushes.Black, x + 2, half + 2);
        }
    }

    // ---------------------------------------------------------------- rows

    private void PaintRows(Graphics g, Rectangle client)
    {
        var movable = _drag is { Active: true } drag && _movableSettings.ShowWhileDragging
            ? (Set: MovableSetOf(new[] { drag.Task }), Tint: _movableSettings.TintNonMovableRowsWhileDragging)
            : _movableSettings.ShowWhilePinned ? (Set: _pinnedMovable, Tint: _movableSettings.TintNonMovableRowsWhilePinned) : (null, false);
        using var alternate = new SolidBrush(_alternateRowBackColor);
        using var movableBrush = new SolidBrush(Color.FromArgb(60, 120, 200, 120));
        using var tintBrush = new SolidBrush(Color.FromArgb(50, 90, 90, 90));
        var last = Math.Min(_shownResources.Count, FirstRow + VisibleRowCount);
        for (var row = FirstRow; row < last; row++)
        {
            var top = RowTop(row);
            var resource = _shownResources[row];
            if (_alternateRows && row % 2 == 1)
            {
                g.FillRectangle(alternate, 0, top, client.Width, RowHeight);
            }
            PaintNonWorking(g, resource, top);
            if (movable.Set != null)
            {
                if (movable.Set.Contains(resource.Id))
                {
                    g.FillRectangle(movableBrush, 0, top, client.Width, RowHeight);
                }
                else if (movable.Tint)
                {
                    g.FillRectangle(tintBrush, 0, top, client.Width, RowHeight);
                }
            }
            g.DrawLine(Pens.Gainsboro, 0, top + RowHeight - 1, client.Width, top + RowHeight - 1);
        }
    }

    /// <summary>Shades the times of the visible days that the row's calendar does not work.</summary>
    private void PaintNonWorking(Graphics g, Resource resource, float top)
    {
        var calendar = CalendarOf(resource);
        if (calendar == null || _nonWorkingStyle.DisplayMode == NonWorkingDisplayMode.None
            || TimeSpan.TicksPerDay * PixelsPerTick < 2)
        {
            return;
        }
        var color = ToColor(_nonWorkingStyle.Color);
        using Brush brush = _nonWorkingStyle.DisplayMode == NonWorkingDisplayMode.Hatch
            ? new HatchBrush(HatchStyle.BackwardDiagonal, color, Color.Transparent)
            : new SolidBrush(color);
        var end = ViewEnd;
        for (var day = _viewStart.Date; day < end; day = day.AddDays(1))
        {
            var from = 0L;
            foreach (var (start, stop) in calendar.GetWorkingTicks(day).Append((TimeSpan.TicksPerDay, TimeSpan.TicksPerDay)))
            {
                if (start > from)
                {
                    var x1 = TimeToX(day.AddTicks(from));
                    var x2 = TimeToX(day.AddTicks(start));
                    g.FillRectangle(brush, x1, top, Math.Max(1, x2 - x1), RowHeight);
                }
                from = Math.Max(from, stop);
            }
        }
    }

    private void PaintDateLines(Graphics g, Rectangle client)
    {
        if (!_showDateBoundaryLines || TimeSpan.TicksPerDay * PixelsPerTick < 6)
        {
            return;
        }
        for (var day = _viewStart.Date.AddDays(1); day < ViewEnd; day = day.AddDays(1))
        {
            var x = TimeToX(day);
            g.DrawLine(Pens.LightGray, x, HeaderHeight, x, client.Height);
        }
    }

    private void PaintGuideLines(Graphics g, Rectangle client)
    {
        foreach (var line in _guideLines)
        {
            var x = TimeToX(line.Date);
            if (x < 0 || x > client.Width)
            {
                continue;
            }
            using var pen = new Pen(ToColor(line.Color), Math.Max(1f, line.StrokeWidth)) { DashStyle = (DashStyle)line.DashStyle };
            g.DrawLine(pen, x, HeaderHeight, x, client.Height);
            if (_showGuideLineLabels && !string.IsNullOrEmpty(line.Label))
            {
                using var brush = new SolidBrush(ToColor(line.Color));
                g.DrawString(line.Label, Font, brush, x + 2, HeaderHeight + 1);
            }
        }
        var current = SelectionService.CurrentTask;
        if (_selectionGuideLines && current != null && GetTaskById(current.Id) != null)
        {
            using var pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash };
            foreach (var time in new[] { current.StartDate, current.EndDate })
            {
                var x = TimeToX(time);
                g.DrawLine(pen, x, HeaderHeight, x, client.Height);
            }
        }
    }

    // ---------------------------------------------------------------- bars

    private void PaintTasks(Graphics g, List<(GanttTask Task, RectangleF Rect, int Row)> layout)
    {
        foreach (var (task, rect, _) in layout)
        {
            DrawTaskBar(g, task, rect, SelectionService.IsSelected(task.Id), false);
        }
        if (!_overlapSettings.Enabled)
        {
            return;
        }
        using var overlap = new SolidBrush(ToColor(_overlapSettings.Color));
        foreach (var row in layout.Where(l => !l.Task.IsMilestone).GroupBy(l => l.Row))
        {
            var reach = DateTime.MinValue;
            foreach (var (task, rect, _) in row.OrderBy(l => l.Task.StartDate))
            {
                if (task.StartDate < reach)
                {
                    var x1 = TimeToX(task.StartDate);
                    var x2 = TimeToX(task.EndDate < reach ? task.EndDate : reach);
                    g.FillRectangle(overlap, x1, rect.Bottom - 3f, Math.Max(1, x2 - x1), 3f);
                }
                reach = task.EndDate > reach ? task.EndDate : reach;
            }
        }
    }

    /// <summary>Draws a bar in <paramref name="rect"/>; used by the rows and by the strips.</summary>
    internal void DrawTaskBar(Graphics g, GanttTask task, RectangleF rect, bool selected, bool ghost)
    {
        var style = task.BarStyleOverride ?? _barStyle;
        var fill = task.BarColor is { } barColor ? ToColor(barColor) : Color.FromArgb(100, 149, 237);
        if (ghost)
        {
            fill = Color.FromArgb(110, fill);
        }
        using var fillBrush = new SolidBrush(fill);
        if (task.IsMilestone)
        {
            var diamond = new[]
            {
                new PointF(rect.Left + rect.Width / 2, rect.Top), new PointF(rect.Right, rect.Top + rect.Height / 2),
                new PointF(rect.Left + rect.Width / 2, rect.Bottom), new PointF(rect.Left, rect.Top + rect.Height / 2),
            };
            g.FillPolygon(fillBrush, diamond);
            g.DrawPolygon(selected ? Pens.Black : Pens.DimGray, diamond);
            return;
        }
        g.FillRectangle(fillBrush, rect);
        PaintSegments(g, task, rect);
        if (style.FillPattern != FillPatternType.None && HatchOf(style.FillPattern) is { } hatch)
        {
            using var pattern = new HatchBrush(hatch, ToColor(style.PatternForegroundColor), Color.Transparent);
            g.FillRectangle(pattern, rect);
        }
        PaintProgress(g, task, rect);
        PaintCampaignBand(g, task, rect);
        if (style.BorderWidth > 0)
        {
            using var border = new Pen(ToColor(style.BorderColor), style.BorderWidth) { DashStyle = (DashStyle)style.BorderDashStyle };
            g.DrawRectangle(border, rect.X, rect.Y, rect.Width, rect.Height);
        }
        PaintCaption(g, task, rect);
        PaintIcons(g, task, rect);
        if (_highlightSplitSet != null && _splitSetSettings.Enabled && task.SplitGroupKey == _highlightSplitSet)
        {
            using var pen = new Pen(ToColor(_splitSetSettings.Color), Math.Max(1f, _splitSetSettings.StrokeWidth)) { DashStyle = (DashStyle)_splitSetSettings.DashStyle };
            var overflow = _splitSetSettings.VerticalOverflow;
            g.DrawRectangle(pen, rect.X - 1, rect.Y - overflow, rect.Width + 2, rect.Height + 2 * overflow);
        }
        if (selected)
        {
            using var pen = new Pen(Color.Black, 2f);
            g.DrawRectangle(pen, rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
        }
    }

    private void PaintSegments(Graphics g, GanttTask task, RectangleF rect)
    {
        var windows = task.SegmentWindows;
        if (windows == null)
        {
            return;
        }
        using var gray = new SolidBrush(Color.FromArgb(190, 190, 190));
        using var dashed = new Pen(Color.Gray) { DashStyle = DashStyle.Dash };
        foreach (var part in new[] { windows.Prepare, windows.Teardown })
        {
            if (part == null)
            {
                continue;
            }
            var x1 = Math.Max(rect.Left, TimeToX(part.Start));
            var x2 = Math.Min(rect.Right, TimeToX(part.End));
            if (x2 > x1)
            {
                g.FillRectangle(gray, x1, rect.Top, x2 - x1, rect.Height);
                if (_prepareTeardownDashed)
                {
                    g.DrawRectangle(dashed, x1, rect.Top, x2 - x1, rect.Height);
                }
            }
        }
        if (_segmentEnvelopeOutline)
        {
            g.DrawRectangle(Pens.DimGray, rect.X, rect.Y, rect.Width, rect.Height);
        }
    }

    private void PaintProgress(Graphics g, GanttTask task, RectangleF rect)
    {
        if (task.Progress <= 0 || task.ProgressColor is not { } color)
        {
            return;
        }
        var main = task.SegmentWindows?.Main;
        var x1 = main == null ? rect.Left : Math.Max(rect.Left, TimeToX(main.Start));
        var x2 = main == null ? rect.Right : Math.Min(rect.Right, TimeToX(main.End));
        var width = (x2 - x1) * (float)Math.Min(100, task.Progress) / 100f;
        var height = rect.Height * Math.Max(0f, Math.Min(1f, _progressLayout.HeightRatio));
        var top = Math.Min(rect.Bottom - height, rect.Top + _progressLayout.VerticalOffset);
        using var brush = new SolidBrush(ToColor(color));
        g.FillRectangle(brush, x1, top, width, height);
    }

    private void PaintCampaignBand(Graphics g, GanttTask task, RectangleF rect)
    {
        if (!_campaignSettings.Enabled || string.IsNullOrEmpty(task.CampaignId))
        {
            return;
        }
        var color = _campaignSettings.ColorMode == CampaignBandColorMode.Random
            ? Color.FromArgb(255, Color.FromArgb(StableHash(task.CampaignId) | unchecked((int)0xFF000000)))
            : ToColor(_campaignSettings.SolidColor);
        var height = Math.Max(3f, rect.Height / 6f);
        using var brush = new SolidBrush(color);
        g.FillRectangle(brush, rect.X, _campaignSettings.Dock == CampaignBandDock.Top ? rect.Top : rect.Bottom - height, rect.Width, height);
    }

    private static int StableHash(string text)
    {
        unchecked
        {
            var hash = 17;
            foreach (var c in text)
            {
                hash = hash * 31 + c;
            }
            return hash & 0x00FFFFFF;
        }
    }

    private void PaintCaption(Graphics g, GanttTask task, RectangleF rect)
    {
        var settings = task.CaptionOverride ?? _captionSettings;
        var item = settings.Items.FirstOrDefault();
        if (item == null || string.IsNullOrEmpty(task.Name))
        {
            return;
        }
        _italicFont ??= new Font(Font, FontStyle.Italic);
        var font = item.IsItalic ? _italicFont : Font;
        using var brush = new SolidBrush(ParseHex(item.ColorHex, Color.Black));
        using var format = new StringFormat(StringFormatFlags.NoWrap)
        {
            Alignment = (StringAlignment)item.HorizontalAlignment,
            LineAlignment = (StringAlignment)item.VerticalAlignment,
            Trimming = settings.OverflowMode == CaptionOverflowMode.Clip ? StringTrimming.None : StringTrimming.EllipsisCharacter,
        };
        if (settings.NarrowBar.MinInsideWidthPx > 0 && rect.Width < settings.NarrowBar.MinInsideWidthPx)
        {
            format.Alignment = StringAlignment.Near;
            g.DrawString(task.Name, font, brush, new RectangleF(rect.Right + 2, rect.Top, 400, rect.Height), format);
            return;
        }
        // The caption stays in sight when the bar starts left of the visible area.
        var visible = g.VisibleClipBounds;
        var textRect = RectangleF.FromLTRB(Math.Max(rect.Left, visible.Left), rect.Top, rect.Right, rect.Bottom);
        var state = g.Save();
        g.SetClip(rect, CombineMode.Intersect);
        g.DrawString(task.Name, font, brush, textRect, format);
        g.Restore(state);
    }

    private void PaintIcons(Graphics g, GanttTask task, RectangleF rect)
    {
        // The resolver may hand back a list it reuses, so it is copied at once.
        var icons = TaskIconResolver?.Invoke(task)?.ToList() ?? new List<TaskIconInfo>();
        if (ShowDependencyViolations && DependencyViolationIcon != null && _violatedTaskIds.Contains(task.Id))
        {
            icons.Add(DependencyViolationIcon);
        }
        var size = Math.Min(rect.Height, Math.Max(_iconSettings.MinIconPx, 10f * _iconSettings.DefaultScaleRatio));
        foreach (var group in icons.OrderByDescending(i => i.Priority).GroupBy(i => i.Placement))
        {
            var index = 0;
            foreach (var icon in group)
            {
                var left = group.Key is TaskStatusIconPlacement.Left or TaskStatusIconPlacement.TopLeft or TaskStatusIconPlacement.BottomLeft;
                var x = left ? rect.Left + 1 + index * (size + 1) : rect.Right - 1 - size - index * (size + 1);
                var y = group.Key switch
                {
                    TaskStatusIconPlacement.TopLeft or TaskStatusIconPlacement.TopRight => rect.Top - size / 2,
                    TaskStatusIconPlacement.BottomLeft or TaskStatusIconPlacement.BottomRight => rect.Bottom - size / 2,
                    _ => rect.Top + (rect.Height - size) / 2,
                };
                using var brush = new SolidBrush(ParseHex(icon.TintColorHex, Color.Black));
                g.FillEllipse(brush, x, y, size, size);
                g.DrawEllipse(Pens.White, x, y, size, size);
                index++;
            }
        }
    }

    // ---------------------------------------------------------------- links

    private HashSet<int> _violatedTaskIds = new HashSet<int>();

    /// <summary>Tasks at either end of a violated link.</summary>
    private HashSet<int> ViolatedTaskIds()
    {
        var result = new HashSet<int>();
        if (!ShowDependencyViolations)
        {
            return result;
        }
        foreach (var successor in _tasks.Concat(UnassignedParking.Tasks.Select(p => p.Task)))
        {
            foreach (var link in successor.DependencyLinks)
            {
                if (IsViolated(link, GetTaskById(link.PredecessorId), successor))
                {
                    result.Add(link.PredecessorId);
                    result.Add(successor.Id);
                }
            }
        }
        return result;
    }

    private bool IsViolated(TaskDependency link, GanttTask predecessor, GanttTask successor)
    {
        if (DependencyViolationEvaluationMode == DependencyViolationEvaluationMode.External || predecessor == null || successor == null)
        {
            return link.IsViolated;
        }
        var lag = TimeSpan.FromHours(link.LagHours);
        return link.Type switch
        {
            DependencyType.StartStart => successor.StartDate < predecessor.StartDate + lag,
            DependencyType.FinishFinish => successor.EndDate < predecessor.EndDate + lag,
            DependencyType.StartFinish => successor.EndDate < predecessor.StartDate + lag,
            _ => successor.StartDate < predecessor.EndDate + lag,
        };
    }

    /// <summary>Ids of the tasks linked to this one, before and after it, itself included.</summary>
    internal HashSet<int> ChainOf(int taskId)
    {
        var successors = new Dictionary<int, List<int>>();
        foreach (var task in _tasks)
        {
            foreach (var link in task.DependencyLinks)
            {
                if (!successors.TryGetValue(link.PredecessorId, out var list))
                {
                    successors[link.PredecessorId] = list = new List<int>();
                }
                list.Add(task.Id);
            }
        }
        var chain = new HashSet<int> { taskId };
        var queue = new Queue<int>(chain);
        while (queue.Count > 0)
        {
            var id = queue.Dequeue();
            var linked = (GetTaskById(id)?.DependencyLinks.Select(l => l.PredecessorId) ?? Enumerable.Empty<int>())
                .Concat(successors.TryGetValue(id, out var next) ? next : Enumerable.Empty<int>());
            foreach (var other in linked)
            {
                if (chain.Add(other))
                {
                    queue.Enqueue(other);
                }
            }
        }
        return chain;
    }

    private void PaintLinks(Graphics g, List<(GanttTask Task, RectangleF Rect, int Row)> layout)
    {
        if (!_dependencyLinksVisible)
        {
            return;
        }
        HashSet<int> chain = null;
        if (_dependencyDisplayMode == DependencyDisplayMode.ExpandedTaskChain)
        {
            var focus = _highlightChainTaskId ?? (ShowDependencyHighlightAtMouseOver ? _hoverTaskId : null) ?? SelectionService.CurrentTask?.Id;
            if (focus == null)
            {
                return;
            }
            chain = ChainOf(focus.Value);
        }
        var rowOf = new Dictionary<int, int>();
        for (var i = 0; i < _shownResources.Count; i++)
        {
            rowOf[_shownResources[i].Id] = i;
        }
        using var normal = new Pen(Color.FromArgb(90, 90, 90));
        using var violated = new Pen(Color.FromArgb(229, 57, 53), 1.5f);
        foreach (var successor in _tasks)
        {
            foreach (var link in successor.DependencyLinks)
            {
                var predecessor = GetTaskById(link.PredecessorId);
                if (predecessor == null || (chain != null && !(chain.Contains(predecessor.Id) && chain.Contains(successor.Id)))
                    || predecessor.AssignedResourceIds.Count == 0 || successor.AssignedResourceIds.Count == 0
                    || !rowOf.TryGetValue(predecessor.AssignedResourceIds[0], out var fromRow)
                    || !rowOf.TryGetValue(successor.AssignedResourceIds[0], out var toRow))
                {
                    continue;
                }
                var fromRect = BarRect(predecessor, fromRow);
                var toRect = BarRect(successor, toRow);
                var x1 = link.Type is DependencyType.StartStart or DependencyType.StartFinish ? fromRect.Left : fromRect.Right;
                var x2 = link.Type is DependencyType.FinishFinish or DependencyType.StartFinish ? toRect.Right : toRect.Left;
                var y1 = fromRect.Top + fromRect.Height / 2;
                var y2 = toRect.Top + toRect.Height / 2;
                var pen = ShowDependencyViolations && IsViolated(link, predecessor, successor) ? violated : normal;
                g.DrawLines(pen, new[] { new PointF(x1, y1), new PointF(x1 + 6, y1), new PointF(x1 + 6, y2), new PointF(x2, y2) });
                g.FillPolygon(pen == violated ? Brushes.Red : Brushes.DimGray,
                    new[] { new PointF(x2, y2), new PointF(x2 - 5, y2 - 3), new PointF(x2 - 5, y2 + 3) });
            }
        }
    }

    private void PaintDragGhost(Graphics g)
    {
        if (_drag is not { Active: true } drag || drag.Kind == TaskModificationKind.Park)
        {
            return;
        }
        var resourceId = drag.ResourceId ?? (drag.FromParking ? (int?)null : drag.Task.AssignedResourceIds.FirstOrDefault());
        var row = resourceId is { } id ? RowIndexOf(id) : -1;
        if (row < 0)
        {
            return;
        }
        var x1 = TimeToX(drag.Start);
        var x2 = Math.Max(x1 + 2, TimeToX(drag.End));
        var top = RowTop(row) + (RowHeight - BarHeight) / 2f;
        DrawTaskBar(g, drag.Task, new RectangleF(x1, top, x2 - x1, BarHeight), false, true);
        using var pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash };
        g.DrawRectangle(pen, x1, top, x2 - x1, BarHeight);
    }

    // ---------------------------------------------------------------- strips

    internal void PaintStrip(GanttStrip strip, Graphics g)
    {
        g.Clear(Color.White);
        var left = TimeAreaLeft;
        var header = new Rectangle(0, 0, Math.Max(0, left), strip.Height);
        g.FillRectangle(Brushes.WhiteSmoke, header);
        g.DrawLine(Pens.Gray, 0, 0, strip.Width, 0);
        var bounds = new Rectangle(left, 1, TimeAreaWidth, strip.Height - 1);
        var context = new GanttRenderContext(this, bounds, Font);
        _violatedTaskIds = ViolatedTaskIds();
        string title;
        switch (strip.Kind)
        {
            case GanttStripKind.Order:
                title = _auxMessages.OrderGanttPlaceholderHeaderText;
                break;
            case GanttStripKind.Unassigned:
                title = UnassignedParking.Count == 0
                    ? _auxMessages.UnassignedGanttPlaceholderHeaderText
                    : SafeFormat(_auxMessages.UnassignedGanttHeaderTextFormat, UnassignedParking.Count);
                break;
            default:
                title = _auxMode switch
                {
                    AuxChartMode.HumanResource => "Human resources",
                    AuxChartMode.InventoryTrend => "Inventory",
                    AuxChartMode.SubResource => "Sub-resources",
                    AuxChartMode.SCurve => "S-curve",
                    AuxChartMode.ResourceUsageGrid => "Resource usage",
                    _ => "Resource histogram",
                };
                break;
        }
        g.DrawString(title ?? string.Empty, Font, Brushes.Black, new RectangleF(4, 4, Math.Max(0, left - 8), strip.Height - 8));
        var state = g.Save();
        g.SetClip(bounds);
        switch (strip.Kind)
        {
            case GanttStripKind.Order:
                _orderRenderer?.Render(g, context);
                break;
            case GanttStripKind.Unassigned:
                _unassignedRenderer?.Render(g, context);
                if (_drag is { Active: true, Kind: TaskModificationKind.Park } drag)
                {
                    var x1 = context.TimeToX(drag.Start);
                    var height = Math.Min(BarHeight, bounds.Height - 8f);
                    DrawTaskBar(g, drag.Task, new RectangleF(x1, bounds.Top + (bounds.Height - height) / 2f, Math.Max(3, context.TimeToX(drag.End) - x1), height), false, true);
                }
                break;
            default:
                _auxRenderer?.Render(g, context);
                break;
        }
        g.Restore(state);
    }

    private static string SafeFormat(string format, int count)
    {
        try
        {
            return string.Format(format ?? "{0}", count);
        }
        catch (FormatException)
        {
            return format;
        }
    }

    internal GanttRenderContext StripContext(GanttStrip strip)
        => new GanttRenderContext(this, new Rectangle(TimeAreaLeft, 1, TimeAreaWidth, strip.Height - 1), Font);

    // ---------------------------------------------------------------- colours

    internal static Color ToColor(SKColor color) => Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);

    /// <summary>Reads #RRGGBB or #AARRGGBB.</summary>
    internal static Color ParseHex(string hex, Color fallback)
    {
        var text = (hex ?? string.Empty).TrimStart('#');
        if ((text.Length == 6 || text.Length == 8) && uint.TryParse(text, System.Globalization.NumberStyles.HexNumber, null, out var value))
        {
            return Color.FromArgb(text.Length == 6 ? unchecked((int)(0xFF000000 | value)) : unchecked((int)value));
        }
        return fallback;
    }

    private static HatchStyle? HatchOf(FillPatternType pattern) => pattern switch
    {
        FillPatternType.ForwardDiagonal => HatchStyle.ForwardDiagonal,
        FillPatternType.BackwardDiagonal => HatchStyle.BackwardDiagonal,
        FillPatternType.Cross => HatchStyle.Cross,
        FillPatternType.DiagonalCross => HatchStyle.DiagonalCross,
        FillPatternType.Horizontal => HatchStyle.Horizontal,
        FillPatternType.Vertical => HatchStyle.Vertical,
        _ => null,
    };
}
