/*
 * Keeps two stacks of undo entries. Undo reverts the newest entry and moves it to the redo list,
 * and Redo re-applies and moves it back. Push adds a new entry and empties the redo list, so
 * undone entries can no longer be redone after a new action.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

/// <summary>
/// Undo/Redo の履歴を管理します。
/// </summary>
public sealed class UndoHistory
{
    private readonly List<IUndoEntry> _undoList = new();
    private readonly List<IUndoEntry> _redoList = new();

    public bool CanUndo => _undoList.Count > 0;
    public bool CanRedo => _redoList.Count > 0;

    public void Push(IUndoEntry entry)
    {
        _undoList.Add(entry);
        _redoList.Clear();
    }

    public void Clear()
    {
        _undoList.Clear();
        _redoList.Clear();
    }

    public IUndoEntry? Undo()
    {
        // With nothing to undo, returns null and runs no entry.
        if (_undoList.Count <= 0)
            return null;

        var entry = _undoList.Last();
        _redoList.Add(entry);
        entry.Undo();
        _undoList.RemoveAt(_undoList.Count - 1);
        return entry;
    }

    public IUndoEntry? Redo()
    {
        if (_redoList.Count <= 0)
            return null;

        var entry = _redoList.Last();
        _undoList.Add(entry);
        entry.Redo();
        _redoList.RemoveAt(_redoList.Count - 1);
        return entry;
    }
}
