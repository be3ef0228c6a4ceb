// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Components, the
// renderers of the strips under the Gantt chart: the order strip (the dependency chain of the
// selected task), the unassigned strip (parked tasks) and the auxiliary charts: resource histogram
// (load of the tasks against capacity), human resource and sub-resource histograms (usage steps as
// bars, capacity as a line), inventory trend (a step line per item, linear or logarithmic),
// S-curve (cumulative effort of the tasks) and resource usage grid (load percent per time unit).
// They draw the data points they are given as plain bars and lines. Written from the program's
// callers (SyncGanttView).
using System.Drawing.Drawing2D;
using SyncGantt.Controls;
using SyncGantt.Models;
using SyncGantt.Services;

namespace SyncGantt.Components;

/// <summary>Where and over which time a strip renderer draws.</summary>
public sealed class GanttRenderContext
{
    internal GanttRenderContext(GanttChartControl chart, Rectangle bounds, Font font)
    {
        Chart = chart;
        Bounds = bounds;
        Font = font;
    }

    public GanttChartControl Chart { get; }
    /// <summary>The time area of the strip; its left edge is the chart's visible start.</summary>
    public Rectangle Bounds { get; }
    public Font Font { get; }
    public DateTime VisibleStart => Chart.ViewStart;
    public DateTime VisibleEnd => Chart.XToTime(Bounds.Width);

    public float TimeToX(DateTime time) => Bounds.Left + Chart.TimeToX(time);
}

/// <summary>Draws the order or unassigned strip and finds the task under a point of it.</summary>
public interface IGanttStripRenderer : IDisposable
{
    void Render(Graphics graphics, GanttRenderContext context);
    int? HitTest(GanttRenderContext context, Point location);
}

/// <summary>Draws the auxiliary chart.</summary>
public interface IAuxChartRenderer : IDisposable
{
    void Render(Graphics graphics, GanttRenderContext context);
}

/// <summary>Bars of one row in a strip.</summary>
public abstract class TaskStripRenderer : IGanttStripRenderer
{
    protected abstract IEnumerable<GanttTask> TasksOf(GanttRenderContext context, out int? highlightedTaskId);

    public void Render(Graphics graphics, GanttRenderContext context)
    {
        foreach (var (task, rect) in Layout(context, out var highlighted))
        {
            context.Chart.DrawTaskBar(graphics, task, rect, task.Id == highlighted, false);
        }
    }

    public int? HitTest(GanttRenderContext context, Point location)
        => Layout(context, out _).LastOrDefault(l => l.Rect.Contains(location)).Task?.Id;

