// TEMPORARY, not committed
namespace SyncPlanLite.view.form {
public class DMSelectLocalConfigForm : EscForm { public DMSelectLocalConfigForm(params object[] a){} }
public class DMSelectAlphaVersionForm : EscForm { public DMSelectAlphaVersionForm(params object[] a){} }
}
