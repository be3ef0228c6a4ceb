/*
 * Exercises the mappers that turn plan activities into SyncGantt tasks and copy chart edits back,
 * along with the rules for bar colours, caption and progress styles, precedence links, and
 * per-resource work calendars. Small builders set up each case: At gives times in one fixed month,
 * Act gives an activity whose end is its start plus its process minutes, and Weekdays and Break
 * supply a Monday-to-Friday calendar and resource breaks. Each test makes its own mapper and
 * ActivityIdMap. The id map is the only state shared between projections. A second class loads the
 * demo plan into a SyncGanttView and checks each bar against its activity.
 */
using NodaTime;
using SkiaSharp;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using SyncGantt.Models;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.gantt.sync.mapper;
using Xunit;
using BorderDashStyle = SyncGantt.Models.BorderDashStyle;
using FillPatternType = SyncGantt.Models.FillPatternType;
using WorkCalendar = SyncGantt.Models.WorkCalendar;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The rules of the SyncGantt view's mappers: activity to task and back, bar colours, caption and
/// progress settings, precedence to dependency, work calendars and bar/process time windows.
/// </summary>
public class SyncGanttMapperTests
{
    /// <summary>
    /// Seconds are zero and only the day, hour and minute vary, so At(3, 9, 30) is 09:30 on day 3
    /// of that month.
    /// </summary>
    private static DateTime At(int day, int hour, int minute = 0) => new(2025, 3, day, hour, minute, 0);

    /// <summary>
    /// With the defaults, the activity runs 08:00 to 09:40 on day 3 and ProcessTime is 100. Later
    /// tests place teardown at 09:40 because of this end time.
    /// </summary>
    private static Activity Act(long id, int startHour = 8, decimal minutes = 100) => new(id)
    {
        OperationName = "Machining",
        ItemName = "Gear box",
        StartTime = At(3, startHour),
        EndTime = At(3, startHour).AddMinutes((double)minutes),
        ProcessTime = minutes,
    };

    // ----- activity to task and back -----

    [Fact]
    public void An_activity_becomes_a_manual_task_with_its_times_effort_colour_and_label()
    {
        // One map is passed to every Project call here, so projecting the same activity again
        // reuses its task id.
        var ids = new ActivityIdMap();
        var activity = Act(101, minutes: 90);
        activity.ColorCode = "FF8000";

        var task = new ActivityToGanttTaskMapper().Project(activity, ids);

        Assert.Equal("Machining", task.Name);
        Assert.Equal(SchedulingMode.ManuallyScheduled, task.Mode);
        // Ninety minutes from 08:00 end at 09:30, so the task's dates are the activity's start and
        // end times.
        Assert.Equal((At(3, 8), At(3, 9, 30)), (task.StartDate, task.EndDate));
        // Effort is the process time in hours: 90 / 60 = 1.5.
        Assert.Equal(1.5, task.EffortHours);
        // The colour code has no '#' and is read as red, green and blue bytes in that order.
        Assert.Equal(new SKColor(0xFF, 0x80, 0x00), task.BarColor);
        Assert.False(task.IsMilestone);
        // The same activity keeps its task id; the map answers both ways.
        Assert.Equal(task.Id, new ActivityToGanttTaskMapper().Project(activity, ids).Id);
        // The map also answers the reverse lookup from task id to activity id.
        Assert.True(ids.TryGetActivityId(task.Id, out var back) && back == 101);

        // The label wins over the operation name, which wins over the item name.
        activity.DisplayLabel = "MO-001 / 010";
        Assert.Equal("MO-001 / 010", new ActivityToGanttTaskMapper().Project(activity, ids).Name);
        // An empty label and an operation name of only spaces are both passed over, so the name
        // falls through to the item name.
        activity.DisplayLabel = "";
        activity.OperationName = " ";
        Assert.Equal("Gear box", new ActivityToGanttTaskMapper().Project(activity, ids).Name);

        // No process time: a milestone; no colour code: no bar colour.
        var milestone = new ActivityToGanttTaskMapper().Project(Act(102, minutes: 0), ids);
        // Zero process minutes give a start equal to the end, and the task is then a milestone.
        Assert.True(milestone.IsMilestone);
        Assert.Null(milestone.BarColor);
    }

