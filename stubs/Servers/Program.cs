// Starts the stand-in servers on 127.0.0.1 until Ctrl+C: HTTP on port 8765 and the UDP log target
// on 8766, or the ports given. The CDN serves the cdn folder next to the program.
using System;
using System.IO;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            int udpPort = args.Length > 1 ? int.Parse(args[1]) : 8766;
            using (var server = new StandInServer(port, new GateKeeper(), new LogServer(), new TextToSpeech(), new Cdn(Path.Combine(AppContext.BaseDirectory, "cdn"))))
            using (var udpLogTarget = new UdpLogTarget(udpPort))
            {
                server.Start();
                udpLogTarget.Start();
                Console.WriteLine("Stand-in servers listening on http://127.0.0.1:{0}/ and udp://127.0.0.1:{1}", port, udpPort);
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
