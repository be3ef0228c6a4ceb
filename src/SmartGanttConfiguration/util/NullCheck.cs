namespace SmartGanttConfiguration.util;

public static class NullCheck
{
    /// <summary>
    /// True when none of the values is null.
    /// </summary>
    public static bool ObjectNotNull(params object[] values) => values != null && values.All(v => v != null);
}
