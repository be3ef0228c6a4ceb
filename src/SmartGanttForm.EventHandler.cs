/*
 * Applies user edits from the Gantt chart, the activity grid and the edit dialog to the activity
 * data model and to the chart nodes, and handles division and merging of activities. Edits are
 * made on a cloned activity first and copied back to the model activity only after the dialog is
 * confirmed and the assignability and access checks pass. Division and merge change the model,
 * then rebuild nodes, precedence links and grid rows through UpdateActivity, RefreshNodes and
 * RefreshGrid. The rest saves and loads the user configuration, ribbon layout and skin, and
 * reconnects the database off the UI thread.
 */
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;
using NETRONIC.XGantt;
using SmartGanttConfiguration.info;
using SyncPlanLite.view.control.gantt;
using System.Data;
using SyncPlanLite.util;

namespace SyncPlanLite;

/// <summary>
/// xGantt 또는 Modeless Dialog로 부터 발생하는 이벤트 핸들러
/// </summary>
public partial class SmartGanttForm : XtraUserControl
{
	#region Private Method
	/// <summary>
	/// Activity Node 편집 Dialog를 보여준다.
	/// </summary>
	/// <param name="node">실적 노드</param>
	public virtual bool ShowNodeEditDialog(VcNode node, bool pressCtrlKey = false, bool isNodeUpdate = true, bool isActivityUpdate = true, bool showOnlyStartTime = false)
	{
		// Returns false with no dialog when the node has no activity behind it.
		var activity = GetActivity(node);
		if (activity == null) return false;

		#region Replication Activity 인 경우 Origin Task에서 정보를 가져온다.
		// A replica is never edited on its own; the dialog opens on its origin activity and origin
		// node, so later node and model updates land on the origin.
		if (activity.IsReplicationActivity())
		{
			var originId = activity.OriginId;
			activity = Model.GetActivityById(originId);
			var originNode = mainGantt.GetNodeByID(originId);
			if (activity == null || originNode == null) return false;

			node = originNode;
		} 
		#endregion

		bool accessible = Model.IsEditableResource(activity.ResourceCode);
		bool approval = Model.IsApprovalStatus(activity.ApprovalStatus);
		var bors = Model.GetBorDictionary(activity);
		var productVersions = Model.GetProductVersions(activity);

		// The dialog works on a clone, so the model activity stays unchanged if the user cancels
		// or a later check fails.
		SyncPlanLite.entity.Activity clone = (SyncPlanLite.entity.Activity)activity.Clone();
		// Copies the node's current chart state into the clone before the dialog shows it.
		UpdateActivityByNode(clone, node);

		// When the node will not be updated, the clone is marked fixed before it is shown.
		if (!isNodeUpdate) clone.SetFixed(true);

		// These notices only inform the user and do not stop the dialog. Whether editing is
		// allowed is passed to the form as _isEditable & accessible & approval in MakeEditForm.
		if (!accessible)
			PopupInformationNotification("AccessRightMsg");
		else if (!approval)
			PopupInformationNotification("AccessRightMsg");
		else if (MonitoringMode)
			PopupInformationNotification("MonitoringModeNotEditing");
		else if (!_isEditable)
			PopupInformationNotification("NotEditableMsg");

		// A start time held by the chart replaces the clone's start time.
		if (mainGantt.EditStartTime.HasValue)
			clone.StartTime = mainGantt.EditStartTime.HasValue ? (DateTime)mainGantt.EditStartTime : DateTime.Now;

		// Editing is passed as allowed when the resource is editable and the activity is either
		// approved or read-only; MakeEditForm then also ANDs in _isEditable.
		using var form = MakeEditForm(clone, bors, productVersions, accessible && (approval || activity.ReadOnly), showOnlyStartTime);
		form.AutoFixedOnFixStartTime = AutoFixedOnFixStartTime;

		// The Ctrl option is added to the dialog only when moving alone is not already tied to
		// holding Ctrl; the grid makes the same choice in ActivityDataGrid_Load.
		if (UserConfig.Gantt.IsMoveAloneByPressTheCtrl == false)
		{
			form.AddPressCtrlControl();
			form.SetPressCtrlKey(pressCtrlKey);
		}

		// Cancelling the dialog returns false and changes nothing.
		if (!(form.ShowDialog() == DialogResult.OK))	return false;

		// 저장할 때 Ctrl key 눌렀는지 여부를 Global 변수에 보관하여 Drop Event 에서 처리한다.
		_pressCtrlKey = form.PressCtrl;

		// With node updates on, an unchanged form ends here; with node updates off, the flow
		// continues even when nothing changed.
		if (!form.Dirty & isNodeUpdate) return false;

		var editActivity = form.Activity;
		var resource = Model.GetResource(editActivity.ResourceCode);

		// Configured node-modify event actions can reject the edit; returning false here leaves
		// the model untouched.
		if (!ExecuteEventActions(SystemConfig.EventActions.NodeModifyActions, new(), editActivity, resource)) return false;

		SetModifyMode(true);

		#region 읽기 전용이면 업데이트 하고 종료
		// Read-only activities only take the edited data and a redraw; the assignability, access
		// and resource-count steps below are skipped.
		if (editActivity.ReadOnly)
		{
			activity.Update(editActivity);
			activity.UpdateStartTimeWithoutBreak(editActivity);
			RefreshNode(mainGantt, activity, false);
			return true;	
		}
		#endregion
		
		#region Activity를 할당할 수 있는 상태인지 확인
		// IsAssignable returns an empty string when the resource and start time are allowed,
		// otherwise the message to show.
		var isAssignable = IsAssignable(activity, editActivity.ResourceCode, editActivity.StartTime);
		if (!string.IsNullOrWhiteSpace(isAssignable))
		{
			TextExtender.ShowMessageBox(isAssignable, "NotAssignable", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		} 
		#endregion

		#region 편집한 실적의 시작시간이 할당이 가능한 시작시간 이후인지 확인

		// Without full access, GetAccessible decides the start time: Cancel aborts, Yes replaces
		// the start with the returned time, or the current time when none is returned.
		if (!Model.FullAccessRight)
		{
			var accessResult = GetAccessible(activity, editActivity.StartTime);
			if (accessResult.Key == DialogResult.Cancel)
			{
				return false;
			}
			if (accessResult.Key == DialogResult.Yes)
			{
				editActivity.StartTime = accessResult.Value == null ? DateTime.Now : (DateTime)accessResult.Value;
			}
		}
		
		#endregion

		#region Node 변경
		// Node properties are written before the model update below, so UpdateActivity reads a
		// node that already has the new resource and start.
		if (isNodeUpdate)
		{
			if (resource != null)
				mainGantt.SetResourceCode(node, resource.ResourceCode);

			mainGantt.SetStartTime(node, editActivity.StartTime);
			mainGantt.SetApplyFixStartTime(node, editActivity.ApplyFixStartTime);
			mainGantt.SetIsFixed(node, editActivity.IsFixed);
			mainGantt.SetDescription(node, editActivity.GetDescription());

			node.Update();
		}
		#endregion

		#region Activity 변경한 내용이 있으면 Data Model 변경
		if (isActivityUpdate)
		{
			// The edited values are copied into the model activity only now, after every check has
			// passed.
			activity.Update(editActivity);
			activity.UpdateOwnProductVersion(editActivity, this);

			// Replica counts are adjusted only for non-parallel activities.
			if (!editActivity.IsParallel)
			{
				// UpdateResourceCount compares the old and new resource counts, so it must run
				// after Update has copied the other edits but still sees the old count in
				// activity.
				UpdateResourceCount(activity, editActivity);
			}
			if (form.IsRefresh)
			{
				// Passes the Ctrl state just read from the dialog so UpdateActivity can apply it.
				UpdateActivity(node, _pressCtrlKey, "");
			}
			activity.UpdateSiblingProductVersions(editActivity, this);
		}
		#endregion

		#region 편집 화면에서 수정된 내용을 그리드에 반영
		// The grid rows are redrawn and the edited node is unmarked only when the node itself
		// changed.
		if (isNodeUpdate)
		{
			RefreshNodes();
			MarkingNode(node, false);
		}
		
		// isNodeUpdate 또는 isActivityUpdate 일 때에는 UpdateActivity에서 이미 처리했기 때문에 다시 처리할 필요가 없다.
		if (!isNodeUpdate && !isActivityUpdate && form.IsRefresh)
		{
			// When neither node nor activity is updated, only the start time and prepare/teardown
			// times are carried over for the caller.
			mainGantt.EditStartTime = editActivity.StartTime;
			activity.PrepareTime = editActivity.PrepareTime;
			activity.TeardownTime = editActivity.TeardownTime;
		}
		#endregion

		// The edit is recorded with the "Modify" tag only when the system configuration keeps user
		// edits.
		if (SystemConfig.SaveUserEdits)
			activity.SetEdited("Modify");

		RefreshGrid();

		return true;
	}




	/// <summary>자식 클래스에서 Override 하여 프로젝트에 사용되는 편집 화면의 인스턴스를 반환</summary>
	public virtual view.form.ActivityEditForm MakeEditForm(SyncPlanLite.entity.Activity clone, Dictionary<string, string> bors, HashSet<string> productVersions, bool accessible, bool showOnlyStartTime=false)
	{
		// Grid editing is allowed only when both the form-level _isEditable flag and the caller's
		// access result are true.
		return new view.form.ActivityEditForm(
										  TextExtender,
										  SystemConfig.EditForm,
										  EditableColumns!,
										  clone,
										  bors,
										  productVersions,
										  _isEditable & accessible,
										  AutoFixedOnEdit,
										  showOnlyStartTime
		);
	}
	/// <summary>
	/// 실적의 num of resources를 편집한 경우 복제된 복제공정의 수 재설정
	/// </summary>
	public virtual void UpdateResourceCount(SyncPlanLite.entity.Activity activity, SyncPlanLite.entity.Activity editActivity)
	{
		// The counts are read before any change so they can be compared; the origin counts itself,
		// so it has ResourceCnt - 1 replicas.
		var originCount = activity.ResourceCnt;
		var editCount = editActivity.ResourceCnt;

		// Replicas are added or removed only when replication is on and the count changed; the
		// origin's count is set in either case.
		if (SystemConfig.UseReplicationActivity && originCount != editCount)
		{
			var maxActivityId = Model.GetMaxActivityId();
			var replCount = activity.ReplicationActivities.Count;
			// Loops over the larger count minus one replica slot. Example: shrinking from 4 to 2
			// visits indexes 0 to 2, sets each to 2 and removes indexes 1 and 2, which leaves the
			// origin and one replica.
			var count = Math.Max(originCount, editCount);
			var removedIds = new List<long>();
			// Example of growing from 2 to 4 with one existing replica: indexes 0 to 2 are
			// visited, and indexes 1 and 2 get new replicas with ids above the current maximum.
			for (decimal i = 0; i < count - 1; i++)
			{
				SyncPlanLite.entity.Activity? activity2;

				// 복제될 수가 부족한 경우 
				if (originCount < editCount && replCount <= i)
				{
					activity2 = Model.AddNewReplicationActivity(activity, ++maxActivityId);
					activity2.Added = true;
				}
				// 복제본 업데이트
				var id = activity.ReplicationActivities.ElementAt((int)i);
				activity2 = Model.GetActivityById(id);
				if (activity2 != null)
				{
					activity2.SetResourceCnt(editCount);
					activity2.Updated = true;
				}
				// 복제될 수가 과한 경우
				if (originCount > editCount && editCount - 1 <= i && activity2 != null)
				{
					Model.Activities.Remove(activity2);
					removedIds.Add(id);
					mainGantt?.DeleteNode(id.ToString());
				}
			}

			// Removed ids are dropped from the list only after the loop, so the ElementAt indexes
			// stay stable while iterating.
			activity.ReplicationActivities =
				activity.ReplicationActivities.Except(removedIds).ToList();
		}
		activity.SetResourceCnt(editCount);
	}

	/// <summary>셀을 더블클릭&Enter 하여 Division 수행</summary>
	public virtual void DivisionNode(SyncPlanLite.entity.Activity activity, decimal quantity1, decimal quantity2)
	{
		try
		{
			SetModifyMode(true);

			// The old quantity is kept so process time can be scaled from the old to the new
			// quantity, e.g. 100 split into 60 and 40 scales the original from 100 to 60.
			var q = activity.Quantity;

			activity.SetQuantity(quantity1);
			activity.SetMoQuantity(quantity1);
			activity.ScaleProcessTimeForQuantityChange(q, quantity1);

			// The new activity takes the second quantity and becomes its own manufacturing order
			// quantity.
			var division = DivisionActivity(activity, quantity2);
			division.SetMoQuantity(quantity2);

			activity.Updated = true;
			activity.MfgOrderData.MoUpdated = true;
			activity.MfgOrderData.MoQuantityUpdated = true;

			// Add New Replication Activity
			if (SystemConfig.UseReplicationActivity && division.ResourceCnt > 1)
			{
				Model.AddNewReplicationActivities(division, division.ResourceCnt);
			}

			CreatedNode(division);

			// 분리축(SplitGroup)으로 원본·신규 두 실적을 묶고, 매칭·하이라이트용 키를 받는다
			string splitGroupKey = AssignSplitGroupKey(activity, division);

			// Redraws the original node with the reduced quantity, without the Ctrl move option.
			UpdateActivity(mainGantt.GetNodeByID(activity.Id), false, "");

			RefreshNodes();

			// Division 된 두 실적을 같은 색으로 하이라이트 (매칭은 각 노드의 SplitGroupKey 기준)
			mainGantt.HighlightSplitSet(splitGroupKey);

			// Copies every precedence link of the original to the new activity so the new part
			// keeps the same predecessors and followers.
			AddNewPrecedence(activity.Id, division.Id);

			if (SystemConfig.SaveUserEdits)
			{
				activity.SetEdited("Division");
				division.SetEdited("Division");
			}

			mainGantt.Update();
		}
		catch (Exception e)
		{
			// Any failure is only logged; changes made before the failure stay in place.
			_log.Error($"Division Error : {e}");
		}
	}

	/// <summary>
	/// 분리축(SplitGroup) 키를 부여해 원본·신규 두 실적을 한 세트로 묶는다.
	/// 반환된 키는 동일 색 하이라이트 매칭에 사용된다.
	/// </summary>
	/// <param name="origin">기존 실적 (분리 전)</param>
	/// <param name="created">분리로 새로 생성된 실적</param>
	/// <returns>부여된 SplitGroup 키</returns>
	public static string AssignSplitGroupKey(SyncPlanLite.entity.Activity origin, SyncPlanLite.entity.Activity created)
	{
		// The key is built from the new activity's id, e.g. id 1234 gives "S1234", so each
		// division gets its own key.
		string splitGroupKey = $"S{created.Id}";

		origin.SplitGroupKey = splitGroupKey;
		created.SplitGroupKey = splitGroupKey;

		return splitGroupKey;
	}

	/// <summary>Activity model 객체를 Node로 생성</summary>
	public void CreatedNode(SyncPlanLite.entity.Activity activity)
	{
		// Unassigned activities become unassigned nodes and skip the main chart.
		if (activity.IsUnassigned())
		{
			CreateUnassignedNode(activity);
			return;
		}

		mainGantt.AddNode(activity);

		// EndLoading follows AddNode so the chart shows the added node.
		mainGantt.EndLoading();
	}

	public void AddNewPrecedence(long originId, long newId)
	{
		// Without any existing links there is nothing to copy, and Max below would need at least
		// one element.
		if (Model.Precedences is null || Model.Precedences.Count == 0) return;

		// New link ids continue after the highest existing id, one per copied link.
		var maxPreId = Model.Precedences.Max(p => p.Id);
		var origins = Model.GetPrecedences(p => p.PrecedingActivityId == originId || p.FollowingActivityId == originId);

		for (int i = 0; i < origins.Count(); i++)
		{
			maxPreId++;
			var original = origins.ElementAt(i);
			var newly = original.Clone();
			newly.Id = maxPreId;

			// A link where the original precedes gets the new activity as its predecessor; one
			// where it follows gets the new activity as its follower, and the predecessor also
			// records the new follower. A link with the original on both ends takes the first
			// branch.
			if (original.PrecedingActivityId == originId)
			{
				newly.PrecedingActivityId = newId;
			}
			else if (original.FollowingActivityId == originId)
			{
				newly.FollowingActivityId = newId;

				Model.GetActivityById(newly.PrecedingActivityId)?.AddFollowingActivity(newId);
			}

			Model.AddPrecedence(newly);

			mainGantt.AddPrecedence(newly);
		}

	}


	/// <summary>[Division] Activity Data Model에 대한 Division 연산</summary>
	public virtual SyncPlanLite.entity.Activity DivisionActivity(SyncPlanLite.entity.Activity activity, decimal quantity)
	{
		// The new activity id is one above the largest id in the model.
		var maxActivityId = Model.GetMaxActivityId() + 1;	//MaxActivityId 증가
		var division = activity.DivisionActivity(maxActivityId, quantity);

		// Operation List의 마지막 정보에 lastOperation flag(L) 갱신
		if (activity.LastOp)
		{
			activity.LastOp = false;
			division.LastOp = true;
		}

		// 선행실적 계산하기 위한 함수
		Model.RecalcDuration(activity);	//비선형차감 등 공정시간 계산

		division.SetNewMoCode();
		division.MfgOrderData.SetMoCode(division.MoCode);
		
		// The new part starts at the original's TeardownEndTime, read after RecalcDuration has
		// recalculated the original's duration.
		division.UpdateStartTimeWithoutBreak(activity.TeardownEndTime);

		Model.Activities.Add(division);

		return division;
	}

	public virtual bool MergeActivity()
	{
		// The criterion and targets are set elsewhere before this call; with no criterion or no
		// targets it returns false.
		if (_mergeCriterionActivity is null || _mergeTargetActivities is null || _mergeTargetActivities.Count <= 0)
			return false;

		var criterionActivity = _mergeCriterionActivity;
		var targetActivities = _mergeTargetActivities;

		var resourceCodes = targetActivities.GroupBy(t => t.ResourceCode).Select(t => t.Key).ToArray();
		// Access needs the criterion's resource, every distinct target resource and the
		// criterion's approval status; on failure the merge selection is kept.
		if (!(Model.IsEditableResource(criterionActivity.ResourceCode) && Model.IsEditableResources(resourceCodes) && Model.IsApprovalStatus(criterionActivity.ApprovalStatus)))
		{
			PopupInformationNotification("AccessRightMsg");
			return false;
		}

		// When the configured merge criteria do not match, a per-criterion report is shown and the
		// merge selection is cleared.
		if (!Model.IsMergeable(SystemConfig.MergeCriteriaColumn, SystemConfig.MergeCriteriaMakeQuantity, criterionActivity, targetActivities))
		{
			TextExtender.ShowMessageBox(NotMergeableMessage(criterionActivity, targetActivities), "Information",
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);

			_mergeCriterionActivity = null;
			_mergeTargetActivities = null;

			return false;
		}

		// Fixed-duration activities add up process times; others only add quantity and rely on the
		// later UpdateActivity.
		var isFixedDuration = criterionActivity.IsFixedDuration();
		foreach (var targetAct in targetActivities)
		{
			RemoveActivity(targetAct.Id);
			targetAct.TaskRemoved = true;
			// The removed target is also dropped from the chart's selected node ids.
			mainGantt.GetSelectNodeIds().RemoveAll(id => id == targetAct.Id.ToString());

			// The links are collected into a list first, because RemovePrecedence changes the
			// collection being queried.
			var links = Model.GetPrecedences(p => p.PrecedingActivityId == targetAct.Id || p.FollowingActivityId == targetAct.Id).ToList();
			foreach (var link in links)
			{
				RemovePrecedence(link.Id);
				mainGantt.GetLinkByID(link.Id)?.Delete();
			}

			if (isFixedDuration) criterionActivity.ProcessTime += targetAct.ProcessTime;
			criterionActivity.SetQuantity(criterionActivity.Quantity + targetAct.Quantity);
			// The criterion moves to the target's resource; with several targets on different
			// resources, the last one in the list wins.
			if (criterionActivity.ResourceCode != targetAct.ResourceCode)
				criterionActivity.ResourceCode = targetAct.ResourceCode;

			// The merged target's replicas go with it.
			if (SystemConfig.UseReplicationActivity && targetAct.ResourceCnt > 1)
				targetAct.ReplicationActivities.ForEach(r => RemoveActivity(r));

			if (SystemConfig.SaveUserEdits)
				targetAct.SetEdited("Merge");
		}

		// Sequences are renumbered on the criterion's final resource before its node is redrawn
		// with the Ctrl move option.
		Model.RefreshSequences(criterionActivity.ResourceCode);
		var criterionNode = mainGantt.GetNodeByID(criterionActivity.Id);
		UpdateActivity(criterionNode, true, "");

		RefreshNodes();
		mainGantt.Update();

		// The merge selection is cleared only after success, so each merge needs a fresh criterion
		// and target list.
		_mergeCriterionActivity = null;
		_mergeTargetActivities = null;

		RefreshGrid(false);

		return true;
	}

	/// <summary>실적을 Merge할 수 없는 항목을 출력하는 메시지를 반환하는 함수</summary>
	public virtual string NotMergeableMessage(SyncPlanLite.entity.Activity activity, List<SyncPlanLite.entity.Activity> targetActivities)
	{
		var builder = new System.Text.StringBuilder();

		builder.AppendLine(TextExtender.GetString("NotMergeableActivity"));
		builder.AppendLine();
		builder.AppendLine(TextExtender.GetString("MergeCriteria"));

		// item.Value is the column name used for comparison, and its first group is the text shown
		// next to "Same".
		foreach (System.Text.RegularExpressions.Match item in SmartGanttConfiguration.util.GeneralRegex.Columns(SystemConfig.MergeCriteriaColumn))
		{
			var column = item.Value;
			var actValue = activity.GetMergeValue(column);

			// "O" when every target has the same merge value as the criterion, otherwise "X".
			builder.Append($"[{OxString(targetActivities.Find(t => actValue != t.GetMergeValue(column)) is null)}]");
			builder.AppendLine($" {TextExtender.GetString("Same")} {item.Groups[1].Value}");
		}

		if (SystemConfig.MergeCriteriaMakeQuantity)
		{
			// This row is "O" only when the criterion and every target have no make quantity above
			// zero.
			builder.Append($"[{OxString(activity.MakeQuantity == 0 && targetActivities.Find(t => t.MakeQuantity > 0) is null)}]");
			builder.AppendLine($" {TextExtender.GetString("MergeCriteriaMakeQuantity")}");
		}

		return builder.ToString();
	}

	public virtual string OxString(bool result) => result ? "O" : "X";

	public virtual string IsAssignable(SyncPlanLite.entity.Activity activity, string resourceCode, DateTime startTime)
	{
		// A null result means the activity can be assigned to that resource at that start.
		var impossibleStartTime = Model.IsAssignable(activity, resourceCode, startTime);
		if (impossibleStartTime is null)
			return string.Empty;

		var startTimeStr = impossibleStartTime.Value.ToString("yyyy-MM-dd HH:mm");

		string msg;
		// A start at or after the returned time uses the "AssignedSince" text, an earlier start
		// uses "AssignedBefore"; both are formatted with the returned time as "yyyy-MM-dd HH:mm".
		if (startTime.CompareTo(impossibleStartTime.Value) >= 0)
			msg = TextExtender.GetString("AssignedSince");
		else
			msg = TextExtender.GetString("AssignedBefore");

		msg = string.Format(msg, startTimeStr);

		return msg;
	}

	/// <summary>
	/// 설정 파일을 Import 하여 T 타입으로 가져옴
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="dbConnectionCheck">db 접속 시도 여부</param>
	public virtual T? ImportUserConfiguration<T>(bool dbConnectionCheck = true)
	{
		var baseDir = AppDomain.CurrentDomain.BaseDirectory;
		var configFile = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigFilePath(baseDir);
		var configDistFile = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigDistFilePath(baseDir);
		// Reads the user configuration file together with the dist file from the application
		// folder and casts the result to T.
		return (T?)new SmartGanttConfiguration.reader.YamlConfigurationReader(configFile, configDistFile, typeof(T)).Import();
	}

	public virtual object GetUserConfiguration()
	{
		if (DesignMode)
			return new SmartGanttConfiguration.UserConfiguration();

		// The generic import is called through reflection with the configured type, passing false;
		// a null result or design mode gives a default UserConfiguration.
		return SyncPlanLite.util.MethodUtil.InvokeGenericMethod(this, nameof(ImportUserConfiguration), UserConfigurationClassType, false) ?? new SmartGanttConfiguration.UserConfiguration(); ;
	}

	public virtual async Task ModifyDbConfig(bool showSplash = true)
	{
		_log.Debug("DB 수정");
		if (showSplash)
			SplashScreenHandler = DevExpress.XtraSplashScreen.SplashScreenManager.ShowOverlayForm(this);
		SetStatusMsg("ConnectingDb");
		// The control is disabled and the chart shows a wait cursor until the connection attempt
		// ends.
		Enabled = false;
		mainGantt.WaitCursorEnabled = true;
		bool isCreated = false;
		try
		{
			if (!SystemConfig.DB.IsEmpty())
			{
				// The connection is opened on a thread pool thread so the UI keeps painting; with
				// an empty DB configuration no attempt is made and isCreated stays false.
				isCreated = await Task.Run(() => Model.SetDatabaseConnection(SystemConfig.DB));
			}
		}
		catch (Exception e)
		{
			_log.Error($"Modify DB config Exception : {e}");
			isCreated = false;
		}

		// The connected flag is stored even on failure, so later code sees the connection is down.
		SystemConfig.DB.SetConnected(isCreated);
		if (showSplash)
			DevExpress.XtraSplashScreen.SplashScreenManager.CloseOverlayForm(SplashScreenHandler);
		SetStatusMsg(string.Empty);

		if (IsHandleCreated)
		{
			// Re-enabling goes through BeginInvoke when this code is on another thread than the
			// control's.
			if (InvokeRequired)
				BeginInvoke(() =>
				{
					Enabled = true;
					mainGantt.WaitCursorEnabled = false;
				});
			else
			{
				Enabled = true;
				mainGantt.WaitCursorEnabled = false;
			}
		}
		else
		{
			Enabled = true;
			mainGantt.WaitCursorEnabled = false;
		}

		// A failed connection, including an empty DB configuration, ends with an error message
		// box.
		if (!isCreated)
		{
			TextExtender.ShowErrorMessageBox("DBConnectionErrorMsg", "", "DBConnectionError");
		}
	}

	public virtual void ExportUserConfiguration()
	{
		if (UserConfig is null) return;


		string filePath = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigFilePath(AppDomain.CurrentDomain.BaseDirectory);
		try
		{
			SmartGanttConfiguration.reader.YamlConfigurationReader.Export(filePath, UserConfig);
			// The configuration is marked unmodified only after the export succeeds.
			SystemConfig.DB.SetModified(false);
		}
		catch (FileNotFoundException e)
		{
			TextExtender.ShowErrorMessageBox("ExportConfigurationErrorMsg", filePath + e.Message, "Error");
			_log.Error("설정 파일을 저장하지 못했습니다. {0} 파일이 존재하는지 확인하시기 바랍니다.", filePath);
			_log.Error($"FileNotFoundException  : {e}");
		}
		catch (IOException) when (SyncPlanLite.util.FileUtil.IsFileInUse(filePath))
		{
			// The process cannot access the file because it is in use by another process.
			_log.Error("The process cannot access the file because it is in use by another process.");
		}
		catch (Exception e)
		{
			_log.Error(e.Message, e);
		}
	}

	public virtual void ExportRibbonSettings()
	{
		ribbon.SaveLayoutToXml(RibbonSettingXml);
	}

	public virtual void ImportRibbonSettings()
	{
		if (File.Exists(RibbonSettingXml))
			ribbon.RestoreLayoutFromXml(RibbonSettingXml);
	}

	public virtual void ExportRibbonTheme()
	{
		// Skin, palette and compact mode are kept in the application's user settings and restored
		// by ImportRibbonTheme.
		var skin = Properties.Settings.Default;

		skin.SkinName = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
		skin.Palette = DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveSvgPaletteName;
		skin.CompactMode = DevExpress.LookAndFeel.UserLookAndFeel.Default.CompactUIModeForced;

		skin.Save();
	}

	public virtual void ImportRibbonTheme()
	{
		var skin = Properties.Settings.Default;

		// Nothing is restored when no skin name was saved; a missing palette falls back to
		// "DefaultSkinPalette".
		if (!string.IsNullOrEmpty(skin.SkinName))
		{
			if (skin.CompactMode)
				DevExpress.LookAndFeel.UserLookAndFeel.ForceCompactUIMode(true, false);

			if (!string.IsNullOrEmpty(skin.Palette))
				DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(skin.SkinName, skin.Palette);
			else
				DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(skin.SkinName, "DefaultSkinPalette");
		}
	}

	protected virtual void UpdateGridActivity(entity.Activity activity, string columnName, object value)
	{
		// DBNull from a cleared cell becomes 0 for numeric columns or an empty string for string
		// columns; other column types keep DBNull.
		if (value is DBNull)
		{
			var typecode = ActivityDataGridColumn.Find(ActivityDataGridColumns!, columnName)?.GetColumnTypeCode();
			switch (typecode)
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Double:
				case TypeCode.Decimal:
					value = 0;
					break;
				case TypeCode.String:
					value = string.Empty;
					break;
			}
		}

		if (columnName == "IsFixed")
		{
			activity.ApplyFixed(ToIsFixedValue(value));
		}
		else if (columnName != "ResourceName" && columnName != "DivisionName")  // read only 컬럼은 쓰지 않음
			activity.SetPropValue(columnName, value);
		
		// With automatic fixing on, any edit except IsFixed and ApplyFixStartTime fixes the
		// activity.
		if (AutoFixedOnEdit)
		{
			if (columnName != "IsFixed" && columnName != "ApplyFixStartTime")
				activity.SetFixed(true);
		}

		// Entering a fixed start time also switches on its use, and both related columns then sync
		// the fixed flag.
		if (columnName == "FixStartTime")
		{
			activity.ApplyFixStartTime = true;
		}

		if (columnName == "ApplyFixStartTime" || columnName == "FixStartTime")
		{
			activity.SyncFixedWithFixStartTime(AutoFixedOnFixStartTime);
		}

		// Every grid edit marks the activity as updated.
		activity.Updated = true;
	}

