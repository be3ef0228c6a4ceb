/*
 * Start/end relation codes as strings; the longer codes combine the letters, e.g. "ES" is End
 * followed by Start.
 */
namespace SyncPlanLite
{
    public static class RelationType
    {
        public const string Start = "S";
        public const string End = "E";
        public const string EndAndStart = "ES";
        public const string StartAndStart = "SS";
        public const string EndBeforeStart = "EBS";
        public const string StartBeforeStart = "SBS";
    }
}
