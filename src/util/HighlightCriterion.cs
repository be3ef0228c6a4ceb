/*
 * Returns the explicit criterion text when it is non-empty, otherwise the column value, which may
 * be null.
 */
namespace SyncPlanLite.util;

public static class HighlightCriterion
{
    public static object? Resolve(string? criterionValue, object? criterionColumnValue)
    {
        if (!string.IsNullOrEmpty(criterionValue))
        {
            return criterionValue;
        }

        return criterionColumnValue;
    }
}
