/*
 * Spectator variant of the nine-ball controller that overrides three hooks of its base.
 * setGameTypeUI hides snooker widgets, mirrors the score positions, enables the nine-ball table
 * and markers, and configures the cue ball's hand and limit area. After a 0.1 second delay it
 * raises a table-tips event. setTargetOnStart makes ball 1 the target in both the shared table
 * data and the potted-balls display. Update runs the clock in timed play, returns early on turn 2
 * in AI modes, and otherwise rewrites every scene text to traditional Chinese when that language
 * is selected.
 */
using DG.Tweening;
using GameMain;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// 智能九球观战
/// </summary>
public class GameControllerScriptWatchNine : GameControllerScriptNine
{
    /// <summary>
    /// 设置游戏类型UI
    /// </summary>
    protected override void setGameTypeUI()
    {
        QualeZo.Util.FindTransform(this.uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(this.uiCanvas, "UIRect/Player2/snk2").gameObject.SetActive(false);
        //比分位置调整
        QualeZo.Util.GetChildComponent<RectTransform>(this.uiCanvas, "UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 5f);
        // The two scores are mirror images: x is 215.5 for player 1 and -215.5 for player 2, with
        // the same y of 5.
        QualeZo.Util.GetChildComponent<RectTransform>(this.uiCanvas, "UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 5f);

        //设置台子位置
        GameObject.Find("Table").transform.localPosition = new Vector3(0f, -0.65f, -0.08f);
        //设置九球台子
        GameObject.Find("Table/table").SetActive(true);
        GameObject.Find("Table/table_SNK_collider2").SetActive(false);
        //隐藏SNK的局比分
        QualeZo.Util.FindTransform(this.uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        //拿到信息窗口
        this.snkScoreMessage = QualeZo.Util.FindTransform(this.uiCanvas, "SnkMessageBubble").gameObject;
        this.snkScoreMessage.SetActive(false);
        //三角阴影调整
        GameUtils.ShadowPosZ = -0.075f;
        // Only x and y come from the eight-ball start position; the hand keeps its current z so
        // its depth layering is unchanged.
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtils.WhiteBallInitPosEight.x, GameUtils.WhiteBallInitPosEight.y, this.cueControllerScript.ballHand.transform.position.z);
        // The nine-ball table uses the eight-ball limit sprite, scaled to 0.95 and placed at x
        // -3.735.
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.EightBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.95f, 0.95f, 1f);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.735f, 0f, -1.98f);
        //显示九球的标志
        QualeZo.Util.FindTransform(this.uiCanvas, "UIRect/Player1/nine1").gameObject.SetActive(true);
        QualeZo.Util.FindTransform(this.uiCanvas, "UIRect/Player2/nine2").gameObject.SetActive(true);
        //强行等待服务器给回来的消息
        var seq = DOTween.Sequence().SetAutoKill().AppendInterval(0.1f).AppendCallback(() =>
        {
            // The argument 1 goes with the event; SetAutoKill lets DOTween dispose of the sequence
            // once the callback has run.
            EventEngine.Instance.DispatchEvent(EventID.UPDATE_TABLE_TIPS, 1);
        });
    }

    /// <summary>
    /// 设置当前的目标球
    /// </summary>
    /// <param name="isSelf"></param>
    protected override void setTargetOnStart(bool isSelf)
    {
        // Data and display are both set to 1 so they agree at the start of the rack.
        TableDataNine.Instance.TargetID = 1;
        this.potedBallsGUI.SetTargetBall(1, isSelf);
    }

    /// <summary>
    /// 每帧刷新
    /// </summary>
    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }

        // The clock ticks only outside every untimed mode; during a guide it ticks only while
        // TableTime is set.
        if (!GameManager.Instance.stopTimer && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !GameManager.Instance.InfiniteMode && !GameManager.Instance.pveBonusMode)
        {
            if (Singleton<GuideManager>.Instance.IsGuide)
            {
                if (Singleton<GuideManager>.Instance.TableTime)
                {
                    this.updateClock();
                }
            }
            else
            {
                this.updateClock();
            }
        }
        if(GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            // Returning here also skips the text conversion below for that frame.
            if(CurTurn == 2)
            {
                return;
            }
        }
        if (PlayerModule.language == PlayerModule.ELanguage.TRADITIONAL_CHINESE)
        {
            Scene currentScene = SceneManager.GetActiveScene();
            GameObject[] objects = currentScene.GetRootGameObjects();
            for (int i = 0; i < objects.Length; i++)
            {
                // The List overload refills the shared list, so the same list is reused for each
                // root object.
                objects[i].GetComponentsInChildren<Text>(m_TextTraditionalList);
                for (int j = 0; j < m_TextTraditionalList.Count; j++)
                {
                    m_TextTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextTraditionalList[j].text);
                }

                objects[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);
                for (int j = 0; j < m_TextMeshTraditionalList.Count; j++)
                {
                    m_TextMeshTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[j].text);
                }
            }
        }
    }
}
