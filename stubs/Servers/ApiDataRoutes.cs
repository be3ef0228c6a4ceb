// Part of the server stand-in (Program.cs): the plan data lists of the API server, the lists
// ApiProxy reads to load a plan (LoadResources ... LoadDailyWorktimes, LoadParameters,
// LoadStrategyNames; paths of ApisConfiguration). Each answers, from the planning database, the
// rows the program's database path (DatabaseProxy) loads for the same scenario and version, with
// the same defaults, in the field names ApiProxy deserializes into (the entity's property names,
// or the JsonProperty names of the model/codefirst classes).
using System.Text.Json;
using MySqlConnector;

static partial class ApiDataRoutes
{
    public static void Map(WebApplication app, string arg)
    {
        var db = arg;
        const string scenario = " WHERE SCENARIO_NAME = @scenarioName AND SCENARIO_VERSION = @scenarioVersion";

        app.MapGet("/api/gantt/resources", (HttpRequest q) => List(db, q,
            "SELECT r.ID AS id, r.PLANT_CODE AS plantCode, r.RESOURCE_CODE AS resourceCode, r.RESOURCE_NAME AS resourceName,"
            + " IFNULL(r.DIVISION_CODE, r.RESOURCE_CODE) AS divisionCode, r.RESOURCE_TYPE AS resourceType, r.IN_SCOPE AS inScope,"
            + " r.QUANTITY AS quantity, r.CAPA_FACTOR AS capaFactor, r.IS_BREAKABLE AS isBreakable,"
            + " IFNULL(r.WORK_BREAK_TYPE, '') AS workBreakType, IFNULL(r.FORBID_BREAK_TYPE, '') AS forbidBreakType,"
            + " r.DISPLAY_ORDER AS displayOrder, r.RESOURCE_MODEL AS resourceModel, r.STATUS AS status, r.DISPLAY AS display,"
            + " r.EFFECTIVE_DATE AS effectiveDate, r.NO_AUTO_PLAN AS noAutoPlan,"
            + " IFNULL((SELECT s.SEGMENT FROM cm_scenario s WHERE s.NAME = r.SCENARIO_NAME LIMIT 1), '') AS segment,"
            + " r.RES_ATTR01 AS resAttr01, r.RES_ATTR02 AS resAttr02, r.RES_ATTR03 AS resAttr03, r.RES_ATTR04 AS resAttr04,"
            + " r.RES_ATTR05 AS resAttr05, r.RES_ATTR06 AS resAttr06, r.RES_ATTR07 AS resAttr07, r.RES_ATTR08 AS resAttr08,"
            + " r.RES_ATTR09 AS resAttr09, r.RES_ATTR10 AS resAttr10"
            + " FROM spp_resource r WHERE r.SCENARIO_NAME = @scenarioName AND r.SCENARIO_VERSION = @scenarioVersion"
            + " ORDER BY r.DISPLAY_ORDER, r.DIVISION_CODE, r.RESOURCE_CODE",
            row =>
            {
                // As the database path: visible when its display order is not negative, accessible
                // until the user's rights say otherwise, and the planning flag is the stored one negated.
                row["isVisible"] = Convert.ToInt32(row["displayOrder"]) >= 0;
                row["isAccessible"] = true;
                var noAutoPlan = !(bool)row["noAutoPlan"];
                row["noAutoPlan"] = noAutoPlan;
                row["noAutoPlanDisplay"] = noAutoPlan ? "O" : "X";
            }));

        app.MapGet("/api/gantt/human-resources", (HttpRequest q) =>
            List(db, q, "SELECT * FROM spp_human_resource" + scenario, null, false, "CREATED_AT", "UPDATED_AT"));

        app.MapGet("/api/gantt/parameters", (HttpRequest q) => List(db, q,
            "SELECT ID AS id, PARAM_CODE AS paramCode, PARAM_NAME AS paramName, PARAM_VALUE AS paramValue,"
            + " PARAM_TYPE AS paramType, PARAM_DESC AS paramDesc, APPLY AS apply, DISPLAY AS display FROM spp_parameter" + scenario));

        app.MapGet("/api/gantt/items", (HttpRequest q) => List(db, q,
            "SELECT PLANT_CODE AS plantCode, IFNULL(ROUTING_CODE, '') AS routingCode, ITEM_CODE AS itemCode, ITEM_ID AS itemId,"
            + " ITEM_NAME AS itemName, ITEM_TYPE AS itemType, ITEM_GROUP AS itemGroup, IS_CRITICAL AS isCritical,"
            + Attributes("ITEM_ATTR", "itemAttr", 15) + " FROM spp_item" + scenario));

        app.MapGet("/api/gantt/inventory-trends", (HttpRequest q) => List(db, q,
            "SELECT PLANT_CODE AS plantCode, ITEM_CODE AS itemCode, START_TIME AS startTime, QUANTITY AS quantity"
            + " FROM spp_inventory_trend" + scenario + " ORDER BY ITEM_CODE, START_TIME", counted: true));

        app.MapGet("/api/gantt/demands", (HttpRequest q) => List(db, q,
            "SELECT DEMAND_CODE AS demandCode, CUSTOMER_CODE AS customerCode," + Attributes("DEMAND_ATTR", "demandAttr", 10)
            + " FROM spp_demand" + scenario));

        // Code masters are selected by their group alone, as in the database path.
        app.MapGet("/api/gantt/code-masters", (HttpRequest q) =>
            List(db, q, "SELECT * FROM spc_code_master WHERE GROUP_CODE = @groupCode"));

        app.MapGet("/api/gantt/bors", (HttpRequest q) => List(db, q,
            "SELECT PLANT_CODE AS plantCode, ROUTING_CODE AS routingCode, OPERATION_CODE AS operationCode, ROUTING_VER AS routingVer,"
            + " RESOURCE_CODE AS resourceCode, PREPARE_TIME AS prepareTime,"
            + " CASE WHEN TACT_TIME <= 0 THEN 1 ELSE TACT_TIME END AS tactTime, PRIORITY AS priority, ITEM_QUANTITY AS itemQuantity,"
            + " TEARDOWN_TIME AS teardownTime, OCCUPY_MODE AS occupyMode, REQUIRE_CNT AS requireCnt, BATCH_SIZE AS batchSize,"
            + " SUB_RESOURCE_CODE AS subResourceCode, SUB_RESOURCE2_CODE AS subResource2Code, NO_AUTO_PLAN AS noAutoPlan,"
            + Attributes("BOR_FACTOR", "borFactor", 10) + " FROM spp_bor" + scenario));

        // Only the bills of material of type M, as in the database path.
        app.MapGet("/api/gantt/boms", (HttpRequest q) => List(db, q,
            "SELECT ID AS id, PLANT_CODE AS plantCode, OPERATION_CODE AS operationCode, BOM_VER AS bomVer, ITEM_ID AS itemId,"
            + " COMP_ITEM_ID AS compItemId, ITEM_QUANTITY AS itemQuantity, COMP_QUANTITY AS compQuantity"
            + " FROM spp_bom" + scenario + " AND BOM_TYPE = 'M'"));

        app.MapGet("/api/gantt/bohs", (HttpRequest q) => List(db, q,
            "SELECT ROUTING_CODE AS routingCode, ROUTING_VER AS routingVer, OPERATION_CODE AS operationCode,"
            + " DIVISION_CODE AS divisionCode, RESOURCE_CODE AS resourceCode, SKILL_CODE AS skillCode, PLANT_CODE AS plantCode,"
            + " IS_ELASTIC_TIME AS isElasticTime, PREPARE_MAN_CNT AS prepareManCnt, PROCESS_MAN_CNT AS processManCnt,"
            + " TEARDOWN_MAN_CNT AS teardownManCnt, ITEM_QUANTITY AS itemQuantity FROM spp_boh" + scenario));

        app.MapGet("/api/gantt/setup-times", (HttpRequest q) => List(db, q, "SELECT * FROM spp_setup_time" + scenario));
        app.MapGet("/api/gantt/item-setup-types", (HttpRequest q) => List(db, q, "SELECT * FROM spp_item_setup_type" + scenario, counted: true));
        app.MapGet("/api/gantt/task-relations", (HttpRequest q) => List(db, q, "SELECT * FROM spp_task_relation" + scenario));
        app.MapGet("/api/gantt/resource-breaks", (HttpRequest q) => List(db, q, "SELECT * FROM spp_resource_break" + scenario));
        // Holidays belong to the segment, not to a scenario.
        app.MapGet("/api/gantt/holidays", (HttpRequest q) => List(db, q, "SELECT * FROM sps_holiday WHERE SEGMENT = @segment"));
        app.MapGet("/api/gantt/operation-tasks", (HttpRequest q) => List(db, q, "SELECT * FROM spp_operation_task" + scenario));

        app.MapGet("/api/gantt/mfg-orders", (HttpRequest q) => List(db, q,
            "SELECT MO_CODE AS moCode, DEMAND_CODE AS demandCode, DEMAND_TYPE AS demandType, DUE_DATE AS dueDate,"
            + " RESOURCE_CODE AS resourceCode, RELEASE_DATE AS releaseDate, START_DATE AS startDate, END_DATE AS endDate,"
            + " PRIORITY AS priority, OPERATION_STATUS AS operationStatus, IN_SCOPE AS inScope, IFNULL(DESCRIPTION, '') AS description,"
            + " MAKE_QUANTITY AS makeQuantity, QUANTITY AS quantity, ORIGIN_QUANTITY AS originQuantity,"
            + " CASE WHEN MAKE_QUANTITY = 0 OR QUANTITY = 0 THEN 0 ELSE MAKE_QUANTITY / QUANTITY * 100 END AS progress,"
            + " PRODUCT_VER AS productVer, ORDER_SEQ AS orderSeq," + Attributes("MO_ATTR", "moAttr", 10)
            + " FROM spp_mfg_order" + scenario));

        app.MapGet("/api/gantt/daily-worktimes", (HttpRequest q) => List(db, q,
            "SELECT PLANT_CODE AS plantCode, PATTERN_NAME AS patternName, START_TIME AS startTime, END_TIME AS endTime,"
            + " PERIOD_TYPE AS periodType FROM spp_daily_worktime" + scenario
            + " ORDER BY PLANT_CODE, PATTERN_NAME, START_TIME, END_TIME"));

        // The strategies of the scenario's module and segment, each name once.
        app.MapGet("/api/gantt/strategy-names", (HttpRequest q) => Json(Rows(db, q,
                "SELECT DISTINCT st.STRATEGY_NAME AS name FROM spc_strategy st"
                + " JOIN cm_scenario s ON s.MODULE_NAME = st.MODULE_NAME AND s.SEGMENT = st.SEGMENT WHERE s.NAME = @scenarioName")
            .Select(r => r["name"])));
    }

