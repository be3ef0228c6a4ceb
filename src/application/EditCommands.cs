/*
 * Turns each user-edit request into one call on an activity or resource editor, and converts that
 * call's outcome into a CommandResult through CommandResults.FromEdit. Handlers hold only the
 * injected editor, plus the plan session for the two that pass an operation reason, and keep no
 * state between calls. The move and resize handlers work in a fixed order: they compute the reason
 * with EditedReasons.For, then edit, then refresh. Their refreshes therefore always follow the
 * edit and run whether or not it changed anything. The unassign handler is the one case that
 * ignores the editor's outcome.
 */
namespace SyncPlanLite.application;

using System;
using entity;
using ports;

// User-edit use cases — each one drives the shared editor port. A move refreshes the tasks when asked to,
// a resize refreshes tasks and nodes; the result reports whether the editor changed anything.

public sealed record MoveActivity(Activity Activity, Activity Source, bool PressCtrl, bool Refresh = true) : IUndoableRequest;

/// <summary>
/// Because Refresh defaults to true on the record, a request built without it still refreshes
/// tasks. Passing false leaves that refresh to the caller.
/// </summary>
public sealed class MoveActivityHandler : ICommandHandler<MoveActivity>
{
    private readonly IActivityEditor _editor;
    /// <summary>
    /// Read only to build the operation reason; the move call itself never receives the session.
    /// </summary>
    private readonly IPlanSession _session;
    public MoveActivityHandler(IActivityEditor editor, IPlanSession session) { _editor = editor; _session = session; }
    public CommandResult Handle(MoveActivity request)
    {
        // The reason is evaluated before Move runs. It is "Move" when the session's
        // SystemConfig.SaveUserEdits is true and an empty string otherwise, and PressCtrl is
        // forwarded untouched.
        var changed = _editor.Move(request.Activity, request.Source, request.PressCtrl, EditedReasons.For(_session, "Move"));
        // Runs after the edit even when the editor reports no change, so a no-op move still
        // refreshes tasks unless the request opts out.
        if (request.Refresh) _editor.RefreshTasks();
        // The result depends only on what Move returned, not on the refresh that ran before it.
        return CommandResults.FromEdit(changed);
    }
}

public sealed record ResizeActivityRightX(Activity Activity, Activity Source) : IUndoableRequest;

/// <summary>
/// Unlike the move, its request carries no Refresh flag, so the caller cannot skip the refreshes
/// that follow a resize.
/// </summary>
public sealed class ResizeActivityRightXHandler : ICommandHandler<ResizeActivityRightX>
{
    private readonly IActivityEditor _editor;
    private readonly IPlanSession _session;
    public ResizeActivityRightXHandler(IActivityEditor editor, IPlanSession session) { _editor = editor; _session = session; }
    public CommandResult Handle(ResizeActivityRightX request)
    {
        // Same reason rule as the move, with "Resize" as the text stamped when user edits are
        // saved.
        var changed = _editor.ResizeRightX(request.Activity, request.Source, EditedReasons.For(_session, "Resize"));
        _editor.RefreshTasks();
        // Runs second, after the task refresh, so an exception thrown by RefreshTasks also skips
        // the node refresh.
        _editor.RefreshNodes();
        return CommandResults.FromEdit(changed);
    }
}

/// <summary>
/// Read-only counterpart of the move. No session is injected and no reason is passed, but the
/// request's Refresh flag still decides the task refresh.
/// </summary>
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
/// Unlike the editable resize, it never refreshes nodes. It refreshes tasks only when the request's
/// Refresh flag is set.
/// </summary>
public sealed class ResizeReadOnlyActivityRightXHandler : ICommandHandler<ResizeReadOnlyActivityRightX>
{
    private readonly IActivityEditor _editor;
    public ResizeReadOnlyActivityRightXHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ResizeReadOnlyActivityRightX request)
    {
        // The new bounds come from the request itself rather than from a source activity: resource
        // code, start, end, teardown end and fixed flag. The caller must therefore supply already
        // computed values.
        var changed = _editor.ResizeReadOnlyRightX(request.Activity, request.ResourceCode, request.NewStart, request.NewEnd, request.TeardownEnd, request.IsFixed);
        if (request.Refresh) _editor.RefreshTasks();
        return CommandResults.FromEdit(changed);
    }
}

/// <summary>
/// Divide, like most handlers below, is a single editor call with no reason and no refresh, and its
/// outcome is converted as is.
/// </summary>
public sealed class DivideActivitiesHandler : ICommandHandler<DivideActivities>
{
    private readonly IActivityEditor _editor;
    public DivideActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(DivideActivities request) => CommandResults.FromEdit(_editor.Divide(request.Activities));
}

