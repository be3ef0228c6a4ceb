/*
 * Routes a legacy Command through the dispatcher. A SaveCommand or SearchCommand of that exact
 * type becomes an async SavePlan or SearchPlan request that is started but not awaited. A command
 * from the Command assembly that implements IRequestCommand sends its own request and copies the
 * recorded undo states back onto itself. Anything else is wrapped in a LegacyCommandRequest.
 */
using SyncPlanLite.command;
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

public static class LegacyCommandRouting
{
    public static void SendCommand(this ICommandDispatcher dispatcher, Command command, UndoBehavior undo)
    {
        // Exact type comparison, so subclasses of SaveCommand or SearchCommand fall through to the
        // later branches.
        if (command.GetType() == typeof(SaveCommand))
        {
            Forget(dispatcher.SendAsync(new SavePlan()));
            return;
        }

        if (command is SearchCommand search && command.GetType() == typeof(SearchCommand))
        {
            Forget(dispatcher.SendAsync(new SearchPlan(search.IsSelectPlan)));
            return;
        }

        // The assembly check limits this path to command types defined alongside Command itself.
        if (command is IRequestCommand requestCommand && command.GetType().Assembly == typeof(Command).Assembly)
        {
            SendRequest(dispatcher, command, requestCommand, undo);
            return;
        }

        dispatcher.Send(LegacyCommandRequest.From(command));
    }

    private static void SendRequest(ICommandDispatcher dispatcher, Command command, IRequestCommand requestCommand, UndoBehavior undo)
    {
        requestCommand.Send(dispatcher);
        // When an undo entry was recorded for the request, its before and after states are copied
        // back onto the undoable command.
        if (command is UndoableCommand undoable && undo.TryGetEntry(requestCommand.Request, out var entry))
        {
            undoable.PrevState = entry.PrevState;
            undoable.NextState = entry.NextState;
        }
    }

    /// <summary>
    /// Awaits the task only so it runs to completion; the caller does not wait and the result is
    /// discarded.
    /// </summary>
    private static async void Forget(Task<CommandResult> task)
    {
        await task;
    }
}
