/*
 * Exposes two bindable flags, visibility and filter state, each raising property-change
 * notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SyncPlanLite.presentation;

public sealed partial class ActivityGridViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _isVisible;

    [ObservableProperty]
    private bool _isFilterOn;
}
