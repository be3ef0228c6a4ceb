namespace SyncPlanLite.application;

/// <summary>
/// 이름으로 찾는 동작 표. 이름 문자열을 동작에 번역한다.
/// </summary>
public sealed class EntryTable
{
    /// <summary>
    /// Ordinal comparison makes names case-sensitive, so "Zoom" and "zoom" are separate entries.
    /// </summary>
    private readonly Dictionary<string, Action<UiEntry>> _entries =
        new(StringComparer.Ordinal);

    /// <summary>이름의 동작을 놓거나 바꾼다</summary>
    public void Set(string name, Action<UiEntry> action)
    {
        // The indexer overwrites, so a later registration of the same name replaces the earlier
        // action.
        _entries[name] = action;
    }

    /// <summary>이름의 동작을 치운다</summary>
    public void Remove(string name)
    {
        // Removing a name that is not present does nothing.
        _entries.Remove(name);
    }

    /// <summary>
    /// When the name is absent, action is null despite the null-forgiving operator; read it only
    /// after a true result.
    /// </summary>
    public bool TryGet(string name, out Action<UiEntry> action) =>
        _entries.TryGetValue(name, out action!);

    /// <summary>등록된 이름들</summary>
    public IReadOnlyCollection<string> Names => _entries.Keys;
}

/// <summary>항목을 표에 놓는 등록 한 장</summary>
public interface IEntryRegistration
{
    void Register(EntryTable table);
}

/// <summary>풀어 놓은 동작에 묶는 등록 한 장</summary>
public sealed class DelegateEntryRegistration : IEntryRegistration
{
    private readonly Action<EntryTable> _register;

    public DelegateEntryRegistration(Action<EntryTable> register)
    {
        // The delegate runs only when Register is called, once per call, against whatever table is
        // passed.
        _register = register;
    }

    public void Register(EntryTable table) => _register(table);
}

/// <summary>UiEntry를 표에 놓인 이름의 동작으로 처리</summary>
public sealed class UiEntryHandler : ICommandHandler<UiEntry>
{
    private readonly EntryTable _table;

    public UiEntryHandler(EntryTable table)
    {
        _table = table;
    }

    public CommandResult Handle(UiEntry request)
    {
        // An unknown name is reported as Unhandled instead of throwing, so the dispatcher can try
        // elsewhere.
        if (!_table.TryGet(request.Name, out Action<UiEntry> action))
        {
            return CommandResult.Unhandled;
        }

        // Exceptions from the action propagate to the caller; Handled is returned only after the
        // action completes.
        action(request);
        return CommandResult.Handled;
    }
}
