/*
 * Runs the snooker table for a watch-style game screen by overriding the snooker controller's
 * hooks. setGameTypeUI must run first, because it finds the score texts and the message bubble and
 * wires the let and give-up buttons that the other methods use. Fault events from the event engine
 * clear the per-shot potted list, record the fault, and in networked modes start handleFault once
 * the balls stop. In practice mode, scores are worked out locally: GetOffsetScore either sums the
 * potted balls or, after a foul, uses GetFaultScore, and SetScoreSnk credits the result. In
 * networked modes the server's score list is copied instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GameControllerScriptWatchSnk : GameControllerScriptSnk
{
	/// <summary>
	/// Set in setGameTypeUI; stays null before that, which is why updateSnkScore checks it.
	/// </summary>
	private Text m_snkSelfScoreTxt;
	private Text m_snkOpponenScoreTxt;

	/// <summary>
	/// Both bubble texts are only found in setGameTypeUI, so UpdateOffsetScore and
	/// UpdateSurplusScore must not run before it.
	/// </summary>
	private Text m_offsetScoreTxt;
	private Text m_surplusScoreTxt;

    protected override void _registerEventListener()
    {
        // Subscribes to the offline quit event before the base subscriptions; _removeEventListener
        // undoes it in the same order.
        Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.EventOfflineQuitRoom, OnEvent);
        base._registerEventListener();
    }
    protected override void _removeEventListener()
    {
        Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.EventOfflineQuitRoom, OnEvent);
        base._removeEventListener();
    }

    protected override void OnEvent(object nEventID, object content)
	{
		GameMain.EventID eventID = (GameMain.EventID)nEventID;
		switch (eventID)
		{
            case GameMain.EventID.EventGameFaultSyn:
                {
                    // The per-shot potted list is cleared before the fault is recorded, so a later
                    // GetFaultScore or GetOffsetScore on this shot sees no potted balls.
                    var evt = (game_snk_fault_syn_toc)content;
                    GameManager.Instance.BallsInPerSteps.Clear();
                    Singleton<GameMain.TableDataSnk>.Instance.FaultMsg.Add(evt.Faultid);
                    if (GameManager.Instance.AIMode)
                    {
                        GameManager.Instance.IsAiFreeBall = false;
                        // The AI free-ball flag is set only when this seat is the one shooting and
                        // the fault id matches the white-ball-in id; any other fault leaves it
                        // false.
                        if ((Singleton<GameMain.TableData>.Instance.OperateId == Singleton<GameMain.TableData>.Instance.getMySeatId()) && evt.Faultid == GameBroadcastController.Instance.WhiteBallIn(false))
                        {
                            GameManager.Instance.IsAiFreeBall = true;
                        }
                    }
                    else if (GameManager.Instance.PVPMode || (GameManager.Instance.FriendMode))
                    {
                        // The coroutine starts only on an active GameObject and only for the
                        // shooting seat, because Unity cannot start coroutines on an inactive
                        // object.
                        if (this.gameObject.activeSelf && Singleton<GameMain.TableData>.Instance.OperateId == Singleton<GameMain.TableData>.Instance.getMySeatId())
                        {
                            StartCoroutine(this.handleFault(content));
                        }

                        GameManager.Instance.IsInPlayDefultMsg = true;
                        // The flag is raised first, then SetDefultMsg is called by name after 1.5
                        // seconds through Invoke.
                        Invoke("SetDefultMsg", 1.5f);
                    }
                }
                break;

            case GameMain.EventID.EventOfflineQuitRoom:
                {
                    var evt = (game_quit_room_req_toc)content;
                    // The prompt appears only when the quitting seat is someone else and this seat
                    // is shooting. The first callback does nothing and the second sends the quit
                    // request. The base handler runs in every case.
                    if (evt.OptInfo.SeatId != Singleton<GameMain.TableData>.Instance.getMySeatId() && Singleton<GameMain.TableData>.Instance.OperateId == Singleton<GameMain.TableData>.Instance.getMySeatId())//对手请求退出
                    {
                        Singleton<GameMain.UIManager>.Instance.ShowOkCancelPopCallback(() => { }, () =>
                        {
                            GameMain.NetService.Instance.Send(new game_quit_room_req_tos(), true);
                        }, "对手已退出,是否打完本杆?", "打完本杆", "立即结算");
                    }
                    base.OnEvent(nEventID, content);
                }
                break;
            default:
                base.OnEvent(nEventID, content);
                break;
        }
        

    }

    protected override IEnumerator handleFault(object content)
    {
            // Polls every 0.2 seconds until spawnBallsScript reports all balls stopped, so the
            // fault is handled only after motion ends.
            while(!spawnBallsScript.allBallStop())
            {
                yield return new WaitForSeconds(0.2f);
            }
        var evt = (game_snk_fault_syn_toc)content;
        Debug.Log("处理错误："+evt);
        // OperateId is checked again after waiting, because the turn can change while the balls
        // roll. A non-shooter passes only the fault id with two true flags, and the shooter passes
        // the whole message.
        if (Singleton<GameMain.TableData>.Instance.OperateId != Singleton<GameMain.TableData>.Instance.getMySeatId())
        {
        	int faultID = evt.Faultid;
        	cueControllerScript.doHandleFault(faultID, true, true);
            yield break;
        }
        else
        {
            cueControllerScript.doHandleFault((object)evt);
        }
    }

    protected override void setGameTypeUI()
    {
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

		// Both score labels are moved to mirrored x offsets, 215.5 and -215.5, at the same height.
		Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/Score1").localPosition = new Vector2(215.5f, 24);
		Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/Score2").localPosition = new Vector2(-215.5f, 24);

        m_snkSelfScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/snk1/image/snk1Score");
        m_snkOpponenScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/snk2/image/snk2Score");
        
        // Both running snooker scores start at zero here, before the offset label is set to zero.
        Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore=0;
        Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore=0;

		snkScoreMessage = Util.FindTransform(uiCanvas, "SnkMessageBubble").gameObject;
		snkScoreMessage.SetActive(true);

        m_offsetScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText");
        m_surplusScoreTxt = Util.GetChildComponent<Text>(uiCanvas, "SnkMessageBubble/BubbleText1");

        UpdateOffsetScore(0);
        int redBallNum = GameManager.Instance.RedBallNum;
        // The starting remaining total is eight per red ball plus 27; for example 15 red balls
        // give 15 * 8 + 27 = 147.
        UpdateSurplusScore(redBallNum * 8 + 27);

		// The bubble is moved only when the aspect ratio is at least 16:9. For a 2340x1080 screen
		// with orthographicSize 5, ratio = 14 / (10 * 2.1667) ≈ 0.646.
		int wideScreen = (((double)Screen.width / Screen.height) < (16.0 / 9.0)) ? 0 : 1;
		if (wideScreen == 1)
		{
			float ratio = (14 / (Camera.main.orthographicSize * 2 * Screen.width / Screen.height));
			float ratio_y = 4 * GameObject.Find("UICanvas").transform.GetComponent<RectTransform>().sizeDelta.y / (Camera.main.orthographicSize * 720);
			snkScoreMessage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-315 * ratio, -322 * ratio_y);
		}

		GameObject.Find ("Table").transform.localPosition = new Vector3 (0, -0.65f, -0.1f);
		GameObject.Find ("Table/table").SetActive (false);
		GameObject.Find ("Table/table_SNK_collider2").SetActive (true);

        GameUtils.ShadowPosZ = -0.087f;

		// Let and give-up buttons on both sides call the same handlers, so either side's button
		// acts for whoever is shooting.
		LetBtnSelf.GetComponent<Button>().onClick.AddListener(delegate()
		{
			this._UseWithdraw();
		});
		LetBtnOpponent.GetComponent<Button>().onClick.AddListener(delegate()
		{
			this._UseWithdraw();
		});

		GiveUpBtnSelf.GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.giveUp();
		});
		GiveUpBtnOpponent.GetComponent<Button>().onClick.AddListener(delegate()
		{
			this.giveUp();
		});

		// Only x and y of the ball-in-hand marker are moved to the snooker start position; its z
		// is kept.
		cueControllerScript.ballHand.transform.position = new Vector3(GameUtilsSnk.WhiteBallInitPosSnk.x, GameUtilsSnk.WhiteBallInitPosSnk.y, cueControllerScript.ballHand.transform.position.z);
		cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.SnkBallLimite;
		cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.39f, 0.39f, 1);
		cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.05f, -0.04f, -1.98f);

	    IUIAssetBase uiAsset = null;
	    LetBtnSelf.GetComponent<Image>().sprite = Singleton<GameMain.ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.CommonWidget, uiAsset);
		LetBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<GameMain.ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ImmediateHighest).GetFont();
	    LetBtnOpponent.GetComponent<Image>().sprite = Singleton<GameMain.ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.CommonWidget, uiAsset);
		LetBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<GameMain.ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ImmediateHighest).GetFont();
	    GiveUpBtnSelf.GetComponent<Image>().sprite = Singleton<GameMain.ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.CommonWidget, uiAsset);
		GiveUpBtnSelf.transform.Find("Text").GetComponent<Text>().font = Singleton<GameMain.ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ImmediateHighest).GetFont();
	    GiveUpBtnOpponent.GetComponent<Image>().sprite = Singleton<GameMain.ResourceManager>.Instance.getSpriteFromAtlas("ui_btn_blue_n", CommonAtlasID.CommonWidget, uiAsset);
		GiveUpBtnOpponent.transform.Find("Text").GetComponent<Text>().font = Singleton<GameMain.ResourceManager>.Instance.GetFont("common/fonts/simhei.font", null, ELoadPriority.ImmediateHighest).GetFont();
	}

	protected override void updateTable(int tableId)
	{
        // The table is built asynchronously. In the callback the old tableDefault is destroyed and
        // replaced only if the new table and this component still exist. If the new table is null,
        // the old one is still repositioned and shown.
        Singleton<GameMain.ResourceManager>.Instance.createTable(tableId, delegate (GameObject table) {
            if (table && transform) {
				if (tableDefault) {
					Destroy(tableDefault);
				}
				tableDefault = table;
            }
            if (tableDefault) {
                tableDefault.transform.position = new Vector3(0, 0, -0.18f);
                tableDefault.transform.rotation = Quaternion.Euler(0, 0, 0);
                tableDefault.transform.localScale = Vector3.one;

                tableDefault.SetActive(true);
            }
        });
    }
	
	
	protected override void resetReplay()
	{
		base.resetReplay();
		// After the base reset, scores, the remaining total and the button states are applied
		// again from TableDataSnk. The buttons are turned on only for the shooting seat.
		SetScoreSnk(Singleton<GameMain.TableDataSnk>.Instance.scoreList);
		UpdateSurplusScore(Singleton<GameMain.TableDataSnk>.Instance.SurplusScore);
		if (Singleton<GameMain.TableData>.Instance.OperateId == Singleton<GameMain.TableData>.Instance.getMySeatId())
		{
			SetLet(Singleton<GameMain.TableDataSnk>.Instance.IsCanLetSelf);
			SetGiveUp(Singleton<GameMain.TableDataSnk>.Instance.IsCanGiveUpSelf);
		}
		else
		{
			SetLet(false);
			SetGiveUp(false);
		}
	}

    protected override void setTargetOnStart(bool isSelf)
	{
		// Both the current target and the previous target start at ball id 1.
		Singleton<GameMain.TableDataSnk>.Instance.TargetID = 1;
		Singleton<GameMain.TableDataSnk>.Instance.PreTargetID = 1;
		potedBallsGUI.SetTargetBall(1, isSelf);
	}

	protected override void updateSnkScore(int self)
	{
		// Only 1 (self) and 2 (opponent) are handled; any other value changes nothing.
		if (self == 1)
		{
            if (m_snkSelfScoreTxt != null)
            {
                m_snkSelfScoreTxt.text = Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore + "";
            }
		}
		else if (self == 2)
		{
            if (m_snkOpponenScoreTxt != null)
            {
                m_snkOpponenScoreTxt.text = Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore + "";
            }
		}
	}

    protected override void _UseWithdraw()
    {
		// Nothing happens unless cueControllerScript.isServer is set. Practice mode undoes the
		// shot locally, and the networked modes send a yield request to the server.
		if (cueControllerScript.isServer)
        {
            if (GameManager.Instance.PracticeMode)
            {
				cueControllerScript.ballHand.SetActive(false);
				AddLetNum();
				LetBtnOpponent.SetActive(false);
				LetBtnSelf.SetActive(false);
				for(int i = 0; i < GameManager.Instance.balls.Length; i++)
                {
					// A red ball is restored only if it is still active, so reds already off the
					// table stay off. Every other ball is reset to its saved state and position in
					// ballsState.
					if (!GameUtilsSnk.IsRedBall(i) || GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive)
					{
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
				// The clock is stopped before setTurnOfflineLet hands the turn over.
				GameManager.Instance.stopTimer = true;
                cueControllerScript.setTurnOfflineLet();
            }
			else if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || (GameManager.Instance.FriendMode))
			{
				GameMain.NetService.Instance.Send(new game_snk_yield_ball_tos(), true);
			}
        }
    }

	void AddLetNum()
	{
		if (GameManager.Instance.PracticeMode)
		{
			// Only offlinePlayerTurn values 1 and 2 change a counter; any other value adds
			// nothing.
			if (GameManager.Instance.offlinePlayerTurn == 1)
			{
				Singleton<GameMain.TableDataSnk>.Instance.LetNumSelf++;
			}
			else if (GameManager.Instance.offlinePlayerTurn == 2)
			{
				Singleton<GameMain.TableDataSnk>.Instance.LetNumOpponent++;
			}
		}
	}

	public override int ReturnLetNum()
	{
		// Returns 0 unless this is the server in practice mode with offlinePlayerTurn 1 or 2.
		int letNum = 0;
		if(cueControllerScript.isServer)
		{
			if(GameManager.Instance.PracticeMode)
			{
				if (GameManager.Instance.offlinePlayerTurn == 1)
				{
					letNum = Singleton<GameMain.TableDataSnk>.Instance.LetNumSelf;
				}
				else if (GameManager.Instance.offlinePlayerTurn == 2)
				{
					letNum = Singleton<GameMain.TableDataSnk>.Instance.LetNumOpponent;
				}
			}
		}
		return letNum;
	}

	public override void ResetLetNum()
	{
		if(cueControllerScript.isServer)
		{
			if(GameManager.Instance.PracticeMode)
			{
				if (GameManager.Instance.offlinePlayerTurn == 1)
				{
					Singleton<GameMain.TableDataSnk>.Instance.LetNumSelf = 0;
					// Clearing the can-let flag also clears IsSnkGetOpponent, but only when the
					// flag was set.
					if (Singleton<GameMain.TableDataSnk>.Instance.IsCanLetSelf)
					{
						Singleton<GameMain.TableDataSnk>.Instance.IsCanLetSelf = false;
						Singleton<GameMain.TableDataSnk>.Instance.IsSnkGetOpponent = false;
					}
				}
				else if (GameManager.Instance.offlinePlayerTurn == 2)
				{
					Singleton<GameMain.TableDataSnk>.Instance.LetNumOpponent = 0;
					if (Singleton<GameMain.TableDataSnk>.Instance.IsCanLetOpponent)
					{
						Singleton<GameMain.TableDataSnk>.Instance.IsCanLetOpponent = false;
						Singleton<GameMain.TableDataSnk>.Instance.IsSnkGetOpponent = false;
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
	
	public override void SetScoreSnk(List<int> score = null)
	{
		if(cueControllerScript.isServer)
		{
			if(GameManager.Instance.PracticeMode)
			{
				// A negative offset means the shot was a foul. The penalty goes to the other
				// player as -offsetScore, not to the shooter.
				int offsetScore = GetOffsetScore();
				if (GameManager.Instance.offlinePlayerTurn == 1)
				{
					if (offsetScore >= 0)
					{
						Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore += offsetScore;
					}
					else
					{
						Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore -= offsetScore;
					}
				}
				else
				{
					if (offsetScore >= 0)
					{
						Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore += offsetScore;
					}
					else
					{
						Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore -= offsetScore;
					}
				}
			}
		}
		// This block is separate from the practice block above, so the server's list is applied in
		// AI, PVP and Friend modes regardless of isServer.
		if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
		{
			if(score != null)
			{
				// score is indexed by seat, and score needs at least two entries. Seat 1 takes
				// score[0] as its own score; any other seat takes score[1].
				if (Singleton<GameMain.TableData>.Instance.getMySeatId() == 1)
				{
					// OffsetScore is the larger gain of the two sides. For example, with self 10,
					// opponent 5 and score [14, 5], it is max(4, 0) = 4, and the label then shows
					// 14 - 5 = 9.
					Singleton<GameMain.TableDataSnk>.Instance.OffsetScore = Math.Max((score[0] - Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore),(score[1] - Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore));
					Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore = score[0];
					Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore = score[1];
				}
				else
				{
					Singleton<GameMain.TableDataSnk>.Instance.OffsetScore = Math.Max((score[1] - Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore),(score[0] - Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore));
					Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore = score[0];
					Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore = score[1];
				}
				UpdateOffsetScore(Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore - Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore);
			}
		}
	}

	public override int GetOffsetScore()
	{
		int offsetScore = 0;
		// GetFaultScore resets the stored fault score as it reads it, so this path should run once
		// per shot.
		if(GameManager.Instance.wasFault)
		{
			offsetScore = GetFaultScore() * (-1);
		}
		else
		{
			for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
			{
				// AddScore is called with false here, so every potted ball is scored as a legal
				// pot and the values are summed.
				int ballScore = GameUtilsSnk.AddScore(GameManager.Instance.BallsInPerSteps[i], false);
				offsetScore += ballScore;
			}
		} 
		return offsetScore;
	}

	public override int GetFaultScore()
	{
		int faultBaseScore = Singleton<GameMain.TableDataSnk>.Instance.FaultScore;
		// The stored base is read and then reset, and it only comes back at the end as a floor for
		// the result.
		Singleton<GameMain.TableDataSnk>.Instance.ResetFaultScore();
		int faultScore = 0;
		// The fault type is found by comparing faultMessageID with each broadcast id in turn; the
		// first match decides. An id that matches none leaves faultScore at 0, so only the stored
		// base counts.
		if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.NullHit(false)))
		{
			faultScore = GameUtilsSnk.NullFaultScore();
		}
		else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.OvertTime(false)))
		{
			faultScore = 4;
		}
		else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.HitError(false)))
		{
			// Takes the highest absolute value among potted balls that are not the target. For
			// example, an off-target ball worth 6, target 1 and wrong-hit ball 5 give max(6, 1, 5,
			// 4) = 6.
			for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
			{
				if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<GameMain.TableDataSnk>.Instance.TargetID))
				{
					faultScore = Math.Max(faultScore, Math.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
				}
			}
			faultScore = Math.Max(faultScore, GameUtilsSnk.ReturnBallScore(Singleton<GameMain.TableDataSnk>.Instance.TargetID));
			faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID), faultScore);
			faultScore = Math.Max(4, faultScore);
		}
		else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ConHitRedScore()))
		{
			faultScore = 7;
		}
		else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.ErrorBallIn()))
		{
			// When the target is a colour or a free ball, every potted ball counts. Otherwise only
			// non-targets count, scored by AddScore with the current wasFault flag.
			if(GameUtilsSnk.IsColorBall(Singleton<GameMain.TableDataSnk>.Instance.TargetID) || GameUtilsSnk.IsFreeBall(Singleton<GameMain.TableDataSnk>.Instance.TargetID))
			{
				for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
				{
					faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i]), faultScore);
				}
				faultScore = Math.Max(4, faultScore);
			}
			else
			{
				for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
				{
					if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[i], Singleton<GameMain.TableDataSnk>.Instance.TargetID))
					{
						int tempScore= Math.Abs(GameUtilsSnk.AddScore(GameManager.Instance.BallsInPerSteps[i], GameManager.Instance.wasFault));
						if(tempScore > faultScore)
						{
							faultScore = tempScore;
						}
					}
				}
				faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(Singleton<GameMain.TableDataSnk>.Instance.TargetID), faultScore);
				faultScore = Math.Max(4, faultScore);
				
			}
			// In both sub-branches, the value of the ball in GameManager.targetBall can still
			// raise the result.
			faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameUtils.BallTagNum(GameManager.Instance.targetBall)), faultScore);
		}
		else if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
		{
			// This branch has no minimum of 4; with no balls potted, its result is 0 unless the
			// stored base is higher.
			for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
			{
				faultScore = Math.Max(faultScore, Math.Abs(GameUtilsSnk.ReturnBallScore(GameManager.Instance.BallsInPerSteps[i])));
			}
		}
		faultScore = Math.Max(faultBaseScore, faultScore);
		return faultScore;
	}

	public override void UpdateOffsetScore(int score)
	{
		// The sign chooses between two prefixes and the magnitude is always shown positive, so -9
		// and 9 both show 9.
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
		// The bubble shows when the remaining total minus 15 is at or below the score gap, or the
		// remaining total is 27 or less. For example, remaining 40 with scores 30 and 5 gives 25
		// <= 25, so it shows. Remaining 60 with a gap of 10 hides it.
		if(score - 15 <= Math.Abs(Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore - Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore) || score <= 27)
		{
			if(!snkScoreMessage.activeSelf)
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
	
    protected override void Update()
	{
		if (!GameManager.Instance.isInGameScene)
		{
			return;
		}
		// The clock only runs when it is not stopped and none of the listed modes is on. During a
		// guide, TableTime must also be set.
		if(!GameManager.Instance.stopTimer && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !GameManager.Instance.InfiniteMode && !GameManager.Instance.pveBonusMode)
		{
			if (Singleton<GameMain.GuideManager>.Instance.IsGuide)
			{
				if (Singleton<GameMain.GuideManager>.Instance.TableTime)
				{
					updateClock();
				}
			}
			else
			{
				updateClock();
			}
		} 
		
		if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
		{
			// In AI modes, while turn 2 is playing the method returns here, so the language pass
			// below is skipped for that frame.
			if (CurTurn == 2)
			{
				return;
			}
		}

		// Every frame while Traditional Chinese is chosen, all Text and TextMesh under each root object
		// is run through the Traditional conversion, so text set at any time gets converted.
		if (GameMain.PlayerModule.language == GameMain.PlayerModule.ELanguage.TRADITIONAL_CHINESE)
		{
			Scene scene = SceneManager.GetActiveScene();
			GameObject[] rootObjects = scene.GetRootGameObjects();
			for(int i = 0; i < rootObjects.Length; i++)
			{
				// GetComponentsInChildren fills the shared list, replacing its contents, so it is
				// reused for each root object without new allocations.
				rootObjects[i].GetComponentsInChildren<Text>(m_TextTraditionalList);
				for (int tra = 0; tra < m_TextTraditionalList.Count; ++tra)
					m_TextTraditionalList[tra].text = ChineseConvert.ToTraditional(m_TextTraditionalList[tra].text);
				rootObjects[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);
				for (int tra = 0; tra < m_TextMeshTraditionalList.Count; ++tra)
					m_TextMeshTraditionalList[tra].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[tra].text);
			}
		}
	}

}
