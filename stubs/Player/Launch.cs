// The start: plays the engine's part for the launcher. Lays out the run folder (persistent data,
// streaming assets with assetsFile.txt and the shipped assemblies as .bytes), serves the update and
// report replacement on 127.0.0.1, points the launcher's addresses at it, adds GameEntryAndroid to a
// GameObject and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using LocalServer;
using UnityEngine;

namespace Player
{
    public sealed class Launch : IDisposable
    {
        public readonly Settings Settings;
        public readonly FolderServer Server;
        public readonly Process GameServer;
        public GameObject Entry;

        public Launch(Settings settings)
        {
            Settings = settings;
            string run = Path.GetFullPath(settings.Run);
            Engine.Reset();
            Engine.platform = settings.Platform == "ios" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
            Engine.persistentDataPath = Path.Combine(run, "persistent");
            Engine.streamingAssetsPath = Path.Combine(run, "streaming");
            Engine.dataPath = Path.Combine(run, "data");
            Engine.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            Engine.scenesPath = Path.Combine(AppContext.BaseDirectory, "Scenes");
            Engine.buildScenes.Add("Launch");
            if (settings.Fresh && Directory.Exists(Engine.persistentDataPath))
            {
                Directory.Delete(Engine.persistentDataPath, true);
            }
            Directory.CreateDirectory(Engine.persistentDataPath);
            LayOutStreamingAssets(Engine.streamingAssetsPath);

            AppDomain.CurrentDomain.AssemblyResolve -= ResolveLoaded;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveLoaded;

            Server = new FolderServer(settings.Serve ?? Path.Combine(run, "server"));
            GameStatic.UpdateUrl = Server.BaseUrl + "Update/";
            GameStatic.ConfigCheckUrl = Server.BaseUrl + "config/Version.txt";
            GameStatic.ConfiZipUrl = Server.BaseUrl + "config/config.zip";
            GameStatic.GameMainDllPath = Engine.persistentDataPath + "/res/Dll/GameMain.bytes";
            GameStatic.QualeZoDllPath = Engine.persistentDataPath + "/res/Dll/QualeZo.bytes";
            GameStatic.GameTablePath = Engine.persistentDataPath + "/res/Dll/Table.bytes";
            EventReportStartUp.Instance.api = Server.BaseUrl + FolderServer.ReportPath.TrimStart('/');
            EventReportStartUp.Instance.deviceId = SystemInfo.deviceUniqueIdentifier;
            EventReportStartUp.Instance.deviceType = Application.platform.ToString();
            GameServer = StartGameServer();
            string hall = Path.Combine(Engine.persistentDataPath, "hall.txt");
            if (settings.Mode != null)
            {
                File.WriteAllText(hall, settings.Mode);
            }
            else if (File.Exists(hall))
            {
                File.Delete(hall);
            }
            if (settings.Log != null)
            {
                GameEntryAndroid.LogLevelConfig = (QualeZo.LogLevel)Enum.Parse(typeof(QualeZo.LogLevel), settings.Log, true);
            }
            if (settings.InputFile != null)
            {
                ScriptInput(settings.InputFile);
            }
        }

        /// <summary>
        /// A person's moves, one a line, on frames counted from the start: "FRAME down X Y",
        /// "FRAME move X Y", "FRAME up X Y" (the finger at screen pixel X, Y from the bottom left) and
        /// "FRAME click PATH" (a tap on the UI object at that hierarchy path, or the end of one).
        /// Blank lines and lines starting with '#' are skipped.
        /// </summary>
        public static void ScriptInput(string file)
        {
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                Input.ScriptedEvent e = new Input.ScriptedEvent { frame = int.Parse(parts[0]), kind = parts[1] };
                if (e.kind == "click")
                {
                    e.path = parts[2].Trim();
                }
                else if (e.kind == "down" || e.kind == "move" || e.kind == "up")
                {
                    string[] xy = parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    e.position = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
                }
                else
                {
                    throw new ArgumentException(file + ":" + (i + 1) + ": unknown input " + e.kind);
                }
                Input.Script(e);
            }
        }

