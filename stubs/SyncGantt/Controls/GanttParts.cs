// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Controls, the parts of
// GanttChartControl: the resource grid (a DataGridView bound to the shown resources, its columns from
// ResourceGridColumn, row tooltips, right-click for the row menu), the chart canvas and the strips
// under it (order chain, unassigned tasks, auxiliary chart). The canvas and strips hand painting and
// mouse input to the chart. Written from the program's callers.
using SyncGantt.Models;
using SyncGantt.Models.Events;

namespace SyncGantt.Controls;

/// <summary>The resource grid left of the chart; its rows are the chart's rows.</summary>
public class GanttGridView : DataGridView
{
    private readonly GanttChartControl _owner;
    private bool _binding;
    private int _lastOffset = -1;

    internal GanttGridView(GanttChartControl owner)
    {
        _owner = owner;
        AutoGenerateColumns = false;
        ReadOnly = true;
        AllowUserToAddRows = false;
        AllowUserToDeleteRows = false;
        AllowUserToResizeRows = false;
        RowHeadersVisible = false;
        MultiSelect = false;
        SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        BorderStyle = BorderStyle.None;
        BackgroundColor = Color.White;
        ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        ColumnHeadersHeight = GanttChartControl.HeaderHeight;
        ShowCellToolTips = true;
        // Not focused when the form opens, where it would select its first row by itself.
        TabStop = false;
        SetColumns(new[]
        {
            new ResourceGridColumn { Field = ResourceGridField.ResourceNumber, HeaderText = "Code", Width = 80 },
            new ResourceGridColumn { Field = ResourceGridField.Name, HeaderText = "Name", Width = 140 },
        });
    }

    /// <summary>Shows only the rows of these resources; null shows all.</summary>
    public void ApplyResourceFilter(List<int> resourceIds) => _owner.SetResourceFilter(resourceIds);

    /// <summary>Gives every row the chart's row height again.</summary>
    public void ResetRowHeights()
    {
        foreach (DataGridViewRow row in Rows)
        {
            row.Height = RowTemplate.Height;
        }
    }

    internal void SetColumns(IEnumerable<ResourceGridColumn> columns)
    {
        Columns.Clear();
        foreach (var column in columns ?? Enumerable.Empty<ResourceGridColumn>())
        {
            Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = column.HeaderText ?? column.ExtraKey ?? column.Field?.ToString() ?? string.Empty,
                Width = Math.Max(1, column.Width),
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DataPropertyName = column.Field switch
                {
                    ResourceGridField.Division => nameof(Resource.Department),
                    ResourceGridField.ResourceNumber => nameof(Resource.Code),
                    ResourceGridField.Name => nameof(Resource.Name),
                    ResourceGridField.Quantity => nameof(Resource.Quantity),
                    _ => string.Empty,
                },
                Tag = column.Field == null ? column.ExtraKey : null,
            });
        }
    }

    internal void Bind(List<Resource> resources)
    {
        Unselect(() =>
        {
            DataSource = null;
            DataSource = resources;
            ResetRowHeights();
        });
    }

    /// <summary>The grid selects no row by itself when its data is bound or its window created.</summary>
    protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
    {
        base.OnDataBindingComplete(e);
        Unselect(() => { });
    }

    protected override void OnHandleCreated(EventArgs e) => Unselect(() => base.OnHandleCreated(e));

    private void Unselect(Action inner)
    {
        var binding = _binding;
        _binding = true;
        try
        {
            inner();
            CurrentCell = null;
            ClearSelection();
        }
        finally
        {
            _binding = binding;
        }
    }

    private Resource ResourceAt(int rowIndex)
        => rowIndex >= 0 && rowIndex < Rows.Count ? Rows[rowIndex].DataBoundItem as Resource : null;

    protected override void OnSelectionChanged(EventArgs e)
    {
        if (!_binding)
        {
            base.OnSelectionChanged(e);
        }
    }

    protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
    {
        base.OnCellFormatting(e);
        var resource = ResourceAt(e.RowIndex);
        if (resource == null || e.ColumnIndex < 0)
        {
            return;
        }
        if (Columns[e.ColumnIndex].Tag is string extraKey)
        {
            e.Value = resource.GetExtra(extraKey)?.ToString() ?? string.Empty;
            e.FormattingApplied = true;
        }
        if (_owner.GridMovableSet?.Contains(resource.Id) == true)
        {
            e.CellStyle.BackColor = Color.FromArgb(220, 245, 220);
        }
    }

    protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
    {
        base.OnCellToolTipTextNeeded(e);
        var settings = _owner.ResourceTooltip;
        var resource = ResourceAt(e.RowIndex);
        if (resource == null || !settings.Enabled)
        {
            return;
        }
        var lines = settings.Items.OrderBy(i => i.Order).Select(item =>
        {
            var value = item.Source switch
            {
                ResourceTooltipField.Code => resource.Code,
                ResourceTooltipField.Name => resource.Name,
                ResourceTooltipField.GroupCode => resource.DivisionCode,
                _ => resource.DivisionName,
            };
            return $"{item.Label ?? item.Source.ToString()}: {value}";
        });
        e.ToolTipText = string.Join(Environment.NewLine, lines);
    }

    protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
    {
        base.OnCellMouseClick(e);
        var resource = ResourceAt(e.RowIndex);
        if (e.Button != MouseButtons.Right || resource == null)
        {
            return;
        }
        Rows[e.RowIndex].Selected = true;
        _owner.RequestContextMenu(ContextMenuTargetKind.Group, null, resource, null, Cursor.Position);
    }

    protected override void OnScroll(ScrollEventArgs e)
    {
        base.OnScroll(e);
        _owner.InvalidateChart();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // The chart follows the grid's scroll offset however the grid scrolled.
        if (VerticalScrollingOffset != _lastOffset)
        {
            _lastOffset = VerticalScrollingOffset;
            _owner.InvalidateChart();
        }
    }

    /// <summary>Scrolls the rows as the wheel does over the grid.</summary>
    internal void ScrollByWheel(int delta) => OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, delta));

    /// <summary>Brings the row to the top, or at least into view.</summary>
    internal void ScrollToRow(int index)
    {
        if (index < 0 || index >= Rows.Count || Columns.Count == 0)
        {
            return;
        }
        var before = VerticalScrollingOffset;
        try
        {
            FirstDisplayedScrollingRowIndex = index;
        }
        catch (InvalidOperationException)
        {
            // No room to show rows yet.
        }
        if (VerticalScrollingOffset == before && before != index * RowTemplate.Height)
        {
            // Where setting the first row does not scroll, making a cell current brings it into view.
            Unselect(() => CurrentCell = Rows[index].Cells[0]);
        }
    }
}

