/*
 * Drives UndoHistory with a test entry that only writes its undo and redo calls to a shared log,
 * then drives the edit ribbon that takes its command state from that history. The order of the log
 * lines shows which entry each call reached.
 */
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.presentation;
using Xunit;

namespace SyncPlanLite.Tests.application;

public class UndoHistoryTests
{
    /// <summary>
    /// Each Undo or Redo appends a line naming the entry to the list passed in, so several steps
    /// can share one log and their order can be compared.
    /// </summary>
    private sealed class Step : IUndoEntry
    {
        private readonly List<string> _log;
        private readonly string _name;
        public Step(string name, List<string> log) { _name = name; _log = log; }
        public IReadOnlyList<State> PrevState => new List<State>();
        public void Undo() => _log.Add("undo " + _name);
        public void Redo() => _log.Add("redo " + _name);
    }

    [Fact]
    public void Undo_and_redo_walk_the_history_and_a_new_entry_drops_the_redo_side()
    {
        var log = new List<string>();
        var history = new UndoHistory();
        // An empty history has nothing to undo and answers null rather than throwing.
        Assert.Null(history.Undo());

        history.Push(new Step("a", log));
        history.Push(new Step("b", log));
        // Undoes b, the last one pushed. a stays on the undo side and b moves to the redo side, so
        // both flags hold.
        history.Undo();
        Assert.True(history.CanUndo);
        Assert.True(history.CanRedo);
        history.Redo();
        history.Undo();
        // This push follows an undo of b, so b is dropped from the redo side. a is never touched,
        // so the log holds only b's three calls.
        history.Push(new Step("c", log));

        Assert.False(history.CanRedo);
        Assert.Null(history.Redo());
        Assert.Equal(new[] { "undo b", "redo b", "undo b" }, log);
    }

    [Fact]
    public void The_edit_ribbon_follows_the_history_and_keeps_live_state_over_a_late_seed()
    {
        var history = new UndoHistory();
        var log = new List<string>();
        history.Push(new Step("a", log));
        // The first delegate throws, so the test also shows that nothing here calls it. The second
        // hands over the history that the undo command acts on.
        var ribbon = new EditRibbonViewModel(() => throw new InvalidOperationException(), () => history);

        Assert.False(ribbon.UndoCommand.CanExecute(null));
        ribbon.Receive(new UndoStackChanged(history.CanUndo, history.CanRedo));
        // Seed comes after the stack message and asks for the opposite undo and redo states. The
        // asserts below show that the message's values are kept while the save flag is taken from
        // the seed.
        ribbon.Seed(saveEnabled: false, undoEnabled: false, redoEnabled: true);

        Assert.True(ribbon.UndoCommand.CanExecute(null));
        Assert.False(ribbon.RedoCommand.CanExecute(null));
        Assert.False(ribbon.CanSave);

        ribbon.UndoCommand.Execute(null);
        Assert.Equal(new[] { "undo a" }, log);
        // An input-pending message turns saving on even though the seed turned it off.
        ribbon.Receive(new ActivityPropertyInputPending());
        Assert.True(ribbon.CanSave);
    }
}
