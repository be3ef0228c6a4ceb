using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.system;
using System.Drawing;

namespace SyncPlanLite.util {
    // 다른 그리드(또는 Activity)에서 고른 기준값과 대상 그리드 행의 TargetColumn을 비교해 배경색을 칠한다
    public static class CrossGridHighlight {
        /// <summary>
        /// The row's TargetColumn value is compared against the criterion value taken from the other
        /// grid's selection, in that order, as GanttInfoGridPanel's cross-grid highlight and the
        /// cross-grid filter ("[TargetColumn] Operator 'criterion'") do. Rows with a null value stay unstyled.
        /// </summary>
        public static void Apply(GridView gridView, RowStyleEventArgs e, HighlightConditionInfo info, object criterionValue) {
            object targetColumnValue = gridView.GetRowCellValue(e.RowHandle, info.TargetColumn);
            if (targetColumnValue == null) return;
            if (!Comparator.Evaluate(targetColumnValue, info.Operator, criterionValue)) return;
            e.Appearance.BackColor = info.Color;
            e.Appearance.BackColor2 = Color.White;
        }
    }
}
