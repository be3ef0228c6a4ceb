// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: how VcGantt shows the chart and how a person works with it. Left the
// table (one line per row), on top the active time scale, below each node as bars on its row -
// one bar per layer between the layer's start and end date fields, coloured by the layer's map -
// with links and date lines. Click and Ctrl+click select a node, double-click, right-click on a
// node, row or the empty diagram, dragging a node to another time or row and dragging its right
// edge raise the events the program subscribes to. Histograms, calendars and the overlap layer
// are kept but not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace NETRONIC.XGantt
{
    public partial class VcGantt
    {
        private const int HeaderHeight = 36, EdgeGrip = 4;
        private readonly HScrollBar hBar = new() { Dock = DockStyle.Bottom };
        private readonly VScrollBar vBar = new() { Dock = DockStyle.Right };
        private readonly ToolTip toolTip = new();
        private DateTime viewStart, rangeStart, rangeEnd;
        private bool rangeDirty = true;
        private int top;
        private object hovered;

        // The press and the drag that may follow it.
        private VcNode pressNode;
        private Point pressPoint;
        private bool pressAtEdge;
        private VcInInteractionMode dragMode;
        private int dragMinutes;
        private VcGroup dragRow;

        private void InitializeView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                     | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Controls.Add(hBar);
            Controls.Add(vBar);
            hBar.Scroll += (_, _) => { viewStart = rangeStart.AddMinutes(hBar.Value); HorizontallyScrolled(); };
            vBar.Scroll += (_, _) => { top = vBar.Value; Invalidate(); };
        }

        // ---- geometry ----
        private double Px(double hundredthsOfMm) => hundredthsOfMm * 96 / 2540 * ZoomFactor / 100;

        private int TableWidth
        {
            get
            {
                var table = LeftTable;
                if (table == null || !table.Visible) return 0;
                var width = table.Widths.Sum();
                return Math.Min(width > 0 ? width : 150, Math.Max(ClientSize.Width / 2, 0));
            }
        }

        private Rectangle Diagram => Rectangle.FromLTRB(TableWidth, HeaderHeight,
            Math.Max(TableWidth, ClientSize.Width - vBar.Width), Math.Max(HeaderHeight, ClientSize.Height - hBar.Height));

        private int RowHeight => Math.Max(8, (int)Math.Round(Px(Math.Max(MinimumRowHeight,
            LayerCollection.Items.Select(l => l.Height).DefaultIfEmpty(0).Max()) + 2 * RowMargins)));

        private static int UnitMinutes(VcTimeUnit unit) => unit switch { VcTimeUnit.vcDay => 1440, VcTimeUnit.vcHour => 60, _ => 1 };

        private double PxPerMinute
        {
            get
            {
                var section = TimeScaleCollection.Active?.get_Section(0);
                var unitWidth = section == null || section.UnitWidth <= 0 ? 1200 : section.UnitWidth;
                return Math.Max(Px(unitWidth) / UnitMinutes(section?.BasicUnit ?? VcTimeUnit.vcDay), 1e-4);
            }
        }

        private int X(DateTime date) => (int)Math.Max(-1e5, Math.Min(1e5, Diagram.Left + (date - viewStart).TotalMinutes * PxPerMinute));
        private DateTime DateAt(int x) => viewStart.AddMinutes((x - Diagram.Left) / PxPerMinute);
        private List<VcGroup> Rows => Groups.Where(g => g.Visible).ToList();
        private int RowTop(int index) => Diagram.Top + index * RowHeight - top;

        internal bool RowInView(VcGroup group)
        {
            var index = group == null ? -1 : Rows.IndexOf(group);
            return index >= 0 && RowTop(index) >= Diagram.Top && RowTop(index) + RowHeight <= Diagram.Bottom;
        }

        private static DateTime? DateOf(VcDataRecord record, int index) => record.get_DataField(index) switch
        {
            DateTime d => d,
            string s when DateTime.TryParse(s, out var d) => d,
            _ => null
        };

        private bool Shows(VcNode node, VcLayer layer)
        {
            if (layer.UsedAsOverlapLayer || layer.StartDataFieldIndex < 0) return false;
            var filter = string.IsNullOrEmpty(layer.FilterName) ? null : FilterCollection.FilterByName(layer.FilterName);
            return filter == null || filter.Evaluate(node);
        }

        /// <summary>The time a node takes: from the earliest layer start to the latest layer end.</summary>
        private bool Extent(VcNode node, out DateTime start, out DateTime end, out int endField)
        {
            start = DateTime.MaxValue; end = DateTime.MinValue; endField = NodeEndDateDataFieldIndex;
            foreach (var layer in LayerCollection.Items)
            {
                if (layer.UsedAsOverlapLayer || DateOf(node, layer.StartDataFieldIndex) is not DateTime s) continue;
                var e = DateOf(node, layer.EndDataFieldIndex) ?? s;
                if (s < start) start = s;
                if (e > end) { end = e; if (NodeEndDateDataFieldIndex < 0) endField = layer.EndDataFieldIndex; }
            }
            if (start == DateTime.MaxValue && DateOf(node, NodeStartDateDataFieldIndex) is DateTime ns)
            {
                start = ns;
                end = DateOf(node, NodeEndDateDataFieldIndex) ?? ns;
            }
            return start != DateTime.MaxValue;
        }

        internal VcLinkAppearance AppearanceOf(VcLink link) => LinkAppearanceCollection.Items.FirstOrDefault(a =>
            string.IsNullOrEmpty(a.FilterName) || FilterCollection.FilterByName(a.FilterName)?.Evaluate(link) != false);

        private void UpdateRange()
        {
            if (rangeDirty)
            {
                rangeDirty = false;
                DateTime min = DateTime.MaxValue, max = DateTime.MinValue;
                foreach (var node in Nodes)
                    if (Extent(node, out var s, out var e, out _)) { if (s < min) min = s; if (e > max) max = e; }
                if (min == DateTime.MaxValue) { min = DateTime.Today; max = DateTime.Today.AddDays(7); }
                var scale = TimeScaleCollection.Active;
                rangeStart = scale != null && scale.StartDate > DateTime.MinValue ? scale.StartDate : min.Date.AddDays(-1);
                rangeEnd = scale != null && scale.EndDate > rangeStart ? scale.EndDate : max.Date.AddDays(2);
                if (viewStart == default) viewStart = rangeStart;
            }
            var visible = Diagram.Width / PxPerMinute;
            var total = (int)Math.Min(Math.Max((rangeEnd - rangeStart).TotalMinutes, visible), int.MaxValue / 2);
            hBar.Maximum = total;
            hBar.LargeChange = (int)Math.Max(1, Math.Min(visible, total));
            hBar.SmallChange = Math.Max(1, hBar.LargeChange / 10);
            hBar.Value = (int)Math.Max(0, Math.Min((viewStart - rangeStart).TotalMinutes, total - hBar.LargeChange + 1));
            var rowsHeight = Rows.Count * RowHeight;
            top = Math.Max(0, Math.Min(top, rowsHeight - Diagram.Height));
            vBar.Maximum = Math.Max(rowsHeight, 1);
            vBar.LargeChange = Math.Max(1, Diagram.Height);
            vBar.SmallChange = RowHeight;
            vBar.Value = Math.Min(top, Math.Max(0, vBar.Maximum - vBar.LargeChange + 1));
        }

        // ---- scrolling and view calls ----
        private void HorizontallyScrolled()
        {
            Invalidate();
            VcDiagramHorizontalScrolled?.Invoke(this, new VcDiagramHorizontalScrolledEventArgs { CurStartDate = viewStart });
        }

        public bool ScrollToDate(DateTime date, VcHorizontalAlignment horAlignment, int gapAsNoOfTimeUnits)
        {
            viewStart = horAlignment == VcHorizontalAlignment.VcHorizontalAlignment_Center
                ? date.AddMinutes(-Diagram.Width / PxPerMinute / 2)
                : date.AddMinutes(-gapAsNoOfTimeUnits * UnitMinutes(TimeUnit));
            Invalidate();
            return true;
        }

        /// <summary>Not specified: scrolls just enough to show the row; otherwise the row becomes the first one shown
        /// (the program steps through the rows this way on the mouse wheel).</summary>
        public bool ScrollToGroupLine(VcGroup group, VcVerticalAlignment verAlignment)
        {
            var index = Rows.IndexOf(group);
            if (index < 0) return false;
            var y = index * RowHeight;
            if (verAlignment != VcVerticalAlignment.vcVerticalAlignNotSpecified) top = y;
            else if (!RowInView(group)) top = y < top ? y : y - Diagram.Height + RowHeight;
            top = Math.Max(0, top);
            Invalidate();
            return true;
        }

        public bool ScrollToNodeLine(VcNode node, VcVerticalAlignment verAlignment) =>
            node != null && ScrollToGroupLine(node.SuperGroup, verAlignment);

        /// <summary>Brings the node's row and, when it lies outside the view, its start into view.</summary>
        public bool ScrollToNode(VcNode node, VcVerticalAlignment verAlignment = VcVerticalAlignment.vcVerticalAlignNotSpecified)
        {
            if (node == null || !ScrollToNodeLine(node, verAlignment)) return false;
            if (Extent(node, out var start, out var end, out _) && (start > DateAt(Diagram.Right) || end < viewStart))
                viewStart = start.AddMinutes(-Diagram.Width / PxPerMinute / 10);
            return true;
        }

        public bool GetCurrentViewDates(ref DateTime leftDate, ref DateTime rightDate)
        {
            if (viewStart == default) UpdateRange();
            leftDate = viewStart;
            rightDate = DateAt(Diagram.Right);
            return true;
        }

        public DateTime GetDate(int x) => DateAt(x);
        public string GetDateAsString(int x) => DateAt(x).ToString(string.IsNullOrEmpty(DateOutputFormat) ? "g" : DateOutputFormat);

        /// <summary>
        /// This stub ignores the component argument and keeps one scroll position per direction for
        /// the whole control. The vertical value is the pixel offset of the rows, and the
        /// horizontal value is the minutes from the range start. XGantt takes the named view
        /// component into account.
        /// </summary>
        public int GetCurrentComponentStart(VcComponentType component, VcScrollOrientation scrollOrientation) =>
            scrollOrientation == VcScrollOrientation.vcScrollOrientationVertical ? top : hBar.Value;

        public bool ScrollComponentStartTo(VcComponentType component, VcScrollOrientation scrollOrientation, int value)
        {
            if (scrollOrientation == VcScrollOrientation.vcScrollOrientationVertical) top = Math.Max(0, value);
            else viewStart = rangeStart.AddMinutes(value);
            Invalidate();
            return true;
        }

        /// <summary>vcComponentGraphics: the time scale band; vcTimelineView: the whole chart with all rows.</summary>
        public void GetViewComponentSize(VcComponentType viewComponent, ref int x, ref int y, ref int width, ref int height)
        {
            if (viewComponent == VcComponentType.vcComponentGraphics)
            {
                x = Diagram.Left; y = 0; width = Diagram.Width; height = HeaderHeight;
                return;
            }
            x = 0; y = 0; width = ClientSize.Width;
            height = HeaderHeight + Rows.Count * RowHeight + hBar.Height;
        }

        public bool Zoom(short percentage)
        {
            ZoomFactor = Math.Max((short)10, percentage);
            Changed(false);
            return true;
        }

        /// <summary>Widens or narrows the active time scale so that the range fills the diagram.</summary>
        public bool FitRangeIntoView(DateTime startDate, DateTime endDate, int gapAsNoOfTimeUnits)
        {
            var gap = gapAsNoOfTimeUnits * UnitMinutes(TimeUnit);
            var minutes = (endDate - startDate).TotalMinutes + 2 * gap;
            var section = TimeScaleCollection.Active?.get_Section(0);
            if (section == null || minutes <= 0 || Diagram.Width <= 0) return false;
            section.UnitWidth = Math.Max(1, (int)(Diagram.Width / minutes * UnitMinutes(section.BasicUnit) * 2540 / 96 * 100 / ZoomFactor));
            viewStart = startDate.AddMinutes(-gap);
            Invalidate();
            return true;
        }

        /// <summary>
        /// The fit mode is ignored here. The stub always fits the whole node range, widened by a
        /// day before and two days after unless the active scale sets it, into the diagram width,
        /// and always returns 0 whatever the fit mode asks for.
        /// </summary>
        public int FitChartIntoView(VcFitMode fitMode)
        {
            UpdateRange();
            FitRangeIntoView(rangeStart, rangeEnd, 0);
            return 0;
        }

        public bool OptimizeTimeScaleStartEnd(int noOfTimeUnits)
        {
            var scale = TimeScaleCollection.Active;
            if (scale == null) return false;
            scale.StartDate = scale.EndDate = default;
            rangeDirty = true;
            UpdateRange();
            scale.StartDate = rangeStart.AddMinutes(-noOfTimeUnits * UnitMinutes(TimeUnit));
            scale.EndDate = rangeEnd.AddMinutes(noOfTimeUnits * UnitMinutes(TimeUnit));
            rangeDirty = true;
            Invalidate();
            return true;
        }

        // ---- hit testing ----
        private object HitTest(Point p, out VcObjectType type, out bool atRightEdge)
        {
            type = VcObjectType.vcObjectTypeNone;
            atRightEdge = false;
            var diagram = Diagram;
            if (p.Y < diagram.Top || p.Y >= diagram.Bottom || p.X >= diagram.Right) return null;
            var rows = Rows;
            var index = (p.Y - diagram.Top + top) / RowHeight;
            if (index < 0 || index >= rows.Count) return null;
            var row = rows[index];
            if (p.X >= diagram.Left)
            {
                foreach (var node in Enumerable.Reverse(row.Nodes))
                {
                    if ((ActiveNodeFilter != null && !ActiveNodeFilter.Evaluate(node)) || !Extent(node, out var s, out var e, out _)) continue;
                    int x1 = X(s), x2 = Math.Max(X(e), x1 + 3);
                    if (p.X < x1 - 1 || p.X > x2 + 1) continue;
                    atRightEdge = p.X >= x2 - EdgeGrip;
                    type = VcObjectType.vcObjectTypeNode;
                    return node;
                }
                var line = DateLineCollection.Items.FirstOrDefault(l => l.Visible && Math.Abs(X(l.Date) - p.X) <= 2);
                if (line != null) { type = VcObjectType.vcoDateLine; return line; }
            }
            type = VcObjectType.vcObjectTypeGroup;
            return row;
        }

        /// <summary>The node, the row (group) or the date line at a point of the control.</summary>
        public bool IdentifyObjectAt(int x, int y, ref object identifiedObject, ref VcObjectType identifiedObjectType)
        {
            identifiedObject = HitTest(new Point(x, y), out identifiedObjectType, out _);
            return identifiedObject != null;
        }

        /// <summary>
        /// The reference object is ignored in this stub, so the result is always the same as
        /// IdentifyObjectAt at that point.
        /// </summary>
        public bool IdentifyObject(int x, int y, object referenceObject, ref object identifiedObject, ref VcObjectType identifiedObjectType) =>
            IdentifyObjectAt(x, y, ref identifiedObject, ref identifiedObjectType);

        public bool IdentifyLayerAt(int x, int y, VcNode referenceNode, ref VcLayer identifiedLayer)
        {
            if (referenceNode == null) return false;
            foreach (var layer in Enumerable.Reverse(LayerCollection.Items))
                if (Shows(referenceNode, layer) && DateOf(referenceNode, layer.StartDataFieldIndex) is DateTime s
                    && x >= X(s) && x <= X(DateOf(referenceNode, layer.EndDataFieldIndex) ?? s) + 1)
                {
                    identifiedLayer = layer;
                    return true;
                }
            return false;
        }

        // ---- mouse and keys ----
        protected override bool IsInputKey(Keys keyData) =>
            (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && pressNode != null) EndDrag(false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left) return;
            var hit = HitTest(e.Location, out var type, out var atEdge);
            var doubleClick = e.Clicks >= 2;
            if (hit is VcNode node)
            {
                if (doubleClick) VcNodeLeftDoubleClicking?.Invoke(this, new VcNodeClickingEventArgs { Node = node, X = e.X, Y = e.Y });
                else { pressNode = node; pressPoint = e.Location; pressAtEdge = atEdge; }
            }
            else if (hit is VcGroup group && e.X < Diagram.Left)
            {
                var args = new VcGroupClickingEventArgs { Group = group, X = e.X, Y = e.Y };
                if (doubleClick) { VcGroupLeftDoubleClicking?.Invoke(this, args); return; }
                VcGroupLeftClicking?.Invoke(this, args);
                if (args.ReturnStatus != VcReturnStatus.vcRetStatFalse) MarkGroup(group);
            }
            else if (e.X >= Diagram.Left && e.Y >= Diagram.Top)
            {
                var args = new VcDiagramClickingEventArgs { X = e.X, Y = e.Y };
                if (doubleClick) VcDiagramLeftDoubleClicking?.Invoke(this, args);
                else VcDiagramLeftClicking?.Invoke(this, args);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (pressNode != null && dragMode == VcInInteractionMode.VsInInteractionMode_None && e.Button == MouseButtons.Left
                && (Math.Abs(e.X - pressPoint.X) > SystemInformation.DragSize.Width
                    || Math.Abs(e.Y - pressPoint.Y) > SystemInformation.DragSize.Height))
                StartDrag();
            if (dragMode != VcInInteractionMode.VsInInteractionMode_None) { Drag(e.Location); return; }
            var hit = HitTest(e.Location, out var type, out var atEdge);
            Cursor = hit is VcNode n && atEdge && LayerCollection.Items.Any(l => l.Sizeable != VcLayerSizeability.vcSizeNone && Shows(n, l))
                ? Cursors.SizeWE : Cursors.Default;
            if (type == VcObjectType.vcoGroup && e.X >= Diagram.Left) hit = null;
            if (hit != hovered) ShowToolTip(hovered = hit, type, e.Location);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hovered = null;
            toolTip.Hide(this);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                if (dragMode != VcInInteractionMode.VsInInteractionMode_None) EndDrag(true);
                else if (pressNode is VcNode node)
                {
                    pressNode = null;
                    var args = new VcNodeClickingEventArgs { Node = node, X = e.X, Y = e.Y };
                    VcNodeLeftClicking?.Invoke(this, args);
                    if (args.ReturnStatus != VcReturnStatus.vcRetStatFalse) MarkNode(node);
                }
                return;
            }
            if (e.Button != MouseButtons.Right) return;
            switch (HitTest(e.Location, out var type, out _))
            {
                case VcNode node:
                    VcNodeRightClicking?.Invoke(this, new VcNodeClickingEventArgs { Node = node, X = e.X, Y = e.Y });
                    break;
                case VcGroup group when e.X < Diagram.Left:
                    VcGroupRightClicking?.Invoke(this, new VcGroupClickingEventArgs { Group = group, X = e.X, Y = e.Y });
                    break;
                default:
                    if (e.X >= Diagram.Left && e.Y >= Diagram.Top)
                        VcDiagramRightClicking?.Invoke(this, new VcDiagramClickingEventArgs { X = e.X, Y = e.Y });
                    break;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var horizontal = (ModifierKeys & Keys.Shift) == Keys.Shift;
            // SlidingUp: the wheel turned toward the user, the content slides up (the program then
            // shows the next row).
            var args = new VcComponentScrollingEventArgs
            {
                ScrollAction = e.Delta < 0 ? VcScrollAction.vcScrollMouseWheelSlidingUp : VcScrollAction.vcScrollMouseWheelSlidingDown,
                ScrollOrientation = horizontal ? VcScrollOrientation.vcScrollOrientationHorizontal : VcScrollOrientation.vcScrollOrientationVertical
            };
            if (ScrollEventsEnabled) VcComponentScrolling?.Invoke(this, args);
            if (args.ReturnStatus == VcReturnStatus.vcRetStatFalse) return;
            var step = Math.Sign(e.Delta);
            if (horizontal)
            {
                viewStart = viewStart.AddMinutes(-step * Diagram.Width / PxPerMinute / 10);
                HorizontallyScrolled();
            }
            else
            {
                top = Math.Max(0, top - step * 3 * RowHeight);
                Invalidate();
            }
        }

        private void ShowToolTip(object hit, VcObjectType type, Point p)
        {
            toolTip.Hide(this);
            if (hit == null || !ToolTipTextSupplyingEventEnabled) return;
            var args = new VcToolTipTextSupplyingEventArgs { HitObject = hit, HitObjectType = type, X = p.X, Y = p.Y };
            VcToolTipTextSupplying?.Invoke(this, args);
            if (!string.IsNullOrEmpty(args.Text)) toolTip.Show(args.Text, this, p.X + 12, p.Y + 18);
        }

        /// <summary>Marks the node (Ctrl: toggles it) unless a VcNodesMarking handler answers false.</summary>
        private void MarkNode(VcNode node)
        {
            var marking = new VcNodesMarkingEventArgs();
            VcNodesMarking?.Invoke(this, marking);
            if (marking.ReturnStatus == VcReturnStatus.vcRetStatFalse) return;
            if ((ModifierKeys & Keys.Control) == Keys.Control) node.Marked = !node.Marked;
            else foreach (var n in Nodes) n.Marked = n == node;
            VcNodesMarked?.Invoke(this, new VcNodesMarkedEventArgs());
        }

        private void MarkGroup(VcGroup group)
        {
            var marking = new VcGroupsMarkingEventArgs();
            VcGroupsMarking?.Invoke(this, marking);
            if (marking.ReturnStatus == VcReturnStatus.vcRetStatFalse) return;
            if ((ModifierKeys & Keys.Control) == Keys.Control) group.Marked = !group.Marked;
            else foreach (var g in Groups) g.Marked = g == group;
            Invalidate();
            VcGroupsMarked?.Invoke(this, new VcGroupsMarkedEventArgs());
        }

        // ---- dragging a node or its right edge ----
        private void StartDrag()
        {
            var node = pressNode;
            var layers = LayerCollection.Items.Where(l => Shows(node, l)).ToList();
            if (pressAtEdge && layers.Any(l => l.Sizeable != VcLayerSizeability.vcSizeNone))
            {
                var args = new VcNodeResizeStartingEventArgs { Node = node };
                VcNodeResizeStarting?.Invoke(this, args);
                if (args.ReturnStatus == VcReturnStatus.vcRetStatFalse) { pressNode = null; return; }
                dragMode = VcInInteractionMode.VsInInteractionMode_RightXSizing;
            }
            else if (layers.Any(l => l.Movable)) dragMode = VcInInteractionMode.VsInInteractionMode_XMoving;
            else { pressNode = null; return; }
            dragMinutes = 0;
            dragRow = node.SuperGroup;
            VcInteractionStarted?.Invoke(this, new VcInteractionStartedEventArgs { InInteractionMode = dragMode });
        }

        private void Drag(Point p)
        {
            var step = Math.Max(1, TimeUnitsPerStep * UnitMinutes(TimeUnit));
            dragMinutes = (int)Math.Round((p.X - pressPoint.X) / PxPerMinute / step) * step;
            var mode = dragMode;
            if (dragMode == VcInInteractionMode.VsInInteractionMode_RightXSizing)
            {
                dragMinutes = Math.Max(0, dragMinutes); // a layer's right edge can only be expanded
            }
            else
            {
                if (VerticalNodeMovementAllowed && HitTest(new Point(Math.Max(p.X, Diagram.Left), p.Y), out _, out _) is object hit)
                    dragRow = hit as VcGroup ?? (hit as VcNode)?.SuperGroup ?? dragRow;
                var rowChanged = dragRow != pressNode.SuperGroup;
                mode = !rowChanged ? VcInInteractionMode.VsInInteractionMode_XMoving
                    : dragMinutes == 0 ? VcInInteractionMode.VsInInteractionMode_NColumnChanging
                    : VcInInteractionMode.VsInInteractionMode_NColumnChangingAndXMoving;
            }
            if (mode != dragMode)
            {
                dragMode = mode;
                VcInteractionObjectChanged?.Invoke(this, new VcInteractionObjectChangedEventArgs { InInteractionMode = mode });
            }
            Invalidate();
        }

        /// <summary>Applies the drag to the node, asks VcNodeModifying, and takes it back if a handler answers false.</summary>
        private void EndDrag(bool apply)
        {
            var node = pressNode;
            var resize = dragMode == VcInInteractionMode.VsInInteractionMode_RightXSizing;
            var row = dragRow;
            var rowBefore = node.SuperGroup;
            pressNode = null;
            dragMode = VcInInteractionMode.VsInInteractionMode_None;
            Invalidate();
            if (apply && (dragMinutes != 0 || row != rowBefore))
            {
                var old = node.OldCopy();
                if (resize)
                {
                    if (Extent(node, out _, out var end, out var endField)) node.set_DataField(endField, end.AddMinutes(dragMinutes));
                }
                else
                {
                    var fields = LayerCollection.Items.SelectMany(l => new[] { l.StartDataFieldIndex, l.EndDataFieldIndex })
                        .Append(NodeStartDateDataFieldIndex).Append(NodeEndDateDataFieldIndex).Where(i => i >= 0).Distinct();
                    foreach (var field in fields)
                        if (DateOf(node, field) is DateTime date) node.set_DataField(field, date.AddMinutes(dragMinutes));
                    var groupField = GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0).GroupDataFieldIndex;
                    if (row != null && row != rowBefore && groupField >= 0) node.set_DataField(groupField, row.Name);
                }
                var modifying = new VcNodeModifyingEventArgs
                {
                    Node = node, OldNode = old,
                    ModificationType = resize ? VcModificationTypes.vcModificationResizeRight : VcModificationTypes.vcModificationMove
                };
                VcNodeModifying?.Invoke(this, modifying);
                if (modifying.ReturnStatus == VcReturnStatus.vcRetStatFalse)
                {
                    node.Values = (object[])old.Values.Clone();
                    Changed();
                }
                else VcNodeModified?.Invoke(this, new VcNodeModifiedEventArgs { Node = node, IsLast = true });
            }
            VcInteractionEnded?.Invoke(this, new VcInteractionEndedEventArgs());
            VcInInteractionEventsEnded?.Invoke(this, new VcInInteractionEventsEndedEventArgs());
        }

        // ---- drawing ----
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UpdateRange();
            var g = e.Graphics;
            var diagram = Diagram;
            var rows = Rows;
            var rowHeight = RowHeight;
            var layout = GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0);
            g.Clear(DiagramBackgroundColor);
            using var separation = new Pen(layout.SeparationLinesVisible ? layout.SeparationLineColor : Color.Gainsboro);
            int first = Math.Max(0, top / rowHeight), last = Math.Min(rows.Count - 1, (top + diagram.Height) / rowHeight);
            for (int i = first; i <= last; i++)
            {
                var rect = new Rectangle(0, RowTop(i), diagram.Right, rowHeight);
                var back = rows[i].Marked ? SelectedRowBackgroundColor : i % 2 == 1 ? DiagramAlternatingRowBackgroundColor : DiagramBackgroundColor;
                using (var brush = new SolidBrush(back)) g.FillRectangle(brush, rect);
                g.DrawLine(separation, 0, rect.Bottom - 1, diagram.Right, rect.Bottom - 1);
                DrawTableRow(g, rows[i], rect);
            }
            g.SetClip(diagram);
            for (int i = first; i <= last; i++)
                foreach (var node in rows[i].Nodes)
                    DrawNode(g, node, RowTop(i), rowHeight);
            DrawLinks(g, rows, rowHeight);
            foreach (var line in DateLineCollection.Items.Where(l => l.Visible))
                using (var pen = LinePen(line.LineColor, line.LineThickness, line.LineType))
                    g.DrawLine(pen, X(line.Date), diagram.Top, X(line.Date), diagram.Bottom);
            if (dragMode != VcInInteractionMode.VsInInteractionMode_None) DrawPhantom(g, rows, rowHeight);
            g.ResetClip();
            DrawHeader(g, diagram);
        }

        private static Pen LinePen(Color color, int thickness, VcLineType type) => new(color, Math.Max(1, thickness))
        {
            DashStyle = type == VcLineType.vcDashed ? DashStyle.Dash : type == VcLineType.vcLineType8 ? DashStyle.Dot : DashStyle.Solid
        };

        private Color MapColor(string mapName, int fieldIndex, VcDataRecord record, Color fallback) =>
            MapCollection.Lookup(mapName, record?.get_DataField(fieldIndex))?.Color ?? fallback;

        private void DrawNode(Graphics g, VcNode node, int rowTop, int rowHeight)
        {
            if ((ActiveNodeFilter != null && !ActiveNodeFilter.Evaluate(node)) || !Extent(node, out var start, out var end, out _)) return;
            if (X(end) < Diagram.Left || X(start) > Diagram.Right) return;
            foreach (var layer in LayerCollection.Items)
            {
                if (!Shows(node, layer) || DateOf(node, layer.StartDataFieldIndex) is not DateTime s) continue;
                var e = DateOf(node, layer.EndDataFieldIndex) ?? s;
                var height = Math.Min(rowHeight - 2, Math.Max(2, (int)Px(layer.Height)));
                var rect = new Rectangle(X(s), rowTop + (rowHeight - height) / 2, Math.Max(X(e) - X(s), 3), height);
                var fill = MapColor(layer.BackgroundColorMapName, layer.BackgroundColorDataFieldIndex, node, layer.BackgroundColor);
                if (fill.A > 0) using (var brush = new SolidBrush(fill)) g.FillRectangle(brush, rect);
                if (layer.Pattern != VcFillPattern.vcFillPatternNone)
                    using (var hatch = new HatchBrush(HatchStyle.BackwardDiagonal, layer.PatternColor, Color.Transparent))
                        g.FillRectangle(hatch, rect);
                if (layer.LineType != VcLineType.vcNone && layer.LineColor.A > 0)
                    using (var pen = LinePen(layer.LineColor, layer.LineThickness, layer.LineType)) g.DrawRectangle(pen, rect);
                DrawTexts(g, layer.Format, node, rect);
            }
            if (node.Marked)
                using (var pen = new Pen(Color.FromArgb(0, 90, 200), 2))
                    g.DrawRectangle(pen, X(start) - 1, rowTop + 1, Math.Max(X(end) - X(start), 3) + 2, rowHeight - 3);
        }

        /// <summary>The texts of a format's fields (field value or constant text) side by side in the rectangle.</summary>
        private void DrawTexts(Graphics g, VcFormat format, VcDataRecord record, Rectangle rect)
        {
            var fields = format.Fields.Where(f => f.TextDataFieldIndex >= 0 || !string.IsNullOrEmpty(f.ConstantText)).ToList();
            if (fields.Count == 0 || rect.Width < 4) return;
            var text = string.Join("  ", fields
                .Select(f => f.TextDataFieldIndex >= 0 ? record?.get_DataField(f.TextDataFieldIndex)?.ToString() : f.ConstantText)
                .Where(t => !string.IsNullOrEmpty(t)));
            var field = fields[0];
            var color = MapColor(field.TextFontColorMapName, field.TextFontColorDataFieldIndex, record, field.TextFontColor);
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine
                | ((field.Alignment & VcFormatFieldAlignment.vcFormatFieldAlignLeft) != 0 ? TextFormatFlags.Left
                : (field.Alignment & VcFormatFieldAlignment.vcFormatFieldAlignRight) != 0 ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter);
            TextRenderer.DrawText(g, text, field.TextFont ?? Font, Rectangle.Inflate(rect, -2, 0), color.A > 0 ? color : Color.Black, flags);
        }

        /// <summary>A row of the left table: column c shows field c-1 of the format that reads data fields.</summary>
        private void DrawTableRow(Graphics g, VcGroup group, Rectangle rowRect)
        {
            var table = LeftTable;
            int width = TableWidth;
            if (width <= 0) return;
            var format = table.TableFormatCollection.Items.FirstOrDefault(f => f.Fields.Any(x => x.TextDataFieldIndex >= 0));
            var x = 0;
            for (short c = 1; c <= Math.Max(1, table.NoOfColumns) && x < width; c++)
            {
                var cellWidth = table.NoOfColumns == 0 ? width : Math.Min(table.get_ColumnWidth(c), width - x);
                var cell = new Rectangle(x, rowRect.Top, cellWidth, rowRect.Height);
                x += cell.Width;
                if (cell.Width <= 0) continue;
                var field = format == null || format.FormatFieldCount < c ? null : format.get_FormatField(c - 1);
                var back = field == null ? Color.Transparent
                    : MapColor(field.BackgroundColorMapName, field.BackgroundColorDataFieldIndex, group.Record, field.BackgroundColor);
                if (back.A > 0) using (var brush = new SolidBrush(back)) g.FillRectangle(brush, cell);
                var text = field == null ? (c == 1 ? group.Name : null)
                    : field.TextDataFieldIndex >= 0 ? group.get_DataField(field.TextDataFieldIndex)?.ToString() : field.ConstantText;
                TextRenderer.DrawText(g, text, field?.TextFont ?? Font, Rectangle.Inflate(cell, -3, 0), Color.Black,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                g.DrawLine(Pens.Gainsboro, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom);
            }
        }

        private void DrawLinks(Graphics g, List<VcGroup> rows, int rowHeight)
        {
            int Middle(VcNode n) => RowTop(rows.IndexOf(n.SuperGroup)) + rowHeight / 2;
            foreach (var link in Links)
            {
                var appearance = AppearanceOf(link);
                VcNode from = link.PredecessorNode, to = link.SuccessorNode;
                if (appearance == null || from == null || to == null || !rows.Contains(from.SuperGroup) || !rows.Contains(to.SuperGroup)
                    || !Extent(from, out _, out var fromEnd, out _) || !Extent(to, out var toStart, out _, out _)) continue;
                int x1 = X(fromEnd), y1 = Middle(from), x2 = X(toStart), y2 = Middle(to), xm = Math.Max(x1 + 6, x2 - 6);
                using var pen = LinePen(appearance.LineColor, appearance.LineThickness, appearance.LineType);
                g.DrawLines(pen, new[] { new Point(x1, y1), new Point(xm, y1), new Point(xm, y2), new Point(x2, y2) });
                using var arrow = new SolidBrush(appearance.LineColor);
                g.FillPolygon(arrow, new[] { new Point(x2, y2), new Point(x2 - 6, y2 - 4), new Point(x2 - 6, y2 + 4) });
            }
        }

        private void DrawPhantom(Graphics g, List<VcGroup> rows, int rowHeight)
        {
            if (!Extent(pressNode, out var start, out var end, out _)) return;
            var resize = dragMode == VcInInteractionMode.VsInInteractionMode_RightXSizing;
            if (resize) end = end.AddMinutes(dragMinutes);
            else { start = start.AddMinutes(dragMinutes); end = end.AddMinutes(dragMinutes); }
            var index = rows.IndexOf(resize ? pressNode.SuperGroup : dragRow);
            if (index < 0) return;
            using var pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash };
            g.DrawRectangle(pen, X(start), RowTop(index) + 2, Math.Max(X(end) - X(start), 3), rowHeight - 5);
            var shown = resize ? end : start;
            TextRenderer.DrawText(g, shown.ToString("g"), Font, new Point(X(shown) + 4, RowTop(index) - 14), Color.Black);
        }

        /// <summary>The active time scale: days (or months) above, steps of at least 40 pixels below.</summary>
        private void DrawHeader(Graphics g, Rectangle diagram)
        {
            g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, HeaderHeight);
            g.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, ClientSize.Width, HeaderHeight - 1);
            g.DrawLine(SystemPens.ControlDark, diagram.Left, HeaderHeight / 2, diagram.Right, HeaderHeight / 2);
            g.SetClip(Rectangle.FromLTRB(diagram.Left, 0, diagram.Right, HeaderHeight));
            var pxPerMinute = PxPerMinute;
            var upperDays = pxPerMinute * 1440 < 40;
            var steps = new[] { 1, 5, 15, 30, 60, 120, 180, 360, 720, 1440, 10080 };
            var step = steps.FirstOrDefault(s => s * pxPerMinute >= 40);
            DateTime from = viewStart, to = DateAt(diagram.Right);
            for (var d = upperDays ? new DateTime(from.Year, from.Month, 1) : from.Date; d <= to; d = upperDays ? d.AddMonths(1) : d.AddDays(1))
            {
                g.DrawLine(SystemPens.ControlDark, X(d), 0, X(d), HeaderHeight / 2);
                TextRenderer.DrawText(g, d.ToString(upperDays ? "yyyy-MM" : "yyyy-MM-dd ddd"), Font,
                    new Point(Math.Max(X(d), diagram.Left) + 2, 2), Color.Black);
            }
            if (step > 0)
                for (var d = from.Date.AddMinutes(Math.Floor((from - from.Date).TotalMinutes / step) * step); d <= to; d = d.AddMinutes(step))
                {
                    g.DrawLine(SystemPens.ControlDark, X(d), HeaderHeight / 2, X(d), HeaderHeight);
                    TextRenderer.DrawText(g, step >= 1440 ? d.ToString("dd") : d.ToString("HH:mm"), Font,
                        new Point(X(d) + 2, HeaderHeight / 2 + 2), Color.Black);
                }
            g.ResetClip();
            foreach (var line in DateLineCollection.Items.Where(l => l.Visible && X(l.Date) >= diagram.Left && X(l.Date) <= diagram.Right))
            {
                var x = X(line.Date);
                using var brush = new SolidBrush(line.LineColor);
                g.FillPolygon(brush, new[] { new Point(x - 4, HeaderHeight - 6), new Point(x + 4, HeaderHeight - 6), new Point(x, HeaderHeight) });
            }
            var table = LeftTable;
            var header = table?.TableFormatCollection.Items.FirstOrDefault(f => f.Fields.Any(x => !string.IsNullOrEmpty(x.ConstantText)));
            var left = 0;
            for (short c = 1; header != null && c <= table.NoOfColumns && left < diagram.Left; c++)
            {
                var cell = new Rectangle(left, 0, Math.Min(table.get_ColumnWidth(c), diagram.Left - left), HeaderHeight);
                left += cell.Width;
                if (cell.Width > 0 && header.FormatFieldCount >= c)
                    TextRenderer.DrawText(g, header.get_FormatField(c - 1).ConstantText, Font, cell, Color.Black,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
