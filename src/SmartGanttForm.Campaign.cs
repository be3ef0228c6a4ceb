using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToastNotifications;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using NLog;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.model;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using System.Data;
using System.Diagnostics;
using System.Drawing.Text;
using DevExpress.XtraGrid;
using NETRONIC.XGantt;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System.Diagnostics.CodeAnalysis;

namespace SyncPlanLite;

/// <summary>
/// 스마트 간트 차트를 위한 폼 클래스입니다.
/// 스마트 간트 차트의 메인 간트와 리소스 할당화면
/// 상단 기능들을 표현하며 프로젝트의 주 기능을 담당합니다.
/// </summary>
public partial class SmartGanttForm : XtraUserControl
{
	/// <summary>
	/// 그리드에서 간트 차트의 노드 및 데이터를 수정합니다.
	/// </summary>
	/// <param name="gridView">업데이트된 그리드에 대한 그리드 뷰의 이벤트 인수입니다.</param>
	/// <param name="rowhandle">변경된 그리드 행의 핸들입니다.</param>
	/// <param name="value">업데이트될 새로운 값입니다.</param>
	/// <param name="columnName">그리드의 컬럼 이름입니다.</param>
	public void UpdateNodeByGrid(GridView gridView, int rowhandle, object value, string columnName)
	{
		// Modify mode is switched on before any check, so the form counts as modified even when
		// the edit is rejected below.
		SetModifyMode(true);
		// The activity is looked up from the focused row's "Id" cell, not from rowhandle;
		// rowhandle is used only to write the old value back.
		string activityId = gridView.GetRowCellValue(gridView.FocusedRowHandle, "Id").ToString();
		Activity actData = Model.GetActivityById(activityId);
		// If the row no longer maps to a loaded activity, the cell is reset to _gridOldValue so
		// the grid and the model stay in step.
		if (actData == null)
		{
			TextExtender.ShowErrorMessageBox("변경이 정상적으로 반영되지 않았습니다. 재 조회 후 다시 시도해보시기 바랍니다.");
			gridView.SetRowCellValue(rowhandle, columnName, _gridOldValue);
			return;
		}

		VcNode mainNode = mainGantt.GetNodeByID(actData.Id);
		// Only StartTime edits go through the assignability and access checks. Other columns are
		// applied without them.
		if (columnName == "StartTime" && value is DateTime time)
		{
			string notAssignableMessage = IsAssignable(actData, actData.ResourceCode, time);
			if (!string.IsNullOrWhiteSpace(notAssignableMessage))
			{
				TextExtender.ShowErrorMessageBox(notAssignableMessage, "", "NotAssignable");
				gridView.SetRowCellValue(rowhandle, columnName, _gridOldValue);
				return;
			}

			// Without full access rights, moving past a non-accessible following activity needs
			// confirmation. Cancel reverts the cell. Yes replaces the typed time with the
			// suggested accessible date, or DateTime.Now when none came back. Any other result
			// keeps the typed time.
			if (Model.FullAccessRight == false)
			{
				var dialogResult = GetAccessible(actData, time);
				if (dialogResult.Key == DialogResult.Cancel)
				{
					gridView.SetRowCellValue(rowhandle, columnName, _gridOldValue);
					return;
				}
				if (dialogResult.Key == DialogResult.Yes)
				{
					value = dialogResult.Value ?? DateTime.Now;
				}
			}
		}

		// The activity is updated before the node setters below, because they read their values
		// back from actData.
		UpdateGridActivity(actData, columnName, value);
		if (mainNode != null)
		{
			// A ResourceName edit is turned into a code through the model. An unknown name leaves
			// the node's resource code unchanged.
			if (columnName == "ResourceName")
			{
				string resourceCode = Model.GetResourceByName(value.ToString())?.ResourceCode;
				if (resourceCode != null)
				{
					mainGantt.SetResourceCode(mainNode, resourceCode);
				}
			}
			else if (columnName == "ResourceCode")
			{
				mainGantt.SetResourceCode(mainNode, value.ToString());
			}

			mainGantt.SetIsFixed(mainNode, actData.IsFixed);
			mainGantt.SetStartTime(mainNode, actData.StartTime);
			mainGantt.SetApplyFixStartTime(mainNode, actData.ApplyFixStartTime);
			mainGantt.SetIsFixed(mainNode, actData.IsFixed);
			mainGantt.SetDescription(mainNode, actData.GetDescription());
			mainNode.Update();
		}

		// Columns not listed in EditableColumns give null here and trigger no recalculation. Only
		// an explicit Recalculate = true does.
		bool? recalculate = RecalculationColumn.Find(EditableColumns, columnName)?.Recalculate;
		if (recalculate.HasValue && recalculate.Value)
		{
			// Holding Ctrl in the grid is passed on to UpdateActivity as its second argument.
			UpdateActivity(mainNode, activityDataGrid.PressCtrlKey);
			RefreshGrid(true);
		}

		// Marking, refresh and focus run for every edit that gets this far, whether or not a
		// recalculation happened.
		MarkingNode(mainNode, false);
		RefreshGrid(actData);
		RefreshNodes(updatedOnly: false);
		mainGantt.SetFocusNodeId(actData.Id);
	}

