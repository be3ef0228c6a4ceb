/*
 * Pastes the clipboard as an undoable request. The record keeps a snapshot of the clipboard taken
 * when it is created. The handler registers an undo action that restores that snapshot, pastes,
 * and then picks a refresh level. A full view refresh runs when the set of unassigned activity ids
 * changed; otherwise only the tasks are refreshed.
 */
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;

namespace SyncPlanLite.application;

public sealed record PasteActivities(ClipBoard ClipBoard) : IUndoableRequest
{
    /// <summary>
    /// Taken when the record is constructed, before any paste runs, so undo restores the clipboard
    /// as it was then.
    /// </summary>
    public ClipBoard Original { get; } = ClipBoard.Clone();
}

internal sealed class PasteActivitiesHandler : ICommandHandler<PasteActivities>
{
    private readonly adapters.FormActivityEditor _editor;
    private readonly IPlanSession _session;
    private readonly UndoBehavior _undo;

    public PasteActivitiesHandler(adapters.FormActivityEditor editor, IPlanSession session, UndoBehavior undo)
    {
        _editor = editor;
        _session = session;
        _undo = undo;
    }

    public CommandResult Handle(PasteActivities request)
    {
        // Registered before pasting, so the restore action exists even when the paste reports no
        // change.
        _undo.BeforeUndo(request, () => _editor.RestoreClipBoard(request.Original));

        var before = UnassignedActivityIds();
        if (!_editor.Paste(request.ClipBoard)) return CommandResult.Succeeded;

        // Comparing id sets catches unassigned activities that are added or removed, which needs
        // the full view redraw.
        var redraw = !before.SetEquals(UnassignedActivityIds());
        if (redraw) _editor.RefreshView();
        else _editor.RefreshTasks();
        return CommandResult.Recorded;
    }

    private HashSet<long> UnassignedActivityIds()
    {
        return _session.Model.Activities.Where(a => a.IsUnassigned()).Select(a => a.Id).ToHashSet();
    }
}
