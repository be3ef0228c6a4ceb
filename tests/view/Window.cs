using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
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
    /// Starts the window as Program does (MainForm), on the settings the program ships with the test
    /// database in them (OnTestSettings), with the test thread as its message loop.
    /// </summary>
    public static (MainForm Main, Loop Loop) Start(bool consentAnswered = true)
    {
        // A first start tells in a message box that it made the user settings: here they are made before.
        var baseDir = AppDomain.CurrentDomain.BaseDirectory;
        var userSettings = SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigFilePath(baseDir);
        if (!File.Exists(userSettings)) File.Copy(SmartGanttConfiguration.reader.YamlConfigurationReader.GetConfigDistFilePath(baseDir), userSettings);
        // It also asks for the error-report consent: answered before too (no), unless the test asks it.
        if (consentAnswered) File.WriteAllText(userSettings, File.ReadAllText(userSettings).Replace("ErrorReporting: ''", "ErrorReporting: False"));
        // Mono's own context would post to the thread of the first window any test made.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        var loop = new Loop();
        SynchronizationContext.SetSynchronizationContext(loop);
        var main = new MainForm();
        Task<bool> started = null!;
        OnTestSettings(() => started = main.SmartGantt.StartAsync());
        Assert.True(loop.Run(started));
        return (main, loop);
    }

    /// <summary>
    /// Runs a start of the window (it reads its settings: Start, and again when the window is shown)
    /// with the system settings naming the test database, which the test run builds from db/
    /// (PlanDatabase), not the planner's own syncplan. The settings file is put back as shipped.
    /// </summary>
    private static void OnTestSettings(Action start)
    {
        var file = SmartGanttConfiguration.reader.JsonConfigurationReader.GetSystemConfigFullPath(AppDomain.CurrentDomain.BaseDirectory);
        string shipped = "\"Database\": \"syncplan\"", test = $"\"Database\": \"{PlanDatabase.Database}\"";
        File.WriteAllText(file, File.ReadAllText(file).Replace(shipped, test));
        try { start(); }
        finally { File.WriteAllText(file, File.ReadAllText(file).Replace(test, shipped)); }
    }

    /// <summary>Shows the window, which starts it again, on the test database (OnTestSettings).</summary>
    internal static void Show(MainForm main) => OnTestSettings(main.Show);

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

    /// <summary>Types a number into a spin editor's box as the planner does: the text, then the key's release.</summary>
    internal static void Type(DevExpress.XtraEditors.SpinEdit edit, string number)
    {
        var box = Descendants(edit).OfType<TextBox>().Single();
        box.Text = number;
        typeof(Control).GetMethod("OnKeyUp", Any)!.Invoke(box, new object[] { new KeyEventArgs(Keys.D0 + number.Last() - '0') });
    }

    /// <summary>Answers the next message box the action opens with the given button, as the planner clicks it.</summary>
    internal static void Answering(DialogResult answer, Action action) => InDialog(box =>
    {
        var button = Descendants(box).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == answer);
        button?.PerformClick();
        return button != null;
    }, action);

    /// <summary>
    /// Clicks the log-in button and works the boxes it opens, as the planner does: the log-in dialog is
    /// filled in with planner's log-in and sent once, every other box is answered with the next of the
    /// answers (the last again after them). Gives the texts of the other boxes.
    /// </summary>
    internal static List<string> LoggingIn(SmartGanttForm form, params DialogResult[] answers)
    {
        var told = new List<string>();
        var typed = false;
        InDialog(box =>
        {
            if (box is LoginForm)
            {
                if (typed) return false;
                typed = true;
                Descendants(box).Single(c => c.Name == "IdTextEdit").Text = "planner";
                Descendants(box).Single(c => c.Name == "PasswordTextEdit").Text = "planner123";
                ((IButtonControl)box.AcceptButton).PerformClick();
                return false;
            }
            told.Add(Texts(box));
            box.DialogResult = answers[Math.Min(told.Count - 1, answers.Length - 1)];
            return false;
        }, () => form.LoginBtn.PerformClick());
        return told;
    }

    /// <summary>Whether the window has shown the toast with this text id.</summary>
    internal static bool Toasted(SmartGanttForm form, string id)
        => form.ToastNotificationsManager.Notifications.Any(n => n.ID.ToString() == id);

    /// <summary>Pumps the window's loop until the condition holds (the window's awaits come back here).</summary>
    internal static void Until(Loop loop, Func<bool> done)
    {
        var end = DateTime.UtcNow.AddSeconds(60);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            loop.Run(Task.Delay(20).ContinueWith(_ => 0));
        }
    }

    /// <summary>A key as the window gets it (ProcessCmdKey); whether the window took it.</summary>
    internal static bool Key(SmartGanttForm form, Keys keys)
        => (bool)typeof(SmartGanttForm).GetMethod("ProcessCmdKey", Any)!.Invoke(form, new object[] { new Message(), keys })!;

    /// <summary>The plan's activities as (id, resource, start, quantity, fixed, removed), to see it unchanged.</summary>
    internal static List<(long, string, DateTime, double, bool, bool)> Plan(SmartGanttForm form)
        => form.Model.Activities.Select(a => (a.Id, a.ResourceCode, a.StartTime, (double)a.Quantity, a.IsFixed, a.Removed)).ToList();

    /// <summary>Runs the test and puts the file back as it was.</summary>
    internal static void Keeping(string file, Action test)
    {
        var before = File.ReadAllText(file);
        try { test(); }
        finally { File.WriteAllText(file, before); }
    }

    /// <summary>
    /// The texts a message box shows: its controls' and the message it paints itself (Mono's
    /// message box keeps it in a field).
    /// </summary>
    internal static string Texts(Form box)
        => string.Join(" ", Descendants(box).Select(c => c.Text)
            .Concat(box.GetType().GetFields(Any).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))));

    /// <summary>
    /// Answers the next message box the action opens (its button for the answer, or its result where
    /// Mono's own box has no such button) and gives what it told.
    /// </summary>
    internal static string? Told(Action action, DialogResult answer = DialogResult.OK)
    {
        string? told = null;
        InDialog(box =>
        {
            told = Texts(box);
            var button = Descendants(box).OfType<IButtonControl>().FirstOrDefault(b => b.DialogResult == answer);
            if (button != null) button.PerformClick();
            else box.DialogResult = answer;
            return true;
        }, action);
        return told;
    }

    /// <summary>The SyncGantt view's chart control.</summary>
    internal static SyncGantt.Controls.GanttChartControl Chart(SmartGanttForm form)
        => (SyncGantt.Controls.GanttChartControl)form.SyncGanttView.GetType().GetField("_gantt", Any)!.GetValue(form.SyncGanttView);

    /// <summary>The resource codes of the rows the chart shows.</summary>
    internal static IEnumerable<string> ShownRows(SmartGanttForm form)
    {
        var ids = (Dictionary<string, int>)form.SyncGanttView.GetType().GetField("_resourceIdByCode", Any)!.GetValue(form.SyncGanttView);
        var shown = (List<SyncGantt.Models.Resource>)typeof(SyncGantt.Controls.GanttChartControl).GetField("_shownResources", Any)!.GetValue(Chart(form));
        return shown.Select(r => ids.Single(i => i.Value == r.Id).Key).OrderBy(c => c);
    }

    /// <summary>The chart's aux strip: shown or not, and in which mode.</summary>
    internal static (bool Visible, SyncGantt.Controls.AuxChartMode Mode) Aux(SmartGanttForm form)
    {
        var chart = Chart(form);
        var strip = (Control)typeof(SyncGantt.Controls.GanttChartControl).GetField("_auxStrip", Any)!.GetValue(chart);
        return (strip.Visible, (SyncGantt.Controls.AuxChartMode)typeof(SyncGantt.Controls.GanttChartControl).GetField("_auxMode", Any)!.GetValue(chart));
    }

    /// <summary>
    /// Right-clicks the SyncGantt view on a resource row (Group) or on the chart at a time of a row
    /// (Diagram), as the chart raises it, and clicks the named item of the menu that opens.
    /// </summary>
    internal static void Menu(SmartGanttForm form, SyncGantt.Models.Events.ContextMenuTargetKind kind, string resourceCode, DateTime? time, string item)
    {
        var view = form.SyncGanttView;
        var gantt = Chart(form);
        var ids = (Dictionary<string, int>)view.GetType().GetField("_resourceIdByCode", Any)!.GetValue(view);
        var resource = gantt.GetResources().Single(r => r.Id == ids[resourceCode]);
        gantt.GetType().GetMethod("RequestContextMenu", Any)!.Invoke(gantt, new object[] { kind, null, resource, time, Point.Empty });
        var manager = view.GetType().GetField("_contextMenu", Any)!.GetValue(view);
        var strip = (ContextMenuStrip)manager.GetType().GetField(kind == SyncGantt.Models.Events.ContextMenuTargetKind.Group ? "_groupMenu" : "_diagramMenu", Any)!.GetValue(manager);
        var menuItem = strip.Items[item];
        strip.Close();
        menuItem.PerformClick();
    }

    /// <summary>
    /// The window shown (showing it runs its start again, on the test database, and its log-in is
    /// cancelled), and DEMO / V1 loaded from the test database again.
    /// </summary>
    internal static (MainForm Main, Loop Loop) ShownOnTestDatabase()
    {
        var (main, loop) = StartWithDemo();
        // The start that showing runs ends in the log-in dialog (planner is logged in already): it is cancelled.
        using (var cancel = new System.Windows.Forms.Timer { Interval = 100 })
        {
            var cancelled = false;
            cancel.Tick += (_, _) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    box.DialogResult = DialogResult.Cancel;
                    cancelled = true;
                }
            };
            cancel.Start();
            Show(main);
            main.Size = new Size(1600, 1000);
            Application.DoEvents();
            // On a busy machine the dialog may come late: the start is waited for until it was cancelled.
            Until(loop, () => cancelled);
            loop.Run(Task.Delay(1000).ContinueWith(_ => true));
        }
        var form = main.SmartGantt;
        Assert.Equal("planner", form.Model.LoginUser.LoginId);
        form.Model.SetActiveScenario(form.Model.GetScenario("DEMO", "V1"));
        Assert.True(loop.Run(form.SearchGanttAsync(false)));
        loop.Run(Task.Delay(500).ContinueWith(_ => true));
        return (main, loop);
    }

    /// <summary>
    /// The window on the test database with editing on, for the jobs whose save is read back, with
    /// rows of the test's own added before the load; the test database is built again afterwards, so
    /// the other tests read the demo plan.
    /// </summary>
    internal static void OnTestDatabase(Action<SmartGanttForm, Loop> test, string? rows = null)
    {
        try
        {
            if (rows != null) PlanDatabase.Scalar(rows);
            var (main, loop) = ShownOnTestDatabase();
            using (main)
            {
                main.SmartGantt.EditModeBtn.Checked = true;
                test(main.SmartGantt, loop);
            }
        }
        finally
        {
            MySqlConnector.MySqlConnection.ClearAllPools();
            _ = new PlanDatabase();
        }
    }

    /// <summary>Saves with Ctrl+S, as the planner does, and waits for the save to end.</summary>
    internal static void Save(SmartGanttForm form, Loop loop)
    {
        Key(form, Keys.Control | Keys.S);
        Until(loop, () => !form.DoSaving);
        Assert.False(form.Model.Dirty);
    }

    /// <summary>The property panel's editor of a column.</summary>
    internal static DevExpress.XtraEditors.BaseEdit PanelEditor(SmartGanttForm form, string code)
        => Descendants(form.ActivityProperty).OfType<DevExpress.XtraEditors.BaseEdit>().Single(e => e.Name == "Activity" + code);

    /// <summary>Clicks a button as the mouse does (its Click).</summary>
    internal static void Click(Button button) => typeof(Control).GetMethod("OnClick", Any)!.Invoke(button, new object[] { EventArgs.Empty });

    /// <summary>The window with the demo plan shown as the planner sees it.</summary>
    internal static (MainForm Main, SmartGanttForm Form) Shown()
    {
        var (main, _) = StartWithDemo();
        Show(main);
        main.Size = new Size(1600, 1000);
        Application.DoEvents();
        return (main, main.SmartGantt);
    }

    /// <summary>
    /// The window with the demo plan shown, with editing on as the planner turns it on in the ribbon,
    /// or off as the planner turns it off (the pointer mode button).
    /// </summary>
    internal static (MainForm Main, SmartGanttForm Form) Editing(bool editing = true)
    {
        var (main, form) = Shown();
        form.EditModeBtn.Checked = true;
        if (!editing) form.pointerModeBtn.PerformClick();
        Assert.Equal(editing, form.IsEditable);
        return (main, form);
    }

    /// <summary>
    /// The window with the demo plan shown as the planner sees it, with the detail chart data the
    /// program's search computes after the load (ScenarioModule.SearchCoreAsync).
    /// </summary>
    internal static (MainForm Main, Loop Loop, SmartGanttForm Form) ShownWithChartData()
    {
        var (main, loop) = StartWithDemo();
        loop.Run(main.SmartGantt.ScenarioModule.LoadDetailChartData().ContinueWith(_ => true));
        Show(main);
        main.Size = new Size(1600, 1000);
        Application.DoEvents();
        return (main, loop, main.SmartGantt);
    }

    /// <summary>
    /// Logs the planner in on the started window (connected to the test database, Start) through the
    /// log-in form's own check and chooses DEMO / V1, as the chooser does (the load is the caller's).
    /// </summary>
    internal static void LogInOnTestDatabase(SmartGanttForm form)
    {
        using (var login = new Typed(form, form.TextExtender))
        {
            Assert.True(login.Type("planner", "planner123"));
            Assert.True(form.LoginModule.ApplyLoginSuccess(login.LoginUser, login.Locale, false));
        }
        form.Model.SetActiveScenario(form.Model.GetScenario("DEMO", "V1"));
    }
}