	/// <summary>
	/// 그리드줄 클릭시 GridRowClicked
	/// </summary>
	/// <param name="id">그리드 줄 ID</param>
	public void GridRowClicked(string id)
	{
		if (string.IsNullOrWhiteSpace(id))
		{
			_log.Info("GridRowClicked: id is null or whitespace");
			return;
		}

		// The id must parse as a long. A non-numeric id makes Convert.ToInt64 throw before the
		// null check.
		Activity actData = Model.GetActivityById(Convert.ToInt64(id));
		if (actData == null)
		{
			_log.Info("ActivityDataGrid_CellClick Error ActivityId : {0}", id);
			return;
		}

		// Activities on the "unassigned" resource are looked up in the unassigned Gantt when it
		// exists; everything else goes to the main Gantt.
		BaseNodeMenuGantt senderGantt = UnassignedGantt != null && actData.ResourceCode == "unassigned"
			? UnassignedGantt
			: mainGantt;

		if (senderGantt == null)
		{
			_log.Info("GridRowClicked Error: senderGantt is null for ActivityId : {0}", id);
			return;
		}

		VcNode goalNode = senderGantt.GetNodeByID(id);
		// A node that is already selected is left as it is, so clicking it again does not re-mark
		// it.
		if (goalNode == null || senderGantt.ExistSelectNodeIds(goalNode.ID))
		{
			return;
		}

		// With a single grid row selected, both Gantts are cleared first so only the clicked node
		// stays marked. With several rows selected, marks add up.
		if (activityDataGrid.GetSelectedRowCount() == 1)
		{
			UnassignedGantt?.ClearSelectNodeIds(true);
			mainGantt.ClearSelectNodeIds(true);
		}

		MarkingNode(goalNode, true);
	}

	///<summary>
	/// 그리드줄 오른쪽 클릭 후 선택 
	/// </summary>
	public void GridMouseUpClicked(string id)
	{
		if (string.IsNullOrWhiteSpace(id))
		{
			return;
		}

		VcNode selectedNode = mainGantt.GetNodeByID(id);
		// Same rule as GridRowClicked: a single selected row replaces the selection, several rows
		// add to it. Only the main Gantt is searched.
		if (activityDataGrid.GetSelectedRowCount() == 1)
		{
			mainGantt.ClearSelectNodeIds(true);
		}

		if (selectedNode != null)
		{
			MarkingNode(selectedNode, true);
		}
	}

	/// <summary>
	/// 미할당 간트에 미할당 리소스를 추가하고 로딩을 마칩니다.
	/// </summary>
	protected virtual void UnassignedGantt_Load(object sender, EventArgs e)
	{
		// The unassigned resource must be added before EndLoading so its row exists when loading
		// completes.
		UnassignedGantt?.AddResource(Model.NewUnassignedResource(), true);
		UnassignedGantt?.EndLoading();
	}

