// Stand-in for the helper programs ProcessInfoX86.exe and ProcessInfoX64.exe, which the project does not hold.
// stubs/ProcessInfoX86 and stubs/ProcessInfoX64 build this file under both names. Each build handles the processes
// of the bitness it is built for, read from the ELF class byte of /proc/ID/exe.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

static class ProcessInfo
{
    static int Main(string[] args)
    {
        PortableExecutableKinds kinds;
        ImageFileMachine machine;
        typeof(ProcessInfo).Module.GetPEKind(out kinds, out machine);
        var is32Bit = (kinds & PortableExecutableKinds.Required32Bit) != 0;
        var suffix = is32Bit && Environment.Is64BitOperatingSystem ? " *32" : "";

        foreach (var process in Process.GetProcesses().OrderBy(p => p.Id))
        {
            // A process that ends, or has no program file, while it is read is left out.
            try
            {
                if (ElfClass(process.Id) != (is32Bit ? 1 : 2))
                    continue;
                var path = process.MainModule.FileName;
                if (args.Length == 0)
                {
                    Console.WriteLine("{0}\t{1}{2}\t{3}", process.Id, process.ProcessName, suffix, path);
                }
                else if (args.Contains(process.Id.ToString()) || args.Contains(process.ProcessName))
                {
                    var info = new StringBuilder();
                    info.AppendLine("Id: " + process.Id);
                    info.AppendLine("Name: " + process.ProcessName + suffix);
                    info.AppendLine("Path: " + path);
                    info.AppendLine("Start time: " + process.StartTime);
                    info.AppendLine("Threads: " + process.Threads.Count);
                    info.AppendLine("Memory: " + process.WorkingSet64 + " bytes");
                    Console.WriteLine(info);
                }
            }
            catch (Exception)
            {
            }
        }
        return 0;
    }

    private static int ElfClass(int processId)
    {
        using (var exe = File.OpenRead("/proc/" + processId + "/exe"))
        {
            exe.Position = 4;
            return exe.ReadByte();
        }
    }
}
