/*
 * Tracks billiard-ball contacts and pocket entries and writes each outcome into the shared
 * GameManager singleton, which the rest of the game reads to judge the shot. OnCollisionEnter runs
 * per contact on this ball: it plays hit and cushion effects, records the first object ball the
 * cue ball strikes, flags a foul when that ball is of the wrong group, and keeps per-ball counters
 * of cushion contacts and how close each one was to a pocket. handleTrigger runs when this ball
 * overlaps a pot collider: once the ball's centre is inside the pot radius it disables the ball's
 * position, and on the first such entry it decides the pocket's result. That result can be a
 * cue-ball foul, a valid pot, a pot of the opponent's ball, a failed called pocket, a win or a
 * loss. The flags poted and isWhitePot make that scoring happen at most once per ball, and fields
 * such as firstBallTouched and firstBallID on GameManager are written only while they are still
 * unset.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using GameMain;
using QualeZo;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LockZPositionVideo:LockZPosition
{
    /// <summary>
    /// Handles one physics contact. Contacts outside the game scene, and contacts with a collider
    /// tagged "Untagged", are ignored before any state changes.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
	{
        if (!GameManager.Instance.isInGameScene || (collision.collider && collision.collider.tag.Equals("Untagged")))
        {
            return;
        }
        // The controller comes from GameManager, with a scene search as a fallback when that
        // reference is not a CueController. Static friction is switched on for every contact that
        // gets past the guard above, before any tag test.
        cueController = GameManager.Instance.cueController as CueController;
        if(cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);
        // In the PvE, teach, infinite and PvE bonus modes, an object ball touching another ball
        // records its own number. This is the number of the ball being hit, read from this
        // transform's tag.
        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.InfiniteMode || GameManager.Instance.pveBonusMode)
        {
            if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Contains("Ball"))
            {
                ballNumber = GameUtils.BallTagNum(transform);
                if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
                {
                    // One entry is added per contact, so a ball struck twice appears twice in the
                    // list. firstBallID is written only while it is still 0, so the earliest
                    // contact in these modes wins.
                    GameManager.Instance.pveBallMove.Balls.Add(ballNumber);
                    if (GameManager.Instance.firstBallID == 0)
                    {
                        GameManager.Instance.firstBallID = ballNumber;
                    }
                }
                else if (GameManager.Instance.TeachMode)
                {
                    if (GameManager.Instance.firstBallID == 0)
                    {
                        GameManager.Instance.firstBallID = ballNumber;
                    }
                    GameManager.Instance.teachBallMove.Balls.Add(ballNumber);
                }
                else if (GameManager.Instance.InfiniteMode && GameManager.Instance.firstBallID == 0)
                {
                    GameManager.Instance.firstBallID = ballNumber;
                }
            }
        }
        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            Vector3 velocity = GetComponent<Rigidbody>().velocity;
            Mathf.Abs(velocity.x);
            Mathf.Abs(velocity.y);
            Mathf.Abs(velocity.z);
            // The effect's strength is the speed magnitude of this ball as it reaches the cushion.
            GameUtils.playBumperEffect(rigid.velocity.magnitude);
            // On the server, this ball is stored as the first cushion hitter only when no cushion
            // hitter and no target ball have been recorded yet. In practice that means a cushion
            // contact before the cue ball has touched any object ball.
            if (cueController.isServer && GameManager.Instance.firstHitAdge == null && GameManager.Instance.targetBall == null)
            {
                GameManager.Instance.firstHitAdge = gameObject;
            }
        }
        // After the first object-ball contact, every ball-to-cushion contact adds one to
        // ballTouchedBand. A pocket entry in handleTrigger adds one to it as well.
        if(GameManager.Instance.firstBallTouched && transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameManager.Instance.ballTouchedBand++;
        }
        // Ball-on-ball sound. An active ball plays it on every contact at or above minVelocity. An
        // inactive ball gets a single try: ballInactivePlayedAudio latches on that first contact
        // even when the speed is too low, so a slower first contact silences all later ones.
        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball"))
        {
            if (ballActive)
            {
                Vector3 velocity = GetComponent<Rigidbody>().velocity;
                float speed = Mathf.Abs(velocity.x) + Mathf.Abs(velocity.y) + Mathf.Abs(velocity.z);
                Vector3 otherVelocity = collision.gameObject.GetComponent<Rigidbody>().velocity;
                float otherSpeed = Mathf.Abs(otherVelocity.x) + Mathf.Abs(otherVelocity.y) + Mathf.Abs(otherVelocity.z);
                if(rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude);
                }
            }
            else if (!ballInactivePlayedAudio)
            {
                ballInactivePlayedAudio = true;
                if (rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude);
                }
            }
        }
        // Contact between two object balls, with the cue ball not involved.
        if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall"))
        {
            if (cueController.isServer)
            {
                hitOtherBallCount += 1;
            }
            if (GameManager.Instance.pveBonusMode)
            {
                // PvE bonus mode gives an extra impulse along the current direction of travel,
                // divided by BonusForceOffset, which grows by 0.6 per contact. With an offset of
                // 2, for example, the push is half of pveBonusInitForce, and the next contact
                // divides by 2.6, so each extra push is smaller. A ball at rest has a zero
                // normalized velocity and gets no push.
                MRigid.AddForceAtPosition(MRigid.velocity.normalized * GameManager.Instance.pveBonusInitForce / BonusForceOffset, transform.position, ForceMode.Impulse);
                BonusForceOffset += 0.6f;
            }
        }
        // The cue ball's own contacts. Object balls instead take the cushion-recording branch
        // further down.
        if (transform.tag.Equals("WhiteBall"))
        {
            // When the cue ball hits the object stored at position 1 of cameraLookList, the camera
            // look index moves to 2. In handleTrigger, potting that same object moves it to 3.
            if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
            {
                GameManager.Instance.curLookIndex = 2;
            }
            if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
            {
                if (cueController.isServer)
                {
                    // Only the first object ball the cue ball touches is judged. firstBallTouched
                    // stays set, so later contacts skip this block, and the struck ball becomes
                    // targetBall.
                    if (!GameManager.Instance.firstBallTouched)
                    {
                        GameManager.Instance.firstBallTouched = true;
                        GameManager.Instance.targetBall = collision.gameObject;
                        sendFirstHitBall();
                        ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                        if (ballNumber != 0)
                        {
                            // Once the groups are assigned, a player who has potted all 7 of their
                            // group must hit the 8 first. For example, with ownSolids and
                            // solidPoted at 7, hitting ball 3 is a foul and hitErrorBallID becomes
                            // 3.
                            if (GameManager.Instance.playersHaveTypes)
                            {
                                if ((GameManager.Instance.ownSolids && GameManager.Instance.solidPoted >= 7) || (!GameManager.Instance.ownSolids && GameManager.Instance.stripedPoted >= 7))
                                {
                                    if (ballNumber != 8)
                                    {
                                        Log.Info("GameManager.Instance.ownSolids " + GameManager.Instance.ownSolids.ToString(), new object[0]);
                                        Log.Info("GameManager.Instance.solidPoted " + GameManager.Instance.solidPoted, new object[0]);
                                        Log.Info("GameManager.Instance.stripedPoted " + GameManager.Instance.stripedPoted, new object[0]);
                                        GameManager.Instance.wasFault = true;
                                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                        GameManager.Instance.hitErrorBallID = ballNumber;
                                    }
                                }
                                else if (GameManager.Instance.ownSolids)
                                {
                                    if (ballNumber >= 8)
                                    {
                                        GameManager.Instance.wasFault = true;
                                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                        GameManager.Instance.hitErrorBallID = ballNumber;
                                    }
                                }
                                else if (ballNumber <= 8)
                                {
                                    GameManager.Instance.wasFault = true;
                                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                    GameManager.Instance.hitErrorBallID = ballNumber;
                                }
                            }
                            else if (ballNumber == 8 && !GameManager.Instance.InfiniteMode)
                            {
                                GameManager.Instance.wasFault = true;
                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                GameManager.Instance.hitErrorBallID = ballNumber;
                            }
                        }
                    }
                }
                else if (!GameManager.Instance.firstBallTouched)
                {
                    GameManager.Instance.firstBallTouched = true;
                    sendFirstHitBall();
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    if (ballNumber != 0 && GameManager.Instance.playersHaveTypes)
                    {
                        if ((GameManager.Instance.ownSolids && GameManager.Instance.solidPoted >= 7) || (!GameManager.Instance.ownSolids && GameManager.Instance.stripedPoted >= 7))
                        {
                            if(ballNumber != 8)
                            {
                                Log.Info("GameManager.Instance.ownSolids111 " + GameManager.Instance.ownSolids.ToString(), new object[0]);
                                Log.Info("GameManager.Instance.solidPoted111 " + GameManager.Instance.solidPoted, new object[0]);
                                Log.Info("GameManager.Instance.stripedPoted111 " + GameManager.Instance.stripedPoted, new object[0]);
                                GameManager.Instance.wasFault = true;
                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                GameManager.Instance.hitErrorBallID = ballNumber;
                            }
                        }
                        else if (GameManager.Instance.ownSolids)
                        {
                            if(ballNumber <= 8)
                            {
                                GameManager.Instance.wasFault = true;
                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                                GameManager.Instance.hitErrorBallID = ballNumber;
                            }
                        }
                        else if (ballNumber >= 8)
                        {
                            GameManager.Instance.wasFault = true;
                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                            GameManager.Instance.hitErrorBallID = ballNumber;
                        }
                    }
                }
                // This runs outside the server test, so every cue-ball contact with an object ball
                // is counted on both sides.
                hitOtherBallCount += 1;
            }
            // On the server, a cue-ball cushion contact sets firstTouchType to ADGE while it is
            // still none.
            if (cueController.isServer && firstTouchType == GameManager.E_TOUCH_TYPE.none && collision.collider.tag.Equals("bumper"))
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.ADGE;
            }
        }
        else if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper") && !GameManager.Instance.ballTouchBeforeStrike.Contains(transform.name))
        {
            GameManager.Instance.ballTouchBeforeStrike.Add(transform.name);
        }
        // Server-only cushion statistics for object balls: the total count of cushion contacts,
        // and whether this contact happened next to a pocket.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper") && cueController.isServer)
        {
            if (firstTouchType == GameManager.E_TOUCH_TYPE.none)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.ADGE;
            }
            hitAdgeCount++;
            // The world radius uses only the x scale, so it assumes the ball is scaled evenly on
            // every axis.
            float sphereRaidus = GetComponent<SphereCollider>().radius * transform.localScale.x;
            // A starting value of 10 is the cap. If no pot is closer, minDistance stays at 10.
            float minDistance = 10;
            for (int i = 0; i < potsScript.pots.Length; i++)
            {
                float distance = Vector3.Distance(potsScript.pots[i].transform.position, gameObject.transform.position);
                // Pots whose tag does not contain "Center" have the ball radius taken off their
                // distance, which makes the test edge-to-centre for those pots.
                if (!potsScript.pots[i].tag.Contains("Center"))
                    distance -= sphereRaidus;
                minDistance = (distance < minDistance) ? distance : minDistance;
            }
            // A contact counts as close to a pocket when the nearest adjusted distance is under
            // one ball diameter. For example, with a radius of 0.03, a corner pot 0.07 away gives
            // 0.04, which is under 0.06, so the contact is close. With no pots at all, minDistance
            // stays at 10, and the contact counts as leaving the pockets.
            if (minDistance < sphereRaidus * 2)
                isHitAdgeColosePot = true;
            else
                hitAdgeLeavePotCount++;
        }
        // Contacts with colliders tagged "bumper1" are counted apart from ordinary "bumper"
        // cushions.
        if(transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper1") && cueController.isServer)
        {
            hitPotsAdgeCount++;
        }
	}

    protected override void handleTrigger(UnityEngine.Collider other)
    {
        // Only pot-tagged colliders on the pots layer are handled. Anything else returns at once.
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            var potRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            var potPos = other.transform.position;
            // The test uses the x and y axes only, and the ball's centre must lie strictly inside
            // the pot's world radius. For a pot of radius 0.1 at (1, 1), a ball at (1.06, 1.08) is
            // exactly 0.1 away, so the method returns.
            if (Vector2.Distance(new Vector2(potPos.x, potPos.y), new Vector2(transform.position.x, transform.position.y)) >= potRadius)
            {
                return;
            }
            // This position disable runs on every qualifying call, even after the ball has already
            // been scored below.
            if (transform.tag.Equals("WhiteBall")) DisableWhiteBallPos();
            else DisableBallPos();
        }
        else
        {
            return;
        }
        // Scoring runs once per ball, guarded by poted, and only for pot triggers whose parent is
        // tagged exactly "Pot".
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
            cueController.setBallStaticFriction(true);
            // The per-ball result flags start from false on every scored entry, and the branches
            // below set them.
            validPot = false;
            callPocketFail = false;
            GameManager.Instance.ballTouchedBand++;
            int ballNum = 0;
            Log.Info("LockZPosition   firstBallPot=" + firstBallPot.ToString() + " poted=" + poted.ToString(), new object[0]);
            // Records which group the first object ball potted belongs to, outside bonus mode.
            // Infinite and preview modes only mark that a pot happened. Otherwise the 8 means a
            // loss and leaves firstBallPot unset, so the next potted ball is still treated as the
            // first.
            if (!firstBallPot && !GameManager.Instance.pveBonusMode && !transform.tag.Equals("WhiteBall"))
            {
                if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
                {
                    firstBallPot = true;
                }
                else
                {
                    ballNum = GameUtils.BallTagNum(transform);
                    if (ballNum == 8)
                    {
                        GameManager.Instance.iLost = true;
                        GameManager.Instance.isStopPlayAudio = true;
                    }
                    else if (ballNum < 8)
                    {
                        firstBallPot = true;
                        GameManager.Instance.noTypesPotedSolid = true;
                    }
                    else if (ballNum > 8)
                    {
                        firstBallPot = true;
                        GameManager.Instance.noTypesPotedStriped = true;
                    }
                }
            }
            if (transform.tag.Equals("WhiteBall"))
            {
                // The cue ball counts as a foul, and the audio flag is set to stop.
                if (!isWhitePot)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;
                    // The pocket number comes from the tag with "Pot" removed. For "Pot3", potNum
                    // is 3 and potedNum is 2. Int32.Parse throws if what is left is not an
                    // integer.
                    int potNum = Int32.Parse(other.tag.Replace("Pot", ""));
                    potedNum = potNum - 1;
                    var tmpBallNum = 0;
                    // Key 0 of the dictionary holds the cue ball's pocket. The old entry is
                    // removed first because Dictionary.Add throws on a key that already exists.
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out tmpBallNum))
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
				if(GameManager.Instance.pveBonusMode)
                {
                    GameManager.Instance.pveBonusLinkIn++;
                    GameBroadcastController.Instance.ShowTipsImmediately((uint)EBroadcastEffect.BONUSCOMBO, GameManager.Instance.pveBonusLinkIn);
                }
                // The number is read here because ballNum is only set above on the first-pot
                // path. The 8 is never added to BallsInPerTurn.
                ballNum = GameUtils.BallTagNum(transform);
                if (!GameManager.Instance.InfiniteMode && ballNum != 8)
                {
                    GameManager.Instance.BallsInPerTurn.Add(ballNum);
                }
                // Potting the object stored at position 1 of cameraLookList moves the camera look
                // index to 3.
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == gameObject)
                {
                    GameManager.Instance.curLookIndex = 3;
                }
                // In the AI and PvP modes, the distinct balls potted before groups are assigned
                // are collected here. The list is cleared on the first pot made after types exist.
                if(GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.pveAIMode) 
                {
                    if(GameManager.Instance.playersHaveTypes)
                    {
                        GameManager.Instance.BallsInBeforeHaveTypes.Clear();
                    }
                    else
                    {
                        if(!GameManager.Instance.BallsInBeforeHaveTypes.Contains(ballNum))
                            GameManager.Instance.BallsInBeforeHaveTypes.Add(ballNum);
                    }
                }
                if (cueController.isServer)
                {
                    // PvP and friend games log every potted ball. The AI modes log a ball only
                    // when the seat whose turn it is matches this player's seat.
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
                    if (GameManager.Instance.playersHaveTypes)
                    {
                        // When a player has potted all 7 of their group, only the 8 changes the
                        // result here. Any other ball potted in this state leaves validPot false.
                        if ((GameManager.Instance.ownSolids && GameManager.Instance.solidPoted >= 7) || (!GameManager.Instance.ownSolids && GameManager.Instance.stripedPoted >= 7))
                        {
                            if (ballNum == 8)
                            {
                                // With a called pocket, the 8 wins only if the pot tag equals
                                // "Pot" plus calledPocketID. Any other pocket is a loss.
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
                                    // If no pocket was called, potting the 8 wins outright.
                                    GameManager.Instance.iWon = true;
                                    validPot = true;
                                }
                            }
                        }
                        else if (GameManager.Instance.ownSolids)
                        {
                            if (ballNum < 8)
                            {
                                // With every pocket called, an own-group ball is valid only in the
                                // called pocket. For example, with calledPocketID 4, a ball
                                // entering "Pot2" is not counted. callPocketFail is set only if no
                                // valid pot has been made yet during the shot.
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
                                        if (!GameManager.Instance.validPot)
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
                            else if (ballNum == 8)
                            {
                                UnityEngine.Debug.Log("Poted 8 ball - game over");
                                GameManager.Instance.iLost = true;
                                GameManager.Instance.isStopPlayAudio = true;
                                GameManager.Instance.wasFault = true;
                            }
                            else
                            {
                                GameManager.Instance.isStopPlayAudio = true;
                                Log.Info("进了敌方的球", new object[0]);
                                isOtherPot = true;
                                GameManager.Instance.pveIsOtherPot = true;
                                if(GameManager.Instance.pveMode)
                                {
                                    validPot = true;
                                }
                            }
                        }
                        else if (ballNum > 8)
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
                                    if (!GameManager.Instance.validPot)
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
                        else if (ballNum == 8)
                        {
                            UnityEngine.Debug.Log("Poted 8 ball - game over");
                            GameManager.Instance.iLost = true;
                            GameManager.Instance.isStopPlayAudio = true;
                            GameManager.Instance.wasFault = true;
                        }
                        else
                        {
                            GameManager.Instance.isStopPlayAudio = true;
                            Log.Info("进了敌方的球", new object[0]);
                            isOtherPot = true;
                            GameManager.Instance.pveIsOtherPot = true;
                            if(GameManager.Instance.pveMode)
                            {
                                validPot = true;
                            }
                        }
                    }
                    else if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode || GameManager.Instance.pveBonusMode)
                    {
                        GameManager.Instance.validPotsCount++;
                        GameManager.Instance.validPot = true;
                        validPot = true;
                    }
                    else
                    {
                        if (ballNum != 8)
                        {
                            GameManager.Instance.validPotsCount++;
                            GameManager.Instance.validPot = true;
                            validPot = true;
                        }
                        else
                        {
                            GameManager.Instance.isBall8In = true;
                            GameManager.Instance.iLost = true;
                        }

                    }
                }
                // This runs on both the server and the clients, so every object ball is marked
                // potted whatever the branches above decided.
                poted = true;
                int potNum = Int32.Parse(other.tag.Replace("Pot", ""));
                potedNum = potNum - 1;
                // The potted count is sent only in PvP, AI and friend games. SpawnBallsScript is
                // looked up the first time it is needed.
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode)
                {
                    if(ballsScript == null)
                    {
                        ballsScript = FindObjectOfType<SpawnBallsScript>();
                    }
                    ballsScript.sendPotedNum(true);
                }
                // DisableBall gets the pocket number as written in the tag, counting from 1, while
                // potedNum counts from 0.
                DisableBall(transform.name, potNum);

            }
            // The event fires only when a valid pot exists anywhere in the shot, which can be an
            // earlier ball, and the ball just potted is not the cue ball.
            if (poted && !isWhitePot && GameManager.Instance.validPot)
            {
                QualeZo.EventEngine.Instance.DispatchEvent(GameMain.EventID.HandleFootOperationEnd, null);
            }
            // potedCount counts object balls only, but the potted effect plays for the cue ball as
            // well.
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
