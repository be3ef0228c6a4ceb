/*
 * Lists how one period can sit relative to another, ordered from lying after the argument to lying
 * before it.
 */
namespace SyncPlanLite.util
{
    /// <summary>Period 同士の位置関係。</summary>
    public enum PeriodRelation
    {
        /// <summary>自身が引数の後にある</summary>
        After,
        StartTouching,
        StartInside,
        InsideStartTouching,
        EnclosingStartTouching,
        /// <summary>引数を包含している</summary>
        Enclosing,
        EnclosingEndTouching,
        /// <summary>区間が一致する</summary>
        ExactMatch,
        /// <summary>引数に内包されている</summary>
        Inside,
        InsideEndTouching,
        EndInside,
        EndTouching,
        Before,
        /// <summary>
        /// None comes last with value 13, after every positional case.
        /// </summary>
        None
    }
}
