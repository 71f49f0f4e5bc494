/*
 * Sets up a nine-ball game variant and runs its turn clocks. setGameTypeUI hides the snooker UI,
 * shows the table and nine-ball markers, and places the cue-ball hand and its limit area. After a
 * 0.1-second delay it dispatches START_ANI. Update ticks the clock only in qualifying modes, stops
 * early during the AI's turn, and in TC language converts on-screen text each frame. updateClock
 * drains whichever clock image belongs to the current turn, and on empty sets stopTimer, which
 * keeps Update from ticking again.
 */
using DG.Tweening;
using GameMain;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameControllerScriptVideoNine : GameControllerScriptNine
{
    protected override void setGameTypeUI()
    {
        Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        Util.FindTransform(uiCanvas, "UIRect/Player2/snk2").gameObject.SetActive(false);
        // The two score labels sit at mirrored x offsets (+215.5 and -215.5) within their player
        // panels.
        Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 5f);
        Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 5f);

        //Add Table
        GameObject.Find("Table").transform.localPosition = new Vector3(0f, -0.65f, -0.08f);
        GameObject.Find("Table/table").SetActive(true);
        GameObject.Find("Table/table_SNK_collider2").SetActive(false);

        Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        snkScoreMessage = Util.FindTransform(uiCanvas, "SnkMessageBubble").gameObject;
        snkScoreMessage.SetActive(false);
        GameUtils.ShadowPosZ = -0.075f;
        //初始化母球的放置位置到开球点
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtils.WhiteBallInitPosEight.x, GameUtils.WhiteBallInitPosEight.y, cueControllerScript.ballHand.transform.position.z);
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.EightBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.95f, 0.95f, 1);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.735f, 0, -1.98f);

        Util.FindTransform(uiCanvas, "UIRect/Player1/nine1").gameObject.SetActive(true);
        Util.FindTransform(uiCanvas, "UIRect/Player2/nine2").gameObject.SetActive(true);

        void action()
        {
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.START_ANI, 1);
        }
        // The sequence waits 0.1 seconds after this layout, fires START_ANI with argument 1 once,
        // and is then killed automatically.
        DOTween.Sequence().SetAutoKill(true).AppendInterval(0.1f).AppendCallback(action);
    }

    /// <summary>
    /// Both branches give the same result, target ball 1. isSelf only reaches the GUI call, which
    /// decides whose side shows the target.
    /// </summary>
    protected override void setTargetOnStart(bool isSelf)
    {
        if (isSelf)
        {
            TableDataNine.Instance.TargetID = 1;
            potedBallsGUI.SetTargetBall(1, isSelf);
        }
        else
        {
            TableDataNine.Instance.TargetID = 1;
            potedBallsGUI.SetTargetBall(1, isSelf);
        }
    }

    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }

        // The clock ticks only while stopTimer is false and none of the listed practice or special
        // modes is on. During the guide it ticks only when TableTime is set.
        if ( !GameManager.Instance.stopTimer
          && !GameManager.Instance.pveMode
          && !GameManager.Instance.TeachMode
          && !GameManager.Instance.LuckyMode
          && !GameManager.Instance.InfiniteMode
          && !GameManager.Instance.pveBonusMode)
        {
            if (GameMain.GuideManager.Instance.IsGuide)
            {
                if (GameMain.GuideManager.Instance.TableTime)
                {
                    updateClock();
                }
            }
            else
            {
                updateClock();
            }
        }

        // In either AI mode, the AI's turn (CurTurn 2) returns here, so the text conversion below
        // is skipped that frame. The clock has already ticked above.
        if(GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            if(CurTurn == 2)
                return;
        }

        // This runs every frame and walks every root object of the active scene. The list
        // overloads of GetComponentsInChildren refill the two reused lists instead of allocating
        // new ones. Text that is already converted passes through ToTraditional again.
        if (PlayerModule.language == PlayerModule.ELanguage.TC)
        {
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] gameObjects = scene.GetRootGameObjects();
            for (int i = 0; i < gameObjects.Length; ++i)
            {
                //Text
                gameObjects[i].GetComponentsInChildren<Text>(m_TextTraditionalList);
                for (int l = 0; l < m_TextTraditionalList.Count; l++)
                {
                    m_TextTraditionalList[l].text = ChineseConvert.ToTraditional(m_TextTraditionalList[l].text);
                }
                //TextMesh
                gameObjects[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);
                for (int l = 0; l < m_TextMeshTraditionalList.Count; l++)
                {
                    m_TextMeshTraditionalList[l].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[l].text);
                }
            }
        }
    }


    public override void updateClock()
    {
        float newClockValue;
        // currentImage 1 drives clock image 1; any other value drives clock image 2 with the
        // opponent's cue time.
        if (currentImage == 1)
        {
            playerTime = GameManager.Instance.playerTime;
            if (GameManager.Instance.offlineMode)
            {
                playerTime = GameManager.Instance.playerTime + GameManager.Instance.cueTime;
            }
            // The fill drops by deltaTime/playerTime, so a full clock of 1 empties in playerTime
            // seconds. For example, with playerTime 20 and deltaTime 0.02, each frame removes
            // 0.001, and 1000 frames empty it. Offline mode lengthens the time by cueTime.
            newClockValue = 1.0f / playerTime * Time.deltaTime;

            updateClock1(imageClock1.fillAmount - newClockValue);

            // The flag is raised when less than a quarter of the time is left, and only once per
            // clock run.
            if (imageClock1.fillAmount < 0.25f && timeSoundsStarted == false)
            {
                timeSoundsStarted = true;
            }

            // On timeout this side takes away all shot controls: the hand, power indicator, cue,
            // both spin controllers and the placement limits.
            if (imageClock1.fillAmount == 0)
            {
                // time's up
                Log.Info("停止倒计时");
                cueControllerScript.HideHand();
                GameManager.Instance.stopTimer = true;
                cueControllerScript.ShotPowerIndicator.deactivate();
                cueControllerScript.ShotPowerIndicator.resetCue();
                cueControllerScript.cueSpinObject.GetComponent<SpinController>().hideController();
                cueControllerScript.cueSpinObject.GetComponent<SpinController2>().hideController();
                cueControllerScript.spinShowed = false;
                cueControllerScript.cueShowed = false;
                cueControllerScript.whiteBallLimits.SetActive(false);
                GameManager.Instance.ballHand.SetActive(false);
            }
        }
        else
        {
            playerTime = GameManager.Instance.playerTime;
            if (GameManager.Instance.offlineMode)
            {
                playerTime = GameManager.Instance.playerTime + GameManager.Instance.opponentCueTime;
            }
            newClockValue = 1.0f / playerTime * Time.deltaTime;

            updateClock2(imageClock2.fillAmount - newClockValue);

            // Unlike clock 1, the quarter-time flag for clock 2 is raised only in offline mode.
            if (GameManager.Instance.offlineMode && imageClock2.fillAmount < 0.25f && timeSoundsStarted == false)
            {
                timeSoundsStarted = true;
            }

            // The opponent's timeout only stops the clock. Offline, it also calls
            // RemoveAiAdjusement, and it leaves the shot UI alone.
            if (imageClock2.fillAmount == 0)
            {
                // time's up
                cueControllerScript.HideHand();
                Log.Info("停止倒计时");
                GameManager.Instance.stopTimer = true;
                if (GameManager.Instance.offlineMode)
                {
                    cueControllerScript.RemoveAiAdjusement();
                }
            }
        }
    }
}
