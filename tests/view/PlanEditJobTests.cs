using System.Reflection;
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.Tests.data;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// Issue 11, the rest of "Gantt editing" and "View": each job run from the entry point the window
/// wires (ribbon item, key, context menu item of the SyncGantt view, chart event) on the demo plan,
/// in memory (nothing saved).
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class PlanEditJobTests : IDisposable
{
    // Each window loads over many pooled connections; they are closed after each test.
    public void Dispose() => MySqlConnector.MySqlConnection.ClearAllPools();

    private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>The window shown with editing on, as the planner turns it on in the ribbon.</summary>
    private static (MainForm Main, SmartGanttForm Form) Editing()
    {
        var (main, _) = Window.StartWithDemo();
        main.Show();
        main.Size = new Size(1600, 1000);
        Application.DoEvents();
        var form = main.SmartGantt;
        form.EditModeBtn.Checked = true;
        Assert.True(form.IsEditable);
        return (main, form);
    }

    /// <summary>Selects activities' bars on the SyncGantt view, as clicks on them do.</summary>
    private static void Select(SmartGanttForm form, params Activity[] activities)
    {
        form.SyncGanttView.SelectNodes(activities.Select(a => a.Id.ToString()).ToArray());
        Application.DoEvents();
    }

    private static Activity Demo(SmartGanttForm form, long id) => form.Model.GetActivityById(id);

    /// <summary>A key as the window gets it (ProcessCmdKey).</summary>
    private static void Key(SmartGanttForm form, Keys keys)
    {
        var message = new Message();
        typeof(SmartGanttForm).GetMethod("ProcessCmdKey", Any)!.Invoke(form, new object[] { message, keys });
    }

    /// <summary>Works the next modal dialog the action opens, as the planner does, once it has shown.</summary>
    private static void InDialog(Func<Form, bool> work, Action action)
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

    private static IEnumerable<Control> Descendants(Control control)
        => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));

    [Fact]
    public void Probe()
    {
        var (main, form) = Editing();
        using var _ = main;
        foreach (var a in form.Model.Activities)
            Console.WriteLine($"PROBE {a.Id} {a.ResourceCode} {a.ItemCode} {a.MoCode} {a.OperationCode} {a.StartTime:o} {a.EndTime:o} q={a.Quantity} ro={a.ReadOnly} fixed={a.IsFixed} camp={a.CampaignId}");
        Console.WriteLine($"PROBE scenario {form.Model.ActiveScenario.StartTime:o} {form.Model.ActiveScenario.EndTime:o} unassigned={form.SystemConfig.UnassignedGanttVisible}");
    }

    [Fact]
    public void Copy_and_paste_on_the_ribbon_put_a_copy_of_the_selected_activity_after_the_target()
    {
        var (main, form) = Editing();
        using var _ = main;
        var source = Demo(form, 1);
        var target = Demo(form, 3);
        var before = form.Model.Activities.Select(a => a.Id).ToList();

        Select(form, source);
        form.activityCopyBtn.PerformClick();
        Select(form, target);
        form.activityPasteBtn.PerformClick();

        var copy = Assert.Single(form.Model.Activities.Where(a => !before.Contains(a.Id)));
        Assert.Equal(source.ItemCode, copy.ItemCode);
        Assert.Equal(target.ResourceCode, copy.ResourceCode);
        Assert.True(copy.StartTime >= target.StartTime);
        Assert.True(form.SyncGanttView.ExistNode(copy.Id.ToString()));
        Assert.True(form.UndoBtn.Enabled);
    }

    [Fact]
    public void Cut_and_paste_by_keys_move_the_selected_activity_behind_the_target()
    {
        var (main, form) = Editing();
        using var _ = main;
        var source = Demo(form, 1);
        var target = Demo(form, 3);
        var count = form.Model.Activities.Count;

        Select(form, source);
        Key(form, Keys.Control | Keys.X);
        Assert.True(Demo(form, 1).Cut);
        Select(form, target);
        Key(form, Keys.Control | Keys.V);

        var moved = Demo(form, 1);
        Assert.False(moved.Cut);
        Assert.Equal(count, form.Model.Activities.Count);
        Assert.True(moved.StartTime >= Demo(form, 3).StartTime);
        Assert.Equal(moved.StartTime, form.SyncGanttView.GetTaskStartTime("1"));
    }
}
