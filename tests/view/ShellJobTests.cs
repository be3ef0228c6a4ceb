using System.Reflection;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The shell's jobs from the ribbon: log-out and log-in, reload, the latest scenario, save (button
/// and Ctrl+S), auto-save and its recovery at log-in, monitoring mode.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class ShellJobTests
{
    /// <summary>Pumps the window's loop until the condition holds (the window's awaits come back here).</summary>
    private static void Until(Window.Loop loop, Func<bool> done)
    {
        var end = DateTime.UtcNow.AddSeconds(60);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            loop.Run(Task.Delay(20).ContinueWith(_ => 0));
        }
    }

    [Fact]
    public void Log_out_clears_the_plan_and_logging_in_again_through_the_dialog_opens_the_ribbon()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        form.LogoutBtn.PerformClick();
        Assert.False(form.Model.LoggedIn());
        Assert.Empty(form.Model.Activities);
        Assert.True(form.LoginBtn.Visible);
        Assert.False(form.LogoutBtn.Visible);

        // What the dialog's OK runs, then what the window does after an OK.
        using (var login = new Window.Typed(form, form.TextExtender))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        Assert.Equal("planner", form.Model.LoginUser.LoginId);
        Assert.True(form.LogoutBtn.Visible);
        Assert.False(form.LoginBtn.Visible);
    }

    [Fact]
    public void Search_reloads_the_current_scenario_onto_the_chart()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        var count = form.Model.Activities.Count;

        form.Ribbon.Items.Cast<DevExpress.XtraBars.BarItem>().Single(i => i.Name == "searchBtn").PerformClick();
        Until(loop, () => !form.Model.LoadingData && form.Model.Activities.Count == count && form.SyncGanttView.GetTaskResourceCode(form.Model.Activities.First(a => !a.IsUnassigned()).Id.ToString()) != null);

        Assert.Equal(("DEMO", "V1"), (form.Model.ActiveScenario.Name, form.Model.ActiveScenario.Version));
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }
}
