// Part of the server stand-in (Program.cs, ApiRoutes.cs): the API server's scenario routes, answered
// from and written to the planning database: the scenario list (cm_scenario) and versions
// (cm_scenario_version), publish and confirm (they change those rows), the plan status of a version
// (its rows of spp_operation_schedule), the copy of a version (its rows in every table of the
// scenario data), PSI creation (spp_inventory_trend from the plan) and the plan run histories (the
// versions with their run status).
using System.Net;
using MySqlConnector;

static partial class ApiRoutes
{
    /// <summary>The run status the versions keep for a finished plan run; the histories give it as result code "0".</summary>
    const string RunDone = "DONE";

    static void MapScenarios(WebApplication app)
    {
        // ApiProxy.LoadScenarios: the scenarios of the module, each with the user's access right.
        app.MapGet("/api/gantt/scenarios", (HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var right = AccessRight(loginId);
            var scenarios = new List<Dictionary<string, object>>();
            using var connection = Open();
            using var command = Command(connection,
                "SELECT NAME, SITE_NAME, MODULE_NAME, DESCRIPTION, SEGMENT, IS_FINAL, IS_PUBLISHED, CREATED_AT, UPDATED_AT FROM cm_scenario"
                + " WHERE MODULE_NAME LIKE CONCAT('%', @module, '%') ORDER BY UPDATED_AT DESC, CREATED_AT DESC",
                ("@module", Query(context, "moduleName") ?? string.Empty));
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                scenarios.Add(ScenarioFields(reader, 0, right));
            }
            return Results.Json(scenarios);
        });

