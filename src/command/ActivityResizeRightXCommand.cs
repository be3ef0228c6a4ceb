/*
 * Wraps a ResizeActivityRightX request that is built once in the constructor. Run hands it to the
 * form's HandleRequest, and the IRequestCommand members expose and send that same instance to a
 * dispatcher, so both paths act on one request object.
 */
using SyncPlanLite.application;
using SyncPlanLite.entity;

namespace SyncPlanLite.command
{
    /// <summary>
    /// 활동 우측 조절 커맨드(Undo/Redo 대상).
    /// </summary>
    public class ActivityResizeRightXCommand : UndoableCommand, IRequestCommand
    {
        private readonly ResizeActivityRightX _request;

        public ActivityResizeRightXCommand(SyncPlanLite.SmartGanttForm form, Activity activity, Activity source)
            : base(form)
        {
            _request = new ResizeActivityRightX(activity, source);
        }

        IUndoableRequest IRequestCommand.Request => _request;

        CommandResult IRequestCommand.Send(ICommandDispatcher dispatcher)
        {
            return dispatcher.Send(_request);
        }

        public override bool Run()
        {
            return GanttForm.HandleRequest(_request);
        }
    }
}
