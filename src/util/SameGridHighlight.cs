/*
 * Colors a grid row during row styling when a condition on its cells holds. Apply reads the target
 * cell, and the criterion cell unless the condition compares against a constant, then asks
 * Matches. Matches picks the comparison: unary operators test the target alone, others compare the
 * criterion cell or the constant CriterionValue with the target.
 */
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using SmartGanttConfiguration.system;
using System.Drawing;

namespace SyncPlanLite.util {
    // 같은 그리드 안에서 Info의 CriterionColumn과 TargetColumn을 비교해 배경색을 칠한다
    public static class SameGridHighlight {
        public static void Apply(GridView gridView, RowStyleEventArgs e, HighlightConditionInfo info) {
            // Negative row handles are not data rows, so they are left unstyled.
            if (e.RowHandle < 0) return;

            object criterionColumnValue = HighlightConditionRules.UsesConstantComparison(info)
                ? null
                : gridView.GetRowCellValue(e.RowHandle, info.CriterionColumn);
            object targetColumnValue = gridView.GetRowCellValue(e.RowHandle, info.TargetColumn);

            if (!Matches(info, criterionColumnValue, targetColumnValue)) return;
            e.Appearance.BackColor = info.Color;
            e.Appearance.BackColor2 = Color.White;
        }

        public static bool Matches(HighlightConditionInfo info, object criterionColumnValue, object targetColumnValue) {
            // With no target column or an operator Comparator does not support, the row never
            // matches.
            if (string.IsNullOrEmpty(info.TargetColumn)) return false;
            if (!Comparator.Supports(info.Operator)) return false;

            if (Comparator.IsUnary(info.Operator)) {
                return Comparator.Evaluate(targetColumnValue, info.Operator, null);
            }

            if (!HighlightConditionRules.UsesConstantComparison(info)) {
                return Comparator.Evaluate(criterionColumnValue, info.Operator, targetColumnValue);
            }

            return Comparator.Evaluate(info.CriterionValue, info.Operator, targetColumnValue);
        }
    }
}
