/*
 * Nine-ball version of the cue controller: it overrides turn changes, white-ball setup, target
 * selection, post-shot judging and the aim preview so that only the current target ball counts as
 * legal. OnEvent handles the change-player notification in an AI-mode branch or a networked
 * branch, and passes every other event to the base class. Both branches update side ownership,
 * timers and the white ball, then start the self or opponent turn. ifNoWonAndNoLost reads the shot
 * flags kept on GameManager.Instance and sets wasFault, faultMessageID and changeOperater. It also
 * updates the streak counters myLink and myNotPotCount. setTargetStatu and canHitBall both test
 * balls against TableDataNine.Instance.TargetID, which offlineChangeTurnTargetBall refreshes on
 * each turn change.
 */
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 杆的控制
/// </summary>
public class CueControllerNine : CueController
{
    /// <summary>
    /// Only GAME_CHANGE_PLAYER_NOTIFY is handled here, and its content is cast to
    /// game_change_player_notify, so that event must carry that type.
    /// </summary>
    protected override void OnEvent(object nEventID, object content)
    {
        switch ((EventID)nEventID)
        {
            case EventID.GAME_CHANGE_PLAYER_NOTIFY:
                //换回合
                {
                    game_change_player_notify proto = (game_change_player_notify)content;

                    // While NotCallPotClickShotNum is positive, the pocket-call buttons are hidden
                    // at every turn change.
                    if (GameManager.Instance.NotCallPotClickShotNum > 0)
                    {
                        hidePocketButtons();
                    }

                    // The target is recomputed before either branch runs; isSelf is true when
                    // OperateId equals this client's seat id, so the GUI marks the side now at the
                    // table.
                    offlineChangeTurnTargetBall(false, TableData.Instance.OperateId == TableData.Instance.getMySeatId());

                    // In AI mode, whose turn it is lives locally in offlinePlayerTurn, where 1 is
                    // this player and 2 is the opponent.
                    if (GameManager.Instance.AIMode == true)
                    {
                        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                        {
                            // If IsInPlayDefultMsg is false, the self-start effect plays only when
                            // myLink is 0; otherwise the opponent's fault id from OppoFault is
                            // handled through doHandleFault.
                            if (GameManager.Instance.IsInPlayDefultMsg == false)
                            {
                                if (GameManager.Instance.myLink == 0)
                                    GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
                            }
                            else
                            {
                                int id = GameBroadcastController.Instance.OppoFault();
                                doHandleFault(id, true, false);
                            }

                            // ownSolids copies offlinePlayer1OwnSolid on this player's turn and
                            // takes the inverse on the opponent's turn, so it describes whoever is
                            // about to shoot.
                            if (GameManager.Instance.offlinePlayer1OwnSolid)
                            {
                                GameManager.Instance.ownSolids = true;
                            }
                            else
                            {
                                GameManager.Instance.ownSolids = false;
                            }
                            GameManager.Instance.offlinePlayerTurn = 1;

                            // Timers restart only while the game is undecided: resetTimers(1,
                            // true) on own turn and resetTimers(2, true) on the opponent's.
                            if (GameManager.Instance.iWon == false && GameManager.Instance.iLost == false)
                            {
                                gameControllerScript.resetTimers(1, true);
                            }

                            // The white ball is placed anew if this object is inactive or either
                            // table-bounds check fails, for example after a pocketed cue ball.
                            if (gameObject.activeSelf == false || GameUtils.isBallInTable2(GameManager.Instance.whiteBall) == false || GameUtils.isBallInTable(GameManager.Instance.whiteBall) == false)
                            {
                                GetNewWhiteBallPosition(true);
                            }
                            // WhiteFree in the message grants ball in hand, shown through
                            // showHand.
                            if (proto.WhiteFree)
                            {
                                showHand();
                            }
                        }
                        else
                        {

                            if (GameManager.Instance.offlinePlayer1OwnSolid)
                            {
                                GameManager.Instance.ownSolids = false;
                            }
                            else
                            {
                                GameManager.Instance.ownSolids = true;
                            }
                            GameManager.Instance.offlinePlayerTurn = 2;
                            if (GameManager.Instance.iWon == false && GameManager.Instance.iLost == false)
                            {
                                gameControllerScript.resetTimers(2, true);
                            }
                        }
                        // resetOffline runs after either side's setup in AI mode.
                        resetOffline();
                    }
                    else
                    {
                        //隐藏输了的图片
                        if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                        {
                            hideLoseIcon();
                        }

                        var mySeatId = TableData.Instance.getMySeatId();
                        var operateId = TableData.Instance.OperateId;
                        Log.Info("换 mySeatId = " + mySeatId + " operateId = " + operateId);
                        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                        {
                            if (GameManager.Instance.IsInPlayDefultMsg == false)
                            {
                                if (GameManager.Instance.myLink == 0)
                                    GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
                            }
                            else
                            {
                                int id = GameBroadcastController.Instance.OppoFault();
                                doHandleFault(id, true, false);
                            }

                            Log.Warning("换自己击球");
                            if (gameObject.activeSelf == false || GameUtils.isBallInTable2(GameManager.Instance.whiteBall) == false || GameUtils.isBallInTable(GameManager.Instance.whiteBall) == false)
                            {
                                GetNewWhiteBallPosition(true);
                            }
                            if (proto.WhiteFree)
                                showHand();

                            // The hit sound plays on own turn when isServer is false, and on the
                            // opponent's turn only when isServer is true.
                            if (isServer == false)
                                AudioManager.PlayEffect(SoundID.Sound_Hit, null, 1f);
                            // Replays delay the self-turn start by 0.1 s; live play schedules it
                            // through Invoke with no delay.
                            if(GameManager.Instance.isReplay)
                                Invoke("_setSelfTurn", 0.1f);
                            else
                                Invoke("_setSelfTurn", 0);
                        }
                        else
                        {
                            Log.Info("换对手击球");
                            if (gameObject.activeSelf == false || GameUtils.isBallInTable2(GameManager.Instance.whiteBall) == false || GameUtils.isBallInTable(GameManager.Instance.whiteBall) == false)
                            {
                                GetNewWhiteBallPosition(true);
                            }
                            if (isServer == true)
                                AudioManager.PlayEffect(SoundID.Sound_Hit, null, 1f);
                            // Replays use the delayed _setOtherTurn; live play starts the
                            // setOpponentTurn coroutine instead.
                            if (GameManager.Instance.isReplay)
                                Invoke("_setOtherTurn", 0.1f);
                            else
                                StartCoroutine(setOpponentTurn(false));
                        }
                    }
                    // The warning tip is shown after both the AI and the networked branch.
                    GameBroadcastController.Instance.ShowWarnTipOnChange();
                    break;
                }
            default:
                {
                    base.OnEvent(nEventID, content);
                    break;
                }
        }
    }

