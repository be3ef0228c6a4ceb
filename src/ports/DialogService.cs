global using DialogAnswer = System.Windows.Forms.DialogResult;
global using DialogButtons = System.Windows.Forms.MessageBoxButtons;
global using DialogIcon = System.Windows.Forms.MessageBoxIcon;

namespace SyncPlanLite.ports
{
    /// <summary>
    /// Message boxes whose text and caption are looked up by text id.
    /// </summary>
    public interface IDialogService
    {
        DialogAnswer Show(string textId, string captionId, DialogButtons buttons, DialogIcon icon,
            bool doNotShowCheckbox = false, object[] args = null);
        DialogAnswer ShowError(string textId, string exceptionMessage = "", string captionId = "Error",
            bool doNotShowCheckbox = false);
        /// <summary>
        /// Shows the text and caption as given.
        /// </summary>
        DialogAnswer ShowText(string text, string caption, DialogButtons buttons, DialogIcon icon);
        bool ConfirmResourceAssignment();
    }

    /// <summary>
    /// Popup notifications; the arguments are text ids.
    /// </summary>
    public interface INotificationService
    {
        void Information(string contentTextId);
        void Warning(string contentTextId, string body2TextId = "");
        void Error(string contentTextId);
        void RefreshCompleted(string gridId, string gridName, int rowCount);
        void SaveCompleted(string gridId, string gridName, int affected);
    }
}
