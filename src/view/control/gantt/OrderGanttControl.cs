/*
 * Configures a Gantt view keyed by demand code. Rows are grouped by DemandCode, the left table is
 * formatted around that field, and node text shows the resource name. Dragging and horizontal
 * scrolling are turned off, and time scales are looked up under the division prefix. Reset clears
 * the XML and data configuration and can insert one placeholder record labelled with a localized
 * customer-code caption.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using NETRONIC.XGantt;
using NLog;
using SmartGanttConfiguration;

namespace SyncPlanLite.view.control.gantt;

public class OrderGanttControl : BaseNodeGantt
{
    public override void UpdateSystemConfiguration(SystemConfiguration systemConfig)
    {
        base.UpdateSystemConfiguration(systemConfig);
        InitializeDivisionTableFormat(systemConfig.GanttLeftTable, ActivityFieldIndex.DemandCode);
    }

    public override void Initialize(SystemConfiguration systemConfig)
    {
        base.Initialize(systemConfig);
        vcGantt.SelectedRowBackgroundColor = System.Drawing.Color.Transparent;
        vcGantt.InitialRowCount = 1;
        vcGantt.MinimumRowHeight = 500;
        AutoScroll = false;
        HorizontalScroll.Enabled = false;
        HorizontalScroll.Visible = false;
        SetEnabledDrag(false);
        GetTextLayer().Format.get_FormatField(0).TextDataFieldIndex = ResourceFieldIndex.ResourceName;
    }

    protected override void InitializeGroupLevelLayout()
    {
        base.InitializeGroupLevelLayout();
        vcGantt.GroupLevelLayoutCollection.GroupLevelLayoutByIndex(0).GroupDataFieldIndex = ActivityFieldIndex.DemandCode;
    }

    protected override void InitializeLeftTableFormat(GanttLeftTableConfiguration leftTableConfig)
    {
        base.InitializeLeftTableFormat(leftTableConfig);
        InitializeDivisionTableFormat(leftTableConfig, ActivityFieldIndex.DemandCode);
    }

    public override void SetActiveTimeScale(string timeScaleName, short sectionIdx, int unitWidth)
    {
        // The bare name from the caller is prefixed so that the division-specific time scale is
        // selected.
        base.SetActiveTimeScale(DivisionTimeScalePrefixes + timeScaleName, sectionIdx, unitWidth);
    }

    public void Reset(SystemConfiguration systemConfig, bool addRow)
    {
        base.Reset(systemConfig);
        // Both resets run after the base reset; the placeholder row is inserted only after them,
        // so the resets do not remove it.
        vcGantt.Reset(VcResetAction.ResetXMLConfig);
        vcGantt.Reset(VcResetAction.ResetDataConfig);

        if (!addRow)
            return;

        var demandCodeCustomerCode = TextExtender?.GetString("DemandCodeCustomerCode");
        // The record is a semicolon-separated field string whose first field is -1 and second the
        // localized text, with the remaining fields empty; EndLoading then completes the load.
        vcGantt.InsertNodeRecord("-1;" + demandCodeCustomerCode + ";;;;;;;;;;;;;;;;;;;;;;");
        vcGantt.EndLoading();
    }
}
