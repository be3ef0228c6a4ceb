/*
 * Holds integer values, one per named field, for three record kinds: precedence links between
 * activities, resources and activities. The classes have only auto-properties and no logic, so
 * each value starts at 0 and its meaning is set by the code that fills and reads it.
 */
using DevExpress.Data;
using SmartGanttConfiguration;

namespace SyncPlanLite.view.control.gantt
{
    /// <summary>
    /// Covers the link's two activity ends, its visibility and violation flags, and its relation
    /// type.
    /// </summary>
    public class PrecedenceFieldIndex
    {
        public int PrecedingActivityId { get; set; }
        public int FollowingActivityId { get; set; }
        public int IsVisible { get; set; }
        public int IsViolation { get; set; }

        public int LinkRelationType { get; set; }
    }

    public class ResourceFieldIndex
    {
        public int DivisionCode { get; set; }
        public int DivisionName { get; set; }
        public int ResourceCode { get; set; }
        public int ResourceName { get; set; }
        public int DisplayOrder { get; set; }
        public int AlternatingRow { get; set; }
        public int Quantity { get; set; }
        public int NoAutoPlan { get; set; }
        public int IsEditable { get; set; }
        public int ResourceType { get; set; }
        public int ResourceModel { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Ten numbered attribute slots, ResAttr01 to ResAttr10, each starting at 0 like every
        /// other property here.
        /// </summary>
        public int ResAttr01 { get; set; }
        public int ResAttr02 { get; set; }
        public int ResAttr03 { get; set; }
        public int ResAttr04 { get; set; }
        public int ResAttr05 { get; set; }
        public int ResAttr06 { get; set; }
        public int ResAttr07 { get; set; }
        public int ResAttr08 { get; set; }
        public int ResAttr09 { get; set; }
        public int ResAttr10 { get; set; }
    }

    public class ActivityFieldIndex
    {
        public int NodeStart { get; set; }
        public int NodeEnd { get; set; }
        public int DemandCode { get; set; }
        public int PrepareStartTime { get; set; }
        public int Description { get; set; }
        public int FontColorKey { get; set; }
    }
}
