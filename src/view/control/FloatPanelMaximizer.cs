using DevExpress.XtraBars.Docking;

namespace SyncPlanLite.view.control
{
    /// <summary>
    /// Lets the forms of the floating dock panels be maximized: each floating panel's form gets a
    /// sizable border with a maximize box, also after a later docking change. Disposing it stops
    /// following the docking changes.
    /// </summary>
    public sealed class FloatPanelMaximizer : IDisposable
    {
        private readonly DockManager _dockManager;
        private readonly HashSet<Form> _attached = new HashSet<Form>();

        public FloatPanelMaximizer(DockManager dockManager)
        {
            _dockManager = dockManager;
            _dockManager.EndDocking += OnEndDocking;
        }

        private void OnEndDocking(object sender, EventArgs e) => AttachToFloatForms();

        public void Dispose()
        {
            _dockManager.EndDocking -= OnEndDocking;
            _attached.Clear();
        }

        public void AttachToFloatForms()
        {
            foreach (DockPanel panel in _dockManager.Panels)
            {
                var form = panel.FloatForm;
                if (form == null || form.IsDisposed || !_attached.Add(form))
                {
                    continue;
                }
                form.FormBorderStyle = FormBorderStyle.Sizable;
                form.MaximizeBox = true;
                form.FormClosed += (sender, e) => _attached.Remove(form);
            }
        }
    }
}
