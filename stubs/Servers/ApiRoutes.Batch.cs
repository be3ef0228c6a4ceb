// Part of the server stand-in (Program.cs, ApiRoutes.cs): the API server's batch routes. A batch run
// (ApiProxy.RunBatchJob) and an Airflow DAG run (ApiProxy.Airflow) ask the server to command other
// machines; this stand-in commands none: it records the request as an entry of the batch histories
// (kept in api-batch-histories.json of the data folder) and answers as the program expects. The
// batch histories (ApiProxy.LoadLatestBatchHistory) are read from those entries.
using System.Globalization;
using System.Text.Json;

static partial class ApiRoutes
{
    /// <summary>
    /// The status of a recorded run. The program reads 1 as in progress; nothing runs the request
    /// here, so it is over when recorded.
    /// </summary>
    const int RunEnded = 2;

    static readonly object HistoryLock = new();
    static string HistoryFile;

    record BatchRun(string JobId, string Name, string Kind, string LoginId, string ScenarioName, string ScenarioVersion,
        JsonElement? Conf, int Status, DateTime StartTime, DateTime EndTime);

    static void MapBatch(WebApplication app, string data)
    {
        Directory.CreateDirectory(data);
        HistoryFile = Path.Combine(data, "api-batch-histories.json");

        // ApiProxy.RunBatchJob: the job id is the value of the reply.
        app.MapPost("/api/gantt/batch/{configName}", async (string configName, HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            var run = Record(configName, "batch", loginId, Str(body, "scenarioName"), Str(body, "scenarioVersion"), null);
            return Results.Json(new { jobId = run.JobId });
        });

        // ApiProxy.LoadLatestBatchHistory: by name and start time window, ordered and limited.
        app.MapGet("/api/gantt/batch-histories", (HttpContext context) =>
        {
            if (LoginOf(context) == null)
                return Results.Unauthorized();
            var name = Query(context, "name");
            var from = ParseTime(Query(context, "fromDate"));
            var to = ParseTime(Query(context, "toDate"));
            var runs = LoadHistories()
                .Where(r => (name == null || r.Name == name) && (from == null || r.StartTime >= from) && (to == null || r.StartTime <= to));
            Func<BatchRun, DateTime> key = Query(context, "orderBy") == "endTime" ? r => r.EndTime : r => r.StartTime;
            runs = Query(context, "ascending") == "false" ? runs.OrderByDescending(key) : runs.OrderBy(key);
            if (int.TryParse(Query(context, "limit"), out var limit))
                runs = runs.Take(limit);
            return Results.Json(runs.Select(r => new
            {
                jobId = r.JobId,
                name = r.Name,
                kind = r.Kind,
                loginId = r.LoginId,
                scenarioName = r.ScenarioName,
                scenarioVersion = r.ScenarioVersion,
                conf = r.Conf,
                status = r.Status,
                startTime = new DateTimeOffset(r.StartTime, TimeSpan.Zero),
                endTime = new DateTimeOffset(r.EndTime, TimeSpan.Zero),
            }));
        });

        // ApiProxy.Airflow posts {logical_date, conf} to the URL it is given: a DAG run of
        // Airflow's REST API; the reply is read as a JSON document.
        app.MapPost("/api/v1/dags/{dagId}/dagRuns", async (string dagId, HttpContext context) =>
        {
            var loginId = LoginOf(context);
            if (loginId == null)
                return Results.Unauthorized();
            var body = await ReadBody(context);
            JsonElement? conf = body.ValueKind == JsonValueKind.Object && body.TryGetProperty("conf", out var value) ? value.Clone() : null;
            var run = Record(dagId, "airflow", loginId, null, null, conf);
            return Results.Json(new
            {
                dag_id = dagId,
                dag_run_id = run.JobId,
                logical_date = Str(body, "logical_date"),
                start_date = new DateTimeOffset(run.StartTime, TimeSpan.Zero),
                end_date = new DateTimeOffset(run.EndTime, TimeSpan.Zero),
                state = "success",
                conf,
            });
        });
    }

    static BatchRun Record(string name, string kind, string loginId, string scenarioName, string scenarioVersion, JsonElement? conf)
    {
        var now = DateTime.UtcNow;
        var run = new BatchRun(Guid.NewGuid().ToString("N"), name, kind, loginId, scenarioName, scenarioVersion, conf, RunEnded, now, now);
        lock (HistoryLock)
        {
            var runs = LoadHistories();
            runs.Add(run);
            File.WriteAllText(HistoryFile, JsonSerializer.Serialize(runs));
        }
        return run;
    }

    static List<BatchRun> LoadHistories()
    {
        lock (HistoryLock)
        {
            return File.Exists(HistoryFile) ? JsonSerializer.Deserialize<List<BatchRun>>(File.ReadAllText(HistoryFile)) : new List<BatchRun>();
        }
    }

    /// <summary>The program's times ("s" format, UTC).</summary>
    static DateTime? ParseTime(string text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time) ? time : null;
}