    [Fact]
    public void Edits_on_the_task_go_back_to_the_activity_and_an_equal_colour_keeps_its_spelling()
    {
        var activity = Act(101);
        // The code has a '#' and lowercase digits, which lets the test check that an unchanged
        // colour keeps this spelling.
        activity.ColorCode = "#ff0000";
        var task = new ActivityToGanttTaskMapper().Project(activity, new ActivityIdMap());
        task.StartDate = At(3, 10);
        task.EndDate = At(3, 11, 40);
        task.Description = "rush";

        // Only the task's start, end, description and bar colour are checked after this call.
        new GanttTaskToActivityMapper().ApplyUserEdits(task, activity);

        Assert.Equal((At(3, 10), At(3, 11, 40)), (activity.StartTime, activity.EndTime));
        Assert.Equal("rush", activity.MfgOrderData.GetDescription());
        // The bar colour is still the one parsed from "#ff0000", so the stored code is left as it
        // was.
        Assert.Equal("#ff0000", activity.ColorCode);

        // The alpha byte 0x40 is not stored, because only red, green and blue are written back.
        task.BarColor = new SKColor(0, 0x80, 0xFF, 0x40);
        task.Description = "";
        new GanttTaskToActivityMapper().ApplyUserEdits(task, activity);
        // The colour is written as RRGGBB; an empty description is stored as none.
        Assert.Equal("0080FF", activity.ColorCode);
        Assert.Null(activity.MfgOrderData.GetDescription());

        task.BarColor = null;
        new GanttTaskToActivityMapper().ApplyUserEdits(task, activity);
        // A null bar colour is stored as an empty string, not null.
        Assert.Equal("", activity.ColorCode);
    }

    // ----- bar colour rules -----

    private static Dictionary<long, Color> Colors(string code, params Activity[] activities) =>
        new ActivityBarColorMapper(
                [new DataTableColumn { Code = code }],
                new DivisionColorConfiguration { DivisionColors = new() { ["D1"] = "#102030" } })
            .BuildColors(code, activities);

    [Fact]
    public void Bars_take_a_category_colour_per_distinct_value_in_first_seen_order()
    {
        // a and c keep the item "Gear box" and b has "Shaft", so there are two distinct values.
        var a = Act(1); var b = Act(2); var c = Act(3);
        b.ItemName = "Shaft";

        var colors = Colors("ItemName", a, b, c);

        // Gear box is seen first and gets index 0, Shaft gets 1, and c reuses index 0 because its
        // value repeats.
        Assert.Equal(GanttColors.GetCategoryColor(0), colors[1]);
        Assert.Equal(GanttColors.GetCategoryColor(1), colors[2]);
        Assert.Equal(GanttColors.GetCategoryColor(0), colors[3]);
        // A code that is no column gives every bar the same colour.
        Assert.Single(Colors("Nothing", a, b, c).Values.Distinct());
    }

