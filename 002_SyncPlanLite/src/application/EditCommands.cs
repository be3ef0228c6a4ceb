namespace SyncPlanLite.application;

using System;
using entity;
using ports;

// User-edit use cases — each one drives the shared editor port. A move refreshes the tasks when asked to,
// a resize refreshes tasks and nodes; the result reports whether the editor changed anything.

public sealed record MoveActivity(Activity Activity, Activity Source, bool PressCtrl, bool Refresh = true) : IUndoableRequest;

public sealed class MoveActivityHandler : ICommandHandler<MoveActivity>
{
    private readonly IActivityEditor _editor;
    private readonly IPlanSession _session;
    public MoveActivityHandler(IActivityEditor editor, IPlanSession session) { _editor = editor; _session = session; }
    /// <summary>
    /// The editor returns whether anything changed. Callers that batch several moves can pass
    /// Refresh false and refresh once themselves.
    /// </summary>
    public CommandResult Handle(MoveActivity request)
    {
        // Only the editable move and resize stamp a reason; the read-only variants call the editor
        // without one.
        var changed = _editor.Move(request.Activity, request.Source, request.PressCtrl, EditedReasons.For(_session, "Move"));
        // Refreshes only when asked to, after the move, so the tasks reflect the new placement.
        // The change flag is already captured, so skipping the refresh leaves the result
        // unaffected.
        if (request.Refresh) _editor.RefreshTasks();
        return CommandResults.FromEdit(changed);
    }
}

public sealed record ResizeActivityRightX(Activity Activity, Activity Source) : IUndoableRequest;

public sealed class ResizeActivityRightXHandler : ICommandHandler<ResizeActivityRightX>
{
    private readonly IActivityEditor _editor;
    private readonly IPlanSession _session;
    public ResizeActivityRightXHandler(IActivityEditor editor, IPlanSession session) { _editor = editor; _session = session; }
    /// <summary>
    /// Unlike a move, a resize always refreshes, with no opt-out flag.
    /// </summary>
    public CommandResult Handle(ResizeActivityRightX request)
    {
        var changed = _editor.ResizeRightX(request.Activity, request.Source, EditedReasons.For(_session, "Resize"));
        // Tasks are refreshed before nodes, and both refreshes run even when the editor reports no
        // change.
        _editor.RefreshTasks();
        _editor.RefreshNodes();
        return CommandResults.FromEdit(changed);
    }
}

/// <summary>
/// Carries no reason, so nothing here depends on SaveUserEdits.
/// </summary>
public sealed record MoveReadOnlyActivity(Activity Activity, Activity Source, bool Refresh = true) : IUndoableRequest;

public sealed class MoveReadOnlyActivityHandler : ICommandHandler<MoveReadOnlyActivity>
{
    private readonly IActivityEditor _editor;
    public MoveReadOnlyActivityHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(MoveReadOnlyActivity request)
    {
        var changed = _editor.MoveReadOnly(request.Activity, request.Source);
        if (request.Refresh) _editor.RefreshTasks();
        return CommandResults.FromEdit(changed);
    }
}

/// <summary>
/// NewStart, NewEnd and TeardownEnd are nullable and go to the editor unchanged; the handler does
/// not check or order them.
/// </summary>
public sealed record ResizeReadOnlyActivityRightX(Activity Activity, string ResourceCode, DateTime? NewStart, DateTime? NewEnd, DateTime? TeardownEnd, bool IsFixed, bool Refresh = true) : IUndoableRequest;

public sealed class ResizeReadOnlyActivityRightXHandler : ICommandHandler<ResizeReadOnlyActivityRightX>
{
    private readonly IActivityEditor _editor;
    public ResizeReadOnlyActivityRightXHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// The resource code and fixed flag are passed through as given. Refresh works as it does for a
    /// move.
    /// </summary>
    public CommandResult Handle(ResizeReadOnlyActivityRightX request)
    {
        var changed = _editor.ResizeReadOnlyRightX(request.Activity, request.ResourceCode, request.NewStart, request.NewEnd, request.TeardownEnd, request.IsFixed);
        if (request.Refresh) _editor.RefreshTasks();
        return CommandResults.FromEdit(changed);
    }
}

/// <summary>
/// The list may be null. The handler passes null or empty lists straight to the editor and does not
/// test them.
/// </summary>
public sealed record DivideActivities(System.Collections.Generic.IReadOnlyList<Activity>? Activities) : IUndoableRequest;

public sealed class DivideActivitiesHandler : ICommandHandler<DivideActivities>
{
    private readonly IActivityEditor _editor;
    public DivideActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Single-call handlers like this one leave every check on their input to the editor and only
    /// map its result.
    /// </summary>
    public CommandResult Handle(DivideActivities request) => CommandResults.FromEdit(_editor.Divide(request.Activities));
}

public sealed record DivideReadOnlyActivities(System.Collections.Generic.IReadOnlyList<Activity>? Activities) : IUndoableRequest;

