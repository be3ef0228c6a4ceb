/*
 * Adds right-click context menus, node marker layers and drag-based selection to a NETRONIC gantt
 * control, building the menu items from configuration at run time. Initialize and
 * UpdateSystemConfiguration each rebuild a DevExpress BarManager and then build the node, diagram
 * and group popup menus into it. The named getter properties find items by searching that manager,
 * so the manager must exist before any menu is built or looked up. Right-clicks store the click
 * point in screen and control coordinates. Menu handlers use the control-local point to resolve
 * the target and date, then raise the matching public event.
 */
namespace SyncPlanLite.view.control.gantt
{
    using DevExpress.Utils.Svg;
    using DevExpress.XtraBars;
    using NETRONIC.XGantt;
    using SyncPlanLite.view.eventArgs;
    using SmartGanttConfiguration;
    using SmartGanttConfiguration.info;
    using SmartGanttConfiguration.system;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using static SyncPlanLite.Properties.Resources;

    /// <summary>
    /// 메뉴를 제공하는 간트맵 컨트롤
    /// </summary>
    public abstract class BaseNodeMenuGantt : BaseNodeGantt
    {

        #region
        #region delegate
        /// <summary>
        /// 계획 고유값 컨텍스트 메뉴 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ActivityCropMenuClickEventHandler(object sender, ActivityCropMenuEventArgs e);
        /// <summary>
        /// 계획 고유값 필터 메뉴 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ActivityFilterMenuClickEventHandler(object sender, ActivityFilterEventArgs e);
        /// <summary>
        /// 조업달력 편집 메뉴 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void BreakCalendarEditMenuClickEventHandler(object sender, BreakCalendarEditMenuEventArgs e);
        /// <summary>
        /// 일근무패턴 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void DailyWorktimeMenuClickEventHandler(object sender, BreakCalendarEditMenuEventArgs e);
        /// <summary>
        /// 붙여넣기 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PasteMenuClickEventHandler(object sender, PasteMenuEventArgs e);
        /// <summary>
        /// Resource Filter Menu Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ResourceFilterMenuClickEventHandler(object sender, ContextMenuEventArgs e);
        /// <summary>
        /// Resource NoAutoPlan Menu Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ResourceNoAutoPlanEditMenuClickEventHandler(object sender, ContextMenuEventArgs e);
        /// <summary>
        /// 자원 고유값 컨텍스트 메뉴 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ResourceQuantityEditMenuClickEventHandler(object sender, ContextMenuEventArgs e);
        #endregion
        #endregion

        #region Fields
        #region public
        #region const

        /// <summary>
        /// Name shared by the cut filter and its layer. InitializeCutLayer also uses it to look up
        /// the activity field, and the filter matches when that field equals TrueComparisonValue.
        /// </summary>
        public const string CutLayerName = "Cut";

        /// <summary>
        /// Filter, layer and activity field name for fixed activities. The filter compares the
        /// field with the configured FilterValue.
        /// </summary>
        public const string FixedLayerName = "IsFixed";

        /// <summary>
        /// Filter and layer name for the fixed-start-time marker. Unlike the other layer names it
        /// is not used as the field name, because that filter reads the ApplyFixStartTime field.
        /// </summary>
        public const string FixedStartTimeLayerName = "FixStartTime";

        /// <summary>
        /// Filter, layer and activity field name for the approval-status marker.
        /// </summary>
        public const string ApprovalStatusLayerName = "ApprovalStatus";

        public const string DescriptionLayerName = "Description";

        /// <summary>
        /// Filter, layer and activity field name for the parallel-activity layer.
        /// </summary>
        public const string ParallelLayerName = "IsParallel";

        /// <summary>
        /// Filter, layer and activity field name for the violation layer, which is anchored at the
        /// node end.
        /// </summary>
        public const string ViolationLayerName = "IsViolation";

        /// <summary>
        /// Name of the split-set field, filter and layer. InitializeSplitSetLayer builds nothing
        /// when the activity columns have no column of this name.
        /// </summary>
        public const string SplitSetLayerName = "SplitGroupKey";
        /// <summary>
        /// Marker value for the split-set field. The split-set filter writes the same text as a
        /// quoted literal, so both spellings must stay equal.
        /// </summary>
        public const string SplitSetNoneValue = "__SPLIT_NONE__";

        /// <summary>
        /// Suffix on sub-menu item names. CreateContextMenu writes the same text as a literal, and
        /// GetCheckedActivityBatchSelectSubMenu strips the parent name plus this suffix, so the two
        /// must match.
        /// </summary>
        public const string ContextMenuSubMenuSuffix = "SubMenu";

        #endregion

        #region #region Variables
        /// <summary>
        /// Last sub-item clicked under any drop-down menu. It is set by
        /// ActivityBatchSelectMenu_Click, because CreateContextMenu hooks every sub-item to that
        /// handler, and it is read by GetCheckedActivityBatchSelectSubMenu.
        /// </summary>
        protected BarItem CheckedActivityBatchSelectSubMenu;
        /// <summary>
        /// Node to mark during a drag. OnDragStarting sets it only when the node under the pointer
        /// is outside the current selection, OnDragOver marks it, and OnDragCompleting clears it.
        /// </summary>
        protected VcNode DragNode;
        /// <summary>
        /// Pointer position in control coordinates, refreshed on every mouse move. OnDragStarting
        /// reads it to find the node under the pointer when a drag begins.
        /// </summary>
        protected Point MouseDownPoint;
        #endregion
        #endregion
        #endregion
        #region Fields
        #region #region Controls
        /// <summary>
        /// 컨텍스트 메뉴
        /// </summary>
        public PopupMenu NodeContextMenu { get; set; } = new PopupMenu();

        /// <summary>
        /// 컨텍스트 메뉴
        /// </summary>
        public PopupMenu DiagramContextMenu { get; set; } = new PopupMenu();

        /// <summary>
        /// 컨텍스트 메뉴
        /// </summary>
        public PopupMenu GroupContextMenu { get; set; } = new PopupMenu();

        #endregion
        #region public
        /// <summary>
        /// Owns every menu item that CreateContextMenu creates, and the getter properties search
        /// its Items by name. InitializeBarManager replaces it on each Initialize or
        /// UpdateSystemConfiguration, so items obtained before a rebuild belong to the old manager.
        /// </summary>
        protected BarManager BarManager = new BarManager();
        /// <summary>
        /// Dock controls required by the BarManager. InitializeBarManager replaces all four with
        /// zero-thickness docks, one on each edge.
        /// </summary>
        private BarDockControl barDockControlTop = new BarDockControl();
        private BarDockControl barDockControlBottom = new BarDockControl();
        private BarDockControl barDockControlLeft = new BarDockControl();
        private BarDockControl barDockControlRight = new BarDockControl();

        #endregion

        #region protected
        /// <summary>
        /// Menu visibility flags. SetContextMenu sets all of them to the inverse of monitoring
        /// mode, and the right-click overrides and Show methods check them before opening a menu.
        /// </summary>
        protected bool NodeContextMenuVisible = true;
        protected bool DiagramContextMenuVisible = true;
        protected bool GroupContextMenuVisible = true;
        /// <summary>
        /// True from OnDragEnter until the next OnDragOver or OnDragCompleting. While it is true,
        /// OnDragOver skips marking DragNode, so the first hover after entering makes no selection
        /// change.
        /// </summary>
        protected bool IsDragEnter = true;
        #endregion
        #endregion
        #region Properties
        #region public

        /// <summary>
        /// 우클릭 시 마우스 좌표(Scrren.Bounds 기준)
        /// </summary>
        public Point ContextPoint { get; set; }

        /// <summary>
        /// 우클릭 시 마우스 좌표(usercontrol.Bounds 기준)
        /// </summary>
        public Point RightClickPoint { get; set; }

        #endregion

        #endregion

        #region Events

        #region Nodemenu

