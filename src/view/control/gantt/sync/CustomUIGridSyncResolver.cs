using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Groups filter and highlight rules by source grid, then by target grid, and turns a filter
    /// rule plus a bound value into a DevExpress filter string.
    /// </summary>
    public static class CustomUIGridSyncResolver
    {
        /// <summary>
        /// GridControl 별로 분류된 FilterConditionInfo를 추출합니다.
        /// Key 1: Criterion Grid 이름(소스 데이터), Key 2: Target Grid 이름(대상 화면)
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<FilterConditionInfo>>> MergeFilterings(IEnumerable<FilterConditionInfo> filterings)
            => MergeByGrid(filterings, f => f.CriterionGrid, f => f.TargetGrid);

        /// <summary>
        /// GridControl 별로 분류된 HighlightConditionInfo를 추출합니다.
        /// Key 1: Criterion Grid 이름(소스 데이터), Key 2: Target Grid 이름(대상 화면)
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>> MergeColorings(IEnumerable<HighlightConditionInfo> colorings)
            => MergeByGrid(colorings, h => h.CriterionGrid, h => h.TargetGrid);

        private static Dictionary<string, Dictionary<string, List<T>>> MergeByGrid<T>(
            IEnumerable<T> items,
            Func<T, string> criterionGrid,
            Func<T, string> targetGrid)
        {
            // An empty input gives an empty map. Rules with the same source and target keep their
            // input order in one list.
            var resultMap = new Dictionary<string, Dictionary<string, List<T>>>();

            foreach (var item in items)
            {
                string sourceGridName = criterionGrid(item);
                string targetGridName = targetGrid(item);

                // A null grid name throws here, because Dictionary keys cannot be null.
                if (!resultMap.TryGetValue(sourceGridName, out var innerMap))
                {
                    innerMap = new Dictionary<string, List<T>>();
                    resultMap[sourceGridName] = innerMap;
                }

                if (!innerMap.TryGetValue(targetGridName, out var list))
                {
                    list = [];
                    innerMap[targetGridName] = list;
                }
                list.Add(item);
            }

            return resultMap;
        }

        /// <summary>
        /// FilterConditionInfo(설정값)와 실제 바인딩된 텍스트 값(object)을 합쳐
        /// DevExpress 필터 조건 문자열을 생성합니다.
        /// </summary>
        /// <param name="info">필터 설정</param>
        /// <param name="value">도메인 객체에서 꺼내온 실제 값</param>
        public static string BuildFilterExpression(FilterConditionInfo info, object value)
        {
            // The operator is compared ignoring case but is written to the output as given. A
            // value of "A, B" becomes ('A', 'B').
            if (info.Operator.Equals("IN", System.StringComparison.OrdinalIgnoreCase)
                || info.Operator.Equals("NOT IN", System.StringComparison.OrdinalIgnoreCase))
            {
                // [Column] IN ('Complete', 'Ready')
                var quotedValues = value?.ToString()?.Split(',')
                    .Select(v => $"'{v.Trim().Replace("'", "''")}'");
                // A null value gives an empty list, such as "[Col] IN ()". Single quotes are
                // doubled so a value like O'Neil stays inside its literal.
                string joined = string.Join(", ", quotedValues ?? Enumerable.Empty<string>());
                return $"[{info.TargetColumn}] {info.Operator} ({joined})";
            }

            // 일반 비교: [Column] = 'Value' 또는 [Column] LIKE '%Value%'
            return $"[{info.TargetColumn}] {info.Operator} '{value?.ToString()?.Replace("'", "''")}'";
        }
    }
}
