/*
 * Rewrites DevExpress grid filter criteria so that a Contains condition whose text includes %
 * becomes a LIKE comparison. AttachAll walks a control tree and hooks SubstituteFilter on every
 * column view of every GridControl it finds. Each time a view substitutes its filter, the criteria
 * tree is rebuilt with the matching Contains nodes replaced.
 */
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using WFControl = System.Windows.Forms.Control;

namespace SyncPlanLite.util;

/// <summary>
/// DevExpress 그리드 필터의 Contains 조건에서 사용자가 입력한 % 를 와일드카드로 취급한다.
/// SubstituteFilter에서 % 를 포함한 Contains 조각을 LIKE 비교(BinaryOperator)로 승격한다.
/// </summary>
public static class GridWildcardFilter
{
    public static void AttachAll(WFControl root)
    {
        if (root is GridControl gc)
        {
            foreach (ColumnView v in gc.Views.OfType<ColumnView>())
            {
                Attach(v);
            }
        }

        foreach (WFControl child in root.Controls)
        {
            AttachAll(child);
        }
    }

    public static void Attach(ColumnView view)
    {
        // Unsubscribing first means a view attached twice, for example through repeated AttachAll
        // calls, ends up with one handler.
        view.SubstituteFilter -= OnSubstituteFilter;
        view.SubstituteFilter += OnSubstituteFilter;
    }

    private static void OnSubstituteFilter(object? sender, SubstituteFilterEventArgs e)
    {
        e.Filter = PromoteWildcardsToLike(e.Filter);
    }

    public static CriteriaOperator? PromoteWildcardsToLike(CriteriaOperator? criteria)
    {
        if (criteria is null)
        {
            return null;
        }

        // Only group nodes, NOT nodes and other unary nodes are descended into. Any other node is
        // returned unchanged, including a Contains without %, so a Contains nested inside such a
        // node is not rewritten.
        switch (criteria)
        {
            case GroupOperator group:
                return new GroupOperator(
                    group.OperatorType,
                    group.Operands.Select(PromoteWildcardsToLike));

            case NotOperator not:
                return new NotOperator(PromoteWildcardsToLike(not.Operand));

            case UnaryOperator unary:
                return new UnaryOperator(unary.OperatorType, PromoteWildcardsToLike(unary.Operand));

            // For example, Contains([Name], 'ab%c') becomes [Name] LIKE the pattern that
            // WildcardPattern.Surround builds from 'ab%c'.
            case FunctionOperator func when IsWildcardContains(func, out string pattern):
                return new BinaryOperator(
                    func.Operands[0],
                    new OperandValue(WildcardPattern.Surround(pattern)),
                    BinaryOperatorType.Like);

            default:
                return criteria;
        }
    }

    private static bool IsWildcardContains(FunctionOperator func, out string pattern)
    {
        pattern = string.Empty;

        // Only the two-operand form whose second operand is a constant string qualifies; a column
        // or expression on the right side is left alone.
        if (func.OperatorType != FunctionOperatorType.Contains || func.Operands.Count != 2)
        {
            return false;
        }

        if (func.Operands[1] is not OperandValue { Value: string p })
        {
            return false;
        }

        if (!p.Contains('%'))
        {
            return false;
        }

        pattern = p;
        return true;
    }
}
