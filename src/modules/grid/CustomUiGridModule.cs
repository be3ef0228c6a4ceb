/*
 * Switches the main form between the custom UI grid panel and the standard activity grid, working
 * only through the host's buttons, grids and dock panels. SetCustomUIBtn hides the toggle when
 * there is no grid configuration, and InitializeCustomUiGridPanel sets the panel up when a
 * relevant toggle is already checked. The check-changed handler turns the custom view on or off.
 * Turning it on unchecks the other view toggles and reloads the dock layout while keeping four
 * side panels' visibility.
 */
namespace SyncPlanLite.modules.grid {
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Docking;
    using Newtonsoft.Json;
    using NLog;
    using SmartGanttConfiguration.system;
    using System.Text.Json;
    using System.Windows.Forms;
    using SyncPlanLite.view.control.ribbon;


    internal sealed class CustomUiGridModule {
        private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
        private readonly ICustomUiGridHost _host;

        public CustomUiGridModule(ICustomUiGridHost host) {
            _host = host;
        }

        public void SetCustomUIBtn() {
            CustomUIGridConfiguration? customUIGridConfiguration = _host.SystemConfig.CustomUIGrid;
            // A missing configuration or an empty GridSettings list hides the button; otherwise
            // its visibility is left unchanged.
            if (customUIGridConfiguration == null || customUIGridConfiguration.GridSettings.Count == 0) {
                _host.CustomUIBtn.Visibility = BarItemVisibility.Never;
            }
        }

        public void InitializeCustomUiGridPanel() {
            // Either the custom button or the first multi-grid toggle being checked triggers
            // initialization.
            if (_host.CustomUIBtn.Checked || _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked) {
                _host.CustomUIGridPanel.Initialize(_host.Form);
            }
        }

        public bool ShouldInitializeCustomUiGridPanelOnToggle() => true;

        public void customUIBtn_CheckedChangedBody(object sender, ItemClickEventArgs e) {
            PermissionBarCheckItem customUIButton = (PermissionBarCheckItem)sender;
            if (customUIButton.Checked) {
                _host.ActivityDataGrid.Visible = false;

                // Checked is true on this branch, so these lines set every competing view toggle
                // to false.
                _host.GridViewBtn.Checked = !customUIButton.Checked;
                _host.MultiDataGridBtn.Checked = !customUIButton.Checked;
                _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked = !customUIButton.Checked;
                _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked = !customUIButton.Checked;
                _host.InvGridToggleSwitch.Checked = !customUIButton.Checked;
                _host.HybridView.HybridViewBtnChecked(false);

                _host.CustomUIGridPanel.Visible = true;
                // The save flag stays off while the layout is reloaded and is set again once the
                // reload finishes.
                _host.SaveDockLayoutFlag = false;
                _host.UpdateDockLayoutBegin();
                try {
                    // Visibilities are captured before LoadDockLayout so that the loaded layout
                    // cannot change these four panels.
                    var propertyDockPanel = _host.PropertyDockPanel.Visibility;
                    var subGridDockPanel = _host.SubGridDockPanel.Visibility;
                    var hybridDockPanel = _host.HybridDockPanel.Visibility;
                    var resourcePropertyDockPanel = _host.ResourcePropertyDockPanel.Visibility;
                    _host.LoadDockLayout();
                    _host.GridDockPanel.Visibility = DockVisibility.Visible;
                    _host.PropertyDockPanel.Visibility = propertyDockPanel;
                    _host.SubGridDockPanel.Visibility = subGridDockPanel;
                    _host.HybridDockPanel.Visibility = hybridDockPanel;
                    _host.ResourcePropertyDockPanel.Visibility = resourcePropertyDockPanel;

                } finally {
                    // Runs even if loading throws, so a begin is never left without its matching
                    // end.
                    _host.UpdateDockLayoutEnd();
                }

                // BeginInvoke queues ForceInitialize on the form's thread to run after this
                // handler returns.
                _host.Form.BeginInvoke(() => {
                    _host.DockManager1.ForceInitialize();
                });

                _host.SaveDockLayoutFlag = true;

                _host.GridPanel.Show();

                // This asks the host's version of the check, not the method on this class.
                if (_host.ShouldInitializeCustomUiGridPanelOnToggle()) {
                    _host.CustomUIGridPanel.Initialize(_host.Form);
                }
                _host.CustomUIGridPanel.ApplySelectedActivity(_host.GetSelectedSyncActivity());

                _host.HistogramBtn.Checked = !customUIButton.Checked;
                _host.HumanChartBtn.Checked = !customUIButton.Checked;
                return;
            }

            // Unchecked path: the activity grid replaces the custom panel, and the host hides the
            // grid panel.
            _host.CustomUIGridPanel.Visible = false;
            _host.ActivityDataGrid.Visible = true;
            _host.HideGridPanel();
        }
    }
}