	/// <summary>Grid 셀 편집 입력값을 <see cref="SyncPlanLite.entity.Activity.IsFixed"/> 로 안전하게 변환 (null / DBNull / Gantt 등에서 InvalidCastException 방지)</summary>
	internal static bool ToIsFixedValue(object? value)
	{
		if (value is bool b) return b;
		if (value is null || value is DBNull) return false;

		// Examples: "True" gives true, "1" gives true, "0" gives false, and text that is neither a
		// bool nor an int gives false.
		string? s = value.ToString();
		if (string.IsNullOrEmpty(s))
			return false;
		if (bool.TryParse(s, out bool parsed))
			return parsed;
		if (int.TryParse(s, out int intValue))
			return intValue != 0;

		return false;
	}


	public void ActivityDataGrid_ActivityQtyMoveMenuClick(object sender, EventArgs e)
	{
		// Ids that have no activity in the model are dropped before the command runs.
		var activities = activityDataGrid.GetSelectedIds().Select(a => Model.GetActivityById(a)).OfType<SyncPlanLite.entity.Activity>().ToList();

		if (activities is null) return;

		ExecuteCommand(new command.QuantityMoveCommand(this, activities));
	}

	public void ActivityDataGrid_ActivityUnassignedMenuClick(object sender, EventArgs e)
	{
		// Activities are reached through chart nodes, so ids without a node are dropped.
		var activities = activityDataGrid.GetSelectedIds().Select(a => MainGantt.GetNodeByID(a)).OfType<VcNode>().Select(GetActivity).OfType<SyncPlanLite.entity.Activity>().ToList();
		ExecuteCommand(new command.ActivityUnassignedCommand(this, activities, false));
	}

