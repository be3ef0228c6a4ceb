/*
 * Runs the settings and startup modules of a bare form against the update server process from the
 * fixture. The tests check that the system configuration is fetched for the program's version,
 * that an unreachable server falls back to the local JSON file, and that alpha tags come from the
 * server's folders. Each test first writes what the server should hold into the fixture's data
 * folder. It then builds a form aimed at the server's URL, or at a closed port, and calls the
 * module directly.
 */
using System.IO;
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using SyncPlanLite.modules.settings;
using SyncPlanLite.modules.shell;
using SyncPlanLite.Tests.data;
using Xunit;

namespace SyncPlanLite.Tests.servers;

/// <summary>
/// The update server stand-in (stubs/Servers/UpdateRoutes.cs) as the program reads it: the system
/// configuration of its version at the start (SettingsModule.GetSystemConfig) and the alpha tags of the
/// alpha-version job (StartupModule.GetTagList), with the files the server holds in its data folder.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class UpdateServerTests : IClassFixture<ServerProcess>
{
    /// <summary>
    /// Shared by every test in the class through IClassFixture, so one server process and one data
    /// folder serve all three tests.
    /// </summary>
    private readonly ServerProcess _server;

    public UpdateServerTests(ServerProcess server) => _server = server;

    /// <summary>
    /// The form with its update server (LauncherConfiguration.json's UpdateServer) at the given address.
    /// </summary>
    private sealed class Form : SmartGanttForm, ISettingsHost, IStartupHost
    {
        private readonly string _updateServer;

        public Form(string updateServer) => _updateServer = updateServer;

        /// <summary>
        /// Both host interfaces return the same field, so the settings module and the startup
        /// module read the one address a test passes in.
        /// </summary>
        string ISettingsHost.UpdateServer => _updateServer;
        string IStartupHost.UpdateServer => _updateServer;
    }

    private static Form Create(string updateServer)
    {
        // Keeps the form's construction from installing a WindowsFormsSynchronizationContext on
        // the test thread, where no message loop runs to serve it.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        return new Form(updateServer);
    }

    private static SystemConfiguration Local()
        => JsonConfigurationReader.Import<SystemConfiguration>(JsonConfigurationReader.GetSystemConfigFullPath(AppDomain.CurrentDomain.BaseDirectory));

    [Fact]
    public void The_start_downloads_the_system_configuration_of_the_program_version()
    {
        using var form = Create(ServerProcess.Url);
        var held = Local();
        // The version-tied marker proves that the returned configuration is the file held on the
        // server under that version's name, and not the local file.
        held.LogServerCompanyCode = "HELD-" + form.GetFormVersionString();
        JsonConfigurationReader.Export(Path.Combine(_server.DataFolder, "config", form.GetFormVersionString() + ".json"), held);

        var config = form.SettingsModule.GetSystemConfig();

        Assert.Equal("HELD-" + form.GetFormVersionString(), config.LogServerCompanyCode);
        // Besides the marker, the database name must come through unchanged from the copied local
        // settings.
        Assert.Equal(held.DB.Database, config.DB.Database);
    }

    [Fact]
    public void Without_an_answer_from_the_update_server_the_start_reads_the_local_file()
    {
        // Binding port 0 lets the system pick a free port; stopping the listener at once leaves
        // that port closed, so the request gets no answer.
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        var port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        using var form = Create("http://127.0.0.1:" + port);

        var config = form.SettingsModule.GetSystemConfig();

        // The two objects are separate instances, so the test compares their serialized JSON,
        // which checks every property.
        Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(Local()), Newtonsoft.Json.JsonConvert.SerializeObject(config));
    }

    [Fact]
    public void The_alpha_version_job_lists_the_alpha_builds_the_update_server_holds()
    {
        // Two folder names under alpha make two tags, and the assertion expects them in this
        // order.
        Directory.CreateDirectory(Path.Combine(_server.DataFolder, "alpha", "2.1.0-alpha1"));
        Directory.CreateDirectory(Path.Combine(_server.DataFolder, "alpha", "2.1.0-alpha2"));
        using var form = Create(ServerProcess.Url);

        Assert.Equal(new[] { "2.1.0-alpha1", "2.1.0-alpha2" }, form.StartupModule.GetTagList());
    }
}
