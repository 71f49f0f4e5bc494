/*
 * Runs the Snk variant of the table scene on top of GameControllerScript. It keeps score, let and
 * fault state in the TableDataSnk and TableData singletons and in GameManager. setGameTypeUI must
 * run first, because it caches the score texts, bubble and buttons that the later score, let and
 * give-up calls write to, and it wires the button clicks. In AI, PVP and Friend modes, scores,
 * fault results and let or give-up rights come from server messages through OnEvent, and let or
 * give-up requests are sent back. In practice mode on the isServer side, SetScoreSnk,
 * GetOffsetScore and GetFaultScore compute scores locally, and a let restores the balls locally.
 * Fault events are handled here in full and never reach the base handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QualeZo;
using Google.Protobuf;
using GameMain;

using UnityEngine.UI;
using System;

//斯诺克场景类
public class GameControllerScriptSnk : GameControllerScript
{
	//斯诺克自己分数
	private Text m_snkSelfScoreTxt;

	//斯诺克对手分数
	private Text m_snkOpponenScoreTxt;

	//斯诺克分差
	private Text m_offsetScoreTxt;

    //斯诺克剩余分数（保底分）
    private Text m_surplusScoreTxt;

    /// <summary>
    /// Adds the quit-room request to the base class listeners. _removeEventListener drops the same
    /// ID so that OnEvent is not left registered.
    /// </summary>
    protected override void _registerEventListener() {
		Singleton<EventEngine>.Instance.AddEventListener((int)EventID.EVENT_QUIT_ROOM_REQ, OnEvent);
		base._registerEventListener();
	}

	protected override void _removeEventListener() {
		Singleton<EventEngine>.Instance.RemoveEventListener((int)EventID.EVENT_QUIT_ROOM_REQ, OnEvent);
		base._removeEventListener();
	}

    protected override void OnEvent(object nEventID, object content)
    {
        EventID eventID = (EventID)nEventID;
        // A fault ends this handler with a return, so the base OnEvent never sees EVENT_SNK_FAULT.
        // The per-stroke potted list is cleared before anything else, and the fault ID is appended
        // to FaultMsg.
        if (eventID == EventID.EVENT_SNK_FAULT){
            game_snk_fault_syn_toc faultSynToc = (game_snk_fault_syn_toc)content;
            GameManager.Instance.BallsInPerSteps.Clear();
            Singleton<TableDataSnk>.Instance.FaultMsg.Add(faultSynToc.Faultid);
            // In AI mode the free-ball flag is recomputed on each fault. It becomes true only when
            // the local seat is operating and the fault is the white-ball-in one; any other fault
            // leaves it false.
            if (GameManager.Instance.AIMode)
            {
                GameManager.Instance.IsAiFreeBall = false;
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId()
                    && faultSynToc.Faultid == GameBroadcastController.Instance.WhiteBallIn(false))
                {
                    GameManager.Instance.IsAiFreeBall = true;
                }
            }else if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
            {
                // StartCoroutine needs an active GameObject, hence the activeSelf check. Only the
                // operating seat starts local fault handling.
                if (this.gameObject.activeSelf && Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    StartCoroutine(handleFault(content));
                }
                // SetDefultMsg is invoked by its name string after 1.5 seconds, so the method must
                // keep that exact name in this class or its base.
                GameManager.Instance.IsInPlayDefultMsg = true;
                Invoke("SetDefultMsg", 1.5f);
            }
            return;
        }
        if (eventID == EventID.EVENT_QUIT_ROOM_REQ)
        {
            game_quit_room_req_toc quitRoomToc = (game_quit_room_req_toc)content;
            // The prompt appears only when the other seat quit while the local seat is operating.
            // The first button's callback does nothing, so the shot continues; the second sends a
            // quit request for immediate settlement. Unlike faults, this event then also reaches
            // the base handler.
            if (quitRoomToc.OptInfo.SeatId != Singleton<TableData>.Instance.getMySeatId()
                && Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
            {
                Singleton<UIManager>.Instance.ShowOkCancelPopCallback(() => {
                }, () => {
                    NetService.Instance.Send(new game_quit_room_req_tos(), true);
                }, new object[] { "对手已退出,是否打完本杆?", "打完本杆", "立即结算" });
            }
        }
        base.OnEvent(nEventID, content);
    }

    protected override IEnumerator handleFault(object content)
    {
        // Polls every 0.2 seconds until all balls stop, so the fault is applied to a settled
        // table. The coroutine keeps waiting as long as any ball moves.
        while (!spawnBallsScript.allBallStop()) {
            yield return new WaitForSeconds(0.2f);
        }

        game_snk_fault_syn_toc faultSynToc = (game_snk_fault_syn_toc)content;

        Debug.Log("处理错误：" + faultSynToc);

        // The operator seat is read again after the wait, so it may differ from when the coroutine
        // started. A non-operating seat passes only the fault ID with both flags true; the
        // operating seat passes the whole message.
        if (Singleton<TableData>.Instance.OperateId != Singleton<TableData>.Instance.getMySeatId()) {
            int id = faultSynToc.Faultid;
            cueControllerScript.doHandleFault(id, true, true);
        } else {
            cueControllerScript.doHandleFault(faultSynToc);
        }

    }

    protected override void setGameTypeUI() {
        // Hides the nine1 and nine2 nodes and shows the snk ones. The let and give-up buttons are
        // cached and start hidden until SetLet or SetGiveUp enables them.
        Util.FindTransform(uiCanvas, "UIRect/Player1/nine1").gameObject.SetActive(false);
        Util.FindTransform(uiCanvas, "UIRect/Player2/nine2").gameObject.SetActive(false);
        Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(true);
        LetBtnSelf = Util.FindTransform(uiCanvas, "UIRect/Player1/snk1/let_btn").gameObject;
        LetBtnSelf.SetActive(false);
        GiveUpBtnSelf = Util.FindTransform(uiCanvas, "UIRect/Player1/snk1/giveup_btn").gameObject;
        GiveUpBtnSelf.SetActive(false);
        LetBtnOpponent = Util.FindTransform(uiCanvas, "UIRect/Player2/snk2/let_btn").gameObject;
        LetBtnOpponent.SetActive(false);
        GiveUpBtnOpponent = Util.FindTransform(uiCanvas, "UIRect/Player2/snk2/giveup_btn").gameObject;
        GiveUpBtnOpponent.SetActive(false);
        Util.FindTransform(uiCanvas, "UIRect/Player2/snk2").gameObject.SetActive(true);
        Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 24);
        Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 24);
        m_snkSelfScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/snk1/image/snk1Score");
        m_snkOpponenScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/snk2/image/snk2Score");
        // Both totals are zeroed before the bubble updates, because UpdateSurplusScore compares
        // against their difference.
        Singleton<TableDataSnk>.Instance.SelfSnkScore = 0;
        Singleton<TableDataSnk>.Instance.OpponentSnkScore = 0;
        snkScoreMessage = Util.FindTransform(uiCanvas, "SnkMessageBubble").gameObject;
        snkScoreMessage.SetActive(true);
        m_offsetScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText");
        m_surplusScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText1");
        UpdateOffsetScore(0);
        // With RedBallNum 15 this passes 15 * 8 + 27 = 147. With a zero gap, 147 - 15 <= 0 fails
        // and 147 > 27, so the bubble shown just above is hidden again at start.
        UpdateSurplusScore(GameManager.Instance.RedBallNum * 8 + 27);
        // wideScreen is 1 at a 1.7777778 ratio or wider, exactly 16:9 included. Narrower screens
        // keep the bubble's layout position.
        int wideScreen = Screen.width * 1f / Screen.height < 1.7777778f ? 0 : 1;
        float aspectRatio = Screen.width * 1f / Screen.height;
        if (wideScreen == 1)
        {
            // unit1 is 14 divided by the camera's visible width in world units. For example,
            // orthographicSize 5 at 1920x1080 gives a width of 5 * 2 * 1920 / 1080 ≈ 17.78, so
            // unit1 ≈ 0.79. unit2 scales the canvas height against orthographicSize * 720.
            float unit1 = 14f / (Camera.main.orthographicSize * 2 * Screen.width / Screen.height);
            float unit2 = 4 * GameObject.Find("UICanvas").transform.GetComponent<RectTransform>().sizeDelta.y / (Camera.main.orthographicSize * 720);
            snkScoreMessage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-315 * unit1, -322f * unit2);
        }
        // Moves the Table root and swaps its table child for table_SNK_collider2, then sets the
        // static shadow depth read through GameUtils.
        GameObject.Find ("Table").transform.localPosition = new Vector3(0, -0.65f, -0.1f);
        GameObject.Find ("Table/table").SetActive(false);
        GameObject.Find ("Table/table_SNK_collider2").SetActive(true);
        GameUtils.ShadowPosZ = -0.087f;
        // Both let buttons route to _UseWithdraw and both give-up buttons route to giveUp.
        // AddListener appends, so each call of this method adds one more listener to each button.
        LetBtnSelf.GetComponent<Button>().onClick.AddListener(()=> {
            _UseWithdraw();
        });

        LetBtnOpponent.GetComponent<Button>().onClick.AddListener(()=> {
            _UseWithdraw();
        });

        GiveUpBtnSelf.GetComponent<Button>().onClick.AddListener(() => {
            this.giveUp ();
        });

        GiveUpBtnOpponent.GetComponent<Button>().onClick.AddListener(() => {
            this.giveUp ();
        });

        // The ball-in-hand marker keeps its current depth and takes x and y from
        // WhiteBallInitPosSnk. The white-ball limit then switches to the SnkBallLimite sprite with
        // its own scale and position.
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtilsSnk.WhiteBallInitPosSnk.x, GameUtilsSnk.WhiteBallInitPosSnk.y,
            cueControllerScript.ballHand.transform.position.z);
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.SnkBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.39f, 0.39f, 1f);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.05f, -0.04f, -1.98f);
        // Let buttons get the green sprite and give-up buttons the blue one. Each label takes the
        // simhei font loaded through ResourceManager.
        LetBtnSelf.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.login);
        LetBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font").GetFont();
        LetBtnOpponent.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.login);
        LetBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font").GetFont();
        GiveUpBtnSelf.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.login);
        GiveUpBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font").GetFont();
        GiveUpBtnOpponent.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.login);
        GiveUpBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<ResourceManager>.Instance.GetFont("common/fonts/simhei.font").GetFont();
    }

    protected override void updateTable(int tableId) {
        // Table creation is asynchronous. The callback replaces tableDefault only if a table
        // arrived and this object still exists, which Unity's bool test on destroyed objects
        // reports. Positioning then applies to whichever table is current, so a failed load
        // re-applies it to the old one.
        Singleton<ResourceManager>.Instance.createTable(tableId, delegate (GameObject table) {
            if (table && this.transform) {
                if (tableDefault) {
                    Destroy(tableDefault);
                }

                tableDefault = table;
            }

            if (tableDefault) {
                tableDefault.transform.position = new Vector3(0f, 0.0f, -0.18f);
                tableDefault.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                tableDefault.transform.localScale = Vector3.one;
                tableDefault.SetActive(true);
            }
        });
    }

    protected override void resetReplay() {
        base.resetReplay();
        // After the base reset, scores are re-applied from the stored scoreList, which also
        // refreshes the lead bubble in online modes. The remaining-points bubble is restored from
        // SurplusScore.
        SetScoreSnk(Singleton<TableDataSnk>.Instance.scoreList);
        UpdateSurplusScore(Singleton<TableDataSnk>.Instance.SurplusScore);
        // Let and give-up buttons follow the stored allowance flags only for the operating seat;
        // otherwise both are hidden.
        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId()) {
            SetLet(Singleton<TableDataSnk>.Instance.IsCanLetSelf);

            SetGiveUp(Singleton<TableDataSnk>.Instance.IsCanGiveUpSelf);

        } else {
            SetLet(false);
            SetGiveUp(false);
        }
    }

    protected override void setTargetOnStart(bool isSelf)
    {
        // Play starts with target ID 1 as both the current and the previous target, and the
        // potted-balls GUI marks it for whichever side starts.
        Singleton<TableDataSnk>.Instance.TargetID = 1;
        Singleton<TableDataSnk>.Instance.PreTargetID = 1;
        potedBallsGUI.SetTargetBall(1, isSelf);
    }

    protected override void updateSnkScore(int self) {
    	// A value of 1 updates the local score text and 2 updates the opponent's; any other value
    	// is ignored. The null checks cover calls made before setGameTypeUI cached the texts.
    	if (self == 1) {
			if (m_snkSelfScoreTxt != null) {
				m_snkSelfScoreTxt.text = Singleton<TableDataSnk>.Instance.SelfSnkScore.ToString();
			}
    	} else if (self == 2) {
			if (m_snkOpponenScoreTxt != null) {
				m_snkOpponenScoreTxt.text = Singleton<TableDataSnk>.Instance.OpponentSnkScore.ToString();
			}
    	}
    }

    /******************斯诺克开始**********************/
    //点击解球
    protected override void _UseWithdraw()
    {
        // Only the isServer side acts. In practice the let is applied locally; in online modes a
        // yield request is sent and the outcome comes back from the server.
        if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
                cueControllerScript.ballHand.SetActive(false);
                //使用了解球之后才能计数
                AddLetNum();

                LetBtnOpponent.SetActive(false);
                LetBtnSelf.SetActive(false);
                //还原球和物理状态
                for (int i = 0; i < GameManager.Instance.balls.Length; ++i)
                {
                    // Each ball is restored from its ballsState snapshot: active state, position,
                    // pocket and hit counters, Z-frozen rigidbody and move data, with pending
                    // invokes cancelled. The one exception is a red ball whose ballActive is
                    // false, which fails both tests and stays off the table. A non-red ball comes
                    // back whenever its snapshot state is true.
                    if (!GameUtilsSnk.IsRedBall(i) 
                        || GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive)
                    { //红球且被进袋的除外
                        bool state = GameManager.Instance.ballsState[i].state;
                        GameManager.Instance.balls[i].SetActive(state);
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = state;
                        GameManager.Instance.balls[i].GetComponent<MeshRenderer>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<FakeShadowController>().enabled = true;

                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted = false;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().potedNum = -1;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitOtherBallCount = 0;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount = 0;
                        GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();

                        GameManager.Instance.balls[i].transform.position = GameManager.Instance.ballsState[i].positon;
                        GameManager.Instance.balls[i].gameObject.SetActive(state);
                    }
                }
                //计时器
                GameManager.Instance.stopTimer = true;
                cueControllerScript.setTurnOfflineLet();
            } else if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
            {
                game_snk_yield_ball_tos yieldBallToc = new game_snk_yield_ball_tos();
                NetService.Instance.Send(yieldBallToc, true);
            }
        }
    }

    private void AddLetNum()
    {
        // Counts lets per practice side. offlinePlayerTurn 1 increments the self counter, 2
        // increments the opponent's, and any other value changes nothing.
        if (GameManager.Instance.PracticeMode)
        {
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                Singleton<TableDataSnk>.Instance.LetNumSelf++;
            }else if(GameManager.Instance.offlinePlayerTurn == 2)
            {
                Singleton<TableDataSnk>.Instance.LetNumOpponent++;
            }
        }
    }

    public override int ReturnLetNum()
    {
        int letNum = 0;
        // Returns the current practice side's let count. It returns 0 outside server-side
        // practice, or for any turn value other than 1 or 2.
        if (cueControllerScript.isServer && GameManager.Instance.PracticeMode) 
        {
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                letNum = Singleton<TableDataSnk>.Instance.LetNumSelf;
            }else if(GameManager.Instance.offlinePlayerTurn == 2)
            {
                letNum = Singleton<TableDataSnk>.Instance.LetNumOpponent;
            }
        }
        return letNum;
    }

    public override void ResetLetNum()
    {
        // Clears the current side's let count. If that side was allowed a let, the allowance and
        // IsSnkGetOpponent are cleared too, so SetLet must see IsSnkGetOpponent set again before
        // it allows another.
        if (cueControllerScript.isServer && GameManager.Instance.PracticeMode)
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

    //是否可以解球的提示
    public override void SetLet(bool isCan = false)
    {
        // Practice ignores isCan and only sets flags, without showing buttons. The side to play
        // gets a let only when the score is not already out of reach, its count is below
        // SNK_LET_NUM (0 means no limit), IsSnkGetOpponent is set and the last stroke was a fault.
        // Any failed test clears the allowance; for example, SNK_LET_NUM 3 with a count of 3 sets
        // it false.
        if (GameManager.Instance.PracticeMode)
        {
            if (!spawnBallsScript.IfOverScoreOffline(true))
            {
                if (ReturnLetNum() < GameConst.SNK_LET_NUM || GameConst.SNK_LET_NUM == 0)
                {
                    if (Singleton<TableDataSnk>.Instance.IsSnkGetOpponent && GameManager.Instance.wasFault)
                    {
                        if (GameManager.Instance.offlinePlayerTurn == 1)
                        {
                            Singleton<TableDataSnk>.Instance.IsCanLetSelf = true;
                        }
                        else if (GameManager.Instance.offlinePlayerTurn == 2)
                        {
                            Singleton<TableDataSnk>.Instance.IsCanLetOpponent = true;
                        }
                        return;
                    }
                }
            }
           
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                Singleton<TableDataSnk>.Instance.IsCanLetSelf = false;
            }
            else if (GameManager.Instance.offlinePlayerTurn == 2)
            {
                Singleton<TableDataSnk>.Instance.IsCanLetOpponent = false;
            }

        } else if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode) {
            // Online modes toggle only the local let button from isCan; the opponent's let button
            // is left as it is.
            if (isCan){
                LetBtnSelf.SetActive(true);
            } else {
                LetBtnSelf.SetActive(false);
            }
        }
    }

    //点击放弃
    protected override void giveUp()
    {
        // Give-up is a server request in online modes only; practice does nothing here.
        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
        {
            game_snk_give_up_tos giveUpTos = new game_snk_give_up_tos();
            NetService.Instance.Send(giveUpTos, true);
        }
    }

    public override void SetGiveUp(bool isCan = false)
    {
        // Only the local give-up button is toggled, and only in online modes.
        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode) {
            GiveUpBtnSelf.SetActive(isCan);
        }
    }

    //离线练习计算分数
    public override void SetScoreSnk(List<int> score = null)
    {
        // Practice on the server side: a non-negative offset is credited to the side to play, and
        // a negative one (a fault) is added to the other side by subtraction. For example,
        // offlinePlayerTurn 1 and a fault worth 4 give offsetScore -4, so OpponentSnkScore rises
        // by 4. Any turn value other than 1 counts as the second side.
        if (cueControllerScript.isServer && GameManager.Instance.PracticeMode)
        {
            int offsetScore = GetOffsetScore();
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                if (offsetScore >= 0)
                {
                    Singleton<TableDataSnk>.Instance.SelfSnkScore += offsetScore;
                }
                else
                {
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore -= offsetScore;
                }
            }
            else
            {
                if (offsetScore >= 0)
                {
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore += offsetScore;
                }
                else
                {
                    Singleton<TableDataSnk>.Instance.SelfSnkScore -= offsetScore;
                }
            }
        }
        // Online, score holds seat-indexed totals with at least two entries, score[0] belonging to
        // seat 1. OffsetScore keeps the larger gain of the two sides before the totals are
        // replaced. Example: seat 1 with old totals 10 and 5 and score {14, 5} gives OffsetScore =
        // max(4, 0) = 4, and the bubble then shows a lead of 9. A null list changes nothing.
        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
        {
            if (score != null)
            {
                if (Singleton<TableData>.Instance.getMySeatId() == 1)
                {
                    Singleton<TableDataSnk>.Instance.OffsetScore = Math.Max(score[0] - Singleton<TableDataSnk>.Instance.SelfSnkScore, score[1] - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
                    Singleton<TableDataSnk>.Instance.SelfSnkScore = score[0];
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore = score[1];
                }
                else
                {
                    Singleton<TableDataSnk>.Instance.OffsetScore = Math.Max(score[1] - Singleton<TableDataSnk>.Instance.SelfSnkScore, score[0] - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
                    Singleton<TableDataSnk>.Instance.OpponentSnkScore = score[0];
                    Singleton<TableDataSnk>.Instance.SelfSnkScore = score[1];
                }
                UpdateOffsetScore(Singleton<TableDataSnk>.Instance.SelfSnkScore - Singleton<TableDataSnk>.Instance.OpponentSnkScore);
            }
        }
    }

    //返回得分分数
    public override int GetOffsetScore()
    {
        int score =0;
        // A fault yields the negated fault score. Otherwise the result is the sum of AddScore over
        // the balls potted this stroke, so an empty list gives 0.
        if (GameManager.Instance.wasFault)
        {
            score = GetFaultScore() * -1;
        }
        else
        {
            int ballScore;
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; ++i)
            {
                ballScore = GameUtilsSnk.AddScore(GameManager.Instance.BallsInPerSteps[i], false);
                score += ballScore;
            }
        }
        return score;
    }

    //返回犯规分数
    public override int GetFaultScore()
    {
        // The stored FaultScore is read and reset first, so a second call in the same stroke no
        // longer sees it. The result is the larger of that value and the score derived from
        // faultMessageID. An ID matching no branch leaves faultScore at 0 and returns the stored
        // value.
        int score = Singleton<TableDataSnk>.Instance.FaultScore;
        Singleton<TableDataSnk>.Instance.ResetFaultScore();
        int faultScore =0;
        if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.NullHit(false)))
        {
            //空杆(没有碰到任何球)没有放弃权利
            faultScore = GameUtilsSnk.NullFaultScore();
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.OvertTime(false)))
        {
            //超时
            faultScore = 4;
            // Overtime scores 4, or 7 when the target is a colour, and is then raised to the
            // target ball's own score if that is higher.
            if (GameUtilsSnk.IsColorBall(Singleton<TableDataSnk>.Instance.TargetID))
            {
                faultScore = 7;
            }
            faultScore = Math.Max(faultScore, GameUtilsSnk.ReturnBallScore(Singleton<TableDataSnk>.Instance.TargetID));
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.HitError(false)))
        {
            // A wrong hit takes the largest of: the absolute scores of potted non-target balls,
            // the target ball's score and the wrongly hit ball's score, with 4 as the floor.
            // Example: a target scoring 1, a wrongly hit ball scoring 6 and nothing potted give
            // max(4, 6) = 6.
            for(int i = 0; i<GameManager.Instance.BallsInPerSteps.Count; ++i)
            {
                //如果进袋投其他非目标球
                if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<TableDataSnk>.Instance.TargetID))
                {
                    faultScore = Math.Max(faultScore, Math.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
                }
            }
            //取犯规球最大值
            faultScore = Math.Max(faultScore, GameUtilsSnk.ReturnBallScore(Singleton<TableDataSnk>.Instance.TargetID));
            faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID), faultScore);
            faultScore = Math.Max(4, faultScore);
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ConHitRedScore()))
        {
            //连续碰到红色球
            faultScore = 7;
        }
        else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ErrorBallIn()))
        {
            // A wrong pot takes the largest potted ball score with a floor of 4, then raises it to
            // the score of targetBall's tag number if higher.
            for(int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; ++i)
            {
                faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i]), faultScore);
            }
            faultScore = Math.Max(4, faultScore);

            faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameUtils.BallTagNum(GameManager.Instance.targetBall)), faultScore);
        }
        else if(GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
        {
            //打白球进袋
            //已经处理过犯规进袋情况，没有红色球进袋情况
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; ++i)
            {
                // White in takes the largest absolute score of the balls potted with it. With none
                // potted this branch gives 0, leaving the stored FaultScore as the result.
                faultScore = Math.Max(faultScore, Math.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
            }
        }
        score = Math.Max(score, faultScore);
        return score;
    }

    //更新分差
    public override void UpdateOffsetScore(int score)
    {
        // A negative gap gets the behind label and zero or positive gets the ahead label, always
        // with the absolute value. For example, -12 shows 12 behind.
        if(score < 0)
        {
            m_offsetScoreTxt.text = "落后:" + Math.Abs(score);
        }
        else
        {
            m_offsetScoreTxt.text = "领先:" + Math.Abs(score);
        }
    }

    public override void UpdateSurplusScore(int score)
    {
        //当剩余分数 足够多，并且场上的小于剩余分时，消失
        if ((score - 15 <= Math.Abs(Singleton<TableDataSnk>.Instance.SelfSnkScore - Singleton<TableDataSnk>.Instance.OpponentSnkScore)) || score <= 27)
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

    /******************斯诺克结束**********************/
}
