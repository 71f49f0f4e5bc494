/*
 * Checks the start-up branches off the main Android path. An iOS launch swaps in its own
 * preparation and update steps and still reaches the game. The game's init object gets a crash
 * handler and ad callbacks that answer that no ad is available. Both tests run until the End line
 * and then inspect the entry's components, files and log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using QualeZo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SideJobTests
    {
        const string End = "** doLoad 7";

        [Fact]
        public void AnIosStartRunsTheIosStepsAndReachesTheGame()
        {
            using (LaunchRun run = new LaunchRun(platform: "ios"))
            {
                run.StartUntil(End);
                // Short type names are compared, so PrepareRes does not match PrepareResIOS.
                string[] steps = run.Launch.Entry.GetComponents<Component>().Select(c => c.GetType().Name).ToArray();
                Assert.Contains("PrepareResIOS", steps);
                Assert.Contains("CheckUpdateIOS", steps);
                Assert.DoesNotContain("PrepareRes", steps);
                Assert.DoesNotContain("CheckUpdate", steps);
                Assert.True(File.Exists(run.Persistent + "/unzip/" + GameStatic.mainVersion));
                Assert.True(File.Exists(run.Persistent + "/res/Dll/GameMain.bytes"));
                // The doubled prefix is LaunchRun.Record's "Exception: " in front of a message
                // that starts the same way. The run expects this exception and still reaches End.
                Assert.Contains(run.Log, l => l.StartsWith("Exception: Exception: AndroidJavaObject is not supported on IPhonePlayer"));
            }
        }

        [Fact]
        public void TheCrashHandlerIsOnAndTheAdHandOverAnswersNoAd()
        {
            using (LaunchRun run = new LaunchRun())
            {
                run.StartUntil(End);
                Assert.Contains("BuglyAgent.EnableExceptionHandler", run.Log);
                Component init = run.Launch.Entry.GetComponents<Component>().Single(c => c.GetType().FullName == "GameMain.GameMainInit");
                // The ad hooks are private fields of GameMain.GameMainInit, read by reflection and
                // cast to delegates.
                Func<string, object> field = n => init.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(init);
                bool? shown = null;
                ((Action<Action<bool>>)field("mShowRewardVideo"))(ok => shown = ok);
                bool? loaded = null;
                ((Action<long, Action<bool>>)field("mLoadRewardVideo"))(42, ok => loaded = ok);
                int video = 0;
                ((Action<Action<int>>)field("mShowFullScreenVideo"))(code => video = code);
                Assert.False(shown);
                Assert.False(loaded);
                // Each hook answers at once: false for showing and for loading, and -1 for the
                // full-screen video.
                Assert.Equal(-1, video);
                Assert.Contains("ChuanShanJiaHandle.LoadExpressRewardAd 42: no ad", run.Log);
            }
        }
    }
}
