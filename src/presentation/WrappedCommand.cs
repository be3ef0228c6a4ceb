using System;
using System.Windows.Input;

namespace SyncPlanLite.presentation;

/// <summary>
/// 다른 명령을 감싼 명령. 실행은 내부 명령의 실행을 <c>execute</c> 콜백에 넘기고,
/// <c>CanExecute</c>는 추가 조건과 내부 명령의 조건을 함께 따진다.
/// <see cref="NotifyCanExecuteChanged"/>로 자기 구독자에게 상태 변화를 알린다.
/// </summary>
public sealed class WrappedCommand : ICommand
{
    private readonly ICommand _inner;
    private readonly Action<Action> _execute;
    private readonly Func<bool> _canExecute;
    private EventHandler _ownChanged;

    public WrappedCommand(ICommand inner, Action<Action> execute, Func<bool> canExecute = null)
    {
        _inner = inner;
        _execute = execute;
        _canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
        add
        {
            // Subscribers are attached to both sources, so they hear the inner command's changes
            // and this wrapper's own notifications; remove must mirror this exactly.
            _inner.CanExecuteChanged += value;
            _ownChanged += value;
        }

        remove
        {
            _inner.CanExecuteChanged -= value;
            _ownChanged -= value;
        }
    }

    public bool CanExecute(object parameter)
    {
        // The extra condition is checked first; when absent it counts as true, and the inner
        // command's condition must also hold.
        return (_canExecute?.Invoke() ?? true) && _inner.CanExecute(parameter);
    }

    public void Execute(object? parameter)
    {
        // The callback receives the inner execution as an action; it may run it, delay it, or skip
        // it.
        _execute(() => _inner.Execute(parameter));
    }

    public void NotifyCanExecuteChanged()
    {
        _ownChanged?.Invoke(this, EventArgs.Empty);
    }
}
