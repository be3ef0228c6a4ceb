/*
 * Guard-stage behavior whose Before decides whether a request may run. Its After does nothing.
 */
using SyncPlanLite.ports;

namespace SyncPlanLite.application
{
    /// <summary>
    /// <see cref="IUndoableRequest"/>의 선행 조건 — 관제 모드이거나 편집 권한이 없으면
    /// 안내를 띄우고 차단한다.
    ///
    /// 그 밖의 요청에는 적용하지 않는다.
    /// </summary>
    public sealed class EditGuardBehavior : ICommandBehavior
    {
        private readonly IPlanSession _session;
        private readonly IDialogService _dialog;

        public EditGuardBehavior(IPlanSession session, IDialogService dialog)
        {
            _session = session;
            _dialog = dialog;
        }

        public CommandStage Stage => CommandStage.Guard;

        public bool Before(IRequest request)
        {
            // Returning true lets the dispatcher move on to the next behavior.
            if (request is not IUndoableRequest) return true;

            // Monitoring mode is checked first, so its message is shown even when the plan is also
            // not editable.
            if (_session.MonitoringMode)
            {
                _dialog.Info("MonitoringModeNotEditing");
                return false;
            }

            if (!_session.IsEditable)
            {
                _dialog.Info("NotEditableMsg");
                return false;
            }

            return true;
        }

        public void After(IRequest request, CommandResult result) { }
    }
}
