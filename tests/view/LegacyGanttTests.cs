/*
 * Tests the legacy Gantt chart control directly. The tests cover zoom steps across the day, hour
 * and minute scales, and how an activity is laid out as a node on its resource row. They also
 * cover node selection with its date line, and the holiday and resource calendars. Each test gets
 * a fresh main chart from LegacyGantt.NewMainGantt, built and initialized as the form builds it
 * over a small data definition, and disposes it afterwards. The column lists in
 * LegacyGantt.SystemConfig are where DetectActivityFieldIndex and DetectResourceFieldIndex find
 * field names, so any field a test reads must be listed there.
 */
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.gantt;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The legacy Gantt chart's own rules (view/control/gantt): zooming over its time scales, the
/// activity fields its nodes carry, and its holiday and resource calendars.
/// </summary>
public class LegacyGanttTests : IDisposable
{
    /// <summary>
    /// The day at midnight from which node and holiday times are built.
    /// </summary>
    private static readonly DateTime Day = new(2025, 3, 10);
    /// <summary>
    /// xUnit creates a new instance for each test, so each test has its own chart, disposed in
    /// Dispose.
    /// </summary>
    private readonly GanttControl gantt = LegacyGantt.NewMainGantt();

    public void Dispose() => gantt.Dispose();

    // ---- time scales and zoom ----

    [Fact]
    public void Zooming_in_widens_the_day_and_turns_to_hours_once_an_hour_is_as_wide_as_the_hour_scale()
    {
        // The day scale starts at 1200 and each zoom in adds 150, so the first step gives 1200 +
        // 150 = 1350.
        Assert.Equal(1350, gantt.ZoomInTimeScale());
        Assert.Equal("Days", gantt.GetActiveTimeScaleName());

        // Two more steps give 1500 and then 1650; the next one reaches 1800.
        gantt.ZoomInTimeScale();
        gantt.ZoomInTimeScale();
        // 1800 / 24 = 75, the hour scale's width: the chart now shows hours.
        Assert.Equal(75, gantt.ZoomInTimeScale());
        Assert.Equal("Hours", gantt.GetActiveTimeScaleName());

        // Back out: 75 * 24 is the day width again.
        Assert.Equal(1800, gantt.ZoomOutTimeScale());
        Assert.Equal("Days", gantt.GetActiveTimeScaleName());
    }

    [Fact]
    public void Zooming_out_narrows_by_150_but_not_below_150()
    {
        // Starting from 1200, each step takes 150 off; the eighth step would reach 0, and the
        // width stays at 150 instead.
        var widths = Enumerable.Range(0, 8).Select(_ => gantt.ZoomOutTimeScale()).ToList();

        Assert.Equal(new[] { 1050, 900, 750, 600, 450, 300, 150, 150 }, widths);
    }

    [Fact]
    public void Only_the_minute_scale_has_a_widest_unit()
    {
        // With the day scale active, the limit leaves any width as it is.
        Assert.Equal(5000, gantt.LimitMinuteTimeScaleUnitWidth(5000));

        // Puts the minute scale at its widest already, so zooming in cannot widen it any further.
        gantt.SetActiveTimeScale("Minutes", 0, BaseGantt.MaximumMinuteUnitWidth);
        Assert.Equal(BaseGantt.MaximumMinuteUnitWidth, gantt.ZoomInTimeScale());
        Assert.Equal(BaseGantt.MaximumMinuteUnitWidth, gantt.LimitMinuteTimeScaleUnitWidth(5000));
    }

    [Fact]
    public void Order_and_unassigned_charts_use_their_division_time_scales()
    {
        using var order = new OrderGanttControl();
        order.Initialize(LegacyGantt.SystemConfig());
        using var unassigned = new UnassignedGanttControl();
        unassigned.Initialize(LegacyGantt.SystemConfig());

        // The names are given as for the main chart; these charts map them to their Division
        // scales, and the width of 300 is kept.
        order.SetActiveTimeScale("Hours", 0, 300);
        unassigned.SetActiveTimeScale("Minutes", 0, 0);

        Assert.Equal(("DivisionHours", 300), (order.GetActiveTimeScale().Name, order.GetActiveTimeScaleUnitWidth()));
        Assert.Equal("DivisionMinutes", unassigned.GetActiveTimeScale().Name);
    }

