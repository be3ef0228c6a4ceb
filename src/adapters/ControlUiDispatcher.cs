/*
 * Moves actions onto one control's UI thread: Invoke waits until the action has run there, and
 * Post queues it without waiting.
 */
using System.Windows.Forms;
using SyncPlanLite.ports;

namespace SyncPlanLite.adapters;

/// <summary>컨트롤의 UI 스레드로 동작을 넘기는 통로</summary>
public sealed class ControlUiDispatcher : IUiDispatcher
{
    private readonly Control _control;

    public ControlUiDispatcher(Control control)
    {
        _control = control;
    }

    public bool IsUiThread => !_control.InvokeRequired;

    public void Invoke(Action action)
    {
        if (_control.InvokeRequired)
        {
            _control.Invoke(action);
            return;
        }

        action();
    }

    public void Post(Action action)
    {
        if (_control.IsHandleCreated)
        {
            _control.BeginInvoke(action);
            return;
        }

        // Without a window handle BeginInvoke cannot queue anything, so the action runs at once on
        // the calling thread.
        action();
    }
}
