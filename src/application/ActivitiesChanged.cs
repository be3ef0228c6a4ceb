#nullable enable
namespace SyncPlanLite.application;

/// <summary>
/// Sent when an undo or redo has put activities back: the changed ids, and the activity the
/// request focused on, which the chart selects first.
/// </summary>
public sealed record ActivitiesChanged(IReadOnlyList<long> ActivityIds, long? FocusActivityId);
