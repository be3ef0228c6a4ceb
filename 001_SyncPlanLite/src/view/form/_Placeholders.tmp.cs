// TEMPORARY, not committed
namespace SyncPlanLite.view.form {
public class ResourceBreakEditForm : EscForm { public ResourceBreakEditForm(params object[] a){} }
public class DMSelectLocalConfigForm : EscForm { public DMSelectLocalConfigForm(params object[] a){} }
public class DMSelectAlphaVersionForm : EscForm { public DMSelectAlphaVersionForm(params object[] a){} }
}
