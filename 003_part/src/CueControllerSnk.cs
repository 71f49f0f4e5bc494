/*
 * Snooker mode for the shared cue controller: it turns snooker network events into table state and
 * overrides the base hooks for white-ball placement, aiming, fault handling and turn changes.
 * Server messages update the TableData and TableDataSnk singletons and GameManager, then push
 * results to the UI through gameControllerScript, potedBallsGUI and GameBroadcastController.
 * Offline and practice shots end in setTurnOffline, which works out whether the pot was valid,
 * checks the shot, respots balls, switches or keeps the turn and sets the snooker flags, in that
 * order. The target id kept in TableDataSnk.TargetID decides which ball may be struck first, and
 * the aiming lines, hit checks and AI white-ball placement all read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameMain;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

/// <summary>
/// Keeps no fields of its own; all per-shot state (frame buffer, counters, target ids, flags) lives
/// in inherited members and shared singletons, so every override here reads and writes that shared
/// state.
/// </summary>
public class CueControllerSnk : CueController
{
	/// <summary>
	/// Only the three snooker-only ids are registered here; the other ids tested in OnEvent arrive
	/// only if the base registration subscribes OnEvent to them.
	/// </summary>
	protected override void addEventListener()
	{
		Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.game_snk_yield_ball_toc, OnEvent);
		Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.game_snk_add_match_notify, OnEvent);
		Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.game_snk_check_snk_notify, OnEvent);
		base.addEventListener();
	}

	/// <summary>
	/// Must remove exactly the ids added in addEventListener, so that no handler on EventEngine
	/// outlives this controller.
	/// </summary>
	protected override void removeEventListener()
	{
		Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.game_snk_yield_ball_toc, OnEvent);
		Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.game_snk_add_match_notify, OnEvent);
		Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.game_snk_check_snk_notify, OnEvent);

		base.removeEventListener();
	}

	/// <summary>
	/// One handler dispatches on the event id; any id not matched below falls through to
	/// base.OnEvent at the end, so a new snooker id needs its own branch placed before that else.
	/// </summary>
	protected override void OnEvent(object nEventID, object content)
	{
		var id = (EventID)nEventID;
		// Only the non-server side buffers frames for playback; each status message is one frame
		// of ball positions, with array index following msg.Status order.
		if (!isServer && id == GameMain.EventID.game_snk_ball_status_syn_toc)
		{
			hideLoseIcon();
			game_snk_ball_status_syn_toc msg = (game_snk_ball_status_syn_toc)content;
			var frame = new Vector3[msg.Status.Count];
			for (var i = 0; i < msg.Status.Count; i++)
			{
				frame[i] = GameUtils.getVector3(msg.Status[i]);
			}

			// The cue is normally hidden once the fourth frame arrives. If the first-shot step
			// count in multiFirstSteps.x is between 1 and 9 and this is the first frame, the
			// threshold drops to 0. Example: x = 5, counter goes 0 to 1, fixCounter 0, so the cue
			// hides at once; with x = 0, frames 1 to 3 leave it shown and frame 4 hides it.
			var fixCounter = 4;
			counterFixPositionMulti++;
			if (multiFirstSteps.x > 0 && multiFirstSteps.x < 10 && counterFixPositionMulti == 1)
			{
				fixCounter = 0;
			}

			// waitForShotOpponentTurn makes the hide run once per shot; the first-power message
			// clears it again.
			if (!waitForShotOpponentTurn && counterFixPositionMulti >= fixCounter)
			{
				waitForShotOpponentTurn = true;
				setCueEnable(false);
				targetLine.SetActive(false);
			}

			// Frames are buffered whether or not the cue has been hidden yet.
			multiplayerDataArray.Add(frame);
		}
		else if (!isServer && id == GameMain.EventID.game_snk_first_power_dir_syn_toc)
		{
			hideLoseIcon();
			game_snk_first_power_dir_syn_toc msg = (game_snk_first_power_dir_syn_toc)content;
			// Expects five vectors in the order sendFirstPower writes them: total cue, force,
			// force position, cue rotation in Euler angles, steps in X. A shorter message is only
			// logged, and the reset below still runs.
			if (msg.Status.Count >= 5)
			{
				multiFirstShotQue = GameUtils.getVector3(msg.Status[0]);
				multiFirstShotPower = GameUtils.getVector3(msg.Status[1]);
				multiFirstShotDirection = GameUtils.getVector3(msg.Status[2]);
				multiFirstShotRotationErler = GameUtils.getVector3(msg.Status[3]);
				multiFirstSteps = GameUtils.getVector3(msg.Status[4]);
			}
			else
			{
				UnityEngine.Debug.Log("桌球数据有问题");
			}

			// Starts a fresh shot playback: the counter, wait flag and first-shot flag are
			// cleared, and buffered frames and ball-active records are dropped so that frames from
			// the previous shot are not replayed.
			counterFixPositionMulti = 0;
			waitForShotOpponentTurn = false;
			firstShotDone = false;
			multiplayerDataArray.Clear();
			multiplayerBallActive.Clear();
		}
		else if (id == GameMain.EventID.game_snk_change_player_notify)
		{
			game_snk_change_player_notify msg = (game_snk_change_player_notify)content;
			// For GoalType 3 a warning tip carries the sprite that potedBallsGUI returns for
			// spawnBallsScript.MinBallID().
			if (msg.GoalType == 3)
			{
				var sprites = new List<Sprite>();
				sprites.Add(potedBallsGUI.ReturnPotedBall(spawnBallsScript.MinBallID()));
				GameBroadcastController.Instance.AddWarnTip(false, 8, 3, false, 3f, PanelID.InGamePanel, sprites);
			}
			//进来就把失误分归零
			Singleton<TableDataSnk>.Instance.ResetFaultScore();
			// Balls that the server lists in ReviveBall are respotted before the scores are
			// redrawn.
			getOutBall(msg.ReviveBall.ToList());
			gameControllerScript.SetScoreSnk(Singleton<TableDataSnk>.Instance.scoreList);
			gameControllerScript.UpdateSurplusScore(Singleton<TableDataSnk>.Instance.SurplusScore);
			//连杆提示
			showLinkScore(msg.SeriesInScore);
			//剩余分数的提示
			showSurpassScore();
			//之前的失误消息
			showPreFaultMsg();
			

			// The pot message shows only when this step recorded pots and none of them is 0, the
			// white-ball index used throughout this class. The list is copied before Clear so that
			// the message keeps its own data.
			if (GameManager.Instance.BallsInPerSteps.Count > 0 && GameManager.Instance.BallsInPerSteps.IndexOf(0) < 0)
			{
				//简单起球,直接复制 GameManager.Instance.BallsInPerSteps
				var pottedBalls = new List<int>();
				pottedBalls.AddRange(GameManager.Instance.BallsInPerSteps);
				GameBroadcastController.Instance.ShowMessage(EBroadcastMessage.HITINSCORE, new object[] { pottedBalls, Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				GameManager.Instance.BallsInPerSteps.Clear();
			}

			// The add-match flag set by game_snk_add_match_notify is used once here: it is
			// cleared, the white ball is re-placed, the hand follows it with its own z kept, and
			// the black ball id is respotted through getOutBall.
			if (Singleton<TableDataSnk>.Instance.SaveIfAddMatch)
			{
				GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SNKADDMATCH, false);
				Singleton<TableDataSnk>.Instance.SaveIfAddMatch = false;
				GetNewWhiteBallPosition(false);
				var handPos = GameManager.Instance.whiteBall.transform.position;
				handPos.z = ballHand.transform.position.z;
				ballHand.transform.position = handPos;
				// Only the seat whose turn it is sees the ball-in-hand marker.
				if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
				{
					showHand();
				}

				List<snk_restatus> lastBalls = new List<snk_restatus>();
				var blackBall = new snk_restatus();
				blackBall.Ballid = GameUtilsSnk.ReturnBlackBallID();
				lastBalls.Add(blackBall);
				getOutBall(lastBalls);
			}

			// In AI mode the local turn numbers are 1 for self and 2 for the opponent, shared by
			// offlinePlayerTurn and resetTimers; timers restart only while nobody has won or lost.
			if (GameManager.Instance.AIMode)
			{
				if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
				{
					var canLet = Singleton<TableDataSnk>.Instance.IsCanLetSelf;
					gameControllerScript.SetLet(canLet);
					gameControllerScript.SetGiveUp(Singleton<TableDataSnk>.Instance.IsCanGiveUpSelf);
					// A myLink of 0 means no current run, so the turn-start effect plays instead
					// of a run effect.
					if (GameManager.Instance.myLink == 0)
					{
						GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
					}

					changeTurnTargetBall(true, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
					GameManager.Instance.offlinePlayerTurn = 1;
					if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
					{
						gameControllerScript.resetTimers(1, true);
					}

					// The white ball is re-placed when this controller is inactive or when the
					// ball fails either table-bounds check.
					if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
					{
						GetNewWhiteBallPosition(true);
					}

					if (msg.WhiteFree)
					{
						showHand();
					}
				}
				else
				{
					gameControllerScript.SetLet(false);
					gameControllerScript.SetGiveUp(false);
					changeTurnTargetBall(false, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
					GameManager.Instance.offlinePlayerTurn = 2;
					if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
					{
						gameControllerScript.resetTimers(2, true);
					}
				}

				resetOffline();
			}
			else if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
			{
				hideLoseIcon();
				if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
				{
					var canLet = Singleton<TableDataSnk>.Instance.IsCanLetSelf;
					gameControllerScript.SetLet(canLet);
					gameControllerScript.SetGiveUp(Singleton<TableDataSnk>.Instance.IsCanGiveUpSelf);
					if (GameManager.Instance.myLink == 0)
					{
						GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
					}

					changeTurnTargetBall(true, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
					if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
					{
						GetNewWhiteBallPosition(true);
					}

					if (msg.WhiteFree)
					{
						showHand();
					}

					// The turn sound plays here only on the non-server side; the opponent branch
					// below plays it only on the server side.
					if (!isServer)
					{
						AudioManager.PlayEffect(SoundID.TURNOTHER);
					}

					if (GameManager.Instance.isReplay)
					{
						Invoke("_setSelfTurn", 0.1f);
					}
					else
					{
						Invoke("_setSelfTurn", 0f);
					}
				}
				else
				{
					gameControllerScript.SetLet(false);
					gameControllerScript.SetGiveUp(false);
					changeTurnTargetBall(false, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
					if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
					{
						GetNewWhiteBallPosition(true);
					}

					if (isServer)
					{
						AudioManager.PlayEffect(SoundID.TURNOTHER);
					}

					if (GameManager.Instance.isReplay)
					{
						Invoke("_setOtherTurn", 0.1f);
					}
					else
					{
						StartCoroutine(setOpponentTurn(false));
					}
				}
			}

			// Runs for every change-player message, whatever the mode.
			GameBroadcastController.Instance.ShowWarnTipOnChange();
		}
		else if (id == GameMain.EventID.game_snk_yield_ball_toc)
		{
			// The yield response resets the table from the message: hand and let/give-up buttons
			// go away, step and operator come from the message, and balls are reset to the
			// server's positions and pot numbers before the turn is set up with msg.GoalType
			// rather than the stored GoalType.
			HideHand();
			gameControllerScript.SetLet(false);
			gameControllerScript.SetGiveUp(false);
			game_snk_yield_ball_toc msg = (game_snk_yield_ball_toc)content;
			Singleton<TableData>.Instance.Step = msg.Step;
			Singleton<TableData>.Instance.OperateId = msg.HitPos;
			spawnBallsScript.ResetAllBalls(msg.Status.ToList(), msg.PotNum.ToList()); //放球
			AudioManager.PlayEffect(SoundID.TURNOTHER);
			if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
			{
				// The tip goes only to the player who receives the turn.
				GameBroadcastController.Instance.AddWarnTip(true, 9, 3);
			}

			if (GameManager.Instance.AIMode)
			{
				if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
				{
					changeTurnTargetBall(true, (SNK_GOAL_TYPE)(msg.GoalType));
					GameManager.Instance.offlinePlayerTurn = 1;
					if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
					{
						gameControllerScript.resetTimers(1, true);
					}
				}
				else
				{
					changeTurnTargetBall(false, (SNK_GOAL_TYPE)(msg.GoalType));
					GameManager.Instance.offlinePlayerTurn = 2;
					if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
					{
						gameControllerScript.resetTimers(2, true);
					}
				}

				resetOffline();
			}
			else if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
			{
				if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
				{
					changeTurnTargetBall(true, (SNK_GOAL_TYPE)(msg.GoalType));
					if (GameManager.Instance.isReplay)
					{
						Invoke("_setSelfTurn", 0.1f);
					}
					else
					{
                        Invoke("_setSelfTurn", 0f);
                    }
				}
				else
				{
					changeTurnTargetBall(false, (SNK_GOAL_TYPE)(msg.GoalType));
					if (GameManager.Instance.isReplay)
					{
						Invoke("_setOtherTurn", 0.1f);
					}
					else
					{
						StartCoroutine(setOpponentTurn(false));
					}
				}
			}
		}
		else if (id == GameMain.EventID.game_snk_add_match_notify)
		{
			// Only stores the flag; the work happens when the next change-player notify is
			// handled.
			Singleton<TableDataSnk>.Instance.SaveIfAddMatch = true;
		}
		else if (id == GameMain.EventID.game_sync_poted_toc)
		{
			// Pot states are compared only when all balls are at rest; a message that arrives
			// earlier is dropped with a warning.
			if (!spawnBallsScript.allBallStop())
			{
				Log.Warning("game_sync_poted_toc allBallStop = false");
				return;
			}

			var msg = content as game_sync_poted_toc;
			// The check runs only when there is one pot entry per ball slot; slot 0 is skipped. A
			// potedNum mismatch, or a server -1 for a ball that is inactive here, marks the table
			// out of sync and requests a replay. Example: PotNum[3] = -1 with ball 3 inactive
			// gives isRight = false, then sendReplay.
			if (msg.PotNum.Count == GameManager.Instance.balls.Length)
			{
				bool isRight = true;
				for (int i = 1; i < GameManager.Instance.balls.Length; i++)
				{
					var ball = GameManager.Instance.balls[i];

					if (ball != null)
					{
						var script = ball.GetComponent<LockZPosition>();
						if (msg.PotNum[i] != script.potedNum)
						{
							Log.Error("game_sync_poted_toc ball = " + i);
							Log.Error("game_sync_poted_toc server = " + msg.PotNum[i]);
							Log.Error("game_sync_poted_toc ball = " + script.potedNum);
							isRight = false;
						}
						else
						{
							if (msg.PotNum[i] != -1 && ball.activeSelf)
							{
								// Entries that match and are not -1 for an active ball only
								// trigger MovePosition on that ball.
								ball.GetComponent<LockZPosition>().MovePosition();
							}

							if (msg.PotNum[i] == -1 && ball.activeSelf == false)
							{
								isRight = false;
							}
						}
					}
				}

				if (!isRight)
				{
					sendReplay();
				}
			}
		}
		else if (id == GameMain.EventID.game_snk_check_snk_notify)
		{
			// Respots the listed balls, sets the target for whoever operates, then reports the
			// snooker state: IsSnk is true when CheckCanHit finds no legal line from the white
			// ball to any target ball.
			game_snk_check_snk_notify msg = (game_snk_check_snk_notify)content;
			getOutBall(msg.ReviveBall.ToList());
			if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
			{
				changeTurnTargetBall(true, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
			}
			else
			{
				changeTurnTargetBall(false, (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
			}

			GameMain.NetService.Instance.Send(new game_snk_is_snk_tos()
			{
				IsSnk = !CheckCanHit()
			}, true);
		}
		else if (id == GameMain.EventID.game_match_end_toc)
		{
			// End-of-match scores come from GameResult, and the remaining score is forced to 0.
			gameControllerScript.SetScoreSnk(Singleton<TableData>.Instance.GameResult.ThisScore.ToList());
			gameControllerScript.UpdateSurplusScore(0);
		}
		else if (id == GameMain.EventID.game_stop_ball_timeout_notify)
		{
			// On its own seat's timeout the client asks the server to stop only if all balls have
			// stopped already; otherwise it does nothing. For the other seat it shows the
			// disconnect panel, except in AI mode.
			if (((game_stop_ball_timeout_notify)content).Pos == Singleton<TableData>.Instance.getMySeatId())
			{
				if (spawnBallsScript.allBallStop())
				{
					game_snk_ball_stop_req_tos msg = new game_snk_ball_stop_req_tos();
					msg.Step = Singleton<TableData>.Instance.Step;
					NetService.Instance.Send(msg, true);
				}
			}
			else
			{
				if (GameManager.Instance.AIMode)
				{
					return;
				}

				Log.Warning("掉线处理2");
				connLostIcon.SetActive(true);
				Singleton<UIManager>.Instance.ShowPanel(PanelID.InGameDisConnectPanel);
				GameBroadcastController.Instance.HideDisConnect();
			}
		}

		else
		{
			base.OnEvent(nEventID, content);
		}
	}


	/// <summary>
	/// Replays each queued fault id as a broadcast message carrying OffsetScore; ids that match
	/// none of the six known faults are skipped, and the list is cleared afterwards so each fault
	/// is shown once.
	/// </summary>
	private void showPreFaultMsg()
	{
		if (Singleton<TableDataSnk>.Instance.FaultMsg.Count > 0)
		{
			for (var i = 0; i < Singleton<TableDataSnk>.Instance.FaultMsg.Count; i++)
			{
				if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.NullHit()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.NullHit(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
				else if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.HitError()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.HitError(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
				else if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.WhiteBallIn()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.WhiteBallIn(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
				else if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.ConHitRedScore()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.ConHitRedScore(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
				else if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.ErrorBallIn()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.ErrorBallIn(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
				else if (Singleton<TableDataSnk>.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.OvertTime()))
				{
					GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.OvertTime(), new object[] { Singleton<TableDataSnk>.Instance.OffsetScore }, 3f, false, 0.2f);
				}
			}

			Singleton<TableDataSnk>.Instance.FaultMsg.Clear();
		}
	}

	/// <summary>
	/// Fires an effect when the score gap exceeds what is left to play. Example: self 40, opponent
	/// 10, surplus 27, so |30| &gt; 27 and the self effect plays once. ControlSurpassShow blocks
	/// repeats until the gap falls back within the surplus, which resets it.
	/// </summary>
	private void showSurpassScore()
	{
		var offset = Singleton<TableDataSnk>.Instance.SelfSnkScore - Singleton<TableDataSnk>.Instance.OpponentSnkScore;
		if (Math.Abs(offset) > Singleton<TableDataSnk>.Instance.SurplusScore)
		{
			if (Singleton<TableDataSnk>.Instance.ControlSurpassShow)
			{
				return;
			}

			Singleton<TableDataSnk>.Instance.ControlSurpassShow = true;
			GameBroadcastController.Instance.DispatchEventEffectSelf(offset > 0 ? EBroadcastEffect.SNKSELFSCORERISE : EBroadcastEffect.SNKOPPOSCORERISE, false);
		}
		else
		{
			Singleton<TableDataSnk>.Instance.ControlSurpassShow = false;
		}
	}

	/// <summary>
	/// The run score is always stored; the effect plays only when the score is positive.
	/// </summary>
	private void showLinkScore(int score)
	{
		Singleton<TableDataSnk>.Instance.LinkScore = score;
		if (score > 0)
		{
			GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SNKLINK, false);
		}
	}

	/// <summary>
	/// The target is rebuilt from the current operator and stored goal type before the base replay
	/// reset runs.
	/// </summary>
	protected override void resetReplay()
	{
		changeTurnTargetBall(Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId(), (SNK_GOAL_TYPE)Singleton<TableDataSnk>.Instance.GoalType);
		base.resetReplay();
	}

	//重写以发送初始化力度和方向
	protected override void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos)
	{
		// Packs the five vectors in the order the first-power branch of OnEvent reads them; the
		// step count travels in X only. Nothing is sent outside PVP, friend and AI modes.
		if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.AIMode)
		{
			game_snk_first_power_dir_syn_tos msg = new game_snk_first_power_dir_syn_tos();
			Vec3 forceTotalLength = GameUtils.getVec3(queTotal);
			msg.Status.Add(forceTotalLength);
			Vec3 forceTmp = GameUtils.getVec3(force);
			msg.Status.Add(forceTmp);
			Vec3 forcePosTmp = GameUtils.getVec3(forcePos);
			msg.Status.Add(forcePosTmp);

			Vec3 rotation = GameUtils.getVec3(transform.rotation.eulerAngles);
			msg.Status.Add(rotation);

			Vec3 stepsVec = new Vec3();
			stepsVec.X = steps;
			msg.Status.Add(stepsVec);

			NetService.Instance.Send(msg, true);
		}
	}

	/// <summary>
	/// Places and scales the white ball for the snooker table instead of using the base layout.
	/// </summary>
	protected override void SetWhiteBallScale()
	{
		transform.localScale = Vector3.one * GameUtilsSnk.SnkModeScale;
		transform.position = GameUtilsSnk.WhiteBallInitPosSnk;
	}

	/// <summary>
	/// Positions are copied index by index, so the GameUtilsSnk arrays must be at least as long as
	/// potsList and pots.
	/// </summary>
	protected override void setPotsListPos()
	{
		for (var i = 0; i < potsList.Length; i++)
		{
			potsList[i].transform.localPosition = GameUtilsSnk.CheckPotsArrPosSnk[i];
		}

		for (var i = 0; i < pots.Length; i++)
		{
			pots[i].transform.localPosition = GameUtilsSnk.PotsArrPosSnk[i];
			pots[i].transform.localScale = Vector3.one * GameUtilsSnk.PotsArrScaleSnk[i];
		}
	}

	/// <summary>
	/// Two regimes. While a shot is running or dragging is enabled and limiteBallFree is false, the
	/// point is clamped to the table rectangle. Otherwise it is kept inside a circle of MoveRadius
	/// around SnkCoffeeBallPos by pulling it onto the rim. Example: centre (0,0,0), radius 1, point
	/// (3,4,0), distance 5, result (0.6, 0.8). Vector3.Distance includes z, so a z offset also
	/// counts toward the distance.
	/// </summary>
	protected override void setMoveScope(Vector3 pos_move, out float newX, out float newY)
	{
		if (GameManager.Instance.ballsStriked || GameManager.Instance.isEnableDragBall || GameManager.Instance.isEnableDragWhiteBall)
		{
			if (!GameManager.Instance.limiteBallFree)
			{
				if (pos_move.x > GameUtils.tableBottomX && pos_move.x < GameUtils.tableTopX)
				{
					newX = pos_move.x;
				}
				else if (pos_move.x < GameUtils.tableBottomX)
				{
					newX = GameUtils.tableBottomX;
				}
				else
				{
					newX = GameUtils.tableTopX;
				}

				if (pos_move.y > GameUtils.tableLeftY && pos_move.y < GameUtils.tableRightY)
				{
					newY = pos_move.y;
				}
				else if (pos_move.y < GameUtils.tableLeftY)
				{
					newY = GameUtils.tableLeftY;
				}
				else
				{
					newY = GameUtils.tableRightY;
				}

				return;
			}
		}

		var distance = Vector3.Distance(pos_move, GameUtilsSnk.SnkCoffeeBallPos);
		if (distance <= GameUtilsSnk.MoveRadius)
		{
			newX = pos_move.x;
			newY = pos_move.y;
		}
		else
		{
			newX = (pos_move.x - GameUtilsSnk.SnkCoffeeBallPos.x) * GameUtilsSnk.MoveRadius / distance + GameUtilsSnk.SnkCoffeeBallPos.x;
			newY = (pos_move.y - GameUtilsSnk.SnkCoffeeBallPos.y) * GameUtilsSnk.MoveRadius / distance + GameUtilsSnk.SnkCoffeeBallPos.y;
		}

		//白球右半区域自球不能跑到卡球区域
		if (newY >= GameUtils.tableDividinglineY)
		{
			newY = GameUtils.tableDividinglineY;
		}
	}

	/// <summary>
	/// A new turn sets the target with SetTarget() and a continuing turn with SetTarget(false);
	/// both then mark TargetID for the given side. The two isFirst branches differ only in that
	/// side flag.
	/// </summary>
	protected override void offlineChangeTurnTargetBall(bool isFirst, bool isSelf)
	{
		if (isFirst)
		{
			if (!isSelf)
			{
				GameUtilsSnk.SetTarget();
				potedBallsGUI.SetTargetBall(Singleton<TableDataSnk>.Instance.TargetID, false);
			}
			else
			{
				GameUtilsSnk.SetTarget();
				potedBallsGUI.SetTargetBall(Singleton<TableDataSnk>.Instance.TargetID, true);
			}
		}
		else
		{
			GameUtilsSnk.SetTarget(false);
			potedBallsGUI.SetTargetBall(Singleton<TableDataSnk>.Instance.TargetID, isSelf);
		}
	}

	/// <summary>
	/// For a legal target the aim line is drawn with the power left after reaching the ball; the
	/// second and third lines show only when the power reaches it, and LevelAim 1 hides the second
	/// one. For any other ball the wrong-ball marker sits in front of it, offset by -radius on z,
	/// and ballCollideFirst is set.
	/// </summary>
	protected override void setTargetStatu(int ballNumber, Vector3 linePos, float powerDistance, Vector3 dir)
	{
		if (GameUtilsSnk.IsTargetBall(ballNumber, Singleton<TableDataSnk>.Instance.TargetID))
		{
			drawLine(linePos, hitInfo.transform.gameObject, powerDistance - hitInfo.distance, dir);
			lineRenderer_2.gameObject.SetActive(powerDistance >= hitInfo.distance);
			lineRenderer_3.gameObject.SetActive(powerDistance >= hitInfo.distance);
			if (curCueConfig != null && curCueConfig.LevelAim == 1) // 有高级权益也隐藏线
			{
				lineRenderer_2.gameObject.SetActive(false);
			}

			circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
		}
		else
		{
			wrongBall.SetActive(powerDistance >= hitInfo.distance);
			wrongBall.transform.position = hitInfo.transform.position + new Vector3(0f, 0f, -radius);
			circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
			ballCollideFirst = true;
			lineRenderer_2.gameObject.SetActive(false);
			lineRenderer_3.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stops the white ball's motion and locks z, then steps left from the snooker start point by
	/// 0.1 on x until spawnBallsScript.IfCanMove accepts the spot. Example: if the start point is
	/// occupied and x - 0.1 is free, the ball lands at x - 0.1. The ball-in-hand marker follows at
	/// its own z.
	/// </summary>
	public override void GetNewWhiteBallPosition(bool center)
	{
		GameManager.Instance.limiteBallFree = true;
		GameManager.Instance.whiteBall.layer = WhiteBallLayerIndex;

		ballCollideFirst = false;
		GameManager.Instance.whiteBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameManager.Instance.whiteBall.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		GameManager.Instance.whiteBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
		GameManager.Instance.whiteBall.GetComponent<Rigidbody>().maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
		var trySetBallPos = true;
		var pos = GameUtilsSnk.WhiteBallInitPosSnk;
		while (trySetBallPos)
		{
			trySetBallPos = false; //循环标志

			trySetBallPos = !spawnBallsScript.IfCanMove(0, pos);
			if (!trySetBallPos)
			{
				GameManager.Instance.whiteBall.GetComponent<FakeShadowController>().enabled = true;
				GameManager.Instance.whiteBall.transform.position = pos;
				var handPos = GameManager.Instance.whiteBall.transform.position;
				handPos.z = ballHand.transform.position.z;
				ballHand.transform.position = handPos;
			}
			else
			{
				pos.x = pos.x - 0.1f;
			}
		}

		GameManager.Instance.whiteBall.GetComponent<LockZPosition>()._CanelInvoke();
		GameManager.Instance.whiteBall.GetComponent<LockZPosition>().resetMoveData();

		GameManager.Instance.whiteBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
		GameManager.Instance.whiteBall.GetComponent<SphereCollider>().enabled = true;
		// After 0.02 s the frame buffer is cleared and the ball is marked active and not potted,
		// so the placement counts as a live ball again.
		DOTween.Sequence().AppendInterval(0.02f).AppendCallback(() =>
		{
			multiplayerDataArray.Clear();
			GameManager.Instance.whiteBall.GetComponent<SphereCollider>().center = Vector3.zero;
			GameManager.Instance.whiteBall.GetComponent<LockZPosition>().ballActive = true;
			GameManager.Instance.whiteBall.GetComponent<LockZPosition>().poted = false;
			GameManager.Instance.whiteBall.GetComponent<FakeShadowController>().enabled = true;
		});
	}


	/// <summary>
	/// Does nothing after a white-in-pocket fault, which doHandleFault handles. A ball outside the
	/// second bound is re-placed; one outside only the first bound keeps x and y, has z snapped to
	/// ballPosZ and its motion zeroed.
	/// </summary>
	protected override void checkWhitBallPos()
	{
		if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn()))
		{
			return;
		}

		if (!GameUtils.isBallInTable(gameObject) || !GameUtilsSnk.isBallInTable2(gameObject))
		{
			if (!GameUtilsSnk.isBallInTable2(gameObject))
			{
				GetNewWhiteBallPosition(GameManager.Instance.ballsStriked);
			}
			else
			{
				var pos = transform.position;
				pos.z = GameUtils.ballPosZ;
				transform.position = pos;
				GameManager.Instance.whiteBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
				GameManager.Instance.whiteBall.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				GameManager.Instance.whiteBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
				GameManager.Instance.whiteBall.GetComponent<Rigidbody>().maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
				GameManager.Instance.whiteBall.GetComponent<LockZPosition>().ballActive = true;
				GameManager.Instance.whiteBall.GetComponent<LockZPosition>().poted = false;
				GameManager.Instance.whiteBall.GetComponent<LockZPosition>()._CanelInvoke();
				GameManager.Instance.whiteBall.GetComponent<LockZPosition>().resetMoveData();
			}
		}
	}

	/// <summary>
	/// Returns true only when an offline pve, bonus or lucky shot is a fault, which marks the game
	/// lost. Otherwise it records shot results: no first contact counts as a NullHit fault unless
	/// another fault id is already set, an invalid pot hands over the turn, and the run counter
	/// advances or resets.
	/// </summary>
	protected override bool ifNoWonAndNoLost()
	{
		//----当没人输了或赢了的时候才处理有效回合，连击，和开关线-----
		GameManager.Instance.ballsStriked = true;

		if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault)
		{
			GameManager.Instance.wasFault = true;
			if (GameManager.Instance.faultMessageID == 0)
			{
				//空击分开处理不派发通知
				GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit();
			}
		}

		if (!GameManager.Instance.validPot)
		{
			GameManager.Instance.changeOperater = true;
		}

		if (GameManager.Instance.offlineMode)
		{
			if (((GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode || GameManager.Instance.LuckyMode) && GameManager.Instance.wasFault))
			{
				if (GameManager.Instance.wasFault)
				{
					Log.LogGroup("BelbeVik", "闯关模式击球错误  重新开始");
				}

				if (GameManager.Instance.pveIsOtherPot)
				{
					Log.LogGroup("BelbeVik", "闯关模式进球错误  重新开始");
				}

				GameManager.Instance.iLost = true;
				sendBallHitType();
				return true;
			}

			if ((GameManager.Instance.wasFault || GameManager.Instance.changeOperater))
			{
				if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
				{
					GameManager.Instance.myLink = 0;
				}
			}
			else
			{
				GameManager.Instance.myLink++;
				var effectId = GameBroadcastController.Instance.returnLinkID();
				if (effectId != 0)
				{
					GameBroadcastController.Instance.DispatchEventEffectSelf(effectId, true);
				}
			}
		}
		else
		{
            // Online, a fault clears the run and counts a non-pot; the run grows only on the
            // server side and only for a valid pot.
            if (GameManager.Instance.wasFault)
			{
				GameManager.Instance.myLink = 0;
				GameManager.Instance.myNotPotCount++;
			}
			else if (isServer && GameManager.Instance.validPot)
			{
				GameManager.Instance.myLink++;
				GameManager.Instance.myNotPotCount = 0;
				Log.Info("己方 " + GameManager.Instance.myLink + " 连杆");
				var effectId = GameBroadcastController.Instance.returnLinkID();
				if (effectId != 0)
				{
					GameBroadcastController.Instance.DispatchEventEffectSelf(effectId, true);
				}
			}
		}

		return false;
	}

	public override void setPoted()
	{
	}

	/// <summary>
	/// After the int overload runs, the fault id and buffered frames are cleared so the same fault
	/// is not handled again.
	/// </summary>
	public override void doHandleFault(object data)
	{
		var faultID = ((game_snk_fault_syn_toc)data).Faultid;
		doHandleFault(faultID);
		GameManager.Instance.faultMessageID = 0;
		multiplayerDataArray.Clear();
	}

	/// <summary>
	/// Controllers are shown with guide off and rotation on, and in PVP the white-ball and cue
	/// positions are sent so the other side matches.
	/// </summary>
	protected override void resetAllControllers()
	{
		Log.Info("处理失误才会进来");
		ShowAllControllers(false, true);

		ShotPowerIndicator.playMakeVisible(true);

		if (GameManager.Instance.PVPMode)
		{
			sendWhiteAndCuePos();
		}
	}

	/// <summary>
	/// Only the white-in-pocket fault moves anything: the ball is re-placed and the hand follows.
	/// Every fault resets steps to 0.
	/// </summary>
	public override void doHandleFault(int faultMessageID, bool isShowTips = true, bool isSelf = false)
	{
		if (faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn()))
		{
			GetNewWhiteBallPosition(false);
			var handPos = GameManager.Instance.whiteBall.transform.position;
			handPos.z = ballHand.transform.position.z;
			ballHand.transform.position = handPos;
		}

		steps = 0;
	}

	/// <summary>
	/// Sets validPot for this shot. No pots makes it invalid. A colour target needs exactly one pot
	/// that is not red and matches targetBall. A red target needs every pot to be red. Any other
	/// target needs exactly one pot matching both the target and targetBall. Example: red target,
	/// pots [red, red] is valid; [red, colour] is not.
	/// </summary>
	private void hasValidPot()
	{
		GameManager.Instance.validPot = true;
		if (GameManager.Instance.BallsInPerSteps.Count == 0)
		{
			GameManager.Instance.validPot = false;
			return;
		}

		if (GameUtilsSnk.IsColorBall(Singleton<TableDataSnk>.Instance.TargetID))
		{
			if (GameManager.Instance.BallsInPerSteps.Count > 1)
			{
				GameManager.Instance.validPot = false;
				return;
			}
			else
			{
				if (GameUtilsSnk.IsRedBall(GameManager.Instance.BallsInPerSteps[0])
				    || GameManager.Instance.targetBall == null
				    || GameUtils.BallTagNum(GameManager.Instance.targetBall) != GameManager.Instance.BallsInPerSteps[0])
				{
					GameManager.Instance.validPot = false;
					return;
				}
			}
		}

		if (GameUtilsSnk.IsRedBall(Singleton<TableDataSnk>.Instance.TargetID))
		{
			for (var i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
			{
				if (!GameUtilsSnk.IsRedBall(GameManager.Instance.BallsInPerSteps[i]))
				{
					GameManager.Instance.validPot = false;
					return;
				}
			}
		}

		//目标球是其他球 仅能进一颗额外球
		if (GameUtilsSnk.IsOtherBall(Singleton<TableDataSnk>.Instance.TargetID))
		{
			if (GameManager.Instance.BallsInPerSteps.Count > 1)
			{
				GameManager.Instance.validPot = false;
				return;
			}
			else
			{
				if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[0], Singleton<TableDataSnk>.Instance.TargetID)
				    || GameManager.Instance.targetBall == null
				    || GameUtils.BallTagNum(GameManager.Instance.targetBall) != GameManager.Instance.BallsInPerSteps[0])
				{
					GameManager.Instance.validPot = false;
					return;
				}
			}
		}
	}

	/// <summary>
	/// In AI mode the ball data is sent and AI adjustment removed before scoring.
	/// </summary>
	public override void setTurnOffline(bool showTurnMessage, bool isTimeOut = false)
	{
		GameManager.Instance.IsAiFreeBall = false;
		if (GameManager.Instance.AIMode)
		{
			spawnBallsScript.sendData();
			RemoveAiAdjusement();
		}

		AudioManager.StopUIEffect(SoundID.AICueAdjustment);

		// hasValidPot runs before checkShot, so validPot reflects this shot's pots while the fault
		// and turn flags are worked out.
		hasValidPot();
		checkShot();
		hidePocketButtons();
		gameControllerScript.SetScoreSnk(null);
		getOutBall();
		// The turn logic below is skipped in lucky, pve, teach and pve bonus modes.
		if (!GameManager.Instance.LuckyMode && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.pveBonusMode)
		{
			if (GameManager.Instance.changeOperater || GameManager.Instance.wasFault)
			{
				AudioManager.PlayEffect(SoundID.TURNOTHER);
				// The fault goes to the server only in AI mode, only with a fault id set, and not
				// for a timeout.
				if (GameManager.Instance.AIMode && GameManager.Instance.faultMessageID != 0 && !isTimeOut)
				{
					SendFaultMsg();
				}

				Debug.Log("Fault: " + GameManager.Instance.faultMessageID);
				if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
				{
					if (GameManager.Instance.PracticeMode)
					{
						doHandleFault(GameManager.Instance.faultMessageID);
					}

					if (GameManager.Instance.AIMode)
					{
						var isSelf = gameControllerScript.CurTurn == 1;
						doHandleFault(GameManager.Instance.faultMessageID, true, isSelf);
					}
				}

				// Local two-player play flips turn 1 and 2, resets the run while the game is
				// undecided, and sets the first target for the new side.
				if (!GameManager.Instance.AIMode && !GameManager.Instance.InfiniteMode)
				{
					if (GameManager.Instance.offlinePlayerTurn == 1)
					{
						GameManager.Instance.offlinePlayerTurn = 2;
						if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
						{
							gameControllerScript.resetTimers(2, showTurnMessage);
							GameManager.Instance.myLink = 0;
						}

						offlineChangeTurnTargetBall(true, false);
					}
					else
					{
						GameManager.Instance.offlinePlayerTurn = 1;
						if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
						{
							gameControllerScript.resetTimers(1, showTurnMessage);
							GameManager.Instance.myLink = 0;
						}

						offlineChangeTurnTargetBall(true, true);
					}
				}

				gameControllerScript.SetLet(false);
				// setSnkFun runs after the turn switch, so CheckCanHit tests the new player's
				// target.
				setSnkFun();
			}
			else
			{
				// With no fault and no hand-over the same player continues: the snooker flag is
				// cleared and the target advances with isFirst false.
				Singleton<TableDataSnk>.Instance.IsSnk = false;

				if (!GameManager.Instance.AIMode)
				{
					offlineChangeTurnTargetBall(false, GameManager.Instance.offlinePlayerTurn == 1);
					if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
					{
						gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, false);
						Debug.Log("轮到: " + GameManager.Instance.offlinePlayerTurn);
					}
				}
			}
		}

		// On a server-side fault the recorded pots are dropped, so they are not reported as scored
		// later.
		if (isServer && GameManager.Instance.wasFault && GameManager.Instance.faultMessageID != 0)
		{
			GameManager.Instance.BallsInPerSteps.Clear();
		}

		// AI mode reports the end of the shot with the current step unless the turn ended by
		// timeout.
		if (GameManager.Instance.AIMode && !isTimeOut)
		{
			// 通知服务器击球完毕
			game_snk_ball_stop_req_tos msg = new game_snk_ball_stop_req_tos();
			msg.Step = Singleton<TableData>.Instance.Step;
			NetService.Instance.Send(msg, true);
		}

		setTargetFree();

		showBtn();

		// AI mode calls resetOffline from the change-player handler instead.
		if (!GameManager.Instance.AIMode)
		{
			resetOffline();
		}
	}

	/// <summary>
	/// Only in practice mode: the let passes the turn, resets the run while undecided, sets the
	/// first target for the new side and restarts the timer without a turn message.
	/// </summary>
	public override void setTurnOfflineLet()
	{
		if (GameManager.Instance.PracticeMode)
		{
			AudioManager.PlayEffect(SoundID.TURNOTHER);
			if (GameManager.Instance.offlinePlayerTurn == 1)
			{
				GameManager.Instance.offlinePlayerTurn = 2;
				if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
				{
					GameManager.Instance.myLink = 0;
				}

				offlineChangeTurnTargetBall(true, false);
			}
			else
			{
				GameManager.Instance.offlinePlayerTurn = 1;
				if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
				{
					GameManager.Instance.myLink = 0;
				}

				offlineChangeTurnTargetBall(true, true);
			}

			gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, false);
		}
	}

	/**
	 * 重置最新一样的目标球
	 */
	private void setTargetFree()
	{
		// On the server in practice mode, a pending snooker-fault flag is consumed once: the
		// target is freed and marked for the current side.
		if (isServer && GameManager.Instance.PracticeMode)
		{
			if (Singleton<TableDataSnk>.Instance.IsSnkFault)
			{
				Singleton<TableDataSnk>.Instance.IsSnkFault = false;
				GameUtilsSnk.SetFreeTaget();
				potedBallsGUI.SetTargetBall(Singleton<TableDataSnk>.Instance.TargetID, GameManager.Instance.offlinePlayerTurn == 1);
			}
		}
	}

	/**
	 * 显示提示按钮
	 */
	private void showBtn()
	{
		// Shows the let button for the side to play when that side may let; otherwise both buttons
		// stay as they were.
		if (isServer && GameManager.Instance.PracticeMode)
		{
			if (GameManager.Instance.offlinePlayerTurn == 1)
			{
				if (Singleton<TableDataSnk>.Instance.IsCanLetSelf)
				{
					gameControllerScript.LetBtnSelf.SetActive(true);
					gameControllerScript.LetBtnOpponent.SetActive(false);
				}
			}
			else if (GameManager.Instance.offlinePlayerTurn == 2)
			{
				if (Singleton<TableDataSnk>.Instance.IsCanLetOpponent)
				{
					gameControllerScript.LetBtnOpponent.SetActive(true);
					gameControllerScript.LetBtnSelf.SetActive(false);
				}
			}
		}
	}

	public void ResetLetNum()
	{
	}

	public override void resetOffline()
	{
		base.resetOffline();
	}

	/// <summary>
	/// Sends the same stop request as the AI path in setTurnOffline, tagged with the current step.
	/// </summary>
	protected override void forceSendStop()
	{
		game_snk_ball_stop_req_tos msg = new game_snk_ball_stop_req_tos();
		msg.Step = Singleton<TableData>.Instance.Step;
		NetService.Instance.Send(msg, true);
	}


	/// <summary>
	/// In practice mode, potted balls other than the white (0) and the current target are
	/// respotted, but only those that are other balls, so reds stay down. Networked modes respot
	/// the server's list and then sync; a null list does nothing.
	/// </summary>
	private void getOutBall(List<snk_restatus> ballList = null)
	{
		if (GameManager.Instance.PracticeMode)
		{
			int ballNum = 0;
			for (var i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
			{
				ballNum = GameManager.Instance.BallsInPerSteps[i];
				if (ballNum != 0 && ballNum != Singleton<TableDataSnk>.Instance.TargetID && GameUtilsSnk.IsOtherBall(ballNum))
				{
					spawnBallsScript.GetBallOnTable(ballNum);
				}
			}
		}
		else if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
		{
			if (ballList != null)
			{
				for (var i = 0; i < ballList.Count; i++)
				{
					multiplayerDataArray.Clear();
					spawnBallsScript.GetBallOnTable(ballList[i].Ballid);
				}

				spawnBallsScript.sendData();
			}
		}
	}

	/// <summary>
	/// Practice only. A white-in fault clears both snooker flags. Otherwise IsSnk means no legal
	/// line exists: after a fault it sets IsSnkFault, without a fault IsSnkGetOpponent. When not
	/// snookered, IsSnkFault is cleared, and IsSnkGetOpponent too when there was no fault.
	/// </summary>
	private void setSnkFun()
	{
		if (GameManager.Instance.PracticeMode)
		{
			if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn()))
			{
				Singleton<TableDataSnk>.Instance.IsSnk = false;
				Singleton<TableDataSnk>.Instance.IsSnkFault = false;
				return;
			}

			Singleton<TableDataSnk>.Instance.IsSnk = !CheckCanHit();
			if (Singleton<TableDataSnk>.Instance.IsSnk)
			{
				if (GameManager.Instance.wasFault)
				{
					Singleton<TableDataSnk>.Instance.IsSnkFault = true;
				}
				else
				{
					Singleton<TableDataSnk>.Instance.IsSnkGetOpponent = true;
				}
			}
			else
			{
				Singleton<TableDataSnk>.Instance.IsSnkFault = false;
				if (!GameManager.Instance.wasFault)
				{
					Singleton<TableDataSnk>.Instance.IsSnkGetOpponent = false;
				}
			}
		}
	}

	/// <summary>
	/// Scans active on-table target balls from index 1 and returns on the first line found: direct,
	/// then rotated by plus and minus asin(2r/d), then four corners, then tangents. Example: r 0.1,
	/// d 1 gives asin(0.2), about 11.5°. m_canHitPos is set only for direct and rotated hits, for
	/// aiRotate. Returns false when no target can be reached.
	/// </summary>
	public override bool CheckCanHit(bool ifAll = false)
	{
		bool result = false;
		for (var i = 1; i < GameManager.Instance.balls.Length; i++)
		{
			var ball = GameManager.Instance.balls[i];
			var ballNum = i;
			if (ball.activeSelf && GameUtils.isBallInTable(ball))
			{
				if (GameUtilsSnk.IsTargetBall(ballNum, Singleton<TableDataSnk>.Instance.TargetID))
				{
					RaycastHit hit;
					result = ifCanHit(transform.position, ball.transform.position, out hit, ball.transform);
					if (result)
					{
						result = true;
						m_canHitPos = ball.transform.position;
						return result;
					}
					else
					{
						if (!ifAll)
						{
							var angle = (float)(Math.Asin(radius * 2f / Vector3.Distance(transform.position, ball.transform.position)) * 180.0 / Math.PI);
							var ifChangeAngle = false;
							var tmpPos = Vector3.zero;
							// Tries the positive angle, flips the sign, tries the negative one,
							// then breaks, so at most two rotated aims per ball.
							while (!result)
							{
								tmpPos = rotateRound(ball.transform.position, transform.position, angle);
								result = ifCanHit(transform.position, tmpPos, out hit, ball.transform);
								if (result)
								{
									m_canHitPos = tmpPos;
									return result;
								}

								angle *= -1;
								if (ifChangeAngle)
								{
									break;
								}

								ifChangeAngle = true;
							}

							//四个角点检测
							result = fourAngleCanHit(transform.position, ball.transform.position, radius, out hit, ball.transform);
							if (result)
							{
								return result;
							}
						}

						// With ifAll set, the rotated and corner checks are skipped and only the
						// tangent test runs after a failed direct line.
						result = tangencyCanHit(transform.position, ball.transform.position, radius, out hit, ball.transform, ifAll);
						if (result)
						{
							return result;
						}
					}
				}
			}
		}

		return result;
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// A ball may be aimed at only if it matches the current snooker target.
	/// </summary>
	protected override bool canHitBall(int ballNum)
	{
		return GameUtilsSnk.IsTargetBall(ballNum, Singleton<TableDataSnk>.Instance.TargetID);
	}

	public override void ShowAllControllers(bool isGuide = false, bool isRotate = true)
	{
		base.ShowAllControllers(isGuide, isRotate);
	}


	/// <summary>
	/// Moves the white ball to the first AiAutoMovePos where it fits and some pot is reachable, but
	/// only if that differs from where it is. The collider is off during the move. After 2 s the
	/// cue is disabled and the white position is recorded five times, 0.05 s apart, followed by a
	/// 0.2 s tween. On completion the final position and a limits-hide message go to playback and
	/// the collider returns.
	/// </summary>
	protected override void autoMoveWhiteBall()
	{
		Vector3 whitePos = Vector3.zero;
		bool canPot = false;
		for (var i = 0; i < GameUtilsSnk.AiAutoMovePos.Length; i++)
		{
			whitePos = GameUtilsSnk.AiAutoMovePos[i];
			if (spawnBallsScript.IfCanMove(0, whitePos))
			{
				canPot = aiIfCanHitPot(whitePos);
				if (canPot)
				{
					break;
				}
			}
		}

		// If no candidate allows a pot, whitePos holds the last candidate but canPot is false, so
		// the ball stays put.
		if (canPot && whitePos != GameManager.Instance.whiteBall.transform.position)
		{
			if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
			{
				game_hide_all_controllers_syn_toc gameHideAllControllersSynToc = new game_hide_all_controllers_syn_toc();
				gameHideAllControllersSynToc.Status = 1;
				Singleton<PlayBackData>.Instance.AddMsg(gameHideAllControllersSynToc, nameof(game_hide_all_controllers_syn_toc));
			}

			gameObject.GetComponent<SphereCollider>().enabled = false;
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(2f);
			seq.AppendCallback(() =>
			{
				setCueEnable(false);
				DOTween.Sequence().AppendCallback(() =>
				{
					if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
					{
						game_white_pos_syn_toc pos = new game_white_pos_syn_toc()
						{
							Status = GameUtils.getVec3(transform.position)
						};
						Singleton<PlayBackData>.Instance.AddMsg(pos, nameof(game_white_pos_syn_toc));
					}
				}).AppendInterval(0.05f).SetLoops(5);
			});

			var sequenceWhiteBallAnim = DOTween.To(() => { return transform.position; }, newPos => { transform.position = newPos; }, whitePos, 0.2f);
			seq.Append(sequenceWhiteBallAnim);
			seq.Play().OnComplete(() =>
			{
				if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
				{
					game_white_pos_syn_toc pos = new game_white_pos_syn_toc()
					{
						Status = GameUtils.getVec3(transform.position)
					};
					Singleton<PlayBackData>.Instance.AddMsg(pos, nameof(game_white_pos_syn_toc));
				}

				if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
				{
					game_white_ball_limits_hide_syn_toc gameWhiteBallLimitsHide = new game_white_ball_limits_hide_syn_toc();
					gameWhiteBallLimitsHide.Status = 1;
					Singleton<PlayBackData>.Instance.AddMsg(gameWhiteBallLimitsHide, nameof(game_white_ball_limits_hide_syn_toc));
				}

				gameObject.GetComponent<SphereCollider>().enabled = true;
			});

			// The sequence is stored in SequencesList so that it can be found from GameManager
			// later.
			GameManager.Instance.SequencesList.Add(seq);
		}
	}

	/// <summary>
	/// For each legal, active, on-table ball and each pot, the cue contact point sits (2 - contact
	/// offset)·radius behind the ball, away from the pot. A candidate counts when neither the
	/// ball-to-pot nor the white-to-contact sweep is blocked. Without mIsAiHitBest, two edge points
	/// per pot are tried instead of the centre. Pot tags must be "Pot" followed by an integer for
	/// int.Parse.
	/// </summary>
	private bool aiIfCanHitPot(Vector3 whitePos)
	{
		var result = false;
		var stHitInfos = new List<STHitInfo>();
		for (int i = 1; i < GameManager.Instance.balls.Length; i++)
		{
			GameObject ball = GameManager.Instance.balls[i];
			var ballNum = GameUtils.BallTagNum(ball);
			if (ball.activeSelf == false)
			{
				continue;
			}

			if (!GameUtils.isBallInTable(ball))
			{
				continue;
			}

			if (!canHitBall(ballNum))
			{
				continue;
			}

			for (int j = 0; j < potsList.Length; j++)
			{
				Vector3 potPos;
				var pot = potsList[j];
				int potNum = int.Parse(pot.transform.tag.Replace("Pot", ""));

				var count = 1;
				if (!mIsAiHitBest)
				{
					count = 2;
				}

				for (int k = 0; k < count; k++)
				{
					if (count == 2)
					{
						potPos = GameUtils.getPotAge(potNum, k);
					}
					else
					{
						potPos = pot.transform.position;
					}

					Vector3 ballToPot = new Vector3(potPos.x, potPos.y, ball.transform.position.z) - ball.transform.position;
					ballToPot = ballToPot.normalized;
					Vector3 castPointPos = ballToPot * -1 * (2 - Physics.defaultContactOffset) * radius + ball.transform.position; // 发力点位置
					var distance = Vector3.Distance(new Vector3(potPos.x, potPos.y, ball.transform.position.z), castPointPos);
					RaycastHit hit;
					if (Physics.SphereCast(new Ray(castPointPos, ballToPot), radius, out hit, distance + Physics.defaultContactOffset, layerMask.value))
					{
						continue;
					}

					Vector3 point2Cue = castPointPos - whitePos;
					point2Cue = point2Cue.normalized;
					var ray2Cue = new Ray(whitePos, point2Cue);
					var dis2Cue = Vector3.Distance(castPointPos, whitePos);
					if (Physics.SphereCast(ray2Cue, radius, out hit, dis2Cue - Physics.defaultContactOffset, layerMask.value))
					{
						continue;
					}

					STHitInfo hitData;
					hitData.hitPotNum = potNum;
					hitData.ang = Vector3.Angle(ballToPot, point2Cue);
					hitData.desPos = castPointPos;
					stHitInfos.Add(hitData);
				}
			}
		}

		var minAngle = 180f;
		for (int i = 0; i < stHitInfos.Count; i++)
		{
			if (stHitInfos[i].ang < minAngle)
			{
				minAngle = stHitInfos[i].ang;
			}
		}

		// Vector3.Angle returns 0 to 180, so the result is true whenever any candidate has an
		// angle below 180°.
		if (minAngle < 180f)
		{
			result = true;
		}

		return result;
	}

	private bool aiCheckCanPot2(Vector3 whitePos)
	{
		bool result = false;
		for (float angle = 0f; angle < 360f; angle += 1f)
		{
			result = false;
		}

		return result;
	}

	protected override Vector3 aiFirstRotate()
	{
		return new Vector3(2.343f, -1.21f, -0.24f);
	}

	protected override void AiHandle(bool isGuide = false, bool isRotate = true)
	{
		base.AiHandle(isGuide, isRotate);
	}

	protected override void checkCanPot(bool isGuide = false, bool isRotate = true, bool turnToAi = false)
	{
		base.checkCanPot(isGuide, isRotate, turnToAi);
	}

	/// <summary>
	/// A stored reachable point is used once and cleared; Vector3.zero stands for none, which falls
	/// back to the default AI aim.
	/// </summary>
	protected override void aiRotate()
	{
		if (m_canHitPos != Vector3.zero)
		{
			gameControllerScript.rotateToPoint(m_canHitPos);
			m_canHitPos = Vector3.zero;
		}
		else
		{
			gameControllerScript.rotateToPoint(GameUtils.getAiAimPos());
		}
	}

	/// <summary>
	/// The direction runs from posDetector through the white ball, flattened to z = 0, and a sphere
	/// sweep of up to 20 units finds the first ball. The line is drawn only when that ball is a
	/// legal target, not the white.
	/// </summary>
	protected override void doCheckCanPot()
	{
		Vector3 point2Cue = transform.position - posDetector.transform.position;
		point2Cue.z = 0f;
		point2Cue = point2Cue.normalized;
		Vector3 whitePos = transform.position;
		whitePos.z = -3f;
		ray.origin = transform.position;
		ray.direction = point2Cue;
		var isHit = Physics.SphereCast(ray, radius, out hitInfo, 20f, layerMask.value);
		if (isHit && hitInfo.transform.tag.Contains("Ball"))
		{
			if (hitInfo.transform.tag.Equals("WhiteBall"))
			{
				return;
			}

			var ballID = GameUtils.BallTagNum(hitInfo.transform);
			if (ballID != 0 && GameUtilsSnk.IsTargetBall(ballID, Singleton<TableDataSnk>.Instance.TargetID))
			{
				drawLineEx(whitePos, hitInfo.transform.gameObject, 0, point2Cue);
			}
		}
	}

	/// <summary>
	/// Maps the goal type to both TargetID and PreTargetID; an unmatched type leaves both
	/// unchanged, but the target marker is still refreshed for the given side.
	/// </summary>
	private void changeTurnTargetBall(bool isSelf, SNK_GOAL_TYPE goalType)
	{
		if (goalType == SNK_GOAL_TYPE.SNKGoalTypeRedBall)
		{
			Singleton<TableDataSnk>.Instance.TargetID = GameUtilsSnk.ReturnRedBallID();
			Singleton<TableDataSnk>.Instance.PreTargetID = GameUtilsSnk.ReturnRedBallID();
		}
		else if (goalType == SNK_GOAL_TYPE.SNKGoalTypeColorBall)
		{
			Singleton<TableDataSnk>.Instance.TargetID = GameUtilsSnk.ReturnColorBallID();
			Singleton<TableDataSnk>.Instance.PreTargetID = GameUtilsSnk.ReturnColorBallID();
		}
		else if (goalType == SNK_GOAL_TYPE.SNKGoalTypeBall)
		{
			Singleton<TableDataSnk>.Instance.TargetID = spawnBallsScript.MinBallID();
			Singleton<TableDataSnk>.Instance.PreTargetID = spawnBallsScript.MinBallID();
		}
		else if (goalType == SNK_GOAL_TYPE.SNKGolTypeFreeBall)
		{
			Singleton<TableDataSnk>.Instance.TargetID = GameUtilsSnk.ReturnFreeBallID();
			Singleton<TableDataSnk>.Instance.PreTargetID = GameUtilsSnk.ReturnFreeBallID();
		}

		potedBallsGUI.SetTargetBall(Singleton<TableDataSnk>.Instance.TargetID, isSelf);
	}

	/// <summary>
	/// Sends nothing itself: it clears the run after a fault and empties ballHitType for the next
	/// shot.
	/// </summary>
	protected override void sendBallHitType()
	{
		if (GameManager.Instance.wasFault)
		{
			GameManager.Instance.myLink = 0;
		}

		GameManager.Instance.ballHitType.Clear();
	}

	/// <summary>
	/// Sends the current fault id with the score from gameControllerScript.GetFaultScore.
	/// </summary>
	public override void SendFaultMsg()
	{
		game_snk_fault_syn_tos msg = new game_snk_fault_syn_tos();
		msg.Faultid = GameManager.Instance.faultMessageID;
		msg.FaultScore = gameControllerScript.GetFaultScore();
		NetService.Instance.Send(msg, true);
	}
}
