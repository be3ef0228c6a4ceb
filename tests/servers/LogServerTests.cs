/*
 * Starts the log server once through the ServerProcess fixture and checks that logs reach its data
 * folder. One log is uploaded directly; the other is queued as pending by a session start and sent
 * by the startup sync. Each log is written to its own new temp folder. Arrivals are found by
 * searching the server's logs folder for the company code.
 */
using System.IO;
using DevExpress.XtraBars.ToastNotifications;
using SmartGanttConfiguration;
using SyncPlanLite.modules.diagnostics;
using SyncPlanLite.Tests.data;
using SyncPlanLite.util;
using SyncPlanLite.util.crash;
using SyncPlanLite.viewmodel;
using Xunit;

namespace SyncPlanLite.Tests.servers;

/// <summary>
/// The log server stand-in (stubs/Servers/LogRoutes.cs): a log the program uploads (LogServerUploader)
/// and a log left by a session that did not end, resent at the next start (LogServerPending and
/// DiagnosticsModule.StartupLogServerSync), arrive in the server's data folder.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class LogServerTests : IClassFixture<ServerProcess>
{
    /// <summary>
    /// Kept for its data folder, where arrivals are looked up.
    /// </summary>
    private readonly ServerProcess _server;

    public LogServerTests(ServerProcess server) => _server = server;

    /// <summary>What StartupLogServerSync asks of the form: the log settings, the pending queue, the crash report.</summary>
    private sealed class Host : IDiagnosticsHost
    {
        public string CachedLatestVersion { get; set; }
        public bool LatestVersionFetched { get; set; }
        public CrashReport CrashReport { get; } = new();
        public LogServerPending LogPending { get; set; }
        public SystemConfiguration SystemConfig { get; set; }
        /// <summary>
        /// Log collection reports as enabled and no model is given. Members the startup sync is not
        /// expected to use throw NotSupportedException, so any use of them would fail the test.
        /// </summary>
        public bool IsLogCollectEnabled => true;
        public GanttModel Model => null;
        public string GetClientIpAddress() => "127.0.0.1";
        public EventHandler ErrorTrackingCheckedChanged => throw new NotSupportedException();
        public SmartGanttForm Form => throw new NotSupportedException();
        public ControlTextExtender TextExtender => throw new NotSupportedException();
        public ToastNotificationsManager ToastNotificationsManager => throw new NotSupportedException();
        public UserConfiguration UserConfig => throw new NotSupportedException();
        public void ExportUserConfiguration() => throw new NotSupportedException();
        public void PopupInformationNotification(string contentText) => throw new NotSupportedException();
        public bool SendLogToServer(bool fetchVersion = true) => throw new NotSupportedException();
        public void ShowErrorMessageBox(bool recoverFileSaved = false) => throw new NotSupportedException();
        public DialogResult ShowErrorReportMessageBox(bool recoverFileSaved = false) => throw new NotSupportedException();
    }

    private string[] Arrived(string company, string fileName)
    {
        var folder = Path.Combine(_server.DataFolder, "logs", company);
        // Searches every subfolder for the file name, and returns an empty array when nothing has
        // arrived for that company yet.
        return Directory.Exists(folder) ? Directory.GetFiles(folder, fileName, SearchOption.AllDirectories) : [];
    }

    private static string LogFile(string name, string text)
    {
        // A GUID in the folder name keeps each test's logs apart, so one test's file cannot be
        // taken for another's.
        var dir = Path.Combine(Path.GetTempPath(), "syncplan-logs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void An_uploaded_log_arrives_at_the_log_server()
    {
        var log = LogFile("SmartGantt-upload.log", "an error happened");

        // The timestamp is sent as a round-trip ISO string; Upload returns true when the server
        // accepts the file.
        Assert.True(new LogServerUploader(ServerProcess.Url, "DEMO").Upload(log, DateTime.Now.ToString("o"), "planner", "127.0.0.1", "1.0.0"));

        var arrived = Assert.Single(Arrived("DEMO", "SmartGantt-upload.log"));
        Assert.Equal("an error happened", File.ReadAllText(arrived));
        // The server writes upload.json beside the log, holding the user id that was sent.
        Assert.Contains("\"user_id\": \"planner\"", File.ReadAllText(Path.Combine(Path.GetDirectoryName(arrived), "upload.json")));
    }

    [Fact]
    public void The_log_of_a_session_that_did_not_end_is_resent_at_the_next_start()
    {
        var previous = LogFile("SmartGantt-previous.log", "the last session stopped here");
        var logs = Path.GetDirectoryName(previous);
        var pending = new LogServerPending(logs);
        // A session start with no matching end leaves this log in the pending queue.
        pending.OnSessionStart(previous, "planner"); // the last start, never marked as ended
        var host = new Host { LogPending = pending, SystemConfig = new SystemConfiguration { LogServerUrl = ServerProcess.Url, LogServerCompanyCode = "DEMO" } };

        // The loop below waits up to 100 times 100 ms, ten seconds in all, for the file to arrive
        // and the queue to empty, since the resend may finish after this call returns.
        new DiagnosticsModule(host).StartupLogServerSync();

        for (var i = 0; i < 100 && (Arrived("DEMO", "SmartGantt-previous.log").Length == 0 || pending.ReadPending().Count > 0); i++)
            Thread.Sleep(100);
        Assert.Equal("the last session stopped here", File.ReadAllText(Assert.Single(Arrived("DEMO", "SmartGantt-previous.log"))));
        // A successful resend also clears the pending entry.
        Assert.Empty(pending.ReadPending());
    }
}