	/// <summary>
	/// 메인 간트의 캠페인 분할 메뉴 클릭 이벤트를 처리합니다.
	/// </summary>
	/// <param name="sender">보낸 사람입니다.</param>
	/// <param name="e">클릭 이벤트 인수입니다.</param>
	protected virtual void MainGantt_ActivityCampaignDivisionMenuClick(object sender, ItemClickEventArgs e)
	{
		if (!_isEditable)
		{
			TextExtender.ShowMessageBox("NotEditableMsg", "Information");
			return;
		}

		if (TextExtender.ShowMessageBox("캠페인을 분할 하시겠습니까?", "캠페인 분할 확인",
			    MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
		{
			ActivityCampaignDivision();
		}
	}

	/// <summary>
	/// 활성 캠페인의 캠페인 분할을 수행합니다.
	/// </summary>
	protected void ActivityCampaignDivision()
	{
		// Divides the selected, editable activities out of their campaign. The rest of the
		// campaign is re-chained and retimed.
		SetModifyMode(true);
		List<Activity> divisionActs = new List<Activity>();
		List<string> selectedNodeIds = mainGantt.GetSelectNodeIds();
		string campaignId = string.Empty;

		foreach (string id in selectedNodeIds)
		{
			Activity act = Model.GetActivityById(id);
			if (act != null && !act.ReadOnly)
			{
				// When the selection spans several campaigns, the last editable activity in
				// selection order decides which campaign is re-chained.
				campaignId = act.CampaignId;
				act.CampaignId = string.Empty;
				divisionActs.Add(act);
			}
		}
		divisionActs.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));

		// An empty campaignId means no editable activity was selected, or the ones selected had no
		// campaign; nothing is re-chained then.
		if (campaignId != string.Empty)
		{
			List<Activity> mergeList = Model.GetActivities(a => a.CampaignId == campaignId)
				.Except(divisionActs).ToList();
			mergeList.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));
			if (mergeList.Count > 0)
			{
				// alts lists the remaining campaign members first (by start time), then the
				// divided ones. alts[0] is the earliest remaining member, and its resource is
				// resequenced and its following times adjusted.
				List<Activity> alts = mergeList.Union(divisionActs).ToList();
				CampaignUnMerge(alts, mergeList);

				Activity mainAct = alts[0];
				Model.RefreshSequences(mainAct.ResourceCode, false);
				Model.AdjustTimes(mainAct, false, true);

				RefreshNodes(alts);
			}
		}

		mainGantt.Update();
	}

	/// <summary>
	/// 캠페인을 언머지합니다.
	/// </summary>
	/// <param name="mergeList">언머지할 활동 목록입니다.</param>
	/// <param name="acts">원래 활동 목록입니다.</param>
	public void CampaignUnMerge(List<Activity> mergeList, List<Activity> acts)
	{
		// Links the activities in list order. The first keeps its start time and only gets a next
		// link. Each later one starts at the previous activity's teardown end. For example, a
		// teardown ending at 10:30 makes the next activity start at 10:30.
		// What followed the whole group is read before the loop rewrites the links.
		long lastNextActivityId = mergeList.OrderBy(a => a.StartTime).Last().NextActivityId;
		foreach (Activity act in mergeList)
		{
			int idx = mergeList.IndexOf(act);
			if (idx == 0)
			{
				Activity nextAct = mergeList[idx + 1];
				act.NextActivityId = nextAct.Id;
			}
			else
			{
				Activity prevActivity = mergeList[idx - 1];
				act.StartTime = prevActivity.TeardownEndTime;
				act.Updated = true;
				act.PrevActivityId = prevActivity.Id;
				// The last list entry takes the next link that followed the whole group,
				// which joins the chain back onto what followed the original campaign.
				if (idx < mergeList.Count - 1)
				{
					Activity nextAct = mergeList[idx + 1];
					act.NextActivityId = nextAct.Id;
				}
				else
				{
					act.NextActivityId = lastNextActivityId;
				}

				SetDisplayLabel(act);
				// Duration is recalculated after StartTime moves, so the end times follow the new
				// start.
				Model.RecalcDuration(act, false, false);
			}
		}
	}

	/// <summary>
	/// 메인 간트의 캠페인 머지 메뉴 클릭 이벤트를 처리합니다.
	/// </summary>
	/// <param name="sender">보낸 사람입니다.</param>
	/// <param name="e">클릭 이벤트 인수입니다.</param>
	protected virtual void MainGantt_ActivityCampaignMergeMenuClick(object sender, ItemClickEventArgs e)
	{
		if (!_isEditable)
		{
			TextExtender.ShowMessageBox("NotEditableMsg", "Information");
			return;
		}

		if (TextExtender.ShowMessageBox("캠페인을 병합 하시겠습니까?", "캠페인 병합 확인",
			    MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
		{
			// Modify mode is set before the empty-selection check, so confirming with nothing
			// selected still marks the form as modified.
			SetModifyMode(true);
			if (mainGantt.IsEmptySelectNodeIds())
			{
				return;
			}

			List<Activity> selectedActivities = new List<Activity>();
			List<string> ids = mainGantt.GetSelectNodeIds();
			string firstCampaign = string.Empty;
			foreach (string id in ids)
			{
				Activity act = Model.GetActivityById(id);
				if (act != null && !act.ReadOnly)
				{
					selectedActivities.Add(act);
				}
			}
			// After sorting, the earliest selected activity gives its campaign to the others. Each
			// later one is placed back to back from the previous teardown end, and the times after
			// it are adjusted.
			selectedActivities.Sort((act, act1) => act.StartTime.CompareTo(act1.StartTime));
			foreach (var selected in selectedActivities)
			{
				int idx = selectedActivities.IndexOf(selected);
				if (idx == 0)
				{
					firstCampaign = selected.CampaignId;
				}
				if (idx > 0)
				{
					var prevAct = selectedActivities[idx - 1];
					selected.CampaignId = firstCampaign;
					selected.StartTime = prevAct.TeardownEndTime;
					SetDisplayLabel(selected);
					Model.RecalcDuration(selected, false, false);
					Model.AdjustTimes(selected, false, true); // 뒷 활동 시간 재조합
				}
			}

			RefreshNodes(selectedActivities);
			mainGantt.Update();
		}
	}

	/// <summary>
	/// 캠페인 병합 시 필요한 추가 적인 정보가 있다면 Override하여 정보를 추가
	/// </summary>
	public virtual void CampaignMerge(List<Activity> activities, Activity mergeActivity)
	{
		// An empty or null list leaves mergeActivity untouched. Otherwise it takes the first
		// entry's campaign and gets a new label.
		if (activities == null || activities.Count == 0)
		{
			return;
		}

		string campaignId = activities.FirstOrDefault()?.CampaignId;

		mergeActivity.CampaignId = campaignId;
		SetDisplayLabel(mergeActivity);
	}

	/// <summary>
	/// 캠페인 분할 시 필요한 추가 적인 정보가 있다면 Override하여 정보를 추가
	/// </summary>
	public virtual void CampaignDivision(Activity divisionActivity)
	{
		if (divisionActivity == null)
		{
			return;
		}

		// An empty CampaignId is what marks an activity as being outside any campaign, as in
		// ActivityCampaignDivision.
		divisionActivity.CampaignId = string.Empty;
		SetDisplayLabel(divisionActivity);
	}

	/// <summary>
	/// 어플리케이션의 PopupNotification에서 Information Notification 을 표시하도록 재정의합니다.<br/>
	/// 외부에서 안띄우고 내부에서 화면을 표시합니다.
	/// </summary>
	/// <param name="contentText">ToastNotification에서 Body에 표시될 텍스트입니다.</param>
	public virtual void PopupInformationNotification(string contentText)
	{
		Image image = GetImage(MessageBoxIcon.Information);
		// The content key doubles as the notification ID, so repeating a key reuses the existing
		// toast instead of building a new one.
		IToastNotificationProperties notification = toastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);
		if (notification == null)
		{
			notification = new ToastNotification
			{
				ID = contentText,
				AppLogoImage = image,
				Image = image,
				Header = TextExtender.GetString("Information"),
				Body = TextExtender.GetString(contentText),
				Template = ToastNotificationTemplate.Text03
			};
		}
		toastNotificationsManager.Notifications.Add(notification);
		toastNotificationsManager.ShowNotification(notification);
	}

	/// <summary>
	/// 어플리케이션의 PopupNotification에서 Warning Notification 을 표시하도록 재정의합니다.<br/>
	/// 외부에서 안띄우고 내부에서 화면을 표시합니다.
	/// </summary>
	/// <param name="contentText">ToastNotification에서 Body에 표시될 텍스트입니다.</param>
	public virtual void PopupWarningNotification(string contentText, string body2 = "")
	{
		Image image = GetImage(MessageBoxIcon.Warning);
		IToastNotificationProperties notification = toastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);
		if (notification == null)
		{
			notification = new ToastNotification
			{
				ID = contentText,
				AppLogoImage = image,
				Image = image,
				Header = TextExtender.GetString("Warning"),
				Body = TextExtender.GetString(contentText),
				Body2 = TextExtender.GetString(body2),
				Template = ToastNotificationTemplate.Text04
			};
		}
		toastNotificationsManager.Notifications.Add(notification);
		toastNotificationsManager.ShowNotification(notification);
	}

	/// <summary>
	/// 어플리케이션의 PopupNotification에서 Error Notification 을 표시하도록 재정의합니다.<br/>
	/// 외부에서 안띄우고 내부에서 화면을 표시합니다.
	/// </summary>
	/// <param name="contentText">ToastNotification에서 Body에 표시될 텍스트입니다.</param>
	public virtual void PopupErrorNotification(string contentText)
	{
		Image image = GetImage(MessageBoxIcon.Error);
		IToastNotificationProperties notification = toastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);
		if (notification == null)
		{
			notification = new ToastNotification
			{
				ID = contentText,
				AppLogoImage = image,
				Image = image,
				Header = TextExtender.GetString("Error"),
				Body = TextExtender.GetString(contentText),
				Template = ToastNotificationTemplate.Text03
			};
		}
		toastNotificationsManager.Notifications.Add(notification);
		toastNotificationsManager.ShowNotification(notification);
	}

	/// <summary>
	/// 그리드 조회 시 조회 완료 토스트 알람을 보여줍니다.
	/// </summary>
	/// <param name="gridId">바인딩된 그리드 식별자 값</param>
	/// <param name="gridName">조회 결과 목록 제목 값</param>
	/// <param name="rowCount">조회된 건 수</param>
	public virtual void PopupRefreshCompletedNotification(string gridId, string gridName, int rowCount)
	{
		Image image = GetImage(MessageBoxIcon.Information);
		string popupId = $"GridRefresh_{gridId}";
		// Any earlier refresh toast for the same grid is hidden and removed first, so each grid
		// shows at most one refresh notice.
		var existing = toastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == popupId);
		if (existing != null)
		{
			toastNotificationsManager.HideNotification(existing);
			toastNotificationsManager.Notifications.Remove(existing);
		}
		var newNotification = new ToastNotification
		{
			ID = popupId,
			AppLogoImage = image,
			Image = image,
			Header = TextExtender.GetString("RefreshCompleted"),
			Body = string.Format(TextExtender.GetString("RefreshCompletedBody"), gridName, rowCount),
			Template = ToastNotificationTemplate.Text03
		};
		toastNotificationsManager.Notifications.Add(newNotification);
		toastNotificationsManager.ShowNotification(newNotification);
	}

	/// <summary>
	/// 그리드 저장 시 저장 완료 토스트 알람을 보여줍니다.
	/// </summary>
	/// <param name="gridId">바인딩된 그리드 식별자 값</param>
	/// <param name="gridName">저장 결과 목록 제목 값</param>
	/// <param name="affected">저장 영향 받은 건 수</param>
	public virtual void PopupSaveCompletedNotification(string gridId, string gridName, int affected)
	{
		Image image = GetImage(MessageBoxIcon.Information);
		string popupId = $"GridSave_{gridId}";
		// Same rule as refresh: one save toast per grid, and the newest replaces the older one.
		var existing = toastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == popupId);
		if (existing != null)
		{
			toastNotificationsManager.HideNotification(existing);
			toastNotificationsManager.Notifications.Remove(existing);
		}
		var newNotification = new ToastNotification
		{
			ID = popupId,
			AppLogoImage = image,
			Image = image,
			Header = TextExtender.GetString("SaveCompleted"),
			Body = string.Format(TextExtender.GetString("SaveCompletedBody"), gridName, affected),
			Template = ToastNotificationTemplate.Text03
		};
		toastNotificationsManager.Notifications.Add(newNotification);
		toastNotificationsManager.ShowNotification(newNotification);
	}

	/// <summary>
	/// 상태 메시지를 다국어서비스를 이용하여 화면에 표시합니다.
	/// </summary>
	/// <param name="text">표시할 텍스트의 키 값입니다.</param>
	public void SetStatusMsg(string text)
	{
		statusMsg.Caption = TextExtender.GetString(text);
	}

	/// <summary>
	/// 간트차트의 Node를 받아 Activity의 소요시간 정보를 구성합니다.
	/// </summary>
	/// <param name="node">타임슬롯을 반환할 간트 차트 노드입니다.</param>
	/// <returns>소요 시간 정보 ActivityTimeSlot</returns>
	public virtual ActivityTimeSlot GetActivityTimeSlot(VcNode node)
	{
		return new ActivityTimeSlot(mainGantt.GetPrepareStartTime(node), mainGantt.GetPrepareEndTime(node),
			mainGantt.GetStartTime(node), mainGantt.GetEndTime(node),
			mainGantt.GetTeardownStartTime(node), mainGantt.GetTeardownEndTime(node));
	}

	/// <summary>
	/// ActivityTimeSlot의 시간 정보를 Activity에 설정합니다.<br/>
	/// </summary>
	/// <param name="slot">TimeSlot 정보를 가진 ActivityTimeSlot 객체입니다.</param>
	/// <param name="activity">시간 정보를 설정할 활동 객체입니다.</param>
	public virtual void SetActivityTime(Activity activity, ActivityTimeSlot slot)
	{
		if (activity == null)
		{
			return;
		}

		activity.PrepareStartTime = slot.PrepareStartTime;
		activity.PrepareEndTime = slot.PrepareEndTime;
		activity.StartTime = slot.StartTime;
		activity.EndTime = slot.EndTime;
		activity.TeardownStartTime = slot.TeardownStartTime;
		activity.TeardownEndTime = slot.TeardownEndTime;
	}

	/// <summary>
	/// Activity객체에 구성된 시간을 Node에 설정합니다.<br/>
	/// </summary>
	/// <param name="node">설정할 간트 차트 노드입니다.</param>
	/// <param name="activity">노드에 설정된 시간 정보 Activity 입니다.</param>
	public virtual void SetNodeTimeByActivity(VcNode node, Activity activity)
	{
		if (node == null || activity == null)
		{
			return;
		}

		mainGantt.SetPrepareStartTime(node, activity.PrepareStartTime);
		mainGantt.SetPrepareEndTime(node, activity.PrepareEndTime);
		mainGantt.SetStartTime(node, activity.StartTime);
		mainGantt.SetEndTime(node, activity.EndTime);
		mainGantt.SetTeardownStartTime(node, activity.TeardownStartTime);
		mainGantt.SetTeardownEndTime(node, activity.TeardownEndTime);
	}

	/// <summary>
	/// Form Title을 구해옵니다.
	/// </summary>
	/// <returns>Form TITLE + Version/ 버전 빌드 날짜</returns>
	public virtual string GetTitle()
	{
		return string.Format(TextExtender.GetString("Title"),
			VersionText.GetVersion(FormVersion),
			VersionText.GetBuildDate(BuildDate));
	}

	/// <summary>
	/// 라이선스 정보가 포함된 Form Title을 구해옵니다.
	/// </summary>
	/// <returns>라이선스 정보가 추가된 Form TITLE + Version/ 버전 빌드 날짜 / 라이선스 기한</returns>
	public virtual string GetLicenseTitle()
	{
		return string.Format(TextExtender.GetString("TitleWithLicense"),
			VersionText.GetVersion(FormVersion),
			VersionText.GetBuildDate(BuildDate),
			ApsLicense?.GetStringExpireDate());
	}

	/// <summary>
	/// 커맨드를 실행합니다.
	/// Redo와 Undo가 필요한 Command에만 실행하도록 합니다.
	/// </summary>
	/// <param name="command">실행할 커맨드 객체입니다.</param>
	public virtual void ExecuteCommand(Command command)
	{
		// Only undoable commands are blocked in monitoring mode or when editing is off. Other
		// commands always run.
		if (command is UndoableCommand)
		{
			if (MonitoringMode)
			{
				TextExtender.ShowMessageBox("MonitoringModeNotEditing", "Information");
				return;
			}
			if (!_isEditable)
			{
				TextExtender.ShowMessageBox("NotEditableMsg", "Information");
				return;
			}
		}

		// Modify mode and the detail chart are refreshed only when an undoable command actually
		// ran.
		if (commandManager.ExecuteCommand(command) && command is UndoableCommand)
		{
			SetModifyMode(true);
			RefreshAfterEdit();
		}
		// The command goes to the history the dispatcher's requests go to, which undo and redo read.
		CommandManager.Record(command, UndoHistory);
		// Undo/redo buttons follow the command stack after every command that was not blocked.
		redoBtn.Enabled = UndoHistory.CanRedo;
		undoBtn.Enabled = UndoHistory.CanUndo;
	}

	/// <summary>
	/// After a command or a dispatcher request that changed the plan: the open detail chart (the SyncGantt view's
	/// aux chart, ChartModule) and the property panel show the edited values. The panel refills the activity it
	/// shows, as a reload of the chart drops the selection.
	/// </summary>
	private void RefreshAfterEdit()
	{
		RecalcDetailChartData();
		RefreshActivityProperty(activityProperty.EditingActivityId);
	}

	/// <summary>
	/// 창 크기를 조정할 때 패널 높이를 계산합니다.
	/// </summary>
	[Obsolete("레이아웃 변경으로 메서드는 삭제 예정입니다.")]
	protected virtual void Splitter_SplitterMoved(object sender, SplitterEventArgs e)
	{
		// Heights are kept as ratios of the control height, for example 300 / 900 = 0.333, so
		// panels can be scaled on resize.
		_activityDataGridHeightRatio = (double)gridPanel.Height / Height;
		_hybridViewHeightRatio = (double)hybridViewPanel.Height / Height;
	}

	/// <summary>
	/// 액세스 사용자 리스트를 로드하고 폼을 표시합니다.
	/// </summary>
	protected void AccessUserListBtn_ItemClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			List<AccessUser> userList = Model.LoadGanttAccessUserList();
			// The user list dialog is shown with the license limit, so the count can be compared
			// against it.
			using (AccessUserListForm accessUserList = new AccessUserListForm(TextExtender, userList, GetLicenseLimit()))
			{
				accessUserList.ShowDialog();
			}
		}
		catch (Exception ex)
		{
			// A load failure is logged and shown as a toast instead of being rethrown.
			_log.Error($"AccessUserList Exception : {ex}");
			PopupErrorNotification("FailAccessList");
		}
	}

	/// <summary>
	/// 라이선스 제한 수를 가져옵니다.
	/// </summary>
	/// <returns>라이선스 제한 수입니다.</returns>
	public int GetLicenseLimit()
	{
		if (ApsLicense == null)
		{
			// With no license loaded, the limit is 100.
			return 100;
		}

		return ApsLicense.GetLicenseLimit();
	}

	/// <summary>
	/// 중복되는 활동에 대한 접근을 확인하고, 다이얼로그 결과와 수정된 날짜를 반환합니다.
	/// </summary>
	/// <param name="activity">접근을 확인할 활동 객체입니다.</param>
	/// <param name="editStartTime">수정할 시작 시간입니다.</param>
	/// <returns>다이얼로그 결과와 수정된 날짜를 포함하는 키-값 쌍입니다.</returns>
	public virtual KeyValuePair<DialogResult, DateTime?> GetAccessible(Activity activity, DateTime editStartTime)
	{
		// Finds the earliest following activity that is not accessible. The prompt appears only
		// when that activity starts before the requested time.
		Activity occupiedActivity = Model.GetFollowingActivities(activity)
			?.Where(a => !a.IsAccessible)
			?.OrderBy(a => a.StartTime)
			?.FirstOrDefault();

		DialogResult result = DialogResult.None;
		DateTime? date = null;

		if (occupiedActivity != null && occupiedActivity.StartTime < editStartTime)
		{
			DateTime accessibleDate = Model.GetAccessibleDate(activity, occupiedActivity);

			string description = $"위반되지 않는 시간으로 이동{Environment.NewLine}{accessibleDate:HH:mm yyyy-MM-dd}";

			using MessageForm messageForm = new MessageForm(TextExtender.GetString("InaccessMoveMsg"),
				MessageForm.Question, "이동", "취소", description);
			result = messageForm.ShowDialog();
			if (result == DialogResult.Yes)
			{
				date = accessibleDate;
			}
		}

		// Returns None with a null date when no prompt was needed. The date is set only when the
		// user chose Yes.
		return new KeyValuePair<DialogResult, DateTime?>(result, date);
	}

	/// <summary>
	/// 스케줄 배포 이벤트
	/// </summary>
	protected virtual void ScenarioPublishBtn_ItemClick(object sender, ItemClickEventArgs e)
	{
		if (!Model.Loaded())
		{
			TextExtender.ShowMessageBox("NoScenarioSelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return;
		}

		if (TextExtender.ShowMessageBox("현재 시나리오를 배포하시겠습니까?", "스케줄 배포",
			    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
		{
			return;
		}

		// The publish result decides between a success toast and an error box. A null error code
		// falls back to the "Error" key.
		RequestArgs result = Model.ScenarioPublish();
		if (result.IsSuccess)
		{
			PopupInformationNotification("ScenarioPublishMsg");
		}
		else
		{
			TextExtender.ShowErrorMessageBox(result.ErrorCode ?? "Error", result.DetailErrorMessage ?? "");
		}
	}

	public bool ShowResourceAssignmentConfirmation()
	{
		MessageForm message = new MessageForm("계획대상이 아닌 설비이므로 할당이 불가능합니다. 그래도 할당하시겠습니까?",MessageForm.Question,"이동","취소");
		// Any result other than Cancel, including closing the dialog, counts as confirmation.
		if (message.ShowDialog() == DialogResult.Cancel)
		{
			message.Dispose();
			return false;
		}
		else
		{
			message.Dispose();
			return true;
		}
	}
	/// <summary>
	/// 선택된 노드를 잘라내기 합니다
	/// </summary>
	public void Cut()
	{
		// Cuts the selected nodes. Nodes with progress, and read-only activities, are skipped and
		// stay uncut.
		if (mainGantt.IsEmptySelectNodeIds())
		{
			return;
		}

		List<VcNode> nodes = mainGantt.GetSelectNodes();
		if (nodes.Count == 0)
		{
			return;
		}

		// 이전 잘라내기내역 지우기
		if (ClipBoard.ToList().Count > 0)
		{
			// The clipboard holds one cut batch at a time; the earlier batch is cleared before the
			// new one is added.
			ClipBoard.CutClear(this);
		}

		List<long> acts = new List<long>();
		foreach (Activity activity in nodes.Where(node => !(mainGantt.GetProgress(node) > 0))
			         .Select(node => GetActivity(node)).OfType<Activity>().Where(activity => !activity.ReadOnly))
		{
			activity.SetCut(true);
			mainGantt.UpdateNode(activity);
			// Unassigned activities are also shown in the unassigned Gantt, so that view is
			// updated too.
			if (activity.ResourceCode == "unassigned" && UnassignedGantt != null)
			{
				UnassignedGantt.UpdateNode(activity);
				UnassignedGantt.LayerCollection.Update();
			}
			acts.Add(activity.Id);
		}

		// Only the ids of activities actually marked as cut go into the clipboard. An empty list
		// is still added when every node was skipped.
		ClipBoard.Add(acts);
		mainGantt.LayerCollection.Update();
		mainGantt.ClearSelectNodeIds(true);
	}
}
