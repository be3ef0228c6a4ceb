using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace SyncPlanLite.view.control.ribbon;

/// <summary>
/// 리본 단추와 <see cref="ICommand"/>를 잇는 결합물.
/// 명령의 실행 가능 상태(<see cref="ICommand.CanExecuteChanged"/>)를 따라 단추의 사용 가능 상태를
/// <c>owner</c>의 UI 스레드에서 갱신한다.
/// </summary>
/// <remarks>
/// <see cref="BindEvent"/>로 연 이벤트는 주인 구성품의 <see cref="Component.Disposed"/>가 오면 스스로 풀린다.
/// </remarks>
internal sealed class RibbonCommandBinder : IDisposable
{
    /// <summary>
    /// BeginInvoke targets this control, so the CanExecuteChanged refresh runs on its UI thread.
    /// </summary>
    private readonly Control _owner;
    private readonly Dictionary<BarItem, Binding> _bindings = new();
    private readonly Dictionary<(Component source, RibbonEvent kind), EventBinding> _events = new();
    /// <summary>
    /// Holds each source whose Disposed event is subscribed, so each source gets only one
    /// OnSourceDisposed handler.
    /// </summary>
    private readonly HashSet<Component> _watched = new();

    public RibbonCommandBinder(Control owner)
    {
        _owner = owner;
    }

    /// <summary>
    /// 이 단추가 명령에 묶여 있는가.
    /// </summary>
    /// <param name="item">물을 단추</param>
    /// <returns>묶여 있으면 true</returns>
    public bool IsBound(BarItem item) => _bindings.ContainsKey(item);

    /// <summary>
    /// 단추에 묶인 명령. 묶인 단추가 아니면 null.
    /// </summary>
    /// <param name="item">묻는 단추</param>
    public ICommand? CommandOf(BarItem item) => _bindings.TryGetValue(item, out var binding) ? binding.Command : null;

    /// <summary>
    /// 명령 단추에 명령을 연결한다.
    /// </summary>
    /// <param name="item">묶을 단추</param>
    /// <param name="command">단추가 실행하는 명령</param>
    public void Bind(BarButtonItem item, ICommand command)
    {
        // Unbinding first means binding the same button again replaces the old command. Without
        // it, Add would throw on the duplicate key and the old handlers would stay attached.
        Unbind(item);

        var binding = new Binding(this, item, command);
        _bindings.Add(item, binding);
        binding.Attach();

        Refresh(item);
    }

    /// <summary>
    /// 명령의 실행 가능 상태와 함께 별도의 규칙 값(<see cref="SetAvailable"/>)을 따르는 단추를 묶는다.
    /// 규칙 값의 처음 값은 단추의 현재 사용 가능 상태다.
    /// </summary>
    /// <param name="item">묶을 단추</param>
    /// <param name="command">단추가 실행하는 명령</param>
    public void BindWithRule(BarItem item, ICommand command)
    {
        Unbind(item);

        // The rule value starts at the button's current Enabled state. A button that is disabled
        // when bound stays disabled until SetAvailable(true).
        var binding = new Binding(this, item, command)
        {
            UsesRule = true,
            Available = item.Enabled
        };
        _bindings.Add(item, binding);
        binding.Attach();

        Refresh(item);
    }

    /// <summary>
    /// 이 단추가 <see cref="BindWithRule"/>로 묶였는가.
    /// </summary>
    /// <param name="item">물을 단추</param>
    /// <returns>규칙 값을 따르면 true</returns>
    public bool UsesRule(BarItem item) => _bindings.TryGetValue(item, out var binding) && binding.UsesRule;

    /// <summary>
    /// <see cref="BindWithRule"/>로 묶인 단추의 규칙 값을 바꾸고 사용 가능 상태를 다시 셈한다.
    /// </summary>
    /// <param name="item">맞출 단추</param>
    /// <param name="available">명령의 실행 가능 상태와 함께 쓸 규칙 값</param>
    /// <exception cref="InvalidOperationException"><see cref="BindWithRule"/>로 묶이지 않은 단추에 쓰면 던진다</exception>
    public void SetAvailable(BarItem item, bool available)
    {
        if (!_bindings.TryGetValue(item, out var binding) || !binding.UsesRule)
        {
            throw new InvalidOperationException(item.Name + "은(는) 규칙 값을 보는 단추가 아니다.");
        }

        binding.Available = available;
        Refresh(item);
    }

