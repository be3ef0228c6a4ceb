/*
 * A ribbon button group whose Visible flag maps onto DevExpress Visibility. Its SetEnable turns it
 * on only when the caller's permission and use type meet both minimums.
 */
using DevExpress.XtraBars;
using System.ComponentModel;

namespace SyncPlanLite.view.control.ribbon
{
    public class PermissionBarButtonGroup : BarButtonGroup
    {
        // 버튼 / 컨테인에 권한 프로퍼티
        #region 버튼 / 컨테인에 권한 프로퍼티

        [DefaultValue(true), Description("컨트롤이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다")]
        public new bool Visible
        {
            get
            {
                // Only Always counts as visible, so OnlyInRuntime or OnlyInCustomizing read as
                // false.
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
        public ControlUseType MinimumUseType { get; set; } = ControlUseType.Login;

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // This checks for Never rather than for not Visible, so an item set to OnlyInRuntime
            // still goes through the permission test.
            if (Visibility == BarItemVisibility.Never)
            {
                this.Enabled = false;
                return;
            }

            // Both tests compare the enums' numeric values, and both must pass.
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
