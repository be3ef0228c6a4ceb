/*
 * Tool strip button that enables itself from a user's permission and use type through SetEnable.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SyncPlanLite.view.control
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripButtonWithPermission : ToolStripButton
    {
        // 버튼이 가지는 최소 권한
        [DefaultValue(Permission.None)]
        [Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public Permission MinimumPermission { get; set; }

        [DefaultValue(ControlUseType.Login)]
        [Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public ControlUseType MinimumUseType { get; set; } = ControlUseType.Login;

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // A hidden button is always disabled, whatever the permission.
            if (!this.Visible)
            {
                this.Enabled = false;
                return;
            }

            // Both values must reach their minimums, compared as enum values; when either falls
            // short, a button that toggles on click is also unchecked.
            if (permission >= MinimumPermission && useType >= MinimumUseType)
            {
                Enabled = true;
            }
            else
            {
                Enabled = false;
                if (CheckOnClick && Checked)
                {
                    Checked = false;
                }
            }
        }
    }
}
