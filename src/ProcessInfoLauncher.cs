using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ProcessInformation
{
    public class ProcessInfoLauncher
    {
        /// <summary>
        /// Runs the helper without arguments. This overload keeps the call from being ambiguous between the two below.
        /// </summary>
        public static KeyValuePair<int, String> Launch(String fileName)
        {
            return Launch(fileName, new String[0]);
        }

        public static KeyValuePair<int, String> Launch(String fileName, params int[] processIds)
        {
            return Launch(fileName, processIds.Select(id => id.ToString()).ToArray());
        }

        /// <summary>
        /// Runs the helper from the folder of ProcessInformation.exe, waits for it and returns its exit code and output.
        /// </summary>
        public static KeyValuePair<int, String> Launch(String fileName, params String[] processNames)
        {
            var startInfo = new ProcessStartInfo(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName),
                String.Join(" ", processNames.Select(n => "\"" + n + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return new KeyValuePair<int, String>(process.ExitCode, output);
            }
        }
    }
}
