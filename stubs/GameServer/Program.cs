// Stands in for the game's own server, run as its own process by the start (stubs/Player):
// dotnet GameServer.dll [port [record]]. Prints the port it listens on, then serves until its input
// closes. With a record file (GameMain's PlayBackData file), each client that connects is sent that
// recorded match, as a watcher is.
using System;

namespace LocalServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (GameServer server = new GameServer(port))
            {
                if (args.Length > 1)
                {
                    server.Mirror = GameMain.PlayBackData.Load(args[1]);
                }
                Console.WriteLine("GameServer port " + server.Port);
                Console.Out.Flush();
                while (Console.In.ReadLine() != null)
                {
                }
            }
            return 0;
        }
    }
}
