/*
 * Works out which access right a user holds for a segment, division, scenario version, publish or
 * final state, or Gantt approval level, from dictionaries that map a matched value (or "*") to a
 * permission string. Most lookups go through one of two private GetAccess overloads: they keep the
 * entries whose key matches, rank their values with PermissionUtil.Convert and return the highest,
 * or "none" when nothing matches. GetDivisionAccessRight falls back to the segment right. The two
 * GetApprovalStatus overloads read GanttActivity, whose keys are approval levels ordered
 * alphabetically, with A the lowest.
 */
using Newtonsoft.Json;

using SyncPlanLite.util;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SyncPlanLite.entity
{
    /// <summary>
    /// A permission set: each dictionary's key is the value it applies to, or "*" for any value,
    /// and its value is the permission string.
    /// </summary>
    [System.Serializable]
    public class AccessData : PersistableObject
    {
        public Dictionary<string, string> Segment { get; set; } = [];
        public Dictionary<string, string> PlantCode { get; set; } = [];
        public Dictionary<string, string> DivisionCode { get; set; } = [];
        public Dictionary<string, string> IsPublished { get; set; } = [];
        public Dictionary<string, string> IsFinal { get; set; } = [];
        /// <summary>
        /// Each key holds a scenario name and a version; SplitKey separates them for the two-value
        /// GetAccess.
        /// </summary>
        [JsonProperty("scenario#version")]
        public Dictionary<string, string> ScenarioVersion { get; set; } = [];
        [JsonProperty("gantt_activity")]
        public Dictionary<string, string> GanttActivity { get; set; } = [];

        public bool CanAccessPublishedScenarioOnly()
        {
            // True only when published-state rights exist and none is keyed "False" in any casing,
            // so no right covers unpublished scenarios.
            return IsPublished.Count > 0 && !IsPublished.Keys.Contains("False", StringComparer.OrdinalIgnoreCase);
        }

        public string GetDivisionAccessRight(string segment, string divisionCode)
        {
            // A division right is used only if PermissionUtil deems it accessible; otherwise the
            // segment decides.
            var divisionRight = GetAccess(DivisionCode, divisionCode);
            if (PermissionUtil.IsAccessible(divisionRight))
                return divisionRight;

            return GetSegmentAccessRight(segment);
        }



        public string GetFinalScenarioAccessRight(bool isFinal)
        {
            return GetAccess(IsFinal, isFinal.ToString());
        }

        public string GetPublishedScenarioAccessRight(bool isPublished)
        {
           return GetAccess(IsPublished, isPublished.ToString());
        }

        public string GetSegmentAccessRight(string segment)
        {
            return GetAccess(Segment, segment);
        }

        public string GetScenarioAccessRight(Scenario scenario)
        {
            return GetAccess(ScenarioVersion, scenario.Name, scenario.Version);
        }

        private string GetAccess(Dictionary<string, string> pairs, string accessValue)
        {
            if (pairs.Count == 0)
                return "none";


            // A "*" entry and an exact entry both match; for {"*":"read","P1":"write"} and "P1",
            // both values are ranked and the higher one is returned.
            var pe = pairs
                    .Where(s => s.Key == "*" || s.Key == accessValue)
                    .ToDictionary(s => s.Key, s => PermissionUtil.Convert(s.Value))
                    ;

            if (pe.Count <= 0)
                return "none";

            // Convert maps each value to an orderable rank for Max, and the winning rank is
            // converted back to its string.
            return PermissionUtil.Convert(pe.Max(s => s.Value));

        }

        private string GetAccess(Dictionary<string, string> pairs, string accessValue1, string accessValue2)
        {
            if (pairs.Count == 0)
                return "none";


            var pe = pairs
                    .ToDictionary(s => SplitKey(s.Key), s => PermissionUtil.Convert(s.Value))
                    .Where(s => (s.Key[0] == accessValue1 || s.Key[0] == "*") && (accessValue2 == null || (s.Key[1] == accessValue2 || s.Key[1] == "*")))
                    .ToList();

            if (!pe.Any())
                return "none";

            return PermissionUtil.Convert(pe.Max(s => s.Value));

        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("Access Right\n");

            // Reflection lists every public Dictionary<string, string> property under its C# name,
            // not its JSON name.
            foreach (var property in GetType().GetProperties())
            {
                if (property.GetValue(this) is Dictionary<string, string> dictionaryValue)
                {
                    var stringValue = string.Join(", ", dictionaryValue.Select(a => $"{a.Key} : {a.Value}"));
                    builder.Append($"{property.Name} - {stringValue}\n");
                }
            }

            return builder.ToString();
        }

        public string GetApprovalStatus(string code)
        {
            // An empty GanttActivity gives full "write" access, while entries that are all blank
            // give "none" below.
            if (GanttActivity.Count == 0)
                return "write";

            // Only the code is trimmed and upper-cased here; the Compare below ignores case
            // anyway.
            code = code?.Trim().ToUpper();

            var pairs = GanttActivity
                .Where(kv => !string.IsNullOrWhiteSpace(kv.Key) && !string.IsNullOrWhiteSpace(kv.Value))
                .Select(kv => new
                {
                    UserLevel = kv.Key.Trim().ToUpper(),
                    AccessType = kv.Value.Trim().ToLower()
                })
                .ToList();

            if (!pairs.Any())
                return "none";

            // Only the lowest level's access type is used; entries for higher levels are never
            // consulted.
            var primary = pairs
                .OrderBy(p => p.UserLevel) // A 먼저
                .First();

            string access = primary.AccessType;
            string userLevel = primary.UserLevel;

            // Level A applies to every code, including a null or empty one.
            if (userLevel == "A")
                return access;

            if (string.IsNullOrEmpty(code))
                return "none";

            // A~E 비교 → 사전순 뒤가 더 높은 승인 단계
            if (string.Compare(code, userLevel, StringComparison.OrdinalIgnoreCase) >= 0)
                return access;

            // With {"C":"write"}, code "D" gets "write" because D sorts after C, while code "B"
            // falls through to here.
            return "none";
        }

        /// <summary>
        /// GanttActivity Key 중 가장 낮은 값(A가 제일 낮음)의 다음 단계 문자를 반환합니다.
        /// </summary>
        public string GetApprovalStatus()
        {
            // With no gantt_activity rights (a database log-in) the user writes every code, as level
            // A does in GetApprovalStatus(code): its approval gives the status after A.
            if (GanttActivity.Count == 0)
            {
                return Constants.ApprovalStatusB;
            }

            // Keys are trimmed and upper-cased, so " c" and "C" count as the same level.
            var levels = GanttActivity.Keys
                .Where(k => !string.IsNullOrWhiteSpace(k))
                .Select(k => k.Trim().ToUpper())
                .ToList();

            if (levels.Count == 0)
            {
                return string.Empty;
            }

            var firstLevel = levels.OrderBy(level => level).First();
            // The lowest level's first letter is moved one place along, so lowest level "C" yields
            // "D".
            return firstLevel.Length > 0 ? ((char)(firstLevel[0] + 1)).ToString() : string.Empty;
        }
    }

}
