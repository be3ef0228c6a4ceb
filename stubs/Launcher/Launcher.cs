// Stand-in for SmartGanttLauncher.exe, the program's launcher and updater: another program, not in the
// sources. The program starts it from its own folder after the planner picks an alpha version in DM mode
// and the program closes (StartupModule.SelectAlphaVersionButton_ItemClickBody). This stand-in installs
// nothing: it records in its log (SmartGanttLauncher.log beside it) the version the user settings ask
// for (configuration/Config.yml: AlphaVersionName, ForceUpdate) and starts the program again.
using System.Diagnostics;
using YamlDotNet.Serialization;

internal static class Launcher
{
    /// <summary>What the user settings ask the launcher for.</summary>
    private sealed class Asked
    {
        public string AlphaVersionName { get; set; } = string.Empty;
        public bool ForceUpdate { get; set; }
    }

    private static void Main()
    {
        var folder = AppDomain.CurrentDomain.BaseDirectory;
        var settings = Path.Combine(folder, "configuration", "Config.yml");
        var asked = File.Exists(settings)
            ? new DeserializerBuilder().IgnoreUnmatchedProperties().Build().Deserialize<Asked>(File.ReadAllText(settings)) ?? new Asked()
            : new Asked();
        var version = string.IsNullOrWhiteSpace(asked.AlphaVersionName) ? "the latest core version" : "alpha version " + asked.AlphaVersionName;
        var program = Process.Start(Path.Combine(folder, "SyncPlanLite.exe"));
        File.AppendAllText(Path.Combine(folder, "SmartGanttLauncher.log"),
            $"{DateTime.Now:s} asked for {version}, ForceUpdate {asked.ForceUpdate}: nothing installed; started SyncPlanLite.exe as process {program?.Id}{Environment.NewLine}");
    }
}
