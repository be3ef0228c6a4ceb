/*
 * Contract for the activity edits the edit handlers call, from moving, resizing, dividing and
 * cropping to approval status and item or co-item changes. Most edits come in a normal form and a
 * ReadOnly form taking the same or more explicit arguments.
 */
using System;
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.ports
{
    /// <summary>
    /// Edits to activities that the edit handlers drive; each bool result reports whether the plan
    /// changed.
    /// </summary>
    public interface IActivityEditor
    {
        bool Move(Activity activity, Activity source, bool pressCtrl, string editedReason);
        bool ResizeRightX(Activity activity, Activity source, string editedReason);
        bool MoveReadOnly(Activity activity, Activity source);
        /// <summary>
        /// Unlike ResizeRightX, this takes the resource, new start and end, teardown end and fixed
        /// flag directly instead of a source activity.
        /// </summary>
        bool ResizeReadOnlyRightX(Activity activity, string resourceCode, DateTime newStart, DateTime newEnd, DateTime teardownEnd, bool isFixed);
        /// <summary>
        /// RefreshTasks, RefreshNodes and Unassign return void, so they report no change flag.
        /// </summary>
        void RefreshTasks();
        void RefreshNodes();
        bool Divide(List<Activity> activities);
        bool DivideReadOnly(List<Activity> activities);
        bool Crop(Activity activity, DateTime date);
        bool CropReadOnly(Activity activity, DateTime date);
        bool Delete(List<Activity> activities);
        bool ShowEditDialog(Activity activity, bool pressCtrl);
        bool SetFixed(List<Activity> activities, bool isFixed);
        bool ShiftStartToFixed(Activity activity);
        bool ShiftStart(Activity activity);
        /// <summary>
        /// ShiftAllStarts and Merge take no arguments and work on whatever the implementation
        /// holds.
        /// </summary>
        bool ShiftAllStarts();
        bool Merge();
        bool UpdateProperty(Activity activity, bool isRefresh);
        bool SortViolations();
        /// <summary>
        /// Switch takes activity IDs as strings, not Activity objects.
        /// </summary>
        bool Switch(List<string> activityIds);
        /// <summary>
        /// The target slot is nullable, so an unassign may have no target.
        /// </summary>
        void Unassign(List<Activity> activities, bool created, ActivityTimeSlot? target);
        bool MoveQuantity(List<Activity> activities);
        bool SetApprovalStatus(List<Activity> activities);
        bool ChangeItemCode(Activity activity);
        bool ChangeBomCoItem(Activity activity);
    }
}
