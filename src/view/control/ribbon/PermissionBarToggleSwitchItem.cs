/*
 * A ribbon toggle switch whose Visible flag maps onto Visibility. Its SetEnable enables it only
 * when the given permission and use type meet its minimums. The verdict is read back from Enabled
 * after SetEnable runs.
 */
using DevExpress.XtraBars;
using System.ComponentModel;

namespace SyncPlanLite.view.control.ribbon
{
    // 권한 설정 추가
    public class PermissionBarToggleSwitchItem : BarToggleSwitchItem
    {
        // 버튼 / 컨테인에 권한 프로퍼티
        #region 버튼 / 컨테인에 권한 프로퍼티

        [DefaultValue(true), Description("컨트롤이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다")]
        public new bool Visible
        {
            get
            {
                // Only Always reads as true.
                return Visibility == BarItemVisibility.Always;
            }
            set
            {
                Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
        }

        [DefaultValue(Permission.None), Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public Permission MinimumPermission { get; set; }

        [DefaultValue(ControlUseType.Login), Description("버튼이 가지는 최소 권한 정보를 설정합니다. (현재 사용자가 해당 권한보다 낮은 권한을 가지고 있다면 사용 불가능)")]
        public ControlUseType MinimumUseType { get; set; }

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // Never disables the switch outright and skips the minimum checks.
            if (Visibility == BarItemVisibility.Never)
            {
                this.Enabled = false;
                return;
            }

            // The comparison is by numeric enum value, and both values must pass.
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
