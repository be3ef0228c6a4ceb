/*
 * Shows or hides a docked sub grid and fills it with the co-products of an activity. Showing loads
 * the saved dock layout but restores the current visibility of four other panels, while hiding
 * saves the layout first. After the toggle, the sub grid is refilled from the Gantt's selected
 * activity.
 */
using System.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.ribbon;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// Sub Grid (본제품 동시생산품 목록) 로직 모듈. SmartGanttForm의 Sub Grid 관련 로직을 담당.
/// </summary>
internal sealed class SubGridModule
{
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    private readonly ISubGridHost _host;

    public SubGridModule(ISubGridHost host)
    {
        _host = host;
    }

    public void subGridBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
    {
        PermissionBarCheckItem perBarItem = (PermissionBarCheckItem)sender;

        // The flag stays false for the whole layout change and is set back to true only after it.
        _host.SaveDockLayoutFlag = false;

        _host.UpdateDockLayoutBegin();

        try
        {
            if (perBarItem.Checked)
            {
                // These visibilities are captured because LoadDockLayout would otherwise replace
                // them with the saved state.
                DockVisibility gridDockPanelVisibility = _host.GridDockPanel.Visibility;
                DockVisibility propertyDockPanelVisibility = _host.PropertyDockPanel.Visibility;
                DockVisibility hybridDockPanelVisibility = _host.HybridDockPanel.Visibility;
                DockVisibility resourcePropertyDockPanelVisibility = _host.ResourcePropertyDockPanel.Visibility;

                _host.LoadDockLayout();
                _host.SubGridDockPanel.Visibility = DockVisibility.Visible;

                _host.GridDockPanel.Visibility = gridDockPanelVisibility;
                _host.PropertyDockPanel.Visibility = propertyDockPanelVisibility;
                _host.HybridDockPanel.Visibility = hybridDockPanelVisibility;
                _host.ResourcePropertyDockPanel.Visibility = resourcePropertyDockPanelVisibility;
            }
            else
            {
                // The layout is saved before hiding so that the next show restores this
                // arrangement.
                _host.SaveDockLayout();
                _host.SubGridDockPanel.Visibility = DockVisibility.Hidden;
            }
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }

        // ForceInitialize is deferred until after the current message.
        _host.Form.BeginInvoke(() =>
        {
            _host.DockManager1.ForceInitialize();
        });

        _host.SaveDockLayoutFlag = true;

        // With no selected activity, the sub grid is not refilled.
        Activity? selectedAct = _host.GetSyncGanttSelectedActivity();
        if (selectedAct != null)
        {
            _host.SetSubGridData(selectedAct);
        }
    }

    /// <summary>
    /// Builds a two-column table with captions from text keys. A null BomCoproducts list gives a
    /// table with columns and no rows.
    /// </summary>
    public void SetSubGridData(Activity act)
    {
        DataTable dt = new DataTable();
        DataColumn col1 = new DataColumn("ItemCode", typeof(string));
        col1.Caption = _host.TextExtender.GetString("ItemCode");

        DataColumn col2 = new DataColumn("ItemName", typeof(string));
        col2.Caption = _host.TextExtender.GetString("ItemName");

        dt.Columns.Add(col1);
        dt.Columns.Add(col2);

        if (act.BomCoproducts != null)
        {
            foreach (BomCoproduct coProduct in act.BomCoproducts)
            {
                dt.Rows.Add(coProduct.ItemCode, coProduct.ItemName);
            }
        }

        _host.SubGrid.SetSubGridData(dt);
    }
}
