/*
 * Extends CueControllerSnk to apply game-server events and to run the offline turn logic after a
 * shot. OnEvent handles the four events added in addEventListener plus many inherited IDs; a case
 * that returns is handled only here, while cases that break and IDs not listed fall through to
 * base.OnEvent. Frame events add Vector3 arrays to multiplayerDataArray and lock the cue once
 * enough frames have arrived. Turn-change and yield events choose the new target through
 * changeTurnTargetBall and give the turn to one seat. Offline, setTurnOffline runs hasValidPot,
 * then checkShot and ifNoWonAndNoLost, then passes or keeps the turn; GetNewWhiteBallPosition,
 * setMoveScope and CheckCanHit place, limit and test the white ball.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameMain;
using Google.Protobuf;
using QualeZo;
using UnityEngine;

public class CueControllerWatchSnk : CueControllerSnk
{
    /// <summary>
    /// Adds four events on top of the base registrations; removeEventListener has to drop the same
    /// four, or OnEvent stays subscribed after the base listeners are removed.
    /// </summary>
    protected override void addEventListener()
    {
        EventEngine.Instance.AddEventListener(EventID.GAME_YIELD_BALLS, OnEvent);
        EventEngine.Instance.AddEventListener(EventID.SNM_BREAK_SAVE_NOTIFY, OnEvent);
        EventEngine.Instance.AddEventListener(EventID.SNM_SCORE_NUM_BACK_CHECK_SNK, OnEvent);
        EventEngine.Instance.AddEventListener(EventID.SELF_POWER_DIR_SYN, OnEvent);
        base.addEventListener();
    }

    /// <summary>
    /// Removes the same four events that addEventListener registered, then lets the base class
    /// remove its own.
    /// </summary>
    protected override void removeEventListener()
    {
        EventEngine.Instance.RemoveEventListener(EventID.GAME_YIELD_BALLS, OnEvent);
        EventEngine.Instance.RemoveEventListener(EventID.SNM_BREAK_SAVE_NOTIFY, OnEvent);
        EventEngine.Instance.RemoveEventListener(EventID.SNM_SCORE_NUM_BACK_CHECK_SNK, OnEvent);
        EventEngine.Instance.RemoveEventListener(EventID.SELF_POWER_DIR_SYN, OnEvent);
        base.removeEventListener();
    }

    /// <summary>
    /// Dispatches on the EventID. A case that returns is handled only here. GAME_RESULT and
    /// SELF_POWER_DIR_SYN break out of the switch, and any ID not listed falls out of it, so those
    /// IDs also reach base.OnEvent at the end.
    /// </summary>
    protected override void OnEvent(object nEventID, object content)
    {
        var eventId = (EventID)nEventID;
        switch (eventId)
        {
            case EventID.GAME_SNK_BALL_STATUS_SYN:
            {
                hideLoseIcon();
                var itemResp = (game_snk_ball_status_syn_toc)content;
                // Each status entry becomes one Vector3, and the whole array is added to
                // multiplayerDataArray as one entry, so the queue holds one array per message.
                var frame = new Vector3[itemResp.Status.Count];
                for (int i = 0; i < itemResp.Status.Count; i++)
                {
                    frame[i] = GameUtils.getVector3(itemResp.Status[i]);
                }
                // The cue is locked only once enough frames have arrived, normally the fourth.
                // When multiFirstSteps.x is between 1 and 9, the first frame locks it at once
                // (maxTimes = 0).
                int maxTimes = 4;
                counterFixPositionMulti++;
                if (multiFirstSteps.x > 0 && multiFirstSteps.x <10 && counterFixPositionMulti == 1)
                {
                    maxTimes = 0;
                }
                // When maxTimes stays 4, messages 1 to 3 only queue data and the fourth sets
                // waitForShotOpponentTurn and hides the cue and aim line. Once the flag is true,
                // later messages skip this block and are only queued, until
                // GAME_SNK_FIRST_POWER_DIR_SYN or InitCueEnable sets it again.
                if (!waitForShotOpponentTurn && counterFixPositionMulti >= maxTimes)
                {
                    waitForShotOpponentTurn = true;
                    setCueEnable(false);
                    targetLine.SetActive(false);
                }
                multiplayerDataArray.Add(frame);
                return;
            }
            // Stores the five leading vectors of the first shot. With fewer than five entries it
            // only logs and keeps the previous values, including the old multiFirstSteps, but the
            // reset below still runs.
            case EventID.GAME_SNK_FIRST_POWER_DIR_SYN:
                hideLoseIcon();
                var firstPower = (game_snk_first_power_dir_syn_toc)content;
                if (firstPower.Status.Count >= 5)
                {
                    multiFirstShotQue = GameUtils.getVector3(firstPower.Status[0]);
                    multiFirstShotPower = GameUtils.getVector3(firstPower.Status[1]);
                    multiFirstShotDirection = GameUtils.getVector3(firstPower.Status[2]);
                    multiFirstShotRotationErler = GameUtils.getVector3(firstPower.Status[3]);
                    // multiFirstSteps.x is the value the two frame handlers test to decide whether
                    // their first message locks the cue straight away.
                    multiFirstSteps = GameUtils.getVector3(firstPower.Status[4]);
                }
                else
                {
                    Debug.Log("桌球数据有问题");
                }
                
                // Counting restarts here, so the next frame message is counter 1. Both queues are
                // emptied, and the cue is locked before any frames arrive, so those frames find
                // waitForShotOpponentTurn already true.
                counterFixPositionMulti = 0;
                waitForShotOpponentTurn = true;
                firstShotDone = false;
                multiplayerDataArray.Clear();
                multiplayerBallActive.Clear();
                setCueEnable(false);
                targetLine.SetActive(false);
                // Only the side with isServer set releases the power indicator through MouseUp.
                if (isServer)
                {
                    ShotPowerIndicator.MouseUp();
                }
                return;

            // Applies a server turn change. It clears the fault score and revives the listed
            // balls, refreshes scores, streak, lead and fault messages, and handles a pending
            // SaveIfAddMatch. It then sets the target and the turn for whichever seat OperateId
            // names, with the AI branch and the PVP/friend branch kept separate.
            case EventID.SNK_CHANGE_PLAYER_NOTIFY:
                var changeNotify = (game_snk_change_player_notify)content;
                // A GoalType of 3 adds a warning tip whose sprite is the one potedBallsGUI returns
                // for spawnBallsScript.MinBallID().
                if (changeNotify.GoalType == 3)
                {
                    var sprites = new List<Sprite>();
                    sprites.Add(potedBallsGUI.ReturnPotedBall(spawnBallsScript.MinBallID()));
                    GameBroadcastController.Instance.AddWarnTip(false, 8, 3, false, 3f, PanelID.TableCtrl, sprites);
                }
                TableDataSnk.Instance.ResetFaultScore();
                // Outside PracticeMode, getOutBall puts each ReviveBall ID back on the table. In
                // AI, PVP and friend modes it also clears multiplayerDataArray and calls sendData
                // once.
                getOutBall(changeNotify.ReviveBall.ToList());

                gameControllerScript.SetScoreSnk(TableDataSnk.Instance.scoreList);
                gameControllerScript.UpdateSurplusScore(TableDataSnk.Instance.SurplusScore);

                showLinkScore(changeNotify.SeriesInScore);
                showSurpassScore();
                showPreFaultMsg();
                // The potted message appears only when this step recorded balls and none of them
                // is 0. BallsInPerSteps is cleared afterwards so the next notify does not repeat
                // it. For example [3, 5] is shown, while [0, 3] or an empty list is not.
                if (GameManager.Instance.BallsInPerSteps.Count > 0 && GameManager.Instance.BallsInPerSteps.IndexOf(0) < 0)
                {
                    var pottedBalls = new List<int>();
                    pottedBalls.AddRange(GameManager.Instance.BallsInPerSteps);
                    GameBroadcastController.Instance.ShowMessage(EBroadcastMessage.HITINSCORE, new object[] { pottedBalls, TableDataSnk.Instance.OffsetScore });
                    GameManager.Instance.BallsInPerSteps.Clear();
                }

                // SaveIfAddMatch is set by SNM_BREAK_SAVE_NOTIFY and used once here. The flag is
                // cleared, the white ball is placed again with the hand moved onto it, and the
                // ball that GameUtilsSnk.ReturnBlackBallID gives is put back through getOutBall.
                if (TableDataSnk.Instance.SaveIfAddMatch)
                {
                    GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SNKADDMATCH);
                    TableDataSnk.Instance.SaveIfAddMatch = false;
                    GetNewWhiteBallPosition(false);
                    // The hand takes only the white ball's x and y and keeps its own z.
                    Vector3 pos=GameManager.Instance.whiteBall.transform.position;
                    pos.z = ballHand.transform.position.z;
                    ballHand.transform.position =pos;
                    
                    if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                    {
                        showHand();
                    }
                    var lastBalls = new List<snk_restatus>();
                    var blackBall = new snk_restatus();
                    blackBall.Ballid = GameUtilsSnk.ReturnBlackBallID();
                    lastBalls.Add(blackBall);
                    getOutBall(lastBalls);
                }
                
                // In AIMode the server's OperateId is copied into offlinePlayerTurn, 1 for this
                // seat and 2 for the other, so the offline turn code and resetTimers use the same
                // player number.
                if (GameManager.Instance.AIMode)
                {
                    if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                    {
                        gameControllerScript.SetLet(TableDataSnk.Instance.IsCanLetSelf);
                        gameControllerScript.SetGiveUp(TableDataSnk.Instance.IsCanGiveUpSelf);
                        {
                            // myLink is set to zero on faults and increased on valid pots (see
                            // ifNoWonAndNoLost and checkShot), so SELFSTART plays only when this
                            // seat has no running count.
                            if (GameManager.Instance.myLink == 0)
                            {
                                GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART);
                            }
                            
                            changeTurnTargetBall(true, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
                            GameManager.Instance.offlinePlayerTurn = 1;
                            // Timers restart only while neither iWon nor iLost is set, so a
                            // finished game starts no new countdown.
                            if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                            {
                                gameControllerScript.resetTimers(1, true);
                            }
                            // The white ball is placed again when this controller's object is
                            // inactive, or when either GameUtilsSnk.isBallInTable2 or
                            // GameUtils.isBallInTable fails for it.
                            if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall)||!GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                            {
                                GetNewWhiteBallPosition(true);
                            }

                            // WhiteFree only calls showHand, which sets hasCueInHand. The hand
                            // object is not moved here.
                            if (changeNotify.WhiteFree)
                            {
                                showHand();
                            }
                        }
                    }
                    else
                    {
                        gameControllerScript.SetLet(false);
                        gameControllerScript.SetGiveUp(false);

                        changeTurnTargetBall(false, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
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
                    if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                    {
                        gameControllerScript.SetLet(TableDataSnk.Instance.IsCanLetSelf);
                        gameControllerScript.SetGiveUp(TableDataSnk.Instance.IsCanGiveUpSelf);
                        changeTurnTargetBall(true, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
                        if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall) ||
                            !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                        {
                            GetNewWhiteBallPosition(true);
                        }

                        // The turn sound plays on one side only: here on the non-server side, and
                        // in the opponent branch below on the server side.
                        if (!isServer)
                        {
                            GameMain.AudioManager.PlayEffect(SoundID.SNOOKER_EFFECT_2);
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

                        changeTurnTargetBall(false, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
                        if (!gameObject.activeSelf || !GameUtilsSnk.isBallInTable2(GameManager.Instance.whiteBall)||!GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                        {
                            GetNewWhiteBallPosition(true);
                        }
                        if (isServer)
                        {
                            GameMain.AudioManager.PlayEffect(SoundID.SNOOKER_EFFECT_2);
                        }
                        if (GameManager.Instance.isReplay)
                        {
                            Invoke("_setOtherTurn", 0.1f);
                        }
                        else
                        {
                            StartCoroutine(setOpponentTurn());
                        }
                    }
                }

                GameBroadcastController.Instance.ShowWarnTipOnChange();
                return;

            // Hides the connection-lost and lose icons. The white ball is placed again only if
            // this object is inactive. The cue rotation from content is then restored in a
            // coroutine, so it ends after this handler returns.
            case EventID.RESET_BALL_POSITION_SWL:
                connLostIcon.SetActive(false);
                hideLoseIcon();
                if (!gameObject.activeSelf)
                {
                    GetNewWhiteBallPosition(true);
                }

                StartCoroutine(resetCueRotation(content));
                return;

            // Applies a yield. The hand and the let and give-up buttons are hidden, Step and
            // OperateId are taken from the message, and every ball is rebuilt from Status and
            // PotNum. The turn is then handed over as in SNK_CHANGE_PLAYER_NOTIFY, but with the
            // goal type carried in this message and with no white-ball check.
            case EventID.GAME_YIELD_BALLS:
                HideHand();
                gameControllerScript.SetLet(false);
                gameControllerScript.SetGiveUp(false);
                var yieldBall = (game_snk_yield_ball_toc)content;
                // Step and OperateId are written before any seat comparison below, because those
                // comparisons decide who gets the tip and the turn.
                TableData.Instance.Step = yieldBall.Step;
                TableData.Instance.OperateId = yieldBall.HitPos;
                spawnBallsScript.ResetAllBalls(yieldBall.Status.ToList(), yieldBall.PotNum.ToList());
                GameMain.AudioManager.PlayEffect(SoundID.SNOOKER_EFFECT_2);

                if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                {
                    // Only the seat that now operates gets the warning tip.
                    GameBroadcastController.Instance.AddWarnTip(true, 9,3);
                }

                if (GameManager.Instance.AIMode)
                {
                    if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                    {
                        changeTurnTargetBall(true,(SNK_GOAL_TYPE)yieldBall.GoalType);
                        GameManager.Instance.offlinePlayerTurn = 1;
                        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        {
                            gameControllerScript.resetTimers(1, true);
                        }
                    }
                    else
                    {
                        changeTurnTargetBall(false, (SNK_GOAL_TYPE)yieldBall.GoalType);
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
                    if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                    {
                        changeTurnTargetBall(true, (SNK_GOAL_TYPE)yieldBall.GoalType);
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
                        changeTurnTargetBall(false, (SNK_GOAL_TYPE)yieldBall.GoalType);
                        if (GameManager.Instance.isReplay)
                        {
                            Invoke("_setOtherTurn", 0.1f);
                        }
                        else
                        {
                            StartCoroutine(setOpponentTurn());
                        }
                    }
                }

                return;

            // Only raises the flag. SNK_CHANGE_PLAYER_NOTIFY acts on it and clears it.
            case EventID.SNM_BREAK_SAVE_NOTIFY:
                TableDataSnk.Instance.SaveIfAddMatch = true;
                return;

            // The potted state can only be compared once every ball has stopped. A message that
            // arrives while balls move is logged and dropped without a replay request.
            case EventID.GAME_SYNC_POTED:
                if (!spawnBallsScript.allBallStop())
                {
                    Log.Warning("game_sync_poted_toc allBallStop = false");
                    return;
                }

                bool isRight = true;
                game_sync_poted_toc syncPoted = content as game_sync_poted_toc;
                // When PotNum has a different length from balls, nothing is compared and isRight
                // stays true, so no replay is requested.
                if (syncPoted.PotNum.Count == GameManager.Instance.balls.Length)
                {
                    // Starts at index 1, so balls[0] is never compared; empty slots in balls are
                    // skipped.
                    for (int i = 1; i < GameManager.Instance.balls.Length; i++)
                    {
                        GameObject go = GameManager.Instance.balls[i];
                        if (go != null)
                        {
                            LockZPosition script = go.GetComponent<LockZPosition>();
                            if (syncPoted.PotNum[i] != script.potedNum)
                            {
                                Log.Error("game_sync_poted_toc ball = " + i);
                                Log.Error("game_sync_poted_toc server = " + syncPoted.PotNum[i]);
                                Log.Error("game_sync_poted_toc ball = " + script.potedNum);
                                isRight = false;
                                // A ball with a mismatched pot number is logged and skipped, and
                                // the loop goes on so all mismatches are logged before one
                                // sendReplay.
                                continue;
                            }

                            // The pot numbers agree at this point; an active ball whose server
                            // value is not -1 has LockZPosition.MovePosition called.
                            if (syncPoted.PotNum[i] != -1 && go.activeSelf)
                            {
                                go.GetComponent<LockZPosition>().MovePosition();
                            }

                            // A server value of -1 for a ball that is inactive here also counts as
                            // a mismatch. For example, PotNum[4] = -1 while balls[4] is hidden
                            // sets isRight to false and leads to sendReplay.
                            if (syncPoted.PotNum[i] == -1 && !go.activeSelf)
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

                return;

            // Revives the listed balls, then sets the target again from the stored GoalType,
            // marked for self when this seat operates and for the opponent otherwise.
            case EventID.SNM_SCORE_NUM_BACK_CHECK_SNK:
                game_snk_check_snk_notify checkSnk = (game_snk_check_snk_notify)content;
                getOutBall(checkSnk.ReviveBall.ToList());
                if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                {
                    changeTurnTargetBall(true, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
                }
                else
                {
                    changeTurnTargetBall(false, (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
                }
                return;

            // Copies ThisScore into a new list for the score display and sets the remaining score
            // to 0. It then breaks, so base.OnEvent also handles GAME_RESULT.
            case EventID.GAME_RESULT:
                List<int> scoreList = new List<int>();
                foreach (var score in TableData.Instance.GameResult.ThisScore) {
                    scoreList.Add(score);
                }
                
                gameControllerScript.SetScoreSnk(scoreList);
                gameControllerScript.UpdateSurplusScore(0);
                break;

            // A timeout for another seat shows the connection-lost icon and the MaintainTip panel
            // and hides the disconnect notice, except in AIMode, where it is ignored. A timeout
            // for this seat does nothing here.
            case EventID.STOP_BALL_TIMEOUT_NOTIFY:
            {
                game_stop_ball_timeout_notify timeoutNotify = (game_stop_ball_timeout_notify)content;
                if (timeoutNotify.Pos != TableData.Instance.getMySeatId())
                {
                    if (GameManager.Instance.AIMode)
                    {
                        return;
                    }

                    Log.Warning("掉线处理2");
                    connLostIcon.SetActive(true);
                    UIManager.Instance.ShowPanel(PanelID.MaintainTip);
                    GameBroadcastController.Instance.HideDisConnect();
                }
                return;
            }
            // Counts and locks like GAME_SNK_BALL_STATUS_SYN and shares the same counter, but it
            // breaks instead of returning, so base.OnEvent also receives SELF_POWER_DIR_SYN.
            case EventID.SELF_POWER_DIR_SYN:
            {
                hideLoseIcon();
                var itemResp = (game_self_power_dir_syn_toc)content;
                var multiDataArray = new Vector3[itemResp.Status.Count];
                for (int i = 0; i < itemResp.Status.Count; i++)
                {
                    multiDataArray[i] = GameUtils.getVector3(itemResp.Status[i]);
                }
                
                counterFixPositionMulti++;
                int maxTimes = 4;
                if (multiFirstSteps.x > 0 && multiFirstSteps.x <10 && counterFixPositionMulti == 1)
                {
                    maxTimes = 0;
                }
                if (!waitForShotOpponentTurn && counterFixPositionMulti >= maxTimes)
                {
                    waitForShotOpponentTurn = true;
                    setCueEnable(false);
                    targetLine.SetActive(false);
                }
                multiplayerDataArray.Add(multiDataArray);
                break;
            }
            // Moves this ball, and the cue's x and y, to the synced position only when its z is
            // approximately -0.24; any other z drops the message. Frames queued before the move
            // are cleared.
            case EventID.WHITE_BALL_POS_SYN:
            {
                var itemResp = (game_white_pos_syn_toc)content;
                Vector3 whitePos = new Vector3
                {
                    x = itemResp.Status.X,
                    y = itemResp.Status.Y,
                    z = itemResp.Status.Z
                };
                if (!GameUtils.Approximately(whitePos.z, -0.24f))
                {
                    return;
                }
                transform.position = whitePos;
                multiplayerDataArray.Clear();
                var cuepos = cue.transform.position;
                cuepos.x = whitePos.x;
                cuepos.y = whitePos.y;
                cue.transform.position = cuepos;
                return;
            }
            case EventID.FORCE_SEND_LACK_INDEX:
                HideAllControllers();
                return;
            // Opponent frames lock the cue on the first message, without counting, and are then
            // queued like the other frame events.
            case EventID.OTHER_POWER_DIR_SYN:
            {
                var itemResp = (game_opponent_power_dir_syn_toc)content;
                var otherDataArray = new Vector3[itemResp.Status.Count];
                for (int i = 0; i < itemResp.Status.Count; i++)
                {
                    otherDataArray[i] = GameUtils.getVector3(itemResp.Status[i]);
                }
                if (!waitForShotOpponentTurn)
                {
                    waitForShotOpponentTurn = true;
                    setCueEnable(false);
                    targetLine.SetActive(false);
                }
                multiplayerDataArray.Add(otherDataArray);
                return;
            }
            // On this seat's broadcast shot the cue renderer, aim line and hand are hidden,
            // whiteBallLimits is shown and every controller is hidden. The enabled and activeSelf
            // checks only skip writes that would change nothing.
            case EventID.SELF_SHOT_BALL_BROADCAST:
                if (cue.GetComponent<Renderer>().enabled)
                {
                    cue.GetComponent<Renderer>().enabled = false;
                }
                if (targetLine.gameObject.activeSelf)
                {
                    targetLine.gameObject.SetActive(false);
                }
                HideHand();
                whiteBallLimits.SetActive(true);
                HideAllControllers();
                return;

            // Like RESET_BALL_POSITION_SWL, but the cue is placed at once through resetCuePosition
            // and the icons are left as they are.
            case EventID.RESET_BALL_POSITION:
                if (!gameObject.activeSelf)
                {
                    GetNewWhiteBallPosition(true);
                }

                resetCuePosition(content);
                return;

            // The spin goes to SpinController2 only when Y is -999 and Z equals Y; any other pair
            // goes to SpinController. For example (0.1, -999, -999) uses SpinController2, while
            // (0.1, -999, 0) uses SpinController.
            case EventID.SELF_SYC_SPIN:
            {
                var itemResp = (game_spin_pos_syn_toc)content;
                var spin = itemResp.Status;
                if (spin.Y == -999 && spin.Y == spin.Z)
                {
                    cueSpinObject.GetComponent<SpinController2>()
                        .changePositionOpponent(GameUtils.getVector3(itemResp.Status));
                }
                else
                {
                    cueSpinObject.GetComponent<SpinController>()
                        .changePositionOpponent(GameUtils.getVector3(itemResp.Status));
                }

                return;
            }
            case EventID.UPDATE_BALL_TYPE:
            {
                var itemResp = (game_check_ball_types_syn_toc)content;
                Log.Info("更新分球");
                checkBallsTypes(false, false, itemResp.Status);
                return;
            }
            // Status indexes calledPockets directly, so it has to lie within that array. Pockets 1
            // and 4 get the half sprite and every other pocket gets the full sprite; the pocket
            // buttons are then hidden.
            case EventID.UPDATE_POCKET:
            {
                var itemResp = (game_call_pot_syn_toc)content;
                calledPockets[itemResp.Status].SetActive(true);
                if (itemResp.Status == 1 || itemResp.Status == 4)
                {
                    calledPockets[itemResp.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketHalf;
                }
                else
                {
                    calledPockets[itemResp.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketFull;
                }

                hidePocketButtons();
                return;
            }
            // Both reset-white button events are swallowed here, so base.OnEvent never receives
            // them.
            case EventID.RESET_WHITE_CLICK_CANELBTN:
            case EventID.RESET_WHITE_CLICK_LETBTN:
                return;
        }

        // Reached by the two cases that break and by every EventID that no case above lists.
        base.OnEvent(nEventID, content);
    }

    /// <summary>
    /// Shows each queued fault ID again as a broadcast message with OffsetScore, matched against
    /// five known IDs; an ID matching none of them shows nothing. The queue is then cleared, so
    /// each fault is shown once. An empty queue is left untouched.
    /// </summary>
    private void showPreFaultMsg()
    {
        if (TableDataSnk.Instance.FaultMsg.Count > 0)
        {
            for (var i = 0; i < TableDataSnk.Instance.FaultMsg.Count; i++)
            {
                if (TableDataSnk.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.NullHit(false)))
                {
                    GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.NullHit(false), new object[] { TableDataSnk.Instance.OffsetScore });
                }
                else if (TableDataSnk.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.HitError(false)))
                {
                    GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.HitError(false), new object[] { TableDataSnk.Instance.OffsetScore });

                }
                else if (TableDataSnk.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
                {
                    GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.WhiteBallIn(false), new object[] { TableDataSnk.Instance.OffsetScore });

                }
                else if (TableDataSnk.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.ConHitRedScore()))
                {
                    GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.ConHitRedScore(), new object[] { TableDataSnk.Instance.OffsetScore });

                }
                else if (TableDataSnk.Instance.FaultMsg[i].Equals(GameBroadcastController.Instance.ErrorBallIn()))
                {
                    GameBroadcastController.Instance.ShowMessage(GameBroadcastController.Instance.ErrorBallIn(), new object[] { TableDataSnk.Instance.OffsetScore });
                }
            }
            TableDataSnk.Instance.FaultMsg.Clear();
        }
    }

    /// <summary>
    /// Plays the lead effect once when the score gap exceeds SurplusScore, and is armed again only
    /// after the gap falls back. For example, self 60, opponent 20, SurplusScore 35: the gap of 40
    /// is above 35 and ControlSurpassShow is false, so SURPASSSELF1 plays and the flag is set.
    /// Later calls stay silent until the gap is at most 35.
    /// </summary>
    private void showSurpassScore()
    {
        int score = TableDataSnk.Instance.SelfSnkScore - TableDataSnk.Instance.OpponentSnkScore;
        if (Math.Abs(score) > TableDataSnk.Instance.SurplusScore)
        {
            if (TableDataSnk.Instance.ControlSurpassShow)
            {
                return;
            }

            TableDataSnk.Instance.ControlSurpassShow = true;
            GameBroadcastController.Instance.DispatchEventEffectSelf(
                score > 0 ? EBroadcastEffect.SURPASSSELF1 : EBroadcastEffect.SURPASSOTHER1);
            return;
        }

        TableDataSnk.Instance.ControlSurpassShow = false;
    }

    /// <summary>
    /// Always stores the run score, but plays SNKLINK only when the score is above 0.
    /// </summary>
    void showLinkScore(int score)
    {
        TableDataSnk.Instance.LinkScore = score;
        if (score > 0)
        {
            GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SNKLINK);
        }
    }

    /// <summary>
    /// Sets the target again for whichever seat operates before the base replay reset runs.
    /// </summary>
    protected override void resetReplay()
    {
        changeTurnTargetBall(
            TableData.Instance.OperateId == TableData.Instance.getMySeatId(), (SNK_GOAL_TYPE)TableDataSnk.Instance.GoalType);
        base.resetReplay();
    }

    protected override void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos)
    {
    }

    /// <summary>
    /// Applies the mode scale and start position from GameUtilsSnk to this ball.
    /// </summary>
    protected override void SetWhiteBallScale()
    {
        
        transform.localScale = Vector3.one * GameUtilsSnk.SnkModeScale;
        transform.position = GameUtilsSnk.WhiteBallInitPosSnk;
    }

    /// <summary>
    /// potsList and pots are placed from GameUtilsSnk arrays read by the same index, so each of
    /// those arrays needs at least as many entries as the list it feeds.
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
    /// 处理花式球时白球可拖动范围
    /// </summary>
    /// <param name="pos_move"></param>
    /// <param name="newX"></param>
    /// <param name="newY"></param>
    protected override void setMoveScope(Vector3 pos_move, out float newX, out float newY)
    {
        // While a strike or a drag is allowed and limiteBallFree is off, the ball is limited to
        // the table rectangle, axis by axis. For example, an x past tableTopX becomes tableTopX
        // and a y below tableLeftY becomes tableLeftY. This path returns before the circle limit
        // below.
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

        // Otherwise the ball is kept within MoveRadius of SnkCoffeeBallPos. Inside that distance
        // it stays where it is; outside, it is pulled back along the line to the centre. For
        // example, with centre (0,0), radius 1 and pos (3,4) at equal z, the distance is 5 and the
        // new point is (0.6, 0.8).
        var distance = Vector3.Distance(pos_move, GameUtilsSnk.SnkCoffeeBallPos);
        if (distance <= GameUtilsSnk.MoveRadius)
        {
            newX = pos_move.x;
            newY = pos_move.y;
        }
        else
        {
            newX = (pos_move.x - GameUtilsSnk.SnkCoffeeBallPos.x) * GameUtilsSnk.MoveRadius / distance +
                   GameUtilsSnk.SnkCoffeeBallPos.x;
            newY = (pos_move.y - GameUtilsSnk.SnkCoffeeBallPos.y) * GameUtilsSnk.MoveRadius / distance +
                   GameUtilsSnk.SnkCoffeeBallPos.y;
        }

        // In the circle case y is then capped at tableDividinglineY, so a point inside the circle
        // but past that line still stops on it.
        if (newY >= GameUtils.tableDividinglineY)
        {
            newY = GameUtils.tableDividinglineY;
        }
    }

    /// <summary>
    /// A fault sets the streak counter myLink to zero; ballHitType is emptied on every call.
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
    /// With isFirst, SetTarget(true) runs and the target is marked for self or opponent. Without
    /// it, SetTarget(false) runs and isSelf is passed through. setTurnOffline uses isFirst when the
    /// turn passes and false when the same player continues.
    /// </summary>
    protected override void offlineChangeTurnTargetBall(bool isFirst, bool isSelf)
    {
        if (isFirst)
        {
            if (!isSelf)
            {
                GameUtilsSnk.SetTarget(true);
                potedBallsGUI.SetTargetBall(TableDataSnk.Instance.TargetID, false);
                return;
            }

            GameUtilsSnk.SetTarget(true);
            potedBallsGUI.SetTargetBall(TableDataSnk.Instance.TargetID, true);
            return;
        }

        GameUtilsSnk.SetTarget(false);
        potedBallsGUI.SetTargetBall(TableDataSnk.Instance.TargetID, isSelf);
    }

    /// <summary>
    /// Reads hitInfo from the latest aim cast. For a legal target, the guide lines and circle show
    /// only when powerDistance reaches hitInfo.distance, and LevelAim 1 hides lineRenderer_2. For
    /// any other ball, the wrongBall marker sits radius in front of it on z, ballCollideFirst is
    /// set and both guide lines are hidden.
    /// </summary>
    protected override void setTargetStatu(int ballNumber, Vector3 linePos,float powerDistance,Vector3 dir)
    {
        if (GameUtilsSnk.IsTargetBall(ballNumber, TableDataSnk.Instance.TargetID))
        {
            drawLine(linePos,hitInfo.transform.gameObject, powerDistance-hitInfo.distance, dir);
            lineRenderer_2.gameObject.SetActive(powerDistance >= hitInfo.distance);
            lineRenderer_3.gameObject.SetActive(powerDistance >= hitInfo.distance);
            if (curCueConfig != null && curCueConfig.LevelAim == 1)
            {
                lineRenderer_2.gameObject.SetActive(false);
            }
            circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
        }
        else
        {
            wrongBall.SetActive(powerDistance >= hitInfo.distance);
            wrongBall.transform.position = hitInfo.transform.position + new Vector3(0, 0, -radius);
            circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
            ballCollideFirst = true;
            lineRenderer_2.gameObject.SetActive(false);
            lineRenderer_3.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops the white ball, marks it free for placement through limiteBallFree, and freezes its z,
    /// then searches for a free spot starting at WhiteBallInitPosSnk.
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
        

        var isCanMove = true;
        var pos = GameUtilsSnk.WhiteBallInitPosSnk;
        
        // Steps 0.1 toward negative x until IfCanMove accepts the spot, then moves the ball and
        // the hand there. For example, if the start and the first step are both blocked, the ball
        // lands at start.x - 0.2.
        while (isCanMove)
        {
            isCanMove = false;
                
            isCanMove = !spawnBallsScript.IfCanMove(0, pos);
            if (!isCanMove)
            {
                GameManager.Instance.whiteBall.GetComponent<FakeShadowController>().enabled = true;
                GameManager.Instance.whiteBall.transform.position = pos;
                var handPos = GameManager.Instance.whiteBall.transform.position;
                handPos.z = ballHand.transform.position.z;
                ballHand.transform.position = handPos;
            }
            else
            {
                pos.x -= 0.1f;
            }    
        }

        GameManager.Instance.whiteBall.GetComponent<LockZPosition>()._CanelInvoke();
        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().resetMoveData();
        GameManager.Instance.whiteBall.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        GameManager.Instance.whiteBall.GetComponent<SphereCollider>().enabled = true;

        // The collider centre, the ballActive and poted flags and the shadow are set 0.02 s later
        // by a DOTween sequence. multiplayerDataArray is cleared at that moment too, so frames
        // queued during the wait are dropped.
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.02f); 
        sequence.AppendCallback(() =>
        {
            multiplayerDataArray.Clear();
            GameManager.Instance.whiteBall.GetComponent<SphereCollider>().center = Vector3.zero;
            GameManager.Instance.whiteBall.GetComponent<LockZPosition>().ballActive = true;
            GameManager.Instance.whiteBall.GetComponent<LockZPosition>().poted = false;
            GameManager.Instance.whiteBall.GetComponent<FakeShadowController>().enabled = true;
        });
    }

    /// <summary>
    /// The white-ball-in fault is skipped here because doHandleFault places that ball again. A ball
    /// failing isBallInTable2 is placed again in full; a ball passing it but failing isBallInTable
    /// keeps its x and y, takes ballPosZ as z and has its physics and move state reset.
    /// </summary>
    protected override void checkWhitBallPos()
    {
        if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
        {
            return;
        }
        if (!GameUtils.isBallInTable(gameObject)||!GameUtilsSnk.isBallInTable2(gameObject))
        {
            if (!GameUtilsSnk.isBallInTable2(gameObject))
            {
                GetNewWhiteBallPosition(GameManager.Instance.ballsStriked);
            }
            else
            {
                Vector3 whitePos = transform.position;
                whitePos.z = GameUtils.ballPosZ;
                transform.position = whitePos;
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
    /// Called by checkShot when neither iWon nor iLost is set. It marks the shot as struck, records
    /// a null-hit fault if nothing was touched, and asks for a turn change when validPot is false.
    /// It then updates the counters. It returns true only in offline pve, bonus or lucky modes
    /// after a fault, having set iLost and already called sendBallHitType.
    /// </summary>
    protected override bool ifNoWonAndNoLost()
    {
        GameManager.Instance.ballsStriked = true;
        if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault)
        {
            GameManager.Instance.wasFault = true;
            // An earlier fault ID is kept; the null-hit ID is written only when none is set (0).
            if (GameManager.Instance.faultMessageID == 0)
            {
                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit(false);
            }
        }

        if (!GameManager.Instance.validPot)
        {
            GameManager.Instance.changeOperater = true;
        }

        if (GameManager.Instance.offlineMode)
        {
            if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode||GameManager.Instance.LuckyMode)
            {
                if (GameManager.Instance.wasFault)
                {
                    if (GameManager.Instance.wasFault)
                    {
                        Log.LogGroup("PveTrace", "闯关模式击球错误  重新开始");
                    }

                    if (GameManager.Instance.pveIsOtherPot)
                    {
                        Log.LogGroup("PveTrace", "闯关模式进球错误  重新开始");
                    }
                    GameManager.Instance.iLost = true;
                    sendBallHitType();
                    return true;
                }
            }

            // Offline, a fault or a turn change sets the streak to zero except in the two AI
            // modes, which keep it; a clean shot that keeps the turn adds one.
            if (GameManager.Instance.wasFault || GameManager.Instance.changeOperater)
            {
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
                {
                    GameManager.Instance.myLink = 0;
                }
            }
            else
            {
                GameManager.Instance.myLink++;
            }
        }
        else
        {
            // Online, a fault sets myLink to zero and counts a shot without a pot. Only the server
            // side with a valid pot adds to the streak and clears myNotPotCount. A non-fault shot
            // without validPot, or any shot on the other side, leaves both counters unchanged.
            if (GameManager.Instance.wasFault)
            {
                GameManager.Instance.myLink = 0;
                GameManager.Instance.myNotPotCount++;
            }
            else if (isServer && GameManager.Instance.validPot)
            {
                GameManager.Instance.myLink++;
                GameManager.Instance.myNotPotCount = 0;
                Log.Info("己方 "+GameManager.Instance.myLink+" 连杆") ;
            }
        }

        return false;
    }

    public override void setPoted()
    {
    }

    /// <summary>
    /// Takes the fault ID from the server message and runs the int overload, then clears
    /// faultMessageID and the queued frames afterwards.
    /// </summary>
    public override void doHandleFault(object data)
    {
        var faultSyn = (game_snk_fault_syn_toc)data;
        var faultID = faultSyn.Faultid;
        doHandleFault(faultID);
        GameManager.Instance.faultMessageID = 0;
        multiplayerDataArray.Clear();
    }

    /// <summary>
    /// Shows the controllers again and the power indicator after a fault; in PVPMode it also sends
    /// the white-ball and cue positions.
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
    /// Only the white-ball-in fault places the white ball again and moves the hand onto it, keeping
    /// the hand's z; steps is reset to 0 for every fault ID.
    /// </summary>
    public override void doHandleFault(int faultMessageID, bool isShowTips = true,bool isSelf = false)
    {
        if (faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
        {
            GetNewWhiteBallPosition(false);
            Vector3 pos=GameManager.Instance.whiteBall.transform.position;
            pos.z = ballHand.transform.position.z;
            ballHand.transform.position =pos;
        }

        steps = 0;
    }

    /// <summary>
    /// Sets validPot from the balls potted this step and the kind of target. An empty list is
    /// invalid. A colour target needs exactly one non-red ball whose number matches
    /// GameManager.targetBall. A red target needs every potted ball to be red. An IsOtherBall
    /// target needs exactly one ball that passes IsTargetBall and matches targetBall. For example,
    /// a colour target with two balls potted fails.
    /// </summary>
    private void hasValidPot()
    {
        
        GameManager.Instance.validPot = true;
        if (GameManager.Instance.BallsInPerSteps.Count == 0)
        {
            GameManager.Instance.validPot = false;
            return;
        }
        
        if(GameUtilsSnk.IsColorBall(TableDataSnk.Instance.TargetID))
        {
            if (GameManager.Instance.BallsInPerSteps.Count > 1)
            {
                GameManager.Instance.validPot = false;
                return;
            }

            if (GameUtilsSnk.IsRedBall(GameManager.Instance.BallsInPerSteps[0])||
                GameManager.Instance.targetBall == null||
                GameUtils.BallTagNum(GameManager.Instance.targetBall) !=GameManager.Instance.BallsInPerSteps[0] )
            {
                GameManager.Instance.validPot = false;
                return;
            }
        }
        
        if(GameUtilsSnk.IsRedBall(TableDataSnk.Instance.TargetID))
        {
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
            {
                if (!GameUtilsSnk.IsRedBall(GameManager.Instance.BallsInPerSteps[i]))
                {
                    GameManager.Instance.validPot = false;
                    return;
                }
            }
        }

        if (GameUtilsSnk.IsOtherBall(TableDataSnk.Instance.TargetID))
        {
            
            if (GameManager.Instance.BallsInPerSteps.Count > 1)
            {
                GameManager.Instance.validPot = false;
                return;
            }
        
            if (!GameUtilsSnk.IsTargetBall(GameManager.Instance.BallsInPerSteps[0],TableDataSnk.Instance.TargetID)||
                GameManager.Instance.targetBall == null||
                GameUtils.BallTagNum(GameManager.Instance.targetBall) !=GameManager.Instance.BallsInPerSteps[0] )
            {
                GameManager.Instance.validPot = false;
                return;
            }
        }
    }

    /// <summary>
    /// The offline after-shot sequence. hasValidPot must run before checkShot, because
    /// ifNoWonAndNoLost reads validPot to set changeOperater and the streak. getOutBall runs
    /// without a list, so only its PracticeMode path acts here.
    /// </summary>
    public override void setTurnOffline(bool showTurnMessage, bool isTimeOut = false)
    {
        GameManager.Instance.IsAiFreeBall = false;
        if (GameManager.Instance.AIMode)
        {
            spawnBallsScript.sendData();
            RemoveAiAdjusement();
        }

        GameMain.AudioManager.StopUIEffect(SoundID.COUNTDOWN);
        hasValidPot();
        checkShot();
        hidePocketButtons();
        gameControllerScript.SetScoreSnk(null);
        getOutBall();
        // Lucky, pve, teach and bonus modes skip both the turn pass and the continue branch below.
        if (!GameManager.Instance.LuckyMode && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode &&
            !GameManager.Instance.pveBonusMode)
        {
            // A fault or a turn change plays the sound. While the game is open, AIMode sends the
            // fault to doHandleFault, with isSelf true when CurTurn is 1, and PracticeMode handles
            // it directly. Outside AIMode and InfiniteMode, offlinePlayerTurn then flips between 1
            // and 2, and the new player's timer restarts with myLink set to zero.
            if (GameManager.Instance.changeOperater || GameManager.Instance.wasFault)
            {
                GameMain.AudioManager.PlayEffect(SoundID.SNOOKER_EFFECT_2);
                
                // SendFaultMsg runs only in AIMode, only with a recorded fault ID, and only when
                // the turn did not end by timeout.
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
                        bool isSelfFault = gameControllerScript.CurTurn == 1;
                        doHandleFault(GameManager.Instance.faultMessageID, isSelf: isSelfFault);
                    }
                }

                if (!GameManager.Instance.AIMode && !GameManager.Instance.InfiniteMode)
                {
                    if (GameManager.Instance.offlinePlayerTurn == 1)
                    {
                        GameManager.Instance.offlinePlayerTurn = 2;
                        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        {
                            gameControllerScript.resetTimers(2, showTurnMessage: showTurnMessage);
                            GameManager.Instance.myLink = 0;
                        }

                        offlineChangeTurnTargetBall(true, false);
                    }
                    else
                    {
                        GameManager.Instance.offlinePlayerTurn = 1;
                        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        {
                            gameControllerScript.resetTimers(1, showTurnMessage: showTurnMessage);
                            GameManager.Instance.myLink = 0;
                        }

                        offlineChangeTurnTargetBall(true, true);
                    }
                }

                gameControllerScript.SetLet(false);
                // setSnkFun acts only in PracticeMode, where it decides IsSnk from CheckCanHit
                // after the turn has passed.
                setSnkFun();
            }
            else
            {
                // The same player continues. IsSnk is cleared, and outside AIMode the target is
                // refreshed without flipping the turn and the timer restarts with no turn message.
                TableDataSnk.Instance.IsSnk = false;
                if (!GameManager.Instance.AIMode)
                {
                    offlineChangeTurnTargetBall(false, GameManager.Instance.offlinePlayerTurn == 1);
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                    {
                        gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn,
                            showTurnMessage: false);
                        Debug.Log("轮到: " + GameManager.Instance.offlinePlayerTurn);
                    }
                }
            }
        }

        // The potted list is emptied only on the server side when a fault and a recorded fault ID
        // are both present. A fault whose faultMessageID is still 0 keeps the list.
        if (isServer && GameManager.Instance.wasFault && GameManager.Instance.faultMessageID != 0)
        {
            GameManager.Instance.BallsInPerSteps.Clear();
        }

        setTargetFree();

        showBtn();

        // AIMode skips resetOffline here; its event handlers call it after the server confirms the
        // turn.
        if (!GameManager.Instance.AIMode)
        {
            resetOffline();
        }
    }

    /// <summary>
    /// PracticeMode only. A let always hands the turn to the other player, whatever the fault
    /// state, sets the streak to zero while the game is open and restarts the timer with no
    /// message.
    /// </summary>
    public override void setTurnOfflineLet()
    {
        if (GameManager.Instance.PracticeMode)
        {
            GameMain.AudioManager.PlayEffect(SoundID.SNOOKER_EFFECT_2);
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
            gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, showTurnMessage: false);

        }
        
    }

    /// <summary>
    /// Used once per fault: on the server in PracticeMode it clears the IsSnkFault that setSnkFun
    /// set and makes the free ball the target for whoever now has the turn.
    /// </summary>
    void setTargetFree()
    {
        if (isServer && GameManager.Instance.PracticeMode && TableDataSnk.Instance.IsSnkFault)
        {
            TableDataSnk.Instance.IsSnkFault = false;
            GameUtilsSnk.SetFreeTaget();
            potedBallsGUI.SetTargetBall(TableDataSnk.Instance.TargetID, GameManager.Instance.offlinePlayerTurn == 1);
        }
    }

    /// <summary>
    /// Shows the let button for the player whose turn it is when that side may let. When that side
    /// may not let, both buttons keep their present state.
    /// </summary>
    void showBtn()
    {
        if (isServer && GameManager.Instance.PracticeMode)
        {
            if (GameManager.Instance.offlinePlayerTurn == 1)
            {
                if (TableDataSnk.Instance.IsCanLetSelf)
                {
                    gameControllerScript.LetBtnSelf.SetActive(true);
                    gameControllerScript.LetBtnOpponent.SetActive(false);
                }
            }else if (GameManager.Instance.offlinePlayerTurn == 2)
            {
                if (TableDataSnk.Instance.IsCanLetOpponent)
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

    protected override void forceSendStop()
    {
    }

    /// <summary>
    /// In PracticeMode it puts back every ball potted this step that is not 0, not the current
    /// target and passes IsOtherBall, ignoring ballList. In AI, PVP and friend modes it puts back
    /// exactly the listed IDs and then calls sendData once. A null list does nothing, and other
    /// modes do nothing.
    /// </summary>
    void getOutBall(List<snk_restatus> ballList = null)
    {
        if (GameManager.Instance.PracticeMode)
        {
            var ballNumber = 0;
            for (int i = 0; i < GameManager.Instance.BallsInPerSteps.Count; i++)
            {
                ballNumber = GameManager.Instance.BallsInPerSteps[i];
                if (ballNumber != 0 && ballNumber != TableDataSnk.Instance.TargetID && 
                    GameUtilsSnk.IsOtherBall(ballNumber))
                {
                    spawnBallsScript.GetBallOnTable(ballNumber, true);
                }
            }
            return;
        }

        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
        {
            if (ballList != null)
            {
                for (int i = 0; i < ballList.Count; i++)
                {
                    // The frame queue is cleared before each ball is placed, so frames queued
                    // before a revive are dropped.
                    multiplayerDataArray.Clear();
                    spawnBallsScript.GetBallOnTable(ballList[i].Ballid, true);
                }
                spawnBallsScript.sendData();
            }
            
        }
        
        
    }

    /// <summary>
    /// PracticeMode only. A white-ball-in fault clears both IsSnk flags. Otherwise IsSnk is true
    /// when CheckCanHit finds no reachable target, and it then sets IsSnkFault after a fault or
    /// IsSnkGetOpponent after a clean shot. When IsSnk is false, IsSnkFault is cleared, and
    /// IsSnkGetOpponent is cleared only after a clean shot.
    /// </summary>
    void setSnkFun()
    {
        if (GameManager.Instance.PracticeMode)
        {
            if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
            {
                TableDataSnk.Instance.IsSnk = false;
                TableDataSnk.Instance.IsSnkFault = false;
                return;
            }

            TableDataSnk.Instance.IsSnk = !CheckCanHit();
            if (TableDataSnk.Instance.IsSnk)
            {
                if (GameManager.Instance.wasFault)
                {
                    TableDataSnk.Instance.IsSnkFault = true;
                }
                else
                {
                    TableDataSnk.Instance.IsSnkGetOpponent = true;
                }
            }
            else
            {
                TableDataSnk.Instance.IsSnkFault = false;
                if (!GameManager.Instance.wasFault)
                {
                    TableDataSnk.Instance.IsSnkGetOpponent = false;
                }
            }
        }
    }

    /// <summary>
    /// Tries each active target ball on the table in index order and returns at the first the white
    /// ball can reach. It tries a direct cast first; then, unless ifAll is set, two side aims and
    /// fourAngleCanHit; then tangencyCanHit. The direct and side cases store the aim point in
    /// m_canHitPos for aiRotate.
    /// </summary>
    public override bool CheckCanHit(bool ifAll = false)
    {
        var canHit = false;
        
        // Starts at index 1, and each balls[i] is read without a null check, so every slot from 1
        // upward has to hold an object here.
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            int ballNum = i;
            if (ball.activeSelf && GameUtils.isBallInTable(ball)&&GameUtilsSnk.IsTargetBall(ballNum,TableDataSnk.Instance.TargetID))
            {
                RaycastHit hit;
                canHit = ifCanHit(transform.position, ball.transform.position, out hit,ball.transform);
                if (canHit)
                {
                    canHit = true;
                    m_canHitPos = ball.transform.position;
                    return canHit;
                }

                //查看左右两侧是否能打到
                if (!ifAll)
                {
                    // The side-aim angle is asin(2·radius / distance) in degrees. For example,
                    // with radius 0.1 and distance 1, asin(0.2) is about 11.54°, so the loop tries
                    // +11.54° and then -11.54°.
                    var angle =
                        (float)(Math.Asin(radius * 2 / Vector3.Distance(transform.position, ball.transform.position)) /
                                Math.PI * 180);
                    bool isBreak = false;
                    Vector3 tempPos = Vector3.zero;
                    // Runs at most twice: the angle flips sign after each try, and isBreak, set
                    // after the first try, ends the loop after the second.
                    while (!canHit)
                    {
                        tempPos = rotateRound(ball.transform.position, transform.position, angle);
                        canHit = ifCanHit(transform.position, tempPos, out hit,ball.transform);
                        if (canHit)
                        {
                            m_canHitPos = tempPos;
                            return canHit;
                        }

                        angle *= -1;
                        if (isBreak)
                        {
                            break;
                        }
                        isBreak = true;
                    }

                    canHit = fourAngleCanHit(transform.position, ball.transform.position, radius, out hit,ball.transform);
                    if (canHit)
                    {
                        return canHit;
                    }
                }

                canHit = tangencyCanHit(transform.position, ball.transform.position, radius, out hit,ball.transform, ifAll);
                if (canHit)
                {
                    return canHit;
                }
            }
        }

        return canHit;
    }

    /// <summary>
    /// Replaces the base Update, so this controller only draws the target lines each frame.
    /// </summary>
    protected override void Update()
    {
         DrawTargetLines();
    }

    /// <summary>
    /// A ball is hittable when IsTargetBall accepts it for the current TargetID; aiIfCanHitPot uses
    /// this to pick candidate balls.
    /// </summary>
    protected override bool canHitBall(int ballNum)
    {
        return GameUtilsSnk.IsTargetBall(ballNum, TableDataSnk.Instance.TargetID);
    }

    public override void ShowAllControllers(bool isGuide = false, bool isRotate = true)
    {
        base.ShowAllControllers(isGuide, isRotate);
        
    }

    /// <summary>
    /// Tries each AiAutoMovePos in order and keeps the first free spot from which aiIfCanHitPot
    /// finds a pot. If one is found and differs from the present white position, the cue is
    /// disabled after 2 s and the ball slides there over 0.2 s, with its collider off until the
    /// tween completes. If none is found, nothing moves.
    /// </summary>
    protected override void autoMoveWhiteBall()
    {
        Vector3 whitePos = Vector3.zero;
        bool canPot = false;
        for (int i = 0; i < GameUtilsSnk.AiAutoMovePos.Length; i++)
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

        if (canPot&&whitePos!=GameManager.Instance.whiteBall.transform.position)
        {
            gameObject.GetComponent<SphereCollider>().enabled = false;
            var seq = DOTween.Sequence();
            seq.AppendInterval(2f);
            seq.AppendCallback(() => { setCueEnable(false); });
            seq.Append(DOTween.To(() => transform.position, tmpPos => transform.position = tmpPos,
                whitePos, 0.2f));
            seq.Play().OnComplete(() =>
            {
                gameObject.GetComponent<SphereCollider>().enabled = true;
            });
            // The sequence is added to GameManager.SequencesList, so other code that walks that
            // list can reach it.
            GameManager.Instance.SequencesList.Add(seq);
        }
    }

    /// <summary>
    /// For each legal ball and pocket, or two points from getPotAge per pocket when mIsAiHitBest is
    /// false, it finds the contact point behind the ball. A route needs a clear sphere cast from
    /// that point to the pocket and from whitePos to the point, and its cut angle is recorded. The
    /// result is true when the smallest recorded angle is under 180; with no routes it stays false.
    /// </summary>
    public bool aiIfCanHitPot(Vector3 whitePos)
    {
        bool result = false;
        bool stop = false;
        List<STHitInfo> stHitInfos = new List<STHitInfo>();
        float angMin = 180;
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject ball = GameManager.Instance.balls[i];
            var ballNum = GameUtils.BallTagNum(ball);
            if (ball.activeSelf && GameUtils.isBallInTable(ball) && canHitBall(ballNum))
            {
                for (int j = 0; j < potsList.Length; j++)
                {
                    GameObject pot = potsList[j];
                    Vector3 potPos=pot.transform.position;
                    // The pocket ID is the tag with "Pot" removed, so a tag like "Pot3" gives 3; a
                    // remainder that is not an integer makes int.Parse throw.
                    int potId = int.Parse(pot.transform.tag.Replace("Pot", ""));
                    int count = 1;
                    if (!mIsAiHitBest)
                    {
                        count = 2;
                    }
                    for (int k = 0; k < count; k++)
                    {
                        if (count == 2)
                        {
                            potPos = GameUtils.getPotAge(potId, k);
                        }
                        else
                        {
                            potPos = pot.transform.position;
                        }
                        Vector3 dirPot = new Vector3(potPos.x, potPos.y, ball.transform.position.z) - ball.transform.position;
                        dirPot = dirPot.normalized;
                        // The contact point lies (2 − defaultContactOffset)·radius behind the ball
                        // centre, opposite the pocket direction, where the white ball's centre
                        // sits at contact. For example, with radius 0.1, the ball at (1,0) and the
                        // pocket along +x, the point is about (0.8,0).
                        Vector3 castPointPos = dirPot * -1 * (2 - Physics.defaultContactOffset) * radius + ball.transform.position;
                        float distance = Vector3.Distance(new Vector3(potPos.x, potPos.y, ball.transform.position.z),
                            castPointPos);
                        RaycastHit potHit;
                        if (!Physics.SphereCast(new Ray(castPointPos, dirPot), radius, out potHit,
                            distance + Physics.defaultContactOffset, layerMask.value))
                        {
                            Vector3 dirAim = castPointPos - whitePos;
                            dirAim = dirAim.normalized;
                            Ray aimRay= new Ray(whitePos, dirAim);
                            float aimDistance = Vector3.Distance(castPointPos, whitePos);
                            RaycastHit aimHit;
                            // The aim cast stops defaultContactOffset short of the contact point,
                            // so the ball being aimed at, which touches that point, does not count
                            // as blocking it.
                            if (!Physics.SphereCast(aimRay, radius, out aimHit,aimDistance- Physics.defaultContactOffset,
                                layerMask.value))
                            {
                                STHitInfo hitData;
                                hitData.hitPotNum = potId;
                                hitData.ang = Vector3.Angle(dirPot,dirAim);
                                hitData.desPos = castPointPos;
                            
                                stHitInfos.Add(hitData);
                            }
                        }
                    }
                }
            }

            if (stop)
            {
                break;
            }
        }

        // The list is scanned for the smallest cut angle; Vector3.Angle gives 0 to 180, so any
        // recorded route except an exactly 180° one makes the result true.
        angMin = 180f;
        for (int i = 0; i < stHitInfos.Count; i++)
        {
            if (stHitInfos[i].ang < angMin)
            {
                angMin = stHitInfos[i].ang;
            }
        }

        if (angMin < 180)
        {
            result = true;
        }
        return result;
    }
    
    bool aiCheckCanPot2(Vector3 whitePos)
    {
        bool result = false;
        for (float i = 0; i < 360; i++)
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
    }

    protected override void checkCanPot(bool isGuide = false, bool isRotate = true, bool turnToAi = false)
    {
        base.checkCanPot(isGuide, isRotate, turnToAi);
    }

    /// <summary>
    /// Uses the aim point CheckCanHit stored and then clears it; when it is Vector3.zero it falls
    /// back to GameUtils.getAiAimPos.
    /// </summary>
    protected override void aiRotate()
    {
        if (m_canHitPos != Vector3.zero)
        {
            gameControllerScript.rotateToPoint(m_canHitPos);
            m_canHitPos = Vector3.zero;
            return;
        }
        gameControllerScript.rotateToPoint(GameUtils.getAiAimPos());
    }

    /// <summary>
    /// Casts a sphere from this ball, away from posDetector and flat in the table plane, for up to
    /// 20 units. A hit on a target ball other than the white one draws the extended line from this
    /// ball's x and y at z -3.
    /// </summary>
    protected override void  doCheckCanPot()
    {
        Vector3 tmpDir = transform.position - posDetector.transform.position;
        tmpDir.z = 0;
        tmpDir = tmpDir.normalized;
        Vector3 whitePos = transform.position;
        whitePos.z = -3f;
        ray.origin = transform.position;
        ray.direction = tmpDir;
        if (Physics.SphereCast(ray, radius, out hitInfo, 20f, layerMask.value) && hitInfo.transform.tag.Contains("Ball"))
        {
            if (hitInfo.transform.tag.Equals("WhiteBall"))
            {
                return;
            }

            var ballID = GameUtils.BallTagNum(hitInfo.transform);
            if (ballID != 0 && GameUtilsSnk.IsTargetBall(ballID, TableDataSnk.Instance.TargetID))
            {
                drawLineEx(whitePos, hitInfo.transform.gameObject, 0, tmpDir);
            }
        } 
    }

    /// <summary>
    /// Turns the goal type into a target ID and copies it into PreTargetID. A goal type with no
    /// branch leaves both IDs as they were but still refreshes the GUI marker for the given side.
    /// </summary>
    private void changeTurnTargetBall(bool isSelf,SNK_GOAL_TYPE goalType)
    {
        if (goalType == SNK_GOAL_TYPE.Snkroed)
        {
            TableDataSnk.Instance.TargetID = GameUtilsSnk.ReturnRedBallID();
            TableDataSnk.Instance.PreTargetID = GameUtilsSnk.ReturnRedBallID();
        }else if (goalType == SNK_GOAL_TYPE.Snkcolor)
        {
            TableDataSnk.Instance.TargetID = GameUtilsSnk.ReturnColorBallID();
            TableDataSnk.Instance.PreTargetID = GameUtilsSnk.ReturnColorBallID();
        }else if (goalType == SNK_GOAL_TYPE.Snkany)
        {
            TableDataSnk.Instance.TargetID = spawnBallsScript.MinBallID();
            TableDataSnk.Instance.PreTargetID = spawnBallsScript.MinBallID();
        }
        else if (goalType == SNK_GOAL_TYPE.Snkfree)
        {
            TableDataSnk.Instance.TargetID = GameUtilsSnk.ReturnFreeBallID();
            TableDataSnk.Instance.PreTargetID = GameUtilsSnk.ReturnFreeBallID();
        }
        potedBallsGUI.SetTargetBall(TableDataSnk.Instance.TargetID, isSelf);

    }

    public override void SendFaultMsg()
    {
        
    }

    /// <summary>
    /// On a win, the streak grows and any link effect plays. A win without a fault hides the
    /// controllers; an offline win with a fault is turned into a loss. On a loss, online only sets
    /// opponentBallsStoped. Otherwise ifNoWonAndNoLost runs, and when it returns true setPoted is
    /// skipped, since sendBallHitType has already been called.
    /// </summary>
    public override void checkShot()
    {
        Log.Info("checkShot ");
        if (GameManager.Instance.iWon)
        {
            GameManager.Instance.myLink++;
            GameManager.Instance.myNotPotCount = 0;
            int linkId = GameBroadcastController.Instance.returnLinkID();
            if (linkId != 0)
            {
                GameBroadcastController.Instance.DispatchEventEffectSelf(linkId, true);
            }
            
            
            if (!GameManager.Instance.wasFault)
            {
                HideAllControllers();
                opponentBallsStoped = true;
            }
            else if (GameManager.Instance.offlineMode)
            {
                GameManager.Instance.iLost = true;
                GameManager.Instance.iWon = false;
                HideAllControllers();
            }
            else
            {
                opponentBallsStoped = true;
            }
        }
        else if (GameManager.Instance.iLost)
        {
            if (!GameManager.Instance.offlineMode)
            {
                opponentBallsStoped = true;
            }
        }
        else
        {
            if(ifNoWonAndNoLost())
                
                return;
        }

        setPoted();
        sendBallHitType();
    }


    public override void OnUp()
    {
    }

    public override void OnDrag(bool forceDrag = false)
    {
    }

    public override void OnDown(bool forceDrag = false)
    {
    }

    protected override void sendWhiteAndCuePos()
    {
    }


    /// <summary>
    /// Rebuilds the cue state on entry. isServer follows whether this seat operates and is forced
    /// true in AIMode. A white ball that is inactive is placed again. Then either the moving-balls
    /// branch waits, with controllers hidden and the timer stopped, or the resting branch restores
    /// the cue rotation and shows the controllers.
    /// </summary>
    public override void InitCueEnable()
    {
        GameManager.Instance.hasCueInHand = false;
        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
        {
            RemoveAiAdjusement();
            isServer = true;
            GameManager.Instance.offlinePlayerTurn = 1;
            // A first hit or a free white ball sets hasCueInHand through showHand; the HideHand
            // call further down still runs on every path.
            if (TableData.Instance.IsFirstHit || TableData.Instance.IsWhiteFreeOffline)
            {
                if (!GameManager.Instance.whiteBall.activeSelf)
                {
                    GetNewWhiteBallPosition(TableData.Instance.IsFirstHit);
                }

                showHand();
            }
            else
            {
                
                HideHand();
            }
        }
        else
        {
            
            HideHand();
            isServer = false;
            GameManager.Instance.offlinePlayerTurn = 2;
        }

        if (GameManager.Instance.AIMode)
        {
            isServer = true;
        }

        if (GameManager.Instance.InfiniteMode)
        {
            ballHand.gameObject.SetActive(false);
        }
        
        var isBallsMoving = !spawnBallsScript.allBallStop();

        if (!GameManager.Instance.whiteBall.activeSelf)
        {
            GetNewWhiteBallPosition(TableData.Instance.IsFirstHit);
        }

        if (GameManager.Instance.AIMode)
        {
            hideLoseIcon();
        }
        bool isShowCues = false;
        HideHand();
        // While balls still move, the two sides get opposite flags. The server side treats its
        // shot as done, with opponentBallsStoped true and waitForShotOpponentTurn false. The other
        // side waits for opponent frames, with waitForShotOpponentTurn true and
        // opponentBallsStoped false. The method then returns before the cue is placed.
        if (isBallsMoving)
        {
            CanShowControllers = true;
            HideAllControllers();
            steps = 0;
            ballsInMovement = true;
            Log.Warning("终止全部停球");
            spawnBallsScript.lastAllStoped = false;
            if (isServer)
            {
                waitForShotOpponentTurn = false;
                firstShotDone = false;
                opponentBallsStoped = true;
                shotMyTurnDone = true;
                dataSent = true;
                shouldShot = false;
            }
            else
            {
                Debug.Log("等待对方击球");
                waitForShotOpponentTurn = true;
                firstShotDone = true;
                opponentBallsStoped = false;
                shotMyTurnDone = true;
                dataSent = false;
                shouldShot = false;
                opponentShotStart = true;
            }

            Log.Warning("停止倒计时");
            GameManager.Instance.stopTimer = true;
            return;
        }
        else
        {
            // A stored CuePower quaternion restores the cue's angle; with none, the cue keeps its
            // present rotation.
            if (TableData.Instance.CuePower != null)
            {
                Quaternion rotation = new Quaternion
                {
                    w = TableData.Instance.CuePower.W,
                    x = TableData.Instance.CuePower.X,
                    y = TableData.Instance.CuePower.Y,
                    z = TableData.Instance.CuePower.Z
                };
                cue.transform.rotation = rotation;
            }

            Vector3 pos = cue.transform.position;
            pos.x = GameManager.Instance.whiteBall.transform.position.x;
            pos.y = GameManager.Instance.whiteBall.transform.position.y;
            cue.transform.position = pos;
            steps = 0;
            ballsInMovement = false;
            if (isServer)
            {
                opponentBallsStoped = true;
                dataSent = false;
                shouldShot = false;
                if (GameManager.Instance.AIMode)
                {
                    if (gameControllerScript.CurTurn == 1)
                    {
                        CanShowControllers = true;
                        ShowAllControllers(false, true );
                        isShowCues = true;
                    }
                    else
                    {
                        ShowAllControllers(false, true);
                        isShowCues = true;
                    }
                    dataSent = false;
                }
                else
                {
                    CanShowControllers = true;
                    ShowAllControllers(false, true);
                    isShowCues = true;
                }
                
                // A LeftTime of 0 calls forceSendStop on either side.
                if (TableData.Instance.LeftTime == 0)
                {
                    forceSendStop();
                }
            }
            else
            {
                opponentBallsStoped = false;
                dataSent = false;
                shouldShot = false;

                if (TableData.Instance.LeftTime == 0)
                {
                    forceSendStop();
                }
            }

            GameManager.Instance.stopTimer = false;
        }

        // Reached only when the balls are at rest. The cue takes balls[0]'s x and y and keeps its
        // own z.
        cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x,
            GameManager.Instance.balls[0].transform.position.y, cue.transform.position.z);
        // isShowCues stays false only on the non-server side, which gets setCueEnable(true) here
        // instead of ShowAllControllers.
        if (!isShowCues)
        {
            setCueEnable(true);
        }
        
        
       
    }

    /// <summary>
    /// Only records ball-in-hand in hasCueInHand; no hand object is shown or moved here.
    /// </summary>
    protected override void showHand()
    {
        GameManager.Instance.hasCueInHand = true;
    }
}
