/*
 * One theory per online mode enters a match through MatchRun and runs ten frames. It then checks
 * from the active scene that TableInit attached that mode's own cue and controller components to
 * the white ball and the controller. It also checks that the mode's balls were racked, each with
 * LockZPosition, and that nothing was logged as an error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class MatchSceneTests
    {
        /// <summary>
        /// Gives type names rather than types, so each mode's controller subclass is matched by its
        /// name string.
        /// </summary>
        static string[] Components(string path)
        {
            GameObject go = GameUtils.getObject(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), path);
            return go.GetComponents<Component>().Select(c => c.GetType().Name).ToArray();
        }

        [Theory]
        [InlineData("EMGT_ONLINE", "CueController", "GameControllerScript", 16)]
        [InlineData("EMGT_ONLINE_NINE", "CueControllerNine", "GameControllerScriptNine", 10)]
        [InlineData("EMGT_ONLINE_SNK", "CueControllerSnk", "GameControllerScriptSnk", 22)]
        public void TableInitWiresTheSceneOfEachGameAndRacksTheBalls(string mode, string cue, string controller, int balls)
        {
            using (MatchRun run = new MatchRun(mode))
            {
                Engine.RunFrames(10);
                Assert.True(run.InitComplete);
                Assert.Contains(cue, Components("WhiteBall"));
                Assert.Contains(controller, Components("GameController"));
                Assert.Equal(balls, GameManager.Instance.balls.Length);
                Assert.All(GameManager.Instance.balls, b => Assert.NotNull(b.GetComponent<LockZPosition>()));
                // Errors holds only the log lines Record prefixed "Exception:" or "Error:"; the
                // message lists them on failure.
                Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors));
            }
        }
    }
}
