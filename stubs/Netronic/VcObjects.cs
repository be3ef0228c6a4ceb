// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: the chart's configuration objects - layers with their formats, maps,
// filters, date lines, time scales, tables, histograms with curves and numeric scales,
// calendars, link appearances, group level layouts - which keep what the program sets and give
// it back, plus the objects that are plain properties here (printer, world view, legend, ...).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace NETRONIC.XGantt
{
    // ---- layers and formats ----

    public class VcLayerCollection : VcNamedCollection<VcLayer>
    {
        internal VcLayerCollection(VcGantt gantt) : base(gantt) { }
        internal override VcLayer Create(string name) => new VcLayer { Collection = this };
        public VcLayer Add(string name) => AddNamed(name);
        public VcLayer LayerByName(string name) => ByName(name);

        public VcLayer Copy(string sourceName, string newName)
        {
            var source = ByName(sourceName);
            if (source == null) return null;
            var copy = (VcLayer)source.MemberwiseCopy();
            copy.Name = newName;
            copy.Format = source.Format.Copy();
            Items.Remove(ByName(newName));
            Items.Add(copy);
            return copy;
        }
    }

    /// <summary>A layer draws a part of each node between its start and end date fields.</summary>
    public class VcLayer : VcNamedObject
    {
        internal VcLayerCollection Collection;
        public string LegendText { get; set; }
        public VcLayerShape Shape { get; set; }
        public int StartDataFieldIndex { get; set; } = -1;
        public int EndDataFieldIndex { get; set; } = -1;
        public int CompletionDataFieldIndex { get; set; } = -1;
        public int Height { get; set; } = 500;
        public int VerticalOffset { get; set; }
        public VcNonWorkIntervalShape NonWorkIntervalShape { get; set; }
        public Color NonWorkIntervalBackgroundColor { get; set; }
        public bool Movable { get; set; }
        public VcLayerSizeability Sizeable { get; set; }
        public VcLineType LineType { get; set; }
        public short LineThickness { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
        public Color BackgroundColor { get; set; } = Color.Gray;
        public string BackgroundColorMapName { get; set; }
        public int BackgroundColorDataFieldIndex { get; set; } = -1;
        public VcFillPattern Pattern { get; set; }
        public Color PatternColor { get; set; } = Color.Black;
        public int HorizontalOffset { get; set; }
        public string FilterName { get; set; }
        public bool UsedAsOverlapLayer { get; set; }
        public VcFormat Format { get; internal set; } = new();

        public bool PutInOrderAfter(string layerName)
        {
            var items = Collection.Items;
            var after = Collection.LayerByName(layerName);
            if (after == null || after == this) return false;
            items.Remove(this);
            items.Insert(items.IndexOf(after) + 1, this);
            return true;
        }

        internal object MemberwiseCopy() => MemberwiseClone();
    }

    /// <summary>The fields of a table or layer format; a field exists as soon as it is asked for.</summary>
    public class VcFormat : VcNamedObject
    {
        internal readonly List<VcFormatField> Fields = new();
        public short FormatFieldCount => (short)Fields.Count;

        public VcFormatField get_FormatField(int index)
        {
            while (Fields.Count <= index) Fields.Add(new VcFormatField());
            return Fields[index];
        }

        /// <summary>
        /// The position argument is ignored in this stub, and the copy is always appended as the
        /// last field. In XGantt, the position places the copy relative to the field at the given
        /// index.
        /// </summary>
        public VcFormatField CopyFormatField(VcFormatFieldPosition position, int index)
        {
            var copy = get_FormatField(index).Copy();
            Fields.Add(copy);
            return copy;
        }

        internal VcFormat Copy()
        {
            var copy = new VcFormat();
            copy.Fields.AddRange(Fields.Select(f => f.Copy()));
            return copy;
        }
    }

    public class VcTableFormat : VcFormat { }

    public class VcFormatField
    {
        public VcFormatFieldType Type { get; set; }
        public string ConstantText { get; set; }
        public int TextDataFieldIndex { get; set; } = -1;
        public Font TextFont { get; set; }
        public Color TextFontColor { get; set; } = Color.Black;
        public string TextFontMapName { get; set; }
        public int TextFontDataFieldIndex { get; set; } = -1;
        public string TextFontColorMapName { get; set; }
        public int TextFontColorDataFieldIndex { get; set; } = -1;
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public string BackgroundColorMapName { get; set; }
        public int BackgroundColorDataFieldIndex { get; set; } = -1;
        public VcFillPatternSingleColored Pattern { get; set; }
        public VcFormatFieldAlignment Alignment { get; set; } = VcFormatFieldAlignment.VcFormatFieldAlignment_Center;
        public short MaximumTextLineCount { get; set; } = 1;
        public short TextLineCount { get; set; } = 1;
        public int LeftMargin { get; set; }
        internal VcFormatField Copy() => (VcFormatField)MemberwiseClone();
    }

    // ---- maps ----

    /// <summary>Maps; after SelectMaps(type) the collection and MapByName see only maps of that type (0: all).</summary>
    public class VcMapCollection : VcNamedCollection<VcMap>
    {
        private VcMapType selection;
        internal VcMapCollection(VcGantt gantt) : base(gantt) { }
        internal override IEnumerable<VcMap> Current => selection == 0 ? Items : Items.Where(m => m.Type == selection);
        internal override VcMap Create(string name) => new VcMap();
        public VcMap Add(string name) => AddNamed(name);
        public VcMap MapByName(string name) => Current.FirstOrDefault(m => m.Name == name);
        public int SelectMaps(VcMapType mapType) { selection = mapType; return Count; }

        public VcMap Copy(string sourceName, string newName)
        {
            var source = ByName(sourceName);
            if (source == null) return null;
            var copy = AddNamed(newName);
            copy.Type = source.Type;
            copy.Entries.Clear();
            copy.Entries.AddRange(source.Entries.Select(e => e.Copy()));
            return copy;
        }

        /// <summary>The colour the named map gives a field value, or null when it has none.</summary>
        internal VcMapEntry Lookup(string mapName, object value) =>
            string.IsNullOrEmpty(mapName) || value == null ? null : ByName(mapName)?.GetMapEntry(value.ToString());
    }

    public class VcMap : VcNamedObject
    {
        internal readonly List<VcMapEntry> Entries = new();
        public VcMapType Type { get; set; } = VcMapType.Color;
        public int Count => Entries.Count;
        public VcMapEntry CreateEntry() { var e = new VcMapEntry(); Entries.Add(e); return e; }
        public bool DeleteEntry(VcMapEntry entry) => Entries.Remove(entry);
        public VcMapEntry FirstMapEntry() => Entries.FirstOrDefault();

        /// <summary>The entry for a field value; a value in double quotes matches the same value unquoted.</summary>
        public VcMapEntry GetMapEntry(string dataFieldValue)
        {
            var value = VcFilter.Unquote(dataFieldValue);
            return Entries.FirstOrDefault(e => VcFilter.Unquote(e.DataFieldValue) == value);
        }
    }

    public class VcMapEntry
    {
        public string DataFieldValue { get; set; }
        public Color Color { get; set; }
        public string Text { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public VcFontBody FontBody { get; set; }
        internal VcMapEntry Copy() => (VcMapEntry)MemberwiseClone();
    }

    // ---- filters ----

    public class VcFilterCollection : VcNamedCollection<VcFilter>
    {
        internal VcFilterCollection(VcGantt gantt) : base(gantt) { }
        internal override VcFilter Create(string name) => new VcFilter();
        public VcFilter Add(string name) => AddNamed(name);
        public VcFilter FilterByName(string name) => ByName(name);
    }

    /// <summary>Sub-conditions joined left to right, each by the connection operator of the one before it.</summary>
    public class VcFilter : VcNamedObject
    {
        private readonly List<VcFilterSubCondition> conditions = new();
        public VcDataTableType DataDefinitionTable { get; set; }
        public short SubConditionCount => (short)conditions.Count;
        public VcFilterSubCondition get_SubCondition(short index) => conditions[index];

        public VcFilterSubCondition AddSubCondition(short index)
        {
            var condition = new VcFilterSubCondition();
            conditions.Insert(Math.Min(Math.Max((int)index, 0), conditions.Count), condition);
            return condition;
        }

        internal bool Evaluate(VcDataRecord record)
        {
            bool result = true;
            for (int i = 0; i < conditions.Count; i++)
            {
                var value = conditions[i].Evaluate(record);
                result = i == 0 ? value
                    : conditions[i - 1].ConnectionOperator == VcConnectionOperator.vcConOr ? result || value : result && value;
            }
            return result;
        }

        internal static string Unquote(string text) =>
            text != null && text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
    }

    public class VcFilterSubCondition
    {
        public VcOperator Operator { get; set; }
        public int DataFieldIndex { get; set; } = -1;
        public string ComparisonValueAsString { get; set; }
        public VcConnectionOperator ConnectionOperator { get; set; }

        internal bool Evaluate(VcDataRecord record)
        {
            var field = record.get_DataField(DataFieldIndex);
            var left = field is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : field?.ToString() ?? "";
            var right = VcFilter.Unquote(ComparisonValueAsString) ?? "";
            bool numbers = double.TryParse(left, out var l) & double.TryParse(right, out var r);
            int order = numbers ? l.CompareTo(r) : string.CompareOrdinal(left, right);
            return Operator switch
            {
                VcOperator.vcOpNotEqual => order != 0,
                VcOperator.vcOperatorGreaterThan => order > 0,
                _ => order == 0
            };
        }
    }

    // ---- date lines ----

    public class VcDateLineCollection : VcNamedCollection<VcDateLine>
    {
        internal VcDateLineCollection(VcGantt gantt) : base(gantt) { }
        internal override VcDateLine Create(string name) => new VcDateLine();
        public VcDateLine Add(string name) => AddNamed(name);
        public VcDateLine DateLineByName(string name) => ByName(name);
    }

    public class VcDateLine : VcNamedObject
    {
        public DateTime Date { get; set; } = DateTime.Today;
        public bool Visible { get; set; } = true;
        public Color LineColor { get; set; } = Color.Red;
        public short LineThickness { get; set; } = 1;
        public VcLineType LineType { get; set; } = VcLineType.vcSolid;
        public short Priority { get; set; }
        public bool Movable { get; set; }
        public bool Identifiable { get; set; }
        public bool SnapTarget { get; set; }
        public bool AlwaysAtCurrentDate { get; set; }
    }

    // ---- time scales ----

    public class VcTimeScaleCollection : VcNamedCollection<VcTimeScale>
    {
        private VcTimeScale active;
        internal VcTimeScaleCollection(VcGantt gantt) : base(gantt) { }
        internal override VcTimeScale Create(string name) => new VcTimeScale();
        public VcTimeScale Add(string name) => AddNamed(name);
        public VcTimeScale TimeScaleByName(string name) => ByName(name);
        public VcTimeScale TimeScaleByIndex(short index) => index >= 0 && index < Items.Count ? Items[index] : null;

        /// <summary>The time scale the chart is drawn over; the first one unless another is made active.</summary>
        public VcTimeScale Active
        {
            get => active != null && Items.Contains(active) ? active : Items.FirstOrDefault();
            set { active = value; Gantt?.Changed(); }
        }
    }

    /// <summary>A time scale: sections of a basic unit, each UnitWidth (1/100 mm) wide per unit.</summary>
    public class VcTimeScale : VcNamedObject
    {
        private readonly List<VcTimeScaleSection> sections = new() { new VcTimeScaleSection() };
        public Font Font { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public IReadOnlyList<VcTimeScaleSection> Section => sections;
        public VcTimeScaleSection get_Section(short index)
        {
            while (sections.Count <= index) sections.Add(new VcTimeScaleSection());
            return sections[index];
        }
    }

    public class VcTimeScaleSection
    {
        public VcTimeUnit BasicUnit { get; set; } = VcTimeUnit.vcDay;
        public int UnitWidth { get; set; } = 1200;
    }

    // ---- tables ----

    public class VcTableCollection : VcNamedCollection<VcTable>
    {
        private VcTable active;
        internal VcTableCollection(VcGantt gantt) : base(gantt) { }
        internal override VcTable Create(string name) => new VcTable(Gantt);
        public VcTable Add(string name) => AddNamed(name);
        public VcTable TableByName(string name) => ByName(name);

        /// <summary>The table shown left of the diagram (the chart's LeftTable).</summary>
        public VcTable Active
        {
            get => active != null && Items.Contains(active) ? active : Items.FirstOrDefault();
            set { active = value; Gantt?.Changed(); }
        }
    }

    /// <summary>A table: its column widths (pixels, columns counted from 1) and its formats.</summary>
    public class VcTable : VcNamedObject
    {
        private readonly VcGantt gantt;
        internal readonly List<int> Widths = new();
        private bool visible = true;
        internal VcTable(VcGantt gantt) { this.gantt = gantt; TableFormatCollection = new VcTableFormatCollection(); }
        public VcTableFormatCollection TableFormatCollection { get; }
        public int NoOfColumns => Widths.Count;
        public bool Visible { get => visible; set { visible = value; gantt?.Changed(); } }
        public int get_ColumnWidth(short column) => column >= 1 && column <= Widths.Count ? Widths[column - 1] : 0;

        public void set_ColumnWidth(short column, int width)
        {
            if (column < 1) return;
            while (Widths.Count < column) Widths.Add(0);
            Widths[column - 1] = width;
            gantt?.Changed();
        }
    }

    public class VcTableFormatCollection : VcNamedCollection<VcTableFormat>
    {
        internal VcTableFormatCollection() : base(null) { }
        internal override VcTableFormat Create(string name) => new VcTableFormat();
        public VcTableFormat Add(string name) => AddNamed(name);
        public VcTableFormat FormatByName(string name) => ByName(name);
    }

    // ---- histograms and curves ----

    public class VcHistogramCollection : VcNamedCollection<VcHistogram>
    {
        internal VcHistogramCollection(VcGantt gantt) : base(gantt) { }
        internal override VcHistogram Create(string name) => new VcHistogram();
        public VcHistogram CreateHistogram(string name) => AddNamed(name);
        public bool DeleteHistogram(string name) => Remove(name);
        public VcHistogram HistogramByName(string name) => ByName(name);
        public VcHistogram Active { get; set; }
    }

    public class VcHistogram : VcNamedObject
    {
        private double minY, maxY = 10;
        public bool Visible { get; set; } = true;
        public double NominalScaleMinimum { get; set; }
        public double NominalScaleMaximum { get; set; } = 10;
        public VcCurveCollection CurveCollection { get; } = new();
        public VcNumericScaleCollection NumericScaleCollection { get; } = new();
        public bool SetMinYValue(double value) { minY = value; return true; }
        public bool SetMaxYValue(double value) { maxY = value; return true; }
    }

    public class VcNumericScaleCollection : VcCollection<VcNumericScale>
    {
        internal VcNumericScaleCollection() => Items.Add(new VcNumericScale());
        public VcNumericScale FirstNumericScale() => Items.FirstOrDefault();
        public VcNumericScale Active => Items.FirstOrDefault();
    }

    public class VcNumericScale
    {
        public Color BackgroundColor { get; set; }
        public Color FontColor { get; set; }
        public Color LineColor { get; set; }
        public Font Font { get; set; }
        public string DoubleOutputFormat { get; set; }
        public double MajorTicksEx { get; set; } = 1;
        public double MinorTicksEx { get; set; } = 1;
        public double UnitEx { get; set; } = 1;
        public int UnitWidth { get; set; } = 400;
    }

    /// <summary>Curves; FirstCurve and NextCurve walk them one after the other.</summary>
    public class VcCurveCollection : VcNamedCollection<VcCurve>
    {
        private int next;
        internal VcCurveCollection() : base(null) { }
        public VcCurve FirstCurve() { next = 0; return NextCurve(); }
        public VcCurve NextCurve() => next < Items.Count ? Items[next++] : null;
        internal override VcCurve Create(string name) => new VcCurve();
        public VcCurve Add(string name) => AddNamed(name);
        public VcCurve CurveByName(string name) => ByName(name);
    }

    /// <summary>A curve: the (date, value) points the program sets, read back around a date.</summary>
    public class VcCurve : VcNamedObject
    {
        private readonly SortedList<DateTime, double> points = new();
        public bool Visible { get; set; } = true;
        public VcCurveSource Source { get; set; }
        public VcLineType LineType { get; set; } = VcLineType.vcSolid;
        public Color LineColor { get; set; } = Color.Black;
        public short LineThickness { get; set; } = 1;
        public bool PointsEquidistant { get; set; }
        public string FillReference1Name { get; set; }
        public Color FillReference1BackgroundColor { get; set; }
        public string FillReference2Name { get; set; }
        public Color FillReference2BackgroundColor { get; set; }
        public VcFillPattern FillReference2Pattern { get; set; }

        public void Clear() => points.Clear();

        /// <summary>Sets the value from the date on; the value is a number as text.</summary>
        public bool SetValues(DateTime startDate, string value)
        {
            if (!double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out var number)) return false;
            points[startDate] = number;
            return true;
        }

        /// <summary>The last point at or before the date and the next one after it (left as they are when missing).</summary>
        public bool GetValuesEx(DateTime date, ref DateTime leftDate, ref double leftValue, ref DateTime rightDate, ref double rightValue)
        {
            var left = points.LastOrDefault(p => p.Key <= date);
            var right = points.FirstOrDefault(p => p.Key > date);
            if (left.Key != default) { leftDate = left.Key; leftValue = left.Value; }
            if (right.Key != default) { rightDate = right.Key; rightValue = right.Value; }
            return left.Key != default;
        }
    }

    // ---- calendars ----

    public class VcCalendarCollection : VcNamedCollection<VcCalendar>
    {
        internal VcCalendarCollection(VcGantt gantt) : base(gantt) { }
        internal override VcCalendar Create(string name) => new VcCalendar();
        public VcCalendar Add(string name) => AddNamed(name);
        public VcCalendar CalendarByName(string name) => ByName(name);
        public VcCalendar CalendarByIndex(short index) => index >= 0 && index < Items.Count ? Items[index] : null;
    }

    public class VcCalendar : VcNamedObject
    {
        internal readonly List<(DateTime Start, DateTime End)> NonWorkIntervals = new();
        public VcIntervalCollection IntervalCollection { get; } = new();
        public void AddNonWorkInterval(DateTime start, DateTime end) => NonWorkIntervals.Add((start, end));
        public void Clear() { NonWorkIntervals.Clear(); IntervalCollection.Items.Clear(); }
    }

    public class VcIntervalCollection : VcNamedCollection<VcInterval>
    {
        internal VcIntervalCollection() : base(null) { }
        internal override VcInterval Create(string name) => new VcInterval();
        public VcInterval Add(string name) => AddNamed(name);
    }

    public class VcInterval : VcNamedObject
    {
        public string CalendarProfileName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
    }

    // ---- link appearances and group level layouts ----

    public class VcLinkAppearanceCollection : VcNamedCollection<VcLinkAppearance>
    {
        internal VcLinkAppearanceCollection(VcGantt gantt) : base(gantt) { }
        internal override VcLinkAppearance Create(string name) => new VcLinkAppearance();
        public VcLinkAppearance Add(string name) => AddNamed(name);
        public VcLinkAppearance LinkAppearanceByName(string name) => ByName(name);
    }

    /// <summary>How the links its filter lets through are drawn.</summary>
    public class VcLinkAppearance : VcNamedObject
    {
        public VcLineType LineType { get; set; } = VcLineType.vcSolid;
        public int LineThickness { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
        public VcLinkRoutingType RoutingType { get; set; }
        public VcLinkSuccessorPortSymbol SuccessorPortSymbol { get; set; }
        public string FilterName { get; set; }
    }

    public class VcGroupLevelLayoutCollection
    {
        private readonly VcGantt gantt;
        private readonly List<VcGroupLevelLayout> levels = new();
        internal VcGroupLevelLayoutCollection(VcGantt gantt) { this.gantt = gantt; }
        public VcGroupLevelLayout GroupLevelLayoutByIndex(short index)
        {
            while (levels.Count <= index) levels.Add(new VcGroupLevelLayout { Gantt = gantt });
            return levels[index];
        }
        public void Update() => gantt.Changed();
    }

    /// <summary>A grouping level: nodes with the same value in GroupDataFieldIndex share a row (-1: one row per node).</summary>
    public class VcGroupLevelLayout
    {
        internal VcGantt Gantt;
        private int groupDataFieldIndex = -1;
        public int GroupDataFieldIndex { get => groupDataFieldIndex; set { groupDataFieldIndex = value; Gantt?.Changed(); } }
        public bool SeparationLinesVisible { get; set; }
        public Color SeparationLineColor { get; set; } = Color.LightGray;
        public bool NodesOverlaid { get; set; }
        public string CalendarGridName { get; set; }
    }

    // ---- plain objects: kept as properties, no effect in the stand-in ----

    [Serializable] public class VcConfigurationStorage { }
    public class VcDataDefinition { }
    public class VcScheduler { }
    public class VcResourceScheduler2 { }
    public class VcHierarchyLevelLayout { }
    public class VcNodeLevelLayout { }
    public class VcCalendarGridCollection { }
    public class VcDateLineGridCollection { }
    public class VcLegendView { }
    public class VcLineFormatCollection { }
    public class VcInfoWindow { }
    public class VcCalendarProfileCollection { }
    public class VcBoxFormatCollection { }
    public class VcBoxCollection { }
    public class VcWorldView { }
    public class VcBorderArea { }
    public class VcWorkdayCollection { }
    public class VcWorkweekCollection { }
    public class VcPrinter { }
    public class VcUpdateBehaviorCollection { }
    public class VcViewComponent { }
}
