/*
 * Drives a nine-ball cue, white ball, target ball and pocket markers from broadcast events, not
 * from local pointer input: the pointer handlers and the methods that send shots, positions and
 * faults are empty overrides. OnEvent converts each network payload into Vector3 frames, cue
 * locks, white-ball moves or pocket markers, and passes any event it does not handle to the base
 * controller. After the balls stop, setTurnOffline calls checkShot, which calls ifNoWonAndNoLost
 * to set the fault, link and no-pot counters on the shared GameManager singleton; it then switches
 * turns and calls resetOffline to clear those per-shot flags. InitCueEnable rebuilds the cue state
 * from TableData depending on whether balls are still moving.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameMain;
using Google.Protobuf.Collections;
using QualeZo;
using UnityEngine;

/// <summary>
/// Subclass of CueControllerNine. It overrides event handling, shot judging and turn handling, and
/// reads the current target ball from TableDataNine.
/// </summary>
public class CueControllerWatchNine : CueControllerNine
{
    /// <summary>
    /// Subscribes to the extra cue-angle broadcast before the base subscriptions. It must stay
    /// paired with removeEventListener so that OnEvent is not left registered after teardown.
    /// </summary>
    protected override void addEventListener()
    {
        Singleton<EventEngine>.Instance.AddEventListener(EventID.WATCH_NINE_BROATCAST_CUE_ANGLE, this.OnEvent);
        base.addEventListener();
    }

    /// <summary>
    /// Mirror of addEventListener; removes the same extra event id and then the base listeners.
    /// </summary>
    protected override void removeEventListener()
    {
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.WATCH_NINE_BROATCAST_CUE_ANGLE, this.OnEvent);
        base.removeEventListener();
    }

    /// <summary>
    /// Handles events by comparing the id against one event at a time. Most handled branches return
    /// early. Anything that reaches the end of the else chain is forwarded to base.OnEvent, so an
    /// event added here without a return also runs the base handling.
    /// </summary>
    protected override void OnEvent(object nEventID, object content)
    {
        EventID eventID = (EventID)nEventID;
        if (eventID == EventID.GAME_CHANGEPLAYERTO)
        {
            // The payload is cast without a check, so GAME_CHANGEPLAYERTO must carry a
            // game_change_player_notify.
            game_change_player_notify game_player_notify = (game_change_player_notify)content;
            // A positive NotCallPotClickShotNum hides the pocket-selection buttons before the new
            // turn starts.
            if (GameManager.Instance.NotCallPotClickShotNum > 0)
            {
                this.hidePocketButtons();
            }
            // Recomputes the target ball on every turn change. isSelf is true when the operating
            // seat equals the local seat, which decides whose side of the GUI shows the target.
            this.offlineChangeTurnTargetBall(false, Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId());
            // Non-AI games follow the server's seat order. The else branch at 103 also updates the
            // offline turn bookkeeping on GameManager.
            if (!GameManager.Instance.AIMode)
            {
                if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                {
                    this.hideLoseIcon();
                }
                int mySeatId = Singleton<TableData>.Instance.getMySeatId();
                int operateId = Singleton<TableData>.Instance.OperateId;
                Log.Info("换 mySeatId = " + mySeatId.ToString() + " operateId = " + operateId.ToString(), Array.Empty<object>());
                // Local seat now holds the turn.
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    // While IsInPlayDefultMsg is set, the opponent's fault id from OppoFault is
                    // shown through doHandleFault. Otherwise the SELFSTART effect plays, but only
                    // when myLink is 0, meaning no break run is active.
                    if (GameManager.Instance.IsInPlayDefultMsg)
                    {
                        int faultId = GameBroadcastController.Instance.OppoFault();
                        this.doHandleFault(faultId, true, false);
                    }
                    else
                    {
                        if (GameManager.Instance.myLink == 0)
                        {
                            GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
                        }
                    }
                    Log.Warning("换自己击球", Array.Empty<object>());
                    // The white ball is respawned if this object is inactive or the white ball
                    // fails either table check, so the new turn never starts with the ball off the
                    // table.
                    if (!base.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        this.GetNewWhiteBallPosition(true);
                    }
                    // WhiteFree gives ball in hand. In this class showHand only sets hasCueInHand.
                    if (game_player_notify.WhiteFree)
                    {
                        this.showHand();
                    }
                    // The start sound plays only when isServer is still false, which is the state
                    // left from the opponent's turn. The opponent branch at 87 uses the opposite
                    // test, so the sound plays when the turn moves away from the side that was
                    // hitting.
                    if (!this.isServer)
                    {
                        AudioManager.PlayEffect(SoundID.SOUND_ID_UI_RANK_HIT_BALL_START, null, 1f);
                    }
                    // Replays delay _setSelfTurn by 0.1 s. Live games use a zero delay, but the
                    // call still goes through Invoke instead of running inline, so CancelInvoke in
                    // resetOffline can drop it.
                    if (GameManager.Instance.isReplay)
                    {
                        base.Invoke("_setSelfTurn", 0.1f);
                    }
                    else
                    {
                        base.Invoke("_setSelfTurn", 0f);
                    }
                }
                else
                {
                    Log.Info("换对手击球", Array.Empty<object>());
                    if (!base.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        this.GetNewWhiteBallPosition(true);
                    }
                    if (this.isServer)
                    {
                        AudioManager.PlayEffect(SoundID.SOUND_ID_UI_RANK_HIT_BALL_START, null, 1f);
                    }
                    if (GameManager.Instance.isReplay)
                    {
                        base.Invoke("_setOtherTurn", 0.1f);
                    }
                    else
                    {
                        // Live opponent turns run through the setOpponentTurn coroutine instead of
                        // a named Invoke.
                        base.StartCoroutine(this.setOpponentTurn(false));
                    }
                }
            }
            else
            {
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    if (GameManager.Instance.IsInPlayDefultMsg)
                    {
                        int faultId = GameBroadcastController.Instance.OppoFault();
                        this.doHandleFault(faultId, true, false);
                    }
                    else
                    {
                        if (GameManager.Instance.myLink == 0)
                        {
                            GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
                        }
                    }
                    // AI branch: ownSolids is taken from player 1's group when the local seat
                    // operates and is negated otherwise. offlinePlayerTurn becomes 1 or 2 to
                    // match.
                    GameManager.Instance.ownSolids = GameManager.Instance.offlinePlayer1OwnSolid;
                    GameManager.Instance.offlinePlayerTurn = 1;
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                    {
                        // Timers are restarted only while the game is undecided, so a finished
                        // game keeps its final timer state.
                        this.gameControllerScript.resetTimers(1, true);
                    }
                    if (!base.gameObject.activeSelf || !GameUtils.isBallInTable2(GameManager.Instance.whiteBall) || !GameUtils.isBallInTable(GameManager.Instance.whiteBall))
                    {
                        this.GetNewWhiteBallPosition(true);
                    }
                    if (game_player_notify.WhiteFree)
                    {
                        this.showHand();
                    }
                }
                else
                {
                    GameManager.Instance.ownSolids = !GameManager.Instance.offlinePlayer1OwnSolid;
                    GameManager.Instance.offlinePlayerTurn = 2;
                    if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                    {
                        this.gameControllerScript.resetTimers(2, true);
                    }
                }
                // Only the AI branch clears the per-shot GameManager flags here. The other
                // branches rely on the scheduled turn methods.
                this.resetOffline();
            }
            // Runs for both branches, once per turn change.
            GameBroadcastController.Instance.ShowWarnTipOnChange();
            return;
        }
        // Each broadcast carries one frame: a list of vectors converted one-to-one from Status.
        // Frames are appended to multiplayerDataArray for later playback. This branch has no
        // return, so after buffering, control continues down the else chain and reaches
        // base.OnEvent too.
        if (eventID == EventID.WATCH_NINE_BROATCAST_CUE_ANGLE)
        {
            this.hideLoseIcon();
            game_self_power_dir_syn_toc data = (game_self_power_dir_syn_toc)content;
            Vector3[] frame = new Vector3[data.Status.Count];
            for (int i = 0; i < data.Status.Count; i++)
            {
                frame[i] = GameUtils.getVector3(data.Status[i]);
            }
            // counterFixPositionMulti counts frames since the last SHOT_AIM reset. Local aiming is
            // locked once it reaches fixCounter, normally 4. If multiFirstSteps.x is strictly
            // between 0 and 10 and this is the first frame, fixCounter drops to 0, so the lock
            // happens at frame 1 instead of frame 4.
            this.counterFixPositionMulti++;
            int fixCounter = 4;
            if (this.multiFirstSteps.x > 0.0 && this.multiFirstSteps.x < 10.0 && this.counterFixPositionMulti == 1)
            {
                fixCounter = 0;
            }
            // The lock runs once: waitForShotOpponentTurn stays true until something else clears
            // it, and the cue and target line stay hidden.
            if (!this.waitForShotOpponentTurn && this.counterFixPositionMulti >= fixCounter)
            {
                this.waitForShotOpponentTurn = true;
                this.setCueEnable(false);
                this.targetLine.SetActive(false);
            }
            this.multiplayerDataArray.Add(frame);
        }
        // The first-shot payload needs at least five vectors, in this order: cue position, power,
        // direction, rotation Euler angles and steps. With fewer, the old values are kept and a
        // debug line is logged.
        if (eventID == EventID.NEW_RANK_BROATCAST_SHOT_AIM)
        {
            this.hideLoseIcon();
            game_first_power_dir_syn_toc firstPower = (game_first_power_dir_syn_toc)content;
            if (firstPower.Status.Count >= 5)
            {
                this.multiFirstShotQue = GameUtils.getVector3(firstPower.Status[0]);
                this.multiFirstShotPower = GameUtils.getVector3(firstPower.Status[1]);
                this.multiFirstShotDirection = GameUtils.getVector3(firstPower.Status[2]);
                this.multiFirstShotRotationErler = GameUtils.getVector3(firstPower.Status[3]);
                this.multiFirstSteps = GameUtils.getVector3(firstPower.Status[4]);
            }
            else
            {
                Debug.Log("桌球数据有问题");
            }
            // These resets run even when the payload was too short, so every SHOT_AIM starts a
            // fresh frame sequence with the counter at 0 and both buffers empty.
            this.counterFixPositionMulti = 0;
            this.waitForShotOpponentTurn = true;
            this.firstShotDone = false;
            this.multiplayerDataArray.Clear();
            this.multiplayerBallActive.Clear();
            this.setCueEnable(false);
            this.targetLine.SetActive(false);
            // When isServer is set, the power indicator is released as if the pointer had been
            // lifted, ending any local drag.
            if (this.isServer)
            {
                this.ShotPowerIndicator.MouseUp();
                return;
            }
            return;
        }
        else
        {
            // On reconnect the connection-lost and lose icons are cleared. The white ball is
            // respawned if this object was inactive, and the cue rotation is restored from the
            // payload by coroutine.
            if (eventID == EventID.GAME_RECONNECT)
            {
                this.connLostIcon.SetActive(false);
                this.hideLoseIcon();
                if (!base.gameObject.activeSelf)
                {
                    this.GetNewWhiteBallPosition(true);
                }
                base.StartCoroutine(this.resetCueRotation(content));
                return;
            }
            if (eventID == EventID.NEW_RANK_BROATCAST_WHITE_POSITION)
            {
                game_white_pos_syn_toc whitePosSyn = (game_white_pos_syn_toc)content;
                // The white position is rebuilt component by component from the protobuf message.
                Vector3 whitePos = new Vector3
                {
                    x = whitePosSyn.Status.X,
                    y = whitePosSyn.Status.Y,
                    z = whitePosSyn.Status.Z
                };
                // Updates whose z is not approximately -0.24 are ignored entirely, so neither the
                // ball nor the cue moves.
                if (!GameUtils.Approximately(whitePos.z, -0.24f))
                {
                    return;
                }
                base.transform.position = whitePos;
                // Clearing the frame buffer drops frames that arrived before the ball moved. The
                // cue then takes the new x and y but keeps its own z.
                this.multiplayerDataArray.Clear();
                Vector3 position = this.cue.transform.position;
                position.x = whitePos.x;
                position.y = whitePos.y;
                this.cue.transform.position = position;
                return;
            }
            else
            {
                if (eventID == EventID.HIDE_CUE)
                {
                    this.HideAllControllers();
                    return;
                }
                // Same frame format as the cue-angle broadcast. Here, though, aiming is locked on
                // the first frame whenever it is not already locked, with no counter threshold.
                if (eventID == EventID.NEW_RANK_BROATCAST_TO_NEXT_SHOT)
                {
                    game_opponent_power_dir_syn_toc opponentSyncPower = (game_opponent_power_dir_syn_toc)content;
                    Vector3[] frame = new Vector3[opponentSyncPower.Status.Count];
                    for (int j = 0; j < opponentSyncPower.Status.Count; j++)
                    {
                        frame[j] = GameUtils.getVector3(opponentSyncPower.Status[j]);
                    }
                    if (!this.waitForShotOpponentTurn)
                    {
                        this.waitForShotOpponentTurn = true;
                        this.setCueEnable(false);
                        this.targetLine.SetActive(false);
                    }
                    this.multiplayerDataArray.Add(frame);
                    return;
                }
                // A draw re-sit hides the cue renderer, target line, hand and controllers, and
                // shows the white-ball placement limits.
                if (eventID == EventID.GAME_DRAW_RESIT)
                {
                    if (this.cue.GetComponent<Renderer>().enabled)
                    {
                        this.cue.GetComponent<Renderer>().enabled = false;
                    }
                    if (this.targetLine.gameObject.activeSelf)
                    {
                        this.targetLine.gameObject.SetActive(false);
                    }
                    this.HideHand();
                    this.whiteBallLimits.SetActive(true);
                    this.HideAllControllers();
                    return;
                }
                // The white ball is respawned if this object is inactive, then the cue position is
                // restored from the payload.
                if (eventID == EventID.NEW_RANK_BROATCAST_WHITE_RETURN)
                {
                    if (!base.gameObject.activeSelf)
                    {
                        this.GetNewWhiteBallPosition(true);
                    }
                    this.resetCuePosition(content);
                    return;
                }
                if (eventID == EventID.NEW_RANK_BROATCAST_SPIN)
                {
                    game_spin_pos_syn_toc spinSyn = (game_spin_pos_syn_toc)content;
                    // The marker for the second spin controller is Y equal to -999 with Z equal to
                    // Y. For example, (0.2, -999, -999) goes to SpinController2, while (0.2, 0.3,
                    // -999) and (0.2, -999, 0) go to SpinController.
                    if (spinSyn.Status.Y == -999f && spinSyn.Status.Y == spinSyn.Status.Z)
                    {
                        this.cueSpinObject.GetComponent<SpinController2>().changePositionOpponent(GameUtils.getVector3(spinSyn.Status));
                        return;
                    }
                    this.cueSpinObject.GetComponent<SpinController>().changePositionOpponent(GameUtils.getVector3(spinSyn.Status));
                    return;
                }
                else if (eventID == EventID.GAME_CHECKTARGETBALLSTATUS)
                {
                    // Passes the server's ball-type status to checkBallsTypes with both flags
                    // false.
                    game_check_ball_types_syn_toc ballTypesSyn = (game_check_ball_types_syn_toc)content;
                    Log.Info("更新分球", Array.Empty<object>());
                    this.checkBallsTypes(false, false, ballTypesSyn.Status);
                    return;
                }
                else
                {
                    if (eventID == EventID.GAME_CALL_POCKET)
                    {
                        game_call_pot_syn_toc potSyn = (game_call_pot_syn_toc)content;
                        // Status is used directly as an index into calledPockets, so it must be
                        // within that array's range.
                        this.calledPockets[potSyn.Status].SetActive(true);
                        // Pockets 1 and 4 get the half sprite and every other index gets the full
                        // sprite.
                        if (potSyn.Status == 1 || potSyn.Status == 4)
                        {
                            this.calledPockets[potSyn.Status].GetComponent<SpriteRenderer>().sprite = this.opponentSurePocketHalf;
                        }
                        else
                        {
                            this.calledPockets[potSyn.Status].GetComponent<SpriteRenderer>().sprite = this.opponentSurePocketFull;
                        }
                        this.hidePocketButtons();
                        return;
                    }
                    if (eventID == EventID.WATCH_NINE_BROATCAST_COLOR_BALL)
                    {
                        // Seat 1 reads ColorState[0] and any other seat reads ColorState[1]. A
                        // value of 1 means solids, any other positive value means stripes, and 0
                        // or negative means groups are not assigned yet, so nothing happens.
                        game_watch_color_state_notify_toc colorState = (game_watch_color_state_notify_toc)content;
                        int mySeatId = Singleton<TableData>.Instance.getMySeatId();
                        int mySeatColor = 0;
                        if (mySeatId == 1)
                        {
                            mySeatColor = colorState.ColorState[0];
                        }
                        else
                        {
                            mySeatColor = colorState.ColorState[1];
                        }
                        if (mySeatColor > 0)
                        {
                            // Groups are assigned only once. A second positive color after
                            // playersHaveTypes is set is logged as an error and ignored.
                            if (!GameManager.Instance.playersHaveTypes)
                            {
                                GameManager.Instance.playersHaveTypes = true;
                                this.potedBallsGUI.potedBallsVisible = true;
                                if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode || GameManager.Instance.FriendMode)
                                {
                                    // In AI, PVP, pve-AI and friend modes, the pre-assignment
                                    // potted-balls display is switched off before the group
                                    // display is shown.
                                    FindObjectOfType<PotedBallsGUIController>().showPotedBallsBeforeHaveTypes(false);
                                }
                                bool ownSolids = mySeatColor == 1;
                                Log.Info("更新分球", Array.Empty<object>());
                                this.potedBallsGUI.showPotedBalls(ownSolids, true, true);
                                // During a guide that has not reached PvpAimTargetID, the next
                                // guide target is shown right after groups are assigned.
                                if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.GuideID < Singleton<GuideManager>.Instance.PvpAimTargetID)
                                {
                                    Singleton<GuideManager>.Instance.ShowNextTargetGuide(0);
                                    return;
                                }
                            }
                            else
                            {
                                Log.Error("服务端重复分色!!!!", Array.Empty<object>());
                                return;
                            }
                        }
                        return;
                    }
                    // Same buffering and fourth-frame lock as the cue-angle broadcast at 146, but
                    // this branch returns instead of falling through to the base.
                    if (eventID == EventID.NEW_RANK_BROATCAST_ANGLE_TO_NEXT_SHOT)
                    {
                        this.hideLoseIcon();
                        game_self_power_dir_syn_toc syncPower = (game_self_power_dir_syn_toc)content;
                        Vector3[] frame = new Vector3[syncPower.Status.Count];
                        for (int k = 0; k < syncPower.Status.Count; k++)
                        {
                            frame[k] = GameUtils.getVector3(syncPower.Status[k]);
                        }
                        this.counterFixPositionMulti++;
                        int fixCounter = 4;
                        if (this.multiFirstSteps.x > 0.0 && this.multiFirstSteps.x < 10.0 && this.counterFixPositionMulti == 1)
                        {
                            fixCounter = 0;
                        }
                        if (!this.waitForShotOpponentTurn && this.counterFixPositionMulti >= fixCounter)
                        {
                            this.waitForShotOpponentTurn = true;
                            this.setCueEnable(false);
                            this.targetLine.SetActive(false);
                        }
                        this.multiplayerDataArray.Add(frame);
                        return;
                    }
                    // These two events are consumed here so that the base handler does not act on
                    // them.
                    if (eventID == EventID.GAME_DELETE_ROOM || eventID == EventID.NEW_RANK_BROATCAST_PLAYER_STATUE)
                    {
                        return;
                    }
                }
            }
            // Every event not handled above, plus the cue-angle broadcast, reaches the base
            // handler here.
            base.OnEvent(nEventID, content);
            return;
        }
    }

    /// <summary>
    /// Applies the nine-ball scale and start position to the white ball's transform.
    /// </summary>
    protected override void SetWhiteBallScale()
    {
        base.transform.localScale = Vector3.one * GameUtilsNine.NineModeScale;
        base.transform.position = GameUtilsNine.WhiteBallInitPosNine;
    }

    /// <summary>
    /// Both parameters are ignored. The target is always recomputed by
    /// GameUtilsNine.SetTarget(true), stored in TableDataNine, and shown on the GUI for the side
    /// given by isSelf.
    /// </summary>
    protected override void offlineChangeTurnTargetBall(bool isFirst, bool isSelf)
    {
        Singleton<TableDataNine>.Instance.TargetID = GameUtilsNine.SetTarget(true);
        this.potedBallsGUI.SetTargetBall(Singleton<TableDataNine>.Instance.TargetID, isSelf);
    }

    /// <summary>
    /// Judges a shot that ended without a win or loss already set. The first branch handles a shot
    /// that struck nothing and potted nothing while touching fewer than two balls: it becomes a
    /// start-hit fault and the white ball is respawned. The second handles a valid pot with no
    /// strike. In the third, NullHit applies if no ball was touched and HitAtony if a ball was
    /// touched but no cushion. Returns true only when an offline pve or Lucky fault turns into a
    /// loss.
    /// </summary>
    protected override bool ifNoWonAndNoLost()
    {
        // newBall stays false, so the negation in the respawn condition below always passes.
        bool newBall = false;
        if (!GameManager.Instance.ballsStriked && !GameManager.Instance.validPot && GameManager.Instance.ballTouchBeforeStrike.Count < 2)
        {
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.StartHitAtnoy(false);
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
            if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !newBall)
            {
                this.GetNewWhiteBallPosition(false);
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
            if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault)
            {
                GameManager.Instance.wasFault = true;
                // faultMessageID is set only when it is still 0, so the first fault detected in a
                // shot keeps its message.
                if (GameManager.Instance.faultMessageID == 0)
                {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit(false);
                }
            }
            if (GameManager.Instance.firstBallTouched && GameManager.Instance.ballTouchedBand == 0)
            {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0)
                {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitAtony(false);
                }
            }
            // With no valid pot, the shot counts as a fault except in pve-AI mode, and the turn
            // changes except in pve mode.
            if (!GameManager.Instance.validPot)
            {
                if (!GameManager.Instance.pveAIMode)
                {
                    GameManager.Instance.wasFault = true;
                }
                if (!GameManager.Instance.pveMode)
                {
                    GameManager.Instance.changeOperater = true;
                }
            }
        }
        // Marks the shot as settled before the counters below are updated.
        this.opponentBallsStoped = true;
        if (GameManager.Instance.offlineMode)
        {
            // Offline pve and Lucky modes treat any fault as a loss. iLost is set, ballHitType is
            // cleared through sendBallHitType, and true is returned, so checkShot skips its own
            // cleanup.
            if ((GameManager.Instance.pveMode || GameManager.Instance.LuckyMode) && GameManager.Instance.wasFault)
            {
                if (GameManager.Instance.wasFault)
                {
                    Log.LogGroup("DevTrace", "闯关模式击球错误  重新开始", Array.Empty<object>());
                }
                if (GameManager.Instance.pveIsOtherPot)
                {
                    Log.LogGroup("DevTrace", "闯关模式进球错误  重新开始", Array.Empty<object>());
                }
                GameManager.Instance.iLost = true;
                this.sendBallHitType();
                return true;
            }
            // Offline counting: a fault or turn change adds one to myNotPotCount and resets the
            // link except in AI modes. A clean shot extends the link and zeroes the no-pot count.
            if (GameManager.Instance.wasFault || GameManager.Instance.changeOperater)
            {
                GameManager.Instance.myNotPotCount++;
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode)
                {
                    GameManager.Instance.myLink = 0;
                }
            }
            else
            {
                GameManager gameManager = GameManager.Instance;
                int myLink = gameManager.myLink;
                gameManager.myLink = myLink + 1;
                GameManager.Instance.myNotPotCount = 0;
            }
        }
        else if (GameManager.Instance.wasFault)
        {
            GameManager.Instance.myLink = 0;
            GameManager.Instance.myNotPotCount++;
        }
        else if (this.isServer && GameManager.Instance.validPot)
        {
            GameManager gameManager = GameManager.Instance;
            int myLink = gameManager.myLink;
            gameManager.myLink = myLink + 1;
            GameManager.Instance.myNotPotCount = 0;
            string str = "己方 ";
            myLink = GameManager.Instance.myLink;
            Log.Info(str + myLink.ToString() + " 连杆", Array.Empty<object>());
        }
        if (this.isServer)
        {
            // Starting from 0, three shots in a row without a pot give counts 1, 2, 3. At the
            // third, effect 27 is dispatched and recorded in ballHitType, and it fires again on
            // each later miss until a pot resets the count.
            if (GameManager.Instance.myNotPotCount >= 3)
            {
                Log.Info("连续未进球 count = " + GameManager.Instance.myNotPotCount.ToString(), Array.Empty<object>());
                int effectId = 27;
                GameBroadcastController.Instance.DispatchEventEffectSelf(effectId, true);
                GameManager.Instance.ballHitType.Add(effectId);
            }
            // isNoCollideBand stays true only if no ball registered a cushion hit.
            bool isNoCollideBand = true;
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount != 0)
                {
                    isNoCollideBand = false;
                    break;
                }
            }
            // Effect 33 fires when nothing was potted, a target ball exists and the loop found no
            // ball with a nonzero hitAdgeCount.
            if (!GameManager.Instance.validPot && GameManager.Instance.targetBall != null && isNoCollideBand)
            {
                Log.LogGroup("DevTrace", "击球无碰边", Array.Empty<object>());
                int effectId = 33;
                GameBroadcastController.Instance.DispatchEventEffectSelf(effectId, true);
                GameManager.Instance.ballHitType.Add(effectId);
            }
        }
        return false;
    }

    /// <summary>
    /// In this class, sending the hit types only resets the link after a fault and clears
    /// ballHitType, so any effect ids added during the shot are discarded.
    /// </summary>
    protected override void sendBallHitType()
    {
        if (GameManager.Instance.wasFault)
        {
            GameManager.Instance.myLink = 0;
        }
        GameManager.Instance.ballHitType.Clear();
    }

    public override void setPoted()
    {
    }

    /// <summary>
    /// When the first ball hit is the current nine-ball target, the aim line is drawn with the
    /// power left after reaching it. For example, powerDistance 5 with the hit at distance 3 passes
    /// 2 to drawLine and shows the guide lines. powerDistance 2 passes -1 and hides them and the
    /// circle.
    /// </summary>
    protected override void setTargetStatu(int ballNumber, Vector3 linePos, float powerDistance, Vector3 dir)
    {
        if (GameUtilsNine.IsTargetBall(ballNumber, Singleton<TableDataNine>.Instance.TargetID))
        {
            this.drawLine(linePos, this.hitInfo.transform.gameObject, powerDistance - this.hitInfo.distance, dir);
            this.lineRenderer_2.gameObject.SetActive(powerDistance >= this.hitInfo.distance);
            this.lineRenderer_3.gameObject.SetActive(powerDistance >= this.hitInfo.distance);
            // A cue configured with LevelAim 1 never shows the second guide line, even when power
            // reaches the ball.
            if (this.curCueConfig != null && this.curCueConfig.LevelAim == 1)
            {
                this.lineRenderer_2.gameObject.SetActive(false);
            }
            this.circle.GetComponent<LineRenderer>().enabled = (powerDistance >= this.hitInfo.distance);
            return;
        }
        // Hitting a non-target ball shows the wrongBall marker at that ball, offset by -radius in
        // z, and hides both guide lines. It also sets ballCollideFirst.
        this.wrongBall.SetActive(powerDistance >= this.hitInfo.distance);
        this.wrongBall.transform.position = this.hitInfo.transform.position + new Vector3(0f, 0f, -this.radius);
        this.circle.GetComponent<LineRenderer>().enabled = (powerDistance >= this.hitInfo.distance);
        this.ballCollideFirst = true;
        this.lineRenderer_2.gameObject.SetActive(false);
        this.lineRenderer_3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the ball whose number matches the stored target counts as hittable.
    /// </summary>
    protected override bool canHitBall(int ballNum)
    {
        return GameUtilsNine.IsTargetBall(ballNum, Singleton<TableDataNine>.Instance.TargetID);
    }

    /// <summary>
    /// Clears the per-shot state on GameManager and this controller, then re-enables aiming for
    /// whoever now holds the turn. It is called after every turn change outside AI mode.
    /// </summary>
    public override void resetOffline()
    {
        this.RemoveAiAdjusement();
        this.cueSpinObject.GetComponent<SpinController>().resetPositions();
        this.cueSpinObject.GetComponent<SpinController2>().resetPositions();
        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().potedNum = -1;
        GameManager.Instance.noTypesPotedSolid = false;
        GameManager.Instance.noTypesPotedStriped = false;
        GameManager.Instance.hitErrorBallID = 0;
        this.ballsInMovement = false;
        GameManager.Instance.firstBallTouched = false;
        GameManager.Instance.ballTouchedBand = 0;
        GameManager.Instance.wasFault = false;
        GameManager.Instance.changeOperater = false;
        // The fault id is copied before being zeroed, so the delayed callback below can still
        // compare it with the white-in fault.
        int faultMessage = GameManager.Instance.faultMessageID;
        GameManager.Instance.faultMessageID = 0;
        GameManager.Instance.validPot = false;
        GameManager.Instance.isEnableDragBall = false;
        this.gameControllerScript.updateBtnResetOne();
        Singleton<TableData>.Instance.IsFirstShotPot = false;
        // isServer is forced true for every offline reset, whatever the seat.
        this.isServer = true;
        this.hideCalledPockets();
        this.HideInfiniteScore();
        this.HideInfiniteDoubleGoal();
        GameManager.Instance.calledPocket = true;
        // Cancels every pending Invoke on this component, including a scheduled _setSelfTurn or
        // _setOtherTurn.
        base.CancelInvoke();
        this.steps = 0f;
        GameManager.Instance.calledPocket = true;
        // On player 1's turn with call-pocket-all rules and assigned groups, the pocket must be
        // called before shooting, so callPocket(true) opens the selection.
        if (this.gameControllerScript.CurTurn == 1 && GameManager.Instance.callPocketAll && GameManager.Instance.playersHaveTypes)
        {
            GameManager.Instance.calledPocket = false;
            this.CanShowControllers = false;
            this.callPocket(true);
        }
        // Under call-black rules, the call is needed only once the player's own group count
        // reaches 7.
        if (this.gameControllerScript.CurTurn == 1 && GameManager.Instance.callPocketBlack && GameManager.Instance.playersHaveTypes)
        {
            if (GameManager.Instance.ownSolids)
            {
                if (GameManager.Instance.solidPoted >= 7)
                {
                    GameManager.Instance.calledPocket = false;
                    this.CanShowControllers = false;
                    this.callPocket(true);
                }
            }
            else if (GameManager.Instance.stripedPoted >= 7)
            {
                GameManager.Instance.calledPocket = false;
                this.CanShowControllers = false;
                this.callPocket(true);
            }
        }
        this.CanShowControllers = true;
        // && binds tighter than ||, so this runs while the game is undecided, and always in pve or
        // pve-bonus mode even after a win or loss.
        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost || GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
        {
            // When the AI holds turn 2, the controllers and target lines appear after a 0.25 s
            // tween delay, and the power animation starts at once.
            if ((GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) && this.gameControllerScript.CurTurn == 2)
            {
                GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.25f).AppendCallback(delegate
                {
                    this.ShowAllControllers(false, true);
                    this.DrawTargetLines();
                }));
                if (Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.isInGameScene && Singleton<GuideManager>.Instance.IfNextTarget)
                {
                    // For guide target 14, a positive IsShowBallUINext is decremented instead of
                    // scheduling the guide, which skips one guide step per pending count.
                    // Otherwise the next guide appears after 0.75 s.
                    if (Singleton<GuideManager>.Instance.CurrGuideConfig.TargetId != 14 || Singleton<GuideManager>.Instance.IsShowBallUINext <= 0)
                    {
                        GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.75f).AppendCallback(delegate
                        {
                            Singleton<GuideManager>.Instance.ShowNextTargetGuide(0);
                        }));
                    }
                    else
                    {
                        Singleton<GuideManager>.Instance.IsShowBallUINext--;
                    }
                }
                this.ShotPowerIndicator.playShotPowerAnimation();
            }
            else
            {
                GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.25f).AppendCallback(delegate
                {
                    if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
                    {
                        // In pve modes the controllers stay hidden when the captured fault was the
                        // white ball going in. Other modes always show them after the 0.25 s
                        // delay.
                        if (!faultMessage.Equals(GameBroadcastController.Instance.WhiteBallIn(false)))
                        {
                            this.ShowAllControllers(Singleton<GuideManager>.Instance.IsBestAngle, Singleton<GuideManager>.Instance.IsAutoAngle);
                        }
                    }
                    else
                    {
                        this.ShowAllControllers(Singleton<GuideManager>.Instance.IsBestAngle, Singleton<GuideManager>.Instance.IsAutoAngle);
                    }
                    // At the guide step that wants a parallel cue, the cue's z Euler angle is set
                    // to 0 while x and y are kept.
                    if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.GuideID == Singleton<GuideManager>.Instance.PveCueParallelTargetID)
                    {
                        Quaternion rotation = this.cue.transform.rotation;
                        rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, 0f);
                        this.rotateCueEx(rotation);
                    }
                    this.DrawTargetLines();
                }));
                if (Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.isInGameScene && Singleton<GuideManager>.Instance.IfNextTarget)
                {
                    if (Singleton<GuideManager>.Instance.CurrGuideConfig.TargetId != 14 || Singleton<GuideManager>.Instance.IsShowBallUINext <= 0)
                    {
                        GameManager.Instance.AddSequence(DOTween.Sequence().AppendInterval(0.75f).AppendCallback(delegate
                        {
                            Singleton<GuideManager>.Instance.ShowNextTargetGuide(0);
                        }));
                    }
                    else
                    {
                        Singleton<GuideManager>.Instance.IsShowBallUINext--;
                    }
                }
                this.ShotPowerIndicator.playMakeVisible(true);
            }
        }
        // Ball 0's movement data is reset only while it is on the table. Every other ball is reset
        // unconditionally.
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
    /// Runs when a shot finishes. checkShot comes first so that the fault and pot flags exist
    /// before the turn logic reads them. Lucky, pve, Teach and pve-bonus modes skip the turn switch
    /// entirely.
    /// </summary>
    public override void setTurnOffline(bool showTurnMessage, bool isTimeOut = false)
    {
        GameManager.Instance.IsAiFreeBall = false;
        if (GameManager.Instance.AIMode)
        {
            this.spawnBallsScript.sendData();
            this.RemoveAiAdjusement();
        }
        this.checkShot();
        this.hidePocketButtons();
        if (!GameManager.Instance.LuckyMode && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.pveBonusMode)
        {
            if (GameManager.Instance.changeOperater || GameManager.Instance.wasFault)
            {
                AudioManager.PlayEffect(SoundID.SOUND_ID_UI_RANK_HIT_BALL_START, null, 1f);
                // Outside AI mode, a recorded fault is shown for 3 s. In AI mode it goes through
                // SendFaultMsg instead, except after a timeout.
                if (GameManager.Instance.faultMessageID != 0 && !GameManager.Instance.AIMode)
                {
                    Log.Info("处理错误消息", Array.Empty<object>());
                    GameBroadcastController.Instance.ShowMessage(GameManager.Instance.faultMessageID, null, 3f, false, 0.2f);
                }
                if (GameManager.Instance.AIMode && GameManager.Instance.faultMessageID != 0 && !isTimeOut)
                {
                    this.SendFaultMsg();
                }
                Log.Info(string.Format("Fault: {0}", GameManager.Instance.faultMessageID), Array.Empty<object>());
                // In pve-AI mode the fault handling runs as a coroutine while this object is
                // active, or synchronously through doHandleFault when it is inactive, because
                // coroutines can't start on inactive objects.
                if (GameManager.Instance.pveAIMode && GameManager.Instance.faultMessageID != 0)
                {
                    if (base.gameObject.activeSelf)
                    {
                        base.StartCoroutine(this.handleFault());
                    }
                    else
                    {
                        this.doHandleFault(GameManager.Instance.faultMessageID, false, true);
                    }
                }
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                {
                    // White-in and start-hit faults give ball in hand. Infinite mode limits the
                    // free placement and respawns with false. Other non-AI modes respawn with
                    // true. AIMode does not respawn here.
                    if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.WhiteBallIn(false)) || GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.StartHitAtnoy(false)))
                    {
                        if (GameManager.Instance.InfiniteMode)
                        {
                            GameManager.Instance.limiteBallFree = true;
                            this.GetNewWhiteBallPosition(false);
                        }
                        else if (!GameManager.Instance.AIMode)
                        {
                            this.GetNewWhiteBallPosition(true);
                        }
                        // In AI modes, the hand appears at once only when CurTurn is 2. On turn 1,
                        // IsAiFreeBall is set instead, and ShowAllControllers consumes it later.
                        if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                        {
                            if (this.gameControllerScript.CurTurn == 2)
                            {
                                this.steps = 0f;
                                this.showHand();
                            }
                            else
                            {
                                GameManager.Instance.IsAiFreeBall = true;
                            }
                        }
                        else
                        {
                            this.steps = 0f;
                            this.showHand();
                        }
                    }
                    else if (GameManager.Instance.PracticeMode)
                    {
                        this.showHand();
                    }
                    else if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                    {
                        // An AI-mode fault on turn 1 shows the wrong-pocket message if it was
                        // SelectPoteError, and grants a free ball for any other fault.
                        if (this.gameControllerScript.CurTurn == 1 && GameManager.Instance.faultMessageID != 0)
                        {
                            if (GameManager.Instance.faultMessageID.Equals(GameBroadcastController.Instance.SelectPoteError()))
                            {
                                GameBroadcastController.Instance.ShowMessage(GameManager.Instance.faultMessageID, null, 3f, false, 0.2f);
                            }
                            else
                            {
                                GameManager.Instance.IsAiFreeBall = true;
                            }
                        }
                    }
                }
                // Turns swap between 1 and 2. The timer and link reset only while the game is
                // undecided, and the target ball is refreshed for the new side.
                if (!GameManager.Instance.AIMode && !GameManager.Instance.InfiniteMode)
                {
                    if (GameManager.Instance.offlinePlayerTurn == 1)
                    {
                        GameManager.Instance.offlinePlayerTurn = 2;
                        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        {
                            this.gameControllerScript.resetTimers(2, showTurnMessage);
                            GameManager.Instance.myLink = 0;
                        }
                        this.offlineChangeTurnTargetBall(true, false);
                    }
                    else
                    {
                        GameManager.Instance.offlinePlayerTurn = 1;
                        if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                        {
                            this.gameControllerScript.resetTimers(1, showTurnMessage);
                            GameManager.Instance.myLink = 0;
                        }
                        this.offlineChangeTurnTargetBall(true, true);
                    }
                }
            }
            else if (!GameManager.Instance.AIMode)
            {
                this.offlineChangeTurnTargetBall(false, GameManager.Instance.offlinePlayerTurn == 1);
                if (!GameManager.Instance.iWon && !GameManager.Instance.iLost)
                {
                    this.gameControllerScript.resetTimers(GameManager.Instance.offlinePlayerTurn, false);
                    Debug.Log("轮到: " + GameManager.Instance.offlinePlayerTurn);
                }
            }
        }
        // After a clean AI-mode shot by the local seat, the balls potted this step are broadcast
        // together, and the step list is cleared so they are not reported twice.
        if (this.isServer && !GameManager.Instance.wasFault && (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode))
        {
            if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId() && GameManager.Instance.BallsInPerSteps.Count > 0)
            {
                List<int> pottedBalls = new List<int>();
                pottedBalls.AddRange(GameManager.Instance.BallsInPerSteps);
                object[] args = new object[]
                {
                    pottedBalls
                };
                GameBroadcastController.Instance.ShowMessage(EBroadcastMessage.HITINCON, args, 3f, false, 0.2f);
                GameManager.Instance.BallsInPerSteps.Clear();
            }
        }
        // After a fault with a message, the potted-ball list is dropped. A fault without a message
        // only announces the turn passing to the opponent, in AI modes and for the local seat.
        if (this.isServer && GameManager.Instance.wasFault)
        {
            if (GameManager.Instance.faultMessageID != 0)
            {
                GameManager.Instance.BallsInPerSteps.Clear();
            }
            else if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
            {
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    GameBroadcastController.Instance.ShowMessage(EBroadcastMessage.TURNOPPO, null, 3f, false, 0.2f);
                }
            }
        }
        // AI mode reports the stop with the current TableData step, unless the turn ended by
        // timeout.
        if (GameManager.Instance.AIMode && !isTimeOut)
        {
            Log.Info("发送停球协议", Array.Empty<object>());
            game_ball_stop_req_tos msg = new game_ball_stop_req_tos();
            msg.Step = Singleton<TableData>.Instance.Step;
            NetService.Instance.Send(msg, true);
        }
        // Outside AI mode, the reset and warning tip run here. AI mode relies on the
        // GAME_CHANGEPLAYERTO path instead.
        if (!GameManager.Instance.AIMode)
        {
            this.resetOffline();
            GameBroadcastController.Instance.ShowWarnTipOnChange();
        }
    }

    /// <summary>
    /// Does nothing outside the game scene or while CanShowControllers is false. Otherwise it shows
    /// the target line, cue and pocket checks, snaps the cue to ball 0's x and y, and enables the
    /// cue.
    /// </summary>
    public override void ShowAllControllers(bool isGuide = false, bool isRotate = true)
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (this.CanShowControllers)
        {
            this.targetLine.SetActive(true);
            this.cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, this.cue.transform.position.z);
            this.setCueEnable(true);
            this.checkPots.SetActive(true);
            if (this.isServer)
            {
                // A pending AI free ball is consumed here. The white ball goes to
                // WhiteBallLayerIndex for placement, and the cue, target line and pocket checks
                // are hidden again.
                if (GameManager.Instance.IsAiFreeBall)
                {
                    GameManager.Instance.AIIsInMoveBall = true;
                    GameManager.Instance.IsAiFreeBall = false;
                    base.gameObject.layer = WhiteBallLayerIndex;
                    this.targetLine.SetActive(false);
                    this.setCueEnable(false);
                    this.checkPots.SetActive(false);
                    bool sendCallPocket = false;
                    if (GameManager.Instance.callPocketAll && GameManager.Instance.playersHaveTypes)
                    {
                        sendCallPocket = true;
                    }
                    if (GameManager.Instance.callPocketBlack && GameManager.Instance.playersHaveTypes)
                    {
                        // Under call-black rules the pocket is called when the group opposite
                        // player 1's reaches 7. For example, player 1 on solids with 7 stripes
                        // potted triggers callPocket(false).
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
                        this.callPocket(false);
                        return;
                    }
                }
                else
                {
                    // When no free ball is pending, control passes to AiHandle, which is empty in
                    // this class.
                    this.AiHandle(isGuide, isRotate);
                }
            }
        }
    }

    /// <summary>
    /// Settles the result of a shot. A win extends the link and may play a link effect. An offline
    /// win that came with a fault turns into a loss. A loss marks the balls stopped only online.
    /// Otherwise ifNoWonAndNoLost judges the shot.
    /// </summary>
    public override void checkShot()
    {
        Log.Info("checkShot ", Array.Empty<object>());
        if (GameManager.Instance.iWon)
        {
            GameManager.Instance.myLink++;
            GameManager.Instance.myNotPotCount = 0;
            int linkId = GameBroadcastController.Instance.returnLinkID();
            // returnLinkID gives 0 when no effect applies, and then nothing is dispatched.
            if (linkId != 0)
            {
                GameBroadcastController.Instance.DispatchEventEffectSelf(linkId, true);
            }
            if (!GameManager.Instance.wasFault)
            {
                this.HideAllControllers();
                this.opponentBallsStoped = true;
            }
            else if (GameManager.Instance.offlineMode)
            {
                GameManager.Instance.iLost = true;
                GameManager.Instance.iWon = false;
                this.HideAllControllers();
            }
            else
            {
                this.opponentBallsStoped = true;
            }
        }
        else
        {
            if (GameManager.Instance.iLost)
            {
                if (!GameManager.Instance.offlineMode)
                {
                    this.opponentBallsStoped = true;
                }
            }
            else if (this.ifNoWonAndNoLost())
            {
                return;
            }
        }
        this.setPoted();
        this.sendBallHitType();
    }

    protected override void autoMoveWhiteBall()
    {
    }

    protected override void AiHandle(bool isGuide = false, bool isRotate = true)
    {
    }

    /// <summary>
    /// Each frame only redraws the target lines. The base Update is not called.
    /// </summary>
    protected override void Update()
    {
        this.DrawTargetLines();
    }

    public override void SendFaultMsg()
    {
    }

    protected override void forceSendStop()
    {
    }

    protected override void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos)
    {
    }

    /// <summary>
    /// The pointer handlers below are empty, so touch or mouse input never aims or shoots with this
    /// cue.
    /// </summary>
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
    /// Rebuilds the cue state from TableData. The operating seat decides isServer,
    /// offlinePlayerTurn and ball in hand. Then the state splits on whether balls are still moving:
    /// moving balls wait for a stop, stopped balls restore the cue and show the controllers.
    /// </summary>
    public override void InitCueEnable()
    {
        GameManager.Instance.hasCueInHand = false;
        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
        {
            this.RemoveAiAdjusement();
            this.isServer = true;
            GameManager.Instance.offlinePlayerTurn = 1;
            // A first hit or free white ball respawns an inactive white ball and gives ball in
            // hand.
            if (Singleton<TableData>.Instance.IsFirstHit || Singleton<TableData>.Instance.IsWhiteFreeOffline)
            {
                if (!GameManager.Instance.whiteBall.activeSelf)
                {
                    this.GetNewWhiteBallPosition(Singleton<TableData>.Instance.IsFirstHit);
                }
                this.showHand();
            }
            else
            {
                this.HideHand();
            }
        }
        else
        {
            this.HideHand();
            this.isServer = false;
            GameManager.Instance.offlinePlayerTurn = 2;
        }
        // AI mode always acts as the shooting side, whichever seat operates.
        if (GameManager.Instance.AIMode)
        {
            this.isServer = true;
        }
        if (GameManager.Instance.InfiniteMode)
        {
            this.ballHand.gameObject.SetActive(false);
        }
        // isBallsMoving is true while any ball is still moving.
        bool isBallsMoving = !this.spawnBallsScript.allBallStop();
        if (!GameManager.Instance.whiteBall.activeSelf)
        {
            this.GetNewWhiteBallPosition(Singleton<TableData>.Instance.IsFirstHit);
        }
        if (GameManager.Instance.AIMode)
        {
            this.hideLoseIcon();
        }
        bool autoShowController = false;
        this.HideHand();
        Vector3 position;
        // While balls roll, controls stay hidden and the timer stops. The shooter is marked as
        // having shot and already sent. The other side is marked as waiting on the opponent's
        // shot, with firstShotDone and opponentShotStart set.
        if (isBallsMoving)
        {
            this.CanShowControllers = true;
            this.HideAllControllers();
            this.steps = 0f;
            this.ballsInMovement = true;
            Log.Warning("终止全部停球", Array.Empty<object>());
            this.spawnBallsScript.lastAllStoped = false;
            if (this.isServer)
            {
                this.waitForShotOpponentTurn = false;
                this.firstShotDone = false;
                this.opponentBallsStoped = true;
                this.shotMyTurnDone = true;
                this.dataSent = true;
                this.shouldShot = false;
            }
            else
            {
                Debug.Log("等待对方击球");
                this.waitForShotOpponentTurn = true;
                this.firstShotDone = true;
                this.opponentBallsStoped = false;
                this.shotMyTurnDone = true;
                this.dataSent = false;
                this.shouldShot = false;
                this.opponentShotStart = true;
            }
            Log.Warning("停止倒计时", Array.Empty<object>());
            GameManager.Instance.stopTimer = true;
        }
        else
        {
            // A stored CuePower quaternion restores the cue's rotation. The cue is then moved to
            // the white ball's x and y, keeping its z.
            if (Singleton<TableData>.Instance.CuePower != null)
            {
                Quaternion rotation = new Quaternion
                {
                    w = Singleton<TableData>.Instance.CuePower.W,
                    x = Singleton<TableData>.Instance.CuePower.X,
                    y = Singleton<TableData>.Instance.CuePower.Y,
                    z = Singleton<TableData>.Instance.CuePower.Z
                };
                this.cue.transform.rotation = rotation;
            }
            position = this.cue.transform.position;
            position.x = GameManager.Instance.whiteBall.transform.position.x;
            position.y = GameManager.Instance.whiteBall.transform.position.y;
            this.cue.transform.position = position;
            this.steps = 0f;
            this.ballsInMovement = false;
            if (this.isServer)
            {
                this.opponentBallsStoped = true;
                this.dataSent = false;
                this.shouldShot = false;
                if (GameManager.Instance.AIMode)
                {
                    if (this.gameControllerScript.CurTurn == 1)
                    {
                        this.CanShowControllers = true;
                        this.ShowAllControllers(false, true);
                        autoShowController = true;
                    }
                    else
                    {
                        this.ShowAllControllers(false, true);
                        autoShowController = true;
                    }
                    this.dataSent = false;
                }
                else
                {
                    this.CanShowControllers = true;
                    this.ShowAllControllers(false, true);
                    autoShowController = true;
                }
                // A LeftTime of 0 calls forceSendStop, which is empty in this class.
                if (Singleton<TableData>.Instance.LeftTime == 0U)
                {
                    this.forceSendStop();
                }
            }
            else
            {
                this.opponentBallsStoped = false;
                this.dataSent = false;
                this.shouldShot = false;
                if (Singleton<TableData>.Instance.LeftTime == 0U)
                {
                    this.forceSendStop();
                }
            }
            GameManager.Instance.stopTimer = false;
            this.cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, this.cue.transform.position.z);
            // ShowAllControllers already enables the cue when it runs, so setCueEnable is called
            // only on the path where it did not.
            if (!autoShowController)
            {
                this.setCueEnable(true);
            }
        }
    }

    /// <summary>
    /// Ball in hand here only sets the flag on GameManager. The base hand display is not called.
    /// </summary>
    protected override void showHand()
    {
        GameManager.Instance.hasCueInHand = true;
    }
}
