/*
 * Provides extension methods that convert configuration style enums to their SyncGantt
 * counterparts by casting on the underlying numeric value. Names are not compared, so each pair of
 * enums must use matching numeric values. A value with no counterpart passes through unchecked as
 * an undefined enum value.
 */
namespace SyncPlanLite.view.control.gantt.sync.mapper;

using ConfigBorderDashStyle = SmartGanttConfiguration.info.BorderDashStyle;
using ConfigGuideLineDashStyle = SmartGanttConfiguration.info.GuideLineDashStyle;
using ConfigFillPatternType = SmartGanttConfiguration.info.FillPatternType;
using ConfigNonWorkingDisplayMode = SmartGanttConfiguration.info.NonWorkingDisplayMode;
using SyncBorderDashStyle = SyncGantt.Models.BorderDashStyle;
using SyncGuideLineDashStyle = SyncGantt.Models.GuideLineDashStyle;
using SyncFillPatternType = SyncGantt.Models.FillPatternType;
using SyncNonWorkingDisplayMode = SyncGantt.Models.NonWorkingDisplayMode;

public static class ConfigStyleMapping
{
    public static SyncBorderDashStyle ToSyncGantt(this ConfigBorderDashStyle value)
        => (SyncBorderDashStyle)value;

    public static SyncGuideLineDashStyle ToSyncGantt(this ConfigGuideLineDashStyle value)
        => (SyncGuideLineDashStyle)value;

    public static SyncFillPatternType ToSyncGantt(this ConfigFillPatternType value)
        => (SyncFillPatternType)value;

    public static SyncNonWorkingDisplayMode ToSyncGantt(this ConfigNonWorkingDisplayMode value)
        => (SyncNonWorkingDisplayMode)value;
}
