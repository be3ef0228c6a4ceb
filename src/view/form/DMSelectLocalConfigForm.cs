using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SmartGanttConfiguration;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// DM dialog: picks the local system configuration file (*.json in the configuration folder)
    /// the program reads instead of the server's configuration. The first entry, an empty file
    /// name, goes back to the server's configuration.
    /// </summary>
    public partial class DMSelectLocalConfigForm : EscForm
    {
        protected readonly List<LocalConfiguration> _configurations = new List<LocalConfiguration>();

        /// <summary>
        /// The picked file name (no folder), empty for the server's configuration; set on OK.
        /// </summary>
        public string LocalSystemConfigurationFileName { get; private set; }

        public DMSelectLocalConfigForm(ControlTextExtender textExtender, string configurationPath, string currentFileName) : base(typeof(DMSelectLocalConfigForm))
        {
            InitializeComponent();
            _textExtender = textExtender;
            LocalSystemConfigurationFileName = currentFileName ?? string.Empty;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            _textExtender?.UpdateControl(this, "SelectLocalConfiguration");
            _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");

            _configurations.Add(new LocalConfiguration(string.Empty));
            if (Directory.Exists(configurationPath))
            {
                _configurations.AddRange(Directory.GetFiles(configurationPath, "*.json")
                    .Select(Path.GetFileName)
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(f => new LocalConfiguration(f)));
            }

            foreach (var configuration in _configurations)
            {
                configListBox.Items.Add(string.IsNullOrEmpty(configuration.FileName)
                    ? _textExtender?.GetString("ServerSystemConfiguration") ?? "ServerSystemConfiguration"
                    : configuration.Display());
            }

            var index = _configurations.FindIndex(c => string.Equals(c.FileName, LocalSystemConfigurationFileName, StringComparison.OrdinalIgnoreCase));
            configListBox.SelectedIndex = Math.Max(index, 0);
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            var index = configListBox.SelectedIndex;
            if (index < 0)
            {
                // Nothing picked: the dialog stays open.
                DialogResult = DialogResult.None;
                return;
            }

            LocalSystemConfigurationFileName = _configurations[index].FileName;
            DialogResult = DialogResult.OK;
        }
    }
}
