namespace SyncPlanLite.application;

/// <summary>단축키가 눌린 키와 맞는 방식</summary>
public enum KeyMatch
{
    /// <summary>
    /// The key data must equal Key exactly, modifiers included.
    /// </summary>
    Exact = 0,
    /// <summary>
    /// Modifiers are ignored and only the bare key is compared.
    /// </summary>
    AnyModifiers = 1,
    Control = 2,
    Alt = 3,
}
