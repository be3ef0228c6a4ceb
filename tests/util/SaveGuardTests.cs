/*
 * Checks SaveGuard's rules. One save may run at a time, only EndSave(true) clears the dirty mark,
 * and a new save is refused until the interval since the last save has passed.
 */
using SyncPlanLite.util;
using Xunit;

namespace SyncPlanLite.Tests.util;

/// <summary>SaveGuard: the property panel's pending edit, one save at a time and the pause between saves.</summary>
public class SaveGuardTests
{
    [Fact]
    public void Only_a_successful_save_clears_the_edit_and_saves_do_not_overlap()
    {
        // A zero interval keeps the pause from blocking the retry, so this test covers only the
        // overlap and dirty rules.
        var guard = new SaveGuard(TimeSpan.Zero);
        guard.MarkDirty();

        Assert.True(guard.TryBeginSave());
        Assert.False(guard.TryBeginSave());
        guard.EndSave(false);
        Assert.True(guard.IsDirty);

        Assert.True(guard.TryBeginSave());
        guard.EndSave(true);
        Assert.False(guard.IsDirty);
    }

    [Fact]
    public void A_save_right_after_another_waits_for_the_interval()
    {
        // A one-hour interval makes the immediate retry fall inside the pause.
        var guard = new SaveGuard(TimeSpan.FromHours(1));
        Assert.True(guard.TryBeginSave());
        guard.EndSave(true);

        Assert.False(guard.TryBeginSave());
    }
}
