/*
 * Wraps a ResizeReadOnlyActivityRightX request built once from the activity, resource code, new
 * start, end and teardown end, fixed flag and refresh flag, where refresh defaults to true. Run
 * passes it to the form's HandleRequest, while the IRequestCommand members expose and send the
 * same instance through a dispatcher.
 */
using System;
using SyncPlanLite.application;
using SyncPlanLite.entity;

namespace SyncPlanLite.command
{
    /// <summary>
    /// 읽기 전용 활동(투입/생산) 우측 조절 커맨드(Undo/Redo 대상).
    /// </summary>
    public class ReadOnlyActivityResizeRightXCommand : UndoableCommand, IRequestCommand
    {
        private readonly ResizeReadOnlyActivityRightX _request;

        public ReadOnlyActivityResizeRightXCommand(SyncPlanLite.SmartGanttForm form, Activity activity, string resourceCode, DateTime newStart, DateTime newEnd, DateTime teardownEnd, bool isFixed, bool refresh = true)
            : base(form)
        {
            _request = new ResizeReadOnlyActivityRightX(activity, resourceCode, newStart, newEnd, teardownEnd, isFixed, refresh);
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
