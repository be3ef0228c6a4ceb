// Part of the server stand-in (Program.cs): stands in for the update server the program reads its
// system configuration, its alpha-version tags and its latest deployed version from
// (SettingsModule.GetSystemConfig / GetLatestSystemConfig / GetSystemConfigByConfigApi,
// StartupModule.GetTagList, DiagnosticsModule.FetchLatestDeployedVersion; the address is
// UpdateServer in configuration/LauncherConfiguration.json).
// It answers from what it holds in its data folder (--Data):
//   <Data>/config/<version>.json        the system configuration of a program version (e.g. 1.0.0.json),
//                                       GET /download/gantt/win/config/<version>; the highest version
//                                       held is GET /api/gantt/win/config/latest-version {"version": ...}
//   <Data>/config/SystemConfiguration.json  the default configuration, GET /api/gantt/config {"data": ...}
//   <Data>/alpha/<tag>/                 the alpha builds held, GET /api/gantt/win/update/tags ["tag", ...]
//   <Data>/releases/<version>/          the deployed builds, GET /api/gantt/win/version/latest {"version": ...}
// A version, default configuration or release it does not hold is answered 404 with a message
// (for a version the program then asks for the default configuration; without that it reads its
// local SystemConfiguration.json; without a release the latest version is empty).
using System.Text.Json.Nodes;

static class UpdateRoutes
{
    public static void Map(WebApplication app, string arg)
    {
        var configs = Path.Combine(arg, "config");

        app.MapGet("/download/gantt/win/config/{version}", (string version) =>
        {
            var file = Path.Combine(configs, Path.GetFileName(version) + ".json");
            return File.Exists(file)
                ? Results.Text(File.ReadAllText(file), "application/json")
                : Results.NotFound(new { code = "404", message = $"no configuration for version {version}" });
        });

        app.MapGet("/api/gantt/win/config/latest-version", () =>
        {
            var latest = Latest(Directory.Exists(configs) ? Directory.GetFiles(configs, "*.json").Select(Path.GetFileNameWithoutExtension) : []);
            // Without a version field the program reads the default configuration (config API).
            return latest == null ? Results.Json(new { message = "no configuration held" }) : Results.Json(new { version = latest });
        });

        app.MapGet("/api/gantt/config", () =>
        {
            var file = Path.Combine(configs, "SystemConfiguration.json");
            return File.Exists(file)
                ? Results.Json(new JsonObject { ["data"] = JsonNode.Parse(File.ReadAllText(file)) })
                : Results.NotFound(new { code = "404", message = "no default configuration held" });
        });

        app.MapGet("/api/gantt/win/update/tags", () =>
        {
            var alpha = Path.Combine(arg, "alpha");
            return Results.Json(Directory.Exists(alpha) ? Directory.GetDirectories(alpha).Select(Path.GetFileName).Order().ToArray() : []);
        });

        app.MapGet("/api/gantt/win/version/latest", () =>
        {
            var releases = Path.Combine(arg, "releases");
            var latest = Latest(Directory.Exists(releases) ? Directory.GetDirectories(releases).Select(Path.GetFileName) : []);
            return latest == null ? Results.NotFound(new { code = "404", message = "no release held" }) : Results.Json(new { version = latest });
        });
    }

    // The highest of the names that are versions (others, such as the default configuration, are skipped).
    private static string Latest(IEnumerable<string> names)
        => names.Where(n => Version.TryParse(n, out _)).OrderBy(Version.Parse).LastOrDefault();
}
