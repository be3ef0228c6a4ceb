/*
 * Stores integer setup times between pairs of values in a two-level map from from-value to
 * to-value, where "*" acts as a wildcard at either level. SetSetupTime fills the map and keeps the
 * first time given for each pair. GetSetupTime tries exact keys first and falls back to the
 * wildcard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace SyncPlanLite.entity;

[Serializable]
public class SetupTable : PersistableObject
{
    // 변속키
    private string SetupType { get; }

    // 변속키 -> (변속 Key -> 시간) 시간
    private Dictionary<string, Dictionary<string, int>> SetupTimeMap { get; }

    public SetupTable(string setupType)
    {
        SetupType = setupType;
        SetupTimeMap = new();
    }

    public string GetSetupType()
    {
        return SetupType;
    }

    /// <summary>
    /// Example with {A:{B:5,*:2}, *:{*:9}}: (A,B) gives 5, (A,C) gives 2, (X,Y) gives 9 and (A,A)
    /// gives 0; an exact from-row never falls back to the "*" row, so without A's "*" entry (A,C)
    /// gives 0.
    /// </summary>
    public int GetSetupTime(string fromValue, string toValue)
    {
        if (fromValue == null || toValue == null)
        {
            return 0;
        }

        if (fromValue.Equals(toValue))
        {
            return 0;
        }

        Dictionary<string, int>? dictionary;
        if (SetupTimeMap.ContainsKey(fromValue))
        {
            SetupTimeMap.TryGetValue(fromValue, out dictionary);
        }
        else if (SetupTimeMap.ContainsKey("*"))
        {
            SetupTimeMap.TryGetValue(key: "*", value: out dictionary);
        }
        else
        {
            return 0;
        }

        var setupTime = 0;
        if (dictionary == null)
        {
            return setupTime;
        }

        if (dictionary.ContainsKey(toValue))
        {
            dictionary.TryGetValue(toValue, out setupTime);
        }
        else if (dictionary.ContainsKey("*"))
        {
            dictionary.TryGetValue(key: "*", value: out setupTime);
        }

        return setupTime;
    }

    public void SetSetupTime(string fromValue, string toValue, int time)
    {
        // A pair already present keeps its first time; only ClearElement lets it be set again.
        if (!SetupTimeMap.ContainsKey(fromValue))
        {
            SetupTimeMap.Add(fromValue, new());
        }

        SetupTimeMap.TryGetValue(fromValue, out var dictionary);
        if (dictionary!=null && !dictionary.ContainsKey(toValue))
        {
            dictionary.Add(toValue, time);
        }
    }

    public bool ContainsKeyByFromValue(string fromValue)
    {
        return SetupTimeMap.ContainsKey(fromValue);
    }

    public bool ContainsKeyByToValue(string toValue)
    {
        // Only the first to-key of the first from-row, in the dictionary's enumeration order, is
        // compared, not every to-key.
        if (SetupTimeMap.Count <= 0)
        {
            return false;
        }

        if (SetupTimeMap.First().Value.Count <= 0)
        {
            return false;
        }

        return SetupTimeMap.First().Value.First().Key == toValue;
    }

    public void ClearElement()
    {
        SetupTimeMap.Clear();
    }
}