    private List<(GanttTask Task, RectangleF Rect)> Layout(GanttRenderContext context, out int? highlighted)
    {
        var bounds = context.Bounds;
        var height = Math.Min(context.Chart.BarHeight, bounds.Height - 8f);
        var top = bounds.Top + (bounds.Height - height) / 2f;
        return TasksOf(context, out highlighted)
            .Where(t => t.EndDate >= context.VisibleStart && t.StartDate <= context.VisibleEnd)
            .Select(t =>
            {
                var x1 = context.TimeToX(t.StartDate);
                var x2 = Math.Max(x1 + 3f, context.TimeToX(t.EndDate));
                return (t, new RectangleF(x1, top, x2 - x1, height));
            })
            .ToList();
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>The order strip: the tasks linked to the selected task, before and after it.</summary>
public sealed class DependencyPathStripRenderer : TaskStripRenderer
{
    private readonly IDependencyChainBuilder _chainBuilder;

    /// <param name="chainBuilder">Finds the chain; null follows the dependency links both ways.</param>
    public DependencyPathStripRenderer(IDependencyChainBuilder chainBuilder) => _chainBuilder = chainBuilder;

    protected override IEnumerable<GanttTask> TasksOf(GanttRenderContext context, out int? highlightedTaskId)
    {
        var current = context.Chart.SelectionService.CurrentTask;
        highlightedTaskId = current?.Id;
        if (current == null)
        {
            return Enumerable.Empty<GanttTask>();
        }
        return _chainBuilder?.BuildChain(current, context.Chart.GetTasks())
               ?? context.Chart.ChainOf(current.Id).Select(context.Chart.GetTaskById).Where(t => t != null).ToList();
    }
}

/// <summary>The unassigned strip: the parked tasks at their times.</summary>
public sealed class UnassignedTasksRenderer : TaskStripRenderer
{
    private readonly UnassignedParking _parking;

    public UnassignedTasksRenderer(UnassignedParking parking) => _parking = parking;

    protected override IEnumerable<GanttTask> TasksOf(GanttRenderContext context, out int? highlightedTaskId)
    {
        highlightedTaskId = context.Chart.UnassignedSelectedTaskId;
        return _parking.Tasks.Select(p => p.Task).ToList();
    }
}

/// <summary>Common drawing of the auxiliary charts: time buckets, step series, scales.</summary>
public abstract class AuxChartRenderer : IAuxChartRenderer
{
    protected static readonly Color BarColor = Color.FromArgb(120, 70, 130, 180);
    protected static readonly Color OverColor = Color.FromArgb(160, 220, 60, 60);
    protected static readonly Color LineColor = Color.FromArgb(200, 30, 30);

    public abstract void Render(Graphics graphics, GanttRenderContext context);

    public virtual void Dispose()
    {
    }

    /// <summary>Buckets of the chart's time unit (at least 4 px wide) over the visible time.</summary>
    protected static List<(DateTime Start, DateTime End)> Buckets(GanttRenderContext context)
    {
        var chart = context.Chart;
        var ticks = (long)Math.Max(GanttChartControl.UnitTicks(chart.Zoom), 4d / chart.PixelsPerTick);
        ticks = Math.Max(TimeSpan.TicksPerMinute, ticks);
        var result = new List<(DateTime, DateTime)>();
        var start = new DateTime(context.VisibleStart.Ticks / ticks * ticks);
        for (var t = start; t < context.VisibleEnd && result.Count < 2000; t = t.AddTicks(ticks))
        {
            result.Add((t, t.AddTicks(ticks)));
        }
        return result;
    }

    /// <summary>Hours each resource's tasks take in each bucket, and the hours the resources have.</summary>
    protected static (double[] Load, double[] Capacity) ResourceLoad(GanttRenderContext context, List<(DateTime Start, DateTime End)> buckets)
    {
        var chart = context.Chart;
        var resources = chart.ShownResources.ToDictionary(r => r.Id);
        var current = chart.SelectionService.CurrentTask;
        if (chart.FilterResourceHistogramBySelection && current != null)
        {
            var ids = new HashSet<int>(current.AssignedResourceIds);
            resources = resources.Where(p => ids.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
        }
        var load = new double[buckets.Count];
        var capacity = new double[buckets.Count];
        if (buckets.Count == 0)
        {
            return (load, capacity);
        }
        var first = buckets[0].Start.Ticks;
        var width = buckets[0].End.Ticks - first;
        foreach (var task in chart.GetTasks())
        {
            var rows = task.AssignedResourceIds.Count(resources.ContainsKey);
            if (rows == 0 || task.EndDate <= buckets[0].Start || task.StartDate >= buckets[buckets.Count - 1].End)
            {
                continue;
            }
            var from = (int)Math.Max(0, (task.StartDate.Ticks - first) / width);
            var to = (int)Math.Min(buckets.Count - 1, (task.EndDate.Ticks - first) / width);
            for (var i = from; i <= to; i++)
            {
                var overlap = Math.Min(task.EndDate.Ticks, buckets[i].End.Ticks) - Math.Max(task.StartDate.Ticks, buckets[i].Start.Ticks);
                if (overlap > 0)
                {
                    load[i] += rows * overlap / (double)TimeSpan.TicksPerHour;
                }
            }
        }
        var hoursPerDay = resources.Values.Sum(r => r.Capacity > 0 ? r.Capacity : 24d);
        var bucketDays = width / (double)TimeSpan.TicksPerDay;
        for (var i = 0; i < capacity.Length; i++)
        {
            capacity[i] = hoursPerDay * bucketDays;
        }
        return (load, capacity);
    }

    /// <summary>Sums step series: each code holds its quantity from its point to its next one.</summary>
    protected static List<(DateTime Time, double Value)> SumSteps(IEnumerable<(string Code, DateTime Time, double Quantity)> points)
    {
        var current = new Dictionary<string, double>(StringComparer.Ordinal);
        var total = 0d;
        var result = new List<(DateTime, double)>();
        foreach (var group in points.OrderBy(p => p.Time).GroupBy(p => p.Time))
        {
            foreach (var point in group)
            {
                current.TryGetValue(point.Code ?? string.Empty, out var previous);
                total += point.Quantity - previous;
                current[point.Code ?? string.Empty] = point.Quantity;
            }
            result.Add((group.Key, total));
        }
        return result;
    }

    protected static float ValueToY(GanttRenderContext context, double value, double max)
    {
        var bounds = context.Bounds;
        var usable = bounds.Height - 6f;
        return bounds.Bottom - 2f - (float)(max <= 0 ? 0 : Math.Max(0, value) / max * usable);
    }

    /// <summary>Bars of a step series over the visible time.</summary>
    protected static void DrawStepBars(Graphics g, GanttRenderContext context, List<(DateTime Time, double Value)> steps, double max, Color color)
    {
        using var brush = new SolidBrush(color);
        for (var i = 0; i < steps.Count; i++)
        {
            var x1 = Math.Max(context.Bounds.Left, context.TimeToX(steps[i].Time));
            var x2 = i + 1 < steps.Count ? context.TimeToX(steps[i + 1].Time) : context.Bounds.Right;
            var y = ValueToY(context, steps[i].Value, max);
            if (x2 > x1)
            {
                g.FillRectangle(brush, x1, y, x2 - x1, context.Bounds.Bottom - 2f - y);
            }
        }
    }

    /// <summary>A step line through the points; <paramref name="scale"/> maps a value to its height.</summary>
    protected static void DrawStepLine(Graphics g, GanttRenderContext context, List<(DateTime Time, double Value)> steps, Func<double, float> scale, Pen pen)
    {
        var points = new List<PointF>();
        for (var i = 0; i < steps.Count; i++)
        {
            var x = context.TimeToX(steps[i].Time);
            var y = scale(steps[i].Value);
            if (points.Count > 0)
            {
                points.Add(new PointF(x, points[points.Count - 1].Y));
            }
            points.Add(new PointF(x, y));
        }
        if (points.Count > 0)
        {
            points.Add(new PointF(context.Bounds.Right, points[points.Count - 1].Y));
        }
        if (points.Count > 1)
        {
            g.DrawLines(pen, points.ToArray());
        }
    }

    protected static void DrawScaleLabel(Graphics g, GanttRenderContext context, string text)
    {
        g.DrawString(text, context.Font, Brushes.DimGray, context.Bounds.Left + 2, context.Bounds.Top + 1);
    }

    protected static bool Shows(IReadOnlyCollection<string> visibleCodes, string code)
        => visibleCodes == null || visibleCodes.Contains(code);
}

/// <summary>Hours of task work per time unit on the shown resources (or the selected task's), over
/// their capacity; the part above capacity is red.</summary>
public sealed class ResourceHistogramRenderer : AuxChartRenderer
{
    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var buckets = Buckets(context);
        var (load, capacity) = ResourceLoad(context, buckets);
        var max = Math.Max(load.DefaultIfEmpty(0).Max(), capacity.DefaultIfEmpty(0).Max());
        using var bar = new SolidBrush(BarColor);
        using var over = new SolidBrush(OverColor);
        using var line = new Pen(LineColor, 1.5f);
        for (var i = 0; i < buckets.Count; i++)
        {
            var x1 = context.TimeToX(buckets[i].Start);
            var x2 = context.TimeToX(buckets[i].End);
            var y = ValueToY(context, load[i], max);
            var yCapacity = ValueToY(context, capacity[i], max);
            graphics.FillRectangle(load[i] > capacity[i] ? over : bar, x1 + 1, y, Math.Max(1, x2 - x1 - 2), context.Bounds.Bottom - 2f - y);
            graphics.DrawLine(line, x1, yCapacity, x2, yCapacity);
        }
        DrawScaleLabel(graphics, context, $"max {max:0.#} h");
    }
}

/// <summary>The resource load per time unit as percent of capacity, one cell per unit.</summary>
public sealed class ResourceUsageGridRenderer : AuxChartRenderer
{
    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var buckets = Buckets(context);
        var (load, capacity) = ResourceLoad(context, buckets);
        var top = context.Bounds.Top + 4f;
        var height = Math.Min(24f, context.Bounds.Height - 8f);
        using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        for (var i = 0; i < buckets.Count; i++)
        {
            var x1 = context.TimeToX(buckets[i].Start);
            var x2 = context.TimeToX(buckets[i].End);
            var percent = capacity[i] > 0 ? load[i] / capacity[i] * 100d : 0d;
            var level = (int)Math.Min(200, percent * 2);
            using (var fill = new SolidBrush(percent > 100 ? OverColor : Color.FromArgb(level / 2, 70, 130, 180)))
            {
                graphics.FillRectangle(fill, x1, top, x2 - x1, height);
            }
            graphics.DrawRectangle(Pens.Gainsboro, x1, top, x2 - x1, height);
            if (x2 - x1 > 24)
            {
                graphics.DrawString($"{percent:0}%", context.Font, Brushes.Black, new RectangleF(x1, top, x2 - x1, height), format);
            }
        }
    }
}

/// <summary>Usage of the shown human resource codes as bars, their capacity as a line.</summary>
public sealed class HumanResourceHistogramRenderer : AuxChartRenderer
{
    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var chart = context.Chart;
        var codes = chart.HumanResourceVisibleCodes;
        var usage = SumSteps(chart.HumanUsages.Where(p => Shows(codes, p.HumanResourceCode)).Select(p => (p.HumanResourceCode, p.Time, p.Quantity)));
        var capacity = SumSteps(chart.HumanCapacities.Where(p => Shows(codes, p.HumanResourceCode)).Select(p => (p.HumanResourceCode, p.Time, p.Quantity)));
        var max = Math.Max(usage.Select(s => s.Value).DefaultIfEmpty(0).Max(), capacity.Select(s => s.Value).DefaultIfEmpty(0).Max());
        DrawStepBars(graphics, context, usage, max, BarColor);
        using var line = new Pen(LineColor, 1.5f);
        DrawStepLine(graphics, context, capacity, v => ValueToY(context, v, max), line);
        DrawScaleLabel(graphics, context, $"max {max:0.#}");
    }
}

