/*
 * Writes performance lines to a per-day file under a relative performance directory, with one open
 * stream per instance. The constructor starts an uptime stopwatch, creates the directory, then
 * opens the file stream and wraps it in a UTF-8 writer; the writer must come after the stream
 * because it wraps it. Each Log overload writes, then flushes both the writer and the stream at
 * once. The leveled overload adds uptime, CPU, memory and disk figures plus a process-memory line,
 * and the context overload records ping and database round-trip times.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.util.performance
{
    public class LogManager
    {
        private FileStream _fileStream;
        private StreamWriter _streamWrite;

        /// <summary>
        /// Log(LogLevel, ...) drops any level whose enum value is greater than this one.
        /// </summary>
        private const LogLevel Level = LogLevel.Info;

        private const string DirectoryName = "performance";

        private const string FileName = "performance";

        private readonly Stopwatch _stopwatch = new();

        public LogManager()
        {
            _stopwatch.Start();
            CreateLogFile();

            // The file name is fixed from the date at construction, so an instance keeps writing
            // to that day's file after midnight.
            _fileStream = GetFileStream();
            _streamWrite = GetStreamWrite();
        }

        public void CreateLogFile()
        {
            CreateDirectory();
        }

        private StreamWriter GetStreamWrite()
        {
            // At construction _streamWrite is still null, so this always wraps the stream that was
            // just opened.
            return _streamWrite ?? new StreamWriter(_fileStream, Encoding.UTF8);
        }

        private static void CreateDirectory()
        {
            if (!Directory.Exists(DirectoryName))
            {
                Directory.CreateDirectory(DirectoryName);
            }
        }

        private static FileStream GetFileStream()
        {
            var filePath = GetFilePath();

            return File.Exists(filePath)
                ? new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)
                : new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite);
        }

        private static string GetFilePath()
        {
            return Path.Combine(DirectoryName, $"log.{DateTime.Now:yyyy-MM-dd}.log");
        }

        public void Log(string description)
        {
            _streamWrite.WriteLine(description);
            _streamWrite.Flush();
            _fileStream.Flush();
        }

        public void Log(LogLevel logLevel, string description)
        {
            if (logLevel > Level)
                return;

            _streamWrite.WriteLine(GetDescription(logLevel, description));
            _streamWrite.WriteLine(GetProcessMemory());
            _streamWrite.Flush();
            _fileStream.Flush();
        }

        private string GetDescription(LogLevel logLevel, string description)
        {
            // Uptime is rounded to whole minutes, so 2.4 minutes prints 2, and missing memory or
            // disk readings print 0.00.
            return $"{DateTime.Now} \t {logLevel} \t" +
                   $" 가동 후 {Math.Round(_stopwatch.Elapsed.TotalMinutes)}분 경과 \t" +

                   $" CPU 사용률: {SetFormat(Usage.GetTotalCpuUsage())}% \t" +
                   $" 메모리 사용률: {SetFormat(Usage.GetMemoryUsage()?.Usage ?? 0)}% \t" +
                   $" 디스크 사용률: {SetFormat(Usage.GetDiskUsage()?.Usage ?? 0)}% \t" +
                   $" {description}";
        }

        private string GetProcessMemory()
        {
            return $"메모리 사용률: {SetFormat(Usage.GetMemoryUsedRatio(Usage.GetMemoryUsed()))}% \t " +
                   $"메모리 사용량: {Usage.GetMemoryUsed() / 1024:0,000}MB \t ";
        }

        private static string SetFormat(double usage)
        {
            // Rounds to two decimals, so 7.5 becomes "7.50".
            return Math.Round(usage, 2).ToString("0.00");
        }

        public void Log(SyncPlanContext context)
        {
            // The context goes to Network.GetDbInfo, which disposes it, so the caller cannot use
            // it afterwards.
            _streamWrite.WriteLine(GetNetworkDescription(context));
            _streamWrite.Flush();
            _fileStream.Flush();
        }

        private static string GetNetworkDescription(SyncPlanContext context)
        {
            var networkInfo = Network.GetNetworkInfo();
            var dbInfo = Network.GetDbInfo(context);
            return $"Network Status : {networkInfo.Status} \t Network ResponseTime : {networkInfo.ResponseTime}ms \t " +
                   $"DB Status : {dbInfo.Status} \t DB ResponseTime : {dbInfo.ResponseTime}ms";
        }
    }
}
