/*
 * Implements the activity property extension by passing Filled and Cleared to optional delegates
 * given at construction; a delegate left null makes that callback do nothing.
 */
namespace SyncPlanLite.view.control;

using System;
using SyncPlanLite.entity;

/// <summary> 대리자로 동작을 넘겨받는 <see cref="IActivityPropertyExtension"/> 구현 </summary>
public sealed class DelegateActivityPropertyExtension : IActivityPropertyExtension
{
    private readonly Action<ActivityProperty, Activity>? _filled;
    private readonly Action<ActivityProperty>? _cleared;

    public DelegateActivityPropertyExtension(Action<ActivityProperty, Activity>? filled = null, Action<ActivityProperty>? cleared = null)
    {
        _filled = filled;
        _cleared = cleared;
    }

    /// <summary>
    /// The callbacks are fixed at construction, so this object's behaviour cannot be changed
    /// afterwards.
    /// </summary>
    public void Filled(ActivityProperty property, Activity activity) => _filled?.Invoke(property, activity);

    public void Cleared(ActivityProperty property) => _cleared?.Invoke(property);
}