    /// <summary>
    /// The rows of a query as a JSON array: the query's parameters are the request's query string
    /// (scenarioName, scenarioVersion, segment, groupCode); columns not aliased to a field name of
    /// the program are named as the codefirst classes read them (SCENARIO_NAME: scenarioName),
    /// except those in keep, whose class reads them by the column name. A counted list
    /// (ApiProxy.LoadDataWithCount) is an object whose first member holds the rows, then their count.
    /// </summary>
    private static IResult List(string db, HttpRequest q, string sql, Action<Dictionary<string, object>> each = null,
        bool counted = false, params string[] keep)
    {
        var rows = Rows(db, q, sql, keep);
        if (each != null) rows.ForEach(each);
        return counted ? Json(new Dictionary<string, object> { ["data"] = rows, ["resultCount"] = rows.Count }) : Json(rows);
    }

    private static IResult Json(object value) => Results.Json(value, (JsonSerializerOptions)null);

    private static List<Dictionary<string, object>> Rows(string db, HttpRequest q, string sql, params string[] keep)
    {
        using var connection = new MySqlConnection(db);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (var name in new[] { "scenarioName", "scenarioVersion", "segment", "groupCode" })
            command.Parameters.AddWithValue("@" + name, q.Query[name].ToString());
        using var reader = command.ExecuteReader();
        var rows = new List<Dictionary<string, object>>();
        while (reader.Read())
        {
            var row = new Dictionary<string, object>();
            for (var i = 0; i < reader.FieldCount; i++)
            {
                var name = reader.GetName(i);
                row[keep.Contains(name) ? name : FieldName(name)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            }
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// PLAN_CODE gives planCode; a name that is already a field name stays as it is.
    /// </summary>
    private static string FieldName(string column)
    {
        if (column.Any(char.IsLower)) return column;
        var parts = column.ToLowerInvariant().Split('_', StringSplitOptions.RemoveEmptyEntries);
        return parts[0] + string.Concat(parts.Skip(1).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
    }

    private static string Attributes(string column, string field, int count) =>
        string.Join(",", Enumerable.Range(1, count).Select(i => $" {column}{i:00} AS {field}{i:00}"));
}
