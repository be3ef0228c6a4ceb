/*
 * Immutable request records for resizing, dividing, cropping, deleting and editing activities,
 * each implementing IUndoableRequest; as records they compare by value.
 */
using System;
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.application;

/// <summary>
/// Carries a TeardownEnd separate from NewEnd; Refresh stays true unless a caller passes false.
/// </summary>
public sealed record ResizeReadOnlyActivityRightX(Activity Activity, string ResourceCode, DateTime NewStart, DateTime NewEnd, DateTime TeardownEnd, bool IsFixed, bool Refresh = true) : IUndoableRequest;
/// <summary>
/// Record equality compares the list by reference, so two requests built from separate lists of the
/// same activities are not equal.
/// </summary>
public sealed record DivideActivities(List<Activity> Activities) : IUndoableRequest;
public sealed record DivideReadOnlyActivities(List<Activity> Activities) : IUndoableRequest;
public sealed record CropActivityAt(Activity Activity, DateTime Date) : IUndoableRequest;
public sealed record CropReadOnlyActivityAt(Activity Activity, DateTime Date) : IUndoableRequest;
public sealed record DeleteActivities(List<Activity> Activities) : IUndoableRequest;
/// <summary>
/// PressCtrl is false when omitted.
/// </summary>
public sealed record EditActivity(Activity Activity, bool PressCtrl = false) : IUndoableRequest;
