using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.command;

/// <summary>
/// Two stacks of commands, where the last element of each list is the top.
/// </summary>
public class CommandManager
{
    private readonly List<UndoableCommand> undoList = new();
    private readonly List<UndoableCommand> redoList = new();

    public bool ExecuteCommand(Command cmd)
    {
        var ret = cmd.Execute();
        Stack(cmd, command =>
        {
            undoList.Add(command);
            redoList.Clear();
        }, () =>
        {
            undoList.Clear();
            redoList.Clear();
        });
        return ret;
    }

    /// <summary>
    /// The stacking rule of a command that ran: an undoable one is stacked only when it saved prior
    /// state (redo is then cleared; otherwise both stay as they were), and any non-undoable command,
    /// Save or Search for example, wipes the histories.
    /// </summary>
    private static void Stack(Command cmd, Action<UndoableCommand> push, Action clear)
    {
        if (cmd is UndoableCommand command)
        {
            if (command.PrevState.Count > 0) push(command);
        }
        else
        {
            clear();
        }
    }

    /// <summary>
    /// Records a command that ran through the dispatcher into its undo history, as ExecuteCommand
    /// does into this manager's stacks.
    /// </summary>
    public static void Record(Command cmd, application.UndoHistory history) => Stack(cmd, history.Push, history.Clear);

    /// <summary>
    /// The command moves onto the redo stack before its Undo runs.
    /// </summary>
    public void Undo()
    {
        if (undoList.Count <= 0) return;
        var command = undoList.Last();
        redoList.Add(command);
        command.Undo();
        undoList.RemoveAt(undoList.Count - 1);
    }

    public void Redo()
    {
        if (redoList.Count <= 0) return;
        var command = redoList.Last();
        undoList.Add(command);
        command.Redo();
        redoList.RemoveAt(redoList.Count - 1);
    }

    public bool IsRedoable()
    {
        return redoList.Count > 0;
    }

    public bool IsUndoable()
    {
        return undoList.Count > 0;
    }
}
