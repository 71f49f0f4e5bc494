// The start's settings, given as key=value arguments.
using System;
using System.Collections.Generic;

namespace Player
{
    public sealed class Settings
    {
        /// <summary>Run folder: persistent data, streaming assets and the served folder live under it.</summary>
        public string Run = "run";
        /// <summary>Folder the local server serves (update lists, files, Version.txt, config.zip); default run/server.</summary>
        public string Serve;
        /// <summary>Frames to run at most (50 a second of game time); the run also ends when the game quits.</summary>
        public int Frames = 1500;
        /// <summary>Level of the framework log (QualeZo.LogLevel name); the game's default is Fatel.</summary>
        public string Log;
        /// <summary>Start with empty persistent data, as a new install.</summary>
        public bool Fresh;
        /// <summary>The match mode the hall picks once the game is up (a GameModeType name, e.g. EMGT_ONLINE, MODE_8BALL_AI); none: no match.</summary>
        public string Mode;
        /// <summary>The device: android, or ios (the iOS start-up steps).</summary>
        public string Platform = "android";
        /// <summary>File of scripted input, a person's moves replayed (Launch.ScriptInput); none: no input.</summary>
        public string InputFile;

        public static Settings Parse(string[] args)
        {
            Settings s = new Settings();
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq <= 0)
                {
                    throw new ArgumentException("settings are key=value: " + arg);
                }
                string key = arg.Substring(0, eq).ToLowerInvariant();
                string value = arg.Substring(eq + 1);
                switch (key)
                {
                    case "run": s.Run = value; break;
                    case "serve": s.Serve = value; break;
                    case "frames": s.Frames = int.Parse(value); break;
                    case "log": s.Log = value; break;
                    case "fresh": s.Fresh = bool.Parse(value); break;
                    case "mode": s.Mode = value; break;
                    case "platform": s.Platform = value.ToLowerInvariant(); break;
                    case "input": s.InputFile = value; break;
                    default: throw new ArgumentException("unknown setting: " + key);
                }
            }
            return s;
        }
    }
}