public sealed class DivideReadOnlyActivitiesHandler : ICommandHandler<DivideReadOnlyActivities>
{
    private readonly IActivityEditor _editor;
    public DivideReadOnlyActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(DivideReadOnlyActivities request) => CommandResults.FromEdit(_editor.DivideReadOnly(request.Activities));
}

public sealed class CropActivityAtHandler : ICommandHandler<CropActivityAt>
{
    private readonly IActivityEditor _editor;
    public CropActivityAtHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Crops the activity at the request's Date; this handler issues no refresh after the crop.
    /// </summary>
    public CommandResult Handle(CropActivityAt request) => CommandResults.FromEdit(_editor.Crop(request.Activity, request.Date));
}

public sealed class CropReadOnlyActivityAtHandler : ICommandHandler<CropReadOnlyActivityAt>
{
    private readonly IActivityEditor _editor;
    public CropReadOnlyActivityAtHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(CropReadOnlyActivityAt request) => CommandResults.FromEdit(_editor.CropReadOnly(request.Activity, request.Date));
}

public sealed class DeleteActivitiesHandler : ICommandHandler<DeleteActivities>
{
    private readonly IActivityEditor _editor;
    public DeleteActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(DeleteActivities request) => CommandResults.FromEdit(_editor.Delete(request.Activities));
}

public sealed class EditActivityHandler : ICommandHandler<EditActivity>
{
    private readonly IActivityEditor _editor;
    public EditActivityHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// The result is ShowEditDialog's return value; this handler does not check what the user did
    /// in between.
    /// </summary>
    public CommandResult Handle(EditActivity request) => CommandResults.FromEdit(_editor.ShowEditDialog(request.Activity, request.PressCtrl));
}

public sealed class FixActivitiesHandler : ICommandHandler<FixActivities>
{
    private readonly IActivityEditor _editor;
    public FixActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// IsFixed is forwarded as given, so this one handler both fixes and unfixes the listed
    /// activities.
    /// </summary>
    public CommandResult Handle(FixActivities request) => CommandResults.FromEdit(_editor.SetFixed(request.Activities, request.IsFixed));
}

public sealed class ShiftStartToFixedHandler : ICommandHandler<ShiftStartToFixed>
{
    private readonly IActivityEditor _editor;
    public ShiftStartToFixedHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ShiftStartToFixed request) => CommandResults.FromEdit(_editor.ShiftStartToFixed(request.Activity));
}

public sealed class ShiftStartHandler : ICommandHandler<ShiftStart>
{
    private readonly IActivityEditor _editor;
    public ShiftStartHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ShiftStart request) => CommandResults.FromEdit(_editor.ShiftStart(request.Activity));
}

public sealed class ShiftAllStartsHandler : ICommandHandler<ShiftAllStarts>
{
    private readonly IActivityEditor _editor;
    public ShiftAllStartsHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Reads no field of the request, so which starts are shifted is decided entirely by the
    /// editor.
    /// </summary>
    public CommandResult Handle(ShiftAllStarts request) => CommandResults.FromEdit(_editor.ShiftAllStarts());
}

public sealed class MergeActivitiesHandler : ICommandHandler<MergeActivities>
{
    private readonly IActivityEditor _editor;
    public MergeActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// The request's contents are not passed on; Merge takes no argument here.
    /// </summary>
    public CommandResult Handle(MergeActivities request) => CommandResults.FromEdit(_editor.Merge());
}

public sealed class EditActivityPropertyHandler : ICommandHandler<EditActivityProperty>
{
    private readonly IActivityEditor _editor;
    public EditActivityPropertyHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// IsRefresh goes to the editor instead of being acted on here, unlike the Refresh flag that
    /// the move handlers check themselves.
    /// </summary>
    public CommandResult Handle(EditActivityProperty request) => CommandResults.FromEdit(_editor.UpdateProperty(request.Activity, request.IsRefresh));
}

public sealed class SortViolatingActivitiesHandler : ICommandHandler<SortViolatingActivities>
{
    private readonly IActivityEditor _editor;
    public SortViolatingActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Takes nothing from the request; the editor finds the violating activities itself.
    /// </summary>
    public CommandResult Handle(SortViolatingActivities request) => CommandResults.FromEdit(_editor.SortViolations());
}