        #region ActivityMenu
        ///<summary>
        ///캠페인 분할 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 캠페인 분할 클릭 이벤트")]
        public event ItemClickEventHandler ActivityCampaignDivisionMenuClick;
        ///<summary>
        ///캠페인 병합 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 캠페인 병합 이벤트")]
        public event ItemClickEventHandler ActivityCampaignMergeMenuClick;
        /// <summary>
        /// 여기서 자르기 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 여기서 자르기 이벤트")]
        public event ActivityCropMenuClickEventHandler ActivityCropMenuClick;
        /// <summary>
        /// 작업 삭제 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 삭제 이벤트")]
        public event ItemClickEventHandler ActivityDeleteMenuClick;
        /// <summary>
        /// 작업 분할 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 분할 이벤트")]
        public event ItemClickEventHandler ActivityDivisionMenuClick;
        /// <summary>
        /// 작업 수정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 수정 클릭 이벤트")]
        public event ItemClickEventHandler ActivityEditMenuClick;
        /// <summary>
        /// 작업 필터링 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 필터링 클릭 이벤트")]
        public event ActivityFilterMenuClickEventHandler ActivityFilterMenuClick;
        /// <summary>
        /// 작업 병합 기준 지정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 병합 기준 지정 이벤트")]
        public event ItemClickEventHandler ActivityMergeCriterionMenuClick;
        /// <summary>
        /// 작업 병합 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 병합 이벤트")]
        public event ItemClickEventHandler ActivityMergeMenuClick;
        /// <summary>
        /// 작업 병합 대상 지정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 병합 대상 지정 이벤트")]
        public event ItemClickEventHandler ActivityMergeTargetMenuClick;
        /// <summary>
        /// 물량이동 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 물량이동 이벤트")]
        public event ItemClickEventHandler ActivityQuantityMoveMenuClick;
        /// <summary>
        /// 작업 미할당 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 미할당 클릭 이벤트")]
        public event ItemClickEventHandler ActivityUnassignedMenuClick;
        /// <summary>
        /// 조업시간 편집 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 조업시간 편집 클릭 이벤트")]
        public event BreakCalendarEditMenuClickEventHandler BreakCalendarEditMenuClick;
        /// <summary>
        /// 다이어그램 우클릭 휴식시간 추가 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("다이어그램 우클릭 메뉴 - 휴식시간 추가 클릭 이벤트")]
        public event BreakCalendarEditMenuClickEventHandler BreakCalendarAddMenuClick;
        /// <summary>
        /// 작업 일괄 선택 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 일괄 선택 클릭 이벤트")]
        public event ItemClickEventHandler ActivityBatchSelectMenuClick;
        /// <summary>
        /// 작업 스위치 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 스위치 클릭 이벤트")]
        public event ItemClickEventHandler ActivitySwitchMenuClick;
        /// <summary>
        /// 작업 고정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 고정 이벤트")]
        public event ItemClickEventHandler ActivityFixedMenuClick;
        /// <summary>
        /// 작업 고정해제 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 고정해제 이벤트")]
        public event ItemClickEventHandler ActivityUnfixedMenuClick;
        /// <summary>
        /// 작업 여기까지 고정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 여기까지 고정 이벤트")]
        public event ItemClickEventHandler ActivityPreviousFixedMenuClick;
        /// <summary>
        /// 작업 여기까지 고정해제 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 여기까지 고정해제 이벤트")]
        public event ItemClickEventHandler ActivityPreviousUnfixedMenuClick;
        /// <summary>
        /// 붙여넣기 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 붙여넣기 이벤트")]
        public event PasteMenuClickEventHandler PasteMenuClick;
        #endregion

