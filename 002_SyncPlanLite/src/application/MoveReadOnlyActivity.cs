using static SyncPlanLite.application.UpdateActivityHandler;
using SyncPlanLite;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using CommunityToolkit.Mvvm.Messaging;
using static SyncPlanLite.view.gantt.ViewModel.MessageCollection;
using static SyncPlanLite.application.UpdateActivityHandler;

namespace SyncPlanLite.application
{
    /// <summary>
    /// Undoable request that moves the read-only Activity to match Source; Refresh defaults to
    /// true, so callers must pass false to skip refreshing.
    /// </summary>
    public sealed record MoveReadOnlyActivity(entity.Activity Activity, entity.Activity Source, bool Refresh = true) : IUndoableRequest;
}