    // ---- nodes and activity fields ----

    [Fact]
    public void A_node_carries_the_activity_fields_on_its_resource_row()
    {
        gantt.AddResource(new Resource { ResourceCode = "R1", ResourceName = "Press" }, false);
        // The label's two lines become DisplayLabel0 and DisplayLabel1.
        gantt.AddNode(LegacyGantt.Activity(7, "R1", Day.AddHours(8), "Lot 7\nDue 3/12"));
        gantt.EndLoading();

        var node = gantt.GetNodeByID("7");
        Assert.Equal("R1", node.SuperGroup.Name);
        Assert.Equal("R1", gantt.GetResourceCode(node));
        // From a start of 08:00, LegacyGantt.Activity gives preparing from 08:00 to 09:00, work
        // from 09:00 to 11:00 and teardown ending at 12:00.
        Assert.Equal(Day.AddHours(8), gantt.GetPrepareStartTime(node));
        Assert.Equal(Day.AddHours(9), gantt.GetStartTime(node));
        Assert.Equal(Day.AddHours(11), gantt.GetEndTime(node));
        Assert.Equal(Day.AddHours(12), gantt.GetTeardownEndTime(node));
        // The node's own span runs from preparation start to teardown end, the fields that
        // NodeStartField and NodeEndField name.
        Assert.Equal((Day.AddHours(8), Day.AddHours(12)), (gantt.GetNodeStartDateTime(node), gantt.GetNodeEndDateTime(node)));
        Assert.Equal("Lot 7", node.get_DataField(gantt.DetectActivityFieldIndex("DisplayLabel0")));
        Assert.Equal("Due 3/12", node.get_DataField(gantt.DetectActivityFieldIndex("DisplayLabel1")));
        Assert.False(gantt.GetIsFixed(node));
    }

    /// <summary>
    /// Cases: a non-blank description wins; a blank one, here a single space, gives way to the
    /// planner note; when both are blank the key is a single space.
    /// </summary>
    [Theory]
    [InlineData("Rush", "call", "Description")]
    [InlineData(" ", "call", "PlannerNote")]
    [InlineData(null, "", " ")]
    public void The_caption_colour_key_prefers_the_description_to_the_planner_note(string description, string plannerNote, string key)
    {
        Assert.Equal(key, BaseNodeGantt.GetFontColorKey(description, plannerNote));
    }

    [Fact]
    public void Updating_a_node_adds_changes_or_deletes_it_as_its_activity_is()
    {
        var activity = LegacyGantt.Activity(7, "R1", Day.AddHours(8));
        // No node exists yet, so UpdateNode adds one.
        gantt.UpdateNode(activity);
        Assert.NotNull(gantt.GetNodeByID("7"));

        activity.ResourceCode = "R2";
        // A changed resource moves the node to R2's row.
        gantt.UpdateNode(activity);
        Assert.Equal("R2", gantt.GetResourceCode(gantt.GetNodeByID("7")));

        activity.Removed = true;
        // A removed activity has its node deleted.
        gantt.UpdateNode(activity);
        Assert.Null(gantt.GetNodeByID("7"));
    }

