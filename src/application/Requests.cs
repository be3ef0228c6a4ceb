/*
 * Request records naming what a command changes. All but ActivityGridEdited implement
 * IUndoableRequest, so only they are marked as undoable.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.application;

public sealed record ChangeBomCoItem(Activity Activity) : IUndoableRequest;
public sealed record AddResourceBreakAt(Resource Resource, DateTime Date) : IUndoableRequest;
public sealed record EditResourceQuantity(Resource Resource) : IUndoableRequest;
public sealed record EditResourceNoAutoPlan(Resource Resource) : IUndoableRequest;
public sealed record ChangeDailyWorktime(string ResourceCode, DateTime PointDate) : IUndoableRequest;
public sealed record RemoveDailyWorktime(string ResourceCode, DateTime PointDate) : IUndoableRequest;
/// <summary>
/// Carries the edited column's name and its new value, which may be null.
/// </summary>
public sealed record ActivityGridEdited(Activity Activity, string ColumnName, object? Value);
