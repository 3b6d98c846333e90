// Stand-in of HERE OAuth / HERE Public Transit v8 / Google Places for the myDepartures app,
// not the real service. This file: the console entry point.
//
//   dotnet run --project stubs/TransitServer [PREFIX [DATAFILE]] [--until-killed]
//
// Listens on PREFIX (default http://localhost:5150/) and stops on Ctrl+C, SIGTERM or the end of
// standard input (with --until-killed standard input is not watched).

using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace TransitServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool untilKilled = args.Contains("--until-killed");
            var positional = args.Where(a => !a.StartsWith("--")).ToArray();
            string prefix = positional.Length > 0 ? positional[0] : Server.DefaultPrefix;
            string dataFile = positional.Length > 1 ? positional[1] : null;

            using var server = Server.Start(prefix, dataFile);
            server.RequestLogged += line => Console.WriteLine($"{DateTime.Now:HH:mm:ss} {line}");
            Console.WriteLine($"Transit stand-in (HERE OAuth, HERE Transit v8, Google Places; not the real services) listening on {server.Prefix}");
            Console.WriteLine($"{server.Data.Cities.Count} cities, {server.Data.AllStations.Count} stations. Ctrl+C to stop.");

            using var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            if (!untilKilled)
            {
                new Thread(() =>
                {
                    while (Console.In.ReadLine() != null) { }
                    done.Set();
                }) { IsBackground = true }.Start();
            }
            done.Wait();
            Console.WriteLine("Stopping.");
            return 0;
        }
    }
}
