/*
 * Static logger gated by a global open flag, a minimum level for ungrouped messages and a set of
 * opened group names. Every public method funnels into Output, which filters, formats, prints to
 * the Unity console and, when asked, appends to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QualeZo
{
    /// <summary>
    /// 日志等级，由低到高；Open 之后只输出不低于所开等级的日志
    /// </summary>
    public enum LogLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Fatel = 3,
    }

    /// <summary>
    /// Closed until Open. Info, Warning and Error pass when their level is at least the opened one;
    /// LogGroup passes when its group was opened with OpenGroup. With write on, each passed line is
    /// also appended to persistentDataPath/Log/log.txt.
    /// </summary>
    public static class Log
    {
        static bool mOpen;
        /// <summary>
        /// Only read after Open, which overwrites it.
        /// </summary>
        static LogLevel mLevel = LogLevel.Fatel;
        static bool mWrite;
        static readonly HashSet<string> mGroups = new HashSet<string>();

        public static void Open(LogLevel level, bool write)
        {
            mOpen = true;
            mLevel = level;
            mWrite = write;
        }

        public static void OpenGroup(string group)
        {
            // Groups can be opened but not closed; opening a name twice has no effect.
            mGroups.Add(group);
        }

        public static void Info(string msg, params object[] args)
        {
            Output(LogLevel.Info, null, msg, args);
        }

        public static void Warning(string msg, params object[] args)
        {
            Output(LogLevel.Warning, null, msg, args);
        }

        public static void Error(string msg, params object[] args)
        {
            Output(LogLevel.Error, null, msg, args);
        }

        public static void LogGroup(string group, string msg, params object[] args)
        {
            Output(LogLevel.Info, group, msg, args);
        }

        static void Output(LogLevel level, string group, string msg, object[] args)
        {
            if (!mOpen)
            {
                return;
            }
            // Ungrouped lines pass at or above the opened level; grouped lines ignore the level
            // and pass only if their group was opened. Example: after Open(Warning), Info is
            // dropped while Warning and Error print.
            if (group == null ? level < mLevel : !mGroups.Contains(group))
            {
                return;
            }
            string text = Format(msg, args);
            string line = group == null ? "[" + level + "] " + text : "[" + group + "] " + text;
            // Error-level lines go to the error console, lower levels to the normal log.
            if (level >= LogLevel.Error)
            {
                Debug.LogError(line);
            }
            else
            {
                Debug.Log(line);
            }
            if (mWrite)
            {
                string dir = Application.persistentDataPath + "/Log";
                Directory.CreateDirectory(dir);
                // Each call opens the file, appends one time-stamped line and closes it again.
                File.AppendAllText(dir + "/log.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
            }
        }

        static string Format(string msg, object[] args)
        {
            // Without arguments the message is returned as it is, so literal braces in it are
            // kept.
            if (args == null || args.Length == 0)
            {
                return msg;
            }
            try
            {
                return string.Format(msg, args);
            }
            catch (FormatException)
            {
                // A format string that does not fit its arguments falls back to appending them: "a
                // {1}" with the single argument 5 becomes "a {1} 5".
                return msg + " " + string.Join(" ", args);
            }
        }
    }
}
