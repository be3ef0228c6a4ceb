using System.ComponentModel;
using System.Reflection;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using License = SyncPlanLite.entity.License;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// The user settings dialog: SmartGanttForm creates it with a copy of the user configuration,
    /// calls InitializeForm and InitializeResGrid, and on OK takes Conf as the new configuration.
    /// </summary>
    public partial class SettingForm
    {
        /// <summary>The pages of settingTabPane, in their order (SetSelectedPage uses the value as the index).</summary>
        public enum TabPages
        {
            GanttTabPage,
            CalendarTabPage,
            ActivityLabelTabPage
        }

        /// <summary>One division of the colour grid; an empty colour leaves the division uncoloured.</summary>
        public sealed class DivisionColorRow
        {
            public string Division { get; set; }
            public string Color { get; set; }
        }

        private readonly Version _formVersion;
        private readonly string _buildDate;
        private readonly SystemConfiguration _systemConfig;
        private readonly DetailedColumn[] _columns;
        private readonly bool _isAdmin;
        private readonly BindingList<DivisionColorRow> _divisionColors = new BindingList<DivisionColorRow>();

        public SettingForm(ControlTextExtender textExtender, UserConfiguration config, Version formVersion, string buildDate,
            SystemConfiguration systemConfig, DetailedColumn[] columns, bool isAdmin) : base(typeof(SettingForm))
        {
            InitializeComponent();
            _textExtender = textExtender;
            Conf = config;
            _formVersion = formVersion;
            _buildDate = buildDate;
            _systemConfig = systemConfig;
            _columns = columns ?? [];
            _isAdmin = isAdmin;
            divisionColorGridControl.DataSource = _divisionColors;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;
        }

        /// <summary>The user configuration being edited; OK writes the dialog's values into it.</summary>
        public UserConfiguration Conf { get; private set; }

        /// <summary>The properties of the user configuration's type.</summary>
        public PropertyInfo[] ConfigProperties { get; set; }

        /// <summary>Set when the user confirmed restoring the default custom UI layout.</summary>
        public bool CustomUIRestoreRequested { get; private set; }

        /// <summary>
        /// Texts, the version line (with the licence's expiry) and the values of Conf. Only an
        /// administrator may open the system configuration editor.
        /// </summary>
        public void InitializeForm(License license)
        {
            _textExtender?.UpdateControl(this, "Setting");
            _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
            foreach (var page in new Control[] { ganttTabPage, calendarTabPage, activityLabelTabPage })
            {
                _textExtender?.UpdateControl(page, page.Text);
            }

            var buildDate = string.IsNullOrEmpty(_buildDate) ? string.Empty : VersionText.GetBuildDate(_buildDate);
            versionLabel.Text = $"{VersionText.GetVersion(_formVersion)} {buildDate} {license?.GetStringExpireDate()}".Trim();
            ganttSystemSettingSimpleButton.Enabled = _isAdmin;

            var unassignedSize = Conf.UnassignedSize ?? new SmartGanttConfiguration.user.UnassignedSizeConfiguration();
            ganttUnassignedSizeAdjustSizeCheckBox.Checked = unassignedSize.AdjustSize;
            ganttUnassignedSizeTimeScaleRadioGroup.EditValue = unassignedSize.TimeScale;
            ganttUnassignedSizeCountSpinEdit.Value = unassignedSize.Count;
            UpdateGanttUnassignedSizeItemsVisibility(unassignedSize.AdjustSize);

            breakCalendarTextEdit.Text = Conf.Gantt.BreakCalendar;
            holidayCalendarTextEdit.Text = Conf.Gantt.HolidayCalendar;
            RefreshCalendarPreview();

            labelColumnListBox.Items.Clear();
            labelColumnListBox.Items.AddRange(_columns.Select(c => (object)c.Code).ToArray());
            useSystemLabelTextCheckEdit.Checked = Conf.Gantt.UseSystemLabelText;
            ShowLabelText();
        }

        /// <summary>
        /// The colour grid lists the divisions of the resources (by name, as Gantt.Colors keeps
        /// them) with their configured colours.
        /// </summary>
        public void InitializeResGrid(List<Resource> resources)
        {
            var colors = Conf.Gantt.Colors?.DivisionColors ?? new Dictionary<string, string>();
            _divisionColors.Clear();
            foreach (var division in resources.Select(r => r.DivisionName ?? r.DivisionCode).Where(d => !string.IsNullOrEmpty(d)).Distinct())
            {
                colors.TryGetValue(division, out var color);
                _divisionColors.Add(new DivisionColorRow { Division = division, Color = color });
            }
            divisionColorGridView.RefreshData();
        }

        /// <summary>The preview boxes show the break and holiday colours as typed (empty: no colour).</summary>
        private void RefreshCalendarPreview()
        {
            breakCalendarPreviewPanel.BackColor = ColorUtil.GetColor(breakCalendarTextEdit.Text, BackColor);
            holidayCalendarPreviewPanel.BackColor = ColorUtil.GetColor(holidayCalendarTextEdit.Text, BackColor);
        }

        private void CalendarTextEdit_EditValueChanged(object sender, EventArgs e)
        {
            RefreshCalendarPreview();
        }

        /// <summary>With the system's label the format shows it and cannot be edited.</summary>
        private void ShowLabelText()
        {
            var useSystem = useSystemLabelTextCheckEdit.Checked;
            activityLabelMemoEdit.Text = useSystem ? _systemConfig?.GanttNode.LabelText ?? string.Empty : Conf.Gantt.LabelText;
            activityLabelMemoEdit.Enabled = !useSystem;
        }

        private void UseSystemLabelTextCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            ShowLabelText();
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            Conf.UnassignedSize ??= new SmartGanttConfiguration.user.UnassignedSizeConfiguration();
            Conf.UnassignedSize.AdjustSize = ganttUnassignedSizeAdjustSizeCheckBox.Checked;
            Conf.UnassignedSize.TimeScale = ganttUnassignedSizeTimeScaleRadioGroup.EditValue as string ?? Conf.UnassignedSize.TimeScale;
            Conf.UnassignedSize.Count = (int)ganttUnassignedSizeCountSpinEdit.Value;

            Conf.Gantt.BreakCalendar = breakCalendarTextEdit.Text;
            Conf.Gantt.HolidayCalendar = holidayCalendarTextEdit.Text;

            Conf.Gantt.UseSystemLabelText = useSystemLabelTextCheckEdit.Checked;
            if (!Conf.Gantt.UseSystemLabelText)
            {
                Conf.Gantt.LabelText = activityLabelMemoEdit.Text;
            }

            // Divisions that are not listed keep their colours; a listed one with no colour loses it.
            divisionColorGridView.CloseEditor();
            Conf.Gantt.Colors ??= new SmartGanttConfiguration.user.DivisionColorConfiguration();
            Conf.Gantt.Colors.DivisionColors ??= new Dictionary<string, string>();
            foreach (var row in _divisionColors)
            {
                if (string.IsNullOrWhiteSpace(row.Color))
                    Conf.Gantt.Colors.DivisionColors.Remove(row.Division);
                else
                    Conf.Gantt.Colors.DivisionColors[row.Division] = row.Color.Trim();
            }
        }
    }
}
