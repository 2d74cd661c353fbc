// Stand-in for the ERP server the Torlatec library talks to: a plain HTTP listener on 127.0.0.1 that
// answers the library's WCF calls (binary msbin1 and SOAP 1.1 text) from an in-memory store loaded from
// seed.json. It uses the library's own Encryption, StreamingManager and record classes for the wire format.
//   dotnet run --project stubs/TorlatecServer -- <port> [seed.json]
// Tests start it in-process: new TorlatecServer.Server().Start(port), then Stop(); Store holds the data.
using System;
using System.Threading;

namespace TorlatecServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: TorlatecServer <port> [seed.json]");
                return 2;
            }
            var server = new Server(args.Length > 1 ? args[1] : null) { Log = Console.Out };
            server.Start(port);
            Console.WriteLine("Torlatec server stand-in listening on http://127.0.0.1:" + port + "/");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
