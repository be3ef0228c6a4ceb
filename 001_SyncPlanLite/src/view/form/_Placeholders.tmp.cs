// TEMPORARY, not committed
namespace SyncPlanLite.view.form {
public class ScheduleForm : EscForm { public ScheduleForm(SyncPlanLite.SmartGanttForm f, bool w){} public event System.ComponentModel.RunWorkerCompletedEventHandler EngineWorkerRunWorkerCompleted; public bool Result {get;set;} public bool Reschedule()=>false; }
public class ResourceBreakEditForm : EscForm { public ResourceBreakEditForm(params object[] a){} }
public class DMSelectLocalConfigForm : EscForm { public DMSelectLocalConfigForm(params object[] a){} }
public class DMSelectAlphaVersionForm : EscForm { public DMSelectAlphaVersionForm(params object[] a){} }
}
