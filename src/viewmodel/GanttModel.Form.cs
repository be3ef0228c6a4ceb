/*
 * Decides whether an activity may be placed on a resource for the chart form, and asks that form
 * to show a message or a confirmation along the way.
 */
using SyncPlanLite.entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.viewmodel
{
    // The GanttModel members that take SmartGanttForm (the NETRONIC chart path). The same checks
    // through IPlanSession are in 002_SyncPlanLite/src/viewmodel/GanttModel.Placement.cs and GanttModel.InventoryTrends.cs.
    public partial class GanttModel
    {
        /// <summary>
        /// Checks the resource the activity already names. A code with no matching resource gives
        /// false, with no message.
        /// </summary>
        public virtual bool IsResourceMovable(SmartGanttForm form, Activity activity)
        {
            var resource = GetResource(activity.ResourceCode);
            if (resource == null)
            {
                return false;
            }

            // Runs before the scope check, so an incompatible resource gets the information
            // message and never reaches the confirmation dialog.
            if (!IsCompatible(Convert.ToInt64(activity.Id), resource.ResourceCode))
            {
                form.TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false, null);
                return false;
            }
            // The confirmation is shown only for a resource out of scope, because of the
            // short-circuit. If the user declines it, the result is false.
            if (!resource.InScope && !form.ShowResourceAssignmentConfirmation())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same checks as the overload above, but on the target resource given by
        /// resourceCode instead of the activity's own.
        /// </summary>
        public virtual bool IsResourceMovable(SmartGanttForm form, Activity activity, string resourceCode)
        {
            var resource = GetResource(resourceCode);
            if (resource == null)
            {
                return false;
            }

            if (!IsCompatible(Convert.ToInt64(activity.Id), resource.ResourceCode))
            {
                form.TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information, false, null);
                return false;
            }
            if (!resource.InScope && !form.ShowResourceAssignmentConfirmation())
            {
                return false;
            }

            return true;
        }
    }
}
