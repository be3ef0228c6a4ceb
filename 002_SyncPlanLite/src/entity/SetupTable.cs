/*
 * Stores setup times between pairs of values for one setup type, using a two-level map from the
 * from-value to the to-value. At either level, "*" acts as a wildcard. Entries are added with
 * SetSetupTime and read with GetSetupTime, which falls back to the wildcard whenever an exact key
 * is missing.
 */
using System.Linq;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class SetupTable : PersistableObject
    {
        private string SetupType;
        private Dictionary<string, Dictionary<string, int>> SetupTimeMap;

        public SetupTable(string setupType)
        {
            SetupType = setupType;
            SetupTimeMap = new Dictionary<string, Dictionary<string, int>>();
        }

        public string GetSetupType()
        {
            return SetupType;
        }

        /// <summary>
        /// Null or identical values cost 0. The lookup row is the exact from-value, else the "*"
        /// row, else the result is 0. Within that row it uses the exact to-value, else "*", else 0.
        /// For example, with rows {"*": {"B": 5}}, ("A","B") gives 5 and ("A","C") gives 0.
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

            Dictionary<string, int> valueMap;
            if (SetupTimeMap.ContainsKey(fromValue))
            {
                SetupTimeMap.TryGetValue(fromValue, out valueMap);
            }
            else if (SetupTimeMap.ContainsKey("*"))
            {
                SetupTimeMap.TryGetValue("*", out valueMap);
            }
            else
            {
                return 0;
            }

            var result = 0;

            if (valueMap == null)
            {
                return result;
            }

            if (valueMap.ContainsKey(toValue))
            {
                valueMap.TryGetValue(toValue, out result);
            }
            else if (valueMap.ContainsKey("*"))
            {
                valueMap.TryGetValue("*", out result);
            }

            return result;
        }

        /// <summary>
        /// The first time stored for a from/to pair is kept, and later calls for the same pair
        /// leave it unchanged.
        /// </summary>
        public void SetSetupTime(string fromValue, string toValue, int time)
        {
            if (!SetupTimeMap.ContainsKey(fromValue))
            {
                SetupTimeMap.Add(fromValue, new Dictionary<string, int>());
            }

            SetupTimeMap.TryGetValue(fromValue, out var valueMap);
            if (valueMap != null && !valueMap.ContainsKey(toValue))
            {
                valueMap.Add(toValue, time);
            }
        }

        public bool ContainsKeyByFromValue(string fromValue)
        {
            return SetupTimeMap.ContainsKey(fromValue);
        }

        /// <summary>
        /// Checks only the first to-value of the first row, in the dictionary's enumeration order.
        /// It returns false when the table or that first row is empty.
        /// </summary>
        public bool ContainsKeyByToValue(string toValue)
        {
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
}
