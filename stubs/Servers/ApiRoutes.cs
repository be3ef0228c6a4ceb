// Part of the server stand-in (Program.cs): the API server's routes other than the plan data lists
// (those are in ApiDataRoutes.cs), as model/ApiProxy.cs calls them at the paths of ApisConfiguration.
// This file: log-in and log-out against the users table (cm_user, with the program's own password
// check), DMLogin, the permission calls, rights, is-admin, the access user list and the licence
// (always refused). ApiRoutes.Scenarios.cs: scenarios and versions, publish, confirm, status, version
// copy, PSI, plan run histories. ApiRoutes.Batch.cs: batch runs, batch histories and Airflow.
//
// The users table keeps no rights, groups or views: as on the program's database path, a user the
// table accepts (status "enabled") works with full rights; any other user has none.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using MySqlConnector;

static partial class ApiRoutes
{
    /// <summary>The rights of an enabled user: read, write and execute.</summary>
    const string FullRights = "rwx";

    /// <summary>How long a log-in counts as present after its last access (the program refreshes every 10 minutes).</summary>
    static readonly TimeSpan AccessLifetime = TimeSpan.FromMinutes(20);

    static string Db;

    /// <summary>The log-ins of this server: bearer token to login id.</summary>
    static readonly ConcurrentDictionary<string, string> Tokens = new();

    /// <summary>The users logged in now: login id to their last access.</summary>
    static readonly ConcurrentDictionary<string, Access> Accesses = new();

    record Access(string UserName, string IpAddress, DateTimeOffset ExpirationTime);

    record UserRow(string LoginId, string Name, string Password, string Salt, string Email, string Status);

