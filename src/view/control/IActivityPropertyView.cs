/*
 * Contract for a view filled from one activity and cleared, with a logout flag.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control;

public interface IActivityPropertyView
{
    void Fill(Activity activity, bool setUpdated);

    void Clear(bool isLogout);
}