	public void ActivityDataGrid_ActivityDeleteMenuClick(object sender, EventArgs e)
	{
		var activities = activityDataGrid.GetSelectedIds().Select(a => MainGantt.GetNodeByID(a)).OfType<VcNode>().Select(GetActivity).OfType<SyncPlanLite.entity.Activity>().ToList();
		ExecuteCommand(new command.ActivityDeleteCommand(this, activities));
	}

	protected void ActivityDataGrid_ActivityBatchSelectMenuClick(object sender, EventArgs e)
	{
		var nodes = activityDataGrid.GetSelectedIds().Select(a => MainGantt.GetNodeByID(a)).ToList();

		// Batch selection starts from the first selected row's activity.
		var firstActivity = GetActivity(nodes.First());

		if (firstActivity is null) return;

		var menuName = activityDataGrid.GetSelectedSubMenuName();
		// The batch mode is the submenu name with "BatchSelectSubMenu" removed.
		ActivityBatchSelect(firstActivity, menuName.Replace("BatchSelectSubMenu", string.Empty));
	}

	public virtual void SelectActivityDataGridRow(VcNode node)
	{
		// The selection is cleared first, so a null node leaves no row selected.
		activityDataGrid.ClearSelection();
		if (node is null) return;

		activityDataGrid.SetRowSelectedById(node.ID);
	}

	public virtual void SelectActivityDataGridRow(string nodeId)
	{
		// An empty id clears the selection without selecting a row.
		activityDataGrid.ClearSelection();
		if (string.IsNullOrEmpty(nodeId)) return;

		activityDataGrid.SetRowSelectedById(nodeId);
	}

	#endregion

	#region Event Handler
	/// <summary>ActivityDataGrid 관련 이벤트 핸들러</summary>
	protected virtual void ActivityDataGrid_Load(object? sender, EventArgs e)
	{
		// The grid gets an empty extra menu list here.
		activityDataGrid.Initialize(this, SystemConfig, ActivityDataGridColumns!, TextExtender, new List<ToolStripItem>());
		// The Ctrl checkbox is shown under the same rule as in the edit dialog.
		activityDataGrid.SetPressCtrlVisible(UserConfig.Gantt.IsMoveAloneByPressTheCtrl == false);
		// Listeners are notified only after the grid is initialized.
		ActivityDataGridViewLoad?.Invoke(this, e);
	}

	#endregion
}
