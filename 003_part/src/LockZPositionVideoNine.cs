/*
 * Handles collision and pocket-trigger events for one nine-ball table ball, writing shot facts
 * into the shared GameManager singleton for later rule checks. OnCollisionEnter counts cushion
 * contacts and ball-to-ball hits, and records the first ball the cue ball strikes. It marks a foul
 * when GameUtilsNine.IsFault flags that first ball. handleTrigger runs when a ball overlaps a pot
 * collider: it pins the ball's position, then, guarded by the poted flag, records the pot, settles
 * win or loss when ball 9 drops, and plays the pot effect. Many counters and flags change only
 * when the cue controller reports isServer.
 */
using System.Collections.Generic;
using UnityEngine;
using QualeZo;
using GameMain;

public class LockZPositionVideoNine : LockZPositionNine
{
    protected override void OnCollisionEnter(Collision collision)
    {
        // Collisions outside the game scene, and those against colliders tagged Untagged, are
        // ignored before any state is touched.
        if (!GameManager.Instance.isInGameScene) return;
        if (collision.collider && collision.collider.tag.Equals("Untagged")) return;
        // The controller is fetched again on every collision; if the GameManager reference is
        // missing or is not a CueController, the scene is searched with FindObjectOfType instead.
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);
        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20);
            // The first ball to touch a cushion, cue ball included, is stored in firstHitAdge only
            // on the server and only while no targetBall has been set for the shot.
            if (cueController.isServer && GameManager.Instance.firstHitAdge == null && GameManager.Instance.targetBall == null)
            {
                GameManager.Instance.firstHitAdge = gameObject;
            }
        }
        // ballTouchedBand counts cushion contacts by any ball once the cue ball has made its first
        // hit; handleTrigger also adds one for each pot.
        if (GameManager.Instance.firstBallTouched && transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameManager.Instance.ballTouchedBand += 1;
        }
        // The click sound is scaled by speed and plays only for active balls moving at or above
        // minVelocity.
        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball") && ballActive)
        {
            if (rigid.velocity.magnitude >= minVelocity)
            {
                GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20);
            }
        }
        // Server-side count of contacts between two object balls, where neither side is the cue
        // ball.
        if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && cueController.isServer)
        {
            hitOtherBallCount++;
        }


        if (transform.tag.Equals("WhiteBall"))
        {
            //白球碰撞检测
            if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count>0)
            {
                // When the cue ball strikes the object stored at cameraLookList[1], the camera
                // index moves to 2; the index check stops this from repeating once it is already
                // 2.
                if (GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                {
                    GameManager.Instance.curLookIndex = 2;
                }
            }
            // 白色球与其它球的碰撞
            if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
            {
                // Only the first object ball the cue ball touches in a shot becomes targetBall and
                // is reported through sendFirstHitBall; later contacts only raise
                // hitOtherBallCount.
                if (GameManager.Instance.firstBallTouched == false)
                {
                    GameManager.Instance.firstBallTouched = true;
                    GameManager.Instance.targetBall = collision.gameObject;
                    sendFirstHitBall();
                    //判断白球是否把犯规球打到
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    // A ball number of 0 is skipped; otherwise GameUtilsNine.IsFault decides
                    // whether hitting this ball first is a foul, and the message id returned by
                    // HitError is kept for display.
                    if (ballNumber != 0 && GameUtilsNine.IsFault(ballNumber))
                    {
                        GameManager.Instance.wasFault = true;
                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                    }
                }
                hitOtherBallCount++;
            }
            // 白球与库边的碰撞
            if (cueController.isServer && firstTouchType == GameManager.E_TOUCH_TYPE.None && collision.collider.tag.Equals("bumper"))
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.Band;
            }
        }
        // 其它球与库边的碰撞
        else if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            // Each object ball that touches a cushion is added to ballTouchBeforeStrike once, by
            // name; the Contains check prevents duplicates.
            if (!GameManager.Instance.ballTouchBeforeStrike.Contains(transform.name))
            {
                GameManager.Instance.ballTouchBeforeStrike.Add(transform.name);
            }
        }
        // On the server, an object ball hitting a cushion raises hitAdgeCount, and its distance to
        // the nearest pot decides whether the contact counts as close to a pot.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper") && cueController.isServer)
        {
            if (firstTouchType == GameManager.E_TOUCH_TYPE.None)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.Band;
            }
            hitAdgeCount++;
            // The world radius is the collider radius times the x scale, which assumes the ball is
            // scaled uniformly.
            float ballRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
            // The search starts at 10 units so that any closer pot replaces it; if every pot is
            // farther away, minDis stays at 10.
            float minDis = 10.0f;
            for (int i = 0; i < potsScript.pots.Length; i++)
            {
                float dis = Vector3.Distance(potsScript.pots[i].transform.position, gameObject.transform.position);
                // Distances to pots not tagged Center are reduced by one ball radius. For example,
                // radius 0.5 and a centre distance of 1.4 give 0.9, which is under 2 × 0.5 = 1.0,
                // so isHitAdgeColosePot is set.
                if (!potsScript.pots[i].tag.Contains("Center"))
                {
                    dis -= ballRadius;
                }
                if (dis < minDis)
                {
                    minDis = dis;
                }
            }
            // A ball within two radii of the nearest pot marks the cushion hit as close to a pot;
            // otherwise the hit is counted in hitAdgeLeavePotCount.
            if (minDis < ballRadius * 2)
            {
                isHitAdgeColosePot = true;

            }
            else
            {
                hitAdgeLeavePotCount++;
            }
        }
        // Contacts with colliders tagged bumper1 are counted separately, in hitPotsAdgeCount.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper1") && cueController.isServer)
        {
            hitPotsAdgeCount++;
        }
    }

    protected override void handleTrigger(Collider other)
    {
        // Only colliders whose tag contains Pot and that sit on the pots layer go on; anything
        // else returns at once.
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            // The pot radius in world units is the x scale times the collider radius. For example,
            // scale 2 and radius 0.3 give 0.6, so a ball centre 0.7 away in the x-y plane,
            // ignoring z, returns early.
            var potRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            var otherPos = other.transform.position;
            if (Vector2.Distance(new Vector2(otherPos.x, otherPos.y), new Vector2(transform.position.x, transform.position.y)) >= potRadius)
            {
                return;
            }
            // The position step runs on every qualifying call, even for a ball already poted,
            // because the poted check only comes afterwards.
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
        // Pot bookkeeping is guarded by poted so it runs once per ball, and the pot collider's
        // parent must be tagged Pot.
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
            cueController.setBallStaticFriction(true);
            // The per-ball validity and call flags are reset before this pot is judged.
            validPot = false;
            callPocketFail = false;
            GameManager.Instance.ballTouchedBand += 1;
            int ballNum = 0;
            Log.Info($"LockZPosition   firstBallPot={firstBallPot} poted={poted}");
            // 目标球的处理
            if (!firstBallPot && !transform.tag.Equals("WhiteBall"))
            {
                // Infinite and preview modes only mark the first pot. Otherwise ball 9 ends the
                // game: a loss if a foul is already recorded, a win if not, with the GOLDNINE
                // effect when ballsStriked is false. Any other ball sets firstBallPot.
                if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
                {
                    firstBallPot = true;
                }
                else
                {
                    ballNum = GameUtils.BallTagNum(transform);
                    if (ballNum == 9)
                    {
                        if (GameManager.Instance.wasFault)
                        {
                            GameManager.Instance.iLost = true;
                        }
                        else
                        {
                            if (!GameManager.Instance.ballsStriked)
                            {
                                GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.GOLDNINE, true);//现身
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

            // 白球的处理
            if (transform.tag.Equals("WhiteBall"))
            {
                // A potted cue ball is a foul. The pot number comes from the tag: Pot3 gives
                // potedID 3 and potedNum 2, and int.Parse throws if anything non-numeric remains
                // after removing Pot.
                if (!isWhitePot)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;
                    int potedID = int.Parse(other.tag.Replace("Pot", ""));
                    potedNum = potedID - 1;
                    int id;
                    // Key 0 is removed before Add, so Add never meets an existing key; entry 0
                    // always holds the cue ball's latest pocket index.
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out id))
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
                // 其它球的处理
                // ballNum holds this ball's tag number for the list and the server-side checks
                // below.
                ballNum = GameUtils.BallTagNum(transform);
                // Ball 9 is kept out of BallsInPerTurn; every other potted object ball is added.
                if (ballNum != 9)
                {
                    GameManager.Instance.BallsInPerTurn.Add(ballNum);
                }
                // Potting the ball stored at cameraLookList[1] moves the camera index to 3.
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count>0)
                {
                    if (GameManager.Instance.cameraLookList[1] == gameObject)
                    {
                        GameManager.Instance.curLookIndex = 3;
                    }
                }

                // Server only: BallsInPerSteps always records the ball in PVP and friend modes,
                // and in AI modes only when OperateId equals this player's seat. Ball 9 again
                // settles win or loss; another ball sets isOtherPot after a foul and otherwise
                // counts as a valid pot.
                if (cueController.isServer)
                {
                    if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                    {
                        GameManager.Instance.BallsInPerSteps.Add(ballNum);
                    }
                    else if (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode)
                    {
                        if (TableData.Instance.OperateId == TableData.Instance.getMySeatId())
                        {
                            GameManager.Instance.BallsInPerSteps.Add(ballNum);
                        }
                    }
                    if (ballNum == 9)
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
                        GameManager.Instance.validPotsCount += 1;
                        GameManager.Instance.validPot = true;
                        validPot = true;
                    }
                }
                // For object balls, poted is set whatever the server role; tag Pot5 gives potedID
                // 5 and potedNum 4, and DisableBall receives the full tag and the one-based pot
                // id.
                poted = true;
                int potedID = int.Parse(other.tag.Replace("Pot", ""));
                potedNum = potedID - 1;
                DisableBall(transform.tag, potedID);
            }
            // EVENT_FRICTION is sent after an object ball drops while the shared validPot flag is
            // true; this code does not clear that flag, so an earlier valid pot keeps it set.
            if (poted && !isWhitePot && GameManager.Instance.validPot)
            {
                EventEngine.Instance.DispatchEvent(GameMain.EventID.EVENT_FRICTION, null);
            }

            // 球入洞
            if (poted)
            {
                // potedCount counts object balls only, while the pot effect plays for the cue ball
                // too.
                if (!isWhitePot)
                {
                    GameManager.Instance.potedCount += 1;
                }
                playPotedEffect(other.transform);
            }
        }
    }
}
