using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyncPlanLite.ports;

/// <summary>
/// Concrete <see cref="ITypeResolver"/>. Resolves a type name against an
/// ordered list of assemblies, falling back to the core library.
/// </summary>
public sealed class TypeResolver : ITypeResolver
{
    private readonly Assembly[] _searchOrder;

    public TypeResolver(IEnumerable<Assembly> searchOrder)
    {
        // Distinct keeps the first occurrence of each assembly, so the given order is preserved
        // and no library is searched twice.
        _searchOrder = searchOrder.Distinct().ToArray();
    }

    public IReadOnlyList<Assembly> SearchOrder => _searchOrder;

    public Type? Resolve(string typeName)
    {
        if (typeName is null) throw new ArgumentNullException(nameof(typeName));
        return Type.GetType(typeName,
            assemblyResolver: null,
            typeResolver: FindType,
            throwOnError: false);
    }

    /// <summary>
    /// Type.GetType calls this once for each simple type name, including every generic argument, so
    /// each argument is searched on its own. A non-null assembly means the name was tied to a
    /// specific library, and only that library is searched.
    /// </summary>
    private Type? FindType(Assembly? assembly, string name, bool ignoreCase)
    {
        if (assembly is not null)
        {
            return assembly.GetType(name, throwOnError: false, ignoreCase: ignoreCase);
        }
        foreach (var a in _searchOrder)
        {
            var t = a.GetType(name, throwOnError: false, ignoreCase: ignoreCase);
            if (t is not null)
            {
                return t;
            }
        }
        // The base system library is only searched after every listed assembly fails.
        return typeof(object).Assembly.GetType(name, throwOnError: false, ignoreCase: ignoreCase);
    }

    /// <summary>A resolver scoped to the Core assembly alone.</summary>
    public static TypeResolver CoreDefault { get; } =
        new(new[] { typeof(CoreAssembly).Assembly });
}
