using System.Linq;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using Xunit;

namespace SyncPlanLite.Tests.data;

/// <summary>
/// The rules the edits rest on, on the loaded demo plan: violations of precedence, durations in
/// working time, and the sequence of the activities on a resource.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class PlanRuleTests
{
    private static DateTime Local(int day, int hour, int minute = 0) => new(2025, 3, day, hour, minute, 0);

    private static Activity Get(GanttModel model, string key) =>
        model.Activities.Single(a => a.MoCode + "/" + a.OperationCode == key);

    private static void Move(GanttModel model, Activity activity, string resourceCode, DateTime start, bool pressCtrl)
    {
        var duration = activity.EndTime - activity.StartTime;
        activity.UpdateByValues(new PlanSession(model), pressCtrl, model.GetResource(resourceCode), start, start, start + duration, start + duration,
            activity.IsFixed, activity.MfgOrderData.GetDescription(), activity.ResourceCode, activity.StartTime);
    }

    [Fact]
    public void Machining_moved_past_its_assembly_alone_is_a_violation()
    {
        var model = PlanDatabase.LoadDemo();
        var machining = Get(model, "MO-002/010");
        var assembly = Get(model, "MO-002/020");

        // Moved alone (Ctrl as configured): the assembly stays at 10:40 although machining now ends 14:00.
        Move(model, machining, "M1", Local(3, 13), false);
        model.CheckViolation(machining);

        Assert.Equal(Local(3, 10, 40), assembly.StartTime);
        Assert.True(machining.IsViolation);
        Assert.True(model.Precedences.Single(p => p.PrecedingActivityId == machining.Id).IsViolation);
    }

    [Fact]
    public void Machining_moved_with_its_followers_pushes_the_assembly_behind_it()
    {
        var model = PlanDatabase.LoadDemo();
        var machining = Get(model, "MO-002/010");
        var assembly = Get(model, "MO-002/020");

        Move(model, machining, "M1", Local(3, 13), true);
        model.CheckViolation(machining);

        Assert.Equal(Local(3, 14), machining.EndTime);
        Assert.Equal(Local(3, 14), assembly.StartTime);
        Assert.Equal(Local(3, 14, 30), assembly.EndTime);
        Assert.False(machining.IsViolation);
    }

    [Fact]
    public void The_latest_start_before_a_follower_is_found_for_any_of_its_predecessors()
    {
        var model = PlanDatabase.LoadDemo();
        var assembly = Get(model, "MO-002/020");
        var turning = Get(model, "MO-003/010");
        // The assembly of MO-002 (10:40 on A1) waits for the turning too, after its own machining.
        model.AddPrecedence(new Precedence(model.Precedences.Max(p => p.Id) + 1, turning.TaskId, assembly.TaskId, "EBS", 0m, 0m, true));

        // 100 minutes on M2 ending at 10:40.
        Assert.Equal(Local(3, 9), model.GetAccessibleDate(turning, assembly));
    }

    [Fact]
    public void Durations_skip_breaks_and_the_night()
    {
        var model = PlanDatabase.LoadDemo();
        var machining = Get(model, "MO-002/010");
        var m1 = model.GetResource("M1");

        // 60 minutes from 11:30 on M1: 30 before lunch, 30 after it.
        machining.StartTime = Local(3, 11, 30);
        model.RecalcDuration(machining, false);
        Assert.Equal(Local(3, 11, 30), machining.StartTime);
        Assert.Equal(Local(3, 13, 30), machining.EndTime);

        // From 16:30 the work goes on after the night at 08:00.
        machining.StartTime = Local(3, 16, 30);
        model.RecalcDuration(machining, false);
        Assert.Equal(Local(4, 8, 30), machining.EndTime);

        // A start inside a break moves to its end.
        machining.StartTime = Local(3, 12, 15);
        model.RecalcDuration(machining, false);
        Assert.Equal(Local(3, 13), machining.StartTime);
        Assert.Equal(Local(3, 14), machining.EndTime);

        Assert.Equal(120, m1.GetDuration(Local(3, 11), Local(3, 14)));
        Assert.Equal(Local(4, 9), m1.CalcEndTime(Local(3, 16), 120, SptType.Process, "SPT"));

        // A break added after the loaded ones counts as well.
        m1.AddNonWorkingInterval(-1, Local(3, 9), Local(3, 9, 30), "Rest", true);
        Assert.Equal(Local(3, 9, 30), m1.GetStartTime(Local(3, 9, 10)));
    }

    [Fact]
    public void Quantity_changes_the_process_time_by_the_bill_of_resources()
    {
        var model = PlanDatabase.LoadDemo();
        var machining = Get(model, "MO-001/010");

        machining.SetQuantity(40);
        model.RecalcDuration(machining, false);

        // 40 units at 1 minute each on M1.
        Assert.Equal(40m, machining.ProcessTime);
        Assert.Equal(Local(3, 8, 40), machining.EndTime);
        // The end for another quantity comes from that quantity: 60 units from 08:00 end at 09:00.
        Assert.Equal(Local(3, 9), model.GetActivityEndTimeByQuantity(machining, 60, Local(3, 8)));
    }

    [Fact]
    public void Refreshing_the_sequences_follows_the_new_order_on_the_resource()
    {
        var model = PlanDatabase.LoadDemo();
        var first = Get(model, "MO-001/010");
        var second = Get(model, "MO-002/010");

        // MO-002 is put before MO-001 on M1.
        second.StartTime = Local(3, 7);
        second.EndTime = Local(3, 7, 30);
        model.RefreshSequences("M1");

        Assert.Equal(first.Id, second.NextActivityId);
        Assert.Equal(second.Id, first.PrevActivityId);
        Assert.Equal(0, second.PrevActivityId);
        Assert.Equal(0, first.NextActivityId);
    }
}
