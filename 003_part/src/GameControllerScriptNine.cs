/*
 * Sets up the shared game controller for nine-ball: it hides the snooker score widgets, lays out
 * the score labels and table, reuses the eight-ball white-ball start and limit sprite, and shows
 * the nine-ball player markers.
 */
using DG.Tweening;
using GameMain;
using QualeZo;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;


public class GameControllerScriptNine : GameControllerScript
{
    protected override void setGameTypeUI()
    {
        uiCanvas.FindTransform("UIRect/Player1/snk1").gameObject.SetActive(false);
        uiCanvas.FindTransform("UIRect/Player2/snk2").gameObject.SetActive(false);
        uiCanvas.GetChildComponent<RectTransform>("UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 5);
        uiCanvas.GetChildComponent<RectTransform>("UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 5);
        GameObject.Find("Table").transform.localPosition = new Vector3(0, -0.65f, -0.08f);
        GameObject.Find("Table/table").SetActive(true);
        GameObject.Find("Table/table_SNK_collider2").SetActive(false);
        uiCanvas.FindTransform("UIRect/Player1/snk1").gameObject.SetActive(false);
        snkScoreMessage = uiCanvas.FindTransform("SnkMessageBubble").gameObject;
        snkScoreMessage.SetActive(false);
        GameUtils.ShadowPosZ = -0.075f;
        // Only x and y come from the eight-ball start position; the hand keeps its current z.
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtils.WhiteBallInitPosEight.x, GameUtils.WhiteBallInitPosEight.y, cueControllerScript.ballHand.transform.position.z);
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.EightBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.95f, 0.95f, 1f);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.735f, 0f, -1.98f); ;
        uiCanvas.FindTransform("UIRect/Player1/nine1").gameObject.SetActive(true);
        uiCanvas.FindTransform("UIRect/Player2/nine2").gameObject.SetActive(true);
        // After a 0.1-second delay, SNK_9BALL_GIVEUP is dispatched with 1; the sequence
        // auto-kills, so no handle is kept.
        DOTween.Sequence().SetAutoKill().AppendInterval(0.1f).AppendCallback(() =>
        {
            QualeZo.Singleton<EventEngine>.Instance.DispatchEvent(GameMain.EventID.SNK_9BALL_GIVEUP, 1);
        });
    }

    protected override void setTargetOnStart(bool isSelf)
    {
        // Ball 1 is always the starting target for both the local player and the opponent; isSelf
        // is only passed on to the GUI.
        TableDataNine.Instance.TargetID = 1;
        potedBallsGUI.SetTargetBall(1, isSelf);
    }
}
