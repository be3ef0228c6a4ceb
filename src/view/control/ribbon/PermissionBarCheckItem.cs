/*
 * A ribbon check item that carries a minimum permission and use type. It can report through a
 * shared helper whether it would be enabled, and it can set Enabled itself. DefaultEvent makes
 * CheckedChanged the event the designer opens on double-click.
 */
using DevExpress.XtraBars;
using System.ComponentModel;

namespace SyncPlanLite.view.control.ribbon
{
    // 권한 설정 추가
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    [DefaultEvent("CheckedChanged")]
    public class PermissionBarCheckItem : BarCheckItem, IPermissionBarItem
    {
        // 버튼 / 컨테인에 권한 프로퍼티
        #region 버튼 / 컨테인에 권한 프로퍼티

        [DefaultValue(true), Description("컨트롤이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다")]
        public new bool Visible
        {
            get
            {
                // BarItemVisibility states other than Always read as false here.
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

        /// <summary>
        /// The rule SetEnable applies, as a value (for the ribbon binder and the save button).
        /// </summary>
        public bool IsEnabledFor(Permission permission, ControlUseType useType)
            => SyncPlanLite.presentation.RibbonPermission.IsEnabled(Visibility == BarItemVisibility.Never, MinimumPermission, MinimumUseType, permission, useType);

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // A Never item is disabled and skips the minimum checks, so making it visible later
            // needs another SetEnable call.
            if (Visibility == BarItemVisibility.Never)
            {
                this.Enabled = false;
                return;
            }

            // To pass, both values must be at or above their minimums by numeric enum value.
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
