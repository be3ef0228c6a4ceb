using System.Reflection;

namespace SyncPlanLite.ports;

/// <summary>공유 타입 해석기를 제공한다.</summary>
public static class TypeResolution
{
    /// <summary>
    /// mapper와 core 두 어셈블리를 탐색하는 기본 해석기.
    /// </summary>
    public static ITypeResolver Default { get; } = new TypeResolver(
    [
        typeof(TypeResolution).Assembly,        // mapper
        typeof(CoreAssembly).Assembly,          // core
    ]);
}
