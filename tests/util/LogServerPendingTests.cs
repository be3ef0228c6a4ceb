/*
 * Checks the crash-log queue in a temporary folder. OnSessionStart leaves a marker for the running
 * session. When the next start finds an earlier marker still there, it queues a copy of that
 * session's log with its user id, and RemoveSent takes sent entries out of the queue.
 */
using System.IO;
using SyncPlanLite.util.crash;
using Xunit;

namespace SyncPlanLite.Tests.util;

public class LogServerPendingTests
{
    [Fact]
    public void A_session_left_open_is_queued_at_the_next_start_and_sent_entries_leave_the_queue()
    {
        var dir = Path.Combine(Path.GetTempPath(), "pending-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        var log = Path.Combine(dir, "app.log");
        File.WriteAllText(log, "first session");
        var pending = new LogServerPending(dir);

        pending.OnSessionStart(log, "planner");
        Assert.Empty(pending.ReadPending()); // the first start only leaves its marker

        pending.OnSessionStart(log, "planner"); // the last session did not close its marker
        var entry = Assert.Single(pending.ReadPending());
        Assert.Equal("planner", entry.UserId);
        // The queued entry's path holds the log text that was written before the second start.
        Assert.Equal("first session", File.ReadAllText(entry.Path));

        pending.RemoveSent(new[] { entry.Path });
        Assert.Empty(pending.ReadPending());
        // The folder is removed only when every assertion before this line passed.
        Directory.Delete(dir, true);
    }
}
