using System.ComponentModel;
using DevExpress.XtraEditors;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control
{
    /// <summary>
    /// Picks resources by ticking them in a list of the resources with their divisions
    /// (DailyWorktimeForm, ResourceBreakBatchForm).
    /// </summary>
    public partial class ResourceGrid : XtraUserControl
    {
        /// <summary>One resource of the list; Checked is the tick the user sets.</summary>
        public sealed class Row
        {
            public bool Checked { get; set; }
            public string DivisionName { get; set; }
            public string ResourceCode { get; set; }
            public string ResourceName { get; set; }
        }

        private readonly BindingList<Row> _rows = new BindingList<Row>();

        public ResourceGrid()
        {
            InitializeComponent();
            resourceGridControl.DataSource = _rows;
        }

        /// <summary>
        /// Lists the resources in the given order, nothing ticked. A division's name comes from
        /// divisions (code → name), else from the resource.
        /// </summary>
        public void Initialize(ControlTextExtender textExtender, Dictionary<string, string> divisions, List<Resource> resources)
        {
            textExtender?.UpdateControl(colDivisionName, "DivisionName");
            textExtender?.UpdateControl(colResourceCode, "ResourceCode");
            textExtender?.UpdateControl(colResourceName, "ResourceName");

            _rows.Clear();
            foreach (var resource in resources ?? new List<Resource>())
            {
                string divisionName = null;
                divisions?.TryGetValue(resource.DivisionCode ?? string.Empty, out divisionName);
                _rows.Add(new Row
                {
                    DivisionName = divisionName ?? resource.DivisionName ?? resource.DivisionCode,
                    ResourceCode = resource.ResourceCode,
                    ResourceName = resource.ResourceName
                });
            }
            resourceGridView.RefreshData();
            resourceGridView.BestFitColumns();
        }

        /// <summary>Ticks the resource and brings its row into view.</summary>
        public void CheckedResource(Resource resource)
        {
            int index = _rows.ToList().FindIndex(r => r.ResourceCode == resource.ResourceCode);
            if (index < 0) return;
            _rows[index].Checked = true;
            resourceGridView.RefreshData();
            int rowHandle = resourceGridView.GetRowHandle(index);
            resourceGridView.FocusedRowHandle = rowHandle;
            resourceGridView.MakeRowVisible(rowHandle);
        }

        /// <summary>The codes of the ticked resources, in list order.</summary>
        public List<string> GetSelectResourceCodes()
        {
            resourceGridView.CloseEditor();
            return _rows.Where(r => r.Checked).Select(r => r.ResourceCode).ToList();
        }
    }
}
