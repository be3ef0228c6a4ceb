/*
 * Runs at the After stage, so it only sees requests that were not blocked and whose handler
 * returned.
 */
using SyncPlanLite.ports;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 요청이 모델을 바꾼 경우(<see cref="CommandResult.Changed"/>)에만 변경 표시를 켜고
    /// 상세 차트 데이터를 다시 계산한다.
    /// </summary>
    public sealed class ModifiedBehavior : AfterCommandBehavior
    {
        private readonly IPlanSession _session;
        private readonly Action _recalcDetailChartData;

        public ModifiedBehavior(IPlanSession session, Action recalcDetailChartData)
        {
            _session = session;
            _recalcDetailChartData = recalcDetailChartData;
        }

        public override CommandStage Stage => CommandStage.After;

        public override void After(IRequest request, CommandResult result)
        {
            // An Executed, Blocked or any other result leaves the modified flag and the chart data
            // untouched.
            if (result != CommandResult.Changed) return;

            _session.SetModified(true);
            _recalcDetailChartData();
        }
    }
}
