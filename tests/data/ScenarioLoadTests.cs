/*
 * Loads the demo scenario from the test database and checks what GanttModel builds from it. This
 * covers the scenario, its version and its plan window; the five activities on their resources in
 * local time; the process time taken from bills of resources; breaks, holidays and work calendars;
 * precedence links; and the sequence on each resource. One test shows that a failing grid query in
 * the system configuration aborts the whole load. The calendar test deletes its inserted row in a
 * finally block so the data stays as seeded.
 */
using System.Linq;
using Xunit;

namespace SyncPlanLite.Tests.data;

[Collection(PlanDatabaseCollection.Name)]
public class ScenarioLoadTests
{
    private static DateTime Local(int day, int hour, int minute = 0) => new(2025, 3, day, hour, minute, 0);

    [Fact]
    public void The_scenario_and_its_version_are_found_and_the_plan_window_comes_from_the_parameters()
    {
        var model = PlanDatabase.LoadDemo();

        Assert.True(model.Loaded());
        Assert.Equal("DEMO", model.ActiveScenario.Name);
        Assert.Equal("V1", model.ActiveScenario.Version);
        Assert.Equal("S1", model.ActiveScenario.Segment);
        Assert.Equal(Local(3, 8), model.ActiveScenario.StartTime);
        // One day after the last teardown end (11:10 on the 3rd).
        Assert.Equal(model.Activities.Max(a => a.TeardownEndTime).AddDays(1), model.ActiveScenario.EndTime);
        Assert.Equal(Local(4, 11, 10), model.ActiveScenario.EndTime);
        // The scenario list read from the database names DEMO alone.
        Assert.Equal(new[] { "DEMO" }, model.LoadScenarios().Select(s => s.Name));
    }

    [Fact]
    public void Activities_stand_on_their_resources_at_local_time()
    {
        var model = PlanDatabase.LoadDemo();

        Assert.Equal(5, model.Activities.Count);
        // ToDictionary throws on a repeated key, so this also checks that order code plus
        // operation code picks out exactly one activity.
        var byKey = model.Activities.ToDictionary(a => a.MoCode + "/" + a.OperationCode);
        Assert.Equal("M1", byKey["MO-001/010"].ResourceCode);
        Assert.Equal("A1", byKey["MO-001/020"].ResourceCode);
        Assert.Equal("M1", byKey["MO-002/010"].ResourceCode);
        Assert.Equal("A1", byKey["MO-002/020"].ResourceCode);
        Assert.Equal("M2", byKey["MO-003/010"].ResourceCode);

        // Stored 2025-03-02 23:00 UTC; UTC_OFFSET +09:00 gives 08:00 local.
        var machining = byKey["MO-001/010"];
        Assert.Equal(Local(3, 8), machining.StartTime);
        // 08:00 plus the 100 minutes of process time checked below gives 09:40.
        Assert.Equal(Local(3, 9, 40), machining.EndTime);
        Assert.Equal(100m, machining.Quantity);
        Assert.Equal("Machining", machining.OperationName);
        Assert.Equal("D1", machining.DivisionCode);
        Assert.Equal("Gear box", machining.ItemName);
        Assert.True(byKey["MO-001/020"].LastOp);

        // Bills of resources give the process time: 100 units at 1 minute each.
        Assert.Equal(100m, machining.GetProcessTime(model.TactTimeRoundingMode, model.CalculateProcessTimeUseQuantity));
        // Sorted, so the comparison does not depend on the order in which bills of resources load.
        Assert.Equal(new[] { "M1", "M2" }, machining.Bors.Select(b => b.ResourceCode).OrderBy(c => c));

        // The resources with their division names (the jig J1 among them), plus the unassigned lane.
        Assert.Equal(new[] { "A1", "J1", "M1", "M2", "unassigned" }, model.Resources.Keys.OrderBy(k => k));
        Assert.Equal("Machining", model.GetResource("M1").DivisionName);
        Assert.Equal("Assembly", model.GetResource("A1").DivisionName);
    }

