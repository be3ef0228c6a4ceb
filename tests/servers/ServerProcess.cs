using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace SyncPlanLite.Tests.servers;

/// <summary>
/// The server stand-ins (stubs/Servers, built by run-tests.sh) started on 127.0.0.1 for the tests that
/// need them, on the test database and a data folder of their own; stopped with the fixture.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    public static readonly string Url = "http://127.0.0.1:" + FreePort();
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "syncplan-servers-" + Guid.NewGuid().ToString("N"));
    private readonly Process process;

    public ServerProcess()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "stubs", "Servers", "Servers.csproj")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        Directory.CreateDirectory(DataFolder);
        var start = new ProcessStartInfo("dotnet")
        {
            Arguments = $"\"{Path.Combine(root, "stubs", "Servers", "bin", "Servers.dll")}\" --urls {Url} "
                        + $"--Db \"Server=127.0.0.1;Port=3306;Database={data.PlanDatabase.Database};User ID=syncplan;Password=syncplan\" --Data \"{DataFolder}\"",
            UseShellExecute = false,
            // The server's log is read and dropped here, so it never writes into the test host's output.
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        process = Process.Start(start);
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        using var http = new HttpClient();
        for (var i = 0; i < 100; i++)
        {
            try { http.GetAsync(Url + "/").Wait(); return; }
            catch (AggregateException) { Thread.Sleep(200); }
        }
        throw new InvalidOperationException("The server stand-ins did not start on " + Url);
    }

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        if (!process.HasExited) process.Kill();
        process.WaitForExit();
        process.Dispose();
    }
}
