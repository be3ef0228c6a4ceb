using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace SyncPlanLite.presentation;

/// <summary>
/// 이름으로 명령을 모으는 레지스트리.
/// 각 뷰는 자신이 만든 명령을 등록하고(<c>ICommandRegistration</c>), 쓰는 쪽은 이름으로 찾는다.
/// </summary>
public sealed class CommandRegistry
{
    /// <summary>
    /// Ordinal comparison: names differing only in case are separate commands.
    /// </summary>
    private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>(StringComparer.Ordinal);

    /// <summary>등록된 이름 전체.</summary>
    public IReadOnlyCollection<string> Names => _commands.Keys;

    /// <summary>명령을 등록한다. 같은 이름이 있으면 덮어쓴다.</summary>
    public void Set(string name, ICommand command) => _commands[name] = command;

    /// <summary>이름의 명령을 뺀다. 있었으면 true.</summary>
    public bool Remove(string name) => _commands.Remove(name);

    /// <summary>이름으로 명령을 찾는다.</summary>
    public bool TryGet(string name, [NotNullWhen(true)] out ICommand? command) => _commands.TryGetValue(name, out command);

    /// <summary>
    /// 등록된 명령을 감싸 같은 이름으로 다시 등록한다. 등록되지 않은 이름이면 예외를 던진다.
    /// </summary>
    public void Wrap(string name, Func<ICommand, ICommand> wrap)
    {
        // Wrapping an unknown name throws rather than registering the wrapper alone, so the
        // original must be registered first.
        if (!_commands.TryGetValue(name, out ICommand? inner))
        {
            throw new KeyNotFoundException("등록되지 않은 명령: " + name);
        }

        // The wrapper replaces the entry under the same name; wrapping twice nests, and the last
        // wrap runs outermost.
        _commands[name] = wrap(inner);
    }
}
