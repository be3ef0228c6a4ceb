/*
 * Resolves a type name string to a Type instance.
 */
using System;

namespace SyncPlanLite.ports
{
    public interface ITypeResolver
    {
        Type Resolve(string typeName);
    }
}
