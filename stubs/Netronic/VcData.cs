// Stand-in for NETRONIC.XGantt (the XGantt chart control), written from its callers in this
// repository. This file: the data the chart holds - data tables with their fields and records,
// nodes (records of the nodes table), links (records of the links table), groups (the rows the
// nodes fall into) and the collections the callers walk and look things up in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NETRONIC.XGantt
{
    /// <summary>A list the callers enumerate; it enumerates a snapshot, so callers may remove while walking it.</summary>
    public class VcCollection<T> : IEnumerable<T> where T : class
    {
        internal readonly List<T> Items = new();
        internal virtual IEnumerable<T> Current => Items;
        public int Count => Current.Count();
        public IEnumerator<T> GetEnumerator() => Current.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class VcNamedObject
    {
        public string Name { get; internal set; }
    }

    /// <summary>A collection of named objects of one chart; Add returns the existing object of that name.</summary>
    public abstract class VcNamedCollection<T> : VcCollection<T> where T : VcNamedObject
    {
        internal readonly VcGantt Gantt;
        internal VcNamedCollection(VcGantt gantt) { Gantt = gantt; }
        internal T ByName(string name) => Items.FirstOrDefault(i => i.Name == name);
        internal abstract T Create(string name);
        internal T AddNamed(string name)
        {
            var item = ByName(name);
            if (item == null) { item = Create(name); item.Name = name; Items.Add(item); }
            return item;
        }
        public bool Remove(string name)
        {
            var removed = Items.Remove(ByName(name));
            Gantt?.Changed();
            return removed;
        }
        public void Update() => Gantt?.Changed();
    }

    public class VcDataTableCollection : VcNamedCollection<VcDataTable>
    {
        internal VcDataTableCollection(VcGantt gantt) : base(gantt) { }
        internal override VcDataTable Create(string name) => new VcDataTable(Gantt);
        public VcDataTable Add(string name) => AddNamed(name);
        public VcDataTable DataTableByName(string name) => ByName(name);
    }

    public class VcDataTable : VcNamedObject
    {
        internal readonly VcGantt Gantt;
        internal VcDataTable(VcGantt gantt)
        {
            Gantt = gantt;
            DataTableFieldCollection = new VcDataTableFieldCollection(gantt);
            DataRecordCollection = new VcDataRecordCollection(this);
        }
        public VcDataTableFieldCollection DataTableFieldCollection { get; }
        public VcDataRecordCollection DataRecordCollection { get; }

        /// <summary>The field that gives a record its ID: the one marked PrimaryKey, else field 0.</summary>
        internal int KeyIndex => DataTableFieldCollection.Items.FindIndex(f => f.PrimaryKey) is var i && i >= 0 ? i : 0;

        internal VcDataRecord NewRecord(object content)
        {
            VcDataRecord record = Gantt != null && this == Gantt.NodesTable ? new VcNode()
                : Gantt != null && this == Gantt.LinksTable ? new VcLink() : new VcDataRecord();
            record.Table = this;
            record.Values = new object[Math.Max(DataTableFieldCollection.Count, 0)];
            record.Fill(content);
            return record;
        }

        /// <summary>Turns what the program puts into a field into what the field's type holds.</summary>
        internal object Convert(int index, object value)
        {
            if (index < 0 || index >= DataTableFieldCollection.Items.Count || value == null || value is DBNull) return value;
            var text = value as string;
            switch (DataTableFieldCollection.Items[index].Type)
            {
                case VcDataTableFieldType.vcDateTime:
                    if (text == null) return value;
                    if (string.IsNullOrWhiteSpace(text)) return null;
                    return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var d) ? d : value;
                case VcDataTableFieldType.vcInteger:
                case VcDataTableFieldType.vcDouble:
                    if (text != null && string.IsNullOrWhiteSpace(text)) return null;
                    var culture = text != null ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
                    if (!double.TryParse(text ?? System.Convert.ToString(value, culture), NumberStyles.Any, culture, out var number)) return value;
                    return DataTableFieldCollection.Items[index].Type == VcDataTableFieldType.vcInteger ? (object)(int)Math.Round(number) : number;
                default:
                    return text ?? System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }
    }

    public class VcDataTableFieldCollection : VcNamedCollection<VcDataTableField>
    {
        internal VcDataTableFieldCollection(VcGantt gantt) : base(gantt) { }
        internal override VcDataTableField Create(string name) => new VcDataTableField();
        public VcDataTableField Add(string name) => AddNamed(name);
        public VcDataTableField DataTableFieldByName(string name) => ByName(name);
    }

    public class VcDataTableField : VcNamedObject
    {
        public VcDataTableFieldType Type { get; set; }
        public bool PrimaryKey { get; set; }
        /// <summary>Index of the field in the related table whose value this field refers to (-1: none).</summary>
        public int RelationshipFieldIndex { get; set; } = -1;
    }

    public class VcDataRecordCollection : VcCollection<VcDataRecord>
    {
        private readonly VcDataTable table;
        private readonly Dictionary<string, VcDataRecord> byId = new();
        internal VcDataRecordCollection(VcDataTable table) { this.table = table; }

        public VcDataRecord Add(object content)
        {
            var record = table.NewRecord(content);
            var old = DataRecordByID(record.ID);
            if (old != null) Items.Remove(old);
            Items.Add(record);
            byId[record.ID] = record;
            table.Gantt?.Changed();
            return record;
        }
        public VcDataRecord DataRecordByID(object id) => id != null && byId.TryGetValue(id.ToString(), out var r) ? r : null;
        public VcDataRecord FirstDataRecord() => Items.FirstOrDefault();

        internal void Remove(VcDataRecord record)
        {
            if (!Items.Remove(record)) return;
            if (byId.TryGetValue(record.ID, out var r) && r == record) byId.Remove(record.ID);
            table.Gantt?.Changed();
        }
        internal void Clear() { Items.Clear(); byId.Clear(); }
        internal void Rekey(string oldId, VcDataRecord record)
        {
            if (byId.TryGetValue(oldId, out var r) && r == record) byId.Remove(oldId);
            byId[record.ID] = record;
        }
    }

    /// <summary>A record: the field values the program put in, read back through get_DataField.</summary>
    public class VcDataRecord
    {
        internal VcDataTable Table;
        internal object[] Values = Array.Empty<object>();

        public string ID => get_DataField(Table?.KeyIndex ?? 0)?.ToString() ?? "";

        /// <summary>A copy of all field values, as InsertNodeRecord and the record collections take them.</summary>
        public object AllData => Values.Clone();

        public object get_DataField(int index) => index >= 0 && index < Values.Length ? Values[index] : null;

        public void set_DataField(int index, object value)
        {
            if (index < 0) return;
            if (index >= Values.Length) Array.Resize(ref Values, index + 1);
            var oldId = ID;
            Values[index] = Table != null ? Table.Convert(index, value) : value;
            if (Table != null && index == Table.KeyIndex) Table.DataRecordCollection.Rekey(oldId, this);
            Table?.Gantt?.Changed();
        }

        public virtual bool Update() { Table?.Gantt?.Changed(); return true; }

        /// <summary>Takes an object[] (or a record's AllData), a string of ';'-separated values, or one value.</summary>
        internal void Fill(object content)
        {
            object[] values = content switch
            {
                object[] a => a,
                string s => s.Split(';'),
                VcDataRecord r => r.Values,
                null => Array.Empty<object>(),
                _ => new[] { content }
            };
            if (values.Length > Values.Length) Array.Resize(ref Values, values.Length);
            for (int i = 0; i < values.Length; i++) Values[i] = Table != null ? Table.Convert(i, values[i]) : values[i];
        }

        internal VcDataRecord Detached()
        {
            var copy = (VcDataRecord)MemberwiseClone();
            copy.Values = (object[])Values.Clone();
            return copy;
        }
    }

    /// <summary>A node: a record of the nodes table, drawn as a bar on its group's row.</summary>
    public class VcNode : VcDataRecord
    {
        private bool marked;
        internal bool Detach;

        public bool Marked
        {
            get => marked;
            set { if (marked != value) { marked = value; Table?.Gantt?.Changed(false); } }
        }

        public VcGroup SuperGroup => Detach ? null : Table?.Gantt?.GroupOf(this);

        public VcLinkCollection IncomingLinks => new(Table?.Gantt?.Links.Where(l => l.SuccessorID == ID));
        public VcLinkCollection OutgoingLinks => new(Table?.Gantt?.Links.Where(l => l.PredecessorID == ID));

        /// <summary>Whether the node's row lies in the rows shown at present.</summary>
        public bool NodeRowInView() => Table?.Gantt?.RowInView(SuperGroup) ?? false;

        internal VcNode OldCopy()
        {
            var copy = (VcNode)Detached();
            copy.Detach = true;
            return copy;
        }
    }

    /// <summary>A link: a record of the links table joining a predecessor node to a successor node.</summary>
    public class VcLink : VcDataRecord
    {
        internal string PredecessorID => get_DataField(Table?.Gantt?.get_LinkPredecessorDataFieldIndex(0) ?? -1)?.ToString();
        internal string SuccessorID => get_DataField(Table?.Gantt?.get_LinkSuccessorDataFieldIndex(0) ?? -1)?.ToString();
        public VcNode PredecessorNode => Table?.Gantt?.GetNodeByID(PredecessorID);
        public VcNode SuccessorNode => Table?.Gantt?.GetNodeByID(SuccessorID);
        public bool Delete() { Table?.DataRecordCollection.Remove(this); return true; }
    }

    /// <summary>A row of the chart: the nodes whose grouping field holds the group's name.</summary>
    public class VcGroup
    {
        internal VcGantt Gantt;
        internal VcDataRecord Record;
        internal readonly List<VcNode> Nodes = new();
        private bool visible = true;

        public string Name { get; internal set; }
        public string ID => Name;
        public bool Marked { get; set; }

        public bool Visible
        {
            get => visible;
            set { visible = value; Gantt?.Changed(false); }
        }

        /// <summary>The group's fields: those of the related record (e.g. the resource), else of its first node.</summary>
        public object get_DataField(int index) => (Record ?? Nodes.FirstOrDefault())?.get_DataField(index);
        public void set_DataField(int index, object value) => (Record ?? Nodes.FirstOrDefault())?.set_DataField(index, value);
        public object AllData => (Record ?? Nodes.FirstOrDefault())?.AllData;

        public VcNodeCollection NodeCollection => new(Nodes);
        public bool Update() { Gantt?.Changed(); return true; }
    }

    /// <summary>Nodes; the chart's own collection follows SelectNodes (all or the marked ones).</summary>
    public class VcNodeCollection : VcCollection<VcNode>
    {
        private readonly VcGantt gantt;
        private VcSelectionType selection;
        internal VcNodeCollection(IEnumerable<VcNode> nodes) => Items.AddRange(nodes);
        internal VcNodeCollection(VcGantt gantt) { this.gantt = gantt; }
        internal override IEnumerable<VcNode> Current =>
            gantt == null ? Items : selection == VcSelectionType.vcMarked ? gantt.Nodes.Where(n => n.Marked) : gantt.Nodes;
        public int SelectNodes(VcSelectionType selectionType) { selection = selectionType; return Count; }
        public VcNode FirstNode() => Current.FirstOrDefault();
    }

    /// <summary>Links; the chart's own collection follows SelectLinks (all, or those an appearance shows).</summary>
    public class VcLinkCollection : VcCollection<VcLink>
    {
        private readonly VcGantt gantt;
        private VcSelectionType selection;
        internal VcLinkCollection(IEnumerable<VcLink> links) { if (links != null) Items.AddRange(links); }
        internal VcLinkCollection(VcGantt gantt) { this.gantt = gantt; }
        internal override IEnumerable<VcLink> Current =>
            gantt == null ? Items : selection == VcSelectionType.VsSelectionType_WithVisibleField
                ? gantt.Links.Where(l => gantt.AppearanceOf(l) != null) : gantt.Links;
        public int SelectLinks(VcSelectionType selectionType) { selection = selectionType; return Count; }
        public VcLink FirstLink() => Current.FirstOrDefault();
    }

    /// <summary>The rows; SelectGroups picks all, the visible or the marked ones.</summary>
    public class VcGroupCollection : VcCollection<VcGroup>
    {
        private readonly VcGantt gantt;
        private VcGroupSelectionType selection;
        internal VcGroupCollection(VcGantt gantt) { this.gantt = gantt; }
        internal override IEnumerable<VcGroup> Current => selection switch
        {
            VcGroupSelectionType.vcGroupSelVisible => gantt.Groups.Where(g => g.Visible),
            VcGroupSelectionType.VsGroupSelectionType_ActiveRecords => gantt.Groups.Where(g => g.Marked),
            _ => gantt.Groups
        };
        public int SelectGroups(VcGroupSelectionType selectionType) { selection = selectionType; return Count; }
        public VcGroup FirstGroup() => Current.FirstOrDefault();
    }
}
