/*
 * Saves edits of the demo plan through GanttModel.Sync and checks the stored rows by reading
 * single values with PlanDatabase.Scalar. Each test loads a fresh model with LoadDemo, changes
 * activities, resources or orders in memory, syncs, and then queries the tables. The database is
 * rebuilt only once per run and shared by the whole collection, whose tests xUnit runs one after
 * another. For that reason, each test that changes stored rows puts them back, either with a
 * second sync or with SQL in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using SmartGanttConfiguration;
using Xunit;

namespace SyncPlanLite.Tests.data;

[Collection(PlanDatabaseCollection.Name)]
public class SaveTests
{
    /// <summary>
    /// Times are wall-clock times on the given March 2025 day, in the plan's local time, not UTC.
    /// </summary>
    private static DateTime Local(int day, int hour, int minute = 0) => new(2025, 3, day, hour, minute, 0);

    [Fact]
    public void A_moved_activity_is_saved_with_an_audit_revision_and_loads_again_where_it_was_put()
    {
        var model = PlanDatabase.LoadDemo();
        var session = new PlanSession(model);
        var turning = model.Activities.Single(a => a.MoCode == "MO-003");
        // Kept so that the end of the test can put the activity back where it was loaded.
        var (oldResource, oldPrepare, oldStart, oldEnd, oldTeardown) =
            (turning.ResourceCode, turning.PrepareStartTime, turning.StartTime, turning.EndTime, turning.TeardownEndTime);
        // The count before the save, so the check below can require exactly one new revision.
        var revisions = Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM CM_REVISION"));

        // Dragged to 13:00 on M2, as the chart's edit does.
        var start = Local(3, 13);
        turning.UpdateByValues(session, false, model.GetResource("M2"), start, start, start.AddMinutes(100), start.AddMinutes(100),
            turning.IsFixed, turning.MfgOrderData.GetDescription(), turning.ResourceCode, oldStart);
        // The reason passed here is the text later read back from CHANGE_REASON.
        turning.SetEdited("after the tool change");
        Assert.True(turning.Updated);
        Assert.Equal(start, turning.StartTime);
        // 100 minutes from 13:00 end at 14:40; M2 has no lunch break.
        Assert.Equal(Local(3, 14, 40), turning.EndTime);

        // Only SPP_OPERATION_SCHEDULE is named in the set; Dirty being false afterwards shows that
        // the save cleared the pending edit.
        Assert.True(model.Sync(new HashSet<string> { "SPP_OPERATION_SCHEDULE" }, new SystemConfiguration()).Result);
        Assert.False(model.Dirty);

        // Stored in UTC: 13:00 local is 04:00 UTC.
        Assert.Equal(new DateTime(2025, 3, 3, 4, 0, 0), (DateTime)PlanDatabase.Scalar("SELECT START_TIME FROM spp_operation_schedule WHERE ID = 105"));
        // One revision, and an audit row of the change (REVTYPE 1) with the start flagged changed.
        Assert.Equal(revisions + 1, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM CM_REVISION")));
        // Because the count rose by exactly one, the highest REV is the revision this save wrote.
        var rev = Convert.ToInt64(PlanDatabase.Scalar("SELECT MAX(REV) FROM CM_REVISION"));
        Assert.Equal(1, Convert.ToInt32(PlanDatabase.Scalar($"SELECT REVTYPE FROM spp_operation_schedule_aud WHERE ID = 105 AND REV = {rev}")));
        Assert.True(Convert.ToBoolean(PlanDatabase.Scalar($"SELECT START_TIME_MOD FROM spp_operation_schedule_aud WHERE ID = 105 AND REV = {rev}")));
        // The due date stands in the audit row too, unchanged.
        Assert.Equal(new DateTime(2025, 3, 5, 8, 0, 0), (DateTime)PlanDatabase.Scalar($"SELECT OPERATION_DUE_DATE FROM spp_operation_schedule_aud WHERE ID = 105 AND REV = {rev}"));
        Assert.False(Convert.ToBoolean(PlanDatabase.Scalar($"SELECT OPERATION_DUE_DATE_MOD FROM spp_operation_schedule_aud WHERE ID = 105 AND REV = {rev}")));
        // The user's change is logged with its reason.
        Assert.Equal("after the tool change", PlanDatabase.Scalar("SELECT CHANGE_REASON FROM spt_operation_schedule WHERE OPERATION_SCHEDULE_ID = 105 AND CHANGE_TYPE = 'U' ORDER BY ID DESC LIMIT 1"));

        // A second model read from the database shows what was stored, not what the first model
        // holds in memory.
        var again = PlanDatabase.LoadDemo();
        var reloaded = again.Activities.Single(a => a.MoCode == "MO-003");
        Assert.Equal("M2", reloaded.ResourceCode);
        Assert.Equal(start, reloaded.StartTime);
        Assert.Equal(Local(3, 14, 40), reloaded.EndTime);

        // Put back as it was, so the other tests read the demo plan whatever their order.
        reloaded.UpdateByValues(new PlanSession(again), false, again.GetResource(oldResource), oldPrepare, oldStart, oldEnd, oldTeardown,
            reloaded.IsFixed, reloaded.MfgOrderData.GetDescription(), reloaded.ResourceCode, reloaded.StartTime);
        // The restore is a sync too, so it adds its own revision; the counts above compare only
        // before and after the first save.
        Assert.True(again.Sync(new HashSet<string> { "SPP_OPERATION_SCHEDULE" }, new SystemConfiguration()).Result);
    }

    [Fact]
    public void Work_time_inside_a_break_saves_both_pieces_of_the_break()
    {
        var model = PlanDatabase.LoadDemo();
        // The filter spans M1's lunch hour in UTC; both remaining pieces fall inside it, so a
        // count of 2 shows the break was split in two.
        const string lunch = "FROM spp_resource_break WHERE RESOURCE_CODE = 'M1' AND START_TIME >= '2025-03-03 03:00' AND END_TIME <= '2025-03-03 04:00'";
        try
        {
            // Work from 12:15 to 12:45 in M1's lunch break, 12:00 to 13:00 (03:00 to 04:00 UTC).
            model.GetResource("M1").AddWorkTime(Local(3, 12, 15), Local(3, 12, 45));
            Assert.True(model.Sync(new HashSet<string>(), new SystemConfiguration()).Result);

            Assert.Equal(2L, Convert.ToInt64(PlanDatabase.Scalar($"SELECT COUNT(*) {lunch}")));
            // The first piece ends where the work starts (12:15 local, 03:15 UTC), and the second
            // begins where it ends (12:45 local, 03:45 UTC).
            Assert.Equal(new DateTime(2025, 3, 3, 3, 15, 0), (DateTime)PlanDatabase.Scalar($"SELECT MIN(END_TIME) {lunch}"));
            Assert.Equal(new DateTime(2025, 3, 3, 3, 45, 0), (DateTime)PlanDatabase.Scalar($"SELECT MAX(START_TIME) {lunch}"));
        }
        finally
        {
            // Runs even when an assertion fails: it deletes the pieces and restores the single
            // one-hour lunch break that the other tests expect.
            PlanDatabase.Scalar($"DELETE {lunch}; INSERT INTO spp_resource_break (SCENARIO_NAME, SCENARIO_VERSION, PLANT_CODE, RESOURCE_CODE, START_TIME, END_TIME, BREAK_TYPE, DESCRIPTION) "
                                + "VALUES ('DEMO', 'V1', 'P1', 'M1', '2025-03-03 03:00:00', '2025-03-03 04:00:00', 'Rest', 'Lunch')");
        }
    }

    [Fact]
    public void Activities_added_to_a_stored_order_add_each_its_own_quantity_to_the_order()
    {
        var model = PlanDatabase.LoadDemo();
        var turning = model.Activities.Single(a => a.MoCode == "MO-003");
        // Read before the change, so the finally block can write it back.
        var stored = Convert.ToDecimal(PlanDatabase.Scalar("SELECT QUANTITY FROM spp_mfg_order WHERE MO_CODE = 'MO-003'"));
        try
        {
            // Parts of 20 and 30 added to MO-003 with their order quantity changed, as a paste makes them.
            foreach (var (id, quantity) in new[] { (9001L, 20m), (9002L, 30m) })
            {
                // Each part is marked as changing its order's quantity, so the save adds 20 + 30 =
                // 50 to the stored quantity.
                var part = turning.DivisionActivity(id, quantity);
                part.SetMoQuantityUpdated(true);
                model.Activities.Add(part);
            }
            Assert.True(model.Sync(new HashSet<string>(), new SystemConfiguration()).Result);

            Assert.Equal(stored + 50, Convert.ToDecimal(PlanDatabase.Scalar("SELECT QUANTITY FROM spp_mfg_order WHERE MO_CODE = 'MO-003'")));
        }
        finally
        {
            // Puts the quantity back and keeps only MO-003's loaded rows, schedule ID 105 and task
            // ID 5, removing the added parts.
            PlanDatabase.Scalar($"UPDATE spp_mfg_order SET QUANTITY = {stored} WHERE MO_CODE = 'MO-003'; DELETE FROM spp_operation_schedule WHERE MO_CODE = 'MO-003' AND ID <> 105; "
                                + "DELETE FROM spp_operation_task WHERE MO_CODE = 'MO-003' AND ID <> 5");
        }
    }

    [Fact]
    public void The_people_plan_of_two_plants_with_the_same_division_skill_and_start_runs_each_to_the_scenario_end()
    {
        var model = PlanDatabase.LoadDemo();
        // Proxy is non-public and is read by reflection; if that property did not exist,
        // GetProperty would return null and this line would throw.
        var proxy = (SyncPlanLite.model.DatabaseProxy)model.GetType().GetProperty("Proxy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(model);
        var end = Local(7, 0);
        try
        {
            // Both plans share division D1, skill OP and the 08:00 start; the scenario end is 7
            // March 00:00 local.
            proxy.SyncSppHumanCapaPlan(new SyncPlanLite.model.ProxySyncArgs(new HashSet<string>(), "DEMO", "V1", end, "planner"),
                [new("P1", "D1", "OP", Local(3, 8), 2, 3), new("P2", "D1", "OP", Local(3, 8), 1, 4)]).Wait();

            Assert.Equal(0L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_human_capa_plan WHERE END_TIME <= START_TIME")));
            // With the offset seen above (13:00 local is 04:00 UTC), the scenario end of 7 March
            // 00:00 local is stored as 6 March 15:00, and both plants' rows reach it.
            Assert.Equal(2L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_human_capa_plan WHERE END_TIME = '2025-03-06 15:00:00'")));
        }
        finally
        {
            // Empties the whole table, so the stored people plan is empty after this test.
            PlanDatabase.Scalar("DELETE FROM spp_human_capa_plan");
        }
    }

    [Fact]
    public void Without_changes_a_save_writes_no_schedule_rows()
    {
        var model = PlanDatabase.LoadDemo();
        // The count is kept as the object Scalar returns and compared by Equals after the save.
        var before = PlanDatabase.Scalar("SELECT COUNT(*) FROM spt_operation_schedule");

        Assert.True(model.Sync(new HashSet<string>(), new SystemConfiguration()).Result);

        Assert.Equal(before, PlanDatabase.Scalar("SELECT COUNT(*) FROM spt_operation_schedule"));
        // Five is the demo plan's number of schedule rows, which holds only while the other tests
        // remove the rows they add.
        Assert.Equal(5L, Convert.ToInt64(PlanDatabase.Scalar("SELECT COUNT(*) FROM spp_operation_schedule")));
    }
}
