/*
 * A ribbon button with minimum permission and use type settings. One method sets Enabled, and the
 * other returns the verdict without changing any state. Visible is a bool view of DevExpress
 * Visibility, and Never also forces SetEnable to disable the button. The smart-tag attributes add
 * designer actions that attach a dropdown menu, a popup container or a gallery. DesignTimeVisible
 * and DXToolboxItem keep the button out of the toolbox.
 */
using DevExpress.XtraBars;
using System.ComponentModel;

namespace SyncPlanLite.view.control.ribbon
{
    [DesignTimeVisible(false), DXToolboxItem(false)]
    [DevExpress.Utils.Design.SmartTagFilter(typeof(DevExpress.XtraBars.BarButtonItemFilter))]
    [DevExpress.Utils.Design.SmartTagAction(typeof(DevExpress.XtraBars.BarButtonItemActionsProvider), nameof(DevExpress.XtraBars.BarButtonItemActionsProvider.AddDropDownMenu), "Add Dropdown Menu", DevExpress.Utils.Design.SmartTagActionType.OpensDialog)]
    [DevExpress.Utils.Design.SmartTagAction(typeof(DevExpress.XtraBars.BarButtonItemActionsProvider), nameof(DevExpress.XtraBars.BarButtonItemActionsProvider.AddDropDownPopupControlContainer), "Add Dropdown PopupControlContainer", DevExpress.Utils.Design.SmartTagActionType.OpensDialog)]
    [DevExpress.Utils.Design.SmartTagAction(typeof(DevExpress.XtraBars.BarButtonItemActionsProvider), nameof(DevExpress.XtraBars.BarButtonItemActionsProvider.AddGalleryDropDown), "Add Dropdown Gallery", DevExpress.Utils.Design.SmartTagActionType.OpensDialog)]
    public class PermissionBarButtonItem : BarButtonItem, IPermissionBarItem
    {
        // 버튼 / 컨테인에 권한 프로퍼티
        #region 버튼 / 컨테인에 권한 프로퍼티

        [DefaultValue(true), Description("컨트롤이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다")]
        public new bool Visible
        {
            get
            {
                // Only Always reads as true; the runtime-only and customizing-only states read as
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

        /// <summary>
        /// The rule SetEnable applies, as a value (for the ribbon binder and the save button).
        /// </summary>
        public bool IsEnabledFor(Permission permission, ControlUseType useType)
            => SyncPlanLite.presentation.RibbonPermission.IsEnabled(Visibility == BarItemVisibility.Never, MinimumPermission, MinimumUseType, permission, useType);

        public void SetEnable(Permission permission, ControlUseType useType)
        {
            // Hidden means exactly Never here, so an OnlyInRuntime button is still tested against
            // the minimums.
            if (Visibility == BarItemVisibility.Never)
            {
                this.Enabled = false;
                return;
            }

            // Enums compare by underlying value. With a minimum use type of value 3, a passed
            // value of 3 enables the button and a passed value of 2 disables it.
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
