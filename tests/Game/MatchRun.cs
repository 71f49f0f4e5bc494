using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameMain;
using QualeZo;
using UnityEngine;

namespace GameTests
{
    /// <summary>
    /// A match entered the way the start enters it, minus the launcher: fresh engine and
    /// singletons, GameMain's services up (tables, bundles, root canvas), the hall's mode set,
    /// TableInit on an object, GameModeChanged dispatched. Keeps the log.
    /// </summary>
    public sealed class MatchRun : IDisposable
    {
        public readonly List<string> Log = new List<string>();
        public bool InitComplete;

        /// <param name="dir">persistent data, kept from an earlier run (a record); none: a new folder</param>
        public MatchRun(string mode, string dir = null)
        {
            Engine.Reset();
            dir = dir ?? Path.Combine(Path.GetTempPath(), "match-" + Guid.NewGuid().ToString("N"));
            CopyTables(Path.Combine(dir, "res", "table"));
            Engine.persistentDataPath = dir;
            Engine.scenesPath = Path.Combine(AppContext.BaseDirectory, "Scenes");
            Application.logMessageReceived += Record;
            Config.TableManager.Instance.Load();
            ResourceManager.Instance.InitAssetBundle();
            GameObject root = new GameObject("UIRoot", typeof(Canvas));
            UnityEngine.Object.DontDestroyOnLoad(root);
            UIManager.Instance.SetRoot(root.transform);
            Singleton<EventEngine>.Instance.AddEventListener(EventID.GameInitComplete, (id, content) => InitComplete = true);
            UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameEntry", typeof(TableInit)));
            if (!GameManager.Instance.SetMode(mode))
            {
                throw new ArgumentException("no such mode: " + mode);
            }
            HallStandIn.EnterRoom();
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.GameModeChanged, GameManager.Instance.GameMode);
        }

        void Record(string condition, string stackTrace, LogType type)
        {
            Log.Add(type == LogType.Log ? condition : type + ": " + condition);
        }

        public List<string> Errors
        {
            get { return Log.FindAll(l => l.StartsWith("Exception:") || l.StartsWith("Error:")); }
        }

        /// <summary>In these tests every engine reset is a new process: the game's singletons start anew too.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset()
        {
            Engine.Resetting += ResetSingletons;
        }

        /// <summary>Each Singleton (and SingletonMono) of the game's types starts anew, as in a new process.</summary>
        static void ResetSingletons()
        {
            foreach (Assembly a in new[] { typeof(EventEngine).Assembly, typeof(GameManager).Assembly, typeof(TableInit).Assembly })
            {
                foreach (Type t in a.GetTypes())
                {
                    if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SingletonMono<>))
                    {
                        t.BaseType.GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                    }
                    if (t.IsAbstract || t.IsGenericTypeDefinition || t.IsValueType || t.GetConstructor(Type.EmptyTypes) == null)
                    {
                        continue;
                    }
                    FieldInfo f = typeof(Singleton<>).MakeGenericType(t).GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic);
                    f.SetValue(null, null);
                }
            }
        }

        internal static void CopyTables(string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "table")))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
        }
    }
}
