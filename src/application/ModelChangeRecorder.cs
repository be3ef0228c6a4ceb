/*
 * Records model changes as undo state. Take stores Clone results of the model's activities,
 * precedences, resource values and both calendar lists. Diff later matches each snapshot list
 * against the model's current list by Id. For each Id whose object reports IsModified and whose
 * fields differ under Compare, it appends old differences to prevState and new differences to
 * nextState. A snapshot must be taken before the changes it should capture.
 */
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.application;

/// <summary>
/// Holds every list as plain objects so one diff routine can serve all entity types.
/// </summary>
public sealed class ModelSnapshot(List<object> activities, List<object> precedences, 
    List<object> resources, List<object> workCalendars, List<object> breakCalendars)
{
    public List<object> Activities     { get; } = activities;
    public List<object> Precedences    { get; } = precedences;
    public List<object> Resources      { get; } = resources;
    public List<object> WorkCalendars  { get; } = workCalendars;
    public List<object> BreakCalendars { get; } = breakCalendars;
}

public static class ModelChangeRecorder
{
    public static ModelSnapshot Take(GanttModel model)
    {
        var precedences  = model.Precedences   .ConvertAll(p => (object)p.Clone()).ToList();
        var activities   = model.Activities    .ConvertAll(a => (object)model.CloneActivity<object>(a)).ToList();
        // Resources is keyed, so only the values are snapshotted, matching the Resource values
        // that Diff reads from the model.
        var resources    = model.Resources.Select(r => (object)r.Value.Clone()).ToList();
        var workCalendars  = model.WorkCalendars .ConvertAll(wc => (object)wc.Clone()).ToList();
        var breakCalendars = model.BreakCalendars.ConvertAll(bc => (object)bc.Clone()).ToList();
        return new ModelSnapshot(activities, precedences, resources, workCalendars, breakCalendars);
    }

    public static void Diff(ModelSnapshot before, GanttModel model, List<State> prevState, List<State> nextState)
    {
        SaveObjectDiff(before.Activities,     model.Activities    .Select(a => (object)a).ToList(), typeof(Activity),     prevState, nextState);
        SaveObjectDiff(before.Precedences,    model.Precedences   .Select(p => (object)p).ToList(), typeof(Precedence),    prevState, nextState);
        SaveObjectDiff(before.Resources,      model.Resources     .Select(r => (object)r.Value).ToList(), typeof(Resource),
            prevState, nextState);
        SaveObjectDiff(before.WorkCalendars,  model.WorkCalendars .Select(wc => (object)wc).ToList(),  typeof(WorkCalendar),  prevState, nextState);
        SaveObjectDiff(before.BreakCalendars, model.BreakCalendars.Select(bc => (object)bc).ToList(),  typeof(WorkCalendar), prevState, nextState);
    }

    private static void SaveObjectDiff(List<object> oldList, List<object> newList, Type type, List<State> prevState, List<State> nextState)
    {
        // Objects are keyed by their Id as text, and a null Id becomes the empty key; ToDictionary
        // throws if two objects share a key.
        var oldDic = oldList.ToDictionary(o => FieldUtil.GetPropValue(o, "Id")?.ToString() ?? "", o => o);
        var newDic = newList.ToDictionary(o => FieldUtil.GetPropValue(o, "Id")?.ToString() ?? "", o => o);

        var allKeys = oldDic.Keys
            .Union(newDic.Keys)
            .Distinct();

        foreach (var key in allKeys)
        {
            oldDic.TryGetValue(key, out var oldObject);
            newDic.TryGetValue(key, out var newObject);

            // An Id found only in the old list means the object was removed, and one found only in
            // the new list means it was added.
            var obj = newObject ?? oldObject;
            if (obj == null) continue;

            // A removed object gets a placeholder here, so Compare sees an object flagged Removed
            // instead of null.
            newObject = CheckNewObj(newObject, obj, key);

            if (IsModifiedObjs(oldObject, newObject))
            {
                var compare = new Compare();
                if (compare.Difference(oldObject, newObject))
                {
                    AddState(type, oldObject, newObject, compare, prevState, nextState);
                }
            }
        }
    }
    private static void AddState(Type type, object? oldObj, object? newObj, Compare compare, List<State> prevState, List<State> nextState)
    {
        var oldId = FieldUtil.GetPropValue(oldObj, "Id")?.ToString();
        var newId = FieldUtil.GetPropValue(newObj, "Id")?.ToString();
        var id = GetId(oldId, newId);

        var oldState = new State(id, compare.OldDiff, type);
        var newState = new State(id, compare.NewDiff, type);

        // Skips the pair when an equal state is already recorded, so the same difference is not
        // added twice.
        if (prevState.Contains(oldState) || nextState.Contains(newState))
            return;

        prevState.Add(oldState);
        nextState.Add(newState);

        DebugUtil.TraceUndo($"[{type.Name}] oldDiff {id} " + string.Join(",", compare.OldDiff));
        DebugUtil.TraceUndo($"[{type.Name}] newDiff {id} " + string.Join(",", compare.NewDiff));
    }
    /// <summary>
    /// Prefers the old Id, then the new one: old null and new "42" gives 42, and both blank gives
    /// -1. Non-numeric text throws from Convert.ToInt64.
    /// </summary>
    private static long GetId(string? oldId, string? newId)
    {
        if (!string.IsNullOrWhiteSpace(oldId))
            return Convert.ToInt64(oldId);

        if (!string.IsNullOrWhiteSpace(newId))
            return Convert.ToInt64(newId);

        return -1;
    }

    /// <summary>
    /// True when either side is a PersistableObject reporting IsModified; objects of other types
    /// are never diffed.
    /// </summary>
    private static bool IsModifiedObjs(object? oldObj, object? newObj) =>
        oldObj is PersistableObject oldP && oldP.IsModified() ||
        newObj is PersistableObject newP && newP.IsModified();

    private static object? CheckNewObj(object? newObj, object obj, string objId)
    {
        if (newObj != null) return newObj;

        // Activator.CreateInstance needs a public parameterless constructor on the entity type and
        // throws without one.
        var newInstance = Activator.CreateInstance(obj.GetType());
        if (newInstance == null) return null;

        FieldUtil.SetPropValue(newInstance, "Id", objId, null);
        FieldUtil.SetPropValue(newInstance, "Removed", true, null);
        return newInstance;
    }
}
