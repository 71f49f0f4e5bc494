/*
 * Wraps one Launch of the game in its own folder, with a served folder the test can fill before
 * start, and records every log message for tests to wait on and search. Tests create it in using
 * blocks, call StartUntil or RunUntil with a log prefix, and read Log, Logged and Persistent while
 * frames run. Dispose detaches the recorder and then disposes the Launch. Parallel runs are turned
 * off because runs share the log event, engine state and the process's folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One start of the game through the Player, in a run folder of its own, with the log kept.
    /// </summary>
    public sealed class LaunchRun : IDisposable
    {
        public readonly string Folder;
        public readonly Launch Launch;
        readonly List<string> mLog = new List<string>();

        public LaunchRun(string folder = null, Action<string> prepareServed = null, string platform = "android")
        {
            // Without a folder, each run gets a fresh temp folder. Passing one lets a second run
            // reuse the first run's files.
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "launch-" + Guid.NewGuid().ToString("N"));
            string served = Path.Combine(Folder, "server");
            Directory.CreateDirectory(served);
            // The served folder is filled before Launch is built, so its files are already there
            // for the first request.
            if (prepareServed != null)
            {
                prepareServed(served);
            }
            Launch = new Launch(new Settings { Run = Folder, Platform = platform });
            Application.logMessageReceived += Record;
        }

        void Record(string condition, string stackTrace, LogType type)
        {
            lock (mLog)
            {
                // Plain logs are kept as they are. Others get their type as a prefix, as in
                // "Error: ..." or "Exception: ...".
                mLog.Add(type == LogType.Log ? condition : type + ": " + condition);
            }
        }

        public string Persistent
        {
            // This is read from the engine rather than built from Folder, so it gives the path the
            // running game uses.
            get { return Application.persistentDataPath; }
        }

        /// <summary>What was logged so far: a copy, as other threads go on logging.</summary>
        public List<string> Log
        {
            get
            {
                lock (mLog)
                {
                    return new List<string>(mLog);
                }
            }
        }

        public bool Logged(string line)
        {
            lock (mLog)
            {
                // The ordinal prefix match lets "** doLoad 5" match any longer line starting with
                // it.
                return mLog.Exists(l => l.StartsWith(line, System.StringComparison.Ordinal));
            }
        }

        /// <summary>Starts the entry and runs frames until the line is logged.</summary>
        public void StartUntil(string line, int maxFrames = 30000)
        {
            Launch.Start();
            RunUntil(line, maxFrames);
        }

        public void RunUntil(string line, int maxFrames = 30000)
        {
            // On failure the message lists the whole log so far.
            Assert.True(Launch.RunUntil(() => Logged(line), maxFrames), "never logged: " + line + "\n" + string.Join("\n", Log));
        }

        public void Dispose()
        {
            // The recorder is detached before Launch is disposed.
            Application.logMessageReceived -= Record;
            Launch.Dispose();
        }
    }
}
