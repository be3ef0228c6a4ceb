using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SyncPlanLite.util
{
    public static class SqlQueryUtil
    {
        // The same pattern DatabaseProxy.ExtractParameters reads the parameters with.
        private static readonly Regex Condition = new Regex(@"\b(\w+)\s*=\s*(?:'([^']*)'|""([^""]*)"")");

        /// <summary>
        /// Replaces each condition "name = 'literal'" of the query by "name = @key", numbering repeated
        /// names name, name2, name3 as ExtractParameters does, so the values go to the database as the
        /// command parameters in queryParams. A condition whose key is not in queryParams stays as
        /// written.
        /// </summary>
        public static string TransformWhereClause(string query, Dictionary<string, string> queryParams)
        {
            if (string.IsNullOrEmpty(query))
            {
                return query;
            }
            var keyCounts = new Dictionary<string, int>();
            return Condition.Replace(query, match =>
            {
                var name = match.Groups[1].Value;
                var key = keyCounts.TryGetValue(name, out var count) ? $"{name}{count + 1}" : name;
                keyCounts[name] = count + 1;
                return queryParams != null && queryParams.ContainsKey(key) ? $"{name} = @{key}" : match.Value;
            });
        }
    }
}
