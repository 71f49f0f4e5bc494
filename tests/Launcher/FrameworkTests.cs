/*
 * Checks the launcher helpers: Util's lookup of children by name, StringUtility's path parsing,
 * cutting and splitting, and the debug filter read at start-up in the editor. The filter test
 * writes a Log/DebugFilter file into a temp folder and makes that folder the working directory and
 * persistent path. It then adds the entry component and looks at which log lines reach
 * Application.logMessageReceived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QualeZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void UtilFindsDescendantsDepthFirstAndTheirComponents()
        {
            Engine.Reset();
            GameObject root = new GameObject("Root");
            GameObject a = new GameObject("A");
            GameObject deep = new GameObject("Target", typeof(Text));
            GameObject near = new GameObject("Target");
            a.transform.SetParent(root.transform);
            deep.transform.SetParent(a.transform);
            near.transform.SetParent(root.transform);
            // near is found from root even though deep sits under A, an earlier child, so a direct
            // child wins over a deeper match.
            Assert.Same(near.transform, Util.FindTransform(root.transform, "Target"));
            Assert.Same(deep.transform, Util.FindTransform(a.transform, "Target"));
            Assert.Null(Util.FindTransform(root.transform, "Missing"));
            Assert.Same(deep.GetComponent<Text>(), Util.GetChildComponent<Text>(a.transform, "Target"));
            // The first "Target" under root is near, which has no Text, so the lookup does not go
            // on to deep.
            Assert.Null(Util.GetChildComponent<Text>(root.transform, "Target"));
            // The search includes the given transform itself, which matches by its own name.
            Assert.Same(root.transform, Util.GetChildComponent<Transform>(root.transform, "Root"));
        }

        [Fact]
        public void StringUtilityParsesPathsAndCutsLongText()
        {
            string p = "a\\b/c.txt";
            StringUtility.ParseFileName(ref p, out string path, out string file, out string noExt, out string ext);
            // Backslashes come back as forward slashes, and the extension is split off without its
            // dot.
            Assert.Equal(new[] { "a/b", "c.txt", "c", "txt" }, new[] { path, file, noExt, ext });
            string dotted = ".ext";
            StringUtility.ParseFileName(ref dotted, out path, out file, out noExt, out ext);
            // A name that is only an extension leaves path, file and stem empty.
            Assert.Equal(new[] { "", "", "", "ext" }, new[] { path, file, noExt, ext });
            string dir = "a/b/";
            StringUtility.ParseFileName(ref dir, out path, out file, out noExt, out ext);
            // With a trailing slash the whole string is the path, slash kept.
            Assert.Equal("a/b/", path);
            string text = "abcdef";
            Assert.Equal("abc...", StringUtility.SubstringString(ref text, 3));
            // The text is cut to 3 characters with "..." appended, and the ref argument is
            // overwritten with the same result.
            Assert.Equal("abc...", text);
            string csv = "a,,b;c";
            StringUtility.SplitString(ref csv, ",;", out List<string> parts);
            // Each character of ",;" is a separator, and the empty piece between two commas is
            // kept.
            Assert.Equal(new[] { "a", "", "b", "c" }, parts);
        }

        [Fact]
        public void TheEditorDebugFilterOpensTheLogAtItsLevelWithItsGroups()
        {
            string dir = Path.Combine(Path.GetTempPath(), "filter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Log"));
            // The file sets level 1 with the groups DevAlpha and Net. The test expects the warning
            // and the Net group among lines starting with "[", but no DevBeta line.
            File.WriteAllText(Path.Combine(dir, "Log/DebugFilter"), "1:DevAlpha,Net");
            string cwd = Directory.GetCurrentDirectory();
            List<string> lines = new List<string>();
            Application.LogCallback record = (c, s, t) => lines.Add(c);
            Engine.Reset();
            Engine.platform = RuntimePlatform.WindowsEditor;
            Engine.persistentDataPath = dir;
            Application.logMessageReceived += record;
            try
            {
                Directory.SetCurrentDirectory(dir);
                new GameObject("Entry").AddComponent<GameEntryAndroid>();
                Log.Info("info line");
                Log.Warning("warning line");
                Log.LogGroup("Net", "net {0}", 1);
                Log.LogGroup("DevBeta", "beta line");
                // Only bracketed lines are compared, so the info line is checked only to give no
                // bracketed entry.
                Assert.Equal(new[] { "[Warning] warning line", "[Net] net 1" }, lines.FindAll(l => l.StartsWith("[")));
            }
            finally
            {
                // This is undone in finally, so a failing assertion still leaves the log handler,
                // working directory and platform as other tests find them.
                Application.logMessageReceived -= record;
                Directory.SetCurrentDirectory(cwd);
                Engine.platform = RuntimePlatform.Android;
            }
        }
    }
}
