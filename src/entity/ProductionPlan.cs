/*
 * Records whether a plan exists, with its start and end times as strings. Only the existence flag
 * can be read back.
 */
namespace SyncPlanLite.entity
{
    public class ProductionPlan
    {

        private bool planExist;

        private string startTime;

        private string endTime;
        public ProductionPlan(bool planExist, string startTime, string endTime)
        {
            this.planExist = planExist;
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public bool IsPlanExist()
        {
            return planExist;
        }
    }
}
