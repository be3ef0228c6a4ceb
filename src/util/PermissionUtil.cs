using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Access rights as text ("none", "r", "rw", "rwx"; any text is read by its letters as in
    /// RolePermission.GetPermission) and as Permission, which orders them None &lt; Read &lt;
    /// Write &lt; Execute.
    /// </summary>
    public static class PermissionUtil
    {
        public static Permission Convert(string? accessRight)
        {
            return RolePermission.GetPermission(accessRight ?? string.Empty);
        }

        public static string Convert(Permission permission)
        {
            return permission switch
            {
                Permission.Read => "r",
                Permission.Write => "rw",
                Permission.Execute => "rwx",
                _ => "none",
            };
        }

        /// <summary>
        /// Any right above None: the data may at least be shown.
        /// </summary>
        public static bool IsAccessible(string? accessRight) => Convert(accessRight) > Permission.None;

        /// <summary>
        /// At most reading: no right to change the data.
        /// </summary>
        public static bool IsReadAccess(Permission permission) => permission < Permission.Write;

        public static bool IsReadAccess(string? accessRight) => IsReadAccess(Convert(accessRight));

        public static bool IsWriteAccess(Permission permission) => permission >= Permission.Write;

        public static Permission Min(Permission a, Permission b) => a <= b ? a : b;

        public static Permission Max(Permission a, Permission b) => a >= b ? a : b;
    }
}
