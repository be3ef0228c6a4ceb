/*
 * Moves an activity as an undoable command along one of two paths set by the constructor: the
 * plain one updates the activity under the "Move" label and may refresh nodes, while the source
 * one builds a MoveActivity request for the form.
 */
using SyncPlanLite.application;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ActivityMoveCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _pressCtrl;
    private readonly bool _refresh;
    private readonly MoveActivity? _request;

    public ActivityMoveCommand(SmartGanttForm form, Activity activity, bool pressCtrl, bool refresh = true) : base(form)
    {
        _activity = activity;
        _pressCtrl = pressCtrl;
        _refresh = refresh;
    }

    /// <summary>
    /// Moves the activity to the placement of source (the SyncGantt view's edit) through the MoveActivity request.
    /// </summary>
    public ActivityMoveCommand(SmartGanttForm form, Activity activity, Activity source, bool pressCtrl, bool refresh = true) : base(form)
    {
        _activity = activity;
        _request = new MoveActivity(activity, source, pressCtrl, refresh);
    }

    public override bool Run()
    {
        // A request exists only after the source constructor, which leaves _pressCtrl and _refresh
        // false; they are not read on this path.
        if (_request != null) return GanttForm.HandleRequest(_request);
        var ret = GanttForm.UpdateActivity(_activity, _pressCtrl, "Move");
        // Nodes are refreshed even when the update reports failure, and the update's result is
        // still returned.
        if (_refresh)
        {
            GanttForm.RefreshNodes();
        }
        return ret;
    }
}
