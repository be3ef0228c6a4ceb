using System;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// Break calendar and daily work pattern menus: the resource row right-clicked and the date under
    /// the click.
    /// </summary>
    public class BreakCalendarEditMenuEventArgs : EventArgs
    {
        public string GroupName { get; }
        public DateTime StartTime { get; }

        public BreakCalendarEditMenuEventArgs(string groupName, DateTime startTime)
        {
            GroupName = groupName;
            StartTime = startTime;
        }
    }
}
