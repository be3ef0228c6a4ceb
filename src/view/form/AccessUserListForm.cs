/*
 * Shows a read-only grid of connected users, with their count against the licensed user count
 * added to the window title. The constructor builds the controls, applies localized captions, then
 * calls Set to bind the list and extend the title.
 */
using DevExpress.XtraEditors;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form
{
    public partial class AccessUserListForm : EscForm
    {
        public AccessUserListForm(
            ControlTextExtender textExtender,
            List<AccessUser> accessUsers,
            int userLicense
            )
        {
            InitializeComponent();

            textExtender.UpdateControl(this, "AccessUserSearch");
            textExtender.UpdateControl(userNameColumn, "AccessUser");
            textExtender.UpdateControl(ipColumn, "IP");
            textExtender.UpdateControl(expirationTimeColumn, "ExpirationTime");
            textExtender.UpdateControl(btnPanel, "Ok", "Cancel", "Option", "Save");

            // Set appends to whatever Text holds, so it runs after the caption updates.
            this.Set(accessUsers, userLicense);

            ActiveControl = gridControl;
        }

        private void Set(List<AccessUser> accessUsers, int userLicense)
        {
            // With 3 users and a license of 10, " (3 / 10)" is appended.
            Text += " (" + accessUsers.Count.ToString() + " / " + userLicense.ToString() + ")";
            gridControl.DataSource = accessUsers;
        }
    }
}
