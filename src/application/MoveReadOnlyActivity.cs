/*
 * Immutable request record that pairs an activity with a source activity and is marked undoable.
 */
using SyncPlanLite;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using CommunityToolkit.Mvvm.Messaging;

namespace SyncPlanLite.application
{
    /// <summary>
    /// Refresh defaults to true when callers omit it.
    /// </summary>
    public sealed record MoveReadOnlyActivity(entity.Activity Activity, entity.Activity Source, bool Refresh = true) : IUndoableRequest;
}
