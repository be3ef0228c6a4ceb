namespace SyncPlanLite.ports;

/// <summary>
/// Marks the assembly that holds the program's own types (entities, configuration, commands).
/// </summary>
public static class CoreAssembly
{
}
