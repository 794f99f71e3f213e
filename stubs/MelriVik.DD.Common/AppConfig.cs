// Stand-in for the scheduler host's library (MelriVik.DD.Common): its debug output, which the
// MyTimePlan plug-in writes through when the scheduler runs it. Here it goes to the console.
using System;

namespace MelriVik.DD.Common
{
    public enum DebugLevel
    {
        INFO,
        VERBOSE
    }

    public static class AppConfig
    {
        public static void WriteDbg(DebugLevel level, string message)
        {
            Console.WriteLine("{0}: {1}", level, message);
        }
    }
}
