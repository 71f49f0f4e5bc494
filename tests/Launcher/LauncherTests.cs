/*
 * Drives whole launches through LaunchRun and checks each stage of start-up: the progress panel,
 * copying shipped files on first start, the update list and config download from the served
 * folder, loading QualeZo from bytes, the milestone reports to the server, and the repair button.
 * Most tests run frames until the End line and then inspect files under the persistent path, the
 * log, the entry's components and the requests the local server saw. Tests that need served files
 * build them through prepareServed, before the launch starts.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Counts firings so a test can check how many periods of a timer passed.
        /// </summary>
        class Ticks : ITimer
        {
            public int Count;

            public void OnTimer(uint uTimerID)
            {
                Count++;
            }
        }

        /// <summary>
        /// This is the last step's log line; running until it reaches a fully started game.
        /// </summary>
        const string End = "** doLoad 7";

        static LaunchPanel Panel
        {
            // Looked up on each read, so it gives the live panel or none.
            get { return Object.FindObjectOfType<LaunchPanel>(); }
        }

        [Fact]
        public void BootRunsTheChainToLoadDllsWithTheLaunchPanelShowingEachStep()
        {
            using (LaunchRun run = new LaunchRun())
            {
                run.StartUntil("** doLoad 5");
                LaunchPanel panel = Panel;
                // At step 5 the panel shows 75%, both in its text and as 0.75 on the slider.
                Assert.Equal("启动游戏... 75%", panel.textProgress.text);
                Assert.Equal(0.75f, panel.m_sliderProcess.value);
                run.RunUntil(End);
                Assert.Equal("进入游戏... 100%", panel.textProgress.text);
                // panel still holds the destroyed object; its implicit bool is false, while its
                // text, read just before, shows 100%.
                Assert.False(panel);
                GameObject entry = run.Launch.Entry;
                Assert.NotNull(entry.GetComponent<PrepareRes>());
                Assert.NotNull(entry.GetComponent<CheckUpdate>());
                Assert.NotNull(entry.GetComponent<LoadDlls>());
                // The entry object is kept with its step components, but it is not a root of the
                // active scene.
                Assert.DoesNotContain(entry, SceneManager.GetActiveScene().GetRootGameObjects());
                // The launch is expected to log this scene error; the "Error: " prefix comes from
                // LaunchRun.Record.
                Assert.Contains("Error: Scene 'Scenes/UITest' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.", run.Log);
            }
        }

        [Fact]
        public void FirstStartCopiesTheShippedFilesAndTheSecondSeesTheFlag()
        {
            using (LaunchRun first = new LaunchRun())
            {
                // The flag file is named after the main version and marks that the shipped files
                // were copied.
                string flag = first.Persistent + "/unzip/" + GameStatic.mainVersion;
                first.Launch.Start();
                Assert.True(first.Launch.RunUntil(() => File.Exists(flag), 30000));
                string res = first.Persistent + "/res/";
                // The copied DLL bytes must match the streaming-assets file exactly.
                Assert.Equal(File.ReadAllBytes(Application.streamingAssetsPath + "/Dll/QualeZo.bytes"), File.ReadAllBytes(res + "Dll/QualeZo.bytes"));
                Assert.True(File.Exists(res + "version.json"));
                Assert.True(File.Exists(res + "assetsFile.txt"));
                // Deleting version.json shows whether a second start copies again: that start must
                // neither log "LoadRes 1" nor bring the file back.
                File.Delete(res + "version.json");
                // Passing first.Folder lets the second run find the first run's files and flag.
                using (LaunchRun second = new LaunchRun(first.Folder))
                {
                    second.StartUntil(End);
                    Assert.DoesNotContain(second.Log, l => l.StartsWith("LoadRes 1"));
                    Assert.False(File.Exists(res + "version.json"));
                }
            }
        }

        [Fact]
        public void NoUpdateListMeansUpToDate()
        {
            using (LaunchRun run = new LaunchRun())
            {
                // Nothing is served, so the request for this version's list finds nothing, and the
                // panel must end at the up-to-date message.
                run.StartUntil("LoadUpdateConfig  reqUrl:" + GameStatic.UpdateUrl + GameStatic.mainVersion, 30000);
                Assert.True(run.Launch.RunUntil(() => Panel.textProgress.text == "已是最新版本... 100%", 30000));
                run.RunUntil(End);
            }
        }

        static string Line(string name, byte[] data)
        {
            // Builds one list line: name, MD5 of the data and byte length, separated by bars.
            return name + "|" + Player.Launch.Md5(data) + "|" + data.Length + "\n";
        }

        [Fact]
        public void AnUpdateListBringsTheChangedAndTheNewFileThenTheCheckEnds()
        {
            const string newVersion = "20211001000000";
            byte[] version = Encoding.UTF8.GetBytes("{\"version\":\"" + newVersion + "\"}");
            byte[] added = Encoding.UTF8.GetBytes("a new table");
            using (LaunchRun run = new LaunchRun(prepareServed: served =>
            {
                // version.json carries its new version after @, as in
                // "version.json@20211001000000|md5|length".
                string files = Line("version.json@" + newVersion, version) + Line("table/added.txt", added);
                byte[] list = Encoding.UTF8.GetBytes(files);
                // The main version's list starts with an Update_Type header, then the two file
                // lines, then an assetsFile.txt line whose data is those two lines.
                string upto = "Update_Type|all|0\n" + files + Line("assetsFile.txt", list);
                Directory.CreateDirectory(served + "/Update/" + GameStatic.mainVersion);
                File.WriteAllText(served + "/Update/" + GameStatic.mainVersion + "/uptoassetsFile.txt", upto);
                Directory.CreateDirectory(served + "/Update/" + newVersion + "/table");
                File.WriteAllBytes(served + "/Update/" + newVersion + "/version.json", version);
                File.WriteAllBytes(served + "/Update/" + newVersion + "/table/added.txt", added);
                File.WriteAllBytes(served + "/Update/" + newVersion + "/assetsFile.txt", list);
            }))
            {
                run.StartUntil(End);
                string res = run.Persistent + "/res/";
                Assert.Equal(version, File.ReadAllBytes(res + "version.json"));
                Assert.Equal(added, File.ReadAllBytes(res + "table/added.txt"));
                // After updating, the next list is requested for the new version. Nothing is
                // served there, which ends the check.
                Assert.Contains(run.Log, l => l.StartsWith("LoadUpdateConfig  reqUrl:" + GameStatic.UpdateUrl + newVersion + "/uptoassetsFile.txt"));
                // The new file is fetched exactly once; StartsWith allows any query after the
                // path.
                Assert.Single(run.Launch.Server.Requests, r => r.StartsWith("/Update/" + newVersion + "/table/added.txt"));
            }
        }

        /// <summary>
        /// The single item entry that a downloaded config puts in place of the shipped table.
        /// </summary>
        const string ItemTable = "[{\"Id\":1,\"Name\":\"金币|Coins\",\"Des\":\"\"}]";

        /// <summary>
        /// Serves Version.txt and a config.zip holding Item.json and a file in a subfolder, so
        /// nested entries must be extracted too.
        /// </summary>
        static void ServeConfig(string served, string version)
        {
            Directory.CreateDirectory(served + "/config");
            File.WriteAllText(served + "/config/Version.txt", version);
            using (ZipArchive zip = ZipFile.Open(served + "/config/config.zip", ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Item.json").Open()))
                {
                    w.Write(ItemTable);
                }
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("sub/notes.txt").Open()))
                {
                    w.Write("[2]");
                }
            }
        }

        [Fact]
        public void ANewerConfigVersionIsDownloadedAndExtractedAndAnOlderOneSkipped()
        {
            // 20991231000000 is later than the main version, so the zip is fetched and all three
            // files land in res/table.
            using (LaunchRun run = new LaunchRun(prepareServed: served => ServeConfig(served, "20991231000000")))
            {
                run.StartUntil(End);
                string table = run.Persistent + "/res/table/";
                Assert.Equal(ItemTable, File.ReadAllText(table + "Item.json"));
                Assert.Equal("[2]", File.ReadAllText(table + "sub/notes.txt"));
                Assert.Equal("20991231000000", File.ReadAllText(table + "Version.txt"));
            }
            // This run gets a fresh folder. With the older version, the shipped table stays,
            // Version.txt still holds the main version, and config.zip is never requested.
            using (LaunchRun run = new LaunchRun(prepareServed: served => ServeConfig(served, "20000101000000")))
            {
                run.StartUntil(End);
                Assert.NotEqual(ItemTable, File.ReadAllText(run.Persistent + "/res/table/Item.json"));
                Assert.Equal(GameStatic.mainVersion, File.ReadAllText(run.Persistent + "/res/table/Version.txt"));
                Assert.DoesNotContain(run.Launch.Server.Requests, r => r.StartsWith("/config/config.zip"));
            }
        }

        [Fact]
        public void LoadDllsLoadsQualeZoFromBytesAndAddsItsStartComponent()
        {
            using (LaunchRun run = new LaunchRun())
            {
                run.StartUntil(End);
                // Components added by LoadDlls are matched by full type name.
                string[] added = run.Launch.Entry.GetComponents<Component>().Select(c => c.GetType().FullName).ToArray();
                Assert.Contains("QualeZo.QualezoTestMono", added);
                Assert.Contains("GameMain.TestMono", added);
                Assert.Contains("GameMain.GameMainInit", added);
                Component test = run.Launch.Entry.GetComponents<Component>().Single(c => c.GetType().FullName == "QualeZo.QualezoTestMono");
                // The component's type comes from an assembly other than Util's, so it was loaded
                // separately.
                Assert.NotSame(typeof(Util).Assembly, test.GetType().Assembly);
                Ticks ticks = new Ticks();
                // The shared TimerAxis must keep ticking after the launch: 26 frames must hold
                // five 100 ms periods but not six.
                Singleton<TimerAxis>.Instance.SetTimer(7, 100, ticks);
                Engine.RunFrames(26);
                Assert.Equal(5, ticks.Count);
            }
        }

        [Fact]
        public void EachStartUpMilestoneIsReportedToTheServer()
        {
            using (LaunchRun run = new LaunchRun())
            {
                run.StartUntil(End);
                // Reports may arrive after End, so frames run until all eight /dot/ requests are
                // seen.
                Assert.True(run.Launch.RunUntil(() => run.Launch.Server.Requests.Count(r => r.StartsWith("/dot/")) == 8, 30000));
                // Takes each request's event value, between "&event=" and the next "&".
                string[] events = run.Launch.Server.Requests.Where(r => r.StartsWith("/dot/recordMsgOther.php?")).Select(r => r.Split("&event=")[1].Split('&')[0]).ToArray();
                string[] expected = { "start_game", "prepare_res", "prepare_res_end", "check_update", "check_update", "check_update", "load_dlls", "load_dlls" };
                // Both sides are sorted, so arrival order does not matter but counts do:
                // check_update three times and load_dlls twice.
                Assert.Equal(expected.OrderBy(e => e), events.OrderBy(e => e));
                // One load_dlls report must carry these exact query fields, with the client
                // version built from 1.0.0 and the main version.
                Assert.Contains(run.Launch.Server.Requests, r => r.Contains("&deviceType=Android&env=App_android&event=load_dlls&des=加载dlls&client_version=1.0.0_" + GameStatic.mainVersion));
            }
        }

        [Fact]
        public void TheLaunchBackgroundCoversATallScreenAndRepairClearsTheResourcesAndQuits()
        {
            using (LaunchRun run = new LaunchRun())
            {
                // Set before the start so the panel is laid out for a 1600-pixel-high screen;
                // finally restores 1280.
                Engine.screenHeight = 1600;
                try
                {
                    run.StartUntil("** doLoad 5");
                    // 900 by 1600 is the 9:16 shape stretched to the taller height.
                    Assert.Equal(new Vector2(900, 1600), Panel.rectTransImgBg.sizeDelta);
                    // Repair must delete res and unzip under the persistent path and ask the
                    // engine to quit.
                    Panel.btnRepair.onClick.Invoke();
                    Assert.False(Directory.Exists(run.Persistent + "/res"));
                    Assert.False(Directory.Exists(run.Persistent + "/unzip"));
                    Assert.True(Engine.quitRequested);
                }
                finally
                {
                    Engine.screenHeight = 1280;
                }
            }
        }
    }
}
