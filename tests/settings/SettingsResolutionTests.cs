/*
 * Checks how a user tri-state setting combines with the system value, and how the shipped
 * Config.dist.yml and system JSON resolve, decrypt and round-trip. ResolveTriState returns the
 * system value for "System", and otherwise returns true only for the exact text "True". The
 * password tests encrypt before export and decrypt after import, and they check that the written
 * file never holds the plain password.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using Xunit;

namespace SyncPlanLite.Tests.settings;

public class SettingsResolutionTests
{
    /// <summary>
    /// The shipped files are read from the folder of the test binaries.
    /// </summary>
    private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

    [Theory]
    [InlineData("True", false, true)]
    [InlineData("False", true, false)]
    [InlineData("System", true, true)]
    [InlineData("System", false, false)]
    [InlineData("", true, false)]     // anything but "System" is true only when it is "True"
    [InlineData(null, true, false)]
    [InlineData("true", true, false)] // case matters
    public void A_user_tri_state_overrides_the_system_value_unless_it_is_System(string user, bool system, bool expected)
    {
        Assert.Equal(expected, UserConfiguration.ResolveTriState(user, system));
    }

    [Fact]
    public void The_shipped_files_leave_the_tri_states_to_the_system_configuration()
    {
        // The template is read with YamlDotNet directly, so no restore or reset step of the
        // configuration reader touches its values.
        var user = (UserConfiguration)new YamlDotNet.Serialization.Deserializer().Deserialize(
            File.ReadAllText(YamlConfigurationReader.GetConfigDistFilePath(BaseDir)), typeof(UserConfiguration));
        var system = JsonConfigurationReader.Import<SystemConfiguration>(JsonConfigurationReader.GetPathWithConfigurationDirectory(BaseDir), true);
        // Forcing the system flag to true makes the first assertion pass only when the template's
        // value leaves the choice to the system.
        system.AutoFixedOnFixStartTime = true;

        Assert.True(UserConfiguration.ResolveTriState(user.AutoFixedOnFixStartTime, system.AutoFixedOnFixStartTime));
        Assert.False(UserConfiguration.ResolveTriState(user.LockFixedStartActivity, system.LockFixedStartActivity));
        Assert.Equal("System", user.Gantt.ShowActivityProperty);
    }

    [Fact]
    public void The_shipped_system_configuration_points_at_the_local_database_with_an_encrypted_password()
    {
        var path = JsonConfigurationReader.GetSystemConfigFullPath(BaseDir);
        var system = JsonConfigurationReader.Import<SystemConfiguration>(path);
        // Before decryption the file's password differs from its plain text.
        Assert.NotEqual("syncplan", system.DB.Password);

        system.SetDecrypt();
        system.SetDecrypt(); // a second call leaves the plain value alone

        Assert.True(system.IsValid());
        // After decryption the shipped file points at the loopback address and the local database
        // name.
        Assert.Equal("127.0.0.1", system.DB.Server);
        Assert.Equal("syncplan", system.DB.Database);
        Assert.Equal("syncplan", system.DB.Password);
    }

    [Fact]
    public void An_exported_system_configuration_keeps_the_password_encrypted_and_reads_back()
    {
        var system = JsonConfigurationReader.Import<SystemConfiguration>(JsonConfigurationReader.GetSystemConfigFullPath(BaseDir));
        system.SetDecrypt();
        var path = Path.Combine(Path.GetTempPath(), "syncplan-system-" + Guid.NewGuid().ToString("N") + ".json");
        try
        {
            system.SetEncrypt();
            JsonConfigurationReader.Export(path, system);
            // Decrypting right after the encrypted export returns the in-memory object to plain
            // text.
            system.SetDecrypt();

            // The database name and user id hold the same text as the password, so their entries
            // are stripped first; any match left would be the password in plain text.
            Assert.DoesNotContain("\"syncplan\"", File.ReadAllText(path).Replace("\"Database\": \"syncplan\"", "").Replace("\"UserId\": \"syncplan\"", ""));
            var read = JsonConfigurationReader.Import<SystemConfiguration>(path);
            read.SetDecrypt();
            Assert.Equal("syncplan", read.DB.Password);
            Assert.Equal(system.DB.Port, read.DB.Port);
        }
        finally
        {
            // The temporary file is removed even when an assertion fails.
            File.Delete(path);
        }
    }
}
