/*
 * Publishes an UndoStackChanged message carrying the history's CanUndo and CanRedo values after
 * each request that reaches After. It also publishes at Started for plain requests, whose history
 * has just been cleared.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace SyncPlanLite.application
{
    public sealed class UndoStackChangedBehavior : AfterCommandBehavior
    {
        private readonly Func<UndoHistory> _history;
        private readonly IMessenger _messenger;

        public UndoStackChangedBehavior(Func<UndoHistory> history, IMessenger messenger)
        {
            _history = history;
            _messenger = messenger;
        }

        public override CommandStage Stage => CommandStage.After;

        // 편집이 아닌 요청은 실행 취소 기록이 비워지므로 그 상태를 알린다.
        public override void Started(IRequest request)
        {
            // The message reflects the cleared history only if UndoBehavior's Started has already
            // run, and that depends on the order of the stages.
            if (UndoBehavior.IsPlainRequest(request)) Publish(_history(), _messenger);
        }

        public override void After(IRequest request, CommandResult result)
            => Publish(_history(), _messenger);

        /// <summary>
        /// Reads both flags at the time of the call, so callers outside the dispatcher can also
        /// publish the current state.
        /// </summary>
        public static void Publish(UndoHistory history, IMessenger messenger)
            => messenger.Send(new UndoStackChanged(history.CanUndo, history.CanRedo));
    }
}
