using DevExpress.Data;

namespace SmartGanttConfiguration.info
{
    public static class SummaryInfoExtensions
    {
        /// <summary>
        /// 설정의 요약 종류 문자열을 DevExpress 요약 종류로 바꾼다. 알 수 없는 값은 None.
        /// </summary>
        public static SummaryItemType GetSummaryType(this SummaryInfo info)
        {
            // Matching is exact and case-sensitive, so "sum" maps to None.
            return info.Type switch
            {
                "Count" => SummaryItemType.Count,
                "Sum" => SummaryItemType.Sum,
                "Min" => SummaryItemType.Min,
                "Max" => SummaryItemType.Max,
                "Average" => SummaryItemType.Average,
                "None" => SummaryItemType.None,
                _ => SummaryItemType.None
            };
        }

        /// <summary>
        /// 설정의 요약 방식 문자열을 DevExpress 요약 방식으로 바꾼다. 알 수 없는 값은 AllRows.
        /// </summary>
        public static SummaryMode GetSummaryMode(this SummaryInfo info)
        {
            // Matching is exact and case-sensitive. Null or unknown text maps to AllRows.
            return info.Mode switch
            {
                "AllRows" => SummaryMode.AllRows,
                "Selection" => SummaryMode.Selection,
                "Mixed" => SummaryMode.Mixed,
                _ => SummaryMode.AllRows
            };
        }
    }
}
