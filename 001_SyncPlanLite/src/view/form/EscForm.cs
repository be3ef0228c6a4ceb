using System.Windows.Forms;
using DevExpress.XtraEditors;
using NLog;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form;

/// <summary>
/// Base of the program's dialogs: the Esc key closes the form with DialogResult.Cancel. The
/// derived forms keep their text extender (captions and messages) in _textExtender and log
/// through _log.
/// </summary>
public class EscForm : XtraForm
{
    protected static readonly Logger _log = NLog.LogManager.GetCurrentClassLogger();

    protected ControlTextExtender _textExtender;

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            DialogResult = DialogResult.Cancel;
            Close();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }
}
