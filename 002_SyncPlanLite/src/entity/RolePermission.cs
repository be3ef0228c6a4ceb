/*
 * Builds permission levels for individual screens from a list of JSON objects, where each object
 * names one view by its viewName and carries a permission string. Set looks up the smartgantt,
 * scenario-published and scenario-confirm entries, reads each entry's permission text and ranks
 * it. If a view is absent from the list, its property keeps its current value. The static helpers
 * rank a text by the letters it contains, so they can be used without an instance.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Net.Json;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class RolePermission
    {
        public Permission SmartGantt { get; set; }
        public Permission ScenarioConfirm { get; set; }
        public Permission ScenarioPublished { get; set; }

        public void Set(List<JsonObject> jsonObjects)
        {
            JsonObjectCollection json = GetPermissionObject(jsonObjects, "smartgantt");
            if (json != null)
            {
                var permission = GetPermissionText(json);
                SmartGantt = GetTempPermission(json, permission);
            }

            json = GetPermissionObject(jsonObjects, "scenario-published");
            if (json != null)
            {
                var permission = GetPermissionText(json);
                ScenarioPublished = GetPermission(permission);
            }

            json = GetPermissionObject(jsonObjects, "scenario-confirm");
            if (json != null)
            {
                var permission = GetPermissionText(json);
                ScenarioConfirm = GetPermission(permission);
            }
        }

        /// <summary>
        /// Returns the higher of the two ranks, following the Permission enum's ordering, and keeps
        /// the first rank when the two are equal.
        /// </summary>
        private Permission GetTempPermission(JsonObjectCollection jsonObjectCollection, string text)
        {
            var permission = GetPermission(text);
            var otherPermission = GetPermission(GetPermissionText(jsonObjectCollection));

            if (permission >= otherPermission)
            {
                return permission;
            }

            return otherPermission;
        }

        private JsonObjectCollection GetPermissionObject(List<JsonObject> jsonObjects, string permissionName)
        {
            // Picks the first object whose value, read as a list of JSON objects, holds a viewName
            // entry equal to the given name. It yields null when nothing matches, and Set checks
            // for that before using the result.
            return (JsonObjectCollection)jsonObjects.Find(a => ((List<JsonObject>)a.GetValue()).Find(v => v.Name == "viewName")?.GetValue().ToString() == permissionName)!;
        }

        private string GetPermissionText(JsonObjectCollection json)
        {
            return ((json["permission"].GetValue()).ToString() ?? string.Empty);
        }

        /// <summary>
        /// Returns the strongest letter present, checking x, then w, then r. "rwx" gives Execute,
        /// "rw" gives Write, "r" gives Read, and text with none of these letters gives None.
        /// Matching is case-sensitive, so "R" also gives None.
        /// </summary>
        public static Permission GetPermission(string permission)
        {
            if (GetExecutePermission(permission))
            {
                return Permission.Execute;
            }


            if (GetWritePermission(permission))
            {
                return Permission.Write;
            }

            if (GetReadPermission(permission))
            {
                return Permission.Read;
            }

            return Permission.None;
        }

        public static bool GetReadPermission(string permission)
        {
            return permission.Contains("r");
        }

        public static bool GetWritePermission(string permission)
        {
            return permission.Contains("w");
        }

        public static bool GetExecutePermission(string permission)
        {
            return permission.Contains("x");
        }
    }
}
