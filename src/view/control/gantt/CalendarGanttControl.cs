/*
 * Sets up a one-row calendar Gantt: after the base setup it hides the left table, shows a single
 * tall row on a light lemon background, turns off horizontal scrolling and switches to an hour
 * scale.
 */
using SmartGanttConfiguration;
using System.Drawing.Drawing2D;
using System.Numerics;

namespace SyncPlanLite.view.control.gantt
{
    public class CalendarGanttControl : BaseGantt
    {
        public override void Initialize(SystemConfiguration systemConfig)
        {
            base.Initialize(systemConfig);

            vcGantt.LeftTable.Visible = false;

            vcGantt.InitialRowCount = 1;
            vcGantt.DiagramBackgroundColor = GanttColors.LightLemon;

            vcGantt.MinimumRowHeight = 1000;
            vcGantt.RowMargins = 60;

            this.AutoScroll = false;
            this.HorizontalScroll.Enabled = false;
            this.HorizontalScroll.Visible = false;

            // Reads the active scale's first section width and passes that width plus 300 as the
            // new unit width.
            SetActiveTimeScale(TimeUnitType.Hours.ToString(), 0, GetActiveTimeScale().Section[0].UnitWidth + 300);
        }
    }
}
