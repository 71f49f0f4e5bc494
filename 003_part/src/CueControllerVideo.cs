/*
 * Drives the cue, aim line, pocket markers and turn state from synced game events instead of local
 * input. OnEvent is the hub: aim and position messages queue per-message vector arrays in
 * multiplayerDataArray, turn-change messages run InitCueEnable-style setup or resetOffline, and
 * several IDs fall through to base.OnEvent. The input and send overrides (OnDown, OnDrag, OnUp,
 * sendFirstPower, sendWhiteAndCuePos, forceSendStop) do nothing, and Update only redraws target
 * lines. After balls stop, checkShot and ifNoWonAndNoLost judge faults and update the streak
 * counters myLink and myNotPotCount in GameManager.
 */
using DG.Tweening;
using System;
using System.Linq;
using QualeZo;
using UnityEngine;
using GameMain;
using DG.Tweening.Core.Easing;

public class CueControllerVideo : CueController
{
    /// <summary>
    /// Subscribes two IDs beyond the base set and then lets the base register its own, so the base
    /// must be paired with removeEventListener for both to be cleared.
    /// </summary>
    protected override void addEventListener()
    {
        Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.SYN_OPPONENT_AIM_POS, this.OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(GameMain.EventID.SYN_WATCH_COLOR_STATE_NOTIFY, this.OnEvent);

        base.addEventListener();
    }

    /// <summary>
    /// Mirrors addEventListener, dropping the same two IDs before the base removes the rest.
    /// </summary>
    protected override void removeEventListener()
    {
        Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.SYN_OPPONENT_AIM_POS, this.OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(GameMain.EventID.SYN_WATCH_COLOR_STATE_NOTIFY, this.OnEvent);

        base.removeEventListener();
    }

