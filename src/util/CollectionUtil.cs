/*
 * Turns a sequence into a dictionary keyed by a selector, keeping all items per key in source
 * order or only the first.
 */
using System.Runtime.CompilerServices;

namespace SyncPlanLite.util;

public static class CollectionUtil
{
    public static Dictionary<TKey, List<T>> GroupToListDictionary<T, TKey>(
        IEnumerable<T> source, 
        Func<T, TKey> keySelector)
        where TKey : notnull
    {
        return source.GroupBy(keySelector)
            .ToDictionary(
                g => g.Key,
                g => g.ToList());
    }
        
    /// <summary>
    /// For keys a, b, a this keeps the first a and drops the second.
    /// </summary>
    public static Dictionary<TKey, T> GroupToFirstDictionary<T, TKey>(
        IEnumerable<T> source, 
        Func<T, TKey> keySelector)
        where TKey : notnull
    {
        return source.GroupBy(keySelector)
            .ToDictionary(
                g => g.Key,
                g => g.First());
    }
}