    public static void Map(WebApplication app, string arg)
    {
        Db = arg;
        MapBatch(app, app.Configuration["Data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
        MapScenarios(app);

        // ApiProxy.Login: the reply's "status" must be "OK", else its "errorDetail" is the error key.
        app.MapPost("/api/gantt/login/{loginId}", async (string loginId, HttpContext context) =>
        {
            var body = await ReadBody(context);
            var (user, error) = CheckLogin(loginId, Str(body, "password"));
            if (user == null)
                return Results.Json(new { status = error == "PasswordNotMatch" ? "Unauthorized" : "Forbidden", errorDetail = error });
            return Results.Json(LoggedIn(user, Str(body, "ipAddress"), "OK"));
        });

        // ApiProxy.DMLogin: the reply is read as the user itself, so a refusal is an HTTP error.
        app.MapPost("/auth/{loginId}/login", async (string loginId, HttpContext context) =>
        {
            var body = await ReadBody(context);
            var (user, error) = CheckLogin(loginId, Str(body, "password"));
            if (user == null)
                return Results.Json(new { errorDetail = error }, statusCode: error == "PasswordNotMatch" ? 401 : 403);
            return Results.Json(LoggedIn(user, Str(body, "ipAddress"), null));
        });

        // ApiProxy.Logout: the first value of the reply is the result.
        app.MapPost("/api/gantt/logout/{loginId}", (string loginId, HttpContext context) =>
        {
            var token = Token(context);
            if (token == null || Tokens.GetValueOrDefault(token) != loginId)
                return Results.Unauthorized();
            Tokens.TryRemove(token, out _);
            if (!Tokens.Values.Contains(loginId))
                Accesses.TryRemove(loginId, out _);
            return Results.Json(new { value = true });
        });

        // ApiProxy.UpdateGanttAccessUser (the access refresh timer) records the access.
        app.MapMethods("/api/gantt/access/users/{loginId}", ["PATCH"], async (string loginId, HttpContext context) =>
        {
            if (LoginOf(context) != loginId)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            var user = LoadUser(loginId);
            Accesses[loginId] = new Access(user?.Name ?? loginId, Str(body, "ipAddress"), DateTimeOffset.Now + AccessLifetime);
            // A log-out between the token check and the record above leaves no access behind.
            if (!Tokens.Values.Contains(loginId))
                Accesses.TryRemove(loginId, out _);
            return Results.Json(new { value = true });
        });

        // ApiProxy.LoadGanttAccessUserList (sent without a token): the users logged in now.
        app.MapGet("/api/gantt/access/users", () =>
        {
            var now = DateTimeOffset.Now;
            return Results.Json(Accesses
                .Where(a => a.Value.ExpirationTime > now)
                .OrderBy(a => a.Key)
                .Select(a => new { loginId = a.Key, userName = a.Value.UserName, ipAddress = a.Value.IpAddress, expirationTime = a.Value.ExpirationTime }));
        });

        // ApiProxy.ConfirmSmartGanttPermission: the member "permission" must hold "r".
        app.MapGet("/api/gantt/permission", (HttpContext context) =>
        {
            var loginId = LoginOf(context);
            return loginId == null ? Results.Unauthorized() : Results.Json(new { permission = Rights(LoadUser(loginId)) });
        });

        // ApiProxy.LoadRolePermissions and GetViewPermission: entries of viewName and permission.
        app.MapGet("/api/gantt/users/{loginId}/permissions", (string loginId, HttpContext context) => RolePermissions(loginId, context));
        app.MapGet("/api/gantt/users/{loginId}/views", (string loginId, HttpContext context) => RolePermissions(loginId, context));

        // ApiProxy.LoadUserAccessRightData: the rights by segment, plant, division, published,
        // final, scenario#version (AccessData); "*" stands for every value.
        app.MapGet("/api/gantt/access/users/{loginId}/rights", (string loginId, HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            var user = LoadUser(loginId);
            if (user == null)
                return Results.NotFound();
            var right = user.Status == "enabled" ? "write" : "none";
            var every = new Dictionary<string, string> { ["*"] = right };
            var both = new Dictionary<string, string> { ["True"] = right, ["False"] = right };
            return Results.Json(new Dictionary<string, object>
            {
                ["segment"] = every,
                ["plantCode"] = every,
                ["divisionCode"] = every,
                ["isPublished"] = both,
                ["isFinal"] = both,
                ["scenario#version"] = new Dictionary<string, string> { ["*#*"] = right },
                ["gantt_activity"] = new Dictionary<string, string>(),
            });
        });

        // ApiProxy.LoadFullAccessRight: the member "value".
        app.MapGet("/api/gantt/access/rights", (HttpContext context) =>
        {
            var loginId = LoginOf(context);
            return loginId == null ? Results.Unauthorized() : Results.Json(new { value = LoadUser(loginId)?.Status == "enabled" });
        });

        // ApiProxy.IsAdmin: entries of loginId and groupId; a groupId makes an admin.
        app.MapGet("/api/gantt/users/admin", (HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            return Results.Json(LoadUsers().Select(u => new { loginId = u.LoginId, userName = u.Name, groupId = u.Status == "enabled" ? "admin" : null }));
        });

        // ApiProxy.GetLicense (and its second path on a 404): the licence is always refused, so
        // the program's licence check stops an API log-in.
        app.MapGet("/api/gantt/license", () => RefuseLicense());
        app.MapGet("/auth/license-contents", () => RefuseLicense());
    }

    static IResult RefuseLicense() =>
        Results.Json(new { status = "Forbidden", errorDetail = "The server stand-in grants no licence." }, statusCode: 403);

    static IResult RolePermissions(string loginId, HttpContext context)
    {
        if (LoginOf(context) == null)
            return Results.Unauthorized();
        var user = LoadUser(loginId);
        if (user == null)
            return Results.NotFound();
        var rights = Rights(user);
        return Results.Json(new[] { "smartgantt", "scenario-published", "scenario-confirm" }
            .Select(view => new { viewName = view, permission = rights }));
    }

    static string Rights(UserRow user) => user?.Status == "enabled" ? FullRights : string.Empty;

    /// <summary>
    /// The program's database log-in (DatabaseProxy.Login): unknown id, a status other than
    /// enabled, then the password (PBKDF2 of the salt, or plain without one). The password comes
    /// as Base64 of its ISO-8859-1 bytes (ApiProxy.Btoa).
    /// </summary>
    static (UserRow user, string error) CheckLogin(string loginId, string encodedPassword)
    {
        var user = LoadUser(loginId);
        if (user == null)
            return (null, "UnregisteredId");
        switch (user.Status)
        {
            case "enabled": break;
            case "blocked": return (null, "BlockedUser");
            case "disabled": return (null, "DisabledUser");
            case "pending": return (null, "EmailNotConfirmed");
        }
        string password;
        try { password = Encoding.Latin1.GetString(Convert.FromBase64String(encodedPassword ?? string.Empty)); }
        catch (FormatException) { return (null, "PasswordNotMatch"); }
        var stored = string.IsNullOrEmpty(user.Salt)
            ? password
            : Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(user.Salt), 10000, HashAlgorithmName.SHA1, 32));
        if (user.Password == null || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(user.Password), Encoding.UTF8.GetBytes(stored)))
            return (null, "PasswordNotMatch");
        return (user, null);
    }

    /// <summary>A new log-in: its token, and the user's access recorded.</summary>
    static Dictionary<string, object> LoggedIn(UserRow user, string ipAddress, string status)
    {
        var token = Guid.NewGuid().ToString("N");
        Tokens[token] = user.LoginId;
        Accesses[user.LoginId] = new Access(user.Name ?? user.LoginId, ipAddress, DateTimeOffset.Now + AccessLifetime);
        var reply = new Dictionary<string, object>
        {
            ["loginId"] = user.LoginId,
            ["userName"] = user.Name,
            ["email"] = user.Email,
            ["apiToken"] = token,
            ["refreshToken"] = Guid.NewGuid().ToString("N"),
        };
        if (status != null)
            reply["status"] = status;
        return reply;
    }

    static string Token(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.Ordinal) ? header.Substring(7) : null;
    }

    /// <summary>The login id of the request's bearer token, or null.</summary>
    static string LoginOf(HttpContext context)
    {
        var token = Token(context);
        return token != null && Tokens.TryGetValue(token, out var loginId) ? loginId : null;
    }

    static UserRow LoadUser(string loginId) =>
        LoadUsers("WHERE LOGIN_ID = @loginId", ("@loginId", loginId)).FirstOrDefault();

    static List<UserRow> LoadUsers(string where = "", params (string, object)[] parameters)
    {
        var users = new List<UserRow>();
        using var connection = Open();
        using var command = Command(connection, $"SELECT LOGIN_ID, NAME, PWD, SALT, EMAIL, STATUS FROM cm_user {where} ORDER BY LOGIN_ID", parameters);
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            users.Add(new UserRow(reader.GetString(0), Text(reader, 1), Text(reader, 2), Text(reader, 3), Text(reader, 4), reader.GetString(5)));
        }
        return users;
    }

    // Helpers shared by the ApiRoutes files.

    static MySqlConnection Open()
    {
        var connection = new MySqlConnection(Db);
        connection.Open();
        return connection;
    }

    static MySqlCommand Command(MySqlConnection connection, string sql, params (string name, object value)[] parameters)
    {
        var command = new MySqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }
        return command;
    }

    static string Text(MySqlDataReader reader, int i) => reader.IsDBNull(i) ? null : reader.GetValue(i).ToString();

    static bool? Flag(MySqlDataReader reader, int i) => reader.IsDBNull(i) ? null : Convert.ToBoolean(reader.GetValue(i));

    /// <summary>A time of the database (kept in UTC, as the program's database path reads it) with its offset.</summary>
    static DateTimeOffset? Time(MySqlDataReader reader, int i) =>
        reader.IsDBNull(i) ? null : new DateTimeOffset(DateTime.SpecifyKind(reader.GetDateTime(i), DateTimeKind.Utc));

    static async Task<JsonElement> ReadBody(HttpContext context)
    {
        using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? default : JsonDocument.Parse(text).RootElement.Clone();
    }

    static string Str(JsonElement body, string name) =>
        body.ValueKind == JsonValueKind.Object && body.TryGetProperty(name, out var value)
            ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Null ? null : value.GetRawText())
            : null;

    static string Query(HttpContext context, string name)
    {
        var value = context.Request.Query[name].ToString();
        return string.IsNullOrEmpty(value) ? null : value;
    }
}
