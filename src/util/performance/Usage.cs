/*
 * Samples system and process resource figures through WMI, DriveInfo and the current Process. Each
 * query catches its own failure and returns null or 0.0 instead of throwing. UsageInfo derives the
 * used size and the percentage from a total and free pair.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace SyncPlanLite.util.performance;

public static class Usage
{
    public static UsageInfo GetMemoryUsage()
    {
        try
        {
            var query = new ManagementObjectSearcher("select * from Win32_OperatingSystem");
            // Win32_OperatingSystem reports memory in kilobytes; no result row yields null, and a
            // value that cannot be parsed throws into the catch.
            return query.Get().Cast<ManagementObject>().Select(mo => new UsageInfo
            {
                TotalSize = ulong.Parse(mo["TotalVisibleMemorySize"].ToString() ?? string.Empty),
                FreeSize = ulong.Parse(mo["FreePhysicalMemory"].ToString() ?? string.Empty)
            }).FirstOrDefault();
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static UsageInfo GetDiskUsage()
    {
        try
        {
            // The drive measured is the one holding the application base directory.
            var root = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);

            if (root == null)
            {
                return null;
            }

            var driveInfo = new DriveInfo(root);
            return new UsageInfo() { TotalSize = (ulong)driveInfo.TotalSize, FreeSize = (ulong)driveInfo.TotalFreeSpace };
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static double GetTotalCpuUsage()
    {
        try
        {
            var query = new ManagementObjectSearcher("select * from Win32_PerfFormattedData_PerfOS_Processor where Name != '_Total'");
            // Averages the load of each processor, with the _Total row excluded; an empty result
            // makes Average throw, which gives 0.0.
            return query.Get().Cast<ManagementObject>().Select(mo => (long)(ulong)mo["PercentProcessorTime"]).Average();
        }
        catch (Exception)
        {
            return 0.0;
        }
    }

    public static long GetMemoryUsed()
    {
        // The working set is returned in KiB, the unit of TotalVisibleMemorySize, so
        // GetMemoryUsedRatio needs no conversion: 2000000 over 16000000 gives 12.5.
        return Process.GetCurrentProcess().WorkingSet64 / 1024;
    }

    public static double GetMemoryUsedRatio(long memoryUsed)
    {
        // A failed memory query falls back to a total of 1, which avoids dividing by zero.
        var memoryTotal = GetMemoryUsage()?.TotalSize ?? 1;
        return Math.Round(memoryUsed / (double)memoryTotal * 100, 2);
    }
}

public class UsageInfo
{
    public ulong TotalSize { get; set; }
    public ulong FreeSize { get; set; }
    public ulong UsedSize => TotalSize - FreeSize;
    /// <summary>
    /// Example: a total of 100 and a free size of 25 give 75 used and a usage of 75.0; a zero total
    /// gives NaN.
    /// </summary>
    public double Usage => (double)UsedSize / TotalSize * 100;
}
