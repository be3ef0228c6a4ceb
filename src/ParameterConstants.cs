/*
 * Names of plan parameters as upper-case, underscored strings, unlike the PascalCase keys in
 * EntityConstants; the notes give sample values only for the mode and time-bucket settings, and
 * TimeLimitPhase carries its phase number inside its text.
 */
namespace SyncPlanLite
{
    public static class ParameterConstants
    {
        public const string PlanMode = "PLAN_MODE"; //eg. BACKWARD or FORWARD
        public const string TimeLimitPhase = "TIME_LIMIT_PHASE_1";
        public const string FixDuration = "FIX_DURATION";
        public const string PlanStartTime = "PLAN_START_TIME";
        public const string DayStartTime = "DAY_START_TIME";
        public const string TimeBucketLength = "TIMEBUCKET_LENGTH"; // eg. Day, Hour
        public const string TimeBucketCount = "TIMEBUCKET_COUNT"; // eg. AUTO, ANY
        public const string DisplayUncriticalInv = "SG_DISPLAY_UNCRITICAL_INV";
        
        public const string UtcOffset = "UTC_OFFSET";
        
        public const string LockedDuration = "LOCKED_DURATION";
    }
}
