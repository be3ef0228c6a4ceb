using System.Windows.Forms;
using DevExpress.XtraEditors;
using NLog;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form;

/// <summary>
/// Base of the program's dialogs: the Esc key closes the form with DialogResult.Cancel. The
/// derived forms keep their text extender (captions and messages) in _textExtender and log
/// through _log, named after the type given to the constructor (else the form's own type).
/// </summary>
public class EscForm : XtraForm
{
    protected readonly Logger _log;

    protected ControlTextExtender _textExtender;

    public EscForm() : this(null)
    {
    }

    public EscForm(Type loggerType)
    {
        _log = NLog.LogManager.GetLogger((loggerType ?? GetType()).FullName);
    }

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
