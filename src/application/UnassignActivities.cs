using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.application;

/// <summary>
/// 활동 과정에서 배정 해제 데이터 생성 처리
/// </summary>
/// <param name="Activities"></param>
/// <param name="Created"></param>
/// <param name="Target"></param>
public sealed record UnassignActivities(
    List<Activity> Activities,
    bool Created = false,
    ActivityTimeSlot? Target = null
) : IUndoableRequest;
