/*
 * Holds one entry of the forward or reverse change lists that the undo diff builds: an id, a map
 * of keys to values, and the type they belong to.
 */
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using System;
using System.Collections.Generic;

namespace SyncPlanLite.command
{
    public class State
    {
        public State(long id, Dictionary<string, object> pairs, Type type)
        {
            Id = id;
            KeyValues = pairs;
            StateType = type;
        }

        public long Id { get; set; }

        public Dictionary<string, object> KeyValues { get; set; }

        public Type StateType { get; set; }
    }
}
