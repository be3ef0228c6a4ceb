using SyncGantt.Models;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// 先行順序付け係数（先行工程・後続工程の数値 ID）→ 汎用ガント依存（タスク Id）の基本値変換。
/// </summary>
public sealed class PrecedenceToTaskDependencyMapper
{
    /// <summary>
    /// 先行順序付け係数 1 件を、<paramref name="idMap"/> を通じて解決した汎用ガントのタスク Id へ変換する。
    /// 先行工程または後続工程の ID がマップに無い場合は <c>null</c>。
    /// </summary>
    /// <param name="precedence">係数（元工程間）。</param>
    /// <param name="idMap">工程 ID マップ。</param>
    /// <returns>依存情報、またはスキップ時は <c>null</c>。</returns>
    /// <exception cref="ArgumentNullException"><paramref name="precedence"/> または <paramref name="idMap"/> が <c>null</c>。</exception>
    public TaskDependency? TryProject(Precedence precedence, ActivityIdMap idMap)
    {
        // Null arguments throw, but an id that cannot be resolved returns null instead, so callers
        // can skip that link.
        if (precedence == null) throw new ArgumentNullException(nameof(precedence));
        if (idMap == null) throw new ArgumentNullException(nameof(idMap));

        // ID を解決できない依存は無視する。
        if (!idMap.TryGetTaskId(precedence.PrecedingActivityId, out var predecessorId)
            || !idMap.TryGetTaskId(precedence.FollowingActivityId, out var successorId))
        {
            // Both ends must be mapped. A link is dropped if either activity is not in the chart.
            return null;
        }

        // Here both ids are already resolved, so the dependency is always built.
        return Project(precedence, predecessorId, successorId);
    }

    /// <summary>
    /// 先行順序付け係数 1 件を、解決済みの汎用ガント Id の組へ変換する。
    /// </summary>
    /// <param name="precedence">係数（元工程間）。<see cref="Precedence.MoveTime"/> を遅延時間へ変換する。</param>
    /// <param name="predecessorId">汎用ガント側の先行工程 Id（解決済み）。</param>
    /// <param name="successorId">汎用ガント側の後続工程 Id（解決済み）。</param>
    public TaskDependency Project(Precedence precedence, int predecessorId, int successorId)
    {
        if (precedence == null) throw new ArgumentNullException(nameof(precedence));
        return new TaskDependency
        {
            PredecessorId = predecessorId,
            SuccessorId = successorId,
            Type = PrecedenceDependencyConvert.ToDependencyType(precedence.LinkRelationType),
            LagHours = PrecedenceDependencyConvert.MoveTimeToLagHours(precedence.MoveTime),
            IsViolated = precedence.IsViolation
        };
    }
}
