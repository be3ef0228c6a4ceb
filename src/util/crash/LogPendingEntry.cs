namespace SyncPlanLite.util.crash;

/// <summary>
/// A log snapshot waiting to be sent to the log server: its file, when it was taken (ISO 8601
/// text) and the user then logged in.
/// </summary>
public sealed record LogPendingEntry(string Path, string OccurredAt, string UserId);
