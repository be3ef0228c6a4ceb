// Stand-in for the HardwareInformation library (not served by any registry): the machine facts
// the crash report prints, read from this machine (/proc on Linux, the environment elsewhere).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HardwareInformation
{
    public class MachineInformation
    {
        public Cpu Cpu { get; } = new Cpu();
        public PlatformID Platform { get; } = Environment.OSVersion.Platform;
        /// <summary>
        /// One entry holding the machine's whole memory (the size of each module is not read).
        /// </summary>
        public IReadOnlyList<RAM> RAMSticks { get; } = new List<RAM>();
    }

    public class Cpu
    {
        public string Name { get; set; } = Environment.ProcessorCount + " processors";
    }

    public class RAM
    {
        public ulong Capacity { get; set; }
    }

    public static class MachineInformationGatherer
    {
        public static MachineInformation GatherInformation()
        {
            var info = new MachineInformation();
            var cpu = ReadProc("/proc/cpuinfo", "model name");
            if (cpu != null) info.Cpu.Name = cpu;
            var mem = ReadProc("/proc/meminfo", "MemTotal");
            if (mem != null && ulong.TryParse(mem.Split(' ')[0], out var kb))
                ((List<RAM>)info.RAMSticks).Add(new RAM { Capacity = kb * 1024 });
            return info;
        }

        private static string ReadProc(string path, string key)
        {
            if (!File.Exists(path)) return null;
            return File.ReadLines(path).Where(l => l.StartsWith(key)).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault();
        }
    }
}