public sealed class DivideReadOnlyActivitiesHandler : ICommandHandler<DivideReadOnlyActivities>
{
    private readonly IActivityEditor _editor;
    public DivideReadOnlyActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(DivideReadOnlyActivities request) => CommandResults.FromEdit(_editor.DivideReadOnly(request.Activities));
}

/// <summary>
/// The activity may be null; Date is required.
/// </summary>
public sealed record CropActivityAt(Activity? Activity, DateTime Date) : IUndoableRequest;

public sealed class CropActivityAtHandler : ICommandHandler<CropActivityAt>
{
    private readonly IActivityEditor _editor;
    public CropActivityAtHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(CropActivityAt request) => CommandResults.FromEdit(_editor.Crop(request.Activity, request.Date));
}

public sealed record CropReadOnlyActivityAt(Activity? Activity, DateTime Date) : IUndoableRequest;

public sealed class CropReadOnlyActivityAtHandler : ICommandHandler<CropReadOnlyActivityAt>
{
    private readonly IActivityEditor _editor;
    public CropReadOnlyActivityAtHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(CropReadOnlyActivityAt request) => CommandResults.FromEdit(_editor.CropReadOnly(request.Activity, request.Date));
}

public sealed record DeleteActivities(System.Collections.Generic.IReadOnlyList<Activity>? Activities) : IUndoableRequest;

public sealed class DeleteActivitiesHandler : ICommandHandler<DeleteActivities>
{
    private readonly IActivityEditor _editor;
    public DeleteActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(DeleteActivities request) => CommandResults.FromEdit(_editor.Delete(request.Activities));
}

/// <summary>
/// PressCtrl is forwarded to the edit dialog as given. The result reflects whatever the dialog
/// reports as changed.
/// </summary>
public sealed record EditActivity(Activity? Activity, bool PressCtrl) : IUndoableRequest;

public sealed class EditActivityHandler : ICommandHandler<EditActivity>
{
    private readonly IActivityEditor _editor;
    public EditActivityHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(EditActivity request) => CommandResults.FromEdit(_editor.ShowEditDialog(request.Activity, request.PressCtrl));
}

public sealed record FixActivities(System.Collections.Generic.IReadOnlyList<Activity>? Activities, bool IsFixed) : IUndoableRequest;

public sealed class FixActivitiesHandler : ICommandHandler<FixActivities>
{
    private readonly IActivityEditor _editor;
    public FixActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(FixActivities request) => CommandResults.FromEdit(_editor.SetFixed(request.Activities, request.IsFixed));
}

public sealed record ShiftStartToFixed(Activity? Activity) : IUndoableRequest;

public sealed class ShiftStartToFixedHandler : ICommandHandler<ShiftStartToFixed>
{
    private readonly IActivityEditor _editor;
    public ShiftStartToFixedHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ShiftStartToFixed request) => CommandResults.FromEdit(_editor.ShiftStartToFixed(request.Activity));
}

public sealed record ShiftStart(Activity? Activity) : IUndoableRequest;

public sealed class ShiftStartHandler : ICommandHandler<ShiftStart>
{
    private readonly IActivityEditor _editor;
    public ShiftStartHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ShiftStart request) => CommandResults.FromEdit(_editor.ShiftStart(request.Activity));
}

/// <summary>
/// Parameterless requests work on the editor's current state, not on a list carried in the request.
/// </summary>
public sealed record ShiftAllStarts : IUndoableRequest;

public sealed class ShiftAllStartsHandler : ICommandHandler<ShiftAllStarts>
{
    private readonly IActivityEditor _editor;
    public ShiftAllStartsHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ShiftAllStarts request) => CommandResults.FromEdit(_editor.ShiftAllStarts());
}

public sealed record MergeActivities : IUndoableRequest;

public sealed class MergeActivitiesHandler : ICommandHandler<MergeActivities>
{
    private readonly IActivityEditor _editor;
    public MergeActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(MergeActivities request) => CommandResults.FromEdit(_editor.Merge());
}

/// <summary>
/// IsRefresh is forwarded to the editor, which decides whether to refresh; this handler never
/// refreshes on its own.
/// </summary>
public sealed record EditActivityProperty(Activity? Activity, bool IsRefresh) : IUndoableRequest;

public sealed class EditActivityPropertyHandler : ICommandHandler<EditActivityProperty>
{
    private readonly IActivityEditor _editor;
    public EditActivityPropertyHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(EditActivityProperty request) => CommandResults.FromEdit(_editor.UpdateProperty(request.Activity, request.IsRefresh));
}

public sealed record SortViolatingActivities : IUndoableRequest;

public sealed class SortViolatingActivitiesHandler : ICommandHandler<SortViolatingActivities>
{
    private readonly IActivityEditor _editor;
    public SortViolatingActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(SortViolatingActivities request) => CommandResults.FromEdit(_editor.SortViolations());
}

/// <summary>
/// Identifies activities by id rather than by Activity instance, unlike the other list commands.
/// </summary>
public sealed record SwitchActivities(System.Collections.Generic.IReadOnlyList<int>? ActivityIds) : IUndoableRequest;

