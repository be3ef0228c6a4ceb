/*
 * Wraps a legacy Command as a dispatcher request. From chooses the undoable subclass for an
 * UndoableCommand, and that subclass is the only case the handler reports as Recorded. A false
 * Execute, or a non-undoable command, gives Succeeded. RecordTo hands the command to
 * CommandManager for the given history.
 */
using SyncPlanLite.command;

namespace SyncPlanLite.application;

public class LegacyCommandRequest : ILegacyCommandRequest
{
    /// <summary>
    /// Protected, so outside code builds instances through From.
    /// </summary>
    protected LegacyCommandRequest(Command command)
    {
        Command = command;
    }

    public Command Command { get; }

    public void RecordTo(UndoHistory history)
    {
        CommandManager.Record(Command, history);
    }

    public static LegacyCommandRequest From(Command command)
    {
        return command is UndoableCommand ? new LegacyUndoableCommandRequest(command) : new LegacyCommandRequest(command);
    }

    public override string ToString()
    {
        return Command.GetType().Name;
    }
}

public sealed class LegacyUndoableCommandRequest : LegacyCommandRequest, IUndoableRequest
{
    internal LegacyUndoableCommandRequest(Command command)
        : base(command)
    {
    }
}

public sealed class LegacyCommandHandler : ICommandHandler<LegacyCommandRequest>
{
    public CommandResult Handle(LegacyCommandRequest request)
    {
        // A false Execute is still reported as Succeeded, never Recorded.
        if (!request.Command.Execute()) return CommandResult.Succeeded;
        return request is IUndoableRequest ? CommandResult.Recorded : CommandResult.Succeeded;
    }
}
