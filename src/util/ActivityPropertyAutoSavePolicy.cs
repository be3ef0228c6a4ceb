/*
 * Pure boolean rules for the activity property grid's auto-save, taking every input as an argument
 * so they can be checked without UI events. ShouldEnableSaveButton reuses ShouldMarkModified. The
 * data-save and selection-change commit checks share CanAutoCommit, and the selection check adds a
 * different-row condition. ShouldProceedWithDataSave decides whether a save continues after a
 * commit attempt.
 */
namespace SyncPlanLite.util
{
    /// <summary>
    /// ActivityPropertyDatagrid의 속성 자동저장 규칙을 UI 이벤트에서 분리한 판정식.
    /// </summary>
    public static class ActivityPropertyAutoSavePolicy
    {
        /// <summary>
        /// Edits count as modifications only in save-on-data-save mode, on an editable grid,
        /// outside monitoring mode; any one of these failing gives false.
        /// </summary>
        public static bool ShouldMarkModified(bool saveOnDataSave, bool editable, bool monitoringMode)
        {
            return saveOnDataSave && editable && !monitoringMode;
        }
        /// <summary>
        /// A pending edit is committable only when an edit buffer exists, the grid is in update
        /// mode and the value is dirty.
        /// </summary>
        public static bool HasCommittablePendingEdit(bool hasEditBuffer, bool isUpdate, bool dirty)
        {
            return hasEditBuffer && isUpdate && dirty;
        }
        /// <summary>
        /// Changes raised while the grid is being populated are not user edits, even in update
        /// mode.
        /// </summary>
        public static bool IsUserEdit(bool isUpdate, bool populating)
        {
            return isUpdate && !populating;
        }
        public static bool ShouldEnableSaveButton(bool modelDirty, bool saveOnDataSave,
                                                 bool hasUncommittedEditorInput, bool editable,
                                                 bool monitoringMode)
        {
            // Example: modelDirty false, uncommitted input true, saveOnDataSave true, editable
            // true, monitoring false gives true; the same inputs with monitoring true give false.
            return modelDirty ||
                   (hasUncommittedEditorInput && ShouldMarkModified(saveOnDataSave, editable,
                                                                    monitoringMode));
        }
        public static bool ShouldCommitOnDataSave(bool saveOnDataSave, bool hasPendingEdit,
                                                  bool editable, bool monitoringMode)
        {
            return CanAutoCommit(saveOnDataSave, hasPendingEdit, editable, monitoringMode);
        }
        public static bool ShouldCommitOnSelectionChange(bool saveOnDataSave, bool hasPendingEdit,
                                                         bool editable, bool monitoringMode,
                                                         long editingActivityId,
                                                         long targetActivityId)
        {
            // Selecting the row that is already being edited (equal ids) never triggers a commit.
            return CanAutoCommit(saveOnDataSave, hasPendingEdit, editable, monitoringMode) &&
                   editingActivityId != targetActivityId;
        }
        public static bool ShouldProceedWithDataSave(bool commitAttempted, bool committed,
                                                     bool pendingEditRemains)
        {
            // Blocks the save only when a commit was tried, failed, and the edit is still pending;
            // example: attempted true, committed false, remains true gives false, but remains
            // false gives true.
            return !commitAttempted || committed || !pendingEditRemains;
        }
        public static bool ShouldDiscardUncommittableEdit(bool saveOnDataSave)
        {
            // The result follows the save-on-data-save mode alone.
            return saveOnDataSave;
        }

        private static bool CanAutoCommit(bool saveOnDataSave, bool hasPendingEdit,
                                          bool editable, bool monitoringMode)
        {
            return saveOnDataSave && hasPendingEdit && editable && !monitoringMode;
        }
    }
}
