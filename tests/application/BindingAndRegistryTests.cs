/*
 * Tests four separate pieces: how key bindings match modifier keys, running UI entries by name,
 * wrapping registered commands, and the ribbon permission check. Each test builds its own objects
 * and shares no state with the others.
 */
using System.Windows.Input;
using SyncPlanLite.application;
using SyncPlanLite.presentation;
using Xunit;

namespace SyncPlanLite.Tests.application;

public class BindingAndRegistryTests
{
    [Fact]
    public void Key_bindings_match_by_their_mode()
    {
        // Exact mode rejects S when Control is also held, while AnyModifiers on the next line
        // accepts S with both Control and Shift.
        Assert.False(new KeyBinding(Keys.S, KeyMatch.Exact, "Save").Matches(Keys.Control | Keys.S));
        Assert.True(new KeyBinding(Keys.S, KeyMatch.AnyModifiers, "Save").Matches(Keys.Control | Keys.Shift | Keys.S));
        Assert.True(new KeyBinding(Keys.S, KeyMatch.Control, "Save").Matches(Keys.Control | Keys.S));
        // Control mode needs Control itself, and Alt with S does not satisfy it.
        Assert.False(new KeyBinding(Keys.S, KeyMatch.Control, "Save").Matches(Keys.Alt | Keys.S));
        Assert.True(new KeyBinding(Keys.Left, KeyMatch.Alt, "Back").Matches(Keys.Alt | Keys.Left));
    }

    [Fact]
    public void Entries_run_by_name_and_unknown_names_are_unhandled()
    {
        var table = new EntryTable();
        var ran = new List<string>();
        table.Set("Zoom", e => ran.Add(e.Name));
        var handler = new UiEntryHandler(table);

        Assert.Equal(CommandResult.Handled, handler.Handle(new UiEntry("Zoom")));
        // Name lookup is case-sensitive, so "zoom" returns Unhandled and runs nothing; the check
        // on ran shows only the "Zoom" action fired.
        Assert.Equal(CommandResult.Unhandled, handler.Handle(new UiEntry("zoom")));
        Assert.Equal(new[] { "Zoom" }, ran);
    }

    /// <summary>
    /// Test command that counts Execute calls and returns Can from CanExecute; subscriptions to
    /// CanExecuteChanged are ignored.
    /// </summary>
    private sealed class Counting : ICommand
    {
        public int Runs;
        public bool Can = true;
        public event EventHandler? CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object? parameter) => Can;
        public void Execute(object? parameter) => Runs++;
    }

    [Fact]
    public void Wrapping_a_command_nests_and_needs_the_command_first()
    {
        var registry = new CommandRegistry();
        // Wrap throws KeyNotFoundException for a name that was never Set, so a command must be
        // registered before it can be wrapped.
        Assert.Throws<KeyNotFoundException>(() => registry.Wrap("save", c => c));

        var inner = new Counting();
        registry.Set("save", inner);
        var allowed = false;
        // The wrapper's run delegate calls the inner command twice, so one Execute gives Runs of
        // 2. The checks below show that CanExecute is true only when both allowed and the inner
        // command's Can are true.
        registry.Wrap("save", c => new WrappedCommand(c, run => { run(); run(); }, () => allowed));
        registry.TryGet("save", out var command);

        Assert.False(command!.CanExecute(null));
        allowed = true;
        Assert.True(command.CanExecute(null));
        inner.Can = false;
        Assert.False(command.CanExecute(null));
        command.Execute(null);
        Assert.Equal(2, inner.Runs);
    }

    [Fact]
    public void Ribbon_items_need_the_minimum_permission_and_use_type()
    {
        // Write with Login passes against Execute with Search, the same call with Read in that
        // slot fails, and with the leading flag true and Permission.None the item is disabled.
        Assert.True(RibbonPermission.IsEnabled(false, Permission.Write, ControlUseType.Login, Permission.Execute, ControlUseType.Search));
        Assert.False(RibbonPermission.IsEnabled(false, Permission.Write, ControlUseType.Login, Permission.Read, ControlUseType.Search));
        Assert.False(RibbonPermission.IsEnabled(true, Permission.None, ControlUseType.Login, Permission.Execute, ControlUseType.Search));
    }
}
