/*
 * Configures a Gantt view for unassigned nodes, keyed by resource name, with dragging enabled and
 * horizontal scrolling, diagram menus and group menus turned off. The first record of the Resource
 * table is relabelled with localized text whose key comes from the system configuration, and this
 * relabelling is repeated whenever the configuration or locale is updated. Node overlaying follows
 * the user configuration, popup items follow their UnassignedGanttVisible flag, and the node
 * context menu is hidden in monitoring mode.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using System.Text;

namespace SyncPlanLite.view.control.gantt;

public class UnassignedGanttControl : BaseNodeMenuGantt
{
    /// <summary>
    /// Key for the localized name of the unassigned resource; Initialize and
    /// UpdateSystemConfiguration replace it with the configured key.
    /// </summary>
    private string _unassignedResourceName = "UnassignedResourceName";

    #region SmartGantt 시스템 설정 관리
    public override void UpdateSystemConfiguration(SystemConfiguration systemConfig)
    {
        base.UpdateSystemConfiguration(systemConfig);

        _unassignedResourceName = systemConfig.UnassignedResourceName;
        InitializeDivisionTableFormat(systemConfig.GanttLeftTable, ResourceFieldIndex.ResourceName);
        // Runs after the key is refreshed, so the row is relabelled using the new key.
        UpdateLocale();
    }
    #endregion

    #region SmartGantt 초기화 관리
    public override void Initialize(SystemConfiguration systemConfig)
    {
        base.Initialize(systemConfig);

        SetEnabledDrag(true);
        vcGantt.SelectedRowBackgroundColor = System.Drawing.Color.Transparent;
        vcGantt.InitialRowCount = 1;
        vcGantt.MinimumRowHeight = 500;
        AutoScroll = false;
        HorizontalScroll.Enabled = false;
        HorizontalScroll.Visible = false;

        DiagramContextMenuVisible = false;
        GroupContextMenuVisible = false;

        _unassignedResourceName = systemConfig.UnassignedResourceName;
    }

    public override void Initialize(UserConfiguration userConfig)
    {
        base.Initialize(userConfig);
        SetNodesOverlaid(userConfig.Gantt.UnassignedNodesOverlaid);
    }

    protected override bool GetPopupMenuItemVisible(MenuArg menu)
    {
        return menu.UnassignedGanttVisible;
    }

    protected override void InitializeLeftTableFormat(GanttLeftTableConfiguration leftTableConfig)
    {
        base.InitializeLeftTableFormat(leftTableConfig);
        InitializeDivisionTableFormat(leftTableConfig, ResourceFieldIndex.ResourceName);
    }

    public override void SetActiveTimeScale(string timeScaleName, short sectionIdx, int unitWidth)
    {
        base.SetActiveTimeScale(DivisionTimeScalePrefixes + timeScaleName, sectionIdx, unitWidth);
    }

    protected override void SetContextMenu(bool monitoringMode)
    {
        NodeContextMenuVisible = !monitoringMode;
    }

    public override void UpdateLocale()
    {
        // Only the first Resource record is relabelled; with no records the method returns without
        // changes.
        var dataRecord = vcGantt.DataTableCollection.DataTableByName("Resource").DataRecordCollection.FirstDataRecord();
        if (dataRecord == null)
            return;

        var recordIndex = BaseColumn.FindIndex(ResourceColumns, "ResourceName");
        // If TextExtender is null, null is written into the field; Update then commits the changed
        // field to the record.
        dataRecord.set_DataField(recordIndex, TextExtender?.GetString(_unassignedResourceName));
        dataRecord.Update();
    }
    #endregion
}
