// TEMPORARY, not committed
namespace SyncPlanLite.view.form {
public class ScenarioForm : EscForm { public ScenarioForm(SyncPlanLite.viewmodel.GanttModel m, SyncPlanLite.util.ControlTextExtender t, SmartGanttConfiguration.SystemConfiguration s){} public SyncPlanLite.entity.Scenario SelectScenario {get;set;} }
public class ScheduleForm : EscForm { public ScheduleForm(SyncPlanLite.SmartGanttForm f, bool w){} public event System.ComponentModel.RunWorkerCompletedEventHandler EngineWorkerRunWorkerCompleted; public bool Result {get;set;} public bool Reschedule()=>false; }
public class ResourceBreakEditForm : EscForm { public ResourceBreakEditForm(params object[] a){} public System.Collections.Generic.List<string> UpdateResources; public System.Collections.Generic.List<SyncPlanLite.entity.ResourceBreak> GetEditNonWorkIntervals(System.Collections.Generic.List<SyncPlanLite.entity.ResourceBreak> l)=>l; }
public class DMSelectLocalConfigForm : EscForm { public DMSelectLocalConfigForm(params object[] a){} public string LocalSystemConfigurationFileName; }
public class DMSelectAlphaVersionForm : EscForm { public DMSelectAlphaVersionForm(params object[] a){} public string AlphaVersionName; }
}
