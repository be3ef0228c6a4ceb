/*
 * Runs the ribbon's detail-chart toggles (load histogram, inventory, human, sub-resource, S-curve,
 * resource-usage grid, custom chart) and the curve and human-resource pickers. It does this
 * through an IChartHost, which supplies every control, the model, the selection lists and the
 * refresh calls. Each toggle handler follows the same path: on uncheck it only updates aux
 * visibility; on check it refuses while chart data is being recalculated, shows the matching
 * filter groups, clears the sibling toggles, recalculates model data if the model asks for it, and
 * refreshes the SyncGantt aux chart. The host's LoadingDetailChartData flag is the shared state
 * that keeps a second recalculation from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using DevExpress.XtraBars;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using NLog;

namespace SyncPlanLite.modules.chart
{
    /// <summary>
    /// 상세 차트(히스토그램/재고/인력/부설비) BarItem 콜백 + 전환·갱신 로직.
    /// </summary>
    internal sealed class ChartModule
    {
        /// <summary>
        /// Entries are written under the SmartGanttForm logger name, so that logger's configuration
        /// controls whether the debug timing below appears.
        /// </summary>
        private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

        /// <summary>
        /// Every control, model and refresh call in this class is reached through this host; none
        /// is held locally.
        /// </summary>
        private readonly IChartHost _host;

        public ChartModule(IChartHost host)
        {
            _host = host;
        }

        #region UI 가시성

        /// <summary>Curve 조회(재고 차트) 필터 컨트롤 표시 여부.</summary>
        public void SetVisibleCurveFilter(bool visible)
        {
            // A group is shown only when the caller asks for it and the system ribbon
            // configuration allows it, so config can hide the controls even while the inventory
            // chart is on.
            _host.CurveSearchGroup.Visible = visible && _host.SystemConfig.Ribbon.CurveSearchGroupVisible;
            _host.CalcInvBtn.Visible = visible && _host.SystemConfig.Ribbon.CalcInvBtnVisible;
            // Enabled follows only the caller's flag, not the config, so a config-hidden
            // CalcInvBtn is still enabled whenever the filter is requested.
            _host.CurveLabel.Enabled = visible;
            _host.CurveText.Enabled = visible;
            _host.CurveSearchBtn.Enabled = visible;
            _host.CurveRemoveBtn.Enabled = visible;
            _host.CalcInvBtn.Enabled = visible;
        }

        /// <summary>인력차트 필터 컨트롤 표시 여부.</summary>
        public void SetVisibleHumanResourceFilter(bool visible)
        {
            _host.HumanResourceGroup.Visible = visible;
            _host.HumanResourceGroup.Enabled = visible;
        }

        /// <summary>상세 차트 계산(데이터 재계산) 중 여부. 진행 중이면 안내 표시.</summary>
        public bool LoadingHistogram()
        {
            // The notification is a side effect; callers use the returned flag to undo the user's
            // check, so the button snaps back off while a recalculation runs.
            if (_host.LoadingDetailChartData)
            {
                _host.PopupInformationNotification("CalculatingChartData");
            }
            return _host.LoadingDetailChartData;
        }

        #endregion

        #region 상세차트 콜백

        /// <summary>로드(히스토그램) 차트 버튼 클릭.</summary>
        public void HistogramBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            // The busy check applies only when turning the chart on; turning it off is always
            // allowed.
            if (item.Checked && _host.LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            if (item.Checked)
            {
                // Siblings are cleared before recalculating because RecalcDetailChartData
                // recalculates only the first checked chart in the order inventory, human,
                // histogram, sub-resource. An inventory button still checked here would be
                // recalculated instead of the histogram.
                _host.UncheckDetailChartButtons(item);
                if (_host.Model.NeedRecalcHistogram())
                {
                    _host.RecalcDetailChartData();
                }

                _host.RefreshSyncGanttAuxChart();
            }
            else
            {
                _host.UpdateSyncGanttAuxVisibility();
            }
        }

        /// <summary>이차원 뷰(VTV) 차트 버튼 클릭.</summary>
        public void DetailViewBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            _host.VisibleRibbonPage();
        }

        /// <summary>재고차트 버튼 클릭.</summary>
        public void InvChartBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            bool pressed = item.Checked;

            // Unchecking is handled before the busy check, so the user can always close the chart,
            // and the inventory grid panel closes with it if its toggle is on.
            if (!pressed)
            {
                if (_host.InvGridToggleSwitch.Checked)
                {
                    _host.HideInvGridPanel();
                }
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }

            if (_host.LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            // Only the inventory chart shows the recalc and curve-search groups; the
            // human-resource group is hidden so two filter sets never show together.
            _host.RecalcRibbonPageGroup.Visible = true;
            _host.CurveSearchGroup.Visible = true;
            _host.HumanResourceGroup.Visible = false;

            if (_host.InvGridToggleSwitch.Checked)
            {
                _host.ShowInvGridPanel();
            }

            _host.SetVisibleCurveFilter(pressed);
            _host.UncheckDetailChartButtons(item);
            _host.RefreshSyncGanttAuxChart();

            // This message comes after the refresh, so the chart is already shown when the user is
            // asked to pick items.
            if (_host.IsInventoryProjectionRestricted())
            {
                _host.PopupInformationNotification("InventoryChartSelectItemMsg");
            }
        }

        /// <summary>인력차트 버튼 클릭.</summary>
        public void HumanChartBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;
            bool isChecked = item.Checked;

            if (!isChecked)
            {
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }

            if (_host.LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            _host.RecalcRibbonPageGroup.Visible = false;
            _host.CurveSearchGroup.Visible = false;
            _host.HumanResourceGroup.Visible = true;
            // The human filter needs both the check and the ribbon config flag, so config can hide
            // it even with the chart on.
            _host.SetVisibleHumanResourceFilter(isChecked && _host.SystemConfig.Ribbon.HumanResourceGroupVisible);

            // Unlike the histogram and sub-resource handlers, this recalculation runs before the
            // sibling buttons are cleared.
            if (_host.Model.NeedRecalcHumanChart())
            {
                _host.RecalcDetailChartData();
            }

            _host.UncheckDetailChartButtons(item);

            _host.RefreshSyncGanttAuxChart();
        }

        /// <summary>부설비차트 버튼 클릭.</summary>
        public void SubResourceChartBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;

            if (!item.Checked)
            {
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }

            if (_host.LoadingHistogram())
            {
                item.Checked = false;
                return;
            }

            _host.RecalcRibbonPageGroup.Visible = false;
            _host.CurveSearchGroup.Visible = false;
            _host.HumanResourceGroup.Visible = false;
            _host.UncheckDetailChartButtons(item);

            if (_host.Model.NeedRecalcSubResourceChart())
            {
                _host.RecalcDetailChartData();
            }

            _host.RefreshSyncGanttAuxChart();
        }

        /// <summary>S-Curve 차트 버튼 클릭.</summary>
        public void SCurveChartBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            PermissionBarCheckItem item = (PermissionBarCheckItem)sender;

            // S-curve has no busy check and no model recalculation; it shows no filter groups and
            // only refreshes the aux chart.
            if (!item.Checked)
            {
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }

            _host.RecalcRibbonPageGroup.Visible = false;
            _host.CurveSearchGroup.Visible = false;
            _host.HumanResourceGroup.Visible = false;
            _host.UncheckDetailChartButtons(item);

            _host.RefreshSyncGanttAuxChart();
        }

        /// <summary>
        /// Resource-usage grid toggle: same flow as the S-curve, with no busy check and no
        /// recalculation.
        /// </summary>
        public void ResourceUsageGridBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            var item = (PermissionBarCheckItem)sender;
            if (!item.Checked)
            {
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }
            _host.RecalcRibbonPageGroup.Visible = false;
            _host.CurveSearchGroup.Visible = false;
            _host.HumanResourceGroup.Visible = false;

            _host.UncheckDetailChartButtons(item);
            _host.RefreshSyncGanttAuxChart();
        }

        /// <summary>다른 상세 차트 버튼을 모두 해제.</summary>
        public void UncheckDetailChartButtons(BarCheckItem currentBtn)
        {
            // Only BarCheckItem links in the detail-chart group are touched, and they are matched
            // by reference, so plain buttons in the group and the clicked item keep their state.
            foreach (BarItemLink link in _host.DetailChartRibbonPageGroup.ItemLinks.Cast<BarItemLink>())
            {
                if (link.Item is BarCheckItem checkItem && checkItem != currentBtn)
                {
                    checkItem.Checked = false;
                }
            }
        }

        /// <summary>재고 차트 Curve 조회 버튼.</summary>
        public void CurveSearchBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            Dictionary<KeyValuePair<string, string>, bool> dic = new Dictionary<KeyValuePair<string, string>, bool>();
            // The search text in CurveText filters which item codes are offered in the dialog: the
            // text typed in its editor (EditValue, which the form clears), not the item's caption.
            foreach (KeyValuePair<string, string> iCode in _host.Model.LoadItemCodes(Convert.ToString(_host.CurveText.EditValue)))
            {
                // An item is preselected when its code (the pair's Key) is already in
                // SelectedItems; the pair's Value plays no part in matching.
                string curveName = iCode.Key;
                bool isSelected = false;
                if (_host.SelectedItems.Contains(curveName))
                {
                    isSelected = true;
                }
                // Add throws if LoadItemCodes yields the same code/value pair twice.
                dic.Add(iCode, isSelected);
            }
            using (ChartSelectListForm grid = new ChartSelectListForm(_host.TextExtender, dic, false))
            {
                if (grid.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Dictionary<KeyValuePair<string, string>, bool>.KeyCollection grids = grid.GridData.Keys;
                    // Every key in GridData becomes selected, whatever its bool value. For
                    // example, {("A","a"):true, ("B","b"):false} gives SelectedItems = ["A","B"].
                    // Cancelling leaves the previous selection untouched.
                    _host.SelectedItems = grids.Select<KeyValuePair<string, string>, string>(p => p.Key).ToList<string>();
                    _host.RefreshSyncGanttSelectionFilter();
                }
            }
        }

        /// <summary>재고 차트 Curve 제거 버튼.</summary>
        public void CurveRemoveBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            // A new empty list replaces the selection rather than clearing the old one, and the
            // selection filter is refreshed right away.
            _host.SelectedItems = new List<string>();
            _host.RefreshSyncGanttSelectionFilter();
        }

        /// <summary>인력차트 인력 조회 버튼.</summary>
        public void HumanResourceSearchBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            Dictionary<KeyValuePair<string, string>, bool> dic = new Dictionary<KeyValuePair<string, string>, bool>();
            // With no Gantt node selected, every human-resource group is offered. A group is
            // preselected when its curve name is already in SelectedCurves.
            if (_host.SyncGanttView.IsEmptySelectNodeIds())
            {
                // 선택 노드 없음 — 모든 인력 그룹 포함
                dic = _host.Model.HumanResources.ToDictionary(
                    a => a.Key,
                    a => _host.SelectedCurves.Contains(Boh.GetCurveName(a.Key)));
            }
            else
            {
                // Only the first selected node counts; if its activity is not found, the dialog
                // opens with an empty list.
                Activity? activity = _host.Model.GetActivityById(_host.SyncGanttView.GetFirstSelectNodeId());
                if (activity != null)
                {
                    // Only BOH rows whose ResourceCode equals the activity's own are offered,
                    // keyed by (DivisionCode, SkillCode). Two rows with the same pair make Add
                    // throw.
                    Boh[] arr = activity.Bohs.Where<Boh>(b => b.ResourceCode == activity.ResourceCode).ToArray<Boh>();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        KeyValuePair<string, string> key = new KeyValuePair<string, string>(arr[i].DivisionCode, arr[i].SkillCode);
                        bool isSelected = false;
                        if (_host.SelectedCurves.Contains(Boh.GetCurveName(key)))
                        {
                            isSelected = true;
                        }
                        dic.Add(key, isSelected);
                    }
                }
            }
            using (ChartSelectListForm grid = new ChartSelectListForm(_host.TextExtender, dic, true))
            {
                if (grid.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // As in the curve search, all GridData keys are taken, whatever their bool
                    // values. The same keys are turned into Gantt human codes for the bar filter.
                    _host.SelectedCurves = grid.GridData.Select(a => Boh.GetCurveName(a.Key)).ToList();
                    _host.SyncGanttView?.ApplyHumanResourceFilter(_host.ToSyncGanttHumanCodes(grid.GridData.Keys));
                }
            }
        }

        /// <summary>인력 조회 그룹키(분류/Skill)를 SyncGantt 활동 바 항목 그대로의 인력 코드로 변환한다.</summary>
        public List<string> ToSyncGanttHumanCodes(IEnumerable<KeyValuePair<string, string>> groupKeys)
        {
            var codes = new List<string>();
            foreach (var key in groupKeys)
            {
                // Group keys missing from the model, or holding a null list, are skipped instead
                // of raising.
                if (!_host.Model.HumanResources.TryGetValue(key, out var humans) || humans == null) continue;
                string code = view.control.gantt.sync.mapper.HumanResourceToUsageMapper.ResolveCode(humans);
                // Codes stay in first-seen order without duplicates, and empty codes are dropped.
                // For example, three groups resolving to "H1", "", "H1" give ["H1"].
                if (!string.IsNullOrEmpty(code) && !codes.Contains(code)) codes.Add(code);
            }
            return codes;
        }
        #endregion

        #region 상세차트 갱신

        /// <summary>상세 차트 표시 중이면 재고 그리드 조회 결과를 갱신.</summary>
        public void UpdateDetailView(Activity activity)
        {
            // Nothing runs unless at least one detail chart counted by IsVisibleChart is on.
            if (!_host.IsVisibleChart())
            {
                return;
            }
            if (_host.LoadingHistogram())
            {
                // While data is recalculating, the histogram toggle is switched off, whichever
                // chart is showing.
                _host.HistogramBtn.Checked = false;
                return;
            }
            // Only the inventory grid is searched again, and only when both the inventory chart
            // and its grid toggle are on.
            if (_host.InvChartBtn.Checked && _host.InvGridToggleSwitch.Checked)
            {
                _host.SearchInvGrid();
            }
        }

        /// <summary>상세차트가 하나라도 표시 중인지.</summary>
        public bool IsVisibleChart()
        {
            // S-curve and resource-usage grid are not counted, so with only those on,
            // RecalcDetailChartData and UpdateDetailView do nothing.
            return _host.InvChartBtn.Checked || _host.HumanChartBtn.Checked ||
                   _host.HistogramBtn.Checked || _host.SubResourceChartBtn.Checked || _host.CustomChartBtn.Checked;
        }

        /// <summary>표시 중인 상세차트의 데이터를 재계산.</summary>
        public void RecalcDetailChartData()
        {
            if (!_host.IsVisibleChart())
            {
                return;
            }
            // While this flag is set, LoadingHistogram reports busy, so the toggle handlers refuse
            // to open another chart.
            _host.LoadingDetailChartData = true;

            Stopwatch calcWatch = Stopwatch.StartNew();
            // This label is logged unchanged when no branch matches, for example when only the
            // custom chart is on.
            string chartName = "없음";
            // The branches are exclusive and checked in a fixed order, so only the first checked
            // chart's data is recalculated.
            if (_host.InvChartBtn.Checked)
            {
                _host.Model.RecalcInventoryTrends();
                chartName = "재고";
            }
            else if (_host.HumanChartBtn.Checked)
            {
                _host.Model.RecalcHumanResources();
                chartName = "인력";
            }
            else if (_host.HistogramBtn.Checked)
            {
                _host.Model.RecalcHistogram();
                chartName = "로드";
            }
            else if (_host.SubResourceChartBtn.Checked)
            {
                _host.Model.RecalcSubResourceUsages();
                chartName = "부설비";
            }
            // The timing covers only the model recalculation, not the aux-data refresh that
            // follows.
            _log.Debug("[로드 속도] 차트재계산 {0} - 모델 재계산 {1:F1}ms",
                chartName, calcWatch.Elapsed.TotalMilliseconds);

            // The flag is cleared only after the aux data is refreshed, so the handlers stay
            // blocked until the new data has been pushed.
            _host.RefreshSyncGanttAuxData();
            _host.LoadingDetailChartData = false;
        }
        #endregion

        /// <summary>
        /// Custom chart toggle: same guard and group hiding as the others, but it refreshes aux
        /// data instead of the aux chart.
        /// </summary>
        public void customChartBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
        {
            var item = (PermissionBarCheckItem)sender;
            if (!item.Checked)
            {
                _host.UpdateSyncGanttAuxVisibility();
                return;
            }
            // The custom chart has no recalculation branch; it only refreshes the aux chart with the selection's plan guides.
            if (_host.LoadingHistogram()) { item.Checked = false; return; }
            _host.RecalcRibbonPageGroup.Visible = false;
            _host.CurveSearchGroup.Visible = false;
            _host.HumanResourceGroup.Visible = false;
            _host.UncheckDetailChartButtons(item);
            _host.RefreshSyncGanttAuxData();
        }

        #region 화면 닫기

        public void CloseDetailViews()
        {
            // The floating property panel is put back before the toggles are cleared. The list
            // also clears the grid, property, multi-grid and custom UI buttons, not just the chart
            // toggles.
            _host.CenteredProperty.RestoreFromFloat(true);
            _host.GridViewBtn.Checked = false;
            _host.HistogramBtn.Checked = false;
            _host.InvChartBtn.Checked = false;
            _host.HumanChartBtn.Checked = false;
            _host.SubResourceChartBtn.Checked = false;
            _host.SCurveChartBtn.Checked = false;
            _host.ResourceUsageGridBtn.Checked = false;
            _host.CustomChartBtn.Checked = false;
            _host.PropertyViewBtn.Checked = false;
            _host.ResourcePropertyViewBtn.Checked = false;
            _host.MultiDataGridBtn.Checked = false;
            _host.CustomUIBtn.Checked = false;
        }

        #endregion
    }
}
