/*
 * Gathers process data by running the ProcessInfoX86.exe helper and, when Shell.SystemInfo reports
 * an X64 platform, the ProcessInfoX64.exe helper, both through ProcessInfoLauncher. Each launch
 * result is a pair: its Key is treated as a status where zero means success, and its Value is the
 * helper's text output. GetProcessList parses the helpers' tab-separated listing into
 * ProcessDisplayInfo objects. The GetProcessInformation overloads return the helpers' text joined
 * line by line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ProcessInformation
{
    public class ProcessInformationService
    {
        /// <summary>
        /// Launches ProcessInfoX86.exe and, on a 64-bit platform, also ProcessInfoX64.exe for the given process names.
        /// </summary>
        public static String GetProcessInformation(params String[] processNames)
        {
            var output = new StringBuilder();
            AddToOutput(output, ProcessInfoLauncher.Launch("ProcessInfoX86.exe", processNames));
            if (Shell.SystemInfo.Platform == Shell.Platform.X64)
                AddToOutput(output, ProcessInfoLauncher.Launch("ProcessInfoX64.exe", processNames));
            return output.ToString();
        }

        public static String GetProcessInformation(params ProcessDisplayInfo[] processDisplayInfo)
        {
            var output = new StringBuilder();

            // Routes each process to the helper that matches its bitness. On X86 every process
            // goes to the 32-bit helper. On X64, IsWow64 processes go to the 32-bit helper and the
            // rest to the 64-bit one. For example, on X64 "a.exe *32" with ID 10 and "b.exe" with
            // ID 20 give x86 [10] and x64 [20].
            var x86Processes =
                processDisplayInfo.Where(p => Shell.SystemInfo.Platform == Shell.Platform.X86 || p.IsWow64).Select(p => p.ProcessId).ToArray();
            var x64Processes =
                processDisplayInfo.Where(p => Shell.SystemInfo.Platform == Shell.Platform.X64 && !p.IsWow64).Select(p => p.ProcessId).ToArray();
            // A helper is launched only when it has IDs to handle, so an empty selection returns
            // an empty string.
            if (x86Processes.Length > 0)
                AddToOutput(output, ProcessInfoLauncher.Launch("ProcessInfoX86.exe", x86Processes));
            if (x64Processes.Length > 0)
                AddToOutput(output, ProcessInfoLauncher.Launch("ProcessInfoX64.exe", x64Processes));
            return output.ToString();
        }


        public static ProcessDisplayInfo[] GetProcessList()
        {
            var processDisplayInfos = new List<ProcessDisplayInfo>();
            // On X64 the list holds the 32-bit helper's entries followed by the 64-bit helper's
            // entries, and no step here removes IDs that appear in both.
            AddProcessDisplayInfos(processDisplayInfos, ProcessInfoLauncher.Launch("ProcessInfoX86.exe"));
            if (Shell.SystemInfo.Platform == Shell.Platform.X64)
                AddProcessDisplayInfos(processDisplayInfos, ProcessInfoLauncher.Launch("ProcessInfoX64.exe"));
            return processDisplayInfos.ToArray();
        }

        private static void AddProcessDisplayInfos(List<ProcessDisplayInfo> processDisplayInfos, KeyValuePair<int, String> result)
        {
            // A nonzero Key aborts the whole listing, with the helper's output placed in the
            // message.
            if (result.Key != 0)
                throw new ApplicationException("Error retreiving process list: " + result.Value);

            // Each non-empty line must hold an integer ID, a short name and a full name separated
            // by tabs. Any malformed line throws, so no partial list is returned.
            foreach (var line in result.Value.Split(new [] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries))
            {
                var split = line.Split('\t');
                int processId;
                if (split.Length != 3 || !int.TryParse(split[0], out processId) || 
                    String.IsNullOrEmpty(split[1]) || String.IsNullOrEmpty(split[2]))
                    throw new ApplicationException("Error retreiving process list. Line: " + line);

                processDisplayInfos.Add(new ProcessDisplayInfo(processId, split[1], split[2]));
            }
        }

        private static void AddToOutput(StringBuilder output, KeyValuePair<int, String> result)
        {
            // The Key is not checked here, so output is kept whatever the status; empty output is
            // skipped so that no blank line is appended.
            if (!String.IsNullOrEmpty(result.Value)) output.AppendLine(result.Value);
        }
    }
}