    /// <summary>
    /// 체크 단추의 눌린 상태를 속성 값과 양방향으로 잇는다.
    /// </summary>
    public void BindChecked(BarCheckItem item, INotifyPropertyChanged source, string propertyName, Func<bool> get, Action<bool> set)
        => BindValue(source, propertyName,
            () => item.Checked, value => item.Checked = value,
            handler => item.CheckedChanged += (_, _) => handler(),
            get, set);

    /// <summary>
    /// 토글 스위치의 눌린 상태를 속성 값과 양방향으로 잇는다.
    /// </summary>
    public void BindChecked(BarToggleSwitchItem item, INotifyPropertyChanged source, string propertyName, Func<bool> get, Action<bool> set)
        => BindValue(source, propertyName,
            () => item.Checked, value => item.Checked = value,
            handler => item.CheckedChanged += (_, _) => handler(),
            get, set);

    /// <summary>
    /// 편집 단추의 값(<c>BarEditItem.EditValue</c>)을 속성 값과 양방향으로 잇는다.
    /// </summary>
    public void BindEditValue(BarEditItem item, INotifyPropertyChanged source, string propertyName, Func<object?> get, Action<object?> set)
        => BindValue(source, propertyName,
            () => item.EditValue, value => item.EditValue = value,
            handler => item.EditValueChanged += (_, _) => handler(),
            get, set);

    /// <summary>
    /// 단추의 값과 속성 값을 서로 맞춘다. 처음에는 단추의 값을 속성에 쓴다.
    /// 한쪽을 쓰는 동안 다른 쪽의 변경 알림은 건너뛰어 되풀이를 막는다.
    /// </summary>
    private static void BindValue<T>(
        INotifyPropertyChanged source,
        string propertyName,
        Func<T> readItem,
        Action<T> writeItem,
        Action<Action> subscribeItemChanged,
        Func<T> get,
        Action<T> set)
    {
        // One flag is shared by both directions. A write in either direction causes a change
        // notice from the other side, and the flag drops that echo so the two do not loop.
        var syncing = false;

        set(readItem());

        source.PropertyChanged += (_, e) =>
        {
            if (syncing || e.PropertyName != propertyName)
            {
                return;
            }

            syncing = true;
            try { writeItem(get()); }
            finally { syncing = false; }
        };

        // These subscriptions are never removed and are not tracked, so Unbind and Dispose leave
        // them attached.
        subscribeItemChanged(() =>
        {
            if (syncing)
            {
                return;
            }

            syncing = true;
            try { set(readItem()); }
            finally { syncing = false; }
        });
    }

    /// <summary>
    /// 단추에서 명령을 떼어 낸다.
    /// </summary>
    /// <param name="item">풀 단추. 묶인 곳이 없었으면 그대로 둔다</param>
    public void Unbind(BarItem item)
    {
        if (_bindings.Remove(item, out var binding))
        {
            binding.Detach();
        }
    }

    /// <summary>
    /// 단추의 사용 가능 상태를 다시 셈한다.
    /// </summary>
    /// <param name="item">다시 셈할 단추</param>
    public void Refresh(BarItem item)
    {
        if (_bindings.TryGetValue(item, out var binding))
        {
            // With a rule, both the rule value and CanExecute must be true. Without a rule, only
            // CanExecute counts.
            item.Enabled = (!binding.UsesRule || binding.Available)
                && binding.Command.CanExecute(null);
        }
    }