        /// <summary>
        /// The game server stand-in as its own process on 127.0.0.1; NetService finds it through
        /// persistent data's server.txt. For a watch mode it mirrors the match recorded last in this
        /// run folder (persistent/record.bytes, kept by GameMain when a PVP or AI match ends), as the
        /// server sends a watched match.
        /// </summary>
        Process StartGameServer()
        {
            string args = "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer", "GameServer.dll") + "\"";
            string record = Path.Combine(Engine.persistentDataPath, "record.bytes");
            if (Settings.Mode != null && (Settings.Mode.StartsWith("EMGT_WATCH") || Settings.Mode.StartsWith("TrainWatching")) && File.Exists(record))
            {
                args += " 0 \"" + record + "\"";
            }
            ProcessStartInfo info = new ProcessStartInfo("dotnet", args)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            Process p = Process.Start(info);
            string first = p.StandardOutput.ReadLine();
            int port = int.Parse(first.Substring(first.LastIndexOf(' ') + 1));
            new System.Threading.Thread(() =>
            {
                string line;
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    Console.WriteLine(line);
                }
            }) { IsBackground = true }.Start();
            File.WriteAllText(Path.Combine(Engine.persistentDataPath, "server.txt"), "127.0.0.1:" + port);
            return p;
        }

        /// <summary>
        /// Assemblies loaded from bytes find each other by name, as on the engine's runtime, so each
        /// stands once.
        /// </summary>
        static Assembly ResolveLoaded(object sender, ResolveEventArgs e)
        {
            string name = new AssemblyName(e.Name).Name;
            return AppDomain.CurrentDomain.GetAssemblies().LastOrDefault(a => a.GetName().Name == name);
        }

        /// <summary>
        /// Streaming assets as the game ships them: the launcher's StreamingAssets (tables),
        /// Dll/*.bytes, version.json and assetsFile.txt ("path|md5|size" a line, the version on the
        /// version.json line) listing every file and itself.
        /// </summary>
        public static void LayOutStreamingAssets(string sa)
        {
            if (Directory.Exists(sa))
            {
                Directory.Delete(sa, true);
            }
            string shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(sa, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(sa, "Dll"));
            foreach (string dll in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Dll"), "*.dll"))
            {
                File.Copy(dll, Path.Combine(sa, "Dll", Path.GetFileNameWithoutExtension(dll) + ".bytes"));
            }
            File.WriteAllText(Path.Combine(sa, "version.json"), "{\"version\":\"" + GameStatic.mainVersion + "\"}");
            StringBuilder list = new StringBuilder();
            foreach (string file in Directory.GetFiles(sa, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(sa, file).Replace('\\', '/');
                string name = rel == "version.json" ? rel + "@" + GameStatic.mainVersion : rel;
                list.Append(name + "|" + Md5(File.ReadAllBytes(file)) + "|" + new FileInfo(file).Length + "\n");
            }
            byte[] own = Encoding.UTF8.GetBytes(list.ToString());
            list.Append("assetsFile.txt|" + Md5(own) + "|" + own.Length + "\n");
            File.WriteAllText(Path.Combine(sa, "assetsFile.txt"), list.ToString());
        }

        public static string Md5(byte[] data)
        {
            return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
        }

        /// <summary>The boot scene's entry object, then the engine's start-up methods.</summary>
        public void Start()
        {
            Entry = new GameObject("GameEntry");
            Entry.AddComponent<GameEntryAndroid>();
            Engine.RunInitializeOnLoadMethods(typeof(GameEntryAndroid).Assembly);
        }

        /// <summary>Runs frames until the condition holds (or the game quits, or maxFrames pass).</summary>
        public bool RunUntil(Func<bool> condition, int maxFrames)
        {
            return Engine.RunUntil(condition, maxFrames, 1);
        }

        public void Dispose()
        {
            Server.Dispose();
            if (!GameServer.HasExited)
            {
                GameServer.StandardInput.Close();
                if (!GameServer.WaitForExit(2000))
                {
                    GameServer.Kill();
                }
            }
        }
    }
}
