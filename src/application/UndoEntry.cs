/*
 * Holds one undoable request with the model states captured before and after it. Undo runs any
 * registered callbacks, then applies PrevState to the model through ModelStateApplier; Redo
 * applies only NextState.
 */
#nullable enable
using System;
using System.Collections.Generic;

using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

/// <summary>
/// Undo 対象になるリクエストと、その実行前後の状態を保持します。
/// </summary>
public sealed class UndoEntry : IUndoEntry
{
    /// <summary>
    /// Called on each Undo and Redo, so the states go to whichever model the delegate returns at
    /// that moment.
    /// </summary>
    private readonly Func<GanttModel> _model;
    private readonly ports.IUndoView _view;
    private readonly IReadOnlyList<Action> _beforeUndo;

    public UndoEntry(
        IRequest request,
        List<State> prevState,
        List<State> nextState,
        Func<GanttModel> model,
        ports.IUndoView view,
        IReadOnlyList<Action>? beforeUndo = null)
    {
        Request = request;
        PrevState = prevState;
        NextState = nextState;
        _model = model;
        _view = view;
        // A null callback list becomes an empty array, so Undo can loop without a null check.
        _beforeUndo = beforeUndo ?? Array.Empty<Action>();
    }

    public IRequest Request { get; }
    public List<State> PrevState { get; }
    public List<State> NextState { get; }
    IReadOnlyList<State> IUndoEntry.PrevState => PrevState;

    /// <summary>
    /// Null unless the request implements IFocusActivityRequest.
    /// </summary>
    public long? FocusActivityId => (Request as IFocusActivityRequest)?.FocusActivityId;

    public void Undo()
    {
        foreach (var action in _beforeUndo)
            action();
        ModelStateApplier.Apply(_model(), PrevState, _view);
    }

    public void Redo()
    {
        ModelStateApplier.Apply(_model(), NextState, _view);
    }

    public override string ToString()
    {
        return Request.GetType().Name;
    }
}
