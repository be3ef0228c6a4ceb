/*
 * Replays saved property snapshots onto a Gantt model and reports each change to a view. Apply
 * sends every state to one handler per entity kind, chosen by the name of the state's type. Each
 * handler finds its entity by Id and may create or drop it according to the snapshot's Added,
 * Removed and Id entries. Otherwise the handler writes every key/value pair onto the entity's
 * properties. The activity, precedence and resource handlers notify the view for each entity,
 * while the calendar handlers do not. After the loop the view gets one EndRestore call carrying
 * flags gathered from the activity states.
 */
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.application;

public static class ModelStateApplier
{
  public static void Apply(GanttModel model, List<State> states, IUndoView view)
  {
    // A null or empty list returns before EndRestore, so the view gets no end call at all.
    if (states == null || !states.Any())
    {
      return;
    }
    var beginRestore = false;
    var disabledActivityResource = false;

    // States with no type are skipped, and types outside the five handled names fall through the
    // switch untouched.
    foreach (var state in states.Where(s => s?.StateType != null))
    {
      switch (state.StateType.Name)
      {
        case nameof(Activity):

          // The |= keeps the flag true once any activity restore has changed its unassigned
          // status.
          disabledActivityResource |= SetStateActivity(model, state, view);
          beginRestore = true;

          break;
        case nameof(Precedence):
          SetStatePrecedence(model, state, view);

          break;
        case nameof(Resource):
          SetStateResource(model, state, view);

          break;
        case nameof(WorkCalendar):
          SetStateWorkCalendar(model, state);

          break;
        case nameof(BreakCalendar):
          SetStateBreakCalendar(model, state);

          break;
      }
    }
    // The activities are looked up again by Id after all states are applied, so they reflect the
    // restored model.
    view.EndRestore(beginRestore, disabledActivityResource, states.Where(s => s?.StateType == typeof(Activity)).Select(s => model.GetActivityById(s.Id)));
  }
  private static bool SetStateActivity(GanttModel model, State state, IUndoView view)
  {
    var act = model.GetActivityById(state.Id);

    var pair = state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Added));

    // Find returns a default pair when no Added key exists, so comparing against default and null
    // keeps a missing or null entry from being cast to bool.
    if (!pair.Equals(default(KeyValuePair<string, object?>)) && pair.Value != null && (bool)pair.Value)
    {
      if (act == null)
      {
        // An activity marked Added but absent from the model is recreated with the snapshot's Id
        // before its values are copied.
        model.Activities.Add(model.NewActivity(state.Id));
        act = model.GetActivityById(state.Id);
      }
    }
    if (act == null)
    {
      return false;
    }
    model.AddChartRecalcTargetDatas(act);

    // Records whether the activity was unassigned before restoring, so the return value can report
    // a change of that status.
    var del = act.ResourceCode == "unassigned";

    pair = state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Id));
    if (!pair.Equals(default(KeyValuePair<string, object?>)) && pair.Value != (object)state.Id && act.Added)
    {
      model.Activities.Remove(act);
      view.ActivityRemoved(act);
      // A removed activity reports whether it was unassigned when it was removed.
      return del;
    }
    foreach (var item in state.KeyValues)
    {
      FieldUtil.SetPropValue(act, item.Key, item.Value, null);
    }
    view.ActivityRestored(act);

    // True when restoring moved the activity into or out of the unassigned resource, for example
    // from unassigned to another code.
    return del != (act.ResourceCode == "unassigned");
  }

  private static void SetStatePrecedence(GanttModel model, State state, IUndoView view)
  {
    var added = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == nameof(Precedence.Added)).Value;
    var removed = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == nameof(Precedence.Removed)).Value;
    var bAdded = added.GetValueOrDefault();
    var bRemoved = removed.GetValueOrDefault();
    var prec = model.Precedences.Find(p => p.Id == state.Id);
    // A snapshot with neither flag is treated as a removal.
    if (!added.HasValue && !removed.HasValue)
    {
      bRemoved = true;
    }
    if (bRemoved && prec != null)
    {
      view.RemovePrecedence(prec);
      return;
    }
    if (bAdded)
    {
      var isNew = prec == null;
      var wasRemoved = prec != null && prec.Removed;
      if (prec == null)
      {
        prec = new Precedence() { Id = state.Id };
      }
      foreach (var item in state.KeyValues)
      {
        FieldUtil.SetPropValue(prec, item.Key, item.Value, null);
      }
      if (isNew)
      {
        model.Precedences.Add(prec);
      }
      // Only a new precedence, or one flagged Removed before the copy, is connected to its
      // activities again.
      if (isNew || wasRemoved)
      {
        model.ConnectActivityBy(prec);
      }
      view.PrecedenceRestored(prec);
    }
    else if (prec != null && prec.Removed)
    {
      // A removed precedence comes back only when the snapshot holds Removed as explicitly false;
      // a missing Removed entry leaves it alone.
      if (removed == false)
      {
        foreach (var item in state.KeyValues)
        {
          FieldUtil.SetPropValue(prec, item.Key, item.Value, null);
        }
        model.ConnectActivityBy(prec);
        view.PrecedenceRestored(prec);
      }
    }
  }

  private static void SetStateResource(GanttModel model, State state, IUndoView view)
  {
    // Resources are looked up among the dictionary values by Id, and an unknown Id is ignored
    // because no resource is created here.
    var res = model.Resources.Select(r => r.Value).FirstOrDefault(r => r.Id == state.Id);
    if (res == null)
    {
      return;
    }
    foreach (var item in state.KeyValues)
    {
      FieldUtil.SetPropValue(res, item.Key, item.Value, null);
    }
    view.ResourceRestored(res);
  }

  private static void SetStateWorkCalendar(GanttModel model, State state)
  {
    var res = model.WorkCalendars.FirstOrDefault(r => r.Id == state.Id);
    // The Activity property names serve as the key strings for calendars too.
    var added = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Added)).Value;
    var id = state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Id)).Value;
    if (res == null && added.GetValueOrDefault())
    {
      res = new WorkCalendar() { Id = state.Id };
      model.WorkCalendars.Add(res);
    }
    if (res == null)
    {
      return;
    }
    // The calendar is dropped when it is added and not updated, or when the snapshot has no Id
    // value and no true Added flag; otherwise its values are copied.
    if ((res.Added && !res.Updated) || (id == null && added.GetValueOrDefault() == false))
    {
      model.WorkCalendars.Remove(res);
      return;
    }
    foreach (var item in state.KeyValues)
    {
      FieldUtil.SetPropValue(res, item.Key, item.Value, null);
    }
  }

  private static void SetStateBreakCalendar(GanttModel model, State state)
  {
    var res = model.BreakCalendars.FirstOrDefault(r => r.Id == state.Id);
    var added = (bool?)state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Added)).Value;
    var id = state.KeyValues.ToList().Find(pair => pair.Key == nameof(Activity.Id)).Value;
    if (res == null && added.GetValueOrDefault())
    {
      res = new BreakCalendar() { Id = state.Id };
      model.BreakCalendars.Add(res);
    }
    if (res == null)
    {
      return;
    }
    // The same rule as for work calendars, applied to the break calendar list.
    if ((res.Added && !res.Updated) || (id == null && added.GetValueOrDefault() == false))
    {
      model.BreakCalendars.Remove(res);
      return;
    }
    foreach (var item in state.KeyValues)
    {
      FieldUtil.SetPropValue(res, item.Key, item.Value, null);
    }
  }
}