    /// <summary>
    /// 리본 구성품의 이벤트에 처리기를 잇는다. 같은 주인과 종류에 이미 이은 처리기가 있으면 먼저 뗀다.
    /// </summary>
    /// <param name="source">이벤트의 주인</param>
    /// <param name="kind">이벤트의 종류</param>
    /// <param name="name">처리기의 이름</param>
    /// <param name="handler">이벤트를 다루는 처리기</param>
    public void BindEvent(Component source, RibbonEvent kind, string name, Action<object?, EventArgs> handler)
    {
        // Any earlier handler for the same source and kind is detached first, so at most one
        // handler exists per (source, kind) key.
        UnbindEvent(source, kind);

        // The EventBinding constructor throws ArgumentException for an invalid source/kind pair
        // before anything is subscribed or recorded.
        var binding = new EventBinding(source, kind, name, handler);
        binding.Attach();
        // 주인의 Disposed는 처음 한 번만 듣는다.
        if (_watched.Add(source))
        {
            source.Disposed += OnSourceDisposed;
        }

        _events.Add((source, kind), binding);
    }

    /// <summary>
    /// <see cref="BindEvent"/>로 이은 처리기를 뗀다.
    /// </summary>
    /// <param name="source">이을 때 준 주인</param>
    /// <param name="kind">이을 때 준 종류</param>
    public void UnbindEvent(Component source, RibbonEvent kind)
    {
        if (_events.Remove((source, kind), out var binding))
        {
            binding.Detach();
        }
    }

    /// <summary>
    /// 이은 처리기를 잠시 떼고 <paramref name="change"/>를 실행한 뒤 다시 잇는다.
    /// 이은 처리기가 없으면 그냥 실행한다.
    /// </summary>
    /// <param name="source">이벤트의 주인</param>
    /// <param name="kind">이벤트의 종류</param>
    /// <param name="change">실행할 변경</param>
    public void WithoutEvent(Component source, RibbonEvent kind, Action change)
    {
        // With no recorded binding the change still runs, with no detach.
        if (!_events.TryGetValue((source, kind), out var binding))
        {
            change();
            return;
        }

        // The finally block reattaches the handler even if the change throws, so the binding is
        // never left detached.
        binding.Detach();
        try
        {
            change();
        }
        finally
        {
            binding.Attach();
        }
    }

    /// <summary>
    /// 이벤트에 이은 처리기의 이름. 이은 것이 없으면 null.
    /// </summary>
    /// <param name="source">묻는 주인</param>
    /// <param name="kind">묻는 이벤트의 종류</param>
    public string? EventName(Component source, RibbonEvent kind)
        => _events.TryGetValue((source, kind), out var binding) ? binding.Name : null;

    /// <summary>
    /// 이어 둔 이벤트 목록.
    /// </summary>
    public IReadOnlyList<(Component Source, RibbonEvent Kind, string Name)> Events
        => _events.Values.Select(binding => (binding.Source, binding.Kind, Name: binding.Name)).ToList();

    /// <summary>
    /// 모든 명령 연결과 이벤트 연결을 풀고, 주인 구성품의 Disposed 구독도 뗀다.
    /// </summary>
    public void Dispose()
    {
        // The command on each button is detached first, so its CanExecuteChanged no longer reaches
        // this binder.
        foreach (var binding in _bindings.Values)
        {
            binding.Detach();
        }

        _bindings.Clear();

        foreach (var binding in _events.Values)
        {
            binding.Detach();
        }

        _events.Clear();

        foreach (var source in _watched)
        {
            source.Disposed -= OnSourceDisposed;
        }

        _watched.Clear();
    }

    /// <summary>
    /// 주인 구성품이 해제되면 그 구성품에 이은 이벤트를 모두 푼다.
    /// </summary>
    private void OnSourceDisposed(object? sender, EventArgs e)
    {
        if (sender is not Component source)
        {
            return;
        }

        source.Disposed -= OnSourceDisposed;
        _watched.Remove(source);

        // The matching keys are copied with ToList before the loop, because UnbindEvent removes
        // from _events during it.
        foreach (var key in _events.Keys.Where(key => ReferenceEquals(key.source, source)).ToList())
        {
            UnbindEvent(key.source, key.kind);
        }
    }

