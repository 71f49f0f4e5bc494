/*
 * Game-rule bookkeeping for a ball's physics contacts and its entry into a pocket, kept on the
 * GameManager singleton and on fields inherited from LockZPosition. OnCollisionEnter handles each
 * contact: it sets ball friction, plays sounds, records the first ball the cue ball strikes and
 * flags a wrong first contact as a fault, and on the server counts cushion and ball hits.
 * handleTrigger first checks that the ball centre lies inside a pot's radius, then, once per ball,
 * decides whether the pot is valid, wins or loses the frame, or is a fault. It then reports the
 * pocket number over the network in some modes, disables the ball, and fires the pot event and
 * effect. Many branches test isServer, so host and peer keep different counts.
 */
using System;
using UnityEngine;
using QualeZo;
using GameMain;
using System.Collections.Generic;

/// <summary>
/// A ball that watches its own contacts, extending LockZPosition; fields such as poted,
/// firstBallPot, validPot, hitAdgeCount and firstTouchType come from the base class and persist
/// between calls.
/// </summary>
public class LockZPositionWatch : LockZPosition
{
    /// <summary>
    /// Runs for both bodies in a contact, so a ball-on-ball hit is seen twice, once from each ball,
    /// and each block below tests transform.tag to decide which side it is on.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
    {
        // Outside the game scene no rule state is touched at all.
        if (!GameManager.Instance.isInGameScene)
            return;
        // Contacts with a collider tagged "Untagged" leave every counter alone; only tagged
        // objects such as balls, "bumper" or "bumper1" go on.
        if (!collision.collider || !collision.collider.tag.Equals("Untagged"))
        {
            // The cue controller is fetched from GameManager first and only searched for in the
            // scene when that cast gives null, so later isServer checks in this method have an
            // instance to read.
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
            // Any counted contact switches the ball's static friction on through the cue
            // controller before the rule checks run.
            cueController.setBallStaticFriction(true);

            // In these single-player style modes a numbered ball touched by any ball (the cue ball
            // included) is logged; the cue ball itself never logs here because of the WhiteBall
            // test.
            if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.InfiniteMode || GameManager.Instance.pveBonusMode)
            {
                if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Contains("Ball"))
                {
                    // BallTagNum reads the number from this ball's own tag, not from the ball it
                    // touched.
                    ballNumber = GameUtils.BallTagNum(transform);
                    // PvE and PvE bonus append every such contact to pveBallMove.Balls, so one
                    // ball may appear many times; firstBallID is only written while it is still 0.
                    if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
                    {
                        GameManager.Instance.pveBallMove.Balls.Add(ballNumber);
                        // Because both balls of a contact run this code, which of two touching
                        // numbered balls becomes firstBallID depends on which callback the physics
                        // engine fires first.
                        if (GameManager.Instance.firstBallID == 0)
                        {
                            GameManager.Instance.firstBallID = ballNumber;
                        }
                    }
                    else if (GameManager.Instance.TeachMode)
                    {
                        // Teach mode keeps the same first-ball rule but logs into
                        // teachBallMove.Balls; infinite mode records only firstBallID.
                        if (GameManager.Instance.firstBallID == 0)
                        {
                            GameManager.Instance.firstBallID = ballNumber;
                        }
                        GameManager.Instance.teachBallMove.Balls.Add(ballNumber);
                    }
                    else if (GameManager.Instance.InfiniteMode)
                    {
                        if (GameManager.Instance.firstBallID == 0)
                        {
                            GameManager.Instance.firstBallID = ballNumber;
                        }
                    }
                }
            }

