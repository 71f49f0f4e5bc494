/*
 * Drives the cue for a player who only watches a table, moving it from server messages instead of
 * local input. OnEvent casts each payload to its message type, then stores incoming power and
 * rotation frames in multiplayerDataArray, moves the white ball and cue, and applies spin,
 * called-pocket and ball-colour updates. NewBallReadyMsg resets the per-shot counters and flags
 * that the following sync messages rely on. The input, sending and AI overrides have empty bodies,
 * so nothing here originates a shot. InitCueEnable decides whether this seat is the operator
 * (isServer) and sets the turn flags. After a shot, checkShot scores it and, when neither side won
 * nor lost, passes it to ifNoWonAndNoLost.
 */
using DG.Tweening;
using System;
using UnityEngine;
using GameMain;
using QualeZo;

public class CueControllerWatch : CueController {
    /// <summary>
    /// Adds two subscriptions on top of those the base registers; removeEventListener must drop the
    /// same pair, or OnEvent stays subscribed after the controller is torn down.
    /// </summary>
    protected override void addEventListener() {
        Singleton<EventEngine>.Instance.AddEventListener(EventID.SyncCuePowerMsg, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.WATCH_BALL_TYPES, OnEvent);
        base.addEventListener();
    }

    protected override void removeEventListener() {
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.SyncCuePowerMsg, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.WATCH_BALL_TYPES, OnEvent);
        base.removeEventListener();
    }

    /// <summary>
    /// Each case casts content to the message type for its event ID, so a payload of another type
    /// throws at the cast. Unlisted IDs fall through to the base handler.
    /// </summary>
    protected override void OnEvent(object nEventID, object content) {
        EventID eventID = (EventID)nEventID;
        switch (eventID) {
            case EventID.SyncCuePowerMsg: {
                hideLoseIcon();
                game_self_power_dir_syn_toc syncPower = ((game_self_power_dir_syn_toc)content);
                // Each status entry becomes one Vector3, and the entries keep their order, so a
                // frame is the whole ordered list from one message.
                Vector3[] syncPowerDatas = new Vector3[syncPower.Status.Count];
                for (int i = 0; i < syncPower.Status.Count; i++) {
                    syncPowerDatas[i] = GameUtils.getVector3(syncPower.Status[i]);
                }
                // Worked trace: with multiFirstSteps.x at 5, the first sync after NewBallReadyMsg
                // makes the counter 1 and the threshold 0, so the cue locks at once. Otherwise the
                // threshold stays 4, and the lock happens on the fourth message.
                counterFixPositionMulti++;
                int endSyncDataCount = 4;
                if (multiFirstSteps.x > 0 && multiFirstSteps.x < 10 && counterFixPositionMulti == 1) {
                    endSyncDataCount = 0;
                }
                if (!waitForShotOpponentTurn && counterFixPositionMulti >= endSyncDataCount) {
                    waitForShotOpponentTurn = true;
                    setCueEnable(false);
                    targetLine.SetActive(false);
                }
                // Frames are appended in arrival order, and this case, unlike SyncCueRotationMsg,
                // also forwards the message to the base handler.
                multiplayerDataArray.Add(syncPowerDatas);
                base.OnEvent(nEventID, content);
            }
            break;
            case EventID.NewBallReadyMsg: {
                hideLoseIcon();
                game_first_power_dir_syn_toc firstPower = ((game_first_power_dir_syn_toc)content);
                // Status is read by position: queue, power, direction, rotation and steps at
                // indices 0 to 4. With fewer than five entries the earlier values stay in place,
                // and only a log line is written.
                if (firstPower.Status.Count >= 5) {
                    multiFirstShotQue = GameUtils.getVector3(firstPower.Status[0]);
                    multiFirstShotPower = GameUtils.getVector3(firstPower.Status[1]);
                    multiFirstShotDirection = GameUtils.getVector3(firstPower.Status[2]);
                    multiFirstShotRotationErler = GameUtils.getVector3(firstPower.Status[3]);
                    multiFirstSteps = GameUtils.getVector3(firstPower.Status[4]);
                }
                else {
                    Debug.Log("桌球数据有问题");
                }
                // Resetting the counter to 0 here makes the next SyncCuePowerMsg count as 1, which
                // is what the first-message check above relies on.
                counterFixPositionMulti = 0;
                waitForShotOpponentTurn = true;
                firstShotDone = false;
                multiplayerDataArray.Clear();
                multiplayerBallActive.Clear();
                setCueEnable(false);
                targetLine.SetActive(false);
                Debug.LogError("执行到这里来了");
                if (isServer) {
                    ShotPowerIndicator.MouseUp();
                }
            }
            break;
            case EventID.GameNewTurnMsg: {
                connLostIcon.SetActive(false);
                hideLoseIcon();
                // An inactive controller first fetches a new white-ball position, so the rotation
                // reset has a ball to work from.
                if (!gameObject.activeSelf) {
                    GetNewWhiteBallPosition(true);
                }
                // resetCueRotation runs as a coroutine, so the rotation can finish on later frames
                // after this case returns.
                StartCoroutine(resetCueRotation(content));
            }
            break;
            case EventID.GameWhitePosMsg: {
                game_white_pos_syn_toc whitepos = ((game_white_pos_syn_toc)content);
                Vector3 position = new Vector3();
                position.x = whitepos.Status.X;
                position.y = whitepos.Status.Y;
                position.z = whitepos.Status.Z;
                // Only positions whose z is approximately -0.24 are applied. Any other position
                // returns early and leaves the buffered frames and the cue untouched.
                if (!GameUtils.Approximately(position.z, -0.24f)) {
                    return;
                }
                transform.position = position;
                // Buffered sync frames are discarded once the white ball moves, and the cue
                // follows the new x and y while keeping its own z.
                multiplayerDataArray.Clear();
                Vector3 cuePos = cue.transform.position;
                cuePos.x = position.x;
                cuePos.y = position.y;
                cue.transform.position = cuePos;
            }
            break;
            case EventID.TurnStartHideBallsMsg: {
                HideAllControllers();
            }
            break;
            case EventID.SyncCueRotationMsg: {
                game_opponent_power_dir_syn_toc opponentSyncPower = (game_opponent_power_dir_syn_toc)content;
                Vector3[] syncPowerDatas = new Vector3[opponentSyncPower.Status.Count];
                for (int i = 0; i < opponentSyncPower.Status.Count; i++) {
                    syncPowerDatas[i] = GameUtils.getVector3(opponentSyncPower.Status[i]);
                }
                // Unlike SyncCuePowerMsg, there is no counter and no base call, so the first
                // rotation message locks the cue and target line immediately.
                if (!waitForShotOpponentTurn) {
                    waitForShotOpponentTurn = true;
                    setCueEnable(false);
                    targetLine.SetActive(false);
                }
                multiplayerDataArray.Add(syncPowerDatas);
            }
            break;
            case EventID.WatchEndNtf: {
                if (cue.GetComponent<Renderer>().enabled) cue.GetComponent<Renderer>().enabled = false;
                if (targetLine.gameObject.activeSelf) targetLine.gameObject.SetActive(false);
                HideHand();
                whiteBallLimits.SetActive(true);
                HideAllControllers();
            }
            break;
            case EventID.BallPosSynMsg: {
                if (!gameObject.activeSelf) {
                    GetNewWhiteBallPosition(true);
                }
                resetCuePosition(content);
            }
            break;
            case EventID.UpdateSpinPosMsg: {
                game_spin_pos_syn_toc spinPosSynToc = ((game_spin_pos_syn_toc)content);
                // Both conditions hold only when Y and Z are both -999; that case goes to
                // SpinController2, and every other spin position goes to SpinController.
                if (spinPosSynToc.Status.Y == -999f && spinPosSynToc.Status.Y == spinPosSynToc.Status.Z) {
                    cueSpinObject.GetComponent<SpinController2>().changePositionOpponent(GameUtils.getVector3(spinPosSynToc.Status));
                }
                else {
                    cueSpinObject.GetComponent<SpinController>().changePositionOpponent(GameUtils.getVector3(spinPosSynToc.Status));
                }
            }
            break;
            case EventID.CHECK_BALL_TYPES: {
                game_check_ball_types_syn_toc loseStatus = ((game_check_ball_types_syn_toc)content);
                Log.Info("更新分球");
                checkBallsTypes(false, false, loseStatus.Status);
            }
            break;
            case EventID.CallPocketMsg: {
                game_call_pot_syn_toc callingPocket = ((game_call_pot_syn_toc)content);
                // Status is used directly as an index into calledPockets, so an out-of-range value
                // throws here. Pockets 1 and 4 get the half sprite, and all others get the full
                // one.
                calledPockets[callingPocket.Status].SetActive(true);
                if (callingPocket.Status == 1 || callingPocket.Status == 4) {
                    calledPockets[callingPocket.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketHalf;
                }
                else {
                    calledPockets[callingPocket.Status].GetComponent<SpriteRenderer>().sprite = opponentSurePocketFull;
                }
                hidePocketButtons();
            }
            break;
            case EventID.WATCH_BALL_TYPES: {
                game_watch_color_state_notify_toc watchBallType = (game_watch_color_state_notify_toc)content ;
                // Seat 1 reads ColorState[0], and any other seat id reads ColorState[1].
                int mySeatId = TableData.Instance.getMySeatId();
                int mySeatColor = 0;
                if (mySeatId == 1)
                {
                    mySeatColor = watchBallType.ColorState[0];
                }
                else
                {
                    mySeatColor = watchBallType.ColorState[1];//mySeatId == 2的情况
                }

                // A colour of 0 or below means no colour has been assigned yet, and the event then
                // changes nothing.
                if (mySeatColor > 0)
                {
                    // Only the first assignment applies; a repeat while playersHaveTypes is
                    // already set only logs an error.
                    if (!GameManager.Instance.playersHaveTypes)
                    {
                        GameManager.Instance.playersHaveTypes = true;
                        potedBallsGUI.potedBallsVisible = true;
                        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode || GameManager.Instance.FriendMode)
                        {
                            GameObject.FindObjectOfType<PotedBallsGUIController>().showPotedBallsBeforeHaveTypes(false);
                        }
                        // Only colour 1 counts as solid, so any other positive value shows the
                        // other group.
                        bool isMSolid = mySeatColor == 1;
                        Log.Info("更新分球");
                        potedBallsGUI.showPotedBalls(isMSolid,true,true);
                        if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.GuideID < Singleton<GuideManager>.Instance.PvpAimTargetID)
                            Singleton<GuideManager>.Instance.ShowNextTargetGuide(0);
                    }
                    else
                    {
                        Log.Error("服务端重复分色!!!!");
                    }
              
                }
            }
            break;
            default: {
                base.OnEvent(nEventID, content);
            }
            break;
        }
    }

    /// <summary>
    /// Has an empty body and does not call the base, so offline resets do nothing for this
    /// controller.
    /// </summary>
    public override void resetOffline() {
        
    }

    /// <summary>
    /// Does nothing outside the game scene or while CanShowControllers is false. Otherwise it shows
    /// the target line and enables the cue, with the cue's x and y set to balls[0] and its own z
    /// kept.
    /// </summary>
    public override void ShowAllControllers(bool isGuide = false, bool isRotate = true) {  
        if (!GameManager.Instance.isInGameScene)
            return;

            if (CanShowControllers) {
                targetLine.SetActive(true);
                cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, cue.transform.position.z);
                setCueEnable(true);
                checkPots.SetActive(true);
                if (isServer) {
                    // An AI free ball is consumed once: the flag is cleared, the controller moves
                    // to the white-ball layer and the aiming UI is hidden, so the ball can be
                    // placed first.
                    if (GameManager.Instance.IsAiFreeBall) {
                        GameManager.Instance.AIIsInMoveBall = true;
                        GameManager.Instance.IsAiFreeBall = false;
                        this.gameObject.layer = WhiteBallLayerIndex;
                        targetLine.SetActive(false);
                        setCueEnable(false);
                        checkPots.SetActive(false);
                        bool shouldCalling = false;
                        // Example: with callPocketBlack set, types assigned,
                        // offlinePlayer1OwnSolid true and stripedPoted at 7, shouldCalling becomes
                        // true and callPocket(false) runs.
                        if (GameManager.Instance.callPocketAll && GameManager.Instance.playersHaveTypes) {
                            shouldCalling = true;
                        }
                        else if (GameManager.Instance.callPocketBlack && GameManager.Instance.playersHaveTypes) {
                            if (GameManager.Instance.offlinePlayer1OwnSolid && GameManager.Instance.stripedPoted >= 7) {
                                shouldCalling = true;
                            }
                            else
                            if (!GameManager.Instance.offlinePlayer1OwnSolid && GameManager.Instance.solidPoted >= 7) {
                                shouldCalling = true;
                            }
                        }

                        if (shouldCalling) {
                            callPocket(false);
                        }
                    }
                    else {
                        AiHandle(isGuide, isRotate);
                    }
                }
            }
        
    }

    protected override void autoMoveWhiteBall() {
    }

    protected override void AiHandle(bool isGuide = false, bool isRotate = true) {
    }

    /// <summary>
    /// Only draws target lines; the base Update is not called.
    /// </summary>
    protected override void Update() {
        DrawTargetLines();
    }

    public override void SendFaultMsg() {
    }

    protected override void forceSendStop() {
    }

    protected override void sendFirstPower(Vector3 queTotal, Vector3 force, Vector3 forcePos) {
    }

    /// <summary>
    /// Returns true only offline in pve, pveBonus or Lucky mode after a foul, once iLost is set and
    /// sendBallHitType has run. Every other path returns false, and checkShot then goes on to
    /// setPoted.
    /// </summary>
    protected override bool ifNoWonAndNoLost() {
        bool newBall = false;
        // First branch: not yet struck, no valid pot, fewer than two balls touched before the
        // strike and not in bonus mode, which counts as a foul.
        if (!GameManager.Instance.ballsStriked && !GameManager.Instance.validPot && GameManager.Instance.ballTouchBeforeStrike.Count < 2 && !GameManager.Instance.pveBonusMode) {
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.StartHitAtnoy(false);
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
            if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !GameManager.Instance.pveBonusMode && !newBall) {
                GetNewWhiteBallPosition(false);
            }
        }
        else if (!GameManager.Instance.ballsStriked && GameManager.Instance.validPot) {
            GameManager.Instance.ballsStriked = true;
            GameManager.Instance.ballTouchBeforeStrike.Clear();
        }
        else {
            GameManager.Instance.ballsStriked = true;
            Log.Info("更新分球");
            checkBallsTypes(GameManager.Instance.wasFault, true, false);
            if (!GameManager.Instance.firstBallTouched && !GameManager.Instance.wasFault) {
                GameManager.Instance.wasFault = true;
                // A faultMessageID of 0 means no foul message yet, so the first foul detected
                // keeps its message and later ones do not overwrite it.
                if (GameManager.Instance.faultMessageID == 0) {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.NullHit(false);
                }
            }

            if (GameManager.Instance.firstBallTouched && GameManager.Instance.ballTouchedBand == 0) {
                GameManager.Instance.wasFault = true;
                if (GameManager.Instance.faultMessageID == 0) {
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitAtony(false);
                }
            }

            // A shot without a valid pot is a foul except in pveAIMode, and it passes the turn
            // except in the two pve modes.
            if (!GameManager.Instance.validPot) {
                if (!GameManager.Instance.pveAIMode) {
                    GameManager.Instance.wasFault = true;
                }
                if (!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode) {
                    GameManager.Instance.changeOperater = true;
                }
            }
        }

        opponentBallsStoped = true;
        if (GameManager.Instance.offlineMode) {
            if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode || GameManager.Instance.LuckyMode) {
                if (GameManager.Instance.wasFault) {
                    if (GameManager.Instance.wasFault) Log.LogGroup("DevTrace", "闯关模式击球错误  重新开始");
                    if (GameManager.Instance.pveIsOtherPot) Log.LogGroup("DevTrace", "闯关模式进球错误  重新开始");
                    GameManager.Instance.iLost = true;
                    sendBallHitType();
                    return true;
                }
            }

            // Offline, a foul or turn change adds a miss and breaks the streak, except in AI
            // modes. A clean shot extends the streak and clears the miss count.
            if (GameManager.Instance.wasFault || GameManager.Instance.changeOperater) {
                GameManager.Instance.myNotPotCount++;
                if (!GameManager.Instance.pveAIMode && !GameManager.Instance.AIMode) {
                    GameManager.Instance.myLink = 0;
                }
            }
            else {
                GameManager.Instance.myLink++;
                GameManager.Instance.myNotPotCount = 0;
            }
        }
        else { // player vs player
            if (GameManager.Instance.wasFault) { // foul
                GameManager.Instance.myLink = 0;
                GameManager.Instance.myNotPotCount++;
            }
            else { // valid pot
                // Online, only the operating seat extends its streak, and only on a valid pot; a
                // bonusId of 0 means no effect is dispatched.
                if (isServer && GameManager.Instance.validPot) {
                    GameManager.Instance.myLink++;
                    GameManager.Instance.myNotPotCount = 0;
                    Log.Info("己方 " + GameManager.Instance.myLink + " 连杆");
                    int bonusId = GameBroadcastController.Instance.returnLinkID();
                    if (bonusId != 0) {
                        GameBroadcastController.Instance.DispatchEventEffectSelf(bonusId, true);
                    }
                }
            }
        }

        if (isServer) {
            // Example: a third consecutive miss gives a count of 3, so effect 27 is dispatched and
            // added to ballHitType.
            if (GameManager.Instance.myNotPotCount >= 3) {
                Log.Info("连续未进球 count = " + GameManager.Instance.myNotPotCount);
                int tid = 27;
                GameBroadcastController.Instance.DispatchEventEffectSelf(tid, true);
                GameManager.Instance.ballHitType.Add(tid);
            }

            bool isNoCollideBand = true;
            // isNoCollideBand stays true only if every ball's hitAdgeCount is zero, and the loop
            // stops at the first ball that touched a cushion.
            for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
                if (GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount != 0) {
                    isNoCollideBand = false;
                    break;
                }
            }
            if (GameManager.Instance.validPot == false &&GameManager.Instance.targetBall!=null&& isNoCollideBand) {
                Log.LogGroup("DevTrace", "击球无碰边");
                int tid = 33;
                GameBroadcastController.Instance.DispatchEventEffectSelf(tid, true);
                GameManager.Instance.ballHitType.Add(tid);
            }
        }

        return false;
    }

    /// <summary>
    /// A win extends the streak, and a win with a foul turns into a loss offline. A loss only marks
    /// the balls stopped online. Otherwise ifNoWonAndNoLost decides, and a true result returns
    /// early because it has already called sendBallHitType.
    /// </summary>
    public override void checkShot() {
        Log.Info("checkShot ");
        if (GameManager.Instance.iWon) {
            GameManager.Instance.myLink++;
            GameManager.Instance.myNotPotCount = 0;
            if (!GameManager.Instance.wasFault) {
                HideAllControllers();
                opponentBallsStoped = true;
            }
            else {
                if (GameManager.Instance.offlineMode) {
                    GameManager.Instance.iLost = true;
                    GameManager.Instance.iWon = false;
                    HideAllControllers();
                }
                else {
                    opponentBallsStoped = true;
                }
            }
        }
        else if (GameManager.Instance.iLost) {
            if (!GameManager.Instance.offlineMode) {
                opponentBallsStoped = true;
            }

        }
        else if (ifNoWonAndNoLost()) {
            return;
        }
        setPoted();

        sendBallHitType();
    }

    /// <summary>
    /// Sends nothing here: it resets the streak on a foul and then clears ballHitType, discarding
    /// any effect ids added in ifNoWonAndNoLost.
    /// </summary>
    protected override void sendBallHitType() {
        if (GameManager.Instance.wasFault) {
            GameManager.Instance.myLink = 0;
        }
        GameManager.Instance.ballHitType.Clear();
    }

    /// <summary>
    /// The pointer handlers below have empty bodies, so local touches never move or fire the cue.
    /// </summary>
    public override void OnUp() {

    }
    public override void OnDrag(bool forceDrag = false) {

    }
    public override void OnDown(bool forceDrag = false) {

    }

    protected override void sendWhiteAndCuePos() {

    }

    /// <summary>
    /// 控制球手的位置
    /// </summary>
    public override void InitCueEnable() {
        // The seat is the operator (isServer) when OperateId matches its own seat id, and AIMode
        // forces isServer to true either way.
        GameManager.Instance.hasCueInHand = false;
        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId()) {
            RemoveAiAdjusement();
            isServer = true;
            GameManager.Instance.offlinePlayerTurn = 1; // 1 or 2
            // On a first hit or a free white ball the hand flag is set, and the white ball is
            // placed first if it is inactive.
            if (TableData.Instance.IsFirstHit || TableData.Instance.IsWhiteFreeOffline) {
                if (!GameManager.Instance.whiteBall.activeSelf) {
                    GetNewWhiteBallPosition(TableData.Instance.IsFirstHit);
                }
                showHand();
            }
            else {
                HideHand();
            }
        }
        else {
            HideHand();
            isServer = false;
            GameManager.Instance.offlinePlayerTurn = 2; // 1 or 2
        }
        if (GameManager.Instance.AIMode) {
            isServer = true;
        }

        if (GameManager.Instance.InfiniteMode) {
            this.ballHand.gameObject.SetActive(false);
        }

        // isStopped holds true when allBallStop returns false, meaning balls are still moving;
        // that branch hides the controllers and stops the timer.
        bool isStopped = !spawnBallsScript.allBallStop();
        if (!GameManager.Instance.whiteBall.activeSelf) {
            GetNewWhiteBallPosition(TableData.Instance.IsFirstHit);
        }
        if (GameManager.Instance.AIMode) {
            hideLoseIcon();
        }
        bool isAi = false;

        HideHand();
        if (isStopped) {
            CanShowControllers = true;
            HideAllControllers();
            steps = 0;
            ballsInMovement = true;
            Log.Warning("终止全部停球");
            spawnBallsScript.lastAllStoped = false;
            // The operator side marks its shot as sent and done. The other side waits with
            // opponentShotStart set and opponentBallsStoped cleared until the opponent's balls
            // stop.
            if (isServer) {
                waitForShotOpponentTurn = false;
                firstShotDone = false;
                opponentBallsStoped = true;
                shotMyTurnDone = true;
                dataSent = true;
                shouldShot = false;
            }
            else {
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
        }
        else {
            // With a stored cue rotation, the quaternion is rebuilt component by component and
            // applied before the cue is moved to the white ball.
            if (TableData.Instance.CuePower != null) {
                Quaternion rotateQuaternion = new Quaternion();
                rotateQuaternion.w = TableData.Instance.CuePower.W;
                rotateQuaternion.x = TableData.Instance.CuePower.X;
                rotateQuaternion.y = TableData.Instance.CuePower.Y;
                rotateQuaternion.z = TableData.Instance.CuePower.Z;
                cue.transform.rotation = rotateQuaternion;
            }
            Vector3 cueTempPos = cue.transform.position;
            cueTempPos.x = GameManager.Instance.whiteBall.transform.position.x;
            cueTempPos.y = GameManager.Instance.whiteBall.transform.position.y;
            cue.transform.position = cueTempPos;
            steps = 0;
            ballsInMovement = false;
            if (isServer) {
                opponentBallsStoped = true;
                dataSent = false;
                shouldShot = false;
                if (GameManager.Instance.AIMode) {
                    if (gameControllerScript.CurTurn == 1) {
                        CanShowControllers = true;
                        ShowAllControllers();
                        isAi = true;
                    }
                    else {
                        ShowAllControllers();
                        isAi = true;
                    }
                    dataSent = false;
                }
                else {
                    CanShowControllers = true;
                    ShowAllControllers();
                    isAi = true;
                }
                // When no time is left, forceSendStop is called, and its override in this class
                // has an empty body.
                if (TableData.Instance.LeftTime == 0) {
                    forceSendStop();
                }
            }
            else {
                opponentBallsStoped = false;
                dataSent = false;
                shouldShot = false;
                if (TableData.Instance.LeftTime == 0) {
                    forceSendStop();
                }
            }

            GameManager.Instance.stopTimer = false;
            cue.transform.position = new Vector3(GameManager.Instance.balls[0].transform.position.x, GameManager.Instance.balls[0].transform.position.y, cue.transform.position.z);
        }
        // isAi becomes true on every operator path while the balls are still, so
        // setCueEnable(true) runs here only for a non-operator or while balls are moving. On those
        // operator paths ShowAllControllers has already enabled the cue.
        if (!isAi) {
            setCueEnable(true);
        }
    }

    /// <summary>
    /// Only sets the flag and shows no hand object.
    /// </summary>
    protected override void showHand() {
        GameManager.Instance.hasCueInHand = true;
    }
}