public sealed class SwitchActivitiesHandler : ICommandHandler<SwitchActivities>
{
    private readonly IActivityEditor _editor;
    public SwitchActivitiesHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Works from the request's ActivityIds rather than from Activity objects.
    /// </summary>
    public CommandResult Handle(SwitchActivities request) => CommandResults.FromEdit(_editor.Switch(request.ActivityIds));
}

public sealed class UnassignActivitiesHandler : ICommandHandler<UnassignActivities>
{
    private readonly IActivityEditor _editor;
    public UnassignActivitiesHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(UnassignActivities request)
    {
        // Created and Target are forwarded with the activity list, and whatever Unassign returns
        // is not used.
        _editor.Unassign(request.Activities, request.Created, request.Target);
        // Reported as changed every time, so the result never marks an unassign as a no-op.
        return CommandResult.Changed;
    }
}

public sealed class MoveQuantityHandler : ICommandHandler<MoveQuantity>
{
    private readonly IActivityEditor _editor;
    public MoveQuantityHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(MoveQuantity request) => CommandResults.FromEdit(_editor.MoveQuantity(request.Activities));
}

public sealed class ChangeApprovalStatusHandler : ICommandHandler<ChangeApprovalStatus>
{
    private readonly IActivityEditor _editor;
    public ChangeApprovalStatusHandler(IActivityEditor editor) => _editor = editor;
    /// <summary>
    /// Only the activity list is passed, so the approval status to apply is not taken from this
    /// request.
    /// </summary>
    public CommandResult Handle(ChangeApprovalStatus request) => CommandResults.FromEdit(_editor.SetApprovalStatus(request.Activities));
}

public sealed class ChangeItemCodeHandler : ICommandHandler<ChangeItemCode>
{
    private readonly IActivityEditor _editor;
    public ChangeItemCodeHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeItemCode request) => CommandResults.FromEdit(_editor.ChangeItemCode(request.Activity));
}

public sealed class ChangeBomCoItemHandler : ICommandHandler<ChangeBomCoItem>
{
    private readonly IActivityEditor _editor;
    public ChangeBomCoItemHandler(IActivityEditor editor) => _editor = editor;
    public CommandResult Handle(ChangeBomCoItem request) => CommandResults.FromEdit(_editor.ChangeBomCoItem(request.Activity));
}

/// <summary>
/// Uses the resource editor, not the activity editor, adding a break to the request's Resource at
/// its Date.
/// </summary>
public sealed class AddResourceBreakAtHandler : ICommandHandler<AddResourceBreakAt>
{
    private readonly IResourceEditor _editor;
    public AddResourceBreakAtHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(AddResourceBreakAt request) => CommandResults.FromEdit(_editor.AddBreak(request.Resource, request.Date));
}

// =============================================================================================
// Resource editor commands
// =============================================================================================

public sealed class EditResourceQuantityHandler : ICommandHandler<EditResourceQuantity>
{
    private readonly IResourceEditor _editor;
    public EditResourceQuantityHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(EditResourceQuantity request) => CommandResults.FromEdit(_editor.EditQuantity(request.Resource));
}

public sealed class EditResourceNoAutoPlanHandler : ICommandHandler<EditResourceNoAutoPlan>
{
    private readonly IResourceEditor _editor;
    public EditResourceNoAutoPlanHandler(IResourceEditor editor) => _editor = editor;
    public CommandResult Handle(EditResourceNoAutoPlan request) => CommandResults.FromEdit(_editor.EditNoAutoPlan(request.Resource));
}

public sealed class ChangeDailyWorktimeHandler : ICommandHandler<ChangeDailyWorktime>
{
    private readonly IResourceEditor _editor;
    public ChangeDailyWorktimeHandler(IResourceEditor editor) => _editor = editor;
    /// <summary>
    /// The resource is named by ResourceCode and the day by PointDate, not by a Resource object as
    /// in the quantity and no-auto-plan edits.
    /// </summary>
    public CommandResult Handle(ChangeDailyWorktime request) => CommandResults.FromEdit(_editor.EditDailyWorktime(request.ResourceCode, request.PointDate));
}

public sealed class RemoveDailyWorktimeHandler : ICommandHandler<RemoveDailyWorktime>
{
    private readonly IResourceEditor _editor;
    public RemoveDailyWorktimeHandler(IResourceEditor editor) => _editor = editor;
    /// <summary>
    /// Keyed the same way as the change handler above; only the editor method differs.
    /// </summary>
    public CommandResult Handle(RemoveDailyWorktime request) => CommandResults.FromEdit(_editor.DeleteDailyWorktime(request.ResourceCode, request.PointDate));
}