    [Fact]
    public void Breaks_holidays_and_work_calendars_are_loaded()
    {
        var model = PlanDatabase.LoadDemo();

        var m1 = model.GetResource("M1");
        // Night and lunch breaks, converted to local time.
        Assert.Equal(11, m1.NonWorkingIntervals.Count);
        Assert.Contains(m1.NonWorkingIntervals, b => b.StartTime == Local(3, 12) && b.EndTime == Local(3, 13));
        Assert.Contains(m1.NonWorkingIntervals, b => b.StartTime == Local(3, 17) && b.EndTime == Local(4, 8));
        Assert.Equal(6, model.GetResource("A1").NonWorkingIntervals.Count);
        // A time inside a break returns that break's start and end as a pair, and a working time
        // returns null.
        Assert.Equal((Local(3, 12), Local(3, 13)), m1.FindNonWorkingSpanAt(Local(3, 12, 30)));
        Assert.Null(m1.FindNonWorkingSpanAt(Local(3, 10)));

        // The holiday inside the plan window; the New Year one lies outside.
        var holiday = Assert.Single(model.Holidays);
        // Holiday dates load as local midnight.
        Assert.Equal(Local(4, 0), holiday.Date);

        Assert.Equal(2, model.DailyWorktimes.Count);
        // Looks up the resource's own calendar entry by resource code and day.
        var calendar = model.LoadWorkCalendar("M1", Local(3, 0));
        Assert.NotNull(calendar);
        Assert.Equal("DAY", calendar.DailyWorkPattern);
        Assert.Equal("DEFAULT", calendar.PresetName);
        // M2 has no calendar of its own for the day: the plant's entry applies.
        Assert.Equal(("plant", "DAY"), model.LoadParentDailyWorkPattern(model.GetResource("M2"), Local(4, 0)));

        // Another plant's entry for M2's division does not.
        PlanDatabase.Scalar("INSERT INTO sps_work_calendar (SOURCE_ID, PRESET_NAME, SEGMENT, PLANT_CODE, DIVISION_CODE, RESOURCE_CODE, WORK_DATE, DAILY_WORK_PATTERN, RESOURCE_QUANTITY, CAPA_FACTOR) "
                            + "VALUES ('APS', 'DEFAULT', 'S1', 'P2', 'D1', '*', '2025-03-04 00:00:00', 'NIGHT', 1, 1)");
        // The inserted row is for plant P2, matches M2's division and every resource, and has a
        // NIGHT pattern. The answer staying at the plant's DAY entry shows that the plant is part
        // of the lookup.
        try
        {
            Assert.Equal(("plant", "DAY"), model.LoadParentDailyWorkPattern(model.GetResource("M2"), Local(4, 0)));
        }
        finally
        {
            // Scalar also runs statements that return no rows. This removes the inserted row
            // whatever the assert did.
            PlanDatabase.Scalar("DELETE FROM sps_work_calendar WHERE PLANT_CODE = 'P2'");
        }
    }

    [Fact]
    public void A_grid_query_that_fails_fails_the_load()
    {
        var config = new SmartGanttConfiguration.SystemConfiguration();
        // A grid query against a table that does not exist. LoadDemo receives this configuration,
        // so the load runs the query.
        config.CustomUIGrid.GridSettings["Broken"] = new SmartGanttConfiguration.system.GridSettings { Sql = "SELECT X FROM no_such_table" };

        // ThrowsAny accepts any exception type, so the check does not depend on which layer
        // reports the failure.
        Assert.ThrowsAny<Exception>(() => PlanDatabase.LoadDemo(config));
    }

    [Fact]
    public void Precedence_relations_link_the_operations_of_an_order()
    {
        var model = PlanDatabase.LoadDemo();
        var byKey = model.Activities.ToDictionary(a => a.MoCode + "/" + a.OperationCode);

        Assert.Equal(2, model.Precedences.Count);
        var machining = byKey["MO-001/010"];
        var assembly = byKey["MO-001/020"];
        // Single fails unless exactly one relation starts at the machining step.
        var precedence = model.Precedences.Single(p => p.PrecedingActivityId == machining.Id);
        Assert.Equal(assembly.Id, precedence.FollowingActivityId);
        Assert.Equal("EBS", precedence.RelationType);
        // Both ends of the relation hold each other's id, so the link can be followed either way.
        Assert.Contains(assembly.Id, machining.FollowingActivities);
        Assert.Contains(machining.Id, assembly.PrecedingActivities);

        // The plan as stored keeps every relation, so nothing is in violation.
        Assert.DoesNotContain(model.Activities, a => a.IsViolation);
        // Sequences per resource follow the start times.
        Assert.Equal(byKey["MO-002/010"].Id, machining.NextActivityId);
        Assert.Equal(machining.Id, byKey["MO-002/010"].PrevActivityId);
    }
}