            // Cushion contact sound, scaled from the ball's current speed with 20 as the second
            // argument.
            if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
            {
                GameUtils.playBumperEffect(rigid.velocity.magnitude, 20f);
                // Only on the server, and only while neither a first cushion ball nor a target
                // ball exists, is this ball stored as firstHitAdge, so later cushion hits never
                // replace it.
                if (cueController.isServer && GameManager.Instance.firstHitAdge == null && GameManager.Instance.targetBall == null)
                {
                    GameManager.Instance.firstHitAdge = gameObject;
                }
            }
            // After the cue ball has touched a ball, every cushion contact by any ball, the cue
            // ball included, adds one to ballTouchedBand.
            if (GameManager.Instance.firstBallTouched && transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
                GameManager.Instance.ballTouchedBand++;
            // Ball-on-ball sounds: an active ball plays each contact at or above minVelocity.
            if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball"))
            {
                if (ballActive)
                {
                    if (rigid.velocity.magnitude >= minVelocity)
                        GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20f);
                }
                else
                {
                    // An inactive ball gets a single chance: the flag is set before the speed
                    // check, so a first contact slower than minVelocity uses up that chance
                    // silently.
                    if (!ballInactivePlayedAudio)
                    {
                        ballInactivePlayedAudio = true;
                        if (rigid.velocity.magnitude >= minVelocity)
                            GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20f);
                    }
                }
            }
            // Numbered ball meeting numbered ball, with the cue ball excluded on both sides.
            if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall"))
            {
                // Only the server counts these hits in hitOtherBallCount.
                if (cueController.isServer)
                {
                    ++hitOtherBallCount;
                }
                //pve bonus 模式  给打中的球上加水平向前的力
                if (GameManager.Instance.pveBonusMode)
                {
                    // Impulse along the ball's current direction, scaled down by BonusForceOffset,
                    // which grows by 0.6 after each hit; with force F and an offset of 1.0 the
                    // pushes run F, F/1.6, F/2.2.
                    MRigid.AddForceAtPosition(MRigid.velocity.normalized * GameManager.Instance.pveBonusInitForce / BonusForceOffset, transform.position, ForceMode.Impulse);
                    BonusForceOffset += 0.6f;
                }
            }
            // Everything from here to the cushion checks concerns the cue ball's own contacts.
            if (transform.tag.Equals("WhiteBall"))
            {
                // When the cue ball touches the object held second in cameraLookList, the camera
                // index moves to 2 unless it is already there.
                if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                {
                    //切换相机位置 看解球点
                    GameManager.Instance.curLookIndex = 2;
                }
                // The cue ball touched a numbered ball; only the first such touch in a shot,
                // guarded by firstBallTouched, is judged for a foul.
                if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
                {
                    // The server path also stores the touched ball as targetBall, which in turn
                    // stops firstHitAdge from being set by later cushion contacts.
                    if (cueController.isServer)
                    {
                        if (!GameManager.Instance.firstBallTouched)
                        {
                            GameManager.Instance.firstBallTouched = true;
                            GameManager.Instance.targetBall = collision.gameObject;

                            // sendFirstHitBall is called before the rule checks, right after
                            // firstBallTouched is set, so a later contact in the same shot cannot
                            // send it again.
                            sendFirstHitBall();
                            // This time the number comes from the ball that was struck; a result
                            // of 0 skips every foul check.
                            ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                            if (ballNumber != 0)
                            {
                                // With groups assigned, a player who has potted seven of their
                                // group must hit the 8 first; e.g. ownSolids true, solidPoted 7,
                                // first contact with ball 12 sets wasFault and stores 12 in
                                // hitErrorBallID.
                                if (GameManager.Instance.playersHaveTypes)
                                {
                                    // The seven-ball test depends on ownSolids: solidPoted is read
                                    // for the solids owner, stripedPoted for the stripes owner.
                                    if ((GameManager.Instance.ownSolids == true && GameManager.Instance.solidPoted >= 7) || (GameManager.Instance.ownSolids == false && GameManager.Instance.stripedPoted >= 7))
                                    {
                                        if (ballNumber != 8)
                                        {
                                            Log.Info("GameManager.Instance.ownSolids " + GameManager.Instance.ownSolids.ToString());
                                            Log.Info("GameManager.Instance.solidPoted " + GameManager.Instance.solidPoted);
                                            Log.Info("GameManager.Instance.stripedPoted " + GameManager.Instance.stripedPoted);
                                            GameManager.Instance.wasFault = true;
                                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                            GameManager.Instance.hitErrorBallID = ballNumber;
                                        }
                                    }
                                    else
                                    {
                                        // Group not yet cleared: the solids owner faults on a
                                        // first hit of 8 or higher, so 8 through 15 are fouls and
                                        // 1 through 7 are fine.
                                        if (GameManager.Instance.ownSolids == true)
                                        {
                                            if (ballNumber >= 8)
                                            {
                                                GameManager.Instance.wasFault = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                                GameManager.Instance.hitErrorBallID = ballNumber;
                                            }
                                        }
                                        else
                                        {
                                            // The stripes owner faults on 8 or lower, so only 9
                                            // and above are legal first contacts.
                                            if (ballNumber <= 8)
                                            {
                                                GameManager.Instance.wasFault = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                                GameManager.Instance.hitErrorBallID = ballNumber;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Open table: hitting the 8 first is a fault, except in
                                    // infinite mode where no fault is raised.
                                    if (ballNumber == 8 && !GameManager.Instance.InfiniteMode)
                                    {
                                        GameManager.Instance.wasFault = true;
                                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                        GameManager.Instance.hitErrorBallID = ballNumber;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // On a peer that is not the server the same first-touch guard and
                        // sendFirstHitBall run, but targetBall is left unset.
                        if (!GameManager.Instance.firstBallTouched)
                        {
                            GameManager.Instance.firstBallTouched = true;
                            sendFirstHitBall();
                            // The peer reads the struck ball's number and applies its own group
                            // comparisons below; an open table raises no fault on this path.
                            ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                            if (ballNumber != 0)
                            {
                                if (GameManager.Instance.playersHaveTypes)
                                {
                                    if ((GameManager.Instance.ownSolids == true && GameManager.Instance.solidPoted >= 7) || (GameManager.Instance.ownSolids == false && GameManager.Instance.stripedPoted >= 7))
                                    {
                                        if (ballNumber != 8)
                                        {
                                            Log.Info("GameManager.Instance.ownSolids111 " + GameManager.Instance.ownSolids.ToString());
                                            Log.Info("GameManager.Instance.solidPoted111 " + GameManager.Instance.solidPoted);
                                            Log.Info("GameManager.Instance.stripedPoted111 " + GameManager.Instance.stripedPoted);
                                            GameManager.Instance.wasFault = true;
                                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                            GameManager.Instance.hitErrorBallID = ballNumber;
                                        }
                                    }
                                    else
                                    {
                                        if (GameManager.Instance.ownSolids == true)
                                        {
                                            if (ballNumber <= 8)
                                            {
                                                GameManager.Instance.wasFault = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                                GameManager.Instance.hitErrorBallID = ballNumber;
                                            }
                                        }
                                        else
                                        {
                                            if (ballNumber >= 8)
                                            {
                                                GameManager.Instance.wasFault = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                                GameManager.Instance.hitErrorBallID = ballNumber;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Each cue-ball-on-numbered-ball contact adds one here, on server and peer
                    // alike.
                    ++hitOtherBallCount;
                }
                // On the server a cue-ball cushion contact before any other first-touch type marks
                // the shot as having touched a cushion first.
                if (cueController.isServer && firstTouchType == 0 && collision.collider.tag.Equals("bumper"))
                {
                    firstTouchType = GameManager.E_TOUCH_TYPE.Bumper;
                }
            }
            else if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper") && !GameManager.Instance.ballTouchBeforeStrike.Contains(transform.name))
            {
                GameManager.Instance.ballTouchBeforeStrike.Add(transform.name);
            }
            // Server-only cushion accounting for numbered balls: first touch type, cushion count,
            // and whether the ball hit the cushion near a pot.
            if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper") && cueController.isServer)
            {
                if (firstTouchType == 0)
                {
                    firstTouchType = GameManager.E_TOUCH_TYPE.Bumper;
                }
                ++hitAdgeCount;
                // Effective radius is the collider radius times the x scale, so a uniform scale is
                // assumed.
                float radius = GetComponent<SphereCollider>().radius * transform.localScale.x;
                // Starting at 10 means that if every pot is 10 or more away, minDistance stays 10
                // and the ball counts as leaving the pots.
                float minDistance = 10f;
                for (int index = 0; index < potsScript.pots.Length; ++index)
                {
                    float distance = Vector3.Distance(potsScript.pots[index].transform.position, gameObject.transform.position);
                    // Pots tagged with "Center" are measured centre to centre; the others have the
                    // ball radius taken off their distance.
                    if (!potsScript.pots[index].tag.Contains("Center"))
                        distance -= radius;
                    minDistance = distance < minDistance ? distance : minDistance;
                }
                // Radius 0.5 and a corner pot 0.8 away give 0.3, under 1.0, so the hit counts as
                // near a pot; a pot 1.6 away gives 1.1 and raises hitAdgeLeavePotCount instead.
                if (minDistance < radius * 2)
                    isHitAdgeColosePot = true;
                else
                    ++hitAdgeLeavePotCount;
            }
            // The last count, hitPotsAdgeCount, is only raised for a numbered ball touching a
            // "bumper1" collider on the server.
            if (!transform.tag.Contains("Ball") || transform.tag.Equals("WhiteBall") || !collision.collider.tag.Equals("bumper1") || !cueController.isServer)
                return;
            ++hitPotsAdgeCount;
        }
        else
            return;
    }

    /// <summary>
    /// Pocket entry for this ball; the first block can disable the ball's position as soon as it is
    /// deep enough, and the second block runs the rule outcome once per ball.
    /// </summary>
    protected override void handleTrigger(Collider other)
    {
        // Any trigger whose tag lacks "Pot", that is on another layer, or that is still too far
        // away ends the call with no state change.
        if (other.tag.Contains("Pot"))
        {
            if (other.gameObject.layer == GameUtils.PotsLayerIndex)
            {
                // The pot's trigger radius is its sphere radius times its x scale.
                float potR = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
                Vector3 potPos = other.transform.position;
                // Distance is taken in the x-y plane only; the ball's z is ignored, so the ball
                // counts as inside when its centre lies within that radius seen along z.
                if (Vector2.Distance(new Vector2(potPos.x, potPos.y), new Vector2(transform.position.x, transform.position.y)) < potR)
                {
                    if (transform.tag.Equals("WhiteBall"))
                    {
                        DisableWhiteBallPos();
                    }
                    else
                    {
                        DisableBallPos();
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            return;
        }
        
        // The poted flag makes the rule block below run only once per ball, however many pot
        // triggers it passes through.
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
            // Friction is switched on as in the collision path, with the same fallback for a
            // missing controller.
            cueController.setBallStaticFriction(true);

            // Both local flags reset on each pocketing, so they describe only this entry.
            validPot = false;
            callPocketFail = false;
            GameManager.Instance.ballTouchedBand++;
            int ballId = 0;

            Log.Info("LockZPosition   firstBallPot=" + firstBallPot + " poted=" + poted);
            // First numbered ball pocketed in the frame, outside bonus mode: an 8 here loses at
            // once, a lower number marks noTypesPotedSolid and a higher one noTypesPotedStriped.
            if (!firstBallPot && !GameManager.Instance.pveBonusMode && !transform.tag.Equals("WhiteBall"))
            {
                // Infinite and preview modes only mark firstBallPot and never set the open-table
                // pot flags.
                if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)  //无限难度 不算第一进球
                {
                    firstBallPot = true;
                }
                else
                {
                    ballId = GameUtils.BallTagNum(transform);
                    if (ballId == 8)
                    {
                        GameManager.Instance.iLost = true;
                        GameManager.Instance.isStopPlayAudio = true;
                    }
                    else if (ballId < 8)
                    {
                        firstBallPot = true;
                        GameManager.Instance.noTypesPotedSolid = true;
                    }
                    else if (ballId > 8)
                    {
                        firstBallPot = true;
                        GameManager.Instance.noTypesPotedStriped = true;
                    }
                }

            }

            // A cue ball pot is handled once, guarded by isWhitePot: it is a fault, audio is
            // stopped and its pocket is stored under key 0.
            if (transform.tag.Equals("WhiteBall"))
            {
                if (isWhitePot == false)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;
                    // The pocket number is taken from the trigger's tag; a tag "Pot3" gives potId
                    // 3, so potedNum becomes 2.
                    int potId = int.Parse(other.tag.Replace("Pot", ""));
                    potedNum = potId - 1;
                    // Any earlier entry for key 0 is removed first so that the Add below meets no
                    // existing key.
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out _))
                    {
                        GameManager.Instance.potedBallList.Remove(0);
                    }
                    GameManager.Instance.potedBallList.Add(0, potedNum);
                    isWhitePot = true;
                    poted = true;
                    GameManager.Instance.pot = other.tag;
                    // poted and isWhitePot are set before DisableWhiteBall, so the checks at the
                    // end of the method see a cue ball pot.
                    DisableWhiteBall();
                }
            }
            else
            {
                // In bonus mode each numbered pot increases the combo count and shows the combo
                // tip with the new value straight away.
                if (GameManager.Instance.pveBonusMode)
                {
                    GameManager.Instance.pveBonusLinkIn++;
                    GameBroadcastController.Instance.ShowTipsImmediately((uint)EBroadcastEffect.BONUSCOMBO, GameManager.Instance.pveBonusLinkIn);
                }

                // From this point on, ballId is always read from this ball's tag: the list and the
                // decisions below depend on it, not on the earlier value.
                ballId = GameUtils.BallTagNum(transform);
                // The 8 is left out of BallsInPerTurn, and infinite mode records nothing there.
                if (!GameManager.Instance.InfiniteMode)
                {
                    if (ballId != 8)
                    {
                        GameManager.Instance.BallsInPerTurn.Add(ballId);
                    }
                }
                // Pocketing the object held second in cameraLookList moves the camera index to 3
                // unless it is already there.
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == gameObject)
                {
                    //切换相机位置 看第一个进球
                    GameManager.Instance.curLookIndex = 3;
                }
                // In AI, PvP and PvE AI modes the list of balls potted before groups exist is
                // emptied once groups are assigned, and otherwise grows without duplicates.
                if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode)
                {
                    if (GameManager.Instance.playersHaveTypes)
                    {
                        GameManager.Instance.BallsInBeforeHaveTypes.Clear();
                    }
                    else
                    {
                        if (!GameManager.Instance.BallsInBeforeHaveTypes.Contains(ballId))
                        {
                            GameManager.Instance.BallsInBeforeHaveTypes.Add(ballId);
                        }
                    }
                }
                // Everything that decides win, loss or a valid pot runs only on the server.
                if (cueController.isServer)
                {
                    // PvP and friend games log every pot in BallsInPerSteps; AI modes log it only
                    // when the operating seat is the local player's seat.
                    if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                    {
                        GameManager.Instance.BallsInPerSteps.Add(ballId);
                    }
                    else if (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode)
                    {
                        //操作者
                        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                        {
                            //将进入的球的ID信息添加到这个集合
                            GameManager.Instance.BallsInPerSteps.Add(ballId);
                        }
                    }
                    // Groups assigned: once seven of the player's group are down only the 8 has an
                    // outcome here, and any other ball changes no flags.
                    if (GameManager.Instance.playersHaveTypes)
                    {
                        if ((GameManager.Instance.ownSolids == true && GameManager.Instance.solidPoted >= 7) ||
                            (GameManager.Instance.ownSolids == false && GameManager.Instance.stripedPoted >= 7))
                        {
                            // With a called pocket (for the 8, or for every ball) the 8 wins only
                            // in the pocket whose id is calledPocketID and loses in any other.
                            if (ballId == 8)
                            {
                                if (GameManager.Instance.callPocketBlack)
                                {
                                    if (other.tag.Equals("Pot" + GameManager.Instance.calledPocketID))
                                    {
                                        GameManager.Instance.iWon = true;
                                        GameManager.Instance.validPot = true;
                                        validPot = true;
                                    }
                                    else
                                    {
                                        GameManager.Instance.iLost = true;
                                        GameManager.Instance.isStopPlayAudio = true;
                                    }
                                }
                                else if (GameManager.Instance.callPocketAll)
                                {
                                    if (other.tag.Equals("Pot" + GameManager.Instance.calledPocketID))
                                    {
                                        GameManager.Instance.iWon = true;
                                        GameManager.Instance.validPot = true;
                                        validPot = true;
                                    }
                                    else
                                    {
                                        GameManager.Instance.iLost = true;
                                        GameManager.Instance.isStopPlayAudio = true;
                                    }
                                }
                                else
                                {
                                    // With no call rule the 8 wins outright; here only this ball's
                                    // validPot is set, not GameManager.validPot.
                                    GameManager.Instance.iWon = true;
                                    validPot = true;
                                }
                            }
                        }
                        else //没清台玩家进球
                        {
                            // Group not cleared: a ball of one's own group counts, the 8 loses the
                            // frame, and the other group's ball marks isOtherPot.
                            if (GameManager.Instance.ownSolids == true)
                            {
                                if (ballId < 8)
                                {
                                    // Under call-all, one's own ball only counts in the called
                                    // pocket; e.g. calledPocketID 2 and trigger tag "Pot2" add one
                                    // to validPotsCount.
                                    if (GameManager.Instance.callPocketAll)
                                    {
                                        if (other.tag.Equals("Pot" + GameManager.Instance.calledPocketID))
                                        {
                                            GameManager.Instance.validPotsCount++;
                                            GameManager.Instance.validPot = true;
                                            validPot = true;
                                        }
                                        else
                                        {
                                            GameManager.Instance.isStopPlayAudio = true;
                                            // In a wrong pocket the call failure and its message
                                            // are raised only while no valid pot exists yet in
                                            // this shot.
                                            if (GameManager.Instance.validPot == false)
                                            {
                                                callPocketFail = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.SelectPoteError();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        GameManager.Instance.validPotsCount++;
                                        GameManager.Instance.validPot = true;
                                        validPot = true;
                                    }
                                }
                                else if (ballId == 8)
                                {
                                    Debug.Log("Poted 8 ball - game over");
                                    GameManager.Instance.iLost = true;
                                    GameManager.Instance.isStopPlayAudio = true;
                                    // Pocketing the 8 before clearing loses the frame and also
                                    // marks a fault.
                                    GameManager.Instance.wasFault = true;
                                }
                                else //进入了对方的球
                                {
                                    GameManager.Instance.isStopPlayAudio = true;
                                    Log.Info("进了敌方的球");

                                    isOtherPot = true;

                                    GameManager.Instance.pveIsOtherPot = true;

                                    // An opponent's ball still counts as this ball's valid pot in
                                    // PvE mode, while pveIsOtherPot records that it was the
                                    // opponent's.
                                    if (GameManager.Instance.pveMode)
                                    {
                                        validPot = true;
                                    }
                                }
                            }
                            else
                            {
                                // Stripes owner: the same three cases with the numbers reversed,
                                // so 9 and above are one's own and below 8 the opponent's.
                                if (ballId > 8)
                                {
                                    if (GameManager.Instance.callPocketAll)
                                    {
                                        if (other.tag.Equals("Pot" + GameManager.Instance.calledPocketID))
                                        {
                                            GameManager.Instance.validPotsCount++;
                                            GameManager.Instance.validPot = true;
                                            validPot = true;
                                        }
                                        else
                                        {
                                            GameManager.Instance.isStopPlayAudio = true;
                                            if (GameManager.Instance.validPot == false)
                                            {
                                                callPocketFail = true;
                                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.SelectPoteError();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        GameManager.Instance.validPotsCount++;
                                        GameManager.Instance.validPot = true;
                                        validPot = true;
                                    }
                                }
                                else if (ballId == 8)
                                {
                                    Debug.Log("Poted 8 ball - game over");
                                    GameManager.Instance.iLost = true;
                                    GameManager.Instance.isStopPlayAudio = true;
                                    GameManager.Instance.wasFault = true;
                                }
                                else  //进入了对方的球
                                {
                                    GameManager.Instance.isStopPlayAudio = true;
                                    Log.Info("进了敌方的球");

                                    isOtherPot = true;

                                    GameManager.Instance.pveIsOtherPot = true;

                                    if (GameManager.Instance.pveMode)
                                    {
                                        validPot = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Open table: infinite, preview and bonus modes count every pot as valid,
                        // including the 8.
                        if ((GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode || GameManager.Instance.pveBonusMode))
                        {
                            GameManager.Instance.validPotsCount++;
                            GameManager.Instance.validPot = true;
                            validPot = true;
                        }
                        else
                        {
                            // Otherwise the 8 sets isBall8In and loses, and any other number
                            // counts as a valid pot.
                            if (ballId == 8)
                            {
                                GameManager.Instance.isBall8In = true;
                                GameManager.Instance.iLost = true;
                            }
                            else
                            {
                                GameManager.Instance.validPotsCount++;
                                GameManager.Instance.validPot = true;
                                validPot = true;
                            }
                        }
                    }
                }
                // Set before the network call and DisableBall, so the tail of the method and any
                // later trigger see the ball as pocketed.
                poted = true;
                int potId = int.Parse(other.tag.Replace("Pot", ""));
                potedNum = potId - 1;
                // Networked and AI modes report the pocket number through SpawnBallsScript, found
                // in the scene the first time it is needed.
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode)
                {
                    if (ballsScript == null)
                    {
                        ballsScript = FindObjectOfType<SpawnBallsScript>();
                    }
                    ballsScript.sendPotedNum(true);
                }

                Debug.LogError("进袋球的名字 = " + transform.name);

                // The ball is disabled with its name and the pocket number taken from the tag, not
                // the zero-based potedNum.
                DisableBall(transform.name, potId);
            }
            // The pot event fires only for a numbered ball and only when the shot as a whole has a
            // valid pot, so a non-scoring pot after a valid one still fires it.
            if (poted && !isWhitePot && GameManager.Instance.validPot == true)
            {
                Singleton<EventEngine>.Instance.DispatchEvent(EventID.GamePoteBall, null);
            }
            // Numbered pots add to potedCount, and the pocket effect plays on that pot's transform
            // for the cue ball as well.
            if (poted)
            {
                if (!isWhitePot)
                {
                    GameManager.Instance.potedCount++;
                }
                playPotedEffect(other.transform);
            }
        }
    }
}
