using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.util;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The program's start: the host window with its SmartGanttForm, on the demo database the program's
/// own settings point at (configuration/SystemConfiguration.json).
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class StartTests
{
    /// <summary>The texts of the messages the log-in shows, instead of the message box.</summary>
    private sealed class Messages : ControlTextExtender
    {
        public Messages() : base(SmartGanttForm.TextResourceName) { }
        public List<string> Shown { get; } = new();

        public override DialogResult ShowErrorMessageBox(string textId, string exceptionMessage = "", string captionId = "Error", bool doNotShowCheckbox = false)
        {
            Shown.Add(textId);
            return DialogResult.OK;
        }
    }

    /// <summary>The log-in dialog as LoginModule opens it, with the ID and password typed in.</summary>
    private sealed class Typed : LoginForm
    {
        public Typed(SmartGanttForm form, ControlTextExtender texts)
            : base(texts, form.Model, form.UserConfig, form.SystemConfig, form.CredentialStore) { }

        public bool Type(string id, string password)
        {
            IdTextEdit.Text = id;
            PasswordTextEdit.Text = password;
            return Login(id, password);
        }
    }

    /// <summary>The scenario chooser as the search opens it, shown without blocking.</summary>
    private sealed class Chooser : ScenarioForm
    {
        public Chooser(SmartGanttForm form) : base(form.Model, form.TextExtender, form.SystemConfig) { }
        public List<Scenario> Listed => _scenarios;
    }

    /// <summary>The window's message loop for the test thread: the awaits of the window come back here.</summary>
    private sealed class Loop : SynchronizationContext
    {
        private readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> _posted = new();

        public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

        public T Run<T>(Task<T> task)
        {
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                while (_posted.TryDequeue(out var item)) item.Item1(item.Item2);
            }
            return task.Result;
        }
    }

    [Fact]
    public void The_window_starts_logs_in_and_opens_the_demo_scenario_on_its_resource_rows()
    {
        // A first start tells in a message box that it made the user settings: here they are made before.
        var baseDir = AppDomain.CurrentDomain.BaseDirectory;
        var userSettings = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigFilePath(baseDir);
        if (!File.Exists(userSettings)) File.Copy(SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigDistFilePath(baseDir), userSettings);
        // Mono's own context would post to the thread of the first window any test made.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        var loop = new Loop();
        SynchronizationContext.SetSynchronizationContext(loop);
        using var main = new MainForm();
        var form = main.SmartGantt;

        Assert.True(loop.Run(form.StartAsync()));
        Assert.Contains(form.Ribbon.Pages.Cast<DevExpress.XtraBars.Ribbon.RibbonPage>(), p => p.Name == "homeRibbonPage");
        Assert.Contains(form.LoginBtn, form.Ribbon.Items);
        Assert.True(form.SystemConfig.DB.IsConnected());

        var texts = new Messages();
        using (var refused = new Typed(form, texts))
        {
            Assert.False(refused.Type("planner", "wrong"));
            Assert.Equal(new[] { "LoginFailed" }, texts.Shown);
        }
        using (var login = new Typed(form, texts))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        Assert.Equal("planner", form.Model.LoginUser.LoginId);

        using (var chooser = new Chooser(form))
        {
            chooser.Show();
            Assert.Contains(chooser.Listed, s => s.Name == "DEMO");
            ((IButtonControl)chooser.AcceptButton).PerformClick();
            Assert.Equal(("DEMO", "V1"), (chooser.SelectScenario.Name, chooser.SelectScenario.Version));
            form.Model.SetActiveScenario(chooser.SelectScenario);
        }
        Assert.True(loop.Run(form.SearchGanttAsync(false)));

        Assert.NotEmpty(form.Model.Activities);
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
            Assert.Equal(activity.ResourceCode, form.SyncGanttView.GetTaskResourceCode(activity.Id.ToString()));
    }
}
