/*
 * Reads the access levels for three views from a list of JSON objects and stores each one as a
 * Permission. Set finds each view by its viewName entry, reads its permission string and maps it
 * with GetPermission, which ranks the letters x, w and r in that order. A view with no matching
 * object keeps its current value.
 */
using System;
using System.Collections.Generic;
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
            JsonObjectCollection? json = GetPermissionObject(jsonObjects, "smartgantt");
            if (json is not null)
            {                
                string text = GetPermissionText(json);
                this.SmartGantt = GetTempPermission(json, text);
            }

            json = GetPermissionObject(jsonObjects, "scenario-published");
            if (json is not null)
            {                
                string text = GetPermissionText(json);
                ScenarioPublished = GetPermission(text);
            }

            json = GetPermissionObject(jsonObjects, "scenario-confirm");
            if (json is not null)
            {
                string text = GetPermissionText(json);
                ScenarioConfirm = GetPermission(text);
            }
        }

        /// <summary>
        /// Maps both the given text and the collection's own permission text, and keeps whichever
        /// Permission compares greater.
        /// </summary>
        private Permission GetTempPermission(JsonObjectCollection jsonObjectCollection, string text)
        {
            Permission currentPermission = GetPermission(text);
            Permission tempPermission = GetPermission(GetPermissionText(jsonObjectCollection));

            return currentPermission >= tempPermission ? currentPermission : tempPermission;
        }

        /// <summary>
        /// Treats each object's value as a list of child objects and picks the first one whose
        /// viewName child, as text, equals permissionName; null when none does.
        /// </summary>
        private JsonObjectCollection? GetPermissionObject(List<JsonObject> jsonObjects, string permissionName)
        {
            return (JsonObjectCollection?)jsonObjects.Find(a => {
                List<JsonObject> data = (List<JsonObject>)a.GetValue();
                string? viewName = data.Find(v => v.Name == "viewName")?.GetValue().ToString();
                return viewName == permissionName;
            });
        }

        private string GetPermissionText(JsonObjectCollection json)
        {            
            // Reads the value under the permission key as text, falling back to empty if ToString
            // returns null.
            return json["permission"].GetValue().ToString() ?? string.Empty;
        }

        /// <summary>
        /// Picks the highest level whose letter appears anywhere in the text: "rwx" gives Execute,
        /// "rw" gives Write, "r" gives Read, and text with none of them, including empty text,
        /// gives None.
        /// </summary>
        public static Permission GetPermission(string permission)
        {
            if (GetExecutePermission(permission))
            {
                return Permission.Execute;
            }
            else if (GetWritePermission(permission))
            {
                return Permission.Write;
            }
            else if (GetReadPermission(permission))
            {
                return Permission.Read;
            }
            return Permission.None;
        }

        public static bool GetReadPermission(string permission)
        {
            // Case-sensitive substring test, so "R" does not grant Read.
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
