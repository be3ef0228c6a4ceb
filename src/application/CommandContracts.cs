namespace SyncPlanLite.application;

/// <summary>
/// A request that the dispatcher hands to its handler.
/// </summary>
public interface IRequest
{
}

/// <summary>
/// An edit of the plan: the edit guard checks it and the undo behavior records what it changed.
/// </summary>
public interface IUndoableRequest : IRequest
{
}

/// <summary>
/// Goes straight to its handler, past every behavior and the nesting check.
/// </summary>
public interface IEntryRequest : IRequest
{
}

/// <summary>
/// Changes only the view, so the undo history is kept as it is.
/// </summary>
public interface IViewRequest : IRequest
{
}

/// <summary>
/// A request whose undo entry brings one activity back into focus.
/// </summary>
public interface IFocusActivityRequest : IRequest
{
    long? FocusActivityId { get; }
}

/// <summary>
/// A request that records its own undo entry instead of a snapshot diff.
/// </summary>
public interface ILegacyCommandRequest : IRequest
{
    void RecordTo(UndoHistory history);
}

public interface ICommandHandler<in TRequest> where TRequest : IRequest
{
    CommandResult Handle(TRequest request);
}

public interface IAsyncCommandHandler<in TRequest> where TRequest : IRequest
{
    Task<CommandResult> HandleAsync(TRequest request);
}

public interface ICommandDispatcher
{
    /// <summary>
    /// True while a send runs in the current flow.
    /// </summary>
    bool IsSending { get; }
    CommandResult Send<TRequest>(TRequest request) where TRequest : IRequest;
    Task<CommandResult> SendAsync<TRequest>(TRequest request) where TRequest : IRequest;
}

/// <summary>
/// Behaviors run in this order: Guard, then Record, then After.
/// </summary>
public enum CommandStage
{
    Guard,
    Record,
    After
}

public enum CommandResult
{
    /// <summary>The request ran and the model stayed as it was.</summary>
    Executed,
    /// <summary>The request changed the model: it is recorded for undo and marks the plan modified.</summary>
    Changed,
    /// <summary>A behavior stopped the request before its handler ran.</summary>
    Blocked,
    /// <summary>No action is registered for the request.</summary>
    Unhandled,
    // The names the legacy commands and the entry handlers use for the same outcomes.
    Succeeded = Executed,
    Recorded = Changed,
    Handled = Executed
}

/// <summary>
/// Sent after each request with what the undo history now allows.
/// </summary>
public sealed record UndoStackChanged(bool CanUndo, bool CanRedo);

/// <summary>
/// One step of the undo history.
/// </summary>
public interface IUndoEntry
{
    IReadOnlyList<command.State> PrevState { get; }
    void Undo();
    void Redo();
}
