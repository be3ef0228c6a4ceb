using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.presentation;

/// <summary>
/// 활동 속성 표출 요청 이벤트 인자.
/// </summary>
public sealed class ActivityShowRequestedEventArgs : EventArgs
{
    public ActivityShowRequestedEventArgs(Activity activity)
    {
        // The activity is stored as given, with no null check.
        Activity = activity;
    }

    public Activity Activity { get; }
}
