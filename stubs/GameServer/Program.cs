// Runs the server stand-in on its own: dotnet run --project stubs/GameServer -- [port] [StreamingAssets
// folder]. Without a folder it uses the StreamingAssets copied into its build output.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 0;
            string dir = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            foreach (string arg in args)
            {
                int number;
                if (int.TryParse(arg, out number))
                {
                    port = number;
                }
                else
                {
                    dir = arg;
                }
            }
            var server = new GameServer(dir, port);
            server.Start();
            Console.WriteLine("GameServer at " + server.BaseAddress + " (login " + server.LoginUrl + ", chat " + server.ChatUrl + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.Wait();
            server.Stop();
        }
    }
}