    /// <summary>
    /// 명령의 실행 가능 상태가 바뀌면 단추를 다시 셈한다. 다른 스레드에서 알려 오면 <c>owner</c>의 스레드로 넘긴다.
    /// </summary>
    private void OnCanExecuteChanged(BarItem item)
    {
        // A notice from another thread is posted only while the owner has a handle and is not
        // disposed. Otherwise it is dropped, and the button keeps its last state until the next
        // Refresh.
        if (_owner.InvokeRequired)
        {
            if (_owner.IsHandleCreated && !_owner.IsDisposed)
            {
                _owner.BeginInvoke(() => Refresh(item));
            }
        }
        else
        {
            Refresh(item);
        }
    }

    private sealed class Binding
    {
        private readonly RibbonCommandBinder _binder;
        private readonly BarItem _item;
        private readonly EventHandler _canExecuteChanged;
        private readonly ItemClickEventHandler _itemClick;

        public Binding(RibbonCommandBinder binder, BarItem item, ICommand command)
        {
            _binder = binder;
            _item = item;
            Command = command;
            // The handler delegates are created once and kept, so Detach removes the same
            // instances that Attach added.
            _canExecuteChanged = (_, _) => _binder.OnCanExecuteChanged(item);
            _itemClick = (_, _) =>
            {
                // CanExecute is checked again on click because the Enabled state may be stale.
                if (Command.CanExecute(null))
                {
                    Command.Execute(null);
                }
            };
        }

        public ICommand Command { get; }
        public bool UsesRule { get; init; }
        public bool Available { get; set; }

        public void Attach()
        {
            Command.CanExecuteChanged += _canExecuteChanged;
            _item.ItemClick += _itemClick;
        }

        public void Detach()
        {
            Command.CanExecuteChanged -= _canExecuteChanged;
            _item.ItemClick -= _itemClick;
        }
    }

    /// <summary>
    /// 이벤트 연결 하나. 주인과 종류에 맞는 이벤트에 처리기를 잇고 뗀다.
    /// </summary>
    private sealed class EventBinding
    {
        private readonly ItemClickEventHandler _itemClick;
        private readonly EventHandler _changed;

        public EventBinding(Component source, RibbonEvent kind, string name, Action<object?, EventArgs> handler)
        {
            Source = source;
            Kind = kind;
            Name = name;
            _itemClick = (sender, e) => handler(sender, e);
            // There are two delegate fields because item clicks and CheckedChanged use
            // ItemClickEventHandler, while EditValueChanged uses EventHandler.
            _changed = (sender, e) => handler(sender, e);

            // 주인과 이벤트 종류가 맞는지 확인만 한다.
            Subscribe(null);
        }

        public Component Source { get; }
        public RibbonEvent Kind { get; }
        public string Name { get; }

        public void Attach() => Subscribe(true);

        public void Detach() => Subscribe(false);

        /// <summary>
        /// The attach value decides the action: true subscribes, false unsubscribes, and null only
        /// checks that the type and kind match. A pair that does not match always throws.
        /// </summary>
        private void Subscribe(bool? attach)
        {
            switch (Kind)
            {
                case RibbonEvent.ItemClick when Source is BarItem bar:
                    if (attach == true) bar.ItemClick += _itemClick; else if (attach == false) bar.ItemClick -= _itemClick;
                    break;
                case RibbonEvent.CheckedChanged when Source is BarCheckItem check:
                    if (attach == true) check.CheckedChanged += _itemClick; else if (attach == false) check.CheckedChanged -= _itemClick;
                    break;
                case RibbonEvent.CheckedChanged when Source is BarToggleSwitchItem toggle:
                    if (attach == true) toggle.CheckedChanged += _itemClick; else if (attach == false) toggle.CheckedChanged -= _itemClick;
                    break;
                case RibbonEvent.EditValueChanged when Source is BarEditItem edit:
                    if (attach == true) edit.EditValueChanged += _changed; else if (attach == false) edit.EditValueChanged -= _changed;
                    break;
                case RibbonEvent.EditValueChanged when Source is RepositoryItem repository:
                    if (attach == true) repository.EditValueChanged += _changed; else if (attach == false) repository.EditValueChanged -= _changed;
                    break;
                default:
                    throw new ArgumentException($"{Source.GetType().Name}에는 {Kind} 이벤트를 이을 수 없다({Name}).");
            }
        }
    }
}
