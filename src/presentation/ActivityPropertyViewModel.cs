using System;
using CommunityToolkit.Mvvm.ComponentModel;
using SyncPlanLite.entity;

namespace SyncPlanLite.presentation;

/// <summary>
/// ActivityProperty 표출 창의 뷰모델.
/// 표출 상태(가시성·마지막 표출 활동)는 평범한 프로퍼티로 두고,
/// 표출 활동은 <see cref="ShowRequested"/> 이벤트로 알린다.
/// </summary>
public sealed partial class ActivityPropertyViewModel : ObservableObject
{
    /// <summary>표출 활동 전달.</summary>
    public event EventHandler<ActivityShowRequestedEventArgs> ShowRequested;

    /// <summary>
    /// Visibility is not changed by Show or MarkShown; the caller sets it.
    /// </summary>
    [ObservableProperty]
    private bool _isVisible;

    /// <summary>마지막으로 표출한 활동의 Id.</summary>
    [ObservableProperty]
    private long? _shownActivityId;

    /// <summary>활동 속성을 표출 요청한다.</summary>
    public void Show(Activity activity)
    {
        // Raising does not record the activity as shown; the handler must call MarkShown
        // afterwards. With no subscriber the request is dropped.
        ShowRequested?.Invoke(this, new ActivityShowRequestedEventArgs(activity));
    }

    /// <summary>해당 활동을 마지막 표출로 기록한다.</summary>
    public void MarkShown(long? activityId)
    {
        // Null clears the record, so nothing counts as shown.
        ShownActivityId = activityId;
    }
}
