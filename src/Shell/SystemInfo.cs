using System;

namespace Shell
{
    public enum Platform
    {
        X86,
        X64
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The platform of the operating system: X64 on a 64-bit one, else X86.
        /// </summary>
        public static Platform Platform
        {
            get { return Environment.Is64BitOperatingSystem ? Platform.X64 : Platform.X86; }
        }
    }
}