    [Fact]
    public void Selected_nodes_keep_their_order_and_show_the_last_ones_start_and_end()
    {
        gantt.AddNode(LegacyGantt.Activity(7, "R1", Day.AddHours(8)));
        gantt.AddNode(LegacyGantt.Activity(8, "R1", Day.AddHours(14)));

        // Node 8 is marked first and then 7; the ids keep that order, and 7 is the last selected.
        gantt.MarkingNode("8");
        gantt.MarkingNode("7");

        Assert.Equal(new[] { "8", "7" }, gantt.GetSelectNodeIds());
        Assert.Equal("7", gantt.GetLastSelectNode().ID);
        // The node start date line shows the last selected node's start: 08:00 for node 7, its
        // preparation start.
        var start = gantt.DateLineCollection.DateLineByName(BaseGantt.DateLineNodeStartName);
        Assert.Equal((Day.AddHours(8), true), (start.Date, start.Visible));

        gantt.UnselectNode("8");
        Assert.Equal(new[] { "7" }, gantt.GetSelectNodeIds());
        // Clearing unmarks every node and hides the date line.
        gantt.ClearSelectNodeIds();
        Assert.True(gantt.IsEmptySelectNodeIds());
        Assert.False(gantt.GetNodeByID("7").Marked);
        Assert.False(start.Visible);
    }

    [Fact]
    public void A_resource_row_shows_no_auto_plan_as_O_or_X()
    {
        gantt.AddResource(new Resource { ResourceCode = "R1" }, false);
        var group = gantt.GetGroup("R1");
        var field = gantt.DetectResourceFieldIndex("NoAutoPlanDisplay");

        // The NoAutoPlanDisplay field shows true as O and false as X.
        gantt.SetResourceNoAutoPlan(group, true);
        Assert.Equal("O", group.get_DataField(field));
        gantt.SetResourceNoAutoPlan(group, false);
        Assert.Equal("X", group.get_DataField(field));
    }

    [Theory]
    [InlineData(VcModificationTypes.vcModificationMove, true, false, true)]
    [InlineData(VcModificationTypes.vcModificationMove, false, true, false)]
    [InlineData(VcModificationTypes.vcModificationResizeRight, false, true, true)]
    public void The_edit_form_follows_the_move_or_the_time_setting(VcModificationTypes type, bool atMove, bool atTime, bool shown)
    {
        // A move follows ShowPopupAtMoveActivity alone, and a right resize follows
        // ShowPopupAtModifyingTime; both kinds count as modifying a node.
        var config = new GanttConfiguration { ShowPopupAtMoveActivity = atMove, ShowPopupAtModifyingTime = atTime };

        Assert.Equal(shown, BaseGantt.IsShowEditForm(config, type));
        Assert.True(BaseGantt.IsModifyingNode(type));
    }

    // ---- calendars ----

    [Theory]
    [InlineData(true, false, 0, 7)]
    [InlineData(false, true, 6, 6)]
    [InlineData(false, false, 6, 0)]
    public void A_holiday_blocks_its_day_from_the_day_start_or_holiday_start_hour(bool fromDayStart, bool fromHolidayStart, int holidayStart, int startHour)
    {
        // Cases: UseHolidayDayStartTime takes the day start string 07:00 and gives hour 7;
        // UseHolidayStartTime uses HolidayStartTime 6; with neither set, the block starts at
        // midnight even though HolidayStartTime is 6.
        var config = LegacyGantt.SystemConfig();
        config.CalenderSystemConfig.UseHolidayDayStartTime = fromDayStart;
        config.CalenderSystemConfig.UseHolidayStartTime = fromHolidayStart;
        config.CalenderSystemConfig.HolidayStartTime = holidayStart;

        // The first holiday's block ends at the next midnight. The second carries a time of noon,
        // and in every case its block runs 24 hours from that noon.
        gantt.SetHolidays([new Holiday(Day, "New year"), new Holiday(Day.AddDays(3).AddHours(12), "Half day")], config, "07:00");

        // The base calendar's intervals are read in order as start and end pairs.
        var intervals = gantt.CalendarCollection.CalendarByName(BaseGantt.BaseCalendarName).IntervalCollection
            .Select(i => (i.StartDateTime, i.EndDateTime)).ToList();
        Assert.Equal(new[] { (Day.AddHours(startHour), Day.AddDays(1)), (Day.AddDays(3).AddHours(12), Day.AddDays(4).AddHours(12)) }, intervals);
    }

