/*
 * Tests the process service and the scheduled task against the running test process itself. Its
 * entry must appear in the list with its program path, and no id may appear twice. Its information
 * must be found both by entry and by short name. A scheduled task must write one file right away,
 * write more on its interval, and write none after Stop. The tests rely on real time and sleeps,
 * so they are slow and sensitive to timing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ProcessInformation.Tests
{
    public class ProcessInformationServiceTests
    {
        /// <summary>
        /// The test process is used because it is sure to be running while the tests run.
        /// </summary>
        private static readonly Process Own = Process.GetCurrentProcess();

        [Fact]
        public void ProcessListHoldsOwnProcessWithItsPathAndEachIdOnce()
        {
            var processes = ProcessInformationService.GetProcessList();
            var own = processes.Single(p => p.ProcessId == Own.Id);
            Assert.Equal(Own.MainModule.FileName, own.FullName);
            // The list count equals the count of distinct ids only if no id appears twice.
            Assert.Equal(processes.Length, processes.Select(p => p.ProcessId).Distinct().Count());
        }

        [Fact]
        public void InformationGoesToTheHelperOfTheProcessBitness()
        {
            var own = ProcessInformationService.GetProcessList().Single(p => p.ProcessId == Own.Id);
            // Lookup by entry and by short name must both return a block holding "Id: " followed
            // by the id.
            Assert.Contains("Id: " + Own.Id, ProcessInformationService.GetProcessInformation(own));
            Assert.Contains("Id: " + Own.Id, ProcessInformationService.GetProcessInformation(own.ShortName));
            // Marked " *32", the id goes to the X86 helper alone, which does not read a 64-bit process.
            Assert.DoesNotContain("Id: " + Own.Id, ProcessInformationService.GetProcessInformation(
                new ProcessDisplayInfo(own.ProcessId, own.ShortName + " *32", own.FullName)));
        }

        [Fact]
        public void ScheduledTaskWritesAtOnceAndAfterEachIntervalUntilStopped()
        {
            // A fresh GUID-named folder keeps files from other runs out of the count. The finally
            // block deletes it with its files.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var own = ProcessInformationService.GetProcessList().Single(p => p.ProcessId == Own.Id);
                var task = new ScheduledTask(new[] {own}, folder, TimeSpan.FromSeconds(1));
                task.Start();
                var files = Directory.GetFiles(folder, "ProcessInfo.*.txt");
                // Start must write exactly one matching file before it returns.
                Assert.Single(files);
                Assert.Contains("Id: " + Own.Id, File.ReadAllText(files[0]));

                // With a 1-second interval, a second file should appear well within the 20-second
                // limit.
                var end = DateTime.Now.AddSeconds(20);
                while (Directory.GetFiles(folder).Length < 2 && DateTime.Now < end)
                    Thread.Sleep(100);
                task.Stop();
                // The pause gives a write that may already be running time to finish before the
                // count is taken.
                Thread.Sleep(1500);
                var count = Directory.GetFiles(folder).Length;
                Assert.True(count >= 2);
                // Three seconds cover about three intervals, so an unchanged count shows that Stop
                // ended the writes.
                Thread.Sleep(3000);
                Assert.Equal(count, Directory.GetFiles(folder).Length);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
