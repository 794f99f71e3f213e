// Stand-in for the MyTimePlan web service: the console program that runs MyTimePlanServiceHost.
// Usage: MyTimePlanService.exe <port> <token>; it serves http://127.0.0.1:<port>/ until Ctrl+C.
using System;
using System.Threading;

namespace MyTimePlanService
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: MyTimePlanService.exe <port> <token>");
                return 1;
            }

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };

            using (MyTimePlanServiceHost host = new MyTimePlanServiceHost(port, args[1]))
            {
                host.Start();
                Console.WriteLine("MyTimePlan service stand-in listening on {0}API/v1", host.Url);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
