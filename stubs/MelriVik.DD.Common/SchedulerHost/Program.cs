// Stand-in for the scheduler host (the service that runs ISchedulerAction plug-ins): it loads the
// plug-in DLL, creates each ISchedulerAction class in it, calls Run with the JSON argument string
// and prints what Run returns or the exception it throws.
// Usage: SchedulerHost.exe <plug-in dll> <json arguments>
using System;
using System.Linq;
using System.Reflection;
using MelriVik.DD.Common.Scheduler;

namespace SchedulerHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: SchedulerHost.exe <plug-in dll> <json arguments>");
                return 1;
            }

            Assembly plugin = Assembly.LoadFrom(args[0]);
            Type[] types;
            try
            {
                types = plugin.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(x => x != null).ToArray();
            }

            int result = 0;
            foreach (Type type in types.Where(x => x.IsClass && !x.IsAbstract && typeof(ISchedulerAction).IsAssignableFrom(x)))
            {
                Console.WriteLine("{0}.Run({1})", type.FullName, args[1]);
                try
                {
                    ISchedulerAction action = (ISchedulerAction)Activator.CreateInstance(type);
                    Console.WriteLine("returned: \"{0}\"", action.Run(args[1]));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("threw: {0}", ex);
                    result = 1;
                }
            }
            return result;
        }
    }
}
