/*
 * Holds a user account as a persistable object: login data, tokens, access data and role
 * permissions. When serialized with Json.NET, Name is written under the key userName.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class User : PersistableObject
    {
        public string LoginId { get; set; } = string.Empty;
        [JsonProperty(PropertyName = "userName")]
        public string Name { get; set; }
        [DataType(DataType.Password)]
        public string Password { get; set; }
        public string Salt { get; set; }
        public string Status { get; set; } = string.Empty;
        public string ApiKey { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// New users start as administrators until this property is set otherwise.
        /// </summary>
        public bool IsAdmin { get; set; } = true;
        public string ApiToken { get; set; } = string.Empty;
        public string RefreshToken { get; set; } = string.Empty;
        public AccessData AccessData { get; set; } = new AccessData();
        public RolePermission RolePermission { get; set; } = new RolePermission();

        public User()
        {
        }

        /// <summary>
        /// Sets only the account fields. IsAdmin, the tokens, AccessData and RolePermission keep
        /// their defaults.
        /// </summary>
        public User(string loginId, string name, string password, string salt, string apiKey, string email, string status)
        {
            LoginId = loginId;
            Name = name;
            Password = password;
            Salt = salt;
            ApiKey = apiKey;
            Email = email;
            Status = status;
        }

        /// <summary>
        /// Matches the exact text "enabled", case-sensitively. Any other status, including an empty
        /// one, counts as disabled.
        /// </summary>
        public bool IsEnabled()
        {
            return Status == "enabled";
        }
    }
}
