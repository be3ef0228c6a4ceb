/*
 * Time units numbered 0 to 2, with Description text equal to each name.
 */
using System.ComponentModel;

namespace SyncPlanLite
{
    public enum TimeUnitType
    {
        [Description("Days")] Days = 0,

        [Description("Hours")] Hours = 1,
        [Description("Minutes")] Minutes = 2
    }
}
