/*
 * Moves a read-only activity as an undoable command along one of two paths set by the constructor:
 * the plain one calls UpdateReadOnlyActivity and may refresh nodes, while the source one builds a
 * MoveReadOnlyActivity request, which takes no Ctrl flag, for the form to handle.
 */
using SyncPlanLite.application;
using SyncPlanLite.entity;

namespace SyncPlanLite.command;

public class ReadOnlyActivityMoveCommand : UndoableCommand
{
    private readonly Activity _activity;
    private readonly bool _pressCtrl;
    private readonly bool _refresh;
    private readonly MoveReadOnlyActivity? _request;

    public ReadOnlyActivityMoveCommand(SmartGanttForm form, Activity activity, bool pressCtrl, bool refresh = true) : base(form)
    {
        _activity = activity;
        _pressCtrl = pressCtrl;
        _refresh = refresh;
    }

    /// <summary>
    /// Moves the read-only activity to the placement of source (the SyncGantt view's edit) through the
    /// MoveReadOnlyActivity request.
    /// </summary>
    public ReadOnlyActivityMoveCommand(SmartGanttForm form, Activity activity, Activity source, bool refresh = true) : base(form)
    {
        _activity = activity;
        _request = new MoveReadOnlyActivity(activity, source, refresh);
    }

    public override bool Run()
    {
        // With a request set, the request alone decides the result; _pressCtrl and _refresh, left
        // false by that constructor, are ignored.
        if (_request != null) return GanttForm.HandleRequest(_request);
        var ret = GanttForm.UpdateReadOnlyActivity(_activity, _pressCtrl);
        // The refresh runs even if the update returned false.
        if (_refresh)
        {
            GanttForm.RefreshNodes();
        }
        return ret;
    }
}
