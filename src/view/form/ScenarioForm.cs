using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// Scenario chooser: the scenarios of the model (LoadScenarios) in the upper grid, the versions
    /// of the focused scenario (LoadScenarioVersions) in the lower one. OK returns the focused
    /// scenario joined with the focused version in SelectScenario. When the model talks to the API,
    /// the copy button opens ScenarioCopyForm for the focused scenario's versions.
    /// </summary>
    public partial class ScenarioForm : EscForm
    {
        protected GanttModel Model;
        protected List<Scenario> _scenarios = new List<Scenario>();
        protected List<Scenario> _versions = new List<Scenario>();
        // Set while the scenario grid is filled, so its focus changes do not load versions.
        private bool _loadingScenarios;

        /// <summary>
        /// The picked scenario with its version; null after OK with nothing picked.
        /// </summary>
        public Scenario SelectScenario { get; private set; }

        /// <summary>
        /// The system configuration's scenario form settings (ShowScenarioFormAfterLogin) decide
        /// when the chooser is opened, which the callers handle; the chooser itself has none.
        /// </summary>
        public ScenarioForm(GanttModel model, ControlTextExtender textExtender, SystemConfiguration systemConfig) : base(typeof(ScenarioForm))
        {
            InitializeComponent();
            Model = model;
            _textExtender = textExtender;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            _textExtender?.UpdateControl(this, "SelectScenario");
            _textExtender?.UpdateControl(scenarioGroup, "Scenario");
            _textExtender?.UpdateControl(versionGroup, "ScenarioVersion");
            _textExtender?.UpdateControl(nameColumn, "ScenarioName");
            _textExtender?.UpdateControl(segmentColumn, "Segment");
            _textExtender?.UpdateControl(siteNameColumn, "SiteName");
            _textExtender?.UpdateControl(moduleNameColumn, "ModuleName");
            _textExtender?.UpdateControl(descriptionColumn, "Description");
            _textExtender?.UpdateControl(isFinalColumn, "IsFinal");
            _textExtender?.UpdateControl(isPublishedColumn, "IsPublished");
            _textExtender?.UpdateControl(isReadOnlyColumn, "ReadOnly");
            _textExtender?.UpdateControl(createdAtColumn, "CreatedAt");
            _textExtender?.UpdateControl(updatedAtColumn, "UpdatedAt");
            _textExtender?.UpdateControl(versionColumn, "ScenarioVersionName");
            _textExtender?.UpdateControl(versionDescriptionColumn, "ScenarioVersionDescription");
            _textExtender?.UpdateControl(statusColumn, "Status");
            _textExtender?.UpdateControl(versionCreatedAtColumn, "CreatedAt");
            _textExtender?.UpdateControl(versionUpdatedAtColumn, "UpdatedAt");
            _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "ScenarioCopy", "Save");

            // Copying goes through the API (Model.CopyScenario), so the button shows only with it.
            buttonPanel.VisibleOptinalButton = Model.IsApiConnected();
        }

        private void ScenarioForm_Load(object sender, EventArgs e)
        {
            LoadScenarios();
        }

        /// <summary>
        /// Fills the scenario grid and focuses the active scenario when it is listed.
        /// </summary>
        protected virtual void LoadScenarios()
        {
            _loadingScenarios = true;
            _scenarios = Model.LoadScenarios();
            // Id of a row is its index in _scenarios.
            scenarioGridControl.DataSource = _scenarios
                .Select((s, i) => new ScenarioGridData(s, s.CreatedAt, s.UpdatedAt, i))
                .ToList();

            var active = Model.ActiveScenario;
            var index = active == null ? -1 : _scenarios.FindIndex(s => s.Name == active.Name);
            if (index >= 0)
                scenarioGridView.FocusedRowHandle = scenarioGridView.GetRowHandle(index);
            _loadingScenarios = false;

            LoadVersions(active?.Version);
        }

        /// <summary>
        /// Fills the version grid with the versions of the focused scenario and focuses the given
        /// version when it is listed.
        /// </summary>
        protected virtual void LoadVersions(string focusVersion)
        {
            var scenario = GetFocusedScenario();
            _versions = scenario == null
                ? new List<Scenario>()
                : Model.LoadScenarioVersions(scenario.Name, scenario.Segment) ?? new List<Scenario>();
            versionGridControl.DataSource = _versions;

            var index = _versions.FindIndex(v => v.Version == focusVersion);
            if (index >= 0)
                versionGridView.FocusedRowHandle = versionGridView.GetRowHandle(index);
        }

        protected Scenario GetFocusedScenario()
        {
            return scenarioGridView.GetFocusedRow() is ScenarioGridData row ? _scenarios[row.Id] : null;
        }

        private void ScenarioGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            if (_loadingScenarios) return;
            LoadVersions(null);
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            var scenario = GetFocusedScenario();
            var version = versionGridView.GetFocusedRow() as Scenario;
            SelectScenario = null;
            if (scenario != null && version != null)
            {
                scenario.AddScenarioVersion(version);
                SelectScenario = scenario;
            }

            DialogResult = DialogResult.OK;
        }

        private void ButtonPanel_CancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Copies a version of the focused scenario (ScenarioCopyForm) and lists the new version.
        /// The chooser stays open.
        /// </summary>
        private void ButtonPanel_OptionalClick(object sender, EventArgs e)
        {
            // The button carries DialogResult.OK; None keeps the chooser open.
            DialogResult = DialogResult.None;

            var scenario = GetFocusedScenario();
            if (scenario == null)
            {
                _textExtender?.ShowMessageBox("NoScenarioSelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var versions = _versions.Select(v => v.Version).ToArray();
            using (var copyForm = new ScenarioCopyForm(_textExtender, Model, scenario.Name, versions))
            {
                if (copyForm.ShowDialog(this) != DialogResult.OK)
                    return;

                LoadVersions(copyForm.CopyScenario?.Version);
            }
        }
    }
}
