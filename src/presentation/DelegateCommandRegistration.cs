/*
 * Turns a lambda into a command registration; Register hands the given registry to that lambda,
 * which performs the actual registering.
 */
using System;

namespace SyncPlanLite.presentation;

/// <summary>
/// 람다로 이루어진 명령 등록.
/// </summary>
public sealed class DelegateCommandRegistration : ICommandRegistration
{
    private readonly Action<CommandRegistry> _register;

    public DelegateCommandRegistration(Action<CommandRegistry> register)
    {
        _register = register;
    }

    public void Register(CommandRegistry registry) => _register(registry);
}
