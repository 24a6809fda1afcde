// Small working replacement of the backend API and the feature service, on loopback, for running and
// testing the clients. Command line: ApiServer.exe PORT [--limit N] [--bad-ip A.B.C.D ...] [--sydevik EMAIL ...]
using System;
using System.Collections.Generic;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = -1, limit = 0;
            var badIps = new List<string>();
            var sydevik = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--limit" && i + 1 < args.Length && int.TryParse(args[i + 1], out limit))
                    i++;
                else if (args[i] == "--bad-ip" && i + 1 < args.Length)
                    badIps.Add(args[++i]);
                else if (args[i] == "--sydevik" && i + 1 < args.Length)
                    sydevik.Add(args[++i]);
                else if (port < 0 && int.TryParse(args[i], out var p) && p >= 0 && p <= 65535)
                    port = p;
                else
                {
                    Console.Error.WriteLine("Usage: ApiServer.exe PORT [--limit N] [--bad-ip A.B.C.D ...] [--sydevik EMAIL ...]");
                    return 2;
                }
            }
            if (port < 0)
            {
                Console.Error.WriteLine("Usage: ApiServer.exe PORT [--limit N] [--bad-ip A.B.C.D ...] [--sydevik EMAIL ...]");
                return 2;
            }

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new Server(port, limit, badIps, sydevik))
            {
                server.Start();
                Console.WriteLine("Listening on " + server.BaseUri);
                stop.Wait();
            }
            return 0;
        }
    }
}