/// <summary>Usage of the shown sub-resources as bars, their summed capacity as a line.</summary>
public sealed class SubResourceHistogramRenderer : AuxChartRenderer
{
    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var chart = context.Chart;
        var codes = chart.SubResourceVisibleCodes;
        var usage = SumSteps(chart.SubResourceUsages.Where(p => Shows(codes, p.SubResourceCode)).Select(p => (p.SubResourceCode, p.Time, p.Quantity)));
        var capacity = chart.SubResources.Where(s => Shows(codes, s.Code)).Sum(s => s.Capacity);
        var max = Math.Max(usage.Select(s => s.Value).DefaultIfEmpty(0).Max(), capacity);
        DrawStepBars(graphics, context, usage, max, BarColor);
        if (capacity > 0)
        {
            using var line = new Pen(LineColor, 1.5f);
            var y = ValueToY(context, capacity, max);
            graphics.DrawLine(line, context.Bounds.Left, y, context.Bounds.Right, y);
        }
        DrawScaleLabel(graphics, context, $"max {max:0.#}");
    }
}

/// <summary>The stock of each shown item as a step line, on a linear or logarithmic scale.</summary>
public sealed class InventoryTrendRenderer : AuxChartRenderer
{
    private static readonly Color[] Palette =
    {
        Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Crimson, Color.MediumPurple,
        Color.SaddleBrown, Color.DeepPink, Color.Gray, Color.Olive, Color.Teal,
    };

    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var chart = context.Chart;
        var log = chart.InventoryValueScale == InventoryValueScale.Logarithmic;
        double Scaled(double q) => log ? Math.Sign(q) * Math.Log10(1 + Math.Abs(q)) : q;
        var series = chart.InventoryPoints
            .Where(p => Shows(chart.InventoryVisibleItemCodes, p.ItemCode))
            .GroupBy(p => p.ItemCode)
            .Select(g => g.OrderBy(p => p.Time).Select(p => (p.Time, Value: Scaled(p.Quantity))).ToList())
            .ToList();
        var values = series.SelectMany(s => s.Select(p => p.Value)).DefaultIfEmpty(0).ToList();
        var max = Math.Max(values.Max(), 0);
        var min = Math.Min(values.Min(), 0);
        var span = max - min <= 0 ? 1 : max - min;
        var bounds = context.Bounds;
        float Y(double v) => bounds.Bottom - 3f - (float)((v - min) / span * (bounds.Height - 8f));
        graphics.DrawLine(Pens.LightGray, bounds.Left, Y(0), bounds.Right, Y(0));
        for (var i = 0; i < series.Count; i++)
        {
            using var pen = new Pen(Palette[i % Palette.Length], 1.5f);
            DrawStepLine(graphics, context, series[i], Y, pen);
        }
        DrawScaleLabel(graphics, context, log ? "log" : $"max {max:0.#}");
    }
}

/// <summary>The share of all task effort finished by each time, as a line from 0 to 100 %.</summary>
public sealed class SCurveRenderer : AuxChartRenderer
{
    public override void Render(Graphics graphics, GanttRenderContext context)
    {
        var tasks = context.Chart.GetTasks()
            .Select(t => (t.EndDate, Effort: t.EffortHours > 0 ? t.EffortHours : (t.EndDate - t.StartDate).TotalHours))
            .OrderBy(t => t.EndDate)
            .ToList();
        var total = tasks.Sum(t => t.Effort);
        if (total <= 0)
        {
            return;
        }
        var points = new List<PointF>();
        var done = 0d;
        foreach (var (end, effort) in tasks)
        {
            done += effort;
            points.Add(new PointF(context.TimeToX(end), ValueToY(context, done, total)));
        }
        points.Insert(0, new PointF(points[0].X, ValueToY(context, 0, total)));
        using var pen = new Pen(Color.SteelBlue, 1.5f) { LineJoin = LineJoin.Round };
        if (points.Count > 1)
        {
            graphics.DrawLines(pen, points.ToArray());
        }
        DrawScaleLabel(graphics, context, "100%");
    }
}
