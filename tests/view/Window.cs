using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// The window as the program starts it, driven from a test: its message loop on the test thread,
/// the log-in dialog and the scenario chooser as the window opens them, without blocking.
/// </summary>
internal static class Window
{
    /// <summary>The texts of the messages the log-in shows, instead of the message box.</summary>
    internal sealed class Messages : ControlTextExtender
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
    internal sealed class Typed : LoginForm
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
    internal sealed class Chooser : ScenarioForm
    {
        public Chooser(SmartGanttForm form) : base(form.Model, form.TextExtender, form.SystemConfig) { }
        public List<Scenario> Listed => _scenarios;
    }

    /// <summary>The window's message loop for the test thread: the awaits of the window come back here.</summary>
    internal sealed class Loop : SynchronizationContext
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

    /// <summary>
    /// Starts the window as Program does (MainForm), on the settings the program ships, with the
    /// test thread as its message loop.
    /// </summary>
    public static (MainForm Main, Loop Loop) Start()
    {
        // A first start tells in a message box that it made the user settings: here they are made before.
        var baseDir = AppDomain.CurrentDomain.BaseDirectory;
        var userSettings = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigFilePath(baseDir);
        if (!File.Exists(userSettings)) File.Copy(SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigDistFilePath(baseDir), userSettings);
        // Mono's own context would post to the thread of the first window any test made.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        var loop = new Loop();
        SynchronizationContext.SetSynchronizationContext(loop);
        var main = new MainForm();
        Assert.True(loop.Run(main.SmartGantt.StartAsync()));
        return (main, loop);
    }

    /// <summary>Starts the window, logs planner in and opens DEMO / V1 through the chooser.</summary>
    public static (MainForm Main, Loop Loop) StartWithDemo()
    {
        var (main, loop) = Start();
        var form = main.SmartGantt;
        using (var login = new Typed(form, form.TextExtender))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        using (var chooser = new Chooser(form))
        {
            chooser.Show();
            ((IButtonControl)chooser.AcceptButton).PerformClick();
            form.Model.SetActiveScenario(chooser.SelectScenario);
        }
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        return (main, loop);
    }
}
