/*
 * Paste moves a cut activity, or first splits off a full-quantity copy of a copied one, and places
 * it next to the selected activity. Both paths take the target's resource code, choose a start
 * time beside the target, and then recalculate duration, resequence the resource, adjust times and
 * redraw, in that order. An activity with neither flag set is ignored. Only a cut paste clears the
 * form's clipboard, so a copy can be pasted again.
 */
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.application
{
    public static class ClipboardService
    {
        public static void Paste(SmartGanttForm form, Activity activity, Activity selectedActivity, bool pasteToResource = false)
        {
            // Cut is tested first, so an activity flagged both cut and copied is moved rather than
            // duplicated.
            if (activity.Cut) CutAndPaste(form, activity, selectedActivity, pasteToResource);
            else if (activity.IsCopied) CopyAndPaste(form, activity, selectedActivity, pasteToResource);
        }

        private static void CopyAndPaste(SmartGanttForm form, Activity activity, Activity selectedActivity, bool pasteToResource)
        {
            form.SetModifyMode(true);
            // Splitting with the activity's own full quantity makes the duplicate that is placed.
            Activity? pastedActivity = form.DivisionActivity(activity, activity.Quantity);
            pastedActivity.SetMoQuantityUpdated(true);
            pastedActivity.SetIsFixed(form.SystemConfig.ActivityCopyAndPaste);
            if (form.SystemConfig.UseReplicationActivity && pastedActivity.ResourceCnt > 1)
                form.Model.AddNewReplicationActivities(pastedActivity, pastedActivity.ResourceCnt);

            if (pastedActivity.IsUnassigned())
                form.CreateUnassignedNode(pastedActivity);

            // A copy pasted onto a different activity is placed by CutAndPaste; its Cut flag is
            // false there, so the clipboard is kept.
            if (!selectedActivity.Equals(activity))
            {
                CutAndPaste(form, pastedActivity, selectedActivity, pasteToResource);
                return;
            }

            bool resourceChanged = activity.ResourceCode != selectedActivity.ResourceCode;
            activity.ResourceCode = selectedActivity.ResourceCode;
            SetPasteStartTime(form, pastedActivity, selectedActivity);
            if (form.SystemConfig.SaveUserEdits) pastedActivity.SetEdited("Copy Paste");
            form.Model.RecalcDuration(pastedActivity, resourceChanged);
            // Always passes true here, while CutAndPaste forwards the caller's pasteToResource.
            form.Model.RefreshSequences(activity.ResourceCode, true);
            form.Model.AdjustTimes(pastedActivity, false);
            form.RefreshNodes();
        }

        private static void CutAndPaste(SmartGanttForm form, Activity activity, Activity selectedActivity, bool pasteToResource)
        {
            // AutoFixedOnEdit applies the fixed state first; SetIsFixed then applies the
            // copy-and-paste setting on top.
            if (form.AutoFixedOnEdit) activity.ApplyFixed(true);
            activity.SetIsFixed(form.SystemConfig.ActivityCopyAndPaste);
            if (activity.Cut)
            {
                activity.Cut = false;
                form.ClipBoard.Clear();
            }

            activity.Updated = true;
            if (selectedActivity.IsUnassigned()) form.CreateUnassignedNode(activity);
            // Compared before the reassignment below so RecalcDuration knows whether the activity
            // changed resource.
            bool resourceChanged = activity.ResourceCode != selectedActivity.ResourceCode;
            activity.ResourceCode = selectedActivity.ResourceCode;
            SetPasteStartTime(form, activity, selectedActivity);
            if (form.SystemConfig.SaveUserEdits) activity.SetEdited("Cut Paste");
            form.Model.RecalcDuration(activity, resourceChanged);
            // Resequencing runs before AdjustTimes, so times are adjusted against the updated
            // order.
            form.Model.RefreshSequences(activity.ResourceCode, pasteToResource);
            form.Model.AdjustTimes(activity, false);
            form.RefreshNodes();
        }

        /// <summary>
        /// InsertBefore places the activity at the target's PrepareStartTime and moves the target
        /// one minute later so the pasted one sorts first. Otherwise it goes at the target's
        /// TeardownEndTime, unless the next activity starts at or before that end. In that case it
        /// goes one minute before the next activity. For example, with teardown ending at 10:00 and
        /// the next start at 09:50, it starts at 09:49. With the next start at 10:30, it starts at
        /// 10:00.
        /// </summary>
        private static void SetPasteStartTime(SmartGanttForm form, Activity activity, Activity selectedActivity)
        {
            if (form.SystemConfig.ActivityCopyAndPaste.InsertBefore)
            {
                activity.StartTime = selectedActivity.PrepareStartTime;
                selectedActivity.PrepareStartTime = selectedActivity.PrepareStartTime.AddMinutes(1);
                return;
            }

            var next = form.Model.GetActivityById(selectedActivity.NextActivityId);
            if (next != null && next.StartTime.CompareTo(selectedActivity.TeardownEndTime) <= 0)
                activity.StartTime = next.StartTime.AddMinutes(-1);
            else activity.StartTime = selectedActivity.TeardownEndTime;
        }
    }
}
