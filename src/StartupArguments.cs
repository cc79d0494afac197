/*
 * Holds the command-line arguments as process names, replacing a null array with an empty one.
 */
using System;

namespace ProcessInformation
{
    public class StartupArguments
    {
        public String[] ProcessNames { get; private set; }

        public StartupArguments(String[] args)
        {
            ProcessNames = args ?? new string[0];
        }
    }
}
