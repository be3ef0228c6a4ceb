/*
 * Rebuilds the form's main Gantt chart control and provides show/hide switches for its top toolbar
 * buttons and its node right-click menu items. ConfigureMainGantt takes the current mainGantt out
 * of ganttPanel and disposes it. It then gets a replacement from the overridable NewMainGantt
 * factory, applies fixed layout and data-field settings, subscribes the form's handlers to each
 * event it uses, and puts the new control back at the child index the old one held. The boolean
 * properties hold no state of their own: each getter and setter goes straight to one button field,
 * so those fields must already be assigned before any property is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SyncPlanLite
{
    /// <summary>
    /// Smart Gantt Form 콤포넌트 Desc Class
    /// </summary>    
    public partial class SmartGanttForm
    {
        /// <summary>
        /// mianGantt 초기화 설정
        /// </summary>
        protected virtual void ConfigureMainGantt()
        {
            // The position is read before removal because it is lost once the control leaves the
            // collection; the SetChildIndex call at the end uses it to put the replacement in the
            // same slot. If mainGantt is not in ganttPanel, IndexOf returns -1, Remove does
            // nothing, and SetChildIndex with -1 moves the new control to the end of the
            // collection.
            int ix = ganttPanel.Controls.IndexOf(mainGantt);
            // Detaching before Dispose keeps ganttPanel from holding a child that is about to be
            // released.
            ganttPanel.Controls.Remove(mainGantt);
            // The old instance is disposed here and the field is overwritten just below, so any
            // other reference still kept to the previous mainGantt now points at a disposed
            // control and must not be used.
            mainGantt.Dispose();
            // Every setting and subscription below applies to whatever NewMainGantt returns, so a
            // derived form that overrides the factory gets the same configuration on its own
            // GanttControl subtype. The result is dereferenced at once, so the factory must not
            // return null.
            mainGantt = NewMainGantt();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartGanttForm));
            mainGantt.AllowDrop = true;
            mainGantt.ContextPoint = new System.Drawing.Point(0, 0);
            // With Dock set to Fill, the Location and Size assigned further down are replaced by
            // the panel's layout once the control is added. The area it fills is what remains
            // after its docked siblings, and that depends on its child index.
            mainGantt.Dock = System.Windows.Forms.DockStyle.Fill;            
            // The four index properties set in this block (EndTimeIndex, NodeEndIndex,
            // NodeStartIndex, StartTimeIndex) all start from 0 on the fresh instance.
            mainGantt.EndTimeIndex = 0;
            mainGantt.Location = new System.Drawing.Point(0, 84);
            mainGantt.Margin = new System.Windows.Forms.Padding(6);
            mainGantt.Name = "mainGantt";
            // NodeEndField and NodeStartField are plain strings, so they must match the field
            // names in the node data exactly. A rename of TeardownEndTime or PrepareStartTime in
            // the data is not caught at compile time.
            mainGantt.NodeEndField = "TeardownEndTime";
            mainGantt.NodeEndIndex = 0;
            mainGantt.NodeStartField = "PrepareStartTime";
            mainGantt.NodeStartIndex = 0;
            mainGantt.RightClickPoint = new System.Drawing.Point(0, 0);
            mainGantt.Size = new System.Drawing.Size(2862, 967);
            mainGantt.StartTimeIndex = 0;
            mainGantt.TabIndex = 113;
            // The subscriptions are made again on every call because the replacement is a new
            // object, and handlers attached to the disposed instance do not carry over. These
            // first two use delegate types declared on GanttControl itself.
            mainGantt.VcNodeModifying += new SyncPlanLite.view.control.gantt.GanttControl.NodeModifyingEventHandler(MainGantt_VcNodeModifying);
            mainGantt.VcNodeModified += new SyncPlanLite.view.control.gantt.GanttControl.NodeModifiedEventHandler(MainGantt_VcNodeModified);
            // The menu events come in two delegate shapes: the DevExpress ItemClickEventHandler,
            // and delegate types declared on BaseNodeMenuGantt for items that pass their own
            // argument types.
            mainGantt.ActivityCampaignDivisionMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityCampaignDivisionMenuClick);
            mainGantt.ActivityCampaignMergeMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityCampaignMergeMenuClick);
            mainGantt.ActivityCropMenuClick += new view.control.gantt.BaseNodeMenuGantt.ActivityCropMenuClickEventHandler(this.MainGantt_ActivityCropMenuClick);
            mainGantt.ActivityDeleteMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.Gantt_ActivityDeleteMenuClick);
            mainGantt.ActivityDivisionMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityDivisionMenuClick);
            mainGantt.ActivityEditMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityEditMenuClick);
            mainGantt.ActivityFilterMenuClick += new view.control.gantt.BaseNodeMenuGantt.ActivityFilterMenuClickEventHandler(this.MainGantt_ActivityFilterMenuClick);
            mainGantt.ActivityMergeCriterionMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityMergeCriterionMenuClick);
            mainGantt.ActivityMergeMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityMergeMenuClick);
            mainGantt.ActivityMergeTargetMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityMergeTargetMenuClick);
            mainGantt.ActivityQuantityMoveMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityQuantityMoveMenuClick);
            mainGantt.ActivityUnassignedMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityUnassignedMenuClick);
            mainGantt.BreakCalendarEditMenuClick += new view.control.gantt.BaseNodeMenuGantt.BreakCalendarEditMenuClickEventHandler(this.MainGantt_BreakCalendarEditMenuClick);
            // The add event reuses the BreakCalendarEditMenuClickEventHandler delegate type, so
            // MainGantt_BreakCalendarAddMenuClick must keep the same signature as the edit handler
            // above it.
            mainGantt.BreakCalendarAddMenuClick += new view.control.gantt.BaseNodeMenuGantt.BreakCalendarEditMenuClickEventHandler(this.MainGantt_BreakCalendarAddMenuClick);
            mainGantt.ActivityBatchSelectMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityBatchSelectMenuClick);
            mainGantt.ActivitySwitchMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivitySwitchMenuClick);
            mainGantt.ActivityFixedMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityFixedMenuClick);
            mainGantt.ActivityUnfixedMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityUnfixedMenuClick);
            mainGantt.ActivityPreviousFixedMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityPreviousFixedMenuClick);
            mainGantt.ActivityPreviousUnfixedMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityPreviousUnfixedMenuClick);
            mainGantt.PasteMenuClick += new view.control.gantt.BaseNodeMenuGantt.PasteMenuClickEventHandler(this.MainGanttPasteMenuClick);
            mainGantt.ResourceQuantityEditMenuClick += new view.control.gantt.BaseNodeMenuGantt.ResourceQuantityEditMenuClickEventHandler(this.MainGantt_ResourceQuantityEditMenuClick);
            mainGantt.ResourceNoAutoPlanEditMenuClick += new view.control.gantt.BaseNodeMenuGantt.ResourceNoAutoPlanEditMenuClickEventHandler(this.MainGantt_ResourceNoAutoPlanEditMenuClick);
            mainGantt.ResourceFilterMenuClick += new view.control.gantt.BaseNodeMenuGantt.ResourceFilterMenuClickEventHandler(this.MainGantt_ResourceFilterMenuClick);
            mainGantt.ActivityChangeBomCoItemMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityChangeBomCoItemMenuClick);
            mainGantt.DailyWorktimeMenuClick += new view.control.gantt.BaseNodeMenuGantt.DailyWorktimeMenuClickEventHandler(this.MainGantt_DailyWorktimeMenuClick);
            // The delete event likewise reuses DailyWorktimeMenuClickEventHandler, so both daily
            // worktime handlers share one signature.
            mainGantt.DailyWorktimeDeleteMenuClick += new view.control.gantt.BaseNodeMenuGantt.DailyWorktimeMenuClickEventHandler(this.MainGantt_DailyWorktimeDeleteMenuClick);
            mainGantt.ActivityStartShiftMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityStartShiftMenuClick);
            mainGantt.ActivityFixedStartShiftMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityFixedStartShiftMenuClick);
            mainGantt.ActivityChangeItemCodeMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityChangeItemCodeMenuClick);
            mainGantt.ActivityApprovalStatusMenuClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MainGantt_ActivityApprovalStatusMenuClick);           
            // From here on the events are declared on NETRONIC.XGantt.VcGantt and use that
            // library's handler types. A handler whose parameters drift from those delegates stops
            // this method from compiling.
            mainGantt.VcComponentScrolling += new NETRONIC.XGantt.VcGantt.VcComponentScrollingEventHandler(this.Gantt_VcComponentScrolling);
            mainGantt.VcDateLineModified += new NETRONIC.XGantt.VcGantt.VcDateLineModifiedEventHandler(this.Gantt_VcDateLineModified);
            mainGantt.VcDateLineModifying += new NETRONIC.XGantt.VcGantt.VcDateLineModifyingEventHandler(this.Gantt_VcDateLineModifying);
            mainGantt.VcDiagramHorizontalScrolled += new NETRONIC.XGantt.VcGantt.VcDiagramHorizontalScrolledEventHandler(this.MainGantt_VcDiagramHorizontalScrolled);
            mainGantt.VcDiagramLeftClicking += new NETRONIC.XGantt.VcGantt.VcDiagramLeftClickingEventHandler(this.Gantt_VcDiagramLeftClicking);
            mainGantt.VcErrorOccuring += new NETRONIC.XGantt.VcGantt.VcErrorOccuringEventHandler(this.Gantt_ErrorOccuring);
            mainGantt.VcGroupLeftClicking += new NETRONIC.XGantt.VcGantt.VcGroupLeftClickingEventHandler(this.MainGantt_VcGroupLeftClicking);
            mainGantt.VcGroupsMarked += new NETRONIC.XGantt.VcGantt.VcGroupsMarkedEventHandler(this.MainGantt_VcGroupMarked);
            mainGantt.VcInteractionModeChanging += new NETRONIC.XGantt.VcGantt.VcInteractionModeChangingEventHandler(this.Gantt_VcInteractionModeChanging);
            mainGantt.VcNodeCreating += new NETRONIC.XGantt.VcGantt.VcNodeCreatingEventHandler(this.MainGantt_VcNodeCreating);
            mainGantt.VcNodeDeleted += new NETRONIC.XGantt.VcGantt.VcNodeDeletedEventHandler(this.Gantt_VcNodeDeleted);
            mainGantt.VcNodeDeleting += new NETRONIC.XGantt.VcGantt.VcNodeDeletingEventHandler(this.MainGantt_VcNodeDeleting);
            mainGantt.VcNodeLeftClicking += new NETRONIC.XGantt.VcGantt.VcNodeLeftClickingEventHandler(this.MainGantt_VcNodeLeftClicking);
            mainGantt.VcNodeLeftDoubleClicking += new NETRONIC.XGantt.VcGantt.VcNodeLeftDoubleClickingEventHandler(this.Gantt_VcNodeLeftDoubleClicking);
            mainGantt.VcNodeResizeStarting += new NETRONIC.XGantt.VcGantt.VcNodeResizeStartingEventHandler(this.MainGantt_VcNodeResizeStarting);
            mainGantt.VcNodesMarked += new NETRONIC.XGantt.VcGantt.VcNodesMarkedEventHandler(this.Gantt_VcNodesMarked);
            mainGantt.VcObjectDrawn += new NETRONIC.XGantt.VcGantt.VcObjectDrawnEventHandler(this.MainGantt_VcObjectDrawn);
            mainGantt.VcTableColumnWidthChanged += new NETRONIC.XGantt.VcGantt.VcTableColumnWidthChangedEventHandler(this.MainGantt_VcTableColumnWidthChanged);
            mainGantt.VcTableWidthChangingEx += new NETRONIC.XGantt.VcGantt.VcTableWidthChangingExEventHandler(this.Gantt_VcTableWidthChangingEx);
            mainGantt.VcTimeScaleSectionRescaling += new NETRONIC.XGantt.VcGantt.VcTimeScaleSectionRescalingEventHandler(this.Gantt_VcTimeScaleSectionRescaling);
            mainGantt.VcToolTipTextSupplying += new NETRONIC.XGantt.VcGantt.VcToolTipTextSupplyingEventHandler(this.MainGantt_VcToolTipTextSupplying);
            mainGantt.VcZoomFactorModified += new NETRONIC.XGantt.VcGantt.VcZoomFactorModifiedEventHandler(this.Gantt_VcZoomFactorModified);
            // These last four are ordinary .NET events. ArrowKeyClick passes a GanttArrowDirection
            // as its argument, EscapeKeyClick and ViewJumping pass EventArgs, and MouseMove uses
            // the standard WinForms MouseEventHandler.
            mainGantt.EscapeKeyClick += new EventHandler(this.Gantt_EscapeKeyClick);
            mainGantt.ArrowKeyClick += new EventHandler<view.control.gantt.GanttArrowDirection>(this.MainGantt_ArrowKeyClick);
            mainGantt.ViewJumping += new EventHandler(this.MainGantt_ViewJumping);
            mainGantt.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainGantt_MouseMove);
            // The control has to be in the collection before SetChildIndex can move it, so the Add
            // must come first. Add places it as the last child.
            ganttPanel.Controls.Add(mainGantt);
            // Child order decides docking order, so the original slot is restored. Example:
            // children [mainGantt, toolbar] give ix = 0. After Remove the list is [toolbar], Add
            // makes [toolbar, mainGantt], and SetChildIndex(mainGantt, 0) restores [mainGantt,
            // toolbar]. Left at the end, the Fill control would be laid out before its docked
            // siblings and take the whole panel.
            ganttPanel.Controls.SetChildIndex(mainGantt, ix);            
        }

        /// <summary>
        /// mianGantt 초기화 설정
        /// </summary>
        protected virtual view.control.gantt.GanttControl NewMainGantt()
        {
            // Default factory, called only from ConfigureMainGantt, which applies all settings and
            // events afterwards. An override only needs to construct the instance and may return a
            // class derived from GanttControl.
            return new view.control.gantt.GanttControl();
        }

        #region 상단 버튼 관련 공개 속성

        /// <summary>
        /// 조회 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("조회 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool SearchBtnVisible
        {
            // No backing field is kept: the getter returns searchBtn's own Visible at that moment,
            // so a change made directly on the button elsewhere shows up here too.
            // Browsable(false) and DesignerSerializationVisibility.Hidden keep the property out of
            // the property grid and out of generated designer code, so it only takes effect when
            // set from code at run time.
            get { return this.searchBtn.Visible; }
            set { this.searchBtn.Visible = value; }
        }

        /// <summary>
        /// 시나리오 선택 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("시나리오 선택 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool SelectScenarioBtnVisible
        {
            // The pattern is the same here: setting false hides only selectScenarioBtn and leaves
            // the separate OpenLatestScenarioBtnVisible switch as it was.
            get { return this.selectScenarioBtn.Visible; }
            set { this.selectScenarioBtn.Visible = value; }
        }

        /// <summary>
        /// 최신 시나리오 열기 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("최신 시나리오 열기 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool OpenLatestScenarioBtnVisible
        {
            // Each switch acts on exactly one field, openLatestScenarioBtn here. There is no
            // grouping, so hiding a set of buttons means setting each property in turn.
            get { return this.openLatestScenarioBtn.Visible; }
            set { this.openLatestScenarioBtn.Visible = value; }
        }

        /// <summary>
        /// 저장 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("저장 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool SaveBtnVisible
        {
            get { return this.saveBtn.Visible; }
            // This changes only whether saveBtn is shown. Nothing else about the button is touched
            // here.
            set { this.saveBtn.Visible = value; }
        }

        /// <summary>
        /// 시나리오 확정 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("시나리오 확정 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ScenarioConfirmBtnVisible
        {
            get { return this.scenarioConfirmBtn.Visible; }
            // scenarioConfirmBtn and the publish button below have separate switches, so either
            // one can be shown while the other is hidden.
            set { this.scenarioConfirmBtn.Visible = value; }
        }

        /// <summary>
        /// 시나리오 배포 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("시나리오 배포 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ScenarioPublishBtnVisible
        {
            get { return this.scenarioPublishBtn.Visible; }
            set { this.scenarioPublishBtn.Visible = value; }
        }

        /// <summary>
        /// 취소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("취소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool UndoBtnVisible
        {
            get { return this.undoBtn.Visible; }
            // undoBtn and redoBtn are toggled independently of each other. Keeping the pair
            // consistent is up to the caller.
            set { this.undoBtn.Visible = value; }
        }

        /// <summary>
        /// 다시 실행 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("다시 실행 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool RedoBtnVisible
        {
            get { return this.redoBtn.Visible; }
            set { this.redoBtn.Visible = value; }
        }


        /// <summary>
        /// 작업 재계산 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 재계산 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityRefreshBtnVisible
        {
            get { return this.activityRefreshBtn.Visible; }
            set { this.activityRefreshBtn.Visible = value; }
        }

        /// <summary>
        /// 자동 스케줄 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("자동 스케줄 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ScheduleBtnVisible
        {
            get { return this.scheduleBtn.Visible; }
            // scheduleBtn and rescheduleBtn sit behind separate fields and separate switches, so
            // hiding one does not hide the other.
            set { this.scheduleBtn.Visible = value; }
        }

        /// <summary>
        /// 리스케줄 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("리스케줄 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool RescheduleBtnVisible
        {
            get { return this.rescheduleBtn.Visible; }
            set { this.rescheduleBtn.Visible = value; }
        }

        /// <summary>
        /// 줌인 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("줌인 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomInBtnVisible
        {
            get { return this.zoomInBtn.Visible; }
            // Each zoom switch touches only its own button. Hiding zoomInBtn leaves zoomOutBtn and
            // zoomInitBtn as they are.
            set { this.zoomInBtn.Visible = value; }
        }

        /// <summary>
        /// 줌아웃 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("줌아웃 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomOutBtnVisible
        {
            get { return this.zoomOutBtn.Visible; }
            set { this.zoomOutBtn.Visible = value; }
        }

        /// <summary>
        /// 기본 배율 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("기본 배율 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomInitBtnVisible
        {
            get { return this.zoomInitBtn.Visible; }
            set { this.zoomInitBtn.Visible = value; }
        }

        /// <summary>
        /// 폭 확대 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("폭 확대 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomInTimeBtnVisible
        {
            get { return this.zoomInTimeBtn.Visible; }
            // The width pair, zoomInTimeBtn and zoomOutTimeBtn, is toggled one button at a time,
            // the same as the overall zoom buttons.
            set { this.zoomInTimeBtn.Visible = value; }
        }

        /// <summary>
        /// 폭 축소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("폭 축소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomOutTimeBtnVisible
        {
            get { return this.zoomOutTimeBtn.Visible; }
            set { this.zoomOutTimeBtn.Visible = value; }
        }

        /// <summary>
        /// 높이 확대 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("높이 확대 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomInHeightBtnVisible
        {
            get { return this.zoomInHeightBtn.Visible; }
            // The height pair, zoomInHeightBtn and zoomOutHeightBtn, follows the same
            // one-property-per-button rule.
            set { this.zoomInHeightBtn.Visible = value; }
        }

        /// <summary>
        /// 높이 축소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("높이 축소 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ZoomOutHeightBtnVisible
        {
            get { return this.zoomOutHeightBtn.Visible; }
            set { this.zoomOutHeightBtn.Visible = value; }
        }

        /// <summary>
        /// 이전 날짜로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("이전 날짜로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool MovePreviousDayBtnVisible
        {
            get { return this.movePreviousDayBtn.Visible; }
            // The three date-navigation switches (movePreviousDayBtn, moveNextDayBtn,
            // moveTodayBtn) are likewise independent of each other.
            set { this.movePreviousDayBtn.Visible = value; }
        }

        /// <summary>
        /// 다음날로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("다음날로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool MoveNextDayBtnVisible
        {
            get { return this.moveNextDayBtn.Visible; }
            set { this.moveNextDayBtn.Visible = value; }
        }

        /// <summary>
        /// 오늘로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("오늘로 이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool MoveTodayBtnVisible
        {
            get { return this.moveTodayBtn.Visible; }
            set { this.moveTodayBtn.Visible = value; }
        }

        /// <summary>
        /// 권한 정보 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("권한 정보 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool DataAccessRightBtnVisible
        {
            get { return this.dataAccessRightBtn.Visible; }
            // dataAccessRightBtn and accessUserListBtn, the last two top-bar switches, use the
            // same direct pass-through to the button field.
            set { this.dataAccessRightBtn.Visible = value; }
        }

        /// <summary>
        /// 접속 정보 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("접속 정보 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool AccessUserListBtnVisible
        {
            get { return this.accessUserListBtn.Visible; }
            set { this.accessUserListBtn.Visible = value; }
        }

        #endregion

        #region 작업 우클릭시 메뉴 관련 공개 속성 

        /// <summary>
        /// 작업 편집 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 편집 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityEditBtnVisible
        {
            get { return this.activityEditBtn.Visible; }
            // From here on the switches are for the node right-click menu items. They change
            // visibility only and add or remove no event subscriptions.
            set { this.activityEditBtn.Visible = value; }
        }

        /// <summary>
        /// 작업 삭제 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 삭제 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityDeleteBtnVisible
        {
            get { return this.activityDeleteBtn.Visible; }
            // Hiding activityDeleteBtn changes only whether the item is shown. Nothing about the
            // button's handlers changes here.
            set { this.activityDeleteBtn.Visible = value; }
        }

        /// <summary>
        /// 작업 미할당 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 미할당 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityUnassignedBtnVisible
        {
            get { return this.activityUnassignedBtn.Visible; }
            set { this.activityUnassignedBtn.Visible = value; }
        }

        /// <summary>
        /// 물량이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("물량이동 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityQuantityMoveBtnVisible
        {
            get { return this.activityQuantityMoveBtn.Visible; }
            // activityQuantityMoveBtn is toggled on its own, with no effect on the division or
            // merge items.
            set { this.activityQuantityMoveBtn.Visible = value; }
        }

        /// <summary>
        /// 작업 분할 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 분할 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityDivisionBtnVisible
        {
            get { return this.activityDivisionBtn.Visible; }
            set { this.activityDivisionBtn.Visible = value; }
        }

        /// <summary>
        /// 작업 병합 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("작업 병합 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityMergeBtnVisible
        {
            get { return this.activityMergeBtn.Visible; }
            // activityMergeBtn, activityMergeCriterionBtn and activityMergeTargetBtn each have
            // their own switch, so any mix of them can be shown.
            set { this.activityMergeBtn.Visible = value; }
        }

        /// <summary>
        /// 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityMergeCriterionBtnVisible
        {
            // The summary above names no button. The field read and written here is
            // activityMergeCriterionBtn.
            get { return this.activityMergeCriterionBtn.Visible; }
            set { this.activityMergeCriterionBtn.Visible = value; }
        }

        /// <summary>
        /// 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityMergeTargetBtnVisible
        {
            // The field behind this switch is activityMergeTargetBtn, even though the summary
            // above names no button.
            get { return this.activityMergeTargetBtn.Visible; }
            set { this.activityMergeTargetBtn.Visible = value; }
        }

        /// <summary>
        /// 버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("버튼이 표시되는지 여부를 나타내는 값을 가져오거나 설정합니다.")]
        [Category("Visible")]
        public bool ActivityFilterBtnVisible
        {
            // Reading goes through activityFilterBtn.Visible, while the setter below writes the
            // Visibility property instead.
            get { return this.activityFilterBtn.Visible; }
            // The bool is mapped onto the DevExpress BarItemVisibility enum: true sets Always and
            // false sets Never.
            set { this.activityFilterBtn.Visibility = value == true ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never; }
        }
        #endregion

    }
}
