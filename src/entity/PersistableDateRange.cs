/*
 * A start and end time that can be persisted. The constructor stores both values as given, without
 * checking their order.
 */
namespace SyncPlanLite.entity
{
    [Serializable]
    public class PersistableDateRange : PersistableObject
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public PersistableDateRange(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
