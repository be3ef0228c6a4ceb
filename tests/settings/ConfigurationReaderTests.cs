/*
 * Checks the YAML user-settings reader against a private copy of the shipped Config.dist.yml, in a
 * fresh temporary folder for each test. A missing or empty Config.yml is rebuilt from the
 * template. A line whose value the type can't take is reset to its default while the other lines
 * survive, and exported settings import back unchanged. The constructor builds the folder and
 * copies the template, Dispose deletes the whole folder, and Import reads Config.yml with the
 * template as its fallback.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using Xunit;

namespace SyncPlanLite.Tests.settings;

public class ConfigurationReaderTests : IDisposable
{
    /// <summary>
    /// The template is always copied from the configuration folder beside the test binaries, never
    /// from a test's own folder.
    /// </summary>
    private static readonly string ShippedDir = JsonConfigurationReader.GetPathWithConfigurationDirectory(AppDomain.CurrentDomain.BaseDirectory);
    /// <summary>
    /// A new GUID for each instance keeps the tests' folders apart, since xUnit creates a fresh
    /// class instance for every test.
    /// </summary>
    private readonly string _baseDir = Path.Combine(Path.GetTempPath(), "syncplan-settings-" + Guid.NewGuid().ToString("N"));

    public ConfigurationReaderTests()
    {
        Directory.CreateDirectory(JsonConfigurationReader.GetPathWithConfigurationDirectory(_baseDir));
        File.Copy(Path.Combine(ShippedDir, "Config.dist.yml"), YamlConfigurationReader.GetConfigDistFilePath(_baseDir));
    }

    public void Dispose() => Directory.Delete(_baseDir, true);

    private string ConfigPath => YamlConfigurationReader.GetConfigFilePath(_baseDir);

    private UserConfiguration Import() =>
        (UserConfiguration)new YamlConfigurationReader(ConfigPath, YamlConfigurationReader.GetConfigDistFilePath(_baseDir), typeof(UserConfiguration)).Import();

    // The reader tells the user with a message box when it had to restore the file; close it.
    private static T WithMessageBoxClosed<T>(Func<T> action)
    {
        // A Windows Forms timer ticks on this thread while the message box runs its modal loop.
        // Each tick closes every open form, so the box goes away within about 200 ms and action
        // can return its result.
        using var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (_, _) =>
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                form.Close();
            }
        };
        timer.Start();
        return action();
    }

    [Fact]
    public void A_missing_Config_yml_is_made_from_the_template()
    {
        var dist = YamlConfigurationReader.GetConfigDistFilePath(_baseDir);
        // Changing the template's locale shows that the new Config.yml was copied from the
        // template and not built from defaults in code.
        File.WriteAllText(dist, File.ReadAllText(dist).Replace("Locale: detect", "Locale: ko"));

        var config = WithMessageBoxClosed(Import);

        Assert.True(File.Exists(ConfigPath));
        Assert.Equal("ko", config.Locale);
        // A key left untouched in the template must come through with its template value.
        Assert.Equal("System", config.AutoFixedOnEdit);
    }

    [Fact]
    public void An_empty_Config_yml_is_replaced_by_the_template()
    {
        File.WriteAllText(ConfigPath, "");

        var config = Import();

        Assert.Equal("detect", config.Locale);
        // The empty file is not only replaced in memory; the rewritten file on disk has content
        // again.
        Assert.NotEqual(0, new FileInfo(ConfigPath).Length);
    }

    [Fact]
    public void A_line_with_a_wrong_value_is_reset_to_the_default_and_the_rest_is_kept()
    {
        File.Copy(YamlConfigurationReader.GetConfigDistFilePath(_baseDir), ConfigPath);
        // ForceUpdate gets a value that is not a boolean, and LoginId gets a valid value that must
        // survive the reset of the other line.
        var lines = File.ReadAllLines(ConfigPath)
            .Select(l => l.StartsWith("ForceUpdate:") ? "ForceUpdate: maybe" : l)
            .Select(l => l.StartsWith("LoginId:") ? "LoginId: planner" : l)
            .ToArray();
        File.WriteAllLines(ConfigPath, lines);

        var config = Import();

        Assert.False(config.ForceUpdate);
        Assert.Equal("planner", config.LoginId);
        // The reader also rewrites the file, so the bad line is gone from disk as well.
        Assert.DoesNotContain("ForceUpdate: maybe", File.ReadAllLines(ConfigPath));
    }

    [Fact]
    public void An_export_reads_back_the_same_settings()
    {
        File.Copy(YamlConfigurationReader.GetConfigDistFilePath(_baseDir), ConfigPath);
        var config = Import();
        config.LoginId = "planner";
        config.IgnoreTaskRelation = "True";
        // Values go into nested objects, a dictionary and lists, so the round trip covers each
        // shape the serializer writes.
        config.Gantt.ZoomFactor = 120;
        config.Gantt.Colors.DivisionColors["D1"] = "#FF0000";
        config.ResourceFilter.Add("R1");
        config.Audit.Tables.Add("SPP_OPERATION");

        YamlConfigurationReader.Export(ConfigPath, config);
        var read = Import();

        Assert.Equal("planner", read.LoginId);
        Assert.Equal("True", read.IgnoreTaskRelation);
        Assert.Equal(120, read.Gantt.ZoomFactor);
        Assert.Equal("#FF0000", read.Gantt.Colors.DivisionColors["D1"]);
        Assert.Equal(["R1"], read.ResourceFilter);
        Assert.Contains("SPP_OPERATION", read.Audit.Tables);
    }
}
