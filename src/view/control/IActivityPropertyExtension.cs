/*
 * Callback contract told when an activity property view is filled or cleared.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control;

public interface IActivityPropertyExtension
{
    void Filled(ActivityProperty property, Activity activity);

    void Cleared(ActivityProperty property);
}