public sealed class SwitchActivitiesHandler : ICommandHandler<SwitchActivities>
{
    private readonly IActivityEditor _editor;
    public SwitchActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(SwitchActivities request) => CommandResults.FromEdit(_editor.Switch(request.ActivityIds));
}

/// <summary>
/// Created is a caller-owned collection that the editor may add to; the caller reads it after
/// Handle returns.
/// </summary>
public sealed record UnassignActivities(System.Collections.Generic.IReadOnlyList<Activity> Activities, System.Collections.Generic.ICollection<Activity> Created, Activity.ConstraintTypes Target) : IUndoableRequest;

public sealed class UnassignActivitiesHandler : ICommandHandler<UnassignActivities>
{
    private readonly IActivityEditor _editor;
    public UnassignActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Unassign returns no flag, so this handler always reports Changed, even when nothing was
    /// unassigned.
    /// </summary>
    public CommandResult Handle(UnassignActivities request)
    {
        _editor.Unassign(request.Activities, request.Created, request.Target);
        return CommandResult.Changed;
    }
}

public sealed record MoveQuantity(System.Collections.Generic.IReadOnlyList<Activity>? Activities) : IUndoableRequest;

public sealed class MoveQuantityHandler : ICommandHandler<MoveQuantity>
{
    private readonly IActivityEditor _editor;
    public MoveQuantityHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(MoveQuantity request) => CommandResults.FromEdit(_editor.MoveQuantity(request.Activities));
}

public sealed record ChangeApprovalStatus(System.Collections.Generic.IReadOnlyList<Activity>? Activities) : IUndoableRequest;

public sealed class ChangeApprovalStatusHandler : ICommandHandler<ChangeApprovalStatus>
{
    private readonly IActivityEditor _editor;
    public ChangeApprovalStatusHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeApprovalStatus request) => CommandResults.FromEdit(_editor.SetApprovalStatus(request.Activities));
}

public sealed record ChangeItemCode(Activity? Activity) : IUndoableRequest;

public sealed class ChangeItemCodeHandler : ICommandHandler<ChangeItemCode>
{
    private readonly IActivityEditor _editor;
    public ChangeItemCodeHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeItemCode request) => CommandResults.FromEdit(_editor.ChangeItemCode(request.Activity));
}

public sealed record ChangeBomCoItem(Activity? Activity) : IUndoableRequest;

public sealed class ChangeBomCoItemHandler : ICommandHandler<ChangeBomCoItem>
{
    private readonly IActivityEditor _editor;
    public ChangeBomCoItemHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeBomCoItem request) => CommandResults.FromEdit(_editor.ChangeBomCoItem(request.Activity));
}

/// <summary>Adds a break to a resource at the given date.</summary>
public sealed record AddResourceBreakAt(Activity? Resource, DateTime? Date) : IUndoableRequest;

public sealed class AddResourceBreakAtHandler : ICommandHandler<AddResourceBreakAt>
{
    private readonly IResourceEditor _editor;
    public AddResourceBreakAtHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(AddResourceBreakAt request) => CommandResults.FromEdit(_editor.AddBreak(request.Resource, request.Date));
}

// =============================================================================================
// Resource editor commands
// =============================================================================================

public sealed record EditResourceQuantity(Activity Resource) : IUndoableRequest;

public sealed class EditResourceQuantityHandler : ICommandHandler<EditResourceQuantity>
{
    private readonly IResourceEditor _editor;
    public EditResourceQuantityHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(EditResourceQuantity request) => CommandResults.FromEdit(_editor.EditQuantity(request.Resource));
}

public sealed record EditResourceNoAutoPlan(Activity Resource) : IUndoableRequest;

public sealed class EditResourceNoAutoPlanHandler : ICommandHandler<EditResourceNoAutoPlan>
{
    private readonly IResourceEditor _editor;
    public EditResourceNoAutoPlanHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(EditResourceNoAutoPlan request) => CommandResults.FromEdit(_editor.EditNoAutoPlan(request.Resource));
}

/// <summary>
/// The resource is named by code, and PointDate picks the day whose worktime is edited.
/// </summary>
public sealed record ChangeDailyWorktime(string ResourceCode, DateTime PointDate) : IUndoableRequest;

public sealed class ChangeDailyWorktimeHandler : ICommandHandler<ChangeDailyWorktime>
{
    private readonly IResourceEditor _editor;
    public ChangeDailyWorktimeHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeDailyWorktime request) => CommandResults.FromEdit(_editor.EditDailyWorktime(request.ResourceCode, request.PointDate));
}

public sealed record RemoveDailyWorktime(string ResourceCode, DateTime PointDate) : IUndoableRequest;

public sealed class RemoveDailyWorktimeHandler : ICommandHandler<RemoveDailyWorktime>
{
    private readonly IResourceEditor _editor;
    public RemoveDailyWorktimeHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(RemoveDailyWorktime request) => CommandResults.FromEdit(_editor.DeleteDailyWorktime(request.ResourceCode, request.PointDate));
}