    /// <summary>
    /// Dispatches on the event ID; each branch casts content to the message type for that ID, so a
    /// mismatched payload throws InvalidCastException here. IDs not matched fall through to
    /// base.OnEvent at the end.
    /// </summary>
    protected override void OnEvent(object nEventID, object content)
    {
        GameMain.EventID id = (GameMain.EventID)nEventID;
        if (id == GameMain.EventID.SYN_OPPONENT_AIM_POS)
        {
            hideLoseIcon();
            game_self_power_dir_syn_toc dirSyn = (game_self_power_dir_syn_toc)content;
            // Converts every status entry to a Vector3, preserving message order, so each queued
            // array is one aim frame.
            Vector3[] datas = new Vector3[dirSyn.Status.Count];
            for (int i = 0; i < dirSyn.Status.Count; i++)
            {
                datas[i] = GameUtils.getVector3(dirSyn.Status[i]);
            }

            // Counts aim frames since the last first-shot message; SYN_OPPONENT_POS_FIRST resets
            // it to 0.
            counterFixPositionMulti += 1;
            int fixCounter = 4;
            // Normally the cue is locked only once four frames have arrived (counter 1, 2, 3, then
            // 4 >= 4). When multiFirstSteps.x lies strictly between 0 and 10, the first frame uses
            // a threshold of 0, so 1 >= 0 locks at once.
            if (multiFirstSteps.x > 0 && multiFirstSteps.x < 10 && counterFixPositionMulti == 1)
            {
                fixCounter = 0;
            }

            // Locks the cue only on the transition, so later frames leave the already-hidden cue
            // and line alone.
            if (!waitForShotOpponentTurn && counterFixPositionMulti >= fixCounter)
            {
                waitForShotOpponentTurn = true;
                setCueEnable(false);
                targetLine.SetActive(false);
            }
            multiplayerDataArray.Add(datas);
            // Unlike the other handled IDs, this one also passes the message on to the base
            // handler after queuing the frame.
            base.OnEvent(nEventID, content);
        }
        else if (id == GameMain.EventID.SYN_OPPONENT_POS_FIRST)
        {
            hideLoseIcon();
            game_first_power_dir_syn_toc firstDirSyn = (game_first_power_dir_syn_toc)content;
            // The five fields are read by fixed index 0 to 4, so fewer than five entries leaves
            // the previous first-shot values in place.
            if (firstDirSyn.Status.Count >= 5)
            {
                multiFirstShotQue = GameUtils.getVector3(firstDirSyn.Status[0]);
                multiFirstShotPower = GameUtils.getVector3(firstDirSyn.Status[1]);
                multiFirstShotDirection = GameUtils.getVector3(firstDirSyn.Status[2]);
                multiFirstShotRotationErler = GameUtils.getVector3(firstDirSyn.Status[3]);
                multiFirstSteps = GameUtils.getVector3(firstDirSyn.Status[4]);
            }
            else
            {
                Debug.Log("桌球数据有问题");
            }

            // Starts a fresh shot: counters, queued frames and ball-activity data are cleared and
            // the local cue is hidden whether or not the payload was complete.
            counterFixPositionMulti = 0;
            waitForShotOpponentTurn = true;
            firstShotDone = false;
            multiplayerDataArray.Clear();
            multiplayerBallActive.Clear();

            setCueEnable(false);
            targetLine.SetActive(false);

            if (isServer)
            {
                ShotPowerIndicator.MouseUp();
            }
        } 
        else if (id == GameMain.EventID.SYN_CHANGE_POS)
        {
            connLostIcon.SetActive(false);
            hideLoseIcon();
            if (!this.gameObject.activeSelf)
            {
                GetNewWhiteBallPosition(true);
            }

            // Cue rotation is restored in a coroutine, so it may finish after this handler
            // returns.
            StartCoroutine(resetCueRotation(content));
        } 
        else if (id == GameMain.EventID.SYN_OPPONENT_CUE_WHITE_BALL_POS)
        {
            game_white_pos_syn_toc whitePosSyn = (game_white_pos_syn_toc)content;
            Vector3 whiteBallPos = new Vector3();
            whiteBallPos.x = whitePosSyn.Status.X;
            whiteBallPos.y = whitePosSyn.Status.Y;
            whiteBallPos.z = whitePosSyn.Status.Z;

            // Positions whose z is not close to -0.24 are ignored entirely, leaving the cue ball
            // and queued data untouched.
            if (!GameUtils.Approximately(whiteBallPos.z, -0.24f))
            {
                return;
            }

            this.transform.position = whiteBallPos;

            // Queued aim frames are dropped because they were recorded against the old white ball
            // position.
            multiplayerDataArray.Clear();
            // Only x and y follow the ball; the cue keeps its own z depth.
            Vector3 cuePos = cue.transform.position;
            cuePos.x = whiteBallPos.x;
            cuePos.y = whiteBallPos.y;
            cue.transform.position = cuePos;
            return;
        }
        else if (id == GameMain.EventID.ACK_EXIT_GAME_SUCCESS)
        {
            HideAllControllers();
        }
        else if (id == GameMain.EventID.SYN_OPPONENT_POS)
        {
            game_opponent_power_dir_syn_toc dirSyn = (game_opponent_power_dir_syn_toc)content;
            Vector3[] datas = new Vector3[dirSyn.Status.Count];
            for (int i = 0; i < dirSyn.Status.Count; i++)
            {
                datas[i] = GameUtils.getVector3(dirSyn.Status[i]);
            }

            // Unlike the first-shot path, no frame counter is used here: the first frame locks the
            // cue immediately.
            if (!waitForShotOpponentTurn)
            {
                waitForShotOpponentTurn = true;
                setCueEnable(false);
                targetLine.SetActive(false);
            }
            multiplayerDataArray.Add(datas);
        }
        else if (id == GameMain.EventID.ACK_PON)
        {
            // Hides cue, aim line and hand, then shows the white-ball limits; the checks only
            // avoid redundant toggles.
            if (this.cue.GetComponent<Renderer>().enabled)
            {
                this.cue.GetComponent<Renderer>().enabled = false;
            }

            if (targetLine.gameObject.activeSelf)
            {
                targetLine.gameObject.SetActive(false);
            }
            HideHand();
            whiteBallLimits.SetActive(true);
            HideAllControllers();
        }
        else if (id == GameMain.EventID.SYN_CHANGE_CUE_POS)
        {
            if (!this.gameObject.activeSelf)
            {
                GetNewWhiteBallPosition(true);
            }
            resetCuePosition(content);
        }
        else if (id == GameMain.EventID.SYN_OPPONENT_SPIN_POW)
        {
            game_spin_pos_syn_toc offset = (game_spin_pos_syn_toc)content;
            // A status whose Y and Z both equal -999 routes the offset to SpinController2; every
            // other value goes to SpinController.
            if (offset.Status.Y == -999 && offset.Status.Y == offset.Status.Z)
            {
                this.cueSpinObject.GetComponent<SpinController2>().changePositionOpponent(GameUtils.getVector3(offset.Status));
            }
            else
            {
                this.cueSpinObject.GetComponent<SpinController>().changePositionOpponent(GameUtils.getVector3(offset.Status));
            }
        } 
        else if (id == GameMain.EventID.SYN_OPPONENT_POINT_POT_BALLS)
        {
            game_check_ball_types_syn_toc _ballTypeSyn = (game_check_ball_types_syn_toc)content;
            Log.Info("更新分球");
            checkBallsTypes(false, false, _ballTypeSyn.Status);
            return;
        }
        else if (id == GameMain.EventID.SYN_CALL_POT)
        {
            game_call_pot_syn_toc potSyn = (game_call_pot_syn_toc)content;
            // Status is used directly as an index into calledPockets, so it must be within that
            // array's range.
            calledPockets[potSyn.Status].SetActive(true);
            // Pocket indices 1 and 4 get the half sprite; all others get the full sprite.
            if (potSyn.Status == 1 || potSyn.Status == 4)
            {
                calledPockets[potSyn.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketHalf;
            }
            else
            {
                calledPockets[potSyn.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketFull;
            }
            hidePocketButtons();
        }
        else if (id == GameMain.EventID.SYN_WATCH_COLOR_STATE_NOTIFY)
        {
            game_watch_color_state_notify_toc colorState = (game_watch_color_state_notify_toc)content;
            int mySeatId = Singleton<TableData>.Instance.getMySeatId();
            int mingColorState = 0;
            // Seat 1 reads ColorState[0]; every other seat reads ColorState[1].
            if (mySeatId == 1)
            {
                mingColorState = colorState.ColorState[0];
            }
            else
            {
                mingColorState = colorState.ColorState[1];
            }
            // A value above 0 means groups are assigned; exactly 1 means this seat owns solids,
            // any other positive value means stripes.
            if (mingColorState > 0)
            {
                // Assignment runs only once per game; a second positive notice after
                // playersHaveTypes is set is logged as an error and changes nothing.
                if (!GameManager.Instance.playersHaveTypes)
                {
                    GameManager.Instance.playersHaveTypes = true;
                    potedBallsGUI.potedBallsVisible = true;
                    if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode || GameManager.Instance.FriendMode)
                    {
                        GameObject.FindObjectOfType<PotedBallsGUIController>().showPotedBallsBeforeHaveTypes(false);
                    }
                    bool ownSolidBalls = mingColorState == 1;
                    Log.Info("更新分球");
                    potedBallsGUI.showPotedBalls(ownSolidBalls, true, true);

                    // Advances the tutorial only while its step is still before the PvP aim-target
                    // step.
                    if (GuideManager.Instance.IsGuide && GuideManager.Instance.GuideID < GuideManager.Instance.PvpAimTargetID)
                    {
                        GuideManager.Instance.ShowNextTargetGuide();
                    }
                }
                else
                {
                    Log.Error("服务端重复分色!!!!");
                }
            }
        }
        else if (id == GameMain.EventID.SYN_OPPONENT_POS_OR_CONTINUE)
        {
            hideLoseIcon();
            game_self_power_dir_syn_toc dirSyn = (game_self_power_dir_syn_toc)content;
            Vector3[] datas = new Vector3[dirSyn.Status.Count];
            for (int i = 0; i < dirSyn.Status.Count; i++)
            {
                datas[i] = GameUtils.getVector3(dirSyn.Status[i]);
            }

            counterFixPositionMulti += 1;
            int fixCounter = 4;
            if (multiFirstSteps.x > 0 && multiFirstSteps.x < 10 && counterFixPositionMulti == 1)
            {
                fixCounter = 0;
            }

            if (!waitForShotOpponentTurn && counterFixPositionMulti >= fixCounter)
            {
                waitForShotOpponentTurn = true;
                setCueEnable(false);
                targetLine.SetActive(false);
            }
            multiplayerDataArray.Add(datas);
        }
        else if (id == GameMain.EventID.ACK_POTS)
        {
            // change Operater
            game_change_player_notify changeNotify = (game_change_player_notify)content;
            // Pocket buttons are hidden only when NotCallPotClickShotNum is positive;
            // called-pocket markers are always cleared.
            if (GameManager.Instance.NotCallPotClickShotNum > 0)
            {
                hidePocketButtons();
            }
            hideCalledPockets();
            Log.Info("清除定袋数据");
            checkPoted();
            if (GameManager.Instance.AIMode)
            {
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    // With no default message pending, the self-start effect plays only when the
                    // streak myLink is 0; otherwise the opponent's fault type is fetched and
                    // handled.
                    if (false == GameManager.Instance.IsInPlayDefultMsg)
                    {
                        if (GameManager.Instance.myLink == 0)
                            GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART);
                    }
                    else
                    {
                        int faultType = GameBroadcastController.Instance.OppoFault();
                        doHandleFault(faultType);
                    }

                    // Player 1's group is copied as-is on player 1's turn and inverted on the
                    // other turn, so ownSolids always describes whoever is shooting.
                    if (GameManager.Instance.offlinePlayer1OwnSolid)
                    {
                        GameManager.Instance.ownSolids = true;
                    } else
                    {
                        GameManager.Instance.ownSolids = false;
                    }

                    GameManager.Instance.offlinePlayerTurn = 1;
                    // Timers are reset only while the game is undecided.
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        gameControllerScript.resetTimers(1);

                    // The white ball is re-placed if this object is inactive or either
                    // table-bounds check fails for it.
                    if (!this.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        GetNewWhiteBallPosition(true);
                    }

                    // A free-ball turn hands the white ball to the player for placement.
                    if (changeNotify.WhiteFree)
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
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        gameControllerScript.resetTimers(2);
                }
                resetOffline();
            }
            else
            {
                if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                {
                    hideLoseIcon();
                }
                int mySeatId = Singleton<TableData>.Instance.getMySeatId();
                int operateId = Singleton<TableData>.Instance.OperateId;
                Log.Info("换 mySeatId = " + mySeatId + " operateId = " + operateId);

                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    if (false == GameManager.Instance.IsInPlayDefultMsg)
                    {
                        if (GameManager.Instance.myLink == 0)
                            GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART);
                    }
                    else
                    {
                        int faultType = GameBroadcastController.Instance.OppoFault();
                        doHandleFault(faultType);
                    }
                    Log.Warning("换自己击球");
                    if (!this.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        GetNewWhiteBallPosition(true);
                    }

                    if (changeNotify.WhiteFree)
                    {
                        showHand();
                    }

                    // The turn-change sound is played when taking the turn only if isServer was
                    // false, and when losing it only if isServer was true.
                    if (!isServer)
                    {
                        AudioManager.PlayEffect(GameMain.SoundID.SOUND_SHOT_CHANGE);
                    }

                    // In replay the self-turn switch is delayed 0.1 s; otherwise Invoke with 0
                    // runs it on the next frame rather than inline.
                    if (GameManager.Instance.isReplay)
                    {
                        Invoke("_setSelfTurn", 0.1f);
                    }
                    else
                    {
                        Invoke("_setSelfTurn", 0.0f);
                    }
                }
                else
                {
                    Log.Info("换对手击球");
                    if (!this.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        GetNewWhiteBallPosition(true);
                    }
                    if (isServer)
                    {
                        AudioManager.PlayEffect(GameMain.SoundID.SOUND_SHOT_CHANGE);
                    }
                    // Replay uses the delayed _setOtherTurn call; live play runs the
                    // setOpponentTurn coroutine instead.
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
        }
        else if (id == GameMain.EventID.ACK_SCENE_ERROR || id == GameMain.EventID.ACK_LINKINFO)
        {
            // Both choices reset all game data first: the first returns to the hall window, the
            // second restarts playback from the full recorded message list.
            UIManager.Instance.ShowOkCancelPopCallback(() => 
            {
				GameManager.Instance.resetAllData();
				TableData.Instance.resetTable();
                UIManager.Instance.ShowPanel(PanelID.HallWindow);
            },()=> 
            {
				GameManager.Instance.resetAllData();
                SingletonMono<RecordPlayMsgManager>.Instance.StartPlayMsg(PlayBackData.Instance.CurTotalRecordMsg.Datas.ToList());
            },"当前网络状态不好","退 出","重 播","提示");
        }
        else
        {
            base.OnEvent(nEventID, content);
        }
    }

    /// <summary>
    /// Clears per-shot state, decides whether a pocket must be called, then schedules the
    /// controllers to reappear after 0.25 s through tweens registered with GameManager. Finally it
    /// resets movement data on every ball except a potted cue ball.
    /// </summary>
    public override void resetOffline()
    {
        RemoveAiAdjusement();
        cueSpinObject.GetComponent<SpinController>().resetPositions();
        cueSpinObject.GetComponent<SpinController2>().resetPositions();

        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().potedNum = -1;
        GameManager.Instance.noTypesPotedSolid = false;
        GameManager.Instance.noTypesPotedStriped = false;
        GameManager.Instance.hitErrorBallID = 0;
        ballsInMovement = false;
        GameManager.Instance.firstBallTouched = false;
        GameManager.Instance.ballTouchedBand = 0;
        GameManager.Instance.wasFault = false;
        GameManager.Instance.changeOperater = false;
        // The fault message is captured before being cleared because the delayed show callback
        // below still needs it.
        int faultMessage = GameManager.Instance.faultMessageID;
        GameManager.Instance.faultMessageID = 0;
        GameManager.Instance.validPot = false;
        GameManager.Instance.isEnableDragBall = false;
        gameControllerScript.updateBtnResetOne();
        Singleton<TableData>.Instance.IsFirstShotPot = false;
        isServer = true;
        hideCalledPockets();
        HideInfiniteScore();
        HideInfiniteDoubleGoal();
        GameManager.Instance.calledPocket = true;
        // Cancels any pending Invoke calls on this component, such as a queued turn switch.
        CancelInvoke();
        steps = 0f;

        GameManager.Instance.calledPocket = true;
        // On turn 1 with groups assigned, calling every shot triggers the pocket prompt right
        // away.
        if (gameControllerScript.CurTurn == 1 && GameManager.Instance.callPocketAll && GameManager.Instance.playersHaveTypes == true)
        {
            GameManager.Instance.calledPocket = false;
            CanShowControllers = false;
            callPocket(true);
        }

        if (gameControllerScript.CurTurn == 1 && GameManager.Instance.callPocketBlack && GameManager.Instance.playersHaveTypes == true)
        {
            // With black-only calling, the prompt appears once the shooter's own group reaches 7
            // potted balls, for example solidPoted of 7 when ownSolids is true.
            if (GameManager.Instance.ownSolids && GameManager.Instance.solidPoted >= 7)
            {
                GameManager.Instance.calledPocket = false;
                CanShowControllers = false;
                callPocket(true);
            }
            else if (!GameManager.Instance.ownSolids && GameManager.Instance.stripedPoted >= 7)
            {
                GameManager.Instance.calledPocket = false;
                CanShowControllers = false;
                callPocket(true);
            }
        }

        // Reset to true regardless of the pocket-call branches above, so the delayed show is
        // allowed to proceed.
        CanShowControllers = true;
        // Because && binds tighter than ||, controllers reappear when neither win nor loss is set,
        // or in PvE and PvE bonus modes even after the game is decided.
        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost || (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode))
        {
            // AI turn (CurTurn 2 in AI modes): controllers show with default arguments and the
            // power animation plays instead of the visibility fade.
            if ((GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) && gameControllerScript.CurTurn == 2)
            {
                DG.Tweening.Sequence showSequence = DOTween.Sequence();
                showSequence.AppendInterval(0.25f);
                showSequence.AppendCallback(delegate ()
                {
                    ShowAllControllers();
                    DrawTargetLines();
                });
                GameManager.Instance.AddSequence(showSequence);

                if (GuideManager.Instance.IsGuide && GameManager.Instance.isInGameScene && GuideManager.Instance.IfNextTarget)
                {
                    // Guide target 14 defers its hint while IsShowBallUINext is positive,
                    // consuming one count per reset; any other target shows the hint after 0.75 s.
                    if (GuideManager.Instance.CurrGuideConfig.TargetId != 14 || GuideManager.Instance.IsShowBallUINext <= 0)
                    {
                        DG.Tweening.Sequence guideSequence = DOTween.Sequence();
                        guideSequence.AppendInterval(0.75f);
                        guideSequence.AppendCallback(delegate ()
                        {
                            GuideManager.Instance.ShowNextTargetGuide();
                        });
                        GameManager.Instance.AddSequence(guideSequence);
                    } else
                    {
                        GuideManager.Instance.IsShowBallUINext--;
                    }
                }

                ShotPowerIndicator.playShotPowerAnimation();
            }
            else
            {
                DG.Tweening.Sequence showSequence = DOTween.Sequence();
                showSequence.AppendInterval(0.25f);
                showSequence.AppendCallback(delegate ()
                {
                    if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
                    {
                        // In PvE modes controllers stay hidden when the last fault was the white
                        // ball being potted; in other modes they always show.
                        if (!faultMessage.Equals(GameBroadcastController.Instance.WhiteBallIn()))
                        {
                            ShowAllControllers(GuideManager.Instance.IsBestAngle, GuideManager.Instance.IsAutoAngle);
                        }
                    }
                    else
                    {
                        ShowAllControllers(GuideManager.Instance.IsBestAngle, GuideManager.Instance.IsAutoAngle);
                    }

                    // At the parallel-cue guide step the cue's z rotation is zeroed while x and y
                    // angles are kept.
                    if (GuideManager.Instance.IsGuide && GuideManager.Instance.GuideID == GuideManager.Instance.PveCueParallelTargetID)
                    {
                        Quaternion cueQuaternion = cue.transform.rotation;
                        cueQuaternion.eulerAngles = new Vector3(cueQuaternion.eulerAngles.x, cueQuaternion.eulerAngles.y, 0);
                        rotateCueEx(cueQuaternion);
                    }
                    DrawTargetLines();
                });
                GameManager.Instance.AddSequence(showSequence);

                if (GuideManager.Instance.IsGuide && GameManager.Instance.isInGameScene && GuideManager.Instance.IfNextTarget)
                {
                    if (GuideManager.Instance.CurrGuideConfig.TargetId != 14 || GuideManager.Instance.IsShowBallUINext <= 0)
                    {
                        DG.Tweening.Sequence guideSequence = DOTween.Sequence();
                        guideSequence.AppendInterval(0.75f);
                        guideSequence.AppendCallback(delegate ()
                        {
                            GuideManager.Instance.ShowNextTargetGuide();
                        });
                        GameManager.Instance.AddSequence(guideSequence);
                    }
                    else
                    {
                        GuideManager.Instance.IsShowBallUINext--;
                    }
                }
                ShotPowerIndicator.playMakeVisible(true);
            }
        }

        // Index 0 is the cue ball: its movement data is kept while it is potted, whereas every
        // object ball is reset.
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            LockZPosition ball = GameManager.Instance.balls[i].GetComponent<LockZPosition>();
            if (i == 0)
            {
                if (!ball.poted)
                {
                    ball.resetMoveData();
                }
            }
            else
            {
                ball.resetMoveData();
            }
        }
    }

    /// <summary>
    /// Shows the aim line, the cue aligned to ball 0 and the pocket checker, but only inside the
    /// game scene and while CanShowControllers allows it. On the shooting side it then either
    /// handles a pending AI free ball or defers to AiHandle.
    /// </summary>
    public override void ShowAllControllers(bool isGuide = false, bool isRotate = true)
    {
        if (!GameManager.Instance.isInGameScene)
        { return; }

        if (CanShowControllers)
        {
            this.targetLine.SetActive(true);
            // The cue takes ball 0's x and y but keeps its own z.
            cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, cue.transform.position.z);
            setCueEnable(true);
            this.checkPots.SetActive(true);
            if (isServer)
            {
                // A pending AI free ball is consumed once: the flag is cleared, the object moves
                // to the white-ball layer, and the controls just shown are hidden again.
                if (GameManager.Instance.IsAiFreeBall)
                {
                    GameManager.Instance.AIIsInMoveBall = true;
                    GameManager.Instance.IsAiFreeBall = false;
                    this.gameObject.layer = WhiteBallLayerIndex;

                    this.targetLine.SetActive(false);
                    setCueEnable(false);
                    this.checkPots.SetActive(false);

                    bool sendCallPocket = false;
					if (GameManager.Instance.callPocketAll && GameManager.Instance.playersHaveTypes)
					{
						sendCallPocket = true;
					}
					// Here the group checked is the one player 1 does not own, so the black pocket
					// is called when that side has potted 7.
					if (GameManager.Instance.callPocketBlack && GameManager.Instance.playersHaveTypes)
					{
						if (GameManager.Instance.offlinePlayer1OwnSolid && GameManager.Instance.stripedPoted >= 7)
						{
							sendCallPocket = true;
						}
						else if (!GameManager.Instance.offlinePlayer1OwnSolid && GameManager.Instance.solidPoted >= 7)
						{
							sendCallPocket = true;
						}
					}

                    if (sendCallPocket)
                    {
                        callPocket(false);
                    }
                }
                else
                {
                    // AiHandle is empty in this class, so this branch has no further effect here.
                    AiHandle(isGuide, isRotate);
                }
            }
        }
    }

    /// <summary>
    /// Empty, so the white ball is never moved automatically by this controller.
    /// </summary>
    protected override void autoMoveWhiteBall()
    {
		
	}

	protected override void AiHandle(bool isGuide = false, bool isRotate = true)
    {

    }

    /// <summary>
    /// Replaces the base Update entirely; only the target lines are redrawn each frame.
    /// </summary>
    protected override void Update()
    {
		DrawTargetLines();
    }

    /// <summary>
    /// Empty, so no fault message is sent from this controller.
    /// </summary>
    public override void SendFaultMsg()
    {
       
    }

	/// <summary>
	/// Returns immediately, so the LeftTime == 0 checks in InitCueEnable have no effect here.
	/// </summary>
	protected override void forceSendStop()
    {
		return;
    }

	/// <summary>
	/// Empty, so no first-shot data is sent from here.
	/// </summary>
	protected override void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos)
    {
		
    }

	/// <summary>
	/// Judges a shot when neither win nor loss is set. It returns true only when an offline PvE,
	/// PvE bonus or Lucky shot was a fault, which ends the game as a loss; otherwise it updates
	/// streaks and returns false.
	/// </summary>
	protected override bool ifNoWonAndNoLost()
    {
        // Always false, so the re-spot condition below depends only on the mode flags.
        bool homeBreakNoBall = false;
        // Break case: nothing struck yet, no valid pot, fewer than two balls touched, and not PvE
        // bonus, so the break is a fault.
        if (!GameManager.Instance.ballsStriked && !GameManager.Instance.validPot && GameManager.Instance.ballTouchBeforeStrike.Count < 2 && !GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.StartHitAtnoy();
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
            if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !GameManager.Instance.pveBonusMode && !homeBreakNoBall)
            {
                GetNewWhiteBallPosition();
            }
        }
        else if (!GameManager.Instance.ballsStriked && GameManager.Instance.validPot)
        {
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
        }
        else
        {
            GameManager.Instance.ballsStriked = true;
			Log.Info("更新分球");
            // Normal shot: group assignment is rechecked before the fault rules below.
            checkBallsTypes(GameManager.Instance.wasFault, true, false);

            // No ball touched at all is a fault; the NullHit message is stored only if no earlier
            // fault message exists, so the first fault found wins.
            if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault)
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0) GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit();
            }
            if (GameManager.Instance.firstBallTouched && GameManager.Instance.ballTouchedBand == 0)//碰到第一个球之后没有碰边
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0) GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitAtony();
            }
            // Missing a valid pot is a fault except in PvE AI mode, and passes the turn outside
            // PvE and PvE bonus modes.
            if (!GameManager.Instance.validPot)
            {
                if (!GameManager.Instance.pveAIMode)
                {
                    GameManager.Instance.wasFault = true;
                }
                if ((!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode))
                {
                    GameManager.Instance.changeOperater = true;
                }
            }
        }

        opponentBallsStoped = true;
        // Offline PvE, PvE bonus and Lucky modes treat any fault as an immediate loss and return
        // early.
        if (GameManager.Instance.offlineMode)
        {
            if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode || GameManager.Instance.LuckyMode)
            {
                if (GameManager.Instance.wasFault)
                {
                    if (GameManager.Instance.wasFault)
                    {
                        Log.LogGroup("DevLog", "闯关模式击球错误  重新开始");
                    }
                    if (GameManager.Instance.pveIsOtherPot)
                    {
                        Log.LogGroup("DevLog", "闯关模式进球错误  重新开始");
                    }
                    
                    GameManager.Instance.iLost = true;
                    sendBallHitType();
                    return true;
                }
            }

            // Offline streaks: a fault or turn change adds one missed shot and, outside AI modes,
            // breaks the streak; a clean shot extends it.
            if (GameManager.Instance.wasFault || GameManager.Instance.changeOperater)
            {
                GameManager.Instance.myNotPotCount += 1;
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
                {
                    GameManager.Instance.myLink = 0;
                }
			}
            else
            {
                GameManager.Instance.myLink += 1;
                GameManager.Instance.myNotPotCount = 0;
            }
        }
        else
        {
            // Online only faults and valid pots on the shooting side change the counters; a clean
            // shot with no pot leaves both as they are.
            if (GameManager.Instance.wasFault)
            {
                GameManager.Instance.myLink = 0;
                GameManager.Instance.myNotPotCount += 1;  
            }
            else
            {
                if (isServer)
                {
                    if (GameManager.Instance.validPot)
                    {
                        GameManager.Instance.myLink += 1;
                        GameManager.Instance.myNotPotCount = 0;
                    }
                }
            }
        }

        if (isServer)
        {
            long type;
            var isNoCollideBand = true;

            // Three or more consecutive misses broadcasts the streak effect, for example
            // myNotPotCount going 2 then 3 triggers it.
            if (GameManager.Instance.myNotPotCount >= 3)
            {
                Log.Info("连续未进球 count = " + GameManager.Instance.myNotPotCount);
                type = (int)EBroadcastEffect.ContinueNotInNum;
                GameBroadcastController.Instance.DispatchEventEffectSelf((int)type, true);
                GameManager.Instance.ballHitType.Add((int)type);
            }

            // isNoCollideBand stays true only if no ball touched a cushion during the shot.
            foreach (GameObject ball in GameManager.Instance.balls)
            {
                if (ball.GetComponent<LockZPosition>().hitAdgeCount != 0)
                {
                    isNoCollideBand = false;
                    break;
                }
            }
            // A shot that missed, had a target ball and touched no cushion broadcasts the no-edge
            // effect.
            if (!GameManager.Instance.validPot && GameManager.Instance.targetBall != null && isNoCollideBand)
            {
                Log.LogGroup("DevLog", "击球无碰边");
                type = (int)EBroadcastEffect.ImpactNoEdge;
                GameBroadcastController.Instance.DispatchEventEffectSelf((int)type, true);
                GameManager.Instance.ballHitType.Add((int)type);
            }
        }
        return false;
    }

    /// <summary>
    /// Entry point after balls stop: wins add to the streak, an offline win with a fault becomes a
    /// loss, and undecided games go through ifNoWonAndNoLost. setPoted and sendBallHitType run last
    /// unless that check returned true.
    /// </summary>
    public override void checkShot()
    {
        Log.Info("checkShot ");
        if (GameManager.Instance.iWon)
        {
            GameManager.Instance.myLink += 1;
            GameManager.Instance.myNotPotCount = 0;
            if (!GameManager.Instance.wasFault)
            {
                HideAllControllers();
                opponentBallsStoped = true;
            } else
            {
                if (GameManager.Instance.offlineMode)
                {
                    GameManager.Instance.iLost = true;
                    GameManager.Instance.iWon = false;
                    HideAllControllers();
                } else
                {
                    opponentBallsStoped = true;
                }
            }
        } else
        {
            if (GameManager.Instance.iLost)
            {
                if (!GameManager.Instance.offlineMode)
                {
                    opponentBallsStoped = true;
                }
            }
            else
            {
                if (this.ifNoWonAndNoLost())
                {
                    return;
                }
            }
        }

        setPoted();
        sendBallHitType();
    }

    /// <summary>
    /// Nothing is sent here: a fault breaks the streak and the hit-type list is cleared, discarding
    /// the effects recorded in ifNoWonAndNoLost.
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
    /// Empty, as are OnDrag and OnDown, so pointer input never moves or fires the cue in this
    /// controller.
    /// </summary>
    public override void OnUp()
    {
       
    }

    public override void OnDrag(bool forceDrag = false)
    {
       
    }

    public override void OnDown(bool forceDrag = false)
    {
        return;
    }

    /// <summary>
    /// Empty, so white ball and cue positions are never sent.
    /// </summary>
    protected override void sendWhiteAndCuePos()
    {
        
    }

	/// <summary>
	/// Sets up the turn from table data: the seat that matches OperateId becomes the shooting side,
	/// AI mode always shoots, and the white ball is re-placed if inactive. If balls are still
	/// moving it freezes the timer and waits; otherwise it restores the cue's rotation and position
	/// and shows the controls.
	/// </summary>
	public override void InitCueEnable()
    {
        GameManager.Instance.hasCueInHand = false;
        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
        {
            RemoveAiAdjusement();
            isServer = true;
            GameManager.Instance.offlinePlayerTurn = 1;
            // On the first hit or an offline free ball, an inactive white ball is re-placed and
            // the hand is shown; otherwise the hand is hidden.
            if (Singleton<TableData>.Instance.IsFirstHit || Singleton<TableData>.Instance.IsWhiteFreeOffline)
            {
                if (!GameManager.Instance.whiteBall.activeSelf)
                {
                    GetNewWhiteBallPosition(Singleton<TableData>.Instance.IsFirstHit);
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
        // AI mode overrides the seat check, so this side always acts as the shooter.
        if (GameManager.Instance.AIMode)
        {
            isServer = true;
        }

        if (GameManager.Instance.InfiniteMode)
        {
            this.ballHand.gameObject.SetActive(false);
        }

        // Read once before any repositioning; true means at least one ball has not stopped.
        bool isBallsMoving = !spawnBallsScript.allBallStop();
        if (!GameManager.Instance.whiteBall.activeSelf)
        {
            GetNewWhiteBallPosition(Singleton<TableData>.Instance.IsFirstHit);
        }
        if (GameManager.Instance.AIMode)
        {
            hideLoseIcon();
        }
        bool autoShowController = false;
        // Called after the turn branches above, so it runs even when showHand was called there.
        HideHand();
        // Balls still moving: controls hide and the flags are set to wait for stopping, as shooter
        // or as watcher, then the timer stops and setup ends here.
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

        // A stored cue power restores the cue's rotation from its W, X, Y and Z fields; without
        // one the current rotation is kept.
        if (Singleton<TableData>.Instance.CuePower != null)
        {
            Quaternion cueRota = new Quaternion();
            cueRota.w = Singleton<TableData>.Instance.CuePower.W;
            cueRota.x = Singleton<TableData>.Instance.CuePower.X;
            cueRota.y = Singleton<TableData>.Instance.CuePower.Y;
            cueRota.z = Singleton<TableData>.Instance.CuePower.Z;

            cue.transform.rotation = cueRota;
        }

        Vector3 cuePos = cue.transform.position;
        cuePos.x = GameManager.Instance.whiteBall.transform.position.x;
        cuePos.y = GameManager.Instance.whiteBall.transform.position.y;
        cue.transform.position = cuePos;

        steps = 0f;
        ballsInMovement = false;
        // The shooting side shows its controllers at once and notes that, so the cue enable at the
        // end is skipped for it.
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
                    ShowAllControllers(false, true);
                    autoShowController = true;
                }
                else
                {
                    ShowAllControllers(false, true);
                    autoShowController = true;
                }
                dataSent = false;                
            }
            else
            {
                CanShowControllers = true;
                ShowAllControllers(false, true);
                autoShowController = true;
            }

            if (Singleton<TableData>.Instance.LeftTime == 0)
            {
                forceSendStop();
            }
        }
        else
        {
            opponentBallsStoped = false;
            dataSent = false;
            shouldShot = false;
            if (Singleton<TableData>.Instance.LeftTime == 0)
            {
                forceSendStop();
            }
        }
        GameManager.Instance.stopTimer = false;
        // Realigned to ball 0 after the controls are shown, keeping the cue's own z.
        cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, cue.transform.position.z);
        // The watching side never called ShowAllControllers, so its cue is enabled here directly.
        if (!autoShowController)
        {
            setCueEnable(true);
        }
    }

    /// <summary>
    /// Only sets the cue-in-hand flag; it does not call the base showHand.
    /// </summary>
    protected override void showHand()
    {
        GameManager.Instance.hasCueInHand = true;
    }
}
