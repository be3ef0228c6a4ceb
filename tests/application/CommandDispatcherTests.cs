/*
 * Tests CommandDispatcher by registering handlers and behaviors in a ServiceCollection and
 * checking the order of entries in a log. Build hands the same list to EditHandler and to the
 * Logging behaviors, so the log records the sequence of Before hooks, handler and After hooks. The
 * tests show that behaviors run in stage order rather than registration order, that a refusing
 * guard yields Blocked, that entry requests skip all behaviors, that SendAsync falls back to the
 * sync handler, and that a nested send is reported through the dispatcher's callback.
 */
using Microsoft.Extensions.DependencyInjection;
using SyncPlanLite.application;
using Xunit;

namespace SyncPlanLite.Tests.application;

public class CommandDispatcherTests
{
    /// <summary>
    /// Edit is undoable, so it passes through the behaviors, while Entry on the next line is an
    /// entry request, which the dispatcher sends straight to its handler.
    /// </summary>
    private sealed record Edit : IUndoableRequest;
    private sealed record Entry : IEntryRequest;

    private sealed class EditHandler : ICommandHandler<Edit>
    {
        private readonly List<string> _log;
        public EditHandler(List<string> log) => _log = log;
        /// <summary>
        /// The "handle" entry marks where the handler ran relative to the hooks.
        /// </summary>
        public CommandResult Handle(Edit request) { _log.Add("handle"); return CommandResult.Changed; }
    }

    private sealed class AsyncEditHandler : IAsyncCommandHandler<Edit>
    {
        public Task<CommandResult> HandleAsync(Edit request) => Task.FromResult(CommandResult.Executed);
    }

    private sealed class EntryHandler : ICommandHandler<Entry>
    {
        public CommandResult Handle(Entry request) => CommandResult.Handled;
    }

    /// <summary>Logs each hook; Before answers as told. Started is left to the interface's own body.</summary>
    private sealed class Logging : ICommandBehavior
    {
        private readonly List<string> _log;
        private readonly bool _allow;
        /// <summary>
        /// allow sets what Before returns, so false makes this behavior refuse the request.
        /// </summary>
        public Logging(CommandStage stage, List<string> log, bool allow = true) { Stage = stage; _log = log; _allow = allow; }
        public CommandStage Stage { get; }
        public bool Before(IRequest request) { _log.Add("before " + Stage); return _allow; }
        public void After(IRequest request, CommandResult result) => _log.Add($"after {Stage} {result}");
    }

    /// <summary>
    /// Registers sync handlers for Edit and Entry over a fresh log, lets the caller add more
    /// services with that same log, then passes the built provider and the optional onNested
    /// callback to the dispatcher.
    /// </summary>
    private static (CommandDispatcher, List<string>) Build(Action<IServiceCollection, List<string>> add, Action<IRequest>? onNested = null)
    {
        var log = new List<string>();
        var services = new ServiceCollection();
        services.AddSingleton<ICommandHandler<Edit>>(new EditHandler(log));
        services.AddSingleton<ICommandHandler<Entry>>(new EntryHandler());
        add(services, log);
        return (new CommandDispatcher(services.BuildServiceProvider(), onNested), log);
    }

    [Fact]
    public void Behaviors_run_in_stage_order_around_the_handler()
    {
        var (dispatcher, log) = Build((s, l) =>
        {
            // Registered out of order on purpose.
            s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.After, l));
            s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.Guard, l));
            s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.Record, l));
        });

        Assert.Equal(CommandResult.Changed, dispatcher.Send(new Edit()));
        // All Before hooks run in the order Guard, Record, After, then the handler runs, then the
        // After hooks run in the same order and each receives the handler's Changed result.
        Assert.Equal(new[] { "before Guard", "before Record", "before After", "handle",
            "after Guard Changed", "after Record Changed", "after After Changed" }, log);
        // IsSending is cleared once Send returns.
        Assert.False(dispatcher.IsSending);
    }

    [Fact]
    public void A_guard_that_refuses_blocks_the_handler_and_the_after_hooks()
    {
        var (dispatcher, log) = Build((s, l) =>
        {
            s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.Guard, l, allow: false));
            s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.Record, l));
        });

        Assert.Equal(CommandResult.Blocked, dispatcher.Send(new Edit()));
        // Only the guard's Before ran, so Record's Before, the handler and every After hook were
        // skipped.
        Assert.Equal(new[] { "before Guard" }, log);
    }

    [Fact]
    public void Entry_requests_pass_no_behavior()
    {
        // The guard refuses everything, but the Entry request still returns Handled and the log
        // stays empty, so no hook was called.
        var (dispatcher, log) = Build((s, l) => s.AddSingleton<ICommandBehavior>(new Logging(CommandStage.Guard, l, allow: false)));

        Assert.Equal(CommandResult.Handled, dispatcher.Send(new Entry()));
        Assert.Empty(log);
    }

    [Fact]
    public async Task SendAsync_takes_the_async_handler_and_falls_back_to_the_sync_one()
    {
        var (withAsync, _) = Build((s, l) => s.AddSingleton<IAsyncCommandHandler<Edit>>(new AsyncEditHandler()));
        Assert.Equal(CommandResult.Executed, await withAsync.SendAsync(new Edit()));

        var (syncOnly, log) = Build((s, l) => { });
        // With no async handler registered, SendAsync runs the sync EditHandler, which its
        // "handle" entry confirms.
        Assert.Equal(CommandResult.Changed, await syncOnly.SendAsync(new Edit()));
        Assert.Equal(new[] { "handle" }, log);
    }

    [Fact]
    public void A_send_inside_a_send_is_reported_and_still_runs()
    {
        var nested = new List<IRequest>();
        // The factory on the Nesting line captures this variable rather than its value, so the
        // behavior sees the dispatcher assigned a few lines later.
        CommandDispatcher dispatcher = null!;
        var services = new ServiceCollection();
        services.AddSingleton<ICommandHandler<Edit>>(new EditHandler(new List<string>()));
        services.AddSingleton<ICommandHandler<Entry>>(new EntryHandler());
        services.AddSingleton<ICommandBehavior>(sp => new Nesting(() => dispatcher));
        dispatcher = new CommandDispatcher(services.BuildServiceProvider(), nested.Add);

        Assert.Equal(CommandResult.Changed, dispatcher.Send(new Edit()));
        // The inner Send is reported exactly once and carries the nested Edit, and the outer Send
        // still returns Changed.
        Assert.Single(nested);
        Assert.IsType<Edit>(nested[0]);
    }

    /// <summary>Sends a second Edit from its After hook, once.</summary>
    private sealed class Nesting : AfterCommandBehavior
    {
        private readonly Func<CommandDispatcher> _dispatcher;
        /// <summary>
        /// The nested Edit also reaches this same singleton's After hook, so _done stops it from
        /// sending again and recursing without end.
        /// </summary>
        private bool _done;
        public Nesting(Func<CommandDispatcher> dispatcher) => _dispatcher = dispatcher;
        public override CommandStage Stage => CommandStage.After;
        public override void After(IRequest request, CommandResult result)
        {
            if (_done) return;
            _done = true;
            // While the outer send's After hooks run, the dispatcher still reports IsSending.
            Assert.True(_dispatcher().IsSending);
            _dispatcher().Send(new Edit());
        }
    }
}
