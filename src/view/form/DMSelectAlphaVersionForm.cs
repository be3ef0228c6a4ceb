using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// DM dialog: picks the alpha version (an update server tag) the launcher installs next. The
    /// first entry, an empty name, goes back to the latest core version.
    /// </summary>
    public partial class DMSelectAlphaVersionForm : EscForm
    {
        protected readonly List<string> _versionNames = new List<string>();

        /// <summary>
        /// The picked tag, empty for the latest core version; set on OK.
        /// </summary>
        public string AlphaVersionName { get; private set; }

        public DMSelectAlphaVersionForm(ControlTextExtender textExtender, List<string> tagList, string currentAlphaVersionName) : base(typeof(DMSelectAlphaVersionForm))
        {
            InitializeComponent();
            _textExtender = textExtender;
            AlphaVersionName = currentAlphaVersionName ?? string.Empty;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            _textExtender?.UpdateControl(this, "SelectAlphaVersion");
            _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");

            _versionNames.Add(string.Empty);
            _versionNames.AddRange(tagList ?? new List<string>());
            foreach (var name in _versionNames)
            {
                versionListBox.Items.Add(string.IsNullOrEmpty(name)
                    ? _textExtender?.GetString("LatestCoreVersion") ?? "LatestCoreVersion"
                    : name);
            }

            versionListBox.SelectedIndex = Math.Max(_versionNames.IndexOf(AlphaVersionName), 0);
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            var index = versionListBox.SelectedIndex;
            if (index < 0)
            {
                // Nothing picked: the dialog stays open.
                DialogResult = DialogResult.None;
                return;
            }

            AlphaVersionName = _versionNames[index];
            DialogResult = DialogResult.OK;
        }
    }
}
