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
    private static readonly System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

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

    /// <summary>A bar of the SyncGantt view in view: its activity and its rectangle on the chart canvas.</summary>
    internal static (Activity Activity, RectangleF Rect, Control Canvas) BarInView(SmartGanttForm form, Func<Activity, bool> fits)
    {
        var view = form.SyncGanttView;
        var gantt = (Control)view.GetType().GetField("_gantt", Any)!.GetValue(view);
        var canvas = (Control)gantt.GetType().GetField("_canvas", Any)!.GetValue(gantt);
        var toId = view.GetType().GetMethod("ToActivityIdString", Any)!;
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned() && fits(a)))
        {
            view.MoveDate(activity.StartTime);
            Application.DoEvents();
            var layout = (System.Collections.IEnumerable)gantt.GetType().GetMethod("LayoutVisibleTasks", Any)!.Invoke(gantt, null);
            foreach (var item in layout)
            {
                var task = (SyncGantt.Models.GanttTask)item.GetType().GetField("Item1")!.GetValue(item);
                var rect = (RectangleF)item.GetType().GetField("Item2")!.GetValue(item);
                if ((string)toId.Invoke(view, new object[] { task.Id }) == activity.Id.ToString() && rect.Width > 20)
                    return (activity, rect, canvas);
            }
        }
        throw new InvalidOperationException("no bar in view");
    }

    /// <summary>Drags a bar on the canvas with the mouse: down on its middle, moved by dx pixels, up.</summary>
    internal static void Drag(Control canvas, RectangleF rect, int dx)
    {
        var at = new Point((int)(rect.Left + rect.Width / 2), (int)(rect.Top + rect.Height / 2));
        void Mouse(string name, Point p) => canvas.GetType().GetMethod(name, Any)!
            .Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        Mouse("OnMouseDown", at);
        Mouse("OnMouseMove", new Point(at.X + dx / 2, at.Y));
        Mouse("OnMouseMove", new Point(at.X + dx, at.Y));
        Mouse("OnMouseUp", new Point(at.X + dx, at.Y));
    }

    internal static IEnumerable<Control> Descendants(Control control)
        => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));

    /// <summary>Works the next modal dialog the action opens, as the planner does, once it has shown.</summary>
    internal static void InDialog(Func<Form, bool> work, Action action)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                timer.Stop();
                if (!work(box)) timer.Start();
            }
        };
        timer.Start();
        action();
    }

    /// <summary>Answers the next message box the action opens with the given button, as the planner clicks it.</summary>
    internal static void Answering(DialogResult answer, Action action) => InDialog(box =>
    {
        var button = Descendants(box).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == answer);
        button?.PerformClick();
        return button != null;
    }, action);
}
