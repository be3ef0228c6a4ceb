using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using SyncPlanLite.view.control.ribbon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.modules.hybrid
{
    /// <summary>
    /// 하이브리드 뷰 관련 로직을 SmartGanttForm 본체에서 분리.
    /// 본문은 기존 partial 그대로다.
    /// </summary>
    internal sealed class HybridViewModule
    {
        private static readonly NLog.Logger _log = NLog.LogManager.GetLogger(typeof(SmartGanttForm).FullName);

        private readonly IHybridViewHost _host;

        public HybridViewModule(IHybridViewHost host)
        {
            _host = host;
        }

        public void SetHybridViewToggleSwitch()
        {
            if (_host.SystemConfig?.HybridView == null)
            {
                return;
            }
            // The switch is set with ribbon events suppressed so the stored mode does not trigger
            // the checked-changed handler.
            _host.WithoutRibbonEvent(_host.HybridBarToggleSwitchItem, RibbonEvent.CheckedChanged, () =>
            {
                _host.HybridBarToggleSwitchItem.Checked = _host.SystemConfig.HybridView.GanttViewMode;
            });
        }

        public void InitHybridView()
        {
            if (_host.ConnectHybridView())
            {
                _host.HybridView.InitHybridView(_host.Form);
            }
        }

        public void HybridViewBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            var barCheckItem = sender as PermissionBarCheckItem;
            if (barCheckItem == null)
            {
                return;
            }
            // The page group's enabled state is refreshed for both checking and unchecking.
            _host.SetHybridRibbonPageGroupEnabled();
            if (barCheckItem.Checked)
            {
                // 하이브리드 진입 시 기존 패널 상태를 먼저 보존(상호 노출 방지)
                SnapshotPreHybridStateIfNeeded();
                // Each view is set to the opposite of the hybrid item, so these views and the
                // hybrid view are never on together.
                _host.GridViewBtn.Checked = !barCheckItem.Checked;
                _host.CustomUIBtn.Checked = !barCheckItem.Checked;
                // 다중 데이터 그리드 탭도 하이브리드 하위 뷰이므로 동일하게 끈다.
                // 토글 체크 해제 시 서브그리드/자원용량 패널이 다시 열리는 문제를 막는 용도.
                _host.MultiDataGridBtn.Checked = !barCheckItem.Checked;
                _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked = !barCheckItem.Checked;
                _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked = !barCheckItem.Checked;
                // 인벤토리 그리드 토글 스위치도 하이브리드 모드와 배타적으로 끈다.
                _host.InvGridToggleSwitch.Checked = !barCheckItem.Checked;
                _host.HybridView.OpenTab(barCheckItem.Name);
                _host.SetHybridViewVisible();
            }
            else
            {
                _host.HybridView.CloseTab(barCheckItem.Name);
            }
        }

        public int GetHybridCheckedItemCount()
        {
            // Counts checked check items across every group of the hybrid ribbon page; zero means
            // no hybrid tab is still wanted.
            return _host.HybridRibbonPage.Groups.Sum(group => group.ItemLinks.Count(a => a.Item is BarCheckItem b && b.Checked));
        }

        public void HideHybridView()
        {
            // 아직 체크된 메뉴가 남아 있으면 하이브리드 해제하지 않음
            if (_host.GetHybridCheckedItemCount() != 0)
            {
                return;
            }
            // Layout saving is paused from here until the end so the in-between states are not
            // written to the saved layout.
            _host.HybridView.ResetView();
            _host.HybridViewPanel.Visible = false;
            _host.SaveDockLayoutFlag = false;
            // 아래 Visibility 일괄 변경도 샌드박스 도킹
            // 애니메이션이 번지지 않도록 한 번의 배치 갱신으로 묶어 즉시 반영
            _host.UpdateDockLayoutBegin();
            try
            {
                // 하이브리드 진입 전 상태로 복원 → Load에서 보정한 행 접힘 패널도 정상 복원 가능
                RestorePreHybridPanelVisibilities();
                // 자원용량 패널을 상단으로 고정하지 않고 기본 배치(Bottom)로 되돌린다.
                _host.HybridDockPanel.Dock = DockingStyle.Bottom;
                _host.SaveDockLayout();
                _host.HybridDockPanel.Visibility = DockVisibility.Hidden;
                _host.HybridViewPanel.Visible = false;
                _host.GanttPanelControl.Visible = true;
            }
            finally
            {
                // UpdateDockLayoutEnd sits in finally so a failure inside the batch does not leave
                // the dock manager locked.
                _host.UpdateDockLayoutEnd();
            }
            // 하이브리드에서 복귀한 직후, 다듬어진 기본 레이아웃을 화면에 그리도록 강제 재계산
            _host.Form.BeginInvoke(new Action(() => _host.DockManager1.ForceInitialize()));
            // 어떤 경로로든 간트 탭으로 돌아오거나 하이브리드가 해제되면 도구상자 항목을 복원한다.
            if (_host.PreHybridButtonRestoreActions != null)
            {
                // The list is detached before queuing, so a second hide or a new snapshot cannot
                // run the same restores twice.
                var pendingRestores = _host.PreHybridButtonRestoreActions;
                _host.PreHybridButtonRestoreActions = null;
                _host.Form.BeginInvoke(new Action(() =>
                {
                    foreach (var restore in pendingRestores)
                    {
                        // Each restore is isolated; one failing does not stop the rest, and the
                        // failure is only logged.
                        try { restore(); }
                        catch (Exception ex)
                        {
                            _log.Error($"Pre-hybrid button restore failed: {ex}");
                        }
                    }
                }));
            }
            _host.SaveDockLayoutFlag = true;
        }

        public void HybridBarToggleSwitchItem_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            _host.SetHybridViewVisible();
        }

        public void SetHybridViewVisible()
        {
            //  체크 여부 및 하이브리드 진입 시 기존 패널 상태 보존(상호 노출 방지)
            SnapshotPreHybridStateIfNeeded();
            // Read before the panels change; true keeps the Gantt visible with the hybrid panel
            // docked at the bottom, false fills the screen with the hybrid panel.
            var isCheckedFlag = _host.HybridBarToggleSwitchItem.Checked;
            _host.HybridViewPanel.Visible = true;
            _host.HybridViewPanel.BringToFront();
            _host.HybridView.Visible = true;
            // 버튼 디자인도 체크와 같이 추가
            _host.GridViewBtn.Checked = false;             // 간트
            _host.CustomUIBtn.Checked = false;             // Chart
            _host.MultiDataGridBtn.Checked = false;        // Tabular
            _host.MultiDataGrid.GetBarToggleSwitchItem1().Checked = false;      // table
            _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked = false;      // Component
            _host.InvGridToggleSwitch.Checked = false;     // Inventory
            // 레이아웃 저장 일시 정지(샌드박스에 잘못된 정보 전달 방지)
            _host.SaveDockLayoutFlag = false;

            // LoadDockLayout→Visibility 변경이 프로퍼티 등 패널에 전파돼 배치가 일시적으로 틀어지지
            // 않도록 일괄 갱신으로 묶고, 갱신 종료 시 레이아웃을 반영
            _host.UpdateDockLayoutBegin();
            try 
            {
                // 기존에는 매 체크 변경마다 GridDockPanel/PropertyDockPanel/SubGridDockPanel/
                // ResourcePropertyDockPanel의 Visibility를 Visible로 강제 복원했다. 사용자가 하이브리드 모드에서
                // 간트그리드를 켜 둔 상태로 다른 뷰(Chart/Inventory 등)로 전환될 때 setHybridViewVisible이 연달아
                // 호출되며 간트그리드·속성창이 다시 나타나던 원인이다. 현재의 사용자 가시성을 스냅샷으로 보존해 두고
                // 레이아웃 로드 직후 원상 복원하도록 바꾸어, 간트커브(RowPanel) 등 다른 하위 위젯이 이어서 그려지는
                // 과정은 그대로 두면서 간트/속성 패널은 유지되도록 한다.
                var gridOld = _host.GridDockPanel.Visibility;
                var propOld = _host.PropertyDockPanel.Visibility;
                var subGridOld = _host.SubGridDockPanel.Visibility;
                var resPropOld = _host.ResourcePropertyDockPanel.Visibility;
                _host.LoadDockLayout();
                _host.HybridDockPanel.Visibility = DockVisibility.Visible;
                if (isCheckedFlag) 
                {
                    _host.GanttPanelControl.Visible = true;
                    _host.HybridDockPanel.Dock = DockingStyle.Bottom;
                } 
                else 
                {
                    _host.GanttPanelControl.Visible = false;
                    _host.HybridDockPanel.Dock = DockingStyle.Fill;
                }
                _host.GridDockPanel.Visibility = gridOld;
                _host.PropertyDockPanel.Visibility = propOld;
                _host.SubGridDockPanel.Visibility = subGridOld;
                _host.ResourcePropertyDockPanel.Visibility = resPropOld;
            }
            finally 
            {
                _host.UpdateDockLayoutEnd();
            }
            // Visible false → true 재토글만으로는 DevExpress가 패널 컨테이너 DoubleBuffered
            // 토글이 유발하는 작은 리사이즈 기회를 받지 못해 탭 본문이 재계산되지 않는 경우가 있
            // 다. 도킹 배치가 실제로 끝난 뒤(Invoke) ForceInitialize로 도킹 매니저를 강제 재계산
            // 하여 탭 본문이 즉시 그려지도록 한다.
            _host.Form.BeginInvoke(new Action(() => _host.DockManager1.ForceInitialize()));
            // 다시 레이아웃 저장 활성화
            _host.SaveDockLayoutFlag = true;
        }

        public void ClearHybridView()
        {
            _host.HybridViewPanel.Visible = false;
            _host.GanttPanel.Visible = true;
            _host.HybridView.HybridViewBtnChecked(false);
            // 하이브리드 진입 전 패널 상태로 복원(다른 모듈이 조작한 패널도 정상 복원)
            RestorePreHybridPanelVisibilities();
            // Restore actions are dropped here rather than run, so sign-out does not turn views
            // back on.
            _host.PreHybridButtonRestoreActions = null;
        }

        public bool ConnectHybridView()
        {
            // Hybrid features need both the hybrid view setting and a live web connection.
            return _host.SystemConfig.HybridView.Visible && _host.SystemConfig.Web.IsConnected;
        }

        /// <summary>
        /// 하이브리드에 진입하기 직전 각 위젯의 Visible/Visibility 상태를
        /// 보존한다. 단 1회만 저장하며 이미 비활성화 상태('ON')면 보존을
        /// 덮어쓰지 않는다. <see cref="SetHybridViewVisible"/> 과
        /// <see cref="HideHybridView"/> 가 먼저 호출해 다른 위젯과 상호 노출 방지.
        /// </summary>
        public void SnapshotPreHybridStateIfNeeded()
        {
            // A non-null snapshot means hybrid mode is already on; overwriting it would record the
            // hybrid state as the state before it.
            if (_host.PreHybridPanelVisibilities != null)
            {
                return;   // Ⅱ 이미 저장됨 → 'ON' 상태는 덮어쓰지 않음
            }
            _host.PreHybridPanelVisibilities = new Dictionary<DockPanel, DockVisibility>
            {
                { _host.GridDockPanel, _host.GridDockPanel.Visibility },
                { _host.PropertyDockPanel, _host.PropertyDockPanel.Visibility },
                { _host.SubGridDockPanel, _host.SubGridDockPanel.Visibility },
                { _host.ResourcePropertyDockPanel, _host.ResourcePropertyDockPanel.Visibility },
            };
            var subToggle1 = _host.MultiDataGrid.GetBarToggleSwitchItem1();
            var subToggle2 = _host.MultiDataGrid.GetBarToggleSwitchItem2();
            var preHybridRestores = new List<Action>();
            if (_host.MultiDataGridBtn.Checked)
            {
                // Only buttons checked at snapshot time get a restore, and each restore only turns
                // a button on, never off.
                preHybridRestores.Add(() => _host.MultiDataGridBtn.Checked = true);
            }
            if (_host.GridViewBtn.Checked)
            {
                preHybridRestores.Add(() => _host.GridViewBtn.Checked = true);
            }
            if (_host.CustomUIBtn.Checked)
            {
                preHybridRestores.Add(() => _host.CustomUIBtn.Checked = true);
            }
            if (_host.InvGridToggleSwitch.Checked)
            {
                preHybridRestores.Add(() => _host.InvGridToggleSwitch.Checked = true);
            }
            if (subToggle1.Checked)
            {
                // The toggles are captured in local variables, so the restore acts on these same
                // instances even if the grid hands out different ones later.
                preHybridRestores.Add(() => subToggle1.Checked = true);
            }
            if (subToggle2.Checked)
            {
                preHybridRestores.Add(() => subToggle2.Checked = true);
            }
            _host.PreHybridButtonRestoreActions = preHybridRestores;
        }

        /// <summary>
        /// 하이브리드 진입 직전 스냅샷으로 각 위젯 Visibility 를 복원하고
        /// 스냅샷을 폐기. 다른 모듈이 하이브리드 중 조작한 패널도 자연스럽게
        /// 원상 복원된다. 스냅샷이 없으면 아무 것도 하지 않음.
        /// </summary>
        public void RestorePreHybridPanelVisibilities()
        {
            if (_host.PreHybridPanelVisibilities == null)
            {
                return;
            }
            foreach (var kv in _host.PreHybridPanelVisibilities)
            {
                kv.Key.Visibility = kv.Value;
            }
            // Cleared after use, so the next entry into hybrid mode takes a fresh snapshot.
            _host.PreHybridPanelVisibilities = null;
        }
    }
}
