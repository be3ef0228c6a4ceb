/*
 * Keeps a bounded stack of activity id lists, newest at index 0, and pastes the newest list into
 * the Gantt chart. Add and AddRange push entries and drop the oldest once maxSize is reached.
 * Paste takes its target from a one-shot location set by SetPasteLocation, else from the selected
 * activity, and resolves a group for each id before pasting. CutClear clears cut flags and removes
 * the entries holding those ids, and Clone copies the entries and the pending location.
 */
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.viewmodel;
using NETRONIC.XGantt;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.util;

public class ClipBoard
{
    /// <summary>
    /// Index 0 is the newest entry; the last index is the oldest.
    /// </summary>
    private List<List<long>> _list;
    private readonly int _maxSize;
    private bool _isMenuPaste;
    private DateTime? _pasteDate;
    private string _pasteGroup;

    public ClipBoard(int maxSize)
    {
        if (maxSize <= 0) throw new ArgumentException("maxSize must be greater than 0");
        _list = [];
        _maxSize = maxSize;
    }

    /// <summary>
    /// Reverses the caller's list in place before storing it, so Add([1,2,3]) stores [3,2,1]; Paste
    /// reverses it back when InsertBefore is set.
    /// </summary>
    public void Add(List<long> items)
    {
        // At capacity the oldest entry goes first: with maxSize 2 and entries [B, A], adding C
        // leaves [C, B].
        if (_list.Count >= _maxSize) _list.RemoveAt(_list.Count - 1);
        items.Reverse();
        _list.Insert(0, items);
    }

    public void Add(long items)
    {
        if (_list.Count >= _maxSize) _list.RemoveAt(_list.Count - 1);
        _list.Insert(0, [items]);
    }

    /// <summary>
    /// Only the outer list is new; the inner lists are the stored ones.
    /// </summary>
    public List<List<long>> ToList() => new (_list);

    public int Count() => _list.Count;

    public List<long>? First() => _list.Count > 0 ? _list[0] : null;

    /// <summary>
    /// Returns true once the clipboard has an entry, even when every id is skipped.
    /// </summary>
    public bool Paste(SmartGanttForm form)
    {
        GanttControl gantt = form.MainGantt;
        GanttModel   model = form.Model;
        // The target and the copies are the activities of the chart the window shows (the SyncGantt view).
        Activity?    node  = form.GetSyncGanttFirstSelectedActivity();

        // Checked before GetSelectedActivity, so an empty clipboard leaves a menu paste location
        // pending.
        if (Count() == 0) return false;

        Activity? node2    = GetSelectedActivity(form, node);
        List<long>? items = First();

        if (items == null) return false;

        List<long> queue = form.SystemConfig.ActivityCopyAndPaste.InsertBefore
            ? items.Reverse<long>().ToList()
            : items;

        foreach (var i in queue)
        {
            var      from = model.GetActivityById(i);
            Activity copy = from;
            // An id no longer in the model is skipped.
            if (from == null || copy == null)
                continue;

            // A selected group wins and supplies the group name, with an empty Activity as target
            // when there is none; otherwise the target's resource code is used, and with neither
            // the id is skipped.
            var groupName = "";
            VcGroupCollection? selectGroups = form.MainGantt.GetSelectedGroupCollection();
            if (selectGroups != null && gantt.GetSelectedGroupCollection().Count > 0)
            {
                groupName = selectGroups.FirstGroup().Name;
                node2 ??= new Activity();
            }
            else if (node2 != null)
            {
                groupName = node2.ResourceCode;
            }
            else
            {
                continue;
            }

            if (model.IsResourceMovable(form, copy, groupName))
            {
                copy.Paste(form, node2);
            }
        }

        return true;
    }

    /// <summary>
    /// The menu location is used once and then cleared, so later pastes fall back to the selection.
    /// </summary>
    private Activity? GetSelectedActivity(SmartGanttForm form, Activity? node)
    {
        if (_isMenuPaste)
        {
            _isMenuPaste = false;
            return Activity.Of(_pasteDate!.Value, _pasteGroup);
        }

        return node;
    }

    public void Clear() => _list.Clear();
    
    public void AddRange(List<List<long>> idLists)
    {
        foreach (List<long> idList in idLists)
        {
            Add(idList);
        }
    }

    /// <summary>
    /// FindIndex removes only the first entry holding each cut id, then the node is redrawn in the
    /// chart it belongs to.
    /// </summary>
    public void CutClear(SmartGanttForm form)
    {
        List<Activity> cutActivities = form.Model.GetActivities(activity => activity.Cut).ToList();
        if (cutActivities.Count == 0) return;
    
        foreach (Activity activity in cutActivities)
        {
            activity.SetCut(false);
            int index = _list.FindIndex(a => a.Contains(activity.Id));
            if (index != -1) _list.RemoveAt(index);
            
            if (activity.IsUnassigned())
                form.UnassignedGantt?.UpdateNode(activity);
            else
                form.MainGantt.UpdateNode(activity);
        }
    }
    
    public void SetPasteLocation(DateTime date, string groupName)
    {
        _isMenuPaste = true;
        _pasteDate = date;
        _pasteGroup = groupName;
    }
    
    public ClipBoard Clone()
    {
        var clone = new ClipBoard(_maxSize);
        foreach (var subList in _list)
        {
            clone._list.Add([..subList]);
        }
        clone._isMenuPaste = _isMenuPaste;
        clone._pasteDate  = _pasteDate;
        clone._pasteGroup = _pasteGroup;
        return clone;
    }
}
