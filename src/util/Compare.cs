/*
 * Compares two objects property by property through reflection, using the type of whichever is not
 * null, and records each differing value in OldDiff and NewDiff under the property name.
 */
using System.Reflection;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;

namespace SyncPlanLite.util;

public class Compare
{
    public Dictionary<string, object?> OldDiff { get; internal set; } = new();
    public Dictionary<string, object?> NewDiff { get; internal set; } = new();
    
    public bool Difference(object? oldObj, object? newObj)
    {
        if (oldObj == null && newObj == null)
        {
            return false;
        }
        
        object obj = oldObj ?? newObj ?? new Activity();
        
        PropertyInfo[] properties = obj.GetType().GetProperties();
        
        for (var x = 0; x < properties.Length; x++)
        {
            PropertyInfo property = properties.ElementAt(x);
            
            object? oldValue = oldObj == null ? null : property.GetValue(oldObj);
            object? newValue = newObj == null ? null : property.GetValue(newObj);
            
            if (!Equals(oldValue, newValue))
            {
                // A List<long> counts as unchanged when no old id is missing from the new list:
                // [1,2] to [1,2,3] is not recorded, [1,2] to [1] is.
                if (property.PropertyType == typeof(List<long>) && NullCheck.ObjectNotNull(oldValue, newValue))
                {
                    if (oldValue is List<long> oldList
                     && newValue is List<long> newList
                     && !oldList.Except(newList).Any())
                    {
                        continue;
                    }
                }
                
                // Add throws on a repeated key, so a second call on the same instance that finds
                // an already recorded property fails.
                OldDiff.Add(property.Name, oldValue);
                NewDiff.Add(property.Name, newValue);
            }
        }

        // Differences accumulate across calls, so earlier ones also make this true.
        return OldDiff.Count > 0;
    }
}
