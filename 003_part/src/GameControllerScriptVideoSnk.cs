/*
 * Snooker-specific game controller that changes the shared controller's fault handling, UI setup,
 * let-shot (yield) handling and scoring for snooker tables. Network events arrive in OnEvent,
 * which keeps fault events to itself and passes the rest on to the base controller. Shot results
 * reach the score through SetScoreSnk, which in practice mode calls GetOffsetScore and, on a
 * fault, GetFaultScore. Totals, the fault accumulator and let counters live in the TableDataSnk
 * singleton. setGameTypeUI must run before any score display method, because it caches the Text
 * fields and the bubble those methods write to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameMain;
using QualeZo;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class GameControllerScriptVideoSnk : GameControllerScriptSnk {
    /// <summary>
    /// Score label inside the local player's snooker panel, filled from TableDataSnk.SelfSnkScore
    /// by updateSnkScore.
    /// </summary>
    Text m_snkSelfScoreTxt;
    /// <summary>
    /// Score label inside the opponent's snooker panel, filled from TableDataSnk.OpponentSnkScore.
    /// </summary>
    Text m_snkOpponenScoreTxt;

    /// <summary>
    /// Bubble label for the lead or deficit, written only by UpdateOffsetScore; it is null until
    /// setGameTypeUI has run.
    /// </summary>
    Text m_offsetScoreTxt;
    /// <summary>
    /// Bubble label for the points left on the table, written only by UpdateSurplusScore.
    /// </summary>
    Text m_surplusScoreTxt;
    /// <summary>
    /// Adds a listener for players leaving the room on top of the base listeners, so OnEvent also
    /// receives PLAYER_QUIT_ROOM.
    /// </summary>
    protected override void _registerEventListener()
    {
        Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.PLAYER_QUIT_ROOM, OnEvent);
        base._registerEventListener();
    }
    /// <summary>
    /// Removes the quit-room listener added in _registerEventListener before the base removes its
    /// own.
    /// </summary>
    protected override void _removeEventListener()
    {
        Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.PLAYER_QUIT_ROOM, OnEvent);
        base._removeEventListener();
    }

    /// <summary>
    /// Fault events are handled fully here and return early, so base.OnEvent never sees
    /// PLAYER_FAULT; quit-room events and all other events fall through to the base.
    /// </summary>
    protected override void OnEvent(object nEventID, object content)
    {
        GameMain.EventID eventID = (GameMain.EventID)nEventID;
        switch(eventID)
        {
        case GameMain.EventID.PLAYER_FAULT:
                {
                    game_snk_fault_syn_toc faultMsg = (game_snk_fault_syn_toc)content;
                    // Clears the per-shot ball list before the fault is recorded, so later scoring
                    // does not count balls from the faulted shot.
                    GameManager.Instance.BallsInPerSteps.Clear();
                    //记录犯规消息
                    Singleton<TableDataSnk>.Instance.FaultMsg.Add(faultMsg.Faultid);
                    if (GameManager.Instance.AIMode)
                    {
                        //pveAI
                        GameManager.Instance.IsAiFreeBall = false;
                        // In AI mode the local player gets a free ball only when it was their shot
                        // and the fault id matches a white ball in the pocket; any other fault
                        // leaves IsAiFreeBall false.
                        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId() && faultMsg.Faultid == GameBroadcastController.Instance.WhiteBallIn(false))
                        {
                            GameManager.Instance.IsAiFreeBall = true;
                        }
                    }
                    else
                        //pvp
                        if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                        {
                            // Only the player whose turn it is runs handleFault, and only while
                            // this object is active, because StartCoroutine cannot run on an
                            // inactive object.
                            if (this.gameObject.activeSelf && Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                            {
                                StartCoroutine(handleFault(content));
                            }
                            GameManager.Instance.IsInPlayDefultMsg = true;
                            // SetDefultMsg is looked up by name when the 1.5 second delay ends, so
                            // renaming that method breaks this call without a compile error.
                            Invoke("SetDefultMsg", 1.5f);
                        }
                        // Runs after every branch above, including AI mode and modes that match
                        // neither branch.
                        return;
                }
        case GameMain.EventID.PLAYER_QUIT_ROOM:
                {
                    game_quit_room_req_toc msg = (game_quit_room_req_toc)content;
                    // Reacts only when the other seat quits; the local player's own quit message
                    // goes straight to the base handler.
                    if (msg.OptInfo.SeatId != Singleton<TableData>.Instance.getMySeatId())
                    {
                        //对手退出
                        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                        {
                            // The first callback leaves the player at the table to finish the
                            // shot; the second sends the quit request, which settles the match at
                            // once.
                            Singleton<UIManager>.Instance.ShowOkCancelPopCallback(delegate
                            {
                                //放弃离开
                            }, delegate
                            {
                                //立即结算
                                NetService.Instance.Send(new game_quit_room_req_tos(), true);
                            }, new[] { "对手已退出,是否打完本杆?", "打完本杆", "立即结算" });
                        }
                    }
                    break;
                }
        }
        base.OnEvent(nEventID, content);
    }
    /// <summary>
    /// Waits in 0.2 second steps until every ball has stopped, then reads OperateId again, so the
    /// turn owner at that moment decides which doHandleFault overload runs.
    /// </summary>
    protected override IEnumerator handleFault(object content) {
        while (!spawnBallsScript.allBallStop())
        {
            yield return new WaitForSeconds(0.2f);
        }
        game_snk_fault_syn_toc faultMsg = (game_snk_fault_syn_toc)content;
        Debug.Log("处理错误：" + faultMsg);
        if (Singleton<TableData>.Instance.OperateId != Singleton<TableData>.Instance.getMySeatId()) {

            int faultid = faultMsg.Faultid;
            // When the turn has passed away from the local player, only the fault id is passed on,
            // together with two flags set to true.
            cueControllerScript.doHandleFault(faultid, true, true);
            yield break;
        }

        cueControllerScript.doHandleFault(faultMsg);
    }
    /// <summary>
    /// Turns the shared table UI into the snooker layout. It hides the nine-ball panels, caches the
    /// let and give-up buttons and score labels, resets both snooker scores to 0, swaps the table
    /// and its collider, and wires the button clicks.
    /// </summary>
    protected override void setGameTypeUI()
    {
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/nine1").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/nine2").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(true);
        LetBtnSelf = QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/snk1/let_btn").gameObject;
        LetBtnSelf.SetActive(false);


        GiveUpBtnSelf = QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/snk1/giveup_btn").gameObject;
        GiveUpBtnSelf.SetActive(false);


        LetBtnOpponent = QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/snk2/let_btn").gameObject;
        LetBtnOpponent.SetActive(false);


        GiveUpBtnOpponent = QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/snk2/giveup_btn").gameObject;
        GiveUpBtnOpponent.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/snk2").gameObject.SetActive(true);

        QualeZo.Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 24);
        QualeZo.Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 24);
        m_snkSelfScoreTxt = QualeZo.Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/snk1/image/snk1Score");
        m_snkOpponenScoreTxt = QualeZo.Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/snk2/image/snk2Score");
        // Both totals must be 0 before UpdateSurplusScore runs below, because it reads their
        // difference.
        Singleton<TableDataSnk>.Instance.SelfSnkScore = 0;
        Singleton<TableDataSnk>.Instance.OpponentSnkScore = 0;

        snkScoreMessage = QualeZo.Util.FindTransform(uiCanvas, "SnkMessageBubble").gameObject;
        snkScoreMessage.SetActive(true);
        m_offsetScoreTxt = QualeZo.Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText");
        m_surplusScoreTxt = QualeZo.Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText1");
        // The bubble labels are assigned just above; both update calls dereference them, so this
        // order must stay.
        UpdateOffsetScore(0);
        // Worked example: RedBallNum 15 gives 15 * 8 + 27 = 147 as the starting remaining score.
        UpdateSurplusScore(GameManager.Instance.RedBallNum * 8 + 27);
        // Screens whose aspect ratio is at least 16:9 get layout 1 (2400x1080 gives 2.22, so 1);
        // narrower screens such as 1024x768 (1.33) keep layout 0 and the prefab position.
        int j = Screen.width * 1.0f / Screen.height < 16f / 9 ? 0 : 1;
        int nScreenShowWay = j;
        if (nScreenShowWay == 1)
        {
            // 2 * orthographicSize * aspect is the camera's visible width in world units, so
            // fScaleValue shrinks as the screen widens and pulls the bubble's x offset in with it.
            float fScaleValue = 14.0f / (Camera.main.orthographicSize * 2 * Screen.width / Screen.height);
            // Scales the vertical offset by the canvas height relative to orthographicSize * 720.
            float y1 = 4 * GameObject.Find("UICanvas").transform.GetComponent<RectTransform>().sizeDelta.y / (Camera.main.orthographicSize * 720);
            snkScoreMessage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-315 * fScaleValue, -322 * y1);
        }
        GameObject table = GameObject.Find("Table");
        table.transform.localPosition = new Vector3(0, -0.65f, -0.1f);
        GameObject.Find("Table/table").SetActive(false);
        GameObject.Find("Table/table_SNK_collider2").SetActive(true);
        GameUtils.ShadowPosZ = -0.087f;
        // Both let buttons call the same handler, which decides what to do from the game mode and
        // server flag rather than from which button was pressed.
        LetBtnSelf.GetComponent<Button>().onClick.AddListener(() =>
        {
            _UseWithdraw();
        });
        LetBtnOpponent.GetComponent<Button>().onClick.AddListener(() =>
        {
            _UseWithdraw();

        });
        GiveUpBtnSelf.GetComponent<Button>().onClick.AddListener(() =>
        {
            giveUp();
        });
        GiveUpBtnOpponent.GetComponent<Button>().onClick.AddListener(() =>
        {
            giveUp();
        });
        // Moves the ball hand to the snooker white-ball start position in x and y but keeps its
        // current z.
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtilsSnk.WhiteBallInitPosSnk.x, GameUtilsSnk.WhiteBallInitPosSnk.y, cueControllerScript.ballHand.transform.position.z);
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.SnkBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.39f, 0.39f, 1.0f);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.05f, -0.04f, -1.98f);
        // The let buttons get the green atlas sprite and the give-up buttons the blue one; each of
        // the four buttons gets the same font loaded at high priority.
        LetBtnSelf.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.base_common, null);
        LetBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ELP_HIGH).GetFont();

        LetBtnOpponent.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.base_common, null);
        LetBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ELP_HIGH).GetFont();

        GiveUpBtnSelf.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.base_common, null);
        GiveUpBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ELP_HIGH).GetFont();

        GiveUpBtnOpponent.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.base_common, null);
        GiveUpBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ELP_HIGH).GetFont();
    }


    /// <summary>
    /// Loads the table asynchronously; inside the callback the previous table is destroyed and
    /// replaced only if the new one loaded and this component still exists.
    /// </summary>
    protected override void updateTable(int tableId)
    {
        Singleton<ResourceManager>.Instance.createTable(tableId, delegate (GameObject table)
        {
            if (table && transform)
            {
                if (tableDefault)
                {
                    Destroy(tableDefault);
                }
                tableDefault = table;
            }

            // Runs whether or not a replacement happened, so an existing table is reset to the
            // origin transform even when loading failed.
            if (tableDefault)
            {
                tableDefault.transform.position = new Vector3(0, 0, -0.18f);
                tableDefault.transform.rotation = Quaternion.Euler(0, 0, 0);
                tableDefault.transform.localScale = Vector3.one;
                tableDefault.SetActive(true);
            }
        });
    }
    /// <summary>
    /// After the base replay reset, restores the scores and remaining points from TableDataSnk and
    /// sets the let and give-up state from the saved flags only when it is the local player's turn.
    /// </summary>
    protected override void resetReplay()
    {
        base.resetReplay();
        SetScoreSnk(Singleton<TableDataSnk>.Instance.scoreList);
        UpdateSurplusScore(Singleton<TableDataSnk>.Instance.SurplusScore);
        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
        {
            SetLet(Singleton<TableDataSnk>.Instance.IsCanLetSelf);
            SetGiveUp(Singleton<TableDataSnk>.Instance.IsCanGiveUpSelf);
        }
        else
        {
            SetLet(false);
            SetGiveUp(false);
        }
    }
    /// <summary>
    /// Every frame starts with target id 1, and the previous target is set to match so both start
    /// equal.
    /// </summary>
    protected override void setTargetOnStart(bool isSelf)
    {
        Singleton<TableDataSnk>.Instance.TargetID = 1;
        Singleton<TableDataSnk>.Instance.PreTargetID = 1;
        potedBallsGUI.SetTargetBall(1, isSelf);

    }
    /// <summary>
    /// self 1 refreshes the local label and self 2 the opponent label; any other value, or a label
    /// that is not cached yet, changes nothing.
    /// </summary>
    protected override void updateSnkScore(int self)
    {
        if (self == 1)
        {
            if (m_snkSelfScoreTxt != null)
            {
                m_snkSelfScoreTxt.text = Singleton<TableDataSnk>.Instance.SelfSnkScore.ToString();
            }
        }
        else if (self == 2)
        {
            if (m_snkOpponenScoreTxt != null)
            {
                m_snkOpponenScoreTxt.text = Singleton<TableDataSnk>.Instance.OpponentSnkScore.ToString();
            }
        }
    }
    /// <summary>
    /// Takes the let shot only on the side where cueControllerScript.isServer is true. Practice
    /// mode restores the table locally from GameManager.ballsState; AI, PVP and friend modes send a
    /// yield request and leave the rest to the server.
    /// </summary>
    protected override void _UseWithdraw()
    {

        if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
                cueControllerScript.ballHand.SetActive(false);
                AddLetNum();
                LetBtnOpponent.SetActive(false);
                LetBtnSelf.SetActive(false);
                // Restores every non-red ball, and every red ball still marked active, to the
                // saved state and position; reds already marked inactive stay off the table.
                for (int i = 0; i < GameManager.Instance.balls.Length; i++)
                {
                    //玩家球打入（剩下的 玩家球加 彩色球）
                    if (!GameUtilsSnk.IsRedBall(i) || GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive)
                    {
                        bool stateBall = GameManager.Instance.ballsState[i].state;
                        GameManager.Instance.balls[i].SetActive(stateBall);
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = stateBall;
                        GameManager.Instance.balls[i].GetComponent<MeshRenderer>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<FakeShadowController>().enabled = true;
                        // Clears the pot and collision counters so that scoring and fault checks
                        // start from zero on the restored shot.
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted = false;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().potedNum = -1;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitOtherBallCount = 0;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount = 0;
                        GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();
                        GameManager.Instance.balls[i].transform.position = GameManager.Instance.ballsState[i].positon;
                        GameManager.Instance.balls[i].gameObject.SetActive(stateBall);
                    }
                }
                // Stops the turn timer before the turn is handed over offline.
                GameManager.Instance.stopTimer = true;
                cueControllerScript.setTurnOfflineLet();
            }else if(GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
            {
                GameMain.NetService.Instance.Send(new game_snk_yield_ball_tos(), true);
            }
        }
    }


    /// <summary>
    /// 增加让杆次数
    /// </summary>
    void AddLetNum()
    {
        // Counts a let for the offline player whose turn it is; turn values other than 1 or 2
        // change neither counter.
        if (GameManager.Instance.PracticeMode)
        {
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                Singleton<TableDataSnk>.Instance.LetNumSelf++;
            }
            else if (GameManager.Instance.offlinePlayerTurn == 2)
            {
                Singleton<TableDataSnk>.Instance.LetNumOpponent++;
            }
        }
    }
    /// <summary>
    /// Returns the current offline player's let count in practice mode on the server side; every
    /// other case returns 0.
    /// </summary>
    public override int ReturnLetNum()
    {
        int LetNum = 0;
        if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
                if (GameManager.Instance.offlinePlayerTurn == 1)
                {
                    LetNum = Singleton<TableDataSnk>.Instance.LetNumSelf;
                }
                else if (GameManager.Instance.offlinePlayerTurn == 2)
                {
                    LetNum = Singleton<TableDataSnk>.Instance.LetNumOpponent;
                }
            }
        }
        return LetNum;
    }
    /// <summary>
    /// Zeroes the current player's let counter; the can-let flag and IsSnkGetOpponent are cleared
    /// only when that player could let.
    /// </summary>
    public override void ResetLetNum()
    {
        if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
                if (GameManager.Instance.offlinePlayerTurn == 1)
                {
                    Singleton<TableDataSnk>.Instance.LetNumSelf = 0;
                    if (Singleton<TableDataSnk>.Instance.IsCanLetSelf)
                    {
                        Singleton<TableDataSnk>.Instance.IsCanLetSelf = false;
                        Singleton<TableDataSnk>.Instance.IsSnkGetOpponent = false;
                    }
                }
                else if (GameManager.Instance.offlinePlayerTurn == 2)
                {
                    Singleton<TableDataSnk>.Instance.LetNumOpponent = 0;
                    if (Singleton<TableDataSnk>.Instance.IsCanLetOpponent)
                    {
                        Singleton<TableDataSnk>.Instance.IsCanLetOpponent = false;
                        Singleton<TableDataSnk>.Instance.IsSnkGetOpponent = false;
                    }
                }
            }
        }
    }
    public override void SetLet(bool isCan = false)
    {
    }

    protected override void giveUp()
    {
    }
    public override void SetGiveUp(bool isCan = false)
    {
    }
    /// <summary>
    /// Practice mode updates the totals from this shot's offset, while online modes take both
    /// totals from the server list indexed by seat. Only the online path refreshes the lead bubble
    /// here.
    /// </summary>
    public override void SetScoreSnk(List<int> score = null)
    {
        if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
                // GetOffsetScore consumes the stored fault score on a fault, so this must run once
                // per shot.
                int offsetScore = GetOffsetScore();
                if (GameManager.Instance.offlinePlayerTurn == 1)
                {
                    // A positive offset goes to the shooter and a negative one goes to the other
                    // player. Example: turn 1 with offset -4 adds 4 to OpponentSnkScore.
                    if (offsetScore >= 0)
                    {
                        Singleton<TableDataSnk>.Instance.SelfSnkScore = Singleton<TableDataSnk>.Instance.SelfSnkScore + offsetScore;
                    }
                    else
                    {
                        Singleton<TableDataSnk>.Instance.OpponentSnkScore = Singleton<TableDataSnk>.Instance.OpponentSnkScore - offsetScore;
                    }
                }
                else
                {
                    if (offsetScore >= 0)
                    {
                        Singleton<TableDataSnk>.Instance.OpponentSnkScore = Singleton<TableDataSnk>.Instance.OpponentSnkScore + offsetScore;
                    }
                    else
                    {
                        Singleton<TableDataSnk>.Instance.SelfSnkScore = Singleton<TableDataSnk>.Instance.SelfSnkScore - offsetScore;
                    }
                }
            }
        }
        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
        {
            // score needs at least two entries; entry 0 belongs to seat 1 and entry 1 to seat 2.
            if (score != null)
            {
                if (Singleton<TableData>.Instance.getMySeatId() == 1)
                {
                    // OffsetScore becomes the larger of the two players' gains. Example: self 10,
                    // opponent 5 and score [5, 14] on seat 2 give gains 4 and 0, so 4.
                    Singleton<TableDataSnk>.Instance.OffsetScore = Mathf.Max(score[0] - Singleton<TableDataSnk>.Instance.SelfSnkScore, score[1] - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
                    Singleton<TableDataSnk>.Instance.SelfSnkScore = score[0];
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore = score[1];
                }
                else
                {
                    Singleton<TableDataSnk>.Instance.OffsetScore = Mathf.Max(score[1] - Singleton<TableDataSnk>.Instance.SelfSnkScore, score[0] - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore = score[0];
                    Singleton<TableDataSnk>.Instance.SelfSnkScore = score[1];
                }
                // Shows the total difference rather than this shot's gain: with self 14 and
                // opponent 5 it shows a lead of 9.
                UpdateOffsetScore(Singleton<TableDataSnk>.Instance.SelfSnkScore - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
            }
        }
    }
    /// <summary>
    /// On a fault, returns the negated fault score; otherwise returns the sum of AddScore over the
    /// balls recorded for this step, and 0 when that list is empty.
    /// </summary>
    public override int GetOffsetScore()
    {
        int OffsetScore = 0;
        if (GameManager.Instance.wasFault)
        {
            OffsetScore = GetFaultScore() * (-1);
        }
        else
        {
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
            {
                _Trace("GameManager.Instance.BallsInPerSteps[i]" + GameManager.Instance.BallsInPerSteps[i]);
                int addScore = GameUtilsSnk.AddScore(GameManager.Instance.BallsInPerSteps[i]);
                _Trace("addScore:" + addScore);
                OffsetScore = OffsetScore + addScore;
            }
        }
        return OffsetScore;
    }
    /// <summary>
    /// Reads and clears the accumulated fault score, then works out a value from the current fault
    /// id; the larger of the two is returned. An unknown fault id leaves the computed value at 0,
    /// so only the accumulated value counts.
    /// </summary>
    public override int GetFaultScore()
    {
        int AddScore = Singleton<TableDataSnk>.Instance.FaultScore;
        Singleton<TableDataSnk>.Instance.ResetFaultScore();
        int faultScore = 0;
        _Trace("犯规分数：" + AddScore);
        if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.NullHit(false)))
        {
            faultScore = GameUtilsSnk.NullFaultScore();
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.OvertTime(false)))
        {
            // 犯规分数 4
            faultScore = 4;
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.HitError(false)))
        {
            // 碰错球
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
            {
                _Trace("hitErrorBallID:" + GameManager.Instance.hitErrorBallID);
                _Trace("碰到了哪些球 BallsInPerSteps：" + GameManager.Instance.BallsInPerSteps[i]);
                _Trace("是否是目标球" + GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<TableDataSnk>.Instance.TargetID));
                // Takes the highest absolute score among recorded balls that are not the target,
                // then raises the result to the target's score, the wrongly hit ball's score and a
                // floor of 4. Example: non-target scores 2 and 6 give at least 6, and all scores
                // below 4 give 4.
                if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<TableDataSnk>.Instance.TargetID))
                {
                    faultScore = Mathf.Max(faultScore, Mathf.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
                    _Trace("犯规分数：" + faultScore);
                }
            }
            faultScore = Mathf.Max(faultScore, GameUtilsSnk.ReturnBallScore(Singleton<TableDataSnk>.Instance.TargetID));
            faultScore = Mathf.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID), faultScore);
            faultScore = Mathf.Max(4, faultScore);
            _Trace("犯规分数：" + faultScore);
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ConHitRedScore()))
        {
            // 犯规分数 ：7
            faultScore = 7;
            _Trace("犯规分数：7");
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ErrorBallIn()))
        {
            // With a colour or free-ball target, every recorded ball counts toward the maximum;
            // otherwise only non-target balls count, scored through AddScore with the fault flag.
            if (GameUtilsSnk.IsColorBall(Singleton<TableDataSnk>.Instance.TargetID) || GameUtilsSnk.IsFreeBall(Singleton<TableDataSnk>.Instance.TargetID))
            {
                // 1.落袋目标是彩球球或自由球  犯规分数为 碰撞球最高分
                _Trace("碰到球数量为：" + GameManager.Instance.BallsInPerSteps.Count);
                for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
                {
                    _Trace("碰撞球分数" + GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i]));
                    faultScore = Mathf.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i]), faultScore);
                }
                faultScore = Mathf.Max(4, faultScore);
            }
            else
            {
                //  2.错球落袋  落袋球分数
                for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
                {
                    if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<TableDataSnk>.Instance.TargetID))
                    {
                        int tempScore = Mathf.Abs(GameUtilsSnk.AddScore(GameManager.Instance.BallsInPerSteps[i], GameManager.Instance.wasFault));
                        _Trace("tempScore " + tempScore);
                        if (tempScore > faultScore)
                        {
                            _Trace("faultScore" + tempScore);
                            faultScore = tempScore;
                        }

                    }
                }
                faultScore = Mathf.Max(GameUtilsSnk.ReturnBallScore(Singleton<TableDataSnk>.Instance.TargetID), faultScore);
                faultScore = Mathf.Max(4, faultScore);
            }
            // Both branches above are then raised to the score of the ball tagged as
            // GameManager.targetBall.
            faultScore = Mathf.Max(GameUtilsSnk.ReturnBallScore(GameUtils.BallTagNum(GameManager.Instance.targetBall)), faultScore);
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
        {
            //  白球落袋
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
            {
                // A white ball in the pocket uses only the highest absolute score among recorded
                // balls, with no floor of 4; an empty list gives 0, so the accumulated value
                // decides.
                faultScore = Mathf.Max(faultScore, Mathf.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
            }
        }
        AddScore = Mathf.Max(AddScore, faultScore);
        return AddScore;
    }

    /// <summary>
    /// A negative difference shows the "behind" label with its magnitude; zero and positive values
    /// show the "leading" label.
    /// </summary>
    public override void UpdateOffsetScore(int score)
    {
        if (score < 0)
        {
            m_offsetScoreTxt.text = "落后:" + Mathf.Abs(score);
        }
        else
        {
            m_offsetScoreTxt.text = "领先:" + Mathf.Abs(score);
        }
    }

    public override void UpdateSurplusScore(int score)
    {
        // The bubble shows when at most 15 more points remain than the current gap, or 27 or fewer
        // remain. Example: remaining 40 with a gap of 30 gives 25 <= 30, so it shows; remaining
        // 147 with a gap of 0 hides it.
        if (score - 15 <= Mathf.Abs(Singleton<TableDataSnk>.Instance.SelfSnkScore - Singleton<TableDataSnk>.Instance.OpponentSnkScore) || score <= 27)
        {
            if (!snkScoreMessage.activeSelf)
            {
                snkScoreMessage.SetActive(true);
            }
            m_surplusScoreTxt.text = "剩余:" + score;
        }
        else
        {
            snkScoreMessage.SetActive(false);
        }
    }
    /// <summary>
    /// Per frame: ticks the clock when the timer runs outside the listed modes (during a guide only
    /// while TableTime is set). It then converts all scene text to traditional Chinese when that
    /// language is chosen.
    /// </summary>
    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (!GameManager.Instance.stopTimer)
        {
            if (
            !GameManager.Instance.pveMode &&
            !GameManager.Instance.TeachMode &&
            !GameManager.Instance.LuckyMode &&
            !GameManager.Instance.InfiniteMode &&
            !GameManager.Instance.pveBonusMode)
            {
                if (Singleton<GuideManager>.Instance.IsGuide)
                {
                    if (Singleton<GuideManager>.Instance.TableTime)
                    {
                        updateClock();
                    }
                }
                else
                {
                    updateClock();
                }
            }
        }

        if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            // On the AI's turn the frame ends here, so the text conversion below is skipped for
            // that frame.
            if (CurTurn == 2)
            {
                return;
            }
        }


        if (GameMain.PlayerModule.language == GameMain.PlayerModule.ELanguage.TRADITIONAL_CHINESE)
        {
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] tempRootObject = scene.GetRootGameObjects();
            for (int i = 0; i < tempRootObject.Length; i++)
            {
                // Refills the reused member list for each root object instead of allocating a new
                // list every frame.
                tempRootObject[i].GetComponentsInChildren<Text>(m_TextTraditionalList);


                for (int j = 0; j < m_TextTraditionalList.Count; j++)
                {
                    m_TextTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextTraditionalList[j].text);
                }
                tempRootObject[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);


                for (int k = 0; k < m_TextMeshTraditionalList.Count; k++)
                {
                    m_TextMeshTraditionalList[k].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[k].text);
                }
            }
        }
    }
}
