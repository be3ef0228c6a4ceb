using SyncPlanLite.application;

namespace SyncPlanLite.command;

/// <summary>
/// 요청 단일 경로용 명령. 명령이 자기 요청을 가지고
/// 디스패처 → 핸들러가 처리한다.
/// </summary>
internal interface IRequestCommand
{
    /// <summary>
    /// The request carried by the command is undoable, so sending it can be reversed.
    /// </summary>
    IUndoableRequest Request { get; }

    /// <summary>
    /// Sending goes through the dispatcher, which hands the request to its handler.
    /// </summary>
    CommandResult Send(ICommandDispatcher dispatcher);
}
