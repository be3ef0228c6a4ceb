/*
 * Holds a user account with login details, tokens, and access and role data; Name is read and
 * written in JSON as "userName".
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.entity;

[Serializable]
public class User : PersistableObject
{
    public string LoginId { get; set; } = string.Empty;

    [JsonProperty(PropertyName = "userName")]
    public string Name { get; set; }

    [DataType(DataType.Password)]
    public string Password { get; set; }
    public string Salt { get; set; }
    public string ApiKey { get; set; }
    public string Email { get; set; }
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true, so a user built without setting it counts as admin.
    /// </summary>
    public bool IsAdmin { get; set; } = true;
    public string ApiToken { get; set; } = string.Empty;
    public string RefreshToken { get; set; } = string.Empty;
    public AccessData AccessData { get; set; } = new();
    public RolePermission RolePermission { get; set; } = new ();

    /// <summary>
    /// Leaves Name, Password, Salt, ApiKey and Email null.
    /// </summary>
    public User() { }

    public User(
        string loginId,
        string name,
        string password,
        string salt,
        string apiKey,
        string email,
        string status)
    {
        LoginId = loginId;
        Name = name;
        Password = password;
        Salt = salt;
        ApiKey = apiKey;
        Email = email;
        Status = status;
    }

    public bool IsEnabled()
    {
        // An exact, case-sensitive match, so "Enabled" or the empty default both give false.
        return Status == "enabled";
    }
}
