/*
 * Writes process information for a fixed set of processes to a time-stamped text file in a folder,
 * once on Start and then after each interval until Stop. The timer fires once and is re-armed at
 * the end of each run, so runs never overlap and each interval counts from the end of one run.
 * _isStarted and the timer change together under _lock, so Stop and the re-arm step cannot
 * interleave.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;

namespace ProcessInformation
{
    public class ScheduledTask
    {
        private readonly ProcessDisplayInfo[] _processes;
        private readonly String _outputPath;
        private bool _isStarted;
        private readonly object _lock = new object();
        /// <summary>
        /// With AutoReset false each elapse fires once, and PerformTask restarts the timer.
        /// </summary>
        private readonly Timer _timer = new Timer {AutoReset = false};

        public ScheduledTask(ProcessDisplayInfo[] processes, String outputPath, TimeSpan interval)
        {
            _processes = processes;
            _outputPath = outputPath;
            _timer.Elapsed += Timer_Elapsed;
            _timer.Interval = interval.TotalMilliseconds;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PerformTask();
        }

        public void Start()
        {
            _isStarted = true;
            // The first run happens synchronously on the caller's thread; later runs come from the
            // timer's Elapsed event.
            PerformTask();
        }

        private void PerformTask()
        {
            try
            {
                try
                {
                    // The file name holds the current time to the second, and File.WriteAllText
                    // replaces any file with the same name.
                    File.WriteAllText(Path.Combine(_outputPath, String.Format("ProcessInfo.{0:yyyy-MM-dd-HH-mm-ss}.txt", DateTime.Now)),
                        ProcessInformationService.GetProcessInformation(_processes));
                }
                catch (Exception ex)
                {
                    // Failures are only traced, so one bad run does not end the schedule.
                    Debug.WriteLine(ex);
                }
            }
            finally
            {
                // Re-arms only while started. Stop clears the flag under the same lock, so a run
                // already in progress does not restart the timer.
                lock (_lock)
                    if (_isStarted) _timer.Start();
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _timer.Stop();
                _isStarted = false;
            }
        }
    }
}