/// <summary>The time area with the rows and bars.</summary>
internal sealed class GanttCanvas : Control
{
    private readonly GanttChartControl _owner;

    public GanttCanvas(GanttChartControl owner)
    {
        _owner = owner;
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                 | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        TabStop = true;
        BackColor = Color.White;
    }

    protected override void OnPaint(PaintEventArgs e) => _owner.PaintChart(e.Graphics, ClientRectangle);
    protected override void OnMouseDown(MouseEventArgs e) { Focus(); _owner.OnChartMouseDown(e); }
    protected override void OnMouseMove(MouseEventArgs e) => _owner.OnChartMouseMove(e);
    protected override void OnMouseUp(MouseEventArgs e) => _owner.OnChartMouseUp(e);
    protected override void OnMouseDoubleClick(MouseEventArgs e) => _owner.OnChartDoubleClick(e);
    protected override void OnMouseWheel(MouseEventArgs e) => _owner.OnChartWheel(e);
    protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); _owner.OnChartResized(); }
}

internal enum GanttStripKind
{
    Order,
    Unassigned,
    Aux,
}

/// <summary>A band under the chart: a header left of the time origin, a renderer's drawing right.</summary>
internal sealed class GanttStrip : Control
{
    private readonly GanttChartControl _owner;

    public GanttStrip(GanttChartControl owner, GanttStripKind kind)
    {
        _owner = owner;
        Kind = kind;
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                 | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        BackColor = Color.White;
    }

    public GanttStripKind Kind { get; }

    protected override void OnPaint(PaintEventArgs e) => _owner.PaintStrip(this, e.Graphics);
    protected override void OnMouseDown(MouseEventArgs e) { Focus(); _owner.OnStripMouseDown(this, e); }
    protected override void OnMouseMove(MouseEventArgs e) => _owner.OnStripMouseMove(this, e);
    protected override void OnMouseUp(MouseEventArgs e) => _owner.OnStripMouseUp(this, e);
    protected override void OnMouseDoubleClick(MouseEventArgs e) => _owner.OnStripDoubleClick(this, e);
}