    [Fact]
    public void Colour_code_delay_division_and_approval_columns_have_their_own_colours()
    {
        // Five activities with ids 1 to 5, so each colour dictionary is keyed by those ids.
        var acts = Enumerable.Range(1, 5).Select(i => Act(i)).ToArray();
        acts[0].ColorCode = "00FF00";
        var byCode = Colors("ColorCode", acts);
        // The colours are compared by ToArgb because System.Drawing's Color equality also compares
        // the name and known-colour state, not only the channels.
        Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), byCode[1].ToArgb());
        // An activity with no colour code gets white.
        Assert.Equal(Color.White, byCode[2]);

        // The order's delay indicator: late red, tight yellow, on time blue, early green.
        int[] delays = [-1, 0, 1, 2, 7];
        // Traced through the assertion below, -1 gives red, 0 yellow, 1 blue, 2 green and 7 blue
        // again.
        for (var i = 0; i < acts.Length; i++) acts[i].SetIsDelay(delays[i]);
        var byDelay = Colors("IsDelay", acts);
        Assert.Equal(
            new[] { GanttColors.Red, GanttColors.Yellow, GanttColors.Blue, GanttColors.Green, GanttColors.Blue },
            acts.Select(a => byDelay[a.Id]));

        acts[0].DivisionCode = "D1";
        // "D9" has no entry in the division configuration, so activity 2 falls back to white.
        acts[1].DivisionCode = "D9";
        var byDivision = Colors("DivisionCode", acts);
        // The colour comes from the "#102030" entry that the Colors helper configures for D1.
        Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), byDivision[1].ToArgb());
        Assert.Equal(Color.White, byDivision[2]);

        acts[0].ApprovalStatus = Constants.ApprovalStatusB;
        var byApproval = Colors("ApprovalStatus", acts);
        Assert.Equal(GanttColors.GetApprovalStatusColor(Constants.ApprovalStatusB), byApproval[1]);
        // Activities without a status get the colour that GetApprovalStatusColor returns for null.
        Assert.Equal(GanttColors.GetApprovalStatusColor(null), byApproval[2]);
    }

    [Fact]
    public void Fixed_activities_are_hatched_and_cut_ones_get_a_dashed_grey_border()
    {
        var mapper = new ActivityToGanttTaskMapper();
        var plain = Act(1);
        var fixedOne = Act(2);
        // Fixed activities get the forward-diagonal hatch when no FixedDisplay settings are set.
        fixedOne.IsFixed = true;
        var cut = Act(3);
        cut.Cut = true;

        Assert.Null(mapper.Project(plain, new ActivityIdMap()).BarStyleOverride);
        Assert.Equal(FillPatternType.ForwardDiagonal, mapper.Project(fixedOne, new ActivityIdMap()).BarStyleOverride.FillPattern);
        var cutStyle = mapper.Project(cut, new ActivityIdMap()).BarStyleOverride;
        // Cut bars get a 2-pixel dashed border in mid grey (0x80 for each channel).
        Assert.Equal((2f, BorderDashStyle.Dash, new SKColor(0x80, 0x80, 0x80)), (cutStyle.BorderWidth, cutStyle.BorderDashStyle, cutStyle.BorderColor));

        // Work in progress counts as fixed; the settings choose the pattern or turn hatching off.
        plain.MfgOrderData.SetProgress(10);
        // The plain activity now has progress 10 and is treated as fixed, so it takes the pattern
        // and colour from these settings.
        mapper.FixedDisplay = new FixedDisplaySettings { FillPattern = FillPatternType.Cross, PatternColor = SKColors.Red };
        var style = mapper.Project(plain, new ActivityIdMap()).BarStyleOverride;
        Assert.Equal((FillPatternType.Cross, SKColors.Red), (style.FillPattern, style.PatternForegroundColor));
        // With Visible false, even the in-progress activity gets no style override.
        mapper.FixedDisplay = new FixedDisplaySettings { Visible = false };
        Assert.Null(mapper.Project(plain, new ActivityIdMap()).BarStyleOverride);
    }

    // ----- caption and progress settings -----

    [Fact]
    public void Captions_are_coloured_by_description_or_planner_note_and_italic_until_approved()
    {
        // The first item of these settings starts as black and not italic, which the later check
        // uses to prove each task got its own copy.
        var baseSettings = new TaskCaptionSettings();
        var mapper = new ActivityToGanttTaskMapper
        {
            CaptionDisplay = new CaptionDisplaySettings
            {
                BaseSettings = baseSettings,
                DefaultColor = SKColors.Gray,
                ColorByKey = new Dictionary<string, SKColor> { ["Description"] = SKColors.Red, ["PlannerNote"] = SKColors.Blue },
                ItalicByApprovalStatus = true
            }
        };
        var described = Act(1);
        described.Description = "urgent";
        described.PlannerNote = "call";
        var noted = Act(2);
        noted.PlannerNote = "call";
        // Approved activities get non-italic captions. `described` keeps the default approval
        // status and is italic.
        noted.IsApprovalStatus = true;
        var bare = Act(3);
        bare.IsApprovalStatus = true;

        var item = mapper.Project(described, new ActivityIdMap()).CaptionOverride.Items.Single();
        // `described` has both a description and a planner note, and the Description key wins,
        // giving red.
        Assert.Equal(("#FF0000", true), (item.ColorHex, item.IsItalic));
        item = mapper.Project(noted, new ActivityIdMap()).CaptionOverride.Items.Single();
        Assert.Equal(("#0000FF", false), (item.ColorHex, item.IsItalic));
        // Neither: the blank key, which has no colour here, so the default.
        Assert.Equal("#808080", mapper.Project(bare, new ActivityIdMap()).CaptionOverride.Items.Single().ColorHex);
        // Each task gets its own copy; the shared settings stay as they were.
        Assert.Equal(("#000000", false), (baseSettings.Items[0].ColorHex, baseSettings.Items[0].IsItalic));

        // Without caption settings, tasks carry no caption override.
        mapper.CaptionDisplay = null;
        Assert.Null(mapper.Project(described, new ActivityIdMap()).CaptionOverride);
    }

    [Fact]
    public void Progress_comes_from_the_order_or_the_configured_field_clamped_to_percent()
    {
        var activity = Act(1);
        // Progress above 100 is clamped to 100.
        activity.MfgOrderData.SetProgress(130);
        activity.SetupTime = 42.5m;
        var mapper = new ActivityToGanttTaskMapper();

        Assert.Equal(100, mapper.Project(activity, new ActivityIdMap()).Progress);
        // Negative progress is clamped to 0.
        activity.MfgOrderData.SetProgress(-5);
        Assert.Equal(0, mapper.Project(activity, new ActivityIdMap()).Progress);

        // The field name picks SetupTime, so progress is 42.5 and the bar uses the configured
        // colour.
        mapper.ProgressDisplay = new ProgressDisplaySettings { FieldName = "SetupTime", Color = SKColors.Green };
        var task = mapper.Project(activity, new ActivityIdMap());
        Assert.Equal((42.5, SKColors.Green), (task.Progress, task.ProgressColor.Value));

        // A text field gives no number, so progress is 0.
        mapper.ProgressDisplay = new ProgressDisplaySettings { FieldName = "OperationName" };
        Assert.Equal(0, mapper.Project(activity, new ActivityIdMap()).Progress);
        // Hidden progress gives 0 even though the field holds a number.
        mapper.ProgressDisplay = new ProgressDisplaySettings { Visible = false, FieldName = "SetupTime" };
        Assert.Equal(0, mapper.Project(activity, new ActivityIdMap()).Progress);
    }

    // ----- precedence to dependency -----

    [Theory]
    [InlineData("EBS", DependencyType.FinishStart)]
    [InlineData("SS", DependencyType.StartStart)]
    [InlineData("ee", DependencyType.FinishFinish)]
    [InlineData("SF", DependencyType.StartFinish)]
    [InlineData(null, DependencyType.FinishStart)]
    public void Precedence_relation_edges_give_the_dependency_type(string relation, DependencyType expected)
    {
        // "ee" shows the edge letters are read without regard to case. "EBS" and a null relation
        // both give finish-to-start.
        Assert.Equal(expected, PrecedenceDependencyConvert.ToDependencyType(relation));
    }

    [Fact]
    public void A_precedence_links_the_mapped_tasks_with_its_move_time_as_lag_and_its_violation()
    {
        var ids = new ActivityIdMap();
        // Both activities get task ids before the link is mapped, so each end of the precedence
        // resolves.
        var first = ids.GetOrCreateTaskId(101);
        var second = ids.GetOrCreateTaskId(102);
        // MoveTime of 90 minutes becomes a lag of 1.5 hours.
        var precedence = new Precedence { PrecedingActivityId = 101, FollowingActivityId = 102, LinkRelationType = "EBS", MoveTime = 90, IsViolation = true };

        var link = new PrecedenceToTaskDependencyMapper().TryProject(precedence, ids);

        Assert.Equal((first, second, DependencyType.FinishStart, 1.5, true),
            (link.PredecessorId, link.SuccessorId, link.Type, link.LagHours, link.IsViolated));
        // A link to an activity that is not in the chart is dropped.
        precedence.FollowingActivityId = 999;
        // 999 has no task id in the map, so TryProject returns null instead of a link.
        Assert.Null(new PrecedenceToTaskDependencyMapper().TryProject(precedence, ids));
    }

    // ----- work calendar and time windows -----

    private static WorkCalendar Weekdays()
    {
        // Working hours are 08:00 to 17:00 on weekdays only. The days the tests use, 3 to 7, fall
        // on those weekdays.
        var calendar = new WorkCalendar { Id = "BASE", TimeZoneId = "Asia/Seoul" };
        foreach (var day in new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday })
        {
            calendar.WorkingDayPatterns.Add(new WorkingDayPattern
            {
                Day = day,
                Segments = { new WorkSegment { Start = new LocalTime(8, 0), End = new LocalTime(17, 0) } }
            });
        }
        return calendar;
    }

    /// <summary>
    /// Each break uses the same fixed plant and resource fields. The type defaults to "B".
    /// </summary>
    private static ResourceBreak Break(DateTime start, DateTime end, string type = "B") => new(1, "P1", "M1", start, end, type);

    private static (int, int)[] Hours(CalendarException exception) =>
        exception.OverrideSegments.Select(s => (s.Start.Hour, s.End.Hour)).ToArray();

    [Fact]
    public void Holidays_close_the_day_and_breaks_cut_the_working_hours_of_each_day_they_touch()
    {
        // Day 4 is the holiday, and the two-night break also spans it.
        var holidays = new[] { new Holiday(At(4, 0), "Holiday") };
        var breaks = new[]
        {
            Break(At(3, 12), At(3, 13), "N"),
            // Over two nights, the middle day being the holiday.
            Break(At(3, 16), At(5, 9)),
            // A whole day, ending at the next midnight.
            Break(At(6, 0), At(7, 0)),
            // Outside the working hours: no exception.
            Break(At(7, 18), At(7, 20)),
        };

        // The result takes the given id and is built from the base calendar plus the breaks and
        // holidays.
        var calendar = new WorkCalendarMapper().ProjectResourceCalendar(breaks, holidays, Weekdays(), "RES-1");

        Assert.Equal("RES-1", calendar.Id);
        // The five weekday patterns are carried over from the base calendar unchanged.
        Assert.Equal(5, calendar.WorkingDayPatterns.Count);
        var byDate = calendar.Exceptions.ToDictionary(e => e.StartDate.Day);
        // The holiday exception comes first, then break days in break order. Day 4 is not repeated
        // for the break, and day 7's 18:00–20:00 break adds nothing.
        Assert.Equal(new[] { 4, 3, 5, 6 }, calendar.Exceptions.Select(e => e.StartDate.Day));
        Assert.Equal((CalendarExceptionType.Holiday, false), (byDate[4].Type, byDate[4].IsWorkingOverride));
        Assert.True(byDate[3].IsWorkingOverride);
        // Breaks at 12–13 and from 16:00 cut day 3's 08–17 into 08–12 and 13–16, kept as a working
        // override.
        Assert.Equal(new[] { (8, 12), (13, 16) }, Hours(byDate[3]));
        // The break ends at 09:00 on day 5, leaving 09–17.
        Assert.Equal(new[] { (9, 17) }, Hours(byDate[5]));
        // A break covering all of day 6 closes it as a non-working single-day exception.
        Assert.Equal((CalendarExceptionType.SingleDay, false), (byDate[6].Type, byDate[6].IsWorkingOverride));

        // The global calendar carries the holidays only.
        Assert.Equal(new[] { 4 }, new WorkCalendarMapper().Project(holidays, Weekdays()).Exceptions.Select(e => e.StartDate.Day));
    }

    [Fact]
    public void Calendars_with_the_same_breaks_have_the_same_content()
    {
        var mapper = new WorkCalendarMapper();
        var breaks = new List<ResourceBreak> { Break(At(3, 12), At(3, 13)) };

        // A null holiday list is accepted.
        var a = mapper.ProjectResourceCalendar(breaks, null, Weekdays(), "A");
        var b = mapper.ProjectResourceCalendar(breaks, null, Weekdays(), "B");
        // The calendars differ only in id, and HasSameContent ignores the id.
        Assert.True(WorkCalendarMapper.HasSameContent(a, b));

        breaks.Add(Break(At(4, 12), At(4, 13)));
        // The extra break on day 4 adds an exception, so the content differs.
        Assert.False(WorkCalendarMapper.HasSameContent(a, mapper.ProjectResourceCalendar(breaks, null, Weekdays(), "A")));
        // A break marked Removed is left out, so the content matches the first calendar again.
        breaks[1].Removed = true;
        Assert.True(WorkCalendarMapper.HasSameContent(a, mapper.ProjectResourceCalendar(breaks, null, Weekdays(), "A")));
    }

    [Fact]
    public void Prepare_and_teardown_widen_the_bar_and_the_offsets_lead_back_to_the_process_times()
    {
        var activity = Act(1);
        // Preparation runs 07:30 to 08:00 and teardown 09:40 to 10:00, around the 08:00 to 09:40
        // process time.
        activity.PrepareStartTime = At(3, 7, 30);
        activity.PrepareEndTime = At(3, 8);
        activity.TeardownStartTime = At(3, 9, 40);
        activity.TeardownEndTime = At(3, 10);
        var mapper = new ActivityToGanttTaskMapper { PrepareSegmentVisible = true, TeardownSegmentVisible = true };

        var task = mapper.Project(activity, new ActivityIdMap());

        // With both segments visible, the bar widens to cover 07:30 to 10:00.
        Assert.Equal((At(3, 7, 30), At(3, 10)), (task.StartDate, task.EndDate));
        // The main segment keeps the process window.
        Assert.Equal((At(3, 8), At(3, 9, 40)), (task.SegmentWindows.Main.Start, task.SegmentWindows.Main.End));
        // The two segments last 30 and 20 minutes, and GetEnvelopeOffsets reports the same pair.
        Assert.Equal((TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(20)), (task.PrepareDuration.Value, task.TeardownDuration.Value));
        Assert.Equal((TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(20)), mapper.GetEnvelopeOffsets(activity));
        // Handed back, the bar's edges give the process times again, not the zones' edges.
        new GanttTaskToActivityMapper().ApplyUserEdits(task, activity);
        // The offsets are taken back off the bar edges: 07:30 + 30 min = 08:00 and 10:00 − 20 min
        // = 09:40.
        Assert.Equal((At(3, 8), At(3, 9, 40)), (activity.StartTime, activity.EndTime));

        // Teardown hidden: the bar ends at the process end.
        mapper.TeardownSegmentVisible = false;
        Assert.Equal(At(3, 9, 40), mapper.Project(activity, new ActivityIdMap()).EndDate);
        // With teardown hidden, its offset is zero and only the 30 minutes of preparation remain.
        Assert.Equal((TimeSpan.FromMinutes(30), TimeSpan.Zero), mapper.GetEnvelopeOffsets(activity));

        // A cut activity is one plain bar over the whole window.
        mapper.TeardownSegmentVisible = true;
        activity.Cut = true;
        task = mapper.Project(activity, new ActivityIdMap());
        // A cut activity has no segment windows, yet the bar still spans prepare start to teardown
        // end.
        Assert.Null(task.SegmentWindows);
        Assert.Equal((At(3, 7, 30), At(3, 10)), (task.StartDate, task.EndDate));

        // Segments hidden: bar and process window are the same.
        Assert.Equal((TimeSpan.Zero, TimeSpan.Zero), new ActivityToGanttTaskMapper().GetEnvelopeOffsets(activity));
    }
}

