namespace SyncPlanLite.util
{
    /// <summary>
    /// 문자열 도우미
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// A value with a comma is put in double quotes, as the Gantt's map entries and filters keep
        /// such values; others stay as they are (null too).
        /// </summary>
        public static string AddQuotesIfContainsComma(string value) =>
            value != null && value.Contains(',') ? $"\"{value}\"" : value;
    }
}
