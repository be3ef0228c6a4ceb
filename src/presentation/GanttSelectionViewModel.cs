/*
 * Keeps the Gantt selection as a parsed numeric id together with a flag that says whether
 * something is selected.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SyncPlanLite.presentation;

/// <summary>
/// ガント上で選択されている Activity を表す。
/// </summary>
public sealed partial class GanttSelectionViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _hasSelection;

    [ObservableProperty]
    private long? _selectedActivityId;

    public void Select(string? activityId)
    {
        // A non-numeric id such as "A1" sets the id to null but HasSelection stays true; only a
        // null argument clears the selection.
        SelectedActivityId = long.TryParse(activityId, out var id) ? id : null;
        HasSelection = activityId != null;
    }
}