    [Fact]
    public void Each_resource_but_the_unassigned_lane_gets_a_calendar()
    {
        // The unassigned lane is left out of both the calendars and the calendar grid map.
        gantt.InitializeCalendars([new Resource { ResourceCode = "R1" }, new Resource { ResourceCode = "unassigned" }]);

        Assert.NotNull(gantt.CalendarCollection.CalendarByName("R1"));
        Assert.Null(gantt.CalendarCollection.CalendarByName("unassigned"));
        var map = gantt.MapCollection.MapByName(BaseGantt.CalendarGridMapName);
        // Only codes with a map entry pass the filter, so the map must hold R1 but not unassigned.
        Assert.Equal(new[] { "R1" }, new[] { "R1", "unassigned" }.Where(code => map.GetMapEntry(code) != null));
    }
}

/// <summary>A legacy main chart set up as the form sets it up, over a small data definition.</summary>
internal static class LegacyGantt
{
    /// <summary>
    /// A column of the data definition, typed String unless another type is given.
    /// </summary>
    private static DataTableColumn Column(string code, string type = "String") => new() { Code = code, Type = type };

    public static SystemConfiguration SystemConfig()
    {
        // A ribbon colour entry keyed by DivisionName, followed by the activity, precedence and
        // resource column lists that set the chart's fields.
        var config = new SystemConfiguration();
        config.Ribbon.ColorInfos = [new CodeNameInfo("DivisionName", "Default", "Resource")];
        // Every name the tests look up with DetectActivityFieldIndex, such as DisplayLabel0 and
        // DisplayLabel1, must appear in this list.
        config.GanttDataTable.ActivityColumns =
        [
            Column("Id", "Long"), Column("ResourceCode"), Column("DemandCode"), Column("PrepareStartTime", "DateTime"),
            Column("PrepareEndTime", "DateTime"), Column("StartTime", "DateTime"), Column("EndTime", "DateTime"),
            Column("TeardownStartTime", "DateTime"), Column("TeardownEndTime", "DateTime"), Column("Progress", "Double"),
            Column("DisplayLabel0"), Column("DisplayLabel1"), Column("Description"), Column("IsFixed")
        ];
        config.GanttDataTable.PrecedenceColumns =
        [
            Column("Id", "Long"), Column("PrecedingActivityId"), Column("FollowingActivityId"), Column("RelationType"),
            Column("MoveTime", "Double"), Column("IsVisible"), Column("IsViolation")
        ];
        // NoAutoPlanDisplay is listed so that the O or X test can find its resource field.
        config.GanttDataTable.ResourceColumns =
        [
            Column("ResourceCode"), Column("DivisionName"), Column("ResourceName"), Column("AlternatingRow"), Column("NoAutoPlanDisplay")
        ];
        return config;
    }

    /// <summary>As SmartGanttForm.ConfigureMainGantt and NewMainGantt make it, then initialized.</summary>
    public static GanttControl NewMainGantt()
    {
        // The node's drawn span runs from PrepareStartTime to TeardownEndTime.
        var gantt = new GanttControl
        {
            AllowDrop = true,
            Dock = DockStyle.Fill,
            Name = "mainGantt",
            NodeStartField = "PrepareStartTime",
            NodeEndField = "TeardownEndTime"
        };
        // The system configuration goes in first, then the user configuration.
        gantt.Initialize(SystemConfig());
        gantt.Initialize(new UserConfiguration());
        return gantt;
    }

    /// <summary>An hour of preparing, two of work and one of teardown from the start.</summary>
    public static Activity Activity(long id, string resourceCode, DateTime start, string label = "") => new(id)
    {
        ResourceCode = resourceCode,
        DisplayLabel = label,
        PrepareStartTime = start,
        PrepareEndTime = start.AddHours(1),
        StartTime = start.AddHours(1),
        EndTime = start.AddHours(3),
        TeardownStartTime = start.AddHours(3),
        TeardownEndTime = start.AddHours(4)
    };
}
