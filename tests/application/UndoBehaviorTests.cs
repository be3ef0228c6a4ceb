/*
 * Tests the program's guard, undo and modified behaviors together on the demo plan loaded from
 * PlanDatabase. Build registers a ShiftHandler that moves one activity by an hour, a stub dialog
 * service that records the text ids it is asked to show, and a view stub that records restored
 * activities, with the UndoHistory passed to UndoBehavior through a delegate. One test shows that
 * an accepted edit marks the session modified and can be undone and redone. The other shows that a
 * session that is not editable blocks the edit, leaves the activity unchanged and records no undo
 * step.
 */
using Microsoft.Extensions.DependencyInjection;
using SyncPlanLite.application;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.Tests.data;
using SyncPlanLite.viewmodel;
using Xunit;

namespace SyncPlanLite.Tests.application;

/// <summary>
/// An edit sent through the dispatcher with the program's guard, undo and modified behaviors, on
/// the demo plan.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class UndoBehaviorTests
{
    /// <summary>
    /// Marked undoable so that the guard, undo and modified behaviors all see it.
    /// </summary>
    private sealed record ShiftOneHour(long ActivityId) : IUndoableRequest;

    private sealed class ShiftHandler : ICommandHandler<ShiftOneHour>
    {
        private readonly GanttModel _model;
        public ShiftHandler(GanttModel model) => _model = model;
        /// <summary>
        /// Shifts both ends by one hour, keeping the duration: 08:00 to 10:00 becomes 09:00 to
        /// 11:00.
        /// </summary>
        public CommandResult Handle(ShiftOneHour request)
        {
            var activity = _model.GetActivityById(request.ActivityId);
            activity.StartTime = activity.StartTime.AddHours(1);
            activity.EndTime = activity.EndTime.AddHours(1);
            activity.Updated = true;
            return CommandResult.Changed;
        }
    }

    /// <summary>
    /// Stub that records each textId passed to Show and answers OK to every dialog.
    /// </summary>
    private sealed class Dialogs : IDialogService
    {
        public readonly List<string> Shown = new();
        public DialogResult Show(string textId, string captionId, MessageBoxButtons buttons, MessageBoxIcon icon, bool doNotShowCheckbox = false, object[] args = null)
        { Shown.Add(textId); return DialogResult.OK; }
        public DialogResult ShowError(string textId, string exceptionMessage = "", string captionId = "Error", bool doNotShowCheckbox = false) => DialogResult.OK;
        public DialogResult ShowText(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => DialogResult.OK;
        public bool ConfirmResourceAssignment() => true;
    }

    /// <summary>
    /// Only ActivityRestored records anything; the other view callbacks do nothing.
    /// </summary>
    private sealed class View : IUndoView
    {
        public readonly List<Activity> Restored = new();
        public void ActivityRemoved(Activity activity) { }
        public void ActivityRestored(Activity activity) => Restored.Add(activity);
        public void RemovePrecedence(Precedence precedence) { }
        public void PrecedenceRestored(Precedence precedence) { }
        public void ResourceRestored(Resource resource) { }
        public void EndRestore(bool activityRestored, bool unassignedCrossed, IEnumerable<Activity> restoredActivities) { }
    }

    private static (CommandDispatcher, PlanSession, UndoHistory, View) Build()
    {
        var model = PlanDatabase.LoadDemo();
        var session = new PlanSession(model) { Dialogs = new Dialogs() };
        var history = new UndoHistory();
        var view = new View();
        var services = new ServiceCollection();
        services.AddSingleton<ICommandHandler<ShiftOneHour>>(new ShiftHandler(model));
        services.AddSingleton<ICommandBehavior>(new EditGuardBehavior(session, session.Dialogs));
        // History is passed as a delegate, so UndoBehavior reads it through that call.
        services.AddSingleton<ICommandBehavior>(new UndoBehavior(session, () => history, view));
        services.AddSingleton<ICommandBehavior>(new ModifiedBehavior(session, () => { }));
        return (new CommandDispatcher(services.BuildServiceProvider()), session, history, view);
    }

    [Fact]
    public void An_edit_is_recorded_and_undo_and_redo_put_the_activity_back_and_forth()
    {
        var (dispatcher, session, history, view) = Build();
        // Takes the first activity that has a resource code.
        var activity = session.Model.Activities.First(a => a.ResourceCode != null);
        var (start, end) = (activity.StartTime, activity.EndTime);

        Assert.Equal(CommandResult.Changed, dispatcher.Send(new ShiftOneHour(activity.Id)));
        Assert.True(session.Modified);
        Assert.True(history.CanUndo);

        // Undo puts the original times back and reports the activity to the view through
        // ActivityRestored.
        history.Undo();
        Assert.Equal((start, end), (activity.StartTime, activity.EndTime));
        Assert.Contains(activity, view.Restored);

        history.Redo();
        // Redo applies the one-hour shift again.
        Assert.Equal((start.AddHours(1), end.AddHours(1)), (activity.StartTime, activity.EndTime));
    }

    [Fact]
    public void A_plan_that_is_not_editable_blocks_the_edit_and_records_nothing()
    {
        var (dispatcher, session, history, _) = Build();
        // With IsEditable false, EditGuardBehavior refuses the request, so the handler never runs.
        session.IsEditable = false;
        var activity = session.Model.Activities.First();
        var start = activity.StartTime;

        Assert.Equal(CommandResult.Blocked, dispatcher.Send(new ShiftOneHour(activity.Id)));
        Assert.Equal(start, activity.StartTime);
        Assert.False(history.CanUndo);
        // The guard showed the NotEditableMsg dialog exactly once.
        Assert.Equal(new[] { "NotEditableMsg" }, ((Dialogs)session.Dialogs).Shown);
    }
}
