/*
 * Resolves the handler for a request from the service provider and runs it between the registered
 * behaviors, sorted by stage. Before is called on each behavior until one refuses, Started once
 * the handler has been invoked, and After with the result. An AsyncLocal scope marks the current
 * async flow as inside a dispatch. A send made while another is running is reported through
 * onNested but still runs normally.
 */
using Microsoft.Extensions.DependencyInjection;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 요청을 처리기로 보내고, 등록된 동작(차단·기록·알림)을 단계 순서대로 앞뒤에 부른다.
    /// 진입 요청(<see cref="IEntryRequest"/>)은 동작을 거치지 않고 처리기로 바로 간다.
    /// </summary>
    public sealed class CommandDispatcher : ICommandDispatcher
    {
        private readonly IServiceProvider _services;
        private readonly Action<IRequest>? _onNested;
        /// <summary>
        /// Each async flow sees the scope that it or its caller entered, and Exit restores the
        /// previous scope on the way out.
        /// </summary>
        private static readonly AsyncLocal<Scope?> Current = new();

        private sealed class Scope
        {
            /// <summary>
            /// Exit clears this flag because child tasks started during a dispatch keep a reference
            /// to the scope object. Once that dispatch has ended, IsSending must read false for
            /// them.
            /// </summary>
            public bool Open = true;
        }

        /// <param name="onNested">
        /// 다른 발송이 아직 진행 중일 때 새 요청이 발송되면 부른다.
        /// </param>
        public CommandDispatcher(IServiceProvider services, Action<IRequest>? onNested = null)
        {
            _services = services;
            _onNested = onNested;
        }

        public bool IsSending
        {
            get
            {
                var scope = Current.Value;
                return scope is { Open: true };
            }
        }

        public CommandResult Send<TRequest>(TRequest request) where TRequest : IRequest
        {
            // The handler is resolved before anything else, so a missing handler throws without
            // touching the behaviors or the scope.
            var handler = _services.GetRequiredService<ICommandHandler<TRequest>>();
            if (request is IEntryRequest) return handler.Handle(request);

            if (IsSending) _onNested?.Invoke(request);

            var behaviors = Behaviors();
            var scope = Enter(out var previous);
            try
            {
                // A refusal skips the remaining Before calls and every Started and After call, and
                // Blocked is returned.
                if (!Before(behaviors, request)) return CommandResult.Blocked;
                CommandResult result;
                // Started runs even if the handler throws, while After runs only when the handler
                // returns.
                try { result = handler.Handle(request); }
                finally { Started(behaviors, request); }
                After(behaviors, request, result);
                return result;
            }
            finally { Exit(scope, previous); }
        }

        /// <summary>
        /// 비동기 처리기가 있으면 그것으로, 없으면 동기 처리기로 실행한다. 실행을 시작한 뒤
        /// 동작의 시작 알림을 부르고, 완료를 기다린 뒤 뒤처리를 부른다.
        /// </summary>
        public async Task<CommandResult> SendAsync<TRequest>(TRequest request) where TRequest : IRequest
        {
            var asyncHandler = _services.GetService<IAsyncCommandHandler<TRequest>>();
            Func<Task<CommandResult>> run = asyncHandler is not null
                ? () => asyncHandler.HandleAsync(request)
                : () => Task.FromResult(_services.GetRequiredService<ICommandHandler<TRequest>>().Handle(request));

            // Entry requests skip the nesting check, the behaviors and the scope.
            if (request is IEntryRequest) return await run();

            if (IsSending) _onNested?.Invoke(request);

            var behaviors = Behaviors();
            var scope = Enter(out var previous);
            try
            {
                if (!Before(behaviors, request)) return CommandResult.Blocked;
                Task<CommandResult> pending;
                // Started runs as soon as run has returned its task and before that task is
                // awaited, so it can come before an asynchronous handler finishes. A faulted task
                // skips After.
                try { pending = run(); }
                finally { Started(behaviors, request); }
                var result = await pending;
                After(behaviors, request, result);
                return result;
            }
            finally { Exit(scope, previous); }
        }

        private List<ICommandBehavior> Behaviors()
        {
            // OrderBy is stable, so behaviors in the same stage keep their registration order.
            return _services.GetServices<ICommandBehavior>()
                            .OrderBy(behavior => behavior.Stage)
                            .ToList();
        }

        private static bool Before(List<ICommandBehavior> behaviors, IRequest request)
        {
            foreach (var behavior in behaviors)
                if (!behavior.Before(request)) return false;
            return true;
        }

        private static void Started(List<ICommandBehavior> behaviors, IRequest request)
        {
            foreach (var behavior in behaviors) behavior.Started(request);
        }

        private static void After(List<ICommandBehavior> behaviors, IRequest request, CommandResult result)
        {
            foreach (var behavior in behaviors) behavior.After(request, result);
        }

        private static Scope Enter(out Scope? previous)
        {
            previous = Current.Value;
            var scope = new Scope();
            Current.Value = scope;
            return scope;
        }

        private static void Exit(Scope scope, Scope? previous)
        {
            scope.Open = false;
            Current.Value = previous;
        }
    }
}
