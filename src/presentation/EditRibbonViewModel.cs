/*
 * Ribbon edit state for the view: each partial property marked ObservableProperty gets generated
 * change notification, and the class declares itself a recipient of undo-stack-change and
 * pending-property-input messages. Access starts as "RW" and no selection, and the remaining flags
 * start at their default of false or null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SyncPlanLite.application;

namespace SyncPlanLite.presentation
{
    public partial class EditRibbonViewModel : ObservableRecipient,
        IRecipient<UndoStackChanged>, IRecipient<ActivityPropertyInputPending>
    {
        [ObservableProperty]
        public partial bool EditChecked { get; set; }
        [ObservableProperty]
        public partial bool HasSelection { get; set; } = false;
        [ObservableProperty]
        public partial string? SelectedActivityId { get; set; }
        [ObservableProperty]
        public partial bool IsEditable { get; set; }
        [ObservableProperty]
        public partial bool IsModified { get; set; }
        [ObservableProperty]
        public partial bool IsSaving { get; set; }
        [ObservableProperty]
        public partial bool IsRecovering { get; set; }
        [ObservableProperty]
        public partial string Permission { get; set; } = "RW";

    }

}
