/*
 * Applies nine-ball rules to one pool ball by overriding the collision and pocket-trigger handlers
 * of LockZPosition. OnCollisionEnter plays hit sounds and fills per-ball counters
 * (hitOtherBallCount, hitAdgeCount, hitAdgeLeavePotCount, firstTouchType). It also fills shared
 * GameManager state (firstBallTouched, targetBall, firstHitAdge, wasFault). handleTrigger runs
 * when the ball drops into a pocket: it settles a cue-ball scratch or a nine-ball win or loss,
 * records the pocket, and then uses those counters to classify the shot into goal types. Because
 * of this the pocket step depends on the collisions of the same shot having been handled first.
 * Several counters and the whole goal-type pass only run where cueController.isServer is true.
 */
using GameMain;
using QualeZo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LockZPositionNine : LockZPosition
{
    protected override void OnCollisionEnter(Collision collision)
    {
        // Collisions are ignored outside the game scene, and so are collisions with any Untagged
        // collider, so none of the counters below move in those cases.
        if (!GameManager.Instance.isInGameScene) return;
        if (collision.collider && collision.collider.tag.Equals("Untagged")) { return; }
        // The controller comes from GameManager first and falls back to a scene search, so later
        // lines can read isServer without a null check.
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = GameObject.FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);
        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20);
            // firstHitAdge stays null until some ball hits a cushion before any target ball
            // exists. Only the server sets it, and only the first such ball wins, because later
            // calls find it already set.
            if (cueController.isServer && GameManager.Instance.firstHitAdge == null && GameManager.Instance.targetBall == null)
            {
                GameManager.Instance.firstHitAdge = this.gameObject;
            }
        }


        // Cushion contacts after the cue ball's first ball contact add to the shared
        // ballTouchedBand tally. handleTrigger also adds one for each pot.
        if (GameManager.Instance.firstBallTouched && transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameManager.Instance.ballTouchedBand++;
        }

        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball") && ballActive)
        {
            if (rigid.velocity.magnitude >= minVelocity)
            {
                GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20);
            }
        }
        // Every ball runs this handler, so one contact between two object balls raises
        // hitOtherBallCount on both of them. This count is kept on the server only.
        if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && cueController.isServer)
        {
            hitOtherBallCount++;
        }

        if (transform.tag.Equals("WhiteBall"))
        {

            // When the cue ball hits the object that cameraLookList[1] holds, the camera look
            // index moves to 2, unless it is already 2.
            if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0)
            {
                if (GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                {
                    GameManager.Instance.curLookIndex = 2;
                }
            }
            // Only the first object ball the cue ball touches becomes targetBall and is checked
            // against the nine-ball foul rule. Every later object-ball contact only adds to the
            // cue ball's own hitOtherBallCount.
            if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
            {
                if (!GameManager.Instance.firstBallTouched)
                {
                    GameManager.Instance.firstBallTouched = true;
                    GameManager.Instance.targetBall = collision.gameObject;
                    sendFirstHitBall();
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    // Ball number 0 skips the foul check. On a foul, AI and PVP modes send the
                    // fault id at once instead of waiting for the end of the shot.
                    if (ballNumber != 0 && GameUtilsNine.IsFault(ballNumber))
                    {
                        GameManager.Instance.wasFault = true;
                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode)
                        { 
                            var faultMsg = new game_fault_syn_immediately_tos();
                            faultMsg.Faultid = GameManager.Instance.faultMessageID;
                            NetService.Instance.Send(faultMsg, true);
                        }
                    }
                }
                hitOtherBallCount++;
            }
            // The cue ball's firstTouchType becomes FirstTouchEdgeNode only while it is still
            // None. A cushion hit after any earlier setting leaves it unchanged.
            if (cueController.isServer && firstTouchType == GameManager.E_TOUCH_TYPE.None && collision.collider.tag.Equals("bumper"))
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.FirstTouchEdgeNode;
            }
        }
        else
        {
            // Object balls record their names in ballTouchBeforeStrike the first time they hit a
            // cushion. The Contains check keeps each name in the list once.
            if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper") && !GameManager.Instance.ballTouchBeforeStrike.Contains(transform.name))
            {
                GameManager.Instance.ballTouchBeforeStrike.Add(transform.name);
            }
        }


        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper")  && cueController.isServer)
        {
            if (firstTouchType == GameManager.E_TOUCH_TYPE.None)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.FirstTouchEdgeNode;
            }
            hitAdgeCount++;
            // Finds how close the ball is to the nearest pocket at this cushion hit. For
            // non-center pockets the distance is measured from the ball's edge. minDistance starts
            // at 10, so if every pocket is farther away it stays 10. With a ball radius of 0.3 and
            // a corner pocket 0.8 away, the edge distance is 0.5. That is below 0.6 (twice the
            // radius), so isHitAdgeColosePot is set. Otherwise the hit counts toward
            // hitAdgeLeavePotCount.
            float ballradius = GetComponent<SphereCollider>().radius * transform.localScale.x;
            float minDistance = 10.0f;
            for (int i = 0; i < potsScript.pots.Length; i++)
            {
                float distance = Vector3.Distance(potsScript.pots[i].transform.position, gameObject.transform.position);
                if (!potsScript.pots[i].tag.Contains("Center"))
                {
                    distance -= ballradius;
                }
                if (distance < minDistance)
                {
                    minDistance = distance;
                }
            }
            if (minDistance < ballradius * 2.0)
            {
                isHitAdgeColosePot = true;
            }
            else
            {
                hitAdgeLeavePotCount++;
            }
        }


        // Cushions tagged bumper1 are counted on their own in hitPotsAdgeCount and do not add to
        // hitAdgeCount.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper1") && cueController.isServer)
        {
            hitPotsAdgeCount++;
        }
    }

    protected override void handleTrigger(Collider other)
    {
        // Only colliders on the pocket layer whose tag contains Pot go further. The ball must also
        // be inside the pocket's scaled sphere radius (held in ballRadius), measured in the XY
        // plane. Anything else returns before any state changes.
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            float ballRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            Vector3 pot_pos = other.transform.position;

            if (Vector2.Distance(new Vector2(pot_pos.x, pot_pos.y), new Vector2(transform.position.x, transform.position.y)) >= ballRadius)
                return;
            if (transform.tag.Equals("WhiteBall"))
                DisableWhiteBallPos();
            else
                DisableBallPos();
        }
        else
        {
            return;
        }

        // poted makes the pocketing logic run once per ball. The collider's parent must also be
        // tagged Pot.
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = GameObject.FindObjectOfType<CueController>();
            }
            cueController.setBallStaticFriction(true);

            // validPot is reset for this pot. Only the server path below, for a non-nine object
            // ball with no earlier fault, sets it back to true. The goal-type pass at the end
            // depends on that.
            validPot = false;
            callPocketFail = false;
            GameManager.Instance.ballTouchedBand++;

            var ballId = 0;
            Log.Info("LockZPosition   firstBallPot=" + firstBallPot + " poted=" + poted);
            // The first-pot check applies only to object balls. Infinite and Preview modes just
            // set the flag. In other modes the nine ball decides the game here: an earlier fault
            // means a loss and none means a win. If ballsStriked is still false, the win is a
            // golden nine. It is recorded only when the local seat is the one operating, but the
            // effect always plays.
            if (!firstBallPot && !transform.tag.Equals("WhiteBall"))
            {
                if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
                {
                    firstBallPot = true;
                }
                else
                {
                    ballId = GameUtils.BallTagNum(transform);
                    if (ballId == 9)
                    {
                        if (GameManager.Instance.wasFault)
                        {
                            GameManager.Instance.iLost = true;
                        }
                        else
                        {
                            Log.Info("打进九球");
                            UnityEngine.Debug.Log(GameManager.Instance.ballsStriked);
                            if (!GameManager.Instance.ballsStriked)
                            {
                                Log.Info("开局黄金九");
                                if (TableData.Instance.getMySeatId() == TableData.Instance.OperateId)
                                {
                                    RecordTableData.Instance.IsGetGoldNine = true;
                                }
                                GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.GOLDNINE, true);
                            }
                            GameManager.Instance.iWon = true;
                        }
                        GameManager.Instance.isStopPlayAudio = true;
                    }
                    else
                    {
                        firstBallPot = true;
                    }
                }
            }
            // isWhitePot lets a cue-ball scratch count once. It marks a fault, and in AI or PVP
            // mode the server sends the fault id at once.
            if (transform.tag.Equals("WhiteBall"))
            {
                if (isWhitePot == false)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;
                    if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode)
                    {
                        if (cueController.isServer)
                        {
                            var faultMsg = new game_fault_syn_immediately_tos();
                            faultMsg.Faultid = GameManager.Instance.faultMessageID;
                            NetService.Instance.Send(faultMsg, true);
                            Debug.Log("立即发送白球进袋协议：" + faultMsg);
                        }
                    }

                    //记录进袋球
                    string ptag = other.tag;
                    // The pocket number comes from the trigger's tag with the Pot text removed.
                    // For example, Pot3 parses to 3 and is stored as potedNum 2. int.Parse throws
                    // if what remains is not an integer.
                    int potn = int.Parse(ptag.Replace("Pot", ""));
                    potedNum = potn - 1;
                    // Key 0 stands for the cue ball. Removing an existing entry first means the
                    // Add call stores the latest pocket instead of clashing with an existing key.
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out int ppp))
                    {
                        GameManager.Instance.potedBallList.Remove(0);
                    }
                    GameManager.Instance.potedBallList.Add(0, potedNum);


                    isWhitePot = true;
                    poted = true;
                    GameManager.Instance.pot = other.tag;
                    DisableWhiteBall();
                }
            }
            else
            {
                // ballId is read from the tag here, as the nine-ball branch above may have been
                // skipped; the list and the server logic below both use it.
                ballId = GameUtils.BallTagNum(transform);
                // The nine ball is left out of BallsInPerTurn. The other numbers are added there
                // on every client.
                if (ballId != 9)
                {
                    GameManager.Instance.BallsInPerTurn.Add(ballId);
                }
                // A pocketed ball that cameraLookList[1] holds moves the camera look index to 3.
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0)
                {
                    if (GameManager.Instance.cameraLookList[1] == gameObject)
                    {
                        GameManager.Instance.curLookIndex = 3;
                    }
                }
                if (cueController.isServer)
                {
                    // BallsInPerSteps is filled on the server. In PVP and Friend modes every pot
                    // is added. In pveAI and AI modes a pot is added only when the local seat is
                    // the operator.
                    if(GameManager.Instance.PVPMode||GameManager.Instance.FriendMode)
                    {
                        GameManager.Instance.BallsInPerSteps.Add(ballId);
                    }
                    else if (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode)
                    {
                        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                        {
                            GameManager.Instance.BallsInPerSteps.Add(ballId);
                        }
                    }
                
                    // This is the server's decision for the pot. The nine ball ends the game (loss
                    // after a fault, win otherwise). Any other ball is either marked isOtherPot
                    // after a fault or counted as a valid pot in both GameManager and this ball.
                    if (ballId == 9)
                    {
                        if (GameManager.Instance.wasFault)
                        {
                            GameManager.Instance.iLost = true;
                        }
                        else
                        {
                            GameManager.Instance.iWon = true;
                        }
                        GameManager.Instance.isStopPlayAudio = true;
                    }
                    else if (GameManager.Instance.wasFault)
                    {
                        isOtherPot = true;
                    }
                    else
                    {
                        GameManager.Instance.validPotsCount++;
                        GameManager.Instance.validPot = true;
                        validPot = true;
                    }
                }
                poted = true;
                //记录进袋球
                string ptag = other.tag;
                int potn = int.Parse(ptag.Replace("Pot", ""));
                potedNum = potn - 1;
                // In networked modes the pocket is reported through SpawnBallsScript, which is
                // looked up once and kept in ballsScript.
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode)
                {
                    if (ballsScript == null)
                    {
                        ballsScript = GameObject.FindObjectOfType<SpawnBallsScript>();
                    }
                    ballsScript.sendPotedNum(false);
                }

                DisableBall(transform.tag, potn);
            }
            if (poted && !isWhitePot && GameManager.Instance.validPot)
            {
                // 主球非入袋 且 为有效进球
                EventEngine.Instance.DispatchEvent((int)GameMain.EventID.GeneralChangeWhiteTrackLine, null);
            }
            // potedCount counts object balls only. The goal-type checks below read it, so the
            // second object ball handled here sees 2 and the third sees 3.
            if (poted)
            {
                if (!isWhitePot)
                {
                    GameManager.Instance.potedCount++;
                }
                playPotedEffect(other.transform);
            }


            // The goal-type pass runs on the server only. It applies only to a valid object-ball
            // pot with no fault. Since validPot is never set for the nine ball, a nine-ball pot is
            // not classified here.
            if (cueController.isServer)
            {
                ArrayList goalTypeList = new ArrayList();

                if (poted && !isWhitePot && other.tag.Contains("Pot") && validPot && !GameManager.Instance.wasFault)
                {
                    // SOLVE_BALL means the cue ball touched a cushion first, was the first ball to
                    // reach a cushion, and touched exactly one object ball.
                    if (GameManager.Instance.whiteBall.GetComponent<LockZPosition>().firstTouchType == GameManager.E_TOUCH_TYPE.FirstTouchEdgeNode &&
                        GameManager.Instance.firstHitAdge == GameManager.Instance.whiteBall &&
                        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().hitOtherBallCount == 1 &&
                        GameManager.Instance.whiteBall != null)
                    {
                        Log.Info("进球类型:" + "解球");
                        goalTypeList.Add((int)BallGoalType.SOLVE_BALL);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.SOLVE_BALL);
                    }

                    // FILL_BALL means this ball was the first one the cue ball hit, and it had at
                    // least one cushion hit away from any pocket.
                    if (GameManager.Instance.firstHitAdge != GameManager.Instance.whiteBall && GameManager.Instance.targetBall == gameObject &&
                        hitAdgeCount > 0 && hitAdgeLeavePotCount > 0)
                    {
                        Log.Info("进球类型:灌球");
                        goalTypeList.Add((int)BallGoalType.FILL_BALL);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.FILL_BALL);
                    }

                    // CLOSE_TO_POCKET means the cue ball first hit another ball, and this ball
                    // dropped without touching any other ball itself.
                    if (GameManager.Instance.firstHitAdge != GameManager.Instance.whiteBall && GameManager.Instance.targetBall != null &&
                        GameManager.Instance.targetBall != gameObject && hitOtherBallCount == 0)
                    {
                        Log.Info("进球类型:借球1");
                        goalTypeList.Add((int)BallGoalType.CLOSE_TO_POCKET);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.CLOSE_TO_POCKET);
                    }

                    // BALL_BORROW and COMBINATION_BALL both need this ball to have touched other
                    // balls. The difference is whether this ball was the cue ball's first contact
                    // (borrow) or another ball was (combination).
                    if (GameManager.Instance.firstHitAdge != GameManager.Instance.whiteBall && hitOtherBallCount > 0 &&
                        GameManager.Instance.targetBall == gameObject)
                    {
                        Log.Info("进球类型:借球2");
                        goalTypeList.Add((int)BallGoalType.BALL_BORROW);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.BALL_BORROW);
                    }

                    if (GameManager.Instance.firstHitAdge != GameManager.Instance.whiteBall && hitOtherBallCount > 0 &&
                        GameManager.Instance.targetBall != null && GameManager.Instance.targetBall != gameObject)
                    {
                        Log.Info("进球类型:组合球");
                        goalTypeList.Add((int)BallGoalType.COMBINATION_BALL);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.COMBINATION_BALL);
                    }

                    // A pot with no cushion hits is HOLLOW_BALL. That value goes into pveGoalType,
                    // which is reset to DEFAULT otherwise, and is not added to pveGoalType1.
                    if (!GameManager.Instance.wasFault && hitAdgeCount == 0)
                    {
                        Log.Info("进球类型:空心球");
                        goalTypeList.Add((int)BallGoalType.HOLLOW_BALL);
                        GameManager.Instance.pveGoalType = (int)BallGoalType.HOLLOW_BALL;
                    }
                    else
                    {
                        GameManager.Instance.pveGoalType = (int)BallGoalType.DEFAULT;
                    }
                    // The multi-ball types come from potedCount at the moment of this pot. A value
                    // of 2 gives two balls, 3 gives three, and 4 or more gives four.
                    if (GameManager.Instance.potedCount == 2)
                    {
                        Log.Info("进球类型:一击双球");
                        Log.LogGroup("DevLog", "一击双球");
                        goalTypeList.Add((int)BallGoalType.ONE_SHOT_TWO_BALLS);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.ONE_SHOT_TWO_BALLS);
                    }
                    if (GameManager.Instance.potedCount == 3)
                    {
                        Log.Info("进球类型:一击三球");
                        Log.LogGroup("DevLog", "一击三球");
                        goalTypeList.Add((int)BallGoalType.ONE_KNOCK_THREE_BALLS);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.ONE_KNOCK_THREE_BALLS);
                    }
                    if (GameManager.Instance.potedCount >= 4)
                    {
                        Log.Info("进球类型:一击四球");
                        Log.LogGroup("DevLog", "一击四球");
                        goalTypeList.Add((int)BallGoalType.ONE_KNOCK_FOUR_BALL);
                        GameManager.Instance.pveGoalType1.Add((int)BallGoalType.ONE_KNOCK_FOUR_BALL);
                    }
                    // BIG_POWER_BALL needs isFullSteps, this ball as the target, and at least
                    // three cushion hits. Like SLOW_BALL and OPENING_BALL, it is reported but not
                    // added to pveGoalType1.
                    if (GameManager.Instance.isFullSteps && GameManager.Instance.targetBall == gameObject &&
                        hitAdgeCount >= 3)
                    {
                        Log.Info("进球类型:大力进球");
                        goalTypeList.Add((int)BallGoalType.BIG_POWER_BALL);
                    }

                    // SLOW_BALL needs this ball to be the target, a top velocity from
                    // getMaxVelocity below 1.0, and steps that have started but are no more than
                    // half of maxSteps.
                    float maxAngleVel = getMaxVelocity();
                    if (GameManager.Instance.steps > 0 && GameManager.Instance.targetBall == gameObject && maxAngleVel < 1.0
                        && (GameManager.Instance.steps / GameManager.Instance.maxSteps <= 0.5))
                    {
                        Log.Info("进球类型:末力球");
                        goalTypeList.Add((int)BallGoalType.SLOW_BALL);
                    }

                    // OPENING_BALL applies while ballsStriked is false. It is not added in pve,
                    // Teach or Lucky modes.
                    if (!GameManager.Instance.ballsStriked && GameManager.Instance.potedCount > 0 && ballId != 8)
                    {
                        Log.Info("进球类型:开球进球");
                        if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode)
                        {
                            goalTypeList.Add((int)BallGoalType.OPENING_BALL);
                        }
                    }
                }

                if (isWhitePot)
                {
                    Log.Info("进球类型:主球入袋");
                    if (!GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode)
                    {
                        goalTypeList.Add((int)BallGoalType.SOB);
                    }
                }

                // All collected types are reduced to one effect id by getOrderMaxEffectID. That id
                // is played locally, appended to ballHitType, and synced together with the
                // pocket's tag.
                if (goalTypeList.Count > 0)
                {
                    var effectId = GameBroadcastController.Instance.getOrderMaxEffectID(goalTypeList);
                    GameBroadcastController.Instance.DispatchEventEffectSelf(effectId, true);
                    GameManager.Instance.ballHitType.Add(effectId);
                    GameBroadcastController.Instance.DispatchEventEffectSyn(1, effectId, other.tag);
                }
            }
        }
    }
}
