/*
 * Gathers diagnostics into a folder named by FolderName under the application base directory, zips
 * them and passes the archive to the Jira property. SendErrorReport drives the flow. MakeZipFile
 * writes a machine summary, copies the user, system and launcher configuration files, and trims a
 * copy of the current log. FileCompressionMultiple then stages those five files in a subfolder,
 * packs them into a zip named by today's date and deletes the staged files and the source copies.
 * Every path is rebuilt on demand from the base directory. SetUserId should be called before a
 * report is made, or the summary's user line stays empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using HardwareInformation;
using NLog;
using SmartGanttConfiguration.reader;

namespace SyncPlanLite.util.crash;

public class CrashReport
{
    string _userId;
    private const string ConfigName = "config.yml";
    private const string FolderName = "file";
    private const string UserPreferenceName = "userPreference.txt";
    /// <summary>
    /// Gathered once, when the type is initialized, and shared by all instances, so the CPU, RAM
    /// and platform lines all come from that single snapshot.
    /// </summary>
    private static readonly MachineInformation MachineInformation = MachineInformationGatherer.GatherInformation();
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();
    private Jira Jira { get; set; }

    public CrashReport()
    {
        // The folder is created first because every copy, the trimmed log and the zip are written
        // into it; if it cannot be created, the constructor throws.
        CreateDirectory();
        Jira = new Jira();
    }

    public void SetUserId(string userId)
    {
        _userId = userId;
    }

    private void CreateDirectory()
    {
        if (!Directory.Exists(GetFolderPath()))
        {
            Directory.CreateDirectory(GetFolderPath());
        }
    }

    private string GetFolderPath()
    {
        return Path.Combine(CurrentDomainBaseDirectory(), FolderName);
    }

    #region UserPreferences

    public void MakeUserPreferences()
    {
        // File.CreateText replaces any earlier summary, and closing the writer flushes the text
        // before the file is zipped.
        var sw = File.CreateText(GetUserPreferencesPath());
        sw.WriteLine(GetUserPreferences());
        sw.Close();
    }

    public string GetUserPreferencesPath()
    {
        return Path.Combine(GetFolderPath(), UserPreferenceName);
    }

    private string GetUserPreferences()
    {
        var preference = new StringBuilder(string.Empty);
        preference.AppendFormat("CPU :  {0} \n", MachineInformation.Cpu.Name);
        preference.AppendFormat("RAM :  {0} \n", GetRam());
        preference.AppendFormat("OS  :  {0} \n", MachineInformation.Platform);
        preference.AppendFormat("IP  :  {0} \n", GetIpAddress());
        preference.AppendFormat("Net Runtime Version    :  {0} \n", GetNetCoreVersion());
        preference.AppendFormat("Gantt Assembly Version :  {0} \n", GetSmartGanttVersion());
        // If SetUserId was never called, the null _userId is formatted as an empty value rather
        // than causing an error.
        preference.AppendFormat("UserId:  {0} \n", _userId);
        return preference.ToString();
    }

    private static string GetRam()
    {
        var ramSticks = MachineInformation.RAMSticks;

        // Sums the capacity of every stick as ulong; the scaling below works in double.
        var betweenDigitAndUnrecognizedCharacter = ramSticks.Aggregate(0ul, (current, ramStick) => current + ramStick.Capacity);
        // An empty stick list or a zero total both give "0 GB".
        if (betweenDigitAndUnrecognizedCharacter != 0 && ramSticks.Any())
        {
            // Example: a total of 17179869184 gives 17179869184 × 9.31 / 10000000000 ≈ 15.99,
            // which rounds to 16 and returns "16 GB".
            return $"{Math.Round((betweenDigitAndUnrecognizedCharacter * 9.31) / 10000000000)} GB";
        }
        return "0 GB";
    }

    private static string GetIpAddress()
    {
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return "No Network Available";
        }
            
        // Only the first IPv4 address of the local host entry is reported, and a host with none
        // yields an empty string; a name resolution error is not caught here.
        var host = Dns.GetHostEntry(Dns.GetHostName());
        var ipv4 = host.AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork)?.ToString();

        return ipv4 ?? "";
    }

    private static string GetSmartGanttVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "";
    }

    private static string GetNetCoreVersion()
    {
        return RuntimeInformation.FrameworkDescription;
    }

    #endregion

    #region CopyConfigYml

    public void CopyUserConfig()
    {
        var fileInfo = GetConfigFileInfo(GetUserConfigYmlPath());
        var filePath = GetCopyUserConfigYmlPath();
        // FileInfo.CopyTo without overwrite throws when the target exists, so the previous copy is
        // deleted first; a missing source file throws to the caller.
        DeleteFileIfExists(filePath);
        fileInfo.CopyTo(filePath);
    }
        
    private FileInfo GetConfigFileInfo(string filePath)
    {
        return new FileInfo(filePath);
    }

    private void DeleteFileIfExists(string path)
    {
        var fileInfo = new FileInfo(path);
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }

    public string GetCopyUserConfigYmlPath()
    {
        return Path.Combine(GetFolderPath(), ConfigName);
    }

    public string GetUserConfigYmlPath()
    {
        return YamlConfigurationReader.GetConfigFilePath(CurrentDomainBaseDirectory());
    }

    #endregion

    #region CopySystemConfig

    public void CopySystemConfig()
    {
        // Follows the same delete-then-copy order as CopyUserConfig, for the same reason.
        var fileInfo = GetConfigFileInfo(GetSystemConfigPath());
        var filePath = GetCopySystemConfigPath();
        DeleteFileIfExists(filePath);
        fileInfo.CopyTo(filePath);
    }

    public string GetCopySystemConfigPath()
    {
        return Path.Combine(GetFolderPath(), JsonConfigurationReader.GetSystemConfigurationFileName());
    }

    public string GetSystemConfigPath()
    {
        return JsonConfigurationReader.GetSystemConfigFullPath(CurrentDomainBaseDirectory());
    }

    #endregion

    #region CopyLauncherConfig

    public void CopyLauncherConfig()
    {
        var fileInfo = GetConfigFileInfo(GetLauncherConfigPath());
        var filePath = GetCopyLauncherConfigPath();
        DeleteFileIfExists(filePath);
        fileInfo.CopyTo(filePath);
    }

    public string GetCopyLauncherConfigPath()
    {
        return Path.Combine(GetFolderPath(), JsonConfigurationReader.GetLauncherConfigurationFileName());
    }

    public string GetLauncherConfigPath()
    {
        return JsonConfigurationReader.GetLauncherConfigFullPath(CurrentDomainBaseDirectory());
    }

    #endregion
        
    private string CurrentDomainBaseDirectory()
    {
        return AppDomain.CurrentDomain.BaseDirectory;
    }

    public void CopyLog(int maxRows = 1000)
    {
        var fileInfo = new FileInfo(GetLogPath());
        if (!fileInfo.Exists)
        {
            _log.Info("No log file");
            return;
        }

        try
        {
            // The trimming works on a copy in the report folder, and that copy is the file later
            // zipped; if the copy cannot be made, the exception is only logged.
            fileInfo.CopyTo(GetCopyLogPath());

            var lines = File.ReadLines(GetCopyLogPath(), Encoding.Default).Reverse().Take(maxRows).Reverse().ToArray();

            if (File.Exists(GetCopyLogPath()))
            {
                File.Delete(GetCopyLogPath());
            }

            // The copy is recreated holding only the kept lines; closing the writer flushes them
            // before the stream closes.
            var fs = File.Create(GetCopyLogPath());
            var sw = new StreamWriter(fs);
            foreach (var line in lines)
            {
                sw.WriteLine(line);
            }

            sw.Close();
            fs.Close();
        }
        catch (Exception e)
        {
            _log.Error($"CopyLog Error : {e}");
        }
    }

    public string GetLogPath()
    {
        return Path.Combine(CurrentDomainBaseDirectory(), "logs", GetLogFileName());
    }

    public string GetCopyLogPath()
    {
        return Path.Combine(GetFolderPath(), GetLogFileName());
    }

    private string GetLogFileName()
    {
        // Uses the name rendered by the first NLog file target that yields a non-blank name,
        // rendered with an empty log event.
        var filePath = LogManager.Configuration?.AllTargets.OfType<NLog.Targets.FileTarget>().Select(x => x.FileName.Render(NLog.LogEventInfo.CreateNullEvent()))
            .FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
        // The name is cut to start at the last occurrence of the prefix literal, so any directory
        // part before it is dropped; with no NLog configuration, the fallback uses the prefix and
        // today's date.
        var index = filePath?.LastIndexOf("SmartGantt") ?? 0;
        return filePath?[index..] ?? $"SmartGantt-{DateTime.Now:yyyy-MM-dd}";
    }
        
    public bool SendErrorReport()
    {
        // MakeZipFile logs and swallows its own errors, so false is returned only when the send
        // step throws.
        try
        {
            MakeZipFile();
            SendJiraBugIssue();
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }
        
    private void SendJiraBugIssue()
    {
        Jira.SetFilePath(GetZipPath());
        Jira.CreateBugIssueWithFile();
    }

    private void MakeZipFile()
    {
        try
        {
            // The five files are produced in this order before compression; an exception in any
            // step skips the remaining steps and the compression, and is only logged.
            MakeUserPreferences();
            CopyUserConfig();
            CopySystemConfig();
            CopyLauncherConfig();
            CopyLog();
            FileCompressionMultiple(
                new[]
                {
                    GetUserPreferencesPath(), GetCopyUserConfigYmlPath(), GetCopyLogPath(), GetCopySystemConfigPath(),
                    GetCopyLauncherConfigPath()
                });
        }
        catch (Exception e)
        {
            _log.Error($"MakeZipFile Error : {e}");
        }
    }

    private void FileCompressionMultiple(IReadOnlyCollection<string> files)
    {
        try
        {
            if (files == null) return;
            if (files.Count == 0) return;
            var tempDirectory = new DirectoryInfo(Path.Combine(GetFolderPath(), "temporary"));
            // If "temporary" survived an earlier failure, it is cleared before staging again.
            if (tempDirectory.Exists)
            {
                tempDirectory.Delete(true);
                // DirectoryInfo caches its state, so Refresh is needed for Exists below to report
                // false; otherwise nothing would be staged or zipped.
                tempDirectory.Refresh();
            }
            if (tempDirectory.Exists == false)
            {
                tempDirectory.Create();
                foreach (var file in files)
                {
                    var fi = new FileInfo(file);
                    // Files are staged under their bare names, so the zip holds them side by side
                    // at a single level.
                    File.Copy(file, Path.Combine(tempDirectory.FullName, fi.Name));
                }

                // The zip name carries only the date, so a later report on the same day replaces
                // the earlier one; ZipFile.CreateFromDirectory throws if the target exists, hence
                // the delete.
                DeleteFile(GetZipPath());
                ZipFile.CreateFromDirectory(tempDirectory.FullName, GetZipPath());
                tempDirectory.Delete(true);
                // Once the zip is built, the staged folder and the source copies are removed,
                // leaving only the zip in the report folder.
                foreach (var file in files)
                {
                    DeleteFile(file);
                }
            }
        }
        catch (Exception e)
        {
            _log.Error($"FileCompressionMultiple Error : {e}");
        }
    }

    private static void DeleteFile(string filePath)
    {
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }
        
    private string GetZipPath()
    {
        return Path.Combine(GetFolderPath(), GetZipFileName());
    }
        
    private string GetZipFileName()
    {
        return $"error-report-{DateTime.Now:yyyy-MM-dd}.zip";
    }

    public void SendPerformanceLog()
    {
        // Both names use today's date, so only the current day's performance log is sent; the copy
        // goes into the report folder, which uses the same literal as FolderName, and is deleted
        // after it is handed to the Jira property.
        var logPath = Path.Combine(CurrentDomainBaseDirectory(), "performance", $"log.{DateTime.Now:yyyy-MM-dd}.log");
        var copyLogPath = Path.Combine(CurrentDomainBaseDirectory(), "file", $"log.{DateTime.Now:yyyy-MM-dd}.log");
        if (File.Exists(logPath))
        {
            File.Copy(logPath, copyLogPath);
            Jira.SetFilePath(copyLogPath);
            Jira.CreatePerformanceIssueWithFile();
            File.Delete(copyLogPath);
        }
    }
}