/// <summary>SyncGanttView fed from the demo scenario through the program's mappers.</summary>
[Collection(PlanDatabaseCollection.Name)]
public class SyncGanttViewLoadTests
{
    [Fact]
    public void Every_activity_stands_on_its_resource_at_its_process_times()
    {
        // The demo plan is loaded from the test database.
        var model = PlanDatabase.LoadDemo();
        var first = model.Activities.OrderBy(a => a.Id).First();
        // Only the activity with the lowest id gets a preparation time, 30 minutes before its
        // start.
        first.PrepareStartTime = first.StartTime.AddMinutes(-30);
        using var view = new SyncGanttView();
        // The view is initialised with a default system configuration before any model is loaded.
        view.Initialize(new SystemConfiguration());

        // The scenario's start date and the plan's holidays are passed with the resources,
        // activities and precedences.
        view.LoadModel(model.GetResources(), model.Activities, model.Precedences, model.ActiveScenario.StartTime.Date, model.Holidays);

        foreach (var activity in model.Activities)
        {
            // Node ids are the activity ids written as decimal strings.
            var id = activity.Id.ToString();
            Assert.True(view.ExistNode(id), id);
            Assert.Equal(activity.ResourceCode, view.GetTaskResourceCode(id));
            // The bar of the first one starts with its 30 minutes of preparation; the view still
            // answers with the process start.
            Assert.Equal((activity.StartTime, activity.EndTime), (view.GetTaskStartTime(id).Value, view.GetTaskEndTime(id).Value));
        }
        // An id with no activity reports no node.
        Assert.False(view.ExistNode("999"));
    }
}
