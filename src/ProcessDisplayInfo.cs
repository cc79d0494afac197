/*
 * Holds one process-list entry: its ID, short name and full name, plus a bitness flag derived from
 * the name.
 */
namespace ProcessInformation
{
    public class ProcessDisplayInfo
    {
        public int ProcessId { get; private set; }
        public string ShortName { get; private set; }
        public string FullName { get; private set; }
        /// <summary>
        /// True for names such as "app.exe *32"; the service uses this flag to choose the 32-bit
        /// helper.
        /// </summary>
        public bool IsWow64 { get { return ShortName.EndsWith(" *32"); } }

        public ProcessDisplayInfo(int processId, string shortName, string fullName)
        {
            ProcessId = processId;
            ShortName = shortName;
            FullName = fullName;
        }
    }
}
