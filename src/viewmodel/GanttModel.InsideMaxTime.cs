/*
 * Finds the time from which an activity's resource demand fits alongside the activities already
 * inside that time, by stepping forward to the earliest teardown end until it fits.
 */
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.viewmodel
{
    public partial class GanttModel
    {
        #region Method

        #region Procedure

        private DateTime GetInsideMaxTime(Activity activity, int resourceQuantity, DateTime prevEndTime)
        {
            IEnumerable<Activity> insideActList = GetInsideActivitiesExceptActivity(activity, prevEndTime);

            int actCnt = insideActList.Count();
            int usedQuantity = insideActList.Select(a => a.ResourceCnt).Sum();

            // With a capacity of 5, inside use of 3 and a demand of 2, the total of 5 fits and the
            // time stands.
            if (usedQuantity + activity.ResourceCnt <= resourceQuantity)
            {
                return prevEndTime;
            }

            int remainQuantity = resourceQuantity - usedQuantity - activity.ResourceCnt;
            // Later-starting inside activities count here, except one whose next activity is this
            // one.
            bool existActivityInFollowingTimePeriod = insideActList.FirstOrDefault(a => a.PrepareStartTime > activity.PrepareStartTime && a.NextActivityId != activity.Id) != null;

            if (actCnt < 0 || !existActivityInFollowingTimePeriod && remainQuantity < 0)
            {
                // Moves to the earliest teardown end among the inside activities and checks the
                // capacity again from there.
                return GetInsideMaxTime(activity, resourceQuantity, insideActList.Min(a => a.TeardownEndTime));
            }

            return prevEndTime;
        }

        #endregion

        #region Function

        #endregion

        #endregion
    }
}
