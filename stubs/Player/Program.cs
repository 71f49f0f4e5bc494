// The start: dotnet run --project stubs/Player -- [key=value ...]
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.Parse(args);
            using (Launch launch = new Launch(settings))
            {
                Console.WriteLine("Player: run folder " + System.IO.Path.GetFullPath(settings.Run) + ", server " + launch.Server.BaseUrl + " serving " + launch.Server.Root);
                launch.Start();
                launch.RunUntil(() => false, settings.Frames);
                Console.WriteLine("Player: stopped after " + UnityEngine.Time.frameCount + " frames; " + launch.Server.Requests.Count + " requests served");
            }
            return 0;
        }
    }
}
