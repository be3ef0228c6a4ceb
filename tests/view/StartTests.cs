/*
 * Starts the window as the program starts it and walks through the user's first steps, checking
 * each one on the form. It checks the window's size, the ribbon and the database connection. It
 * tries a refused log-in and then an accepted one. It chooses DEMO in the scenario chooser and
 * loads it onto the resource rows.
 */
using SyncPlanLite.Tests.data;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The program's start: the host window with its SmartGanttForm, on the database its own settings
/// (configuration/SystemConfiguration.json) point at, here the test database (Window.Start).
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class StartTests
{
    [Fact]
    public void The_window_starts_logs_in_and_opens_the_demo_scenario_on_its_resource_rows()
    {
        var (main, loop) = Window.Start();
        using var _ = main;
        var form = main.SmartGantt;
        // The window fills the screen's working area, its status bar on the screen.
        Assert.Equal(Screen.PrimaryScreen.WorkingArea, main.Bounds);

        Assert.Contains(form.Ribbon.Pages.Cast<DevExpress.XtraBars.Ribbon.RibbonPage>(), p => p.Name == "homeRibbonPage");
        Assert.Contains(form.LoginBtn, form.Ribbon.Items);
        Assert.True(form.SystemConfig.DB.IsConnected());

        // One Messages collects the message keys shown during both log-ins. After the refused try,
        // it holds LoginFailed alone.
        var texts = new Window.Messages();
        using (var refused = new Window.Typed(form, texts))
        {
            Assert.False(refused.Type("planner", "wrong"));
            Assert.Equal(new[] { "LoginFailed" }, texts.Shown);
        }
        using (var login = new Window.Typed(form, texts))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        Assert.Equal("planner", form.Model.LoginUser.LoginId);

        using (var chooser = new Window.Chooser(form))
        {
            chooser.Show();
            Assert.Contains(chooser.Listed, s => s.Name == "DEMO");
            ((IButtonControl)chooser.AcceptButton).PerformClick();
            // Accepting only records the choice in the chooser, so the test makes it active on the
            // model itself before loading.
            Assert.Equal(("DEMO", "V1"), (chooser.SelectScenario.Name, chooser.SelectScenario.Version));
            form.Model.SetActiveScenario(chooser.SelectScenario);
        }
        // The search loads the now active scenario. Every assigned activity must then sit on its
        // own resource row.
        Assert.True(loop.Run(form.SearchGanttAsync(false)));

        Assert.NotEmpty(form.Model.Activities);
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }
}