        // ApiProxy.LoadScenarioVersions: it renames scenarioName, description, createdAt and
        // updatedAt to the version fields of Scenario.
        app.MapGet("/api/gantt/scenarios/{name}/versions", (string name, HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var right = AccessRight(loginId);
            var versions = new List<object>();
            using var connection = Open();
            using var command = Command(connection,
                "SELECT VERSION, DESCRIPTION, STATUS, IS_FINAL, CREATED_AT, UPDATED_AT FROM cm_scenario_version WHERE SCENARIO_NAME = @name ORDER BY CREATED_AT",
                ("@name", name));
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                versions.Add(new
                {
                    scenarioName = name,
                    version = reader.GetString(0),
                    description = Text(reader, 1),
                    status = Text(reader, 2),
                    isFinal = Flag(reader, 3) ?? false,
                    createdAt = Time(reader, 4),
                    updatedAt = Time(reader, 5),
                    segment = Query(context, "segment"),
                    accessRight = right,
                });
            }
            return Results.Json(versions);
        });

        // ApiProxy.ScenarioPublish: the scenario's published flag.
        app.MapMethods("/api/gantt/scenarios/{name}/publish", ["PATCH"], async (string name, HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            var published = !bool.TryParse(Str(body, "isPublished"), out var flag) || flag;
            using var connection = Open();
            using var command = Command(connection,
                "UPDATE cm_scenario SET IS_PUBLISHED = @published, UPDATED_AT = UTC_TIMESTAMP(6) WHERE NAME = @name",
                ("@published", published), ("@name", name));
            return command.ExecuteNonQuery() == 0 ? Results.NotFound() : Results.Json(new { value = true });
        });

        // ApiProxy.ScenarioFinal: the version and its scenario confirmed; the value says whether
        // the version was there.
        app.MapGet("/api/gantt/scenarios/confirm", (HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            var name = Query(context, "scenarioName");
            using var connection = Open();
            using var transaction = connection.BeginTransaction();
            using var version = Command(connection,
                "UPDATE cm_scenario_version SET IS_FINAL = 1, CONFIRM_TIME = UTC_TIMESTAMP(6), UPDATED_AT = UTC_TIMESTAMP(6)"
                + " WHERE SCENARIO_NAME = @name AND VERSION = @version",
                ("@name", name), ("@version", Query(context, "scenarioVersion")));
            version.Transaction = transaction;
            if (version.ExecuteNonQuery() == 0)
                return Results.Json(new { value = false });
            using var scenario = Command(connection,
                "UPDATE cm_scenario SET IS_FINAL = 1, CONFIRM_TIME = UTC_TIMESTAMP(6), UPDATED_AT = UTC_TIMESTAMP(6) WHERE NAME = @name",
                ("@name", name));
            scenario.Transaction = transaction;
            scenario.ExecuteNonQuery();
            transaction.Commit();
            return Results.Json(new { value = true });
        });

        // ApiProxy.GetScenarioStatus: read as ProductionPlan(planExist, startTime, endTime).
        app.MapGet("/api/gantt/scenarios/status", (HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            using var connection = Open();
            using var command = Command(connection,
                "SELECT COUNT(*), MIN(START_TIME), MAX(END_TIME) FROM spp_operation_schedule WHERE SCENARIO_NAME = @name AND SCENARIO_VERSION = @version",
                ("@name", Query(context, "scenarioName")), ("@version", Query(context, "scenarioVersion")));
            using var reader = command.ExecuteReader();
            reader.Read();
            return Results.Json(new
            {
                planExist = reader.GetInt64(0) > 0,
                startTime = Time(reader, 1)?.ToString("o"),
                endTime = Time(reader, 2)?.ToString("o"),
            });
        });

        // ApiProxy.CopyScenario: the source version in the path, the new version in the body; the
        // reply is the new version as a Scenario.
        app.MapPost("/api/gantt/scenarios/versions/{source}/copy", async (string source, HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            var name = Str(body, "scenarioName");
            var target = Str(body, "version");
            if (string.IsNullOrEmpty(target))
                return Results.BadRequest();
            using var connection = Open();
            using var transaction = connection.BeginTransaction();
            if (!VersionExists(connection, transaction, name, source))
                return Results.NotFound();
            if (VersionExists(connection, transaction, name, target))
                return Results.Conflict();
            using (var version = Command(connection,
                       "INSERT INTO cm_scenario_version (DESCRIPTION, IS_FINAL, STATUS, CREATED_AT, UPDATED_AT, SCENARIO_NAME, VERSION)"
                       + " SELECT @description, 0, STATUS, UTC_TIMESTAMP(6), UTC_TIMESTAMP(6), SCENARIO_NAME, @target FROM cm_scenario_version"
                       + " WHERE SCENARIO_NAME = @name AND VERSION = @source",
                       ("@description", Str(body, "description")), ("@target", target), ("@name", name), ("@source", source)))
            {
                version.Transaction = transaction;
                version.ExecuteNonQuery();
            }
            foreach (var (table, columns) in ScenarioDataTables(connection, transaction))
            {
                var list = string.Join(", ", columns.Select(c => $"`{c}`"));
                var values = string.Join(", ", columns.Select(c => c.Equals("SCENARIO_VERSION", StringComparison.OrdinalIgnoreCase) ? "@target" : $"`{c}`"));
                using var copy = Command(connection,
                    $"INSERT INTO `{table}` ({list}) SELECT {values} FROM `{table}` WHERE SCENARIO_NAME = @name AND SCENARIO_VERSION = @source",
                    ("@target", target), ("@name", name), ("@source", source));
                copy.Transaction = transaction;
                copy.ExecuteNonQuery();
            }
            transaction.Commit();
            return Results.Json(LoadVersion(connection, name, target, AccessRight(loginId)));
        });

        // ApiProxy.CreatePsi: the inventory trend of the version made again from its plan.
        app.MapPut("/api/gantt/psi", async (HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            var name = Str(body, "scenario");
            var version = WebUtility.UrlDecode(Str(body, "scenarioVersion") ?? string.Empty);
            using var connection = Open();
            using var transaction = connection.BeginTransaction();
            if (!VersionExists(connection, transaction, name, version))
                return Results.Json(new { value = false });
            CreatePsi(connection, transaction, name, version, loginId);
            transaction.Commit();
            return Results.Json(new { value = true });
        });

        // ApiProxy.LoadPlanRunHistories (sent without a token): the plan runs of the versions.
        // It renames scenarioName, scenarioVersion, finishedAt and resultCode to Scenario's fields.
        app.MapGet("/api/gantt/plan-run-histories", (HttpContext context) =>
        {
            var resultCode = Query(context, "resultCode");
            var histories = new List<object>();
            using var connection = Open();
            using var command = Command(connection,
                "SELECT v.ID, v.SCENARIO_NAME, v.VERSION, v.STATUS, v.CREATED_AT, v.UPDATED_AT, s.SEGMENT, s.MODULE_NAME"
                + " FROM cm_scenario_version v JOIN cm_scenario s ON s.NAME = v.SCENARIO_NAME"
                + " WHERE v.STATUS IS NOT NULL AND s.MODULE_NAME LIKE CONCAT('%', @module, '%')"
                + " AND (@scenario IS NULL OR v.SCENARIO_NAME = @scenario) AND (@request IS NULL OR v.ID = @request)"
                + " ORDER BY v.UPDATED_AT DESC",
                ("@module", Query(context, "moduleName") ?? string.Empty), ("@scenario", Query(context, "scenarioName")),
                ("@request", Query(context, "requestId")));
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var status = Text(reader, 3);
                var code = status == RunDone ? "0" : status;
                if (resultCode != null && code != resultCode)
                    continue;
                histories.Add(new
                {
                    requestId = reader.GetInt64(0).ToString(),
                    scenarioName = reader.GetString(1),
                    scenarioVersion = reader.GetString(2),
                    segment = Text(reader, 6),
                    moduleName = Text(reader, 7),
                    startedAt = Time(reader, 4),
                    finishedAt = Time(reader, 5),
                    resultCode = code,
                });
            }
            return Results.Json(histories);
        });
    }

    /// <summary>The scenarios' access right of a user: write for an enabled user, else none.</summary>
    static string AccessRight(string loginId) => LoadUser(loginId)?.Status == "enabled" ? "write" : "none";

    /// <summary>The scenario fields of Scenario, from NAME ... UPDATED_AT of cm_scenario at column <paramref name="at"/>.</summary>
    static Dictionary<string, object> ScenarioFields(MySqlDataReader reader, int at, string right) => new()
    {
        ["name"] = reader.GetString(at),
        ["siteName"] = Text(reader, at + 1),
        ["moduleName"] = Text(reader, at + 2),
        ["description"] = Text(reader, at + 3),
        ["segment"] = Text(reader, at + 4),
        ["isFinal"] = Flag(reader, at + 5) ?? false,
        ["isPublished"] = Flag(reader, at + 6),
        ["createdAt"] = Time(reader, at + 7),
        ["updatedAt"] = Time(reader, at + 8),
        ["accessRight"] = right,
    };

    /// <summary>A version with its scenario, in the field names of Scenario.</summary>
    static Dictionary<string, object> LoadVersion(MySqlConnection connection, string name, string version, string right)
    {
        using var command = Command(connection,
            "SELECT s.NAME, s.SITE_NAME, s.MODULE_NAME, s.DESCRIPTION, s.SEGMENT, s.IS_FINAL, s.IS_PUBLISHED, s.CREATED_AT, s.UPDATED_AT,"
            + " v.VERSION, v.DESCRIPTION, v.STATUS, v.CREATED_AT, v.UPDATED_AT"
            + " FROM cm_scenario_version v JOIN cm_scenario s ON s.NAME = v.SCENARIO_NAME WHERE v.SCENARIO_NAME = @name AND v.VERSION = @version",
            ("@name", name), ("@version", version));
        using var reader = command.ExecuteReader();
        if (!reader.Read())
            return null;
        var fields = ScenarioFields(reader, 0, right);
        fields["version"] = reader.GetString(9);
        fields["versionDescription"] = Text(reader, 10);
        fields["status"] = Text(reader, 11);
        fields["versionCreatedAt"] = Time(reader, 12);
        fields["versionUpdatedAt"] = Time(reader, 13);
        return fields;
    }

    static bool VersionExists(MySqlConnection connection, MySqlTransaction transaction, string name, string version)
    {
        using var command = Command(connection,
            "SELECT COUNT(*) FROM cm_scenario_version WHERE SCENARIO_NAME = @name AND VERSION = @version", ("@name", name), ("@version", version));
        command.Transaction = transaction;
        return Convert.ToInt64(command.ExecuteScalar()) > 0;
    }

    /// <summary>
    /// The tables of the scenario data: those with SCENARIO_NAME and SCENARIO_VERSION, except the
    /// audit tables (their rows are the history of changes); each with its columns but the ID,
    /// which the copy gets anew.
    /// </summary>
    static List<(string table, List<string> columns)> ScenarioDataTables(MySqlConnection connection, MySqlTransaction transaction)
    {
        var tables = new Dictionary<string, List<string>>();
        using var command = Command(connection,
            "SELECT TABLE_NAME, COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() ORDER BY TABLE_NAME, ORDINAL_POSITION");
        command.Transaction = transaction;
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var table = reader.GetString(0);
            if (!tables.TryGetValue(table, out var columns))
                tables[table] = columns = new List<string>();
            columns.Add(reader.GetString(1));
        }
        return tables
            .Where(t => !t.Key.EndsWith("_aud", StringComparison.OrdinalIgnoreCase)
                        && t.Value.Contains("SCENARIO_NAME", StringComparer.OrdinalIgnoreCase)
                        && t.Value.Contains("SCENARIO_VERSION", StringComparer.OrdinalIgnoreCase))
            .Select(t => (t.Key, t.Value.Where(c => !c.Equals("ID", StringComparison.OrdinalIgnoreCase)).ToList()))
            .ToList();
    }

    /// <summary>
    /// PSI (production, sales, inventory) of a version: for each item, the stock from the
    /// inventory on hand, plus what the plan makes (the quantity of its last operations, at
    /// their end) and less what the demands take (at their due date). Each stock level becomes a
    /// row of spp_inventory_trend from its change to the next one.
    /// </summary>
    static void CreatePsi(MySqlConnection connection, MySqlTransaction transaction, string name, string version, string loginId)
    {
        var scenario = new[] { ("@name", (object)name), ("@version", version) };
        var changes = new List<(string plant, string item, DateTime time, decimal quantity)>();
        void Read(string sql)
        {
            using var command = Command(connection, sql, scenario);
            command.Transaction = transaction;
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                changes.Add((reader.GetString(0), reader.GetString(1), reader.GetDateTime(2), reader.GetDecimal(3)));
            }
        }
        // The plan: made at the end of the last operation of an order.
        Read("SELECT o.PLANT_CODE, o.ITEM_CODE, o.END_TIME, o.QUANTITY FROM spp_operation_schedule o"
             + " JOIN spp_operation_task t ON t.SCENARIO_NAME = o.SCENARIO_NAME AND t.SCENARIO_VERSION = o.SCENARIO_VERSION"
             + " AND t.MO_CODE = o.MO_CODE AND t.OPERATION_CODE = o.OPERATION_CODE AND t.LAST_OP = 1"
             + " WHERE o.SCENARIO_NAME = @name AND o.SCENARIO_VERSION = @version");
        // The demands: taken at their due date.
        Read("SELECT PLANT_CODE, ITEM_CODE, DUE_DATE, -QUANTITY FROM spp_demand"
             + " WHERE SCENARIO_NAME = @name AND SCENARIO_VERSION = @version AND DUE_DATE IS NOT NULL");
        // The stock on hand: there at the first change of the item.
        var onHand = new Dictionary<(string, string), decimal>();
        using (var command = Command(connection,
                   "SELECT PLANT_CODE, ITEM_ID, SUM(QUANTITY) FROM spp_inventory WHERE SCENARIO_NAME = @name AND SCENARIO_VERSION = @version GROUP BY PLANT_CODE, ITEM_ID",
                   scenario))
        {
            command.Transaction = transaction;
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                onHand[(reader.GetString(0), reader.GetString(1))] = reader.GetDecimal(2);
            }
        }

        using (var delete = Command(connection, "DELETE FROM spp_inventory_trend WHERE SCENARIO_NAME = @name AND SCENARIO_VERSION = @version", scenario))
        {
            delete.Transaction = transaction;
            delete.ExecuteNonQuery();
        }
        foreach (var item in changes.GroupBy(c => (c.plant, c.item)))
        {
            var stock = onHand.GetValueOrDefault(item.Key);
            var steps = item.GroupBy(c => c.time).OrderBy(g => g.Key).Select(g => (time: g.Key, quantity: g.Sum(c => c.quantity))).ToList();
            for (var i = 0; i < steps.Count; i++)
            {
                stock += steps[i].quantity;
                var end = i + 1 < steps.Count ? steps[i + 1].time : steps[i].time;
                using var insert = Command(connection,
                    "INSERT INTO spp_inventory_trend (SCENARIO_NAME, SCENARIO_VERSION, PLANT_CODE, ITEM_CODE, QUANTITY, START_TIME, END_TIME, CREATOR, CREATED_AT)"
                    + " VALUES (@name, @version, @plant, @item, @quantity, @start, @end, @creator, UTC_TIMESTAMP(6))",
                    ("@name", name), ("@version", version), ("@plant", item.Key.plant), ("@item", item.Key.item), ("@quantity", stock),
                    ("@start", steps[i].time), ("@end", end), ("@creator", loginId));
                insert.Transaction = transaction;
                insert.ExecuteNonQuery();
            }
        }
    }
}