    protected override void SetWhiteBallScale()
    {
        // The cue ball is scaled by NineModeScale and moved to the nine-ball start position.
        gameObject.transform.localScale = Vector3.one * GameUtilsNine.NineModeScale;
        gameObject.transform.position = GameUtilsNine.WhiteBallInitPosNine;
    }

    protected override void offlineChangeTurnTargetBall(bool isFirst, bool isSelf)
    {
        // isFirst is not used; SetTarget(true) picks the target, and isSelf only tells the
        // pocketed-balls GUI which side to mark.
        TableDataNine.Instance.TargetID = GameUtilsNine.SetTarget(true);
        potedBallsGUI.SetTargetBall(TableDataNine.Instance.TargetID, isSelf);
    }

    
    protected override bool ifNoWonAndNoLost()
    {
        // Judges the finished shot, then updates streaks and effects; it returns true only when an
        // offline pve, teach or lucky shot ends in a fault and so a loss.
        var isChangeOp = false;

        // First case: nothing struck yet, no valid pot and fewer than two balls touched before the
        // strike. For example, a touch count of 1 makes it a start-hit fault with the
        // StartHitAtnoy message.
        if (GameManager.Instance.ballsStriked == false && GameManager.Instance.validPot == false && GameManager.Instance.ballTouchBeforeStrike.Count < 2)
        {
            //9球
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.StartHitAtnoy(false);
            GameManager.Instance.ballsStriked = true;

            // Online, game_invalid_strike_syn_tos with Status 1 is sent in all three cases.
            if (GameManager.Instance.offlineMode == false)
            {
                var ms = new game_invalid_strike_syn_tos
                {
                    Status = 1
                };

                NetService.Instance.Send(ms, true);
            }

            // In PVP and AI modes the matching toc message is also recorded for playback.
            if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
            {
                var psms = new game_invalid_strike_syn_toc
                {
                    Status = 1
                };
                PlayBackData.Instance.AddMsg(psms, "game_invalid_strike_syn_toc");
            }
            // The touch list is emptied so the next shot counts from zero.
            GameManager.Instance.ballTouchBeforeStrike.Clear();

            // Outside pve, teach and lucky modes the white ball is placed again after this fault.
            if (GameManager.Instance.pveMode == false && GameManager.Instance.TeachMode == false && GameManager.Instance.LuckyMode == false)
            {
                if (isChangeOp == false)
                {
                    GetNewWhiteBallPosition(false);
                }
            }
        }
        else if (GameManager.Instance.ballsStriked == false && GameManager.Instance.validPot == true)
        {
            // Second case: a valid pot before the strike flag was set; the shot is marked struck
            // and synced with no fault.
            GameManager.Instance.ballsStriked = true;

            if (GameManager.Instance.offlineMode == false)
            {
                var ms = new game_invalid_strike_syn_tos
                {
                    Status = 1
                };
                NetService.Instance.Send(ms, true);
            }
            GameManager.Instance.ballTouchBeforeStrike.Clear();
        }
        else
        {
            GameManager.Instance.ballsStriked = true;
            if (GameManager.Instance.offlineMode == false)
            {
                var ms = new game_invalid_strike_syn_tos
                {
                    Status = 1,
                };
                NetService.Instance.Send(ms, true);
            }

            // No first ball touched means a miss, using the NullHit message; faultMessageID 0
            // means no message yet, so the first fault's message wins.
            if (GameManager.Instance.firstBallTouched == false && GameManager.Instance.wasFault == false)
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0)
                {
                    //打空杆
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit(false);
                }
            }