        #region ResourceMenu
        /// <summary>
        /// 자원 설비대수 수정 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("설비 우클릭 메뉴 - 설비 대수 수정 클릭 이벤트")]
        public event ResourceQuantityEditMenuClickEventHandler ResourceQuantityEditMenuClick;
        /// <summary>
        /// Resource NoAutoPlan Menu Event
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("설비 우클릭 메뉴 - 설비 자동계획 수립 제외 여부 변경 클릭 이벤트")]
        public event ResourceNoAutoPlanEditMenuClickEventHandler ResourceNoAutoPlanEditMenuClick;
        /// <summary>
        /// Resource Filter Menu Event
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("설비 우클릭 메뉴 - 설비 필터링 클릭 이벤트")]
        public event ResourceFilterMenuClickEventHandler ResourceFilterMenuClick;
        #endregion

        #endregion

        #region menu

        /// <summary>
        /// 연산품 변경 우클릭 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 연산품 변경 이벤트")]
        public event ItemClickEventHandler ActivityChangeBomCoItemMenuClick;
        /// <summary>
        /// 일근무패턴 편집 우클릭 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업/다이어그램 우클릭 메뉴 - 일근무패턴 편집 클릭 이벤트")]
        public event DailyWorktimeMenuClickEventHandler DailyWorktimeMenuClick;
        /// <summary>
        /// 일근무패턴 삭제 우클릭 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업/다이어그램 우클릭 메뉴 - 일근무패턴 편집 클릭 이벤트")]
        public event DailyWorktimeMenuClickEventHandler DailyWorktimeDeleteMenuClick;
        /// <summary>
        /// 작업 당기기 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 당기기 이벤트")]
        public event ItemClickEventHandler ActivityStartShiftMenuClick;
        /// <summary>
        /// 고정된 작업으로 당기기 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 고정된 작업으로 당기기 이벤트")]
        public event ItemClickEventHandler ActivityFixedStartShiftMenuClick;
        /// <summary>
        /// 작업 품목 코드 변경 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 품목 코드 변경 이벤트")]
        public event ItemClickEventHandler ActivityChangeItemCodeMenuClick;
        /// <summary>
        /// 작업 승인 상태 클릭 이벤트
        /// </summary>
        [Category("Gantt Right Click Menu"), Description("작업 우클릭 메뉴 - 작업 승인 상태 이벤트")]
        public event ItemClickEventHandler ActivityApprovalStatusMenuClick;

        #endregion
        #endregion

        #region Methods

        #region Override Methods
        /// <summary>
        /// <c>OnKeyDown</c>
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Delete raises ActivityDeleteMenuClick directly with null args instead of going
            // through HandleContextMenu. The selection therefore stays in place, and the base key
            // handling does not run for this key.
            if (e.KeyCode == Keys.Delete)
            {
                this.ActivityDeleteMenuClick?.Invoke(this, null);
            }
            else
            {
                base.OnKeyDown(sender, e);
            }
        }

        /// <summary>
        /// Decides for each configured menu entry whether CreateContextMenu builds an item. A
        /// rejected entry gets no BarItem, so the getter for that name returns null and its wiring
        /// block is skipped.
        /// </summary>
        protected abstract bool GetPopupMenuItemVisible(MenuArg menu);

        /// <summary>
        /// 컨텍스트 메뉴 초기화
        /// </summary>
        public virtual void InitializeNodeContextMenu(SmartGanttConfiguration.system.ContextMenuConfiguration nodeMenuConfig)
        {
            // A hidden configuration returns before anything is built. NodeContextMenu keeps its
            // previous value and no handlers are registered.
            if (!nodeMenuConfig.Visible)
            {
                return;
            }

            // The popup is bound to the current BarManager. CreateContextMenu adds its items to
            // that same manager, which is what lets the getter properties find them.
            this.NodeContextMenu = new PopupMenu(this.BarManager);

            CreateContextMenu(this.NodeContextMenu, nodeMenuConfig.Menus);

            #region 메뉴 이벤트
            #region ActivityMenu

            // Each block below runs only when the named item was built from configuration. Every
            // getter searches the manager by name again, and each block sets the icon and attaches
            // the handler that turns the click into the public event.
            if (this.ActivityCampaignDivisionMenu != null)
            {
                this.ActivityCampaignDivisionMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_SplitCells;
                this.ActivityCampaignDivisionMenu.ItemClick += this.CampaignDivisionMenu_Click;
            }

            if (this.ActivityCampaignMergeMenu != null)
            {
                this.ActivityCampaignMergeMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_MergeCells;
                this.ActivityCampaignMergeMenu.ItemClick += this.CampaignMergeMenu_Click;
            }

            if (this.ActivityCropMenu != null)
            {
                this.ActivityCropMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Clip;
                this.ActivityCropMenu.ItemClick += this.ActivityCropMenu_Click;
            }

            // The Delete key in OnKeyDown raises the same event, but without clearing the
            // selection.
            if (this.ActivityDeleteMenu != null)
            {
                this.ActivityDeleteMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_DeleteList;
                this.ActivityDeleteMenu.ItemClick += this.ActivityDeleteMenu_Click;
            }

            if (this.ActivityDivisionMenu != null)
            {
                this.ActivityDivisionMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_SplitCells;
                this.ActivityDivisionMenu.ItemClick += this.ActivityDivisionMenu_Click;
            }

            if (this.ActivityEditMenu != null)
            {
                this.ActivityEditMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Document;
                this.ActivityEditMenu.ItemClick += this.ActivityEditMenu_Click;
            }

            // This item is a BarCheckItem, built only when its configuration sets CheckOnClick.
            // Otherwise the getter's cast gives null and no handler is attached.
            if (this.ActivityFilterMenu != null)
            {
                this.ActivityFilterMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_FilterQuery;
                this.ActivityFilterMenu.ItemClick += this.ActivityFilterMenu_Click;
            }

            if (this.ActivityMergeCriterionMenu != null)
            {
                this.ActivityMergeCriterionMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_DifferentFirstPage;
                this.ActivityMergeCriterionMenu.ItemClick += this.ActivityMergeCriterionMenu_Click;
            }

            if (this.ActivityMergeMenu != null)
            {
                this.ActivityMergeMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_MergeCells;
                this.ActivityMergeMenu.ItemClick += this.ActivityMergeMenu_Click;
            }

            if (this.ActivityMergeTargetMenu != null)
            {
                this.ActivityMergeTargetMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_DifferentOddEvenPages;
                this.ActivityMergeTargetMenu.ItemClick += this.ActivityMergeTargetMenu_Click;
            }

            // The handler for this item keeps the selection after raising the event.
            if (this.ActivityQuantityMoveMenu != null)
            {
                this.ActivityQuantityMoveMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Product_Group;
                this.ActivityQuantityMoveMenu.ItemClick += this.ActivityQtyMoveMenu_Click;
            }

            if (this.ActivityUnassignedMenu != null)
            {
                this.ActivityUnassignedMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_ShowLegendOutsideHorizontalTopLeft;
                this.ActivityUnassignedMenu.ItemClick += this.ActivityUnassignedMenu_Click;
            }

            // This break-time item on the node menu shares BreakEditMenu_Click with the diagram
            // menu's BreakEditMenu, so both raise BreakCalendarEditMenuClick.
            if (this.NodeBreakEditMenu != null)
            {
                this.NodeBreakEditMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_TimeEdit;
                this.NodeBreakEditMenu.ItemClick += this.BreakEditMenu_Click;
            }

            // Each sub-item is named from its sub-entry name, then this item's name, then SubMenu.
            // GetCheckedActivityBatchSelectSubMenu reverses that naming to report which sub-item
            // was clicked.
            if (this.ActivityBatchSelectMenu != null)
            {
                this.ActivityBatchSelectMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Appearance;
                // The sub-items already got ActivityBatchSelectMenu_Click in CreateContextMenu, so
                // this loop detaches it before attaching it, keeping one handler per sub-item. It also
                // assumes the drop-down is a PopupMenu and throws if it is not.
                foreach (BarItemLink item in ((PopupMenu)this.ActivityBatchSelectMenu.DropDownControl).ItemLinks)
                {
                    item.Item.ItemClick -= this.ActivityBatchSelectMenu_Click;
                    item.Item.ItemClick += this.ActivityBatchSelectMenu_Click;
                }
            }

            if (this.ActivitySwitchMenu != null)
            {
                this.ActivitySwitchMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_switch;
                this.ActivitySwitchMenu.ItemClick += this.ActivitySwitchMenu_Click;
            }

            if (this.ActivityFixedMenu != null)
            {
                this.ActivityFixedMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_fix;
                this.ActivityFixedMenu.ItemClick += this.ActivityFixedMenu_Click;
            }

            if (this.ActivityUnfixedMenu != null)
            {
                this.ActivityUnfixedMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Unfix;
                this.ActivityUnfixedMenu.ItemClick += this.ActivityUnfixedMenu_Click;
            }

            if (this.ActivityPreviousFixedMenu != null)
            {
                this.ActivityPreviousFixedMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_FixPreviousTask;
                this.ActivityPreviousFixedMenu.ItemClick += this.ActivityPreviousFixedMenu_Click;
            }

            if (this.ActivityPreviousUnfixedMenu != null)
            {
                this.ActivityPreviousUnfixedMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_UnFixPreviousTask;
                this.ActivityPreviousUnfixedMenu.ItemClick += this.ActivityPreviousUnfixedMenu_Click;
            }

            if (this.ActivityPasteMenu != null)
            {
                this.ActivityPasteMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Paste;
                this.ActivityPasteMenu.ItemClick += this.PasteMenu_Click;
            }

            if (this.ActivityChangeBomCoItemMenu != null)
            {
                this.ActivityChangeBomCoItemMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Document;
                this.ActivityChangeBomCoItemMenu.ItemClick += this.ActivityChangeBomCoItemMenu_Click;
            }

            // These node-menu items are found under the NodeDailyWorktimeMenu and
            // NodeDailyWorktimeDeleteMenu names. They reuse the diagram menu's handlers, so both
            // menus raise the same daily work-time events.
            if (this.ActivityDailyWorktimeMenu != null)
            {
                this.ActivityDailyWorktimeMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_dailyWorktime;
                this.ActivityDailyWorktimeMenu.ItemClick += this.DailyWorktimeMenu_Click;
            }

            if (this.ActivityDailyWorktimeDeleteMenu != null)
            {
                this.ActivityDailyWorktimeDeleteMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_dailyWorktimeDelete;
                this.ActivityDailyWorktimeDeleteMenu.ItemClick += this.DailyWorktimeMenuDelete_Click;
            }

            if (this.ActivityStartShiftMenu != null)
            {
                this.ActivityStartShiftMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_FillLeft;
                this.ActivityStartShiftMenu.ItemClick += this.ActivityStartShiftMenu_Click;
            }

            if (this.ActivityFixedStartShiftMenu != null)
            {
                this.ActivityFixedStartShiftMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_FixFillLeft;
                this.ActivityFixedStartShiftMenu.ItemClick += this.ActivityFixedStartShiftMenu_Click;
            }

            if (this.ActivityChangeItemCodeMenu != null)
            {
                this.ActivityChangeItemCodeMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Document;
                this.ActivityChangeItemCodeMenu.ItemClick += this.ActivityChangeItemCodeMenu_Click;
            }

            if (this.ActivityApprovalStatusMenu != null)
            {
                this.ActivityApprovalStatusMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Document;
                this.ActivityApprovalStatusMenu.ItemClick += this.ActivityApprovalStatusMenu_Click;
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// 다이어그램 컨텍스트 메뉴 초기화
        /// </summary>
        public virtual void InitializeDiagramContextMenu(ContextMenuConfiguration diagramMenuConfig)
        {
            // Same early return as the node menu: a hidden configuration leaves DiagramContextMenu
            // unchanged and attaches nothing.
            if (!diagramMenuConfig.Visible)
            {
                return;
            }

            this.DiagramContextMenu = new PopupMenu(this.BarManager);

            CreateContextMenu(this.DiagramContextMenu, diagramMenuConfig.Menus);
            #region 메뉴 이벤트
            // The break, paste and daily work-time handlers attached below all read
            // RightClickPoint to find the group row and the date under the click.
            if (this.BreakEditMenu != null)
            {
                this.BreakEditMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_TimeEdit;
                this.BreakEditMenu.ItemClick += this.BreakEditMenu_Click;
            }

            if (this.BreakAddMenu != null)
            {
                this.BreakAddMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_TimeEdit;
                this.BreakAddMenu.ItemClick += this.BreakAddMenu_Click;
            }

            // The diagram paste and the node paste both use PasteMenu_Click, so both raise
            // PasteMenuClick with the group target under the click.
            if (this.PasteMenu != null)
            {
                this.PasteMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_Paste;
                this.PasteMenu.ItemClick += this.PasteMenu_Click;
            }

            if (this.DailyWorktimeMenu != null)
            {
                this.DailyWorktimeMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_dailyWorktime;
                this.DailyWorktimeMenu.ItemClick += this.DailyWorktimeMenu_Click;
            }

            if (this.DailyWorktimeDeleteMenu != null)
            {
                this.DailyWorktimeDeleteMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_dailyWorktimeDelete;
                this.DailyWorktimeDeleteMenu.ItemClick += this.DailyWorktimeMenuDelete_Click;
            }
            #endregion
        }

        /// <summary>
        /// 설비 컨텍스트 메뉴 초기화
        /// </summary>
        public virtual void InitializeGroupContextMenu(ContextMenuConfiguration groupMenuConfig)
        {
            // Same early return as the other menus: a hidden configuration leaves GroupContextMenu
            // unchanged.
            if (!groupMenuConfig.Visible)
            {
                return;
            }

            this.GroupContextMenu = new PopupMenu(this.BarManager);

            CreateContextMenu(this.GroupContextMenu, groupMenuConfig.Menus);

            // All three resource handlers resolve the clicked group from RightClickPoint and pass
            // it in a ContextMenuEventArgs. Only the quantity item gets an icon here.
            if (this.ResourceQuantityEditMenu != null)
            {
                this.ResourceQuantityEditMenu.ImageOptions.SvgImage = SyncPlanLite.Properties.Resources.context_ExpandCollapse;
                this.ResourceQuantityEditMenu.ItemClick += this.ResourceQuantityEditMenu_Click;
            }

            if (this.ResourceNoAutoPlanEditMenu != null)
            {
                this.ResourceNoAutoPlanEditMenu.ItemClick += this.ResourceNoAutoPlanEditMenu_Click;
            }

            if (this.ResourceFilterMenu != null)
            {
                this.ResourceFilterMenu.ItemClick += this.ResourceFilterMenu_Click;
            }
        }

        /// <summary>
        /// Builds one bar item per visible entry, in order, into popupMenu and the shared
        /// BarManager. A null or empty list leaves the popup with no items.
        /// </summary>
        protected void CreateContextMenu(PopupMenu popupMenu, MenuArg[] menus)
        {
            if (menus == null || !menus.Any())
            {
                return;
            }

            // Filtering comes first, so the group separators below are decided between items that
            // are actually shown.
            menus = menus.Where(menu => GetPopupMenuItemVisible(menu)).ToArray();

            MenuArg beforeMenu = null;
            foreach (MenuArg menuArg in menus)
            {
                BarItem barItem;
                // Entries that toggle on click become BarCheckItem, and all others become
                // BarButtonItem. The getters cast to one of these types, so changing this flag in
                // configuration changes whether a getter finds the item.
                if (menuArg.CheckOnClick)
                {
                    barItem = new BarCheckItem();
                }
                else
                {
                    barItem = new BarButtonItem();
                }

                // Caption and text binding both come from TextExtender, keyed by the menu name.
                // Without a TextExtender the caption is null. A null menu name becomes an empty
                // Name.
                this.TextExtender?.UpdateControl(barItem, menuArg.MenuName);
                barItem.Caption = this.TextExtender?.GetString(menuArg.MenuName);
                barItem.Name = menuArg.MenuName ?? "";

                // A separator starts each item whose GroupCode differs from the previous visible
                // entry. For example, visible groups A, A, B, B, C give separators before the
                // third and fifth items. The first item never begins a group.
                var beginGroup = false;
                if (beforeMenu != null && beforeMenu.GroupCode != menuArg.GroupCode)
                {
                    beginGroup = true;
                }

                // The item must be in BarManager.Items for the getters to find it. BeginGroup is
                // set both on the new link and on the persisted-link entry at the last index,
                // which is the one just added.
                this.BarManager.Items.Add(barItem);
                popupMenu.ItemLinks.Add(barItem, beginGroup).BeginGroup = beginGroup;
                popupMenu.LinksPersistInfo[popupMenu.ItemLinks.Count - 1].BeginGroup = beginGroup;

                beforeMenu = menuArg;

                // Entries with sub-entries become drop-down buttons whose popup holds one button
                // per sub-entry.
                var subMenus = menuArg.SubMenus;
                if (subMenus != null)
                {
                    var subMenu = new PopupMenu(this.BarManager);
                    foreach (MenuArg subArg in subMenus)
                    {
                        // The sub-item name joins the sub-entry name, the parent name and SubMenu,
                        // and it is also the text key. For example, sub-entry Order under
                        // ActivityBatchSelectMenu gives OrderActivityBatchSelectMenuSubMenu.
                        var subMenuName = subArg.MenuName + menuArg.MenuName + "SubMenu";
                        var menu = new BarButtonItem() { Caption = this.TextExtender?.GetString(subMenuName), Name = subMenuName };
                        this.TextExtender?.UpdateControl(menu, subMenuName);
                        // Every sub-item, under any parent, goes to ActivityBatchSelectMenu_Click,
                        // which records it as the checked sub-menu.
                        menu.ItemClick += this.ActivityBatchSelectMenu_Click;
                        this.BarManager.Items.Add(menu);
                        subMenu.ItemLinks.Add(menu);
                    }

                    (barItem as BarButtonItem).ActAsDropDown = true;
                    (barItem as BarButtonItem).ButtonStyle = BarButtonStyle.DropDown;
                    (barItem as BarButtonItem).DropDownControl = subMenu;
                }
            }
        }

        /// <summary>
        /// Copies the base's selected-node collection into a new list, so callers can change the
        /// list without touching the collection.
        /// </summary>
        public virtual List<VcNode> GetSelectNodes()
        {
            List<VcNode> selectNodes = new List<VcNode>();
            foreach (var node in this.GetSelectedNodeCollection())
            {
                selectNodes.Add(node);
            }

            return selectNodes;
        }

        /// <summary>
        /// Takes the first id from the base's selected-id list and resolves it through GetNodeByID.
        /// It returns null when nothing is selected or when the id matches no node.
        /// </summary>
        public virtual VcNode GetFirstSelectNode()
        {
            var selectNodeIds = this.GetSelectNodeIds();

            if (selectNodeIds == null || !selectNodeIds.Any())
            {
                return null;
            }

            var firstSelectNodeId = selectNodeIds?.FirstOrDefault();

            var node = firstSelectNodeId == null ? null : this.GetNodeByID(firstSelectNodeId);

            return node;
        }

        /// <summary>
        /// Counts the selected-node collection, not the id list that GetFirstSelectNode reads.
        /// </summary>
        public virtual bool IsEmptySelectNodeIds()
        {
            return GetSelectedNodeCollection().Count == 0;
        }

        /// <summary>
        /// Resolves the id to a node and forwards to the node overload. An unknown id does nothing.
        /// </summary>
        public override void AddSelectNode(string activityId)
        {
            var node = GetNodeByID(activityId);

            if (node != null)
            {
                AddSelectNode(node);
            }
        }

        /// <summary>
        /// Marks the node only when the gantt still holds a node with its ID, so a node object the
        /// gantt no longer contains is ignored. Setting Marked is what selects the node.
        /// </summary>
        public virtual void AddSelectNode(VcNode node)
        {
            if (node == null)
            {
                return;
            }

            var nodeOnGantt = this.vcGantt.GetNodeByID(node.ID);

            if (nodeOnGantt == null)
            {
                return;
            }

            node.Marked = true;
        }

        /// <summary>
        /// Unmarks by id. An unknown id does nothing.
        /// </summary>
        public override void UnselectNode(string activityId)
        {
            var node = GetNodeByID(activityId);

            if (node != null)
            {
                node.Marked = false;
            }
        }

        /// <summary>
        /// Opens the popup at ContextPoint, the screen position saved by SetContextPoint, unless
        /// monitoring mode has turned the flag off.
        /// </summary>
        public void ShowDiagramContextMenu()
        {
            if (this.DiagramContextMenuVisible)
            {
                this.DiagramContextMenu.ShowPopup(this.ContextPoint);
            }
        }

        public void ShowGroupContextMenu()
        {
            if (this.GroupContextMenuVisible)
            {
                this.GroupContextMenu.ShowPopup(this.ContextPoint);
            }
        }

        public void ShowNodeContextMenu()
        {
            if (this.NodeContextMenuVisible)
            {
                this.NodeContextMenu.ShowPopup(this.ContextPoint);
            }
        }

        #region override
        /// <summary>
        /// 다이어그램 오른쪽 클릭 이벤트
        /// </summary>
        protected override void OnDiagramRightClicking(object sender, VcDiagramClickingEventArgs e)
        {
            // Hit-tests the click point. The diagram menu opens only over a group row not named
            // unassigned, and the cast to VcGroup runs only after the type check passes.
            VcObjectType vcObjectType = new VcObjectType();
            object VcObject = null;
            this.vcGantt.IdentifyObjectAt(e.X, e.Y, ref VcObject, ref vcObjectType);

            if (this.DiagramContextMenuVisible
                && vcObjectType == VcObjectType.vcObjectTypeGroup
                && ((VcGroup)VcObject).Name != "unassigned")
            {
                SetContextPoint(e.X, e.Y);
                this.ShowDiagramContextMenu();
            }

            // Base handling runs whether or not the menu was shown.
            base.OnDiagramRightClicking(sender, e);
        }

        /// <summary>
        /// Group 오른쪽 클릭 이벤트 (장비)
        /// </summary>
        protected override void OnGroupRightClicking(object sender, VcGroupClickingEventArgs e)
        {
            // A group right-click opens the resource menu for any group, without checking for the
            // unassigned name.
            if (this.GroupContextMenuVisible)
            {
                SetContextPoint(e.X, e.Y);
                this.ShowGroupContextMenu();
            }

            base.OnGroupRightClicking(sender, e);
        }

        protected override void OnNodeRightClicking(object sender, VcNodeClickingEventArgs e)
        {
            if (this.NodeContextMenuVisible)
            {
                // A right-click on a node outside the selection, without Control as the only
                // modifier, replaces the selection with that node. A right-click inside the
                // selection, or with Control, keeps the current selection, so the menu actions
                // apply to every selected node.
                if (!this.GetSelectNodeIds().Contains(e.Node.ID) &&
                    ModifierKeys != Keys.Control)
                {
                    this.ClearSelectNodeIds(true);
                    this.AddSelectNode(e.Node);
                }

                SetContextPoint(e.X, e.Y);
                this.ShowNodeContextMenu();
            }

            base.OnNodeRightClicking(sender, e);
        }

        /// <summary>
        /// Stores both forms of the click point: ContextPoint in screen coordinates for ShowPopup,
        /// and RightClickPoint in control coordinates for the handlers. For example, with the
        /// control's client origin at screen (100, 200), a click at (30, 40) gives ContextPoint
        /// (130, 240) and RightClickPoint (30, 40).
        /// </summary>
        private void SetContextPoint(int x, int y)
        {
            this.ContextPoint = this.PointToScreen(new Point(x, y));
            this.RightClickPoint = new Point(x, y);
        }

        /// <summary>
        /// 드래그 이벤트
        /// </summary>
        protected override void OnDragEnter(object sender, DragEventArgs e)
        {
            // Arms the skip in OnDragOver, so the first hover after the pointer enters does not
            // change the selection.
            IsDragEnter = true;
            base.OnDragEnter(sender, e);
        }

        /// <summary>
        /// 드래그 종료 이벤트
        /// </summary>
        protected override void OnDragCompleting(object sender, VcDragCompletingEventArgs e)
        {
            // Clears the pending node, so later DragOver calls mark nothing until a new drag
            // starts.
            this.DragNode = null;

            IsDragEnter = false;

            base.OnDragCompleting(sender, e);
        }

        /// <summary>
        /// 드래그가 시작할 때 발생하는 이벤트
        /// </summary>
        protected override void OnDragStarting(object sender, VcDragStartingEventArgs e)
        {
            //드래그 시작할 때 마우스 위치에 맞는 object 추출
            VcObjectType vcObjectType = new VcObjectType();
            object vcObject = null;
            // Uses the last mouse-move position, not a position from the drag event, to find the
            // object under the pointer.
            vcGantt.IdentifyObjectAt(MouseDownPoint.X, MouseDownPoint.Y, ref vcObject, ref vcObjectType);

            if (vcObjectType == VcObjectType.vcObjectTypeNode)
            {
                var dragNode = (VcNode)vcObject;

                var selectNodeIds = this.GetSelectNodeIds();

                // DragNode is recorded only for a node outside the current selection, or when
                // nothing is selected. Dragging a node that is already selected leaves DragNode as
                // it was and keeps the existing selection.
                if (selectNodeIds.Count <= 0 ||
                    !selectNodeIds.Any(id => id == dragNode.ID))
                {
                    this.DragNode = dragNode;
                }
            }

            base.OnDragStarting(sender, e);
        }

        /// <summary>
        /// 드래그 호버 이벤트
        /// </summary>
        protected override void OnDragOver(object sender, VcDragEventArgs e)
        {
            // Marking happens only after the first hover following a drag enter, and only while
            // the gantt still contains DragNode.
            if (!this.IsDragEnter &&
                this.DragNode != null &&
                this.vcGantt.GetNodeByID(this.DragNode.ID) != null)
            {
                var selectNodeIds = this.GetSelectNodeIds();

                // The selection is cleared whenever the modifier state is anything other than
                // Control alone. A plain drag of an unselected node therefore makes it the only
                // selected node, while a Control drag adds it to the selection.
                if (ModifierKeys != Keys.Control &&
                    (selectNodeIds.Count > 0 || !selectNodeIds.Any(id => id == this.DragNode.ID)))
                {
                    this.ClearSelectNodeIds(true);
                }

                this.MarkingNode(this.DragNode);
            }

            // Reset on every hover, so the skip above applies to a single DragOver after each
            // OnDragEnter.
            this.IsDragEnter = false;

            base.OnDragOver(sender, e);
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Saved on every move, so when a drag starts it holds the last position seen before
            // the drag.
            this.MouseDownPoint = new Point(e.X, e.Y);

            base.OnMouseMove(sender, e);
        }

        #endregion

        #region SystemConfiguration
        /// <summary>
        /// 간트차트 컨트롤
        /// </summary>
        public override void UpdateSystemConfiguration(SystemConfiguration systemConfig)
        {
            // A configuration change rebuilds the bar manager and all three menus. Handlers are
            // attached to the newly created items, because the earlier items belong to the
            // replaced manager.
            base.UpdateSystemConfiguration(systemConfig);

            this.InitializeBarManager();

            this.InitializeNodeContextMenu(systemConfig.GanttContextMenu.NodeContextMenu);
            this.InitializeDiagramContextMenu(systemConfig.GanttContextMenu.DiagramContextMenu);
            this.InitializeGroupContextMenu(systemConfig.GanttContextMenu.GroupContextMenu);
        }

        /// <summary>
        /// 모니터링 모드 변경
        /// </summary>
        public override void UpdateMonitoringMode(bool monitoringMode, SystemConfiguration config)
        {
            // Sets the menu flags before the base applies its own monitoring-mode changes.
            this.SetContextMenu(monitoringMode);

            base.UpdateMonitoringMode(monitoringMode, config);
        }

        /// <summary>
        /// 모니터링 모드에 따른 컨텍스트 메뉴 표시 여부 설정
        /// </summary>
        protected virtual void SetContextMenu(bool monitoringMode)
        {
            // Monitoring mode hides all three menus, and leaving it shows them again. The flags
            // are checked at right-click time, so the menus do not need to be rebuilt.
            this.NodeContextMenuVisible = !monitoringMode;
            this.DiagramContextMenuVisible = !monitoringMode;
            this.GroupContextMenuVisible = !monitoringMode;
        }

        /// <summary>
        /// 간트차트 컨트롤 초기화
        /// </summary>
        public override void Initialize(SystemConfiguration systemConfig)
        {
            // These gantt settings are applied after the base initialization, so they are the
            // final values. Interactive node creation is off, selected nodes do not move together,
            // and the three layer-moving options follow Editable.
            base.Initialize(systemConfig);

            this.vcGantt.NodeCreationAllowed = false;
            this.vcGantt.NodeCreationWithDialog = false;
            this.vcGantt.NodesUseCalendars = true;
            this.vcGantt.LayersWithNonWorkInterval = true;
            this.vcGantt.SelectedNodesMovingTogether = false;
            this.vcGantt.AllLayersMovingTogether = this.Editable;
            this.vcGantt.AllLayersMovingTogetherAlways = this.Editable;
            this.vcGantt.MovingLayersAsNodeWithShiftKeyAllowed = this.Editable;
            this.vcGantt.UseSnapTargetsInInteractions = true;
            this.vcGantt.VerticalNodeMovementAllowed = true;
            this.vcGantt.VerticalNodeMovementViaTableAllowed = true;
            this.vcGantt.ShowSnapMarkings = false;

            // The bar manager must be rebuilt before the menus, because CreateContextMenu adds
            // items to it and the getters search it.
            this.InitializeBarManager();

            this.InitializeNodeContextMenu(systemConfig.GanttContextMenu.NodeContextMenu);
            this.InitializeDiagramContextMenu(systemConfig.GanttContextMenu.DiagramContextMenu);
            this.InitializeGroupContextMenu(systemConfig.GanttContextMenu.GroupContextMenu);
        }

        /// <summary>
        /// Creates a new BarManager in the components container, attaches four dock controls, and
        /// binds the manager to this control. BeginInit/EndInit and Suspend/ResumeLayout bracket
        /// the setup, so the manager and layout settle once at the end.
        /// </summary>
        private void InitializeBarManager()
        {
            // barManager
            this.BarManager = new BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.BarManager)).BeginInit();
            this.SuspendLayout();
            this.BarManager.DockControls.Add(this.barDockControlTop);
            this.BarManager.DockControls.Add(this.barDockControlBottom);
            this.BarManager.DockControls.Add(this.barDockControlLeft);
            this.BarManager.DockControls.Add(this.barDockControlRight);
            // Binding the manager's Form to this control is what the popups created with this
            // manager use as their host.
            this.BarManager.Form = this;
            // barDockControlTop
            this.barDockControlTop.CausesValidation = false;
            // Each dock is 150 long and 0 thick on its own edge, so none of the docks takes space
            // from the gantt.
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.BarManager;
            this.barDockControlTop.Size = new System.Drawing.Size(150, 0);
            // barDockControlBottom
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 150);
            this.barDockControlBottom.Manager = this.BarManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(150, 0);
            // barDockControlLeft
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.BarManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 150);
            // barDockControlRight
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(150, 0);
            this.barDockControlRight.Manager = this.BarManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 150);
            ((System.ComponentModel.ISupportInitialize)(this.BarManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion



        #region Node Layer
        /// <summary>
        /// After the base layers, adds the cut layer unconditionally and six configured layers.
        /// Each configured layer is skipped when its configuration is not Visible.
        /// </summary>
        protected override void InitializeNode(GanttNodeConfiguration nodeConfig, CodeNameInfo defaultColorInfo)
        {
            base.InitializeNode(nodeConfig, defaultColorInfo);

            InitializeCutLayer();
            InitializeFixedLayer(nodeConfig.FixedLayer);
            InitializeFixedStartTimeLayer(nodeConfig.FixedStartTimeLayer);
            InitializeApprovalStatusLayer(nodeConfig.ApprovalStatusLayer);
            InitializeIsParallelLayer(nodeConfig.IsParallelLayer);
            InitializeIsViolationLayer(nodeConfig.IsViolationLayer);
            InitializeSplitSetLayer(nodeConfig.SplitSetLayer);

        }

        protected void InitializeCutLayer()
        {
            // Draws a gray column from node start to node end for activities whose Cut field
            // equals TrueComparisonValue. The two trailing numbers fill the same slots that the
            // split-set layer fills from its configured Height and LineThickness.
            var vcFilter = AddFilter(CutLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex(CutLayerName), TrueComparisonValue);
            var vcLayer = AddLayer(CutLayerName, VcLayerShape.vcLayerShapeColumn, ActivityFieldIndex.NodeStart, VcLineType.vcLineType8, lineColor: Color.Gray, 540, 2);
            vcLayer.FilterName = CutLayerName;
            vcLayer.BackgroundColor = Color.Transparent;
            vcLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;
        }
        protected void InitializeFixedLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            // Selects activities whose IsFixed field equals the configured value. The layer draws
            // a pattern over the node span on a transparent background.
            var vcFilter = AddFilter(FixedLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex(FixedLayerName), layerInfo.FilterValue);
            var vcLayer = AddLayer(FixedLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeStart, VcLineType.vcNone, null, 500, 1);
            vcLayer.FilterName = FixedLayerName;
            vcLayer.Pattern = layerInfo.VcFillPattern;
            // An alpha of 100 out of 255 makes the pattern about 39% opaque over the node.
            vcLayer.PatternColor = Color.FromArgb(100, layerInfo.GetColor());
            vcLayer.BackgroundColor = Color.Transparent;
            vcLayer.NonWorkIntervalBackgroundColor = Color.Transparent;
            vcLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;
        }

        protected void InitializeFixedStartTimeLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            // Filters on the ApplyFixStartTime field, not on the layer name. The layer sets no end
            // field and is placed by the configured offsets in a solid configured color.
            var vcFilter = AddFilter(FixedStartTimeLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex("ApplyFixStartTime"), layerInfo.FilterValue);
            var vcLayer = AddLayer(FixedStartTimeLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeStart, VcLineType.vcNone, null, 180, 1);
            vcLayer.FilterName = FixedStartTimeLayerName;
            vcLayer.VerticalOffset = layerInfo.VerticalOffset;
            vcLayer.HorizontalOffset = layerInfo.HorizontalOffset;
            vcLayer.BackgroundColor = layerInfo.GetColor();
        }

        protected void InitializeApprovalStatusLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            // Filters on the ApprovalStatus field equal to the configured value, and places the
            // marker by the configured offsets in the configured color.
            var vcFilter = AddFilter(ApprovalStatusLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex(ApprovalStatusLayerName), layerInfo.FilterValue);
            var vcLayer = AddLayer(ApprovalStatusLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeStart, VcLineType.vcNone, null, 180, 1);
            vcLayer.FilterName = ApprovalStatusLayerName;
            vcLayer.VerticalOffset = layerInfo.VerticalOffset;
            vcLayer.HorizontalOffset = layerInfo.HorizontalOffset;
            vcLayer.BackgroundColor = layerInfo.GetColor();
        }

        private void InitializeIsParallelLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            // Spans from node start to node end for matching activities, drawn in the configured
            // color at the configured offsets.
            var vcFilter = AddFilter(ParallelLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex(ParallelLayerName), layerInfo.FilterValue);
            var vcLayer = AddLayer(ParallelLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeStart, VcLineType.vcNone, null, 50, 1);
            vcLayer.FilterName = ParallelLayerName;
            vcLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;
            vcLayer.VerticalOffset = layerInfo.VerticalOffset;
            vcLayer.HorizontalOffset = layerInfo.HorizontalOffset;
            vcLayer.BackgroundColor = layerInfo.GetColor();
        }

        private void InitializeIsViolationLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            var vcFilter = AddFilter(ViolationLayerName, VcOperator.vcOpEqual, DetectActivityFieldIndex(ViolationLayerName), layerInfo.FilterValue);
            // Unlike the other layers, this one is anchored at NodeEnd and draws a solid line in
            // the configured color.
            var vcLayer = AddLayer(ViolationLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeEnd, VcLineType.vcSolid, lineColor: layerInfo.GetColor(), 400, 1);
            vcLayer.FilterName = ViolationLayerName;
            vcLayer.VerticalOffset = layerInfo.VerticalOffset;
            vcLayer.HorizontalOffset = layerInfo.HorizontalOffset;
            vcLayer.BackgroundColor = layerInfo.GetColor();
        }

        private void InitializeSplitSetLayer(NodeLayerInfo layerInfo)
        {
            if (!layerInfo.Visible)
            {
                return;
            }

            // Without a SplitGroupKey activity column there is no field to filter on, so the layer
            // is not built.
            if (!BaseColumn.Exist(ActivityColumns, SplitSetLayerName))
            {
                return;
            }

            var splitIndex = DetectActivityFieldIndex(SplitSetLayerName);

            // Joins two conditions with OR: the split key is not the empty string, or it equals
            // the none marker. Values are written in quotes as filter text. For example, key G1
            // passes the first condition, while an empty key fails both.
            var vcFilter = AddFilter(SplitSetLayerName, VcOperator.vcOpNotEqual, splitIndex, "\"\"");
            AddFilterSubCondition(SplitSetLayerName,
                VcConnectionOperator.vcConOr,
                VcOperator.vcOpEqual,
                splitIndex,
                "\"__SPLIT_NONE__\"");

            // Height and line thickness come from configuration here. A Solid dash style gives a
            // solid line, and any other style gives a dashed one.
            var vcLayer = AddLayer(SplitSetLayerName, GetLayerShape(layerInfo.ShapeName), ActivityFieldIndex.NodeStart, layerInfo.LineType == BorderDashStyle.Solid ? VcLineType.vcSolid : VcLineType.vcDashed, lineColor: layerInfo.GetColor(), layerInfo.Height, (short)layerInfo.LineThickness);
            vcLayer.FilterName = SplitSetLayerName;
            vcLayer.BackgroundColor = Color.Transparent;
            vcLayer.NonWorkIntervalBackgroundColor = Color.Transparent;
            vcLayer.EndDataFieldIndex = ActivityFieldIndex.NodeEnd;
        }

        /// <summary>
        /// Finds the VcLayerShape member with exactly the configured name by reflection. A name
        /// that matches no member, such as a misspelling, falls back to vcLayerShapeColumn.
        /// </summary>
        private static VcLayerShape GetLayerShape(string shapeName)
        {
            var field = typeof(VcLayerShape).GetField(shapeName);
            return (field?.GetValue(null) as VcLayerShape?).GetValueOrDefault(VcLayerShape.vcLayerShapeColumn);
        }
        #endregion
        #endregion


        #region EventHandler
        /// <summary>
        /// Shared path for simple items: raise the event with the original click args, then clear
        /// the selection unless asked not to. Subscribers therefore still see the selection during
        /// the event.
        /// </summary>
        protected virtual void HandleContextMenu(ItemClickEventHandler handler, ItemClickEventArgs e, bool clearSelectedNodeIds = true)
        {
            handler?.Invoke(this, e);

            if (clearSelectedNodeIds)
            {
                this.ClearSelectNodeIds(true);
            }
        }

        /// <summary>
        /// The filter item is a check item, so its Checked state after the click is passed along
        /// with the resolved target. The selection is not cleared.
        /// </summary>
        protected virtual void ActivityFilterMenu_Click(object sender, ItemClickEventArgs e)
        {
            if (this.ActivityFilterMenu == null)
            {
                return;
            }

            // Resolves the equipment code and order sequence at the stored control-local click
            // point.
            var (equipmentCode, orderSequence) = ResolveContextTarget(this.RightClickPoint);

            var eve = new ActivityFilterEventArgs(equipmentCode, orderSequence, this.ActivityFilterMenu.Checked);
            this.ActivityFilterMenuClick?.Invoke(this, eve);
        }

        protected virtual void ActivityEditMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityEditMenuClick, e);
        }

        protected virtual void ActivityUnassignedMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityUnassignedMenuClick, e);
        }

        /// <summary>
        /// Passes the target under the click plus the date at the click's X position from GetDate.
        /// The selection is kept.
        /// </summary>
        protected virtual void ActivityCropMenu_Click(object sender, ItemClickEventArgs e)
        {
            var (equipmentCode, orderSequence) = ResolveContextTarget(this.RightClickPoint);

            var eve = new ActivityCropMenuEventArgs(equipmentCode, orderSequence, this.GetDate(this.RightClickPoint.X));
            this.ActivityCropMenuClick?.Invoke(this, eve);
        }

        protected virtual void ActivityDivisionMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityDivisionMenuClick, e);
        }

        protected virtual void ActivityMergeMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityMergeMenuClick, e);
        }

        protected virtual void ActivityMergeTargetMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityMergeTargetMenuClick, e);
        }

        protected virtual void ActivityMergeCriterionMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityMergeCriterionMenuClick, e);
        }

        protected virtual void ActivityDeleteMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityDeleteMenuClick, e);
        }

        protected virtual void CampaignDivisionMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityCampaignDivisionMenuClick, e);
        }

        protected virtual void CampaignMergeMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityCampaignMergeMenuClick, e);
        }

        /// <summary>
        /// Passing false keeps the selection after the event.
        /// </summary>
        protected virtual void ActivityQtyMoveMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityQuantityMoveMenuClick, e, false);
        }

        /// <summary>
        /// The resource handlers build their args from the click point only and ignore the item
        /// args. None of them clears the selection.
        /// </summary>
        protected virtual void ResourceQuantityEditMenu_Click(object sender, ItemClickEventArgs e)
        {
            var (equipmentCode, orderSequence) = ResolveContextTarget(this.RightClickPoint);

            var eve = new ContextMenuEventArgs(equipmentCode, orderSequence);
            this.ResourceQuantityEditMenuClick?.Invoke(this, eve);
        }

        protected virtual void ResourceNoAutoPlanEditMenu_Click(object sender, ItemClickEventArgs e)
        {
            var (equipmentCode, orderSequence) = ResolveContextTarget(this.RightClickPoint);

            var eve = new ContextMenuEventArgs(equipmentCode, orderSequence);

            this.ResourceNoAutoPlanEditMenuClick?.Invoke(this, eve);
        }

        protected virtual void ResourceFilterMenu_Click(object sender, ItemClickEventArgs e)
        {
            var (equipmentCode, orderSequence) = ResolveContextTarget(this.RightClickPoint);

            var eve = new ContextMenuEventArgs(equipmentCode, orderSequence);

            this.ResourceFilterMenuClick?.Invoke(this, eve);
        }

        /// <summary>
        /// Clears the selection before raising the event. The args carry the second element of the
        /// group target, which PasteMenu_Click names orderSequence, and the date under the click.
        /// </summary>
        protected virtual void BreakEditMenu_Click(object sender, ItemClickEventArgs e)
        {
            this.ClearSelectNodeIds(true);
            var eve = new BreakCalendarEditMenuEventArgs(ResolveContextGroupTarget(this.RightClickPoint).Item2, this.GetDate(this.RightClickPoint.X));

            this.BreakCalendarEditMenuClick?.Invoke(this, eve);
        }

        /// <summary>
        /// Builds the same args as the edit handler but raises BreakCalendarAddMenuClick.
        /// </summary>
        protected virtual void BreakAddMenu_Click(object sender, ItemClickEventArgs e)
        {
            this.ClearSelectNodeIds(true);
            var eve = new BreakCalendarEditMenuEventArgs(ResolveContextGroupTarget(this.RightClickPoint).Item2, this.GetDate(this.RightClickPoint.X));

            this.BreakCalendarAddMenuClick?.Invoke(this, eve);
        }

        /// <summary>
        /// Records the clicked sub-item before raising the event, so subscribers can read it
        /// through GetCheckedActivityBatchSelectSubMenu. The selection is kept.
        /// </summary>
        protected virtual void ActivityBatchSelectMenu_Click(object sender, ItemClickEventArgs e)
        {
            CheckedActivityBatchSelectSubMenu = e.Item;

            HandleContextMenu(this.ActivityBatchSelectMenuClick, e, false);
        }

        protected virtual void ActivitySwitchMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivitySwitchMenuClick, e);
        }

        protected virtual void ActivityFixedMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityFixedMenuClick, e);
        }

        protected virtual void ActivityUnfixedMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityUnfixedMenuClick, e);
        }

        protected virtual void ActivityPreviousFixedMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityPreviousFixedMenuClick, e);
        }

        protected virtual void ActivityPreviousUnfixedMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityPreviousUnfixedMenuClick, e);
        }

        /// <summary>
        /// Uses the group target under the click rather than a node target, adds the date at the
        /// click's X, and keeps the selection.
        /// </summary>
        protected virtual void PasteMenu_Click(object sender, ItemClickEventArgs e)
        {
            var (equipmentCode, orderSequence) = ResolveContextGroupTarget(this.RightClickPoint);
            var eve = new PasteMenuEventArgs(equipmentCode, orderSequence, this.GetDate(this.RightClickPoint.X));

            this.PasteMenuClick?.Invoke(this, eve);
        }

        protected virtual void ActivityChangeBomCoItemMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityChangeBomCoItemMenuClick, e);
        }

        /// <summary>
        /// Clears the selection, then raises DailyWorktimeMenuClick with the same group-and-date
        /// args as the break handlers.
        /// </summary>
        protected virtual void DailyWorktimeMenu_Click(object sender, ItemClickEventArgs e)
        {
            this.ClearSelectNodeIds(true);
            var eve = new BreakCalendarEditMenuEventArgs(ResolveContextGroupTarget(this.RightClickPoint).Item2, this.GetDate(this.RightClickPoint.X));

            this.DailyWorktimeMenuClick?.Invoke(this, eve);
        }

        /// <summary>
        /// Same args as DailyWorktimeMenu_Click, but raises DailyWorktimeDeleteMenuClick.
        /// </summary>
        protected virtual void DailyWorktimeMenuDelete_Click(object sender, ItemClickEventArgs e)
        {
            this.ClearSelectNodeIds(true);
            var eve = new BreakCalendarEditMenuEventArgs(ResolveContextGroupTarget(this.RightClickPoint).Item2, this.GetDate(this.RightClickPoint.X));

            this.DailyWorktimeDeleteMenuClick?.Invoke(this, eve);
        }

        /// <summary>
        /// The start-shift, fixed start-shift, item-code and approval-status handlers all clear the
        /// selection after their events.
        /// </summary>
        protected virtual void ActivityStartShiftMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityStartShiftMenuClick, e);
        }

        protected virtual void ActivityFixedStartShiftMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityFixedStartShiftMenuClick, e);
        }

        protected virtual void ActivityChangeItemCodeMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityChangeItemCodeMenuClick, e);
        }

        protected virtual void ActivityApprovalStatusMenu_Click(object sender, ItemClickEventArgs e)
        {
            HandleContextMenu(this.ActivityApprovalStatusMenuClick, e);
        }

        #endregion
        #endregion

        /// <summary>
        /// Returns the recorded sub-item name with ActivityBatchSelectMenu's name plus SubMenu
        /// removed, or empty when nothing is recorded. For example,
        /// OrderActivityBatchSelectMenuSubMenu yields Order. The parent name must still equal the
        /// one used when the sub-items were built.
        /// </summary>
        public string GetCheckedActivityBatchSelectSubMenu()
        {
            return this.CheckedActivityBatchSelectSubMenu?.Name.Replace(this.ActivityBatchSelectMenu?.Name + ContextMenuSubMenuSuffix, "") ?? string.Empty;
        }

        #region Getter Setter

        /// <summary>
        /// Each getter searches the current BarManager by name on every access and then casts. It
        /// returns null when the item was filtered out, not configured, or built as the other item
        /// type.
        /// </summary>
        public BarButtonItem ActivityCampaignDivisionMenu =>
            GetPopupMenuItem("ActivityCampaignDivisionMenu") as BarButtonItem;

        public BarButtonItem ActivityCampaignMergeMenu =>
            GetPopupMenuItem("ActivityCampaignMergeMenu") as BarButtonItem;

        public BarButtonItem ActivityCropMenu =>
            GetPopupMenuItem("ActivityCropMenu") as BarButtonItem;
        public BarButtonItem ActivityDeleteMenu =>
            GetPopupMenuItem("ActivityDeleteMenu") as BarButtonItem;
        public BarButtonItem ActivityDivisionMenu =>
            GetPopupMenuItem("ActivityDivisionMenu") as BarButtonItem;
        public BarButtonItem ActivityEditMenu =>
            GetPopupMenuItem("ActivityEditMenu") as BarButtonItem;
        /// <summary>
        /// Returns null when the entry was configured without CheckOnClick, because it was then
        /// built as a BarButtonItem.
        /// </summary>
        public BarCheckItem ActivityFilterMenu =>
            GetPopupMenuItem("ActivityFilterMenu") as BarCheckItem;
        public BarButtonItem ActivityMergeCriterionMenu =>
            GetPopupMenuItem("ActivityMergeCriterionMenu") as BarButtonItem;
        public BarButtonItem ActivityMergeMenu =>
            GetPopupMenuItem("ActivityMergeMenu") as BarButtonItem;
        public BarButtonItem ActivityMergeTargetMenu =>
            GetPopupMenuItem("ActivityMergeTargetMenu") as BarButtonItem;
        public BarButtonItem ActivityQuantityMoveMenu =>
            GetPopupMenuItem("ActivityQuantityMoveMenu") as BarButtonItem;
        public BarButtonItem ActivityUnassignedMenu =>
            GetPopupMenuItem("ActivityUnassignedMenu") as BarButtonItem;
        /// <summary>
        /// This is the node menu's break item, separate from the diagram menu's BreakEditMenu
        /// below.
        /// </summary>
        public BarButtonItem NodeBreakEditMenu =>
            GetPopupMenuItem("NodeBreakEditMenu") as BarButtonItem;
        public BarButtonItem ActivityBatchSelectMenu =>
            GetPopupMenuItem("ActivityBatchSelectMenu") as BarButtonItem;
        public BarButtonItem ActivitySwitchMenu =>
            GetPopupMenuItem("ActivitySwitchMenu") as BarButtonItem;
        public BarButtonItem ActivityFixedMenu =>
            GetPopupMenuItem("ActivityFixedMenu") as BarButtonItem;
        public BarButtonItem ActivityUnfixedMenu =>
            GetPopupMenuItem("ActivityUnfixedMenu") as BarButtonItem;
        public BarButtonItem ActivityPreviousFixedMenu =>
            GetPopupMenuItem("ActivityPreviousFixedMenu") as BarButtonItem;
        public BarButtonItem ActivityPreviousUnfixedMenu =>
            GetPopupMenuItem("ActivityPreviousUnfixedMenu") as BarButtonItem;
        public BarButtonItem ActivityPasteMenu =>
            GetPopupMenuItem("ActivityPasteMenu") as BarButtonItem;
        /// <summary>
        /// Found under the Node prefix, so this is a separate item from the diagram menu's
        /// DailyWorktimeMenu below.
        /// </summary>
        public BarButtonItem ActivityDailyWorktimeMenu =>
            GetPopupMenuItem("NodeDailyWorktimeMenu") as BarButtonItem;
        public BarButtonItem ActivityDailyWorktimeDeleteMenu =>
            GetPopupMenuItem("NodeDailyWorktimeDeleteMenu") as BarButtonItem;

        /// <summary>
        /// This is the diagram menu's paste item. ActivityPasteMenu above is the node menu's paste
        /// item.
        /// </summary>
        public BarButtonItem PasteMenu =>
            GetPopupMenuItem("PasteMenu") as BarButtonItem;
        public BarButtonItem BreakEditMenu =>
            GetPopupMenuItem("BreakEditMenu") as BarButtonItem;
        public BarButtonItem BreakAddMenu =>
                                                GetPopupMenuItem("BreakAddMenu") as BarButtonItem;
        public BarButtonItem DailyWorktimeMenu =>
            GetPopupMenuItem("DailyWorktimeMenu") as BarButtonItem;
        public BarButtonItem DailyWorktimeDeleteMenu =>
                                                            GetPopupMenuItem("DailyWorktimeDeleteMenu") as BarButtonItem;
        /// <summary>
        /// The three resource items of the group menu.
        /// </summary>
        public BarButtonItem ResourceQuantityEditMenu =>
            GetPopupMenuItem("ResourceQuantityEditMenu") as BarButtonItem;
        public BarButtonItem ResourceNoAutoPlanEditMenu =>
            GetPopupMenuItem("ResourceNoAutoPlanEditMenu") as BarButtonItem;
        public BarButtonItem ResourceFilterMenu =>
            GetPopupMenuItem("ResourceFilterMenu") as BarButtonItem;
        public BarButtonItem ActivityChangeBomCoItemMenu =>
            GetPopupMenuItem("ActivityChangeBomCoItemMenu") as BarButtonItem;
        public BarButtonItem ActivityStartShiftMenu =>
            GetPopupMenuItem("ActivityStartShiftMenu") as BarButtonItem;
        public BarButtonItem ActivityFixedStartShiftMenu =>
            GetPopupMenuItem("ActivityFixedStartShiftMenu") as BarButtonItem;
        public BarButtonItem ActivityChangeItemCodeMenu =>
            GetPopupMenuItem("ActivityChangeItemCodeMenu") as BarButtonItem;
        public BarButtonItem ActivityApprovalStatusMenu => 
            GetPopupMenuItem("ActivityApprovalStatusMenu") as BarButtonItem;

        /// <summary>
        /// Linear search that returns the first item with the given name. If several menus list the
        /// same name, the earliest added item wins, and node-menu items come first because the
        /// menus are built in node, diagram, group order.
        /// </summary>
        public BarItem GetPopupMenuItem(string menuName)
        {
            return this.BarManager.Items.FirstOrDefault(i => i.Name == menuName);
        }
        #endregion

    }
}
