/*
 * Declares resource edit operations that each return a bool; the daily worktime edits take a
 * resource code and date instead of a Resource.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.ports
{
    public interface IResourceEditor
    {
        bool AddBreak(Resource resource, DateTime date);
        bool EditQuantity(Resource resource);
        bool EditNoAutoPlan(Resource resource);
        bool EditDailyWorktime(string resourceCode, DateTime pointDate);
        bool DeleteDailyWorktime(string resourceCode, DateTime pointDate);
    }
}
