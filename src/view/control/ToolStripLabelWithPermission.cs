/*
 * A ToolStrip label that enables itself only when the caller's permission and use type both reach
 * the minimums set on it.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace SyncPlanLite.view.control
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripLabelWithPermission : ToolStripLabel
    {
        // 버튼 / 컨테인에 권한 프로퍼티
        #region 버튼/ 컨테인에 권한 프로퍼티

        [DefaultValue(Permission.None), Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public Permission MinimumPermission { get; set; }

        [DefaultValue(ControlUseType.Login), Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public ControlUseType MinimumUseType { get; set; }

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // A hidden label is always disabled, whatever permission is passed.
            if (!Visible)
            {
                this.Enabled = false;
                return;
            }

            // Enums compare by underlying numeric value. A minimum of value 2 against a passed
            // value of 1 disables the label even if the use type passes.
            if (permission >= MinimumPermission && useType >= MinimumUseType)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }
        }

        #endregion
    }
}
