/*
 * Gives model-changing commands undo and redo by diffing the model before and after the change.
 * Execute clones every activity, precedence, resource, work calendar and break calendar, calls the
 * subclass's Run, then compares the clones with the live model by Id. For each changed object it
 * appends a State of old values to PrevState and a State of new values to NextState. Undo applies
 * PrevState and Redo applies NextState through SetState, which writes the values back by property
 * name and type name and then redraws the charts. The snapshot must come before Run, and the diff
 * after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.command
{
	public abstract class UndoableCommand : Command, application.IUndoEntry
	{
		private static readonly NLog.Logger _log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// PrevState and NextState grow together in AddState, so entries at the same index describe
		/// the same object.
		/// </summary>
		public List<State> PrevState { get; set; } = new List<State>();
		public List<State> NextState { get; set; } = new List<State>();
		IReadOnlyList<State> application.IUndoEntry.PrevState => PrevState;

		/// <summary>
		/// Snapshot lists are filled only during Execute and are replaced with empty lists by
		/// ReleaseSnapshots.
		/// </summary>
		protected List<object> OldActivities  = new List<object>();
		protected List<object> OldPrecedences = new List<object>();
		protected List<object> OldResources   = new List<object>();
		protected List<object> OldWorkCalendars = new List<object>();
		protected List<object> OldBreakCalendars = new List<object>();

		protected UndoableCommand(SmartGanttForm ganttForm) : base(ganttForm)
		{
		}

		public override bool Execute()
		{
			System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

			// The clones must be taken before Run so the later comparison sees values from before
			// the command.
			OldPrecedences = GanttForm.Model.Precedences
				.ConvertAll(p => (object)p.Clone())
				.ToList();
			OldActivities = GanttForm.Model.Activities
				.ConvertAll(a => (object)GanttForm.Model.CloneActivity<object>(a))
				.ToList();
			// Only the values of the Resources entries are kept; the snapshot holds resources, not
			// their keys.
			OldResources = GanttForm.Model.Resources
				.Select(r => (object)r.Value.Clone())
				.ToList();
			OldWorkCalendars = GanttForm.Model.WorkCalendars
				.ConvertAll(wc => (object)wc.Clone())
				.ToList();
			OldBreakCalendars = GanttForm.Model.BreakCalendars
				.ConvertAll(bc => (object)bc.Clone())
				.ToList();

			System.TimeSpan afterSnapshot = sw.Elapsed;

			// A failed Run returns false before any diff, so no undo state is recorded.
			if (!Run())
			{
				return false;
			}

			System.TimeSpan afterRun = sw.Elapsed;

			SaveModelDiff();

			_log.Debug("[로드 속도] {0} {1:F3}초 (작업 {2}개, 변경 {3}건) 스냅샷 {4:F3} / 실행 {5:F3} / 변경비교 {6:F3}",
				GetType().Name,
				sw.Elapsed.TotalSeconds,
				OldActivities.Count,
				PrevState.Count,
				afterSnapshot.TotalSeconds,
				(afterRun - afterSnapshot).TotalSeconds,
				(sw.Elapsed - afterRun).TotalSeconds);

			// Released after the log line, which still reads OldActivities.Count.
			ReleaseSnapshots();
			return true;
		}

		private void ReleaseSnapshots()
		{
			OldActivities    = new List<object>();
			OldPrecedences   = new List<object>();
			OldResources     = new List<object>();
			OldWorkCalendars = new List<object>();
			OldBreakCalendars = new List<object>();
		}

		/// <summary>
		/// Subclasses make their model change here; returning false aborts Execute.
		/// </summary>
		public abstract bool Run();
		public virtual void Redo()
		{
			SetState(NextState);
		}

		public virtual void Undo()
		{
			SetState(PrevState);
		}

		private void SaveModelDiff()
		{
			// The type passed with each list is stored in the State, and SetState later dispatches
			// on its Name.
			SaveObjectDiff(OldActivities,    [.. GanttForm.Model.Activities.Select(a => (object)a)],             typeof(Activity));
			SaveObjectDiff(OldPrecedences,   [.. GanttForm.Model.Precedences.Select(p => (object)p)],            typeof(Precedence));
			SaveObjectDiff(OldResources,     [.. GanttForm.Model.Resources.Select(r => (object)r.Value)],       typeof(Resource));
			SaveObjectDiff(OldWorkCalendars, [.. GanttForm.Model.WorkCalendars.Select(wc => (object)wc)],        typeof(WorkCalendar));
			SaveObjectDiff(OldBreakCalendars, [.. GanttForm.Model.BreakCalendars.Select(bc => (object)bc)],      typeof(BreakCalendar));
		}

		private void SaveObjectDiff(List<object> oldList, List<object> newList, System.Type type)
		{
			// Objects are keyed by their Id as text, with a missing Id mapping to the empty key;
			// ToDictionary throws on duplicate keys, so Ids must be unique within each list.
			var oldObjMap = oldList.ToDictionary(o => FieldUtil.GetPropValue(o, "Id")?.ToString() ?? "", o => o);
			var newObjMap = newList.ToDictionary(o => FieldUtil.GetPropValue(o, "Id")?.ToString() ?? "", o => o);

			// The union covers objects present only before Run (removed), only after it (added),
			// and in both.
			foreach (string id in oldObjMap.Keys.Union(newObjMap.Keys).Distinct())
			{
				var oldObj = oldObjMap.GetValueOrDefault(id);
				var newObj = newObjMap.GetValueOrDefault(id);
				var obj = newObj ?? oldObj;
				if (obj == null)
				{
					continue;
				}

				newObj = CheckNewObj(newObj, obj, id);

				// Pairs where neither side reports IsModified are skipped without comparing.
				if (!IsModifiedObjs(oldObj, newObj))
				{
					continue;
				}
				var compare = new Compare();
				// Difference returns true when values differ and fills OldDiff and NewDiff, which
				// become the two States.
				if (compare.Difference(oldObj, newObj))
				{
					AddState(type, oldObj, newObj, compare);
				}
			}
		}

		private void AddState(System.Type type, object oldObj, object newObj, Compare compare)
		{
			string? oldId = FieldUtil.GetPropValue(oldObj, "Id")?.ToString();
			string? newId = FieldUtil.GetPropValue(newObj, "Id")?.ToString();
			// The old Id wins when present: old "42" and new "57" give 42; both blank give -1.
			long id = GetId(oldId, newId);
			var oldState = new State(id, compare.OldDiff, type);
			var newState = new State(id, compare.NewDiff, type);

			// Guards against adding the same State objects twice.
			if (PrevState.Contains(oldState) || NextState.Contains(newState))
			{
				return;
			}

			PrevState.Add(oldState);
			NextState.Add(newState);

			DebugUtil.TraceUndo($"[{type.Name}] oldDiff {id} " + string.Join(",", compare.OldDiff));
			DebugUtil.TraceUndo($"[{type.Name}] oldDiff {id} " + string.Join(",", compare.NewDiff));
		}

		private static long GetId(string? oldId, string? newId)
		{
			if (!string.IsNullOrWhiteSpace(oldId))
			{
				// Convert.ToInt64 throws FormatException when the Id text is not a whole number.
				return System.Convert.ToInt64(oldId);
			}

			if (!string.IsNullOrWhiteSpace(newId))
			{
				return System.Convert.ToInt64(newId);
			}

			return -1;
		}

		private static bool IsModifiedObjs(object? oldObj, object? newObj)
		{
			// Each non-null object must be a PersistableObject, or the cast throws
			// InvalidCastException.
			return (oldObj != null && ((PersistableObject)oldObj).IsModified()) ||
			       (newObj != null && ((PersistableObject)newObj).IsModified());
		}

		private static object CheckNewObj(object? newObj, object obj, string objId)
		{
			if (newObj != null)
			{
				return newObj;
			}

			// Activator.CreateInstance needs a public parameterless constructor on the object's
			// type.
			object? createObj = System.Activator.CreateInstance(obj.GetType());
			if (createObj != null)
			{
				FieldUtil.SetPropValue(createObj, "Id", objId);
				FieldUtil.SetPropValue(createObj, "Removed", true);
				newObj = createObj;
			}

			return newObj;
		}

		private void SetState(List<State> states)
		{
			// A null or empty list returns before chart updates are suspended, so nothing is
			// redrawn.
			if (states == null || !states.Any())
			{
				return;
			}

			GanttForm.MainGantt.SuspendUpdate(true);
			// States without a type are dropped, and type names not listed in the switch are
			// ignored.
			var targetStates = states.Where(s => s?.StateType != null).ToList();
			foreach (var state in targetStates)
			{
				switch (state.StateType.Name)
				{
					case "Activity":
						SetStateActivity(state);
						break;
					case "Precedence":
						SetStatePrecedence(state);
						break;
					case "Resource":
						SetStateResource(state);
						break;
					case "WorkCalendar":
						SetStateWorkCalendar(state);
						break;
					case "BreakCalendar":
						SetStateBreakCalendar(state);
						break;
				}
			}

			GanttForm.RefreshNodes(true, false);
			// The SyncGantt view the window shows is reloaded from the restored model as well, its
			// selection kept as the legacy chart keeps it.
			var selected = GanttForm.SyncGanttView.GetSelectNodeIds();
			GanttForm.RefreshSyncGanttView();
			GanttForm.SyncGanttView.SelectNodes(selected);
			// Updates are resumed only after every state is applied and the views are reloaded, so
			// the chart redraws once.
			GanttForm.MainGantt.SuspendUpdate(false);
			GanttForm.MainGantt.EndLoading();
			GanttForm.UnassignedGantt?.EndLoading();
			GanttForm.SetUnassignedGanttHeight();
		}

		private void SetStateActivity(State state)
		{
			// Looks the activity up by the State's Id; when the State has Added set to true and no
			// such activity exists, a new one with that Id is added first.
			var activity = GanttForm.Model.GetActivityById(state.Id);
			KeyValuePair<string, object> findAdded = state.KeyValues.ToList().Find(pair => pair.Key == "Added");
			if (!findAdded.Equals(default(KeyValuePair<string, object>)) && findAdded.Value != null &&
			    (bool)findAdded.Value && activity == null)
			{
				GanttForm.Model.Activities.Add(GanttForm.Model.NewActivity(state.Id));
				activity = GanttForm.Model.GetActivityById(state.Id);
			}

			// With no matching activity and no Added flag the state is ignored.
			if (activity == null)
			{
				return;
			}

			GanttForm.Model.AddChartRecalcTargetDatas(activity);

			// When the State carries an Id entry and the live activity is flagged Added, the
			// activity is removed from the model and its node deleted instead of being updated.
			KeyValuePair<string, object> find = state.KeyValues.ToList().Find(pair => pair.Key == "Id");
			if (!find.Equals(default(KeyValuePair<string, object>)) && find.Value != (object)state.Id &&
			    activity.Added)
			{
				GanttForm.Model.Activities.Remove(activity);
				DeleteNode(activity);
				return;
			}

			foreach (var keyValuePair in state.KeyValues)
			{
				// Runs before the value is written, while the activity still reports its current
				// resource, so its node can leave the unassigned chart.
				ValidateUnassigned(activity, keyValuePair.Key, keyValuePair.Value);
				FieldUtil.SetPropValue(activity, keyValuePair.Key, keyValuePair.Value);
			}

			GanttForm.RefreshNode(GanttForm.MainGantt, activity, false);
			// An activity whose resource code is "unassigned" after restoring is shown on the
			// unassigned chart too.
			if (activity.ResourceCode == "unassigned")
			{
				GanttForm.UnassignedGantt?.AddNode(activity);
			}
		}

		private void SetStatePrecedence(State state)
		{
			// Find returns a default pair when the key is absent, so a missing flag casts to a
			// null bool?.
			bool? added = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == "Added").Value;
			bool? removed = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == "Removed").Value;
			bool oldAdded = added ?? false;
			bool oldRemoved = removed ?? false;

			var precedence = GanttForm.Model.Precedences.Find(p => p.Id == state.Id);

			// A State carrying neither flag is treated as a removal.
			if (!added.HasValue && !removed.HasValue)
			{
				oldRemoved = true;
			}

			// Removal takes the link out of the model and deletes its drawn link from the main
			// chart.
			if (oldRemoved && precedence != null)
			{
				GanttForm.RemovePrecedence(precedence.Id);
				GanttForm.MainGantt.GetLinkByID(precedence.Id)?.Delete();
			}
			else if (oldAdded)
			{
				// Recreates a link that was deleted, keeping its original Id. A link still in the
				// model is updated in place and not listed twice.
				bool isNew = precedence == null;
				if (precedence == null)
				{
					precedence = new Precedence { Id = state.Id };
				}

				foreach (var keyValuePair in state.KeyValues)
				{
					FieldUtil.SetPropValue(precedence, keyValuePair.Key, keyValuePair.Value);
				}

				GanttForm.MainGantt.AddPrecedence(precedence);
				if (isNew)
				{
					GanttForm.Model.Precedences.Add(precedence);
				}
			}
		}

		private void SetStateResource(State state)
		{
			// Resources are only updated, never recreated or removed; an unknown Id is ignored.
			var resource = GanttForm.Model.Resources.Select(r => r.Value).FirstOrDefault(r => r.Id == state.Id);
			if (resource == null)
			{
				return;
			}

			foreach (var keyValuePair in state.KeyValues)
			{
				FieldUtil.SetPropValue(resource, keyValuePair.Key, keyValuePair.Value);
			}

			GanttForm.RefreshResource(resource);
			// Break calendars are drawn per resource code, so they are refreshed with the
			// resource, on the shown SyncGantt view.
			GanttForm.ResourceModule.RefreshBreakCalendar(resource.ResourceCode);
		}

		private void SetStateWorkCalendar(State state)
		{
			// An absent calendar is recreated with the State's Id when the State has Added set to
			// true.
			WorkCalendar? resource = GanttForm.Model.WorkCalendars.FirstOrDefault(r => r.Id == state.Id);
			bool oldAdded = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == "Added").Value ?? false;
			object? oldId = state.KeyValues.ToList().Find(pair => pair.Key == "Id").Value;
			if (resource == null && oldAdded)
			{
				resource = new WorkCalendar { Id = state.Id };
				GanttForm.Model.WorkCalendars.Add(resource);
			}

			if (resource == null)
			{
				return;
			}

			// The calendar is removed when it was added and not updated since, or when the State
			// has no Id entry and no Added flag.
			if ((resource.Added && !resource.Updated) || (oldId == null && !oldAdded))
			{
				GanttForm.Model.WorkCalendars.Remove(resource);
				return;
			}

			foreach (var keyValuePair in state.KeyValues)
			{
				FieldUtil.SetPropValue(resource, keyValuePair.Key, keyValuePair.Value);
			}
		}

		private void SetStateBreakCalendar(State state)
		{
			// Same handling as for work calendars, applied to the break calendar list.
			BreakCalendar? resource = GanttForm.Model.BreakCalendars.FirstOrDefault(r => r.Id == state.Id);
			bool oldAdded = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == "Added").Value ?? false;
			object? oldId = state.KeyValues.ToList().Find(pair => pair.Key == "Id").Value;
			if (resource == null && oldAdded)
			{
				resource = new BreakCalendar { Id = state.Id };
				GanttForm.Model.BreakCalendars.Add(resource);
			}

			if (resource == null)
			{
				return;
			}

			if ((resource.Added && !resource.Updated) || (oldId == null && !oldAdded))
			{
				GanttForm.Model.BreakCalendars.Remove(resource);
				return;
			}

			foreach (var keyValuePair in state.KeyValues)
			{
				FieldUtil.SetPropValue(resource, keyValuePair.Key, keyValuePair.Value);
			}
		}

		private void DeleteNode(Activity act)
		{
			// An unassigned activity is deleted from the unassigned chart when that chart exists;
			// otherwise, and for all other activities, from the main chart.
			if (act.IsUnassigned() && GanttForm.UnassignedGantt != null)
			{
				GanttForm.UnassignedGantt?.DeleteNode(act.Id.ToString());
			}
			else
			{
				GanttForm.MainGantt.DeleteNode(act.Id.ToString());
			}
		}

		private void ValidateUnassigned(Activity act, string keyValueKey, object? keyValueValue)
		{
			// Applies only when an unassigned activity is having its ResourceCode set to another
			// value, and removes its node from the unassigned chart.
			if (act.IsUnassigned() && GanttForm.UnassignedGantt != null && keyValueKey == "ResourceCode" &&
			    keyValueValue != (object)"unassigned")
			{
				GanttForm.UnassignedGantt?.DeleteNode(act.Id.ToString());
			}
		}
	}
}
