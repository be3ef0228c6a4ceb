/*
 * Shows resources in a grid and, when OK is clicked, stores the selected resource codes in
 * ResourceCodes for the caller to read. The date is written into the title.
 */
using DevExpress.XtraEditors;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using System;
using System.Collections.Generic;

namespace SyncPlanLite.view.form
{
    public partial class ResourceBreakBatchForm : EscForm
    {
        /// <summary>
        /// Stays null unless OK is clicked or a caller sets it.
        /// </summary>
        public List<string> ResourceCodes { get; set; }

        public ResourceBreakBatchForm(ControlTextExtender extender, string date, Dictionary<string, string> divisions, List<Resource> resources)
        {
            InitializeComponent();
            resourceGrid1.Initialize(extender, divisions, resources);

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;
            _textExtender = extender;
            _textExtender.UpdateControl(this, "BreakCalendarBatchForm");
            // Runs after UpdateControl, so the date fills the {0} placeholder in whatever title
            // that call leaves.
            Text = string.Format(Text, date);
        }

        #region Events

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            ResourceCodes = resourceGrid1.GetSelectResourceCodes();
        }

        #endregion
    }
}
