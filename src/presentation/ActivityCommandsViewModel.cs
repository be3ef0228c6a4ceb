/*
 * Turns activity-editing actions into relay commands that send request objects to a command
 * dispatcher. Each command fetches the current selection, plan session and dispatcher at call
 * time. It then checks the selection: whether anything is selected, how many items, whether the
 * ids exist in the model, and whether any activity is read-only. Problems are reported through
 * session notifications or dialogs, and only a passing selection is dispatched. Merge,
 * PickMergeCriterion and PickMergeTargets share the two merge properties, and each sends a merge
 * as soon as IsMergeable holds, so the criterion and the targets can be picked in either order.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyncPlanLite.application;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.presentation
{
    /// <summary>
    /// 工序（活動）指令區 MVVM View Model：
    /// 將舊版 MainWindow 工具列「工序」區內的工序編輯類動作抽出為
    /// ICommand，每個動作以 IPlanSession（目前方案工作階段）/
    /// IGanttTaskSelection（目前選取狀態）取代舊版直接存取全域
    /// 變數（MainWindow.NbrEditObj / NbrEditObjs / ActivitySelectedCount）
    /// 的作法。Send 出的 Request 內容與舊版對應按鈕送出者等同；
    /// 變更可見 UI 狀態（如「併工序」清單）時與舊版一樣留在本類。
    /// </summary>
    public sealed partial class ActivityCommandsViewModel : ObservableObject
    {
        /// <summary>
        /// These are delegates rather than instances, so each command call gets the dispatcher,
        /// session and selection that are current at that moment; nothing is cached between calls.
        /// </summary>
        private readonly Func<ICommandDispatcher> _dispatcher;
        private readonly Func<IPlanSession> _session;
        private readonly Func<IGanttTaskSelection> _selection;

        public ActivityCommandsViewModel(
            Func<ICommandDispatcher> dispatcher,
            Func<IPlanSession> session,
            Func<IGanttTaskSelection> selection)
        {
            _dispatcher = dispatcher;
            _session = session;
            _selection = selection;
        }

        // 併工序清單狀態（目標工序 / 被合併清單）－屬工廠可見的工具列狀態，
        // 故與舊版 MainWindow 欄位一樣留在 ViewModel 上供 XAML 繫結。
        public Activity MergeCriterion { get; set; }
        public List<Activity> MergeTargets { get; set; }
        /// <summary>
        /// True only when there is at least one target, a criterion is set, and the criterion is
        /// not among the targets by Activity equality; e.g. criterion A with targets [B, C] is
        /// mergeable, but with targets [A, B] it is not.
        /// </summary>
        public bool IsMergeable => MergeTargets is { Count: > 0 } && MergeCriterion is not null
                                   && !MergeTargets.Contains(MergeCriterion);

        [RelayCommand]
        private void Edit()
        {
            var activity = _selection().TargetActivity;
            if (activity is not null)
                _dispatcher().Send(new EditActivity(activity));
        }

        [RelayCommand]
        private void Unassign()
        {
            var selected = _selection().TargetActivities;
            if (selected.Count == 0) return;
            _dispatcher().Send(new UnassignActivities(selected));
        }

        [RelayCommand]
        private void Divide()
        {
            var session = _session();
            // This runs before the empty-selection check, so invoking the command marks the
            // session modified even when nothing is sent afterwards.
            session.SetModified(true); // 拆分視為方案已變更
            var selected = _selection().TargetActivities;
            if (selected.Count == 0) return;
            // Only the first selected activity decides which request is sent: with the config flag
            // on and selection [read-only X, editable Y], the read-only request is sent for both.
            if (session.SystemConfig.ReadOnlyActivityEditable && selected.First().ReadOnly)
                _dispatcher().Send(new DivideReadOnlyActivities(selected));
            else
                _dispatcher().Send(new DivideActivities(selected));
        }

        [RelayCommand]
        private void MoveQuantity()
        {
            var session = _session();
            var selectedIds = _selection().SelectedTaskIds;
            if (selectedIds.Count == 0)
            {
                session.Notifications.Information("NoSelectActivity");
                return;
            }
            // The zero case has already returned, so this branch catches exactly one selected id;
            // moving quantity needs at least two.
            if (selectedIds.Count <= 1)
            {
                session.Notifications.Information("SelectTwoActivityMessage");
                return;
            }
            // Ids not found in the model become null and are dropped by OfType; a single read-only
            // activity among the rest blocks the whole move.
            var selected = selectedIds.Select(id => session.Model.GetActivityById(id!))
                                      .OfType<Activity>().ToList();
            if (selected.Any(a => a.ReadOnly))
            {
                session.Notifications.Information("PlanStartTimeBeforeActivityNotEdit");
                return;
            }
            _dispatcher().Send(new MoveQuantity(selected));
        }

        [RelayCommand]
        private void Merge()
        {
            var session = _session();
            var selection = _selection();
            // The two empty checks give different feedback: a dialog when the selection reports
            // itself empty, and a notification when it has no task ids.
            if (selection.IsEmpty)
            {
                session.Dialogs.Info("PleaseMultiActivitySelectMerge");
                return;
            }

            var selectedIds = selection.SelectedTaskIds;
            if (selectedIds.Count == 0)
            {
                session.Notifications.Information("NoSelectActivity");
                return;
            }

            // The first selected id becomes the criterion and the rest become the targets:
            // selection [A, B, C] gives criterion A and targets [B, C]. With only one item
            // selected, the target list is empty, so SetMergeTargets keeps any targets picked
            // earlier.
            SetMergeCriterion(selectedIds.First());
            SetMergeTargets(selectedIds.Skip(1).ToList());
            if (IsMergeable)
                _dispatcher().Send(new MergeActivities());
        }

        // 併工序工具列：將目前選取的第一個工序設為「目標工序」（舊版
        // btnAddMergeCriterion_Click）；目標與被合併清單都備妥時直接併工序。
        [RelayCommand]
        private void PickMergeCriterion()
        {
            var selectedIds = _selection().SelectedTaskIds;
            if (selectedIds.Count == 0)
            {
                _session().Notifications.Information("NoSelectActivity");
                return;
            }
            SetMergeCriterion(selectedIds.First());
            if (IsMergeable)
                _dispatcher().Send(new MergeActivities());
        }

        // 併工序工具列：將目前選取的工序加入「被合併清單」（舊版
        // btnAddMergeSource_Click）。
        [RelayCommand]
        private void PickMergeTargets()
        {
            var selectedIds = _selection().SelectedTaskIds;
            if (selectedIds.Count == 0)
            {
                _session().Notifications.Information("NoSelectActivity");
                return;
            }
            // Unlike Merge, every selected id, including the first, is taken as a target;
            // IsMergeable then refuses to merge if the current criterion is among them.
            SetMergeTargets(selectedIds.ToList());
            if (IsMergeable)
                _dispatcher().Send(new MergeActivities());
        }

        /// <summary>
        /// Leaves MergeCriterion unchanged when the id is not in the model or the activity is
        /// read-only, so a failed pick keeps any earlier criterion.
        /// </summary>
        private void SetMergeCriterion(string activityId)
        {
            var session = _session();
            var activity = session.Model.GetActivityById(activityId);
            if (activity is null)
            {
                session.Dialogs.Show("TryAgainAfterReSearchingMessage", "Warning", DialogButtons.OK, DialogIcon.Warning, false, null);
                return;
            }
            if (activity.ReadOnly)
            {
                session.Notifications.Information("PlanStartTimeBeforeActivityNotEdit");
                return;
            }
            MergeCriterion = activity;
        }

        private void SetMergeTargets(List<string> activityIds)
        {
            // An empty id list keeps existing targets untouched; only when no targets exist yet
            // does it fall through, find nothing, and show the multi-select dialog.
            if (activityIds is null || (activityIds.Count == 0 && MergeTargets is { Count: > 0 }))
                return;

            var session = _session();
            var targets = new List<Activity>();
            foreach (var activityId in activityIds)
            {
                // Ids missing from the model are skipped rather than rejected, so a partly stale
                // selection still yields the ids that do resolve.
                var activity = session.Model.GetActivityById(activityId);
                if (activity is not null)
                    targets.Add(activity);
            }

            if (targets.Count == 0)
            {
                session.Dialogs.Info("PleaseMultiActivitySelectMerge");
                return;
            }
            // One read-only activity rejects the whole list, and the previous targets stay in
            // place.
            if (targets.Find(a => a.ReadOnly) is not null)
            {
                session.Notifications.Information("PlanStartTimeBeforeActivityNotEdit");
                return;
            }
            MergeTargets = targets;
        }

        [RelayCommand]
        private void Delete()
        {
            var selected = _selection().TargetActivities;
            if (selected.Count == 0) return;
            _dispatcher().Send(new DeleteActivities(selected));
        }

        [RelayCommand]
        private void Fix() => SetFixed(true);

        [RelayCommand]
        private void Unfix() => SetFixed(false);

        [RelayCommand]
        private void FixPrevious() => SetPreviousFixed(true);

        [RelayCommand]
        private void UnfixPrevious() => SetPreviousFixed(false);

        /// <summary>
        /// Resolves each selected id and drops unknown ones. It sends only when at least one
        /// resolved activity differs from the requested state. The primary task's id is passed
        /// along, or null if that task is not in the model.
        /// </summary>
        private void SetFixed(bool isFixed)
        {
            var selection = _selection();
            var selectedIds = selection.SelectedTaskIds;
            if (selectedIds.Count == 0) return;
            var model = _session().Model;
            var selected = selectedIds
                .Select(id => model?.GetActivityById(id!))
                .OfType<Activity>().ToList();
            if (selected.Count == 0) return;
            if (!selected.Exists(a => !Equals(a.IsFixed, isFixed))) return; // 狀態已符合
            var primary = model?.GetActivityById(selection.PrimaryTaskId!);
            _dispatcher().Send(new FixActivities(selected, isFixed, primary?.Id));
        }

        private void SetPreviousFixed(bool isFixed)
        {
            var activity = _selection().SelectedActivity;
            if (activity is null) return; // 單選時才有「前段」
            // Collects every non-read-only activity on the same resource that starts at or before
            // the selected one, including the selected one itself unless it is read-only; e.g. a
            // selection starting 10:00 on R1 picks R1 activities at 08:00 and 10:00, but not 11:00
            // or any on R2.
            var selected = _session().Model.GetActivities(a =>
                    a.StartTime <= activity.StartTime
                    && a.ResourceCode == activity.ResourceCode
                    && !a.ReadOnly)
                .ToList();
            if (selected.Count == 0) return;
            // As in SetFixed, nothing is sent when every collected activity already has the
            // requested fixed state; the selected activity's id goes along as the primary.
            if (!selected.Exists(a => !Equals(a.IsFixed, isFixed))) return; // 狀態已符合
            _dispatcher().Send(new FixActivities(selected, isFixed, activity.Id));
        }

        [RelayCommand]
        private void Switch()
        {
            // 舊版 btnSwitchActivities_Click：需恰好選取兩個工序。
            var selectedIds = _selection().SelectedTaskIds;
            // An empty selection is ignored silently, while any count other than two shows a
            // warning.
            if (selectedIds.Count == 0) return;
            if (selectedIds.Count != 2)
            {
                // The actual selected count is passed as the message's format argument.
                _session().Dialogs.Show("ActivitySwitchMessage", "Warning", DialogButtons.OK, DialogIcon.Warning, false, new object[] { selectedIds.Count });
                return;
            }
            _dispatcher().Send(new SwitchActivities(selectedIds.ToList()));
        }

        /// <summary>
        /// Neither this request nor the next one takes selection data, so both run regardless of
        /// what is selected.
        /// </summary>
        [RelayCommand]
        private void ShiftAllStarts()
            => _dispatcher().Send(new ShiftAllStarts());

        [RelayCommand]
        private void SortViolations()
            => _dispatcher().Send(new SortViolatingActivities());

        [RelayCommand]
        private void ChangeBomCoItem()
            => SendForTarget(activity => new ChangeBomCoItem(activity));

        [RelayCommand]
        private void ChangeItemCode()
            => SendForTarget(activity => new ChangeItemCode(activity));

        [RelayCommand]
        private void ShiftStart()
            => SendForTarget(activity => new ShiftStart(activity));

        [RelayCommand]
        private void ShiftStartToFixed()
            => SendForTarget(activity => new ShiftStartToFixed(activity));

        [RelayCommand]
        private void ChangeApprovalStatus()
        {
            // Same guard as Unassign and Delete: the whole target set is sent, and an empty set
            // sends nothing.
            var selected = _selection().TargetActivities;
            if (selected.Count == 0) return;
            _dispatcher().Send(new ChangeApprovalStatus(selected));
        }

        // 以目前聚焦的單一工序建立 Request 後往下游發送。
        private void SendForTarget<TRequest>(Func<Activity, TRequest> create)
            where TRequest : IRequest
        {
            // Nothing happens when no target activity is set, so the request factory is only ever
            // called with a non-null activity.
            var activity = _selection().TargetActivity;
            if (activity is not null)
                _dispatcher().Send(create(activity));
        }
    }
}
