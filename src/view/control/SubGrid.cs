/*
 * Wraps a read-only grid: GridCellSelection is attached once at construction, and SetSubGridData
 * replaces the whole data source with the given table.
 */
using DevExpress.XtraGrid.Views.Grid;
using System.Data;
using System.Windows.Forms;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control
{
    public partial class SubGrid : UserControl
    {
        public SubGrid()
        {
            InitializeComponent();
            InitSubGrid();
        }

        private void InitSubGrid()
        {
            GridCellSelection.Attach(subGridView);
        }

        //서브그리드 데이터 설정
        public void SetSubGridData(DataTable data)
        {
            subGridControl.DataSource= data; 
        }
    }
}
