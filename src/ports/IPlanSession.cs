/*
 * Exposes a plan session's shared state: the Gantt model, system and user configuration,
 * notification and dialog services, and edit-mode flags, plus a way to mark the plan modified.
 */
using SmartGanttConfiguration;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.ports
{
    public interface IPlanSession
    {
        GanttModel Model { get; }
        SystemConfiguration SystemConfig { get; }
        UserConfiguration UserConfig { get; }
        INotificationService Notifications { get; }
        IDialogService Dialogs { get; }

        bool IsEditable { get; }
        bool MonitoringMode { get; }
        bool AutoFixedOnEdit { get; }
        bool AutoFixedOnFixStartTime { get; }
        bool ActivityFixedEndTime { get; }

        void SetModified(bool modified);
    }
}
