using SmartGanttConfiguration.system;

namespace SyncPlanLite.util;

/// <summary>
/// How a highlight condition picks its criterion.
/// </summary>
public static class HighlightConditionRules
{
    /// <summary>
    /// A non-empty CriterionValue is compared in place of the criterion column (constant mode);
    /// an empty one counts as absent, as in HighlightCriterion.Resolve.
    /// </summary>
    public static bool UsesConstantComparison(HighlightConditionInfo info) =>
        !string.IsNullOrEmpty(info?.CriterionValue);
}