            // A ball was touched but ballTouchedBand is 0, meaning no cushion contact, which is a
            // HitAtony fault.
            if ((GameManager.Instance.firstBallTouched == true) && (GameManager.Instance.ballTouchedBand == 0))
            {
                //碰库犯规
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0)
                {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitAtony(false);
                }
            }


            // With no valid pot, a fault is set except in pveAIMode, and the turn passes except in
            // pveMode.
            if (GameManager.Instance.validPot == false)
            {
                if (GameManager.Instance.pveAIMode == false)
                    GameManager.Instance.wasFault = true;

                if (GameManager.Instance.pveMode == false)
                    GameManager.Instance.changeOperater = true;
            }
        }

        opponentBallsStoped = true;

        if (GameManager.Instance.offlineMode == true)
        {
            // In offline pve, teach and lucky modes any fault loses at once; sendBallHitType runs
            // and the method returns before streak counting.
            if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.LuckyMode)
            {                
                if (GameManager.Instance.wasFault)
                {
                    if(GameManager.Instance.wasFault)
                    {
                        Log.LogGroup("BelbeVik","闯关模式击球错误  重新开始");
                    }
                    if (GameManager.Instance.pveIsOtherPot)
                    {
                        Log.LogGroup("BelbeVik", "闯关模式进球错误  重新开始");
                    }

                    GameManager.Instance.iLost = true;

                    sendBallHitType();
                    return true;
                }                
            }

            // Offline, a fault or turn change adds to myNotPotCount and resets myLink unless an AI
            // mode is on; a clean shot raises myLink, clears misses and plays a streak effect when
            // returnLinkID is nonzero.
            if (GameManager.Instance.wasFault == true || GameManager.Instance.changeOperater == true)
            {
                GameManager.Instance.myNotPotCount += 1;
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
                    GameManager.Instance.myLink = 0;
            }
            else
            {
                GameManager.Instance.myLink++;
                GameManager.Instance.myNotPotCount = 0;
                var id = GameBroadcastController.Instance.returnLinkID();
                if (id != 0)
                {
                    GameBroadcastController.Instance.DispatchEventEffectSelf(id, true);
                }
            }

        }
        else
        {
            // Online, only a fault resets the streak, and only the server side with a valid pot
            // raises it.
            if (GameManager.Instance.wasFault == true)
            {
                GameManager.Instance.myLink = 0;
                GameManager.Instance.myNotPotCount++;                
            }
            else if (isServer == true && GameManager.Instance.validPot == true)
            {
                GameManager.Instance.myLink++;
                GameManager.Instance.myNotPotCount = 0;
                Log.Info("己方 " + GameManager.Instance.myLink + " 连杆");
                var id = GameBroadcastController.Instance.returnLinkID();
                if (id != 0)
                {
                    GameBroadcastController.Instance.DispatchEventEffectSelf(id, true);
                }
            }
        }

        if (isServer == true)
        {
            // At three or more shots without a pot in a row, effect 27 is dispatched and added to
            // ballHitType. For example, three fault shots in a row offline take myNotPotCount from
            // 0 to 3.
            if (GameManager.Instance.myNotPotCount >= 3)
            {
                Log.Info("连续未进球 count = " + GameManager.Instance.myNotPotCount);
                var id = 27;
                GameBroadcastController.Instance.DispatchEventEffectSelf(id, true);
                GameManager.Instance.ballHitType.Add(id);
            }

            // isStriked stays true only if every ball's hitAdgeCount is 0; the loop stops at the
            // first nonzero count.
            var isStriked = true;
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount != 0)
                {
                    isStriked = false;
                    break;
                }
            }

            // Effect 33 fires when nothing was potted, a target ball is set and no ball had a
            // nonzero hitAdgeCount.
            if (GameManager.Instance.validPot == false && GameManager.Instance.targetBall != null && isStriked)
            {
                Log.LogGroup("BelbeVik", "击球无碰边");
                var ms = 33;
                GameBroadcastController.Instance.DispatchEventEffectSelf(ms, true);
                GameManager.Instance.ballHitType.Add(ms);
            }
        }

        return false;
    }
    
    /// <summary>
    /// Overridden with an empty body, so nothing happens for this mode.
    /// </summary>
    public override void setPoted()
    {
    }

    protected override void setTargetStatu(int ballNumber, Vector3 linePos, float powerDistance, Vector3 dir)
    {
        // hitInfo must hold the current aim raycast hit; on a legal target, the line gets the
        // power left after reaching it, powerDistance - hitInfo.distance.
        if (GameUtilsNine.IsTargetBall(ballNumber, TableDataNine.Instance.TargetID))
        {
            drawLine(linePos, hitInfo.transform.gameObject, powerDistance - hitInfo.distance, dir);

            // Guide lines and the circle appear only once the power reaches the hit ball; LevelAim
            // 1 also hides lineRenderer_2.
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
            // On a wrong ball, the wrongBall marker is shown at the hit ball shifted by -radius on
            // z, ballCollideFirst is set and both guide lines are hidden.
            wrongBall.SetActive(powerDistance >= hitInfo.distance);
            wrongBall.transform.position = hitInfo.transform.position + new Vector3(0, 0, -radius);
            circle.GetComponent<LineRenderer>().enabled = powerDistance >= hitInfo.distance;
            ballCollideFirst = true;
            lineRenderer_2.gameObject.SetActive(false);
            lineRenderer_3.gameObject.SetActive(false);
        }
    }

    protected override bool canHitBall(int ballNum)
    {
        // Only the current target ball may be hit.
        return GameUtilsNine.IsTargetBall(ballNum, TableDataNine.Instance.TargetID);
    }
}
