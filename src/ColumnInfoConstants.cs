/*
 * Looks up ColumnInfo entries by exact, case-sensitive Code in an array or a list. Only Exist
 * accepts a null array and returns false for it; the index lookups return -1 when nothing matches.
 */
using SmartGanttConfiguration.info;

namespace SyncPlanLite
{
    public static class ColumnInfoConstants
    {
        public static bool Exist(ColumnInfo[] columns, string code)
        {
            return columns != null && Array.Exists(columns, c => c.Code == code);
        }

        public static short FindIndex(ColumnInfo[] columns, string code)
        {
            return (short)Array.FindIndex(columns, c => c.Code == code);
        }
        public static short FindIndex(List<ColumnInfo> columns, string code)
        {
            return (short)columns.FindIndex(c => c.Code == code);
        }

        public static ColumnInfo Find(ColumnInfo[] columns, string code)
        {
            return Array.Find(columns, c => c.Code == code);
        }
    }
}
