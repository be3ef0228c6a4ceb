/*
 * Holds a user name, IP address and expiration time, with no logic of its own.
 */
using SyncPlanLite.util;

using System;

namespace SyncPlanLite.entity
{
    public class AccessUser
    {
        public string UserName { get; set; } = string.Empty;

        public string IpAddress { get; set; } = string.Empty;

        public DateTime ExpirationTime { get; set; }
    }
}
