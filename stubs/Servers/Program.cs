// Starts the stand-in servers on 127.0.0.1 (port 8765, or the one given) until Ctrl+C.
using System;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            using (var server = new StandInServer(port, new GateKeeper()))
            {
                server.Start();
                Console.WriteLine("Stand-in servers listening on http://127.0.0.1:{0}/", port);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
