/*
 * Tracks what a ball does during a shot and writes it into the shared GameManager state that
 * decides the shot's outcome. OnCollisionEnter runs on each physics contact: it plays effects,
 * records the white ball's first object-ball contact and any fault from it, and on the server
 * counts bumper and ball contacts, including whether a bumper hit happened near a pocket.
 * handleTrigger takes a pocket overlap, first checking that the ball centre is inside the pocket's
 * radius, then processes the pocketing once per ball, guarded by the poted flag. Potting ball
 * number 9 sets iWon, or sets iLost if a fault was already recorded; a potted white ball records a
 * fault and its pocket index.
 */
using GameMain;
using QualeZo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LockZPositionWatchNine : LockZPositionNine
{
    protected override void OnCollisionEnter(Collision collision)
    {
        // Contacts outside the game scene, and contacts with untagged colliders, are ignored
        // before any state is touched.
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (collision.collider && collision.collider.tag.Equals("Untagged"))
        {
            return;
        }
        // The 'as' cast gives null both when the reference is missing and when it is another type,
        // and in either case the controller is found by a scene search.
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);
        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {

            Vector3 velo = GetComponent<Rigidbody>().velocity;
            Mathf.Abs(velo.x);
            Mathf.Abs(velo.y);
            Mathf.Abs(velo.z);
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20f);
            bool isFirstHitAdge;
            // The ball that reaches a bumper is stored as firstHitAdge only on the server, and
            // only while neither firstHitAdge nor targetBall is set; once the white ball touches
            // any ball, targetBall is set and this stops.
            if (cueController.isServer && GameManager.Instance.firstHitAdge == null)
            {
                isFirstHitAdge = (GameManager.Instance.targetBall == null);
            }
            else
            {
                isFirstHitAdge = false;
            }
            if (isFirstHitAdge)
            {
                GameManager.Instance.firstHitAdge = base.gameObject;
            }
        }
        // ballTouchedBand counts only bumper contacts made after the white ball's first ball
        // contact.
        if (GameManager.Instance.firstBallTouched && transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameManager.Instance.ballTouchedBand++;
        }
        // Sound for ball-on-ball contact plays only while this ball is still active and moving at
        // least minVelocity.
        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball") && this.ballActive)
        {
            if (rigid.velocity.magnitude >= minVelocity)
            {
                GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20f);
            }
        }
        // Contacts between two object balls, neither being the white ball, are counted on the
        // server; the white ball's own contacts are counted further down.
        if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && cueController.isServer)
        {
            hitOtherBallCount++;
        }
        if (transform.tag.Equals("WhiteBall"))
        {
            // The camera switches to look index 2 when the white ball strikes the object stored at
            // cameraLookList[1].
            if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
            {
                GameManager.Instance.curLookIndex = 2;
            }
            if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
            {
                // Only the white ball's first object-ball contact of the shot sets targetBall,
                // calls sendFirstHitBall and checks GameUtilsNine.IsFault on that ball's number,
                // with 0 skipping the check; later contacts only raise hitOtherBallCount.
                if (!GameManager.Instance.firstBallTouched)
                {
                    GameManager.Instance.firstBallTouched = true;
                    GameManager.Instance.targetBall = collision.gameObject;
                    sendFirstHitBall();
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    if (ballNumber != 0 && GameUtilsNine.IsFault(ballNumber))
                    {
                        GameManager.Instance.wasFault = true;
                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                    }
                }
                hitOtherBallCount++;
            }
            else if (cueController.isServer && firstTouchType == GameManager.E_TOUCH_TYPE.NONE && collision.collider.tag.Equals("bumper"))
            {
                // On the server, a white ball that meets a bumper before any touch type is
                // recorded marks the shot as BANK_SHOT.
                firstTouchType = GameManager.E_TOUCH_TYPE.BANK_SHOT;
            }
        }
        else if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper") && !GameManager.Instance.ballTouchBeforeStrike.Contains(base.transform.name))
        {
            // Each non-white ball that hits a bumper adds its name; the Contains check keeps each
            // name in the list once.
            GameManager.Instance.ballTouchBeforeStrike.Add(base.transform.name);
        }
        // Server-side bumper hits by object balls count toward hitAdgeCount and are classed by how
        // close the ball is to a pocket.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper") && cueController.isServer)
        {
            if (firstTouchType == GameManager.E_TOUCH_TYPE.NONE)
            {
                firstTouchType = GameManager.E_TOUCH_TYPE.BANK_SHOT;
            }
            hitAdgeCount++;
            // ballRadius uses only the x scale. Distances are centre to centre, with the ball
            // radius subtracted for pockets whose tag lacks 'Center'; minDistance starts at 10, so
            // it stays 10 when every pocket is farther away.
            float ballRadius = GetComponent<SphereCollider>().radius * base.transform.localScale.x;
            float minDistance = 10f;
            for (int i = 0; i < potsScript.pots.Length; i++)
            {
                float distance = Vector3.Distance(potsScript.pots[i].transform.position, gameObject.transform.position);
                if (!potsScript.pots[i].tag.Contains("Center"))
                {
                    distance -= ballRadius;
                }
                minDistance = ((distance < minDistance) ? distance : minDistance);
            }
            // Example: collider radius 0.25 at scale 2 gives ballRadius 0.5 and a threshold of
            // 1.0; a pocket 1.3 away yields 1.3 - 0.5 = 0.8, under 1.0, so isHitAdgeColosePot is
            // set; otherwise hitAdgeLeavePotCount grows.
            if (minDistance < ballRadius * 2f)
            {
                isHitAdgeColosePot = true;
            }
            else
            {
                hitAdgeLeavePotCount++;
            }
        }
        // Contacts with colliders tagged 'bumper1' are counted in hitPotsAdgeCount, apart from
        // ordinary bumper hits.
        if (transform.tag.Contains("Ball") && !transform.tag.Equals("WhiteBall") && collision.collider.tag.Equals("bumper1") && cueController.isServer)
        {
            hitPotsAdgeCount++;
        }
    }

    /// <summary>
    /// Only colliders on the pots layer with a 'Pot' tag go on; all others return at once.
    /// </summary>
    protected override void handleTrigger(Collider other)
    {
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            // The pocket radius is its sphere radius times its x scale, and the test compares
            // centres in the XY plane only. Example: radius 0.5 at scale 2 gives 1.0, so a ball
            // centre 1.2 away returns here with nothing changed.
            float potRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            Vector3 position = other.transform.position;
            if (Vector2.Distance(new Vector2(position.x, position.y), new Vector2(transform.position.x, transform.position.y)) >= potRadius)
            {
                return;
            }
            // DisableWhiteBallPos or DisableBallPos runs on every overlap that passes the radius
            // test, before the poted guard, so it runs again on later calls for a ball already
            // potted.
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
        // poted makes the rest run once per ball; the pocket collider's parent must also be tagged
        // 'Pot'.
        if (poted || !other.tag.Contains("Pot") || !other.transform.parent.tag.Equals("Pot"))
        {
            return;
        }
        cueController = GameManager.Instance.cueController as CueController;
        if (cueController == null)
        {
            cueController = FindObjectOfType<CueController>();
        }
        cueController.setBallStaticFriction(true);
        // The per-ball validPot and callPocketFail are reset for this pocketing;
        // GameManager.validPot is not reset here, so a value set by an earlier ball stays.
        validPot = false;
        callPocketFail = false;
        GameManager.Instance.ballTouchedBand++;
        int ballNum = 0;
        Log.Info("LockZPosition   firstBallPot=" + firstBallPot + " poted=" + poted, Array.Empty<object>());
        // The first object ball potted is checked here. In InfiniteMode or PreviewMode it only
        // sets firstBallPot. Otherwise ball 9 decides at once, without a server check: iWon
        // without a prior fault, iLost with one, and event 44 is dispatched while ballsStriked is
        // false. Any other number sets firstBallPot, and after ball 9 the flag stays false.
        if (!firstBallPot && !transform.tag.Equals("WhiteBall"))
        {
            if (GameManager.Instance.InfiniteMode || GameManager.Instance.PreviewMode)
            {
                firstBallPot = true;
            }
            else
            {
                ballNum = GameUtils.BallTagNum(transform);
                if (ballNum == 9)
                {
                    if (!GameManager.Instance.wasFault)
                    {
                        if (!GameManager.Instance.ballsStriked)
                        {
                            int eventId = 44;
                            GameBroadcastController.Instance.DispatchEventEffectSelf(eventId, true);
                        }
                        GameManager.Instance.iWon = true;
                    }
                    else
                    {
                        GameManager.Instance.iLost = true;
                    }
                    GameManager.Instance.isStopPlayAudio = true;
                }
                else
                {
                    firstBallPot = true;
                }
            }
        }
        if (transform.tag.Equals("WhiteBall"))
        {
            // isWhitePot keeps a second white-ball pocketing from recording the fault twice.
            if (isWhitePot)
            {
                return;
            }
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
            GameManager.Instance.isStopPlayAudio = true;
            // The pocket tag with every 'Pot' removed must parse as an integer, or int.Parse
            // throws; 'Pot3' gives potId 3 and a zero-based potedNum of 2.
            int potId = int.Parse(other.tag.Replace("Pot", ""));
            potedNum = potId - 1;
            // Key 0 holds the white ball's pocket index; removing any old entry first keeps
            // Dictionary.Add from throwing on a repeated key.
            if (GameManager.Instance.potedBallList.TryGetValue(0, out _))
            {
                GameManager.Instance.potedBallList.Remove(0);
            }
            GameManager.Instance.potedBallList.Add(0, potedNum);

            isWhitePot = true;
            poted = true;
            GameManager.Instance.pot = other.tag;
            DisableWhiteBall();
        }
        else
        {
            // ballNum is read from the tag here, as it is set above only on the first pot; the
            // list and the server logic below both use it.
            ballNum = GameUtils.BallTagNum(transform);
            // Ball 9 is left out of BallsInPerTurn.
            if (ballNum != 9)
            {
                GameManager.Instance.BallsInPerTurn.Add(ballNum);
            }
            // The camera moves to look index 3 when the potted ball is the object at
            // cameraLookList[1].
            if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == base.gameObject)
            {
                GameManager.Instance.curLookIndex = 3;
            }
            if (cueController.isServer)
            {
                // In PVP or friend mode every potted ball is added to BallsInPerSteps; in the AI
                // modes only when OperateId equals the local seat id.
                if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                {
                    GameManager.Instance.BallsInPerSteps.Add(ballNum);
                }
                else if (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode)
                {
                    if (GameMain.TableData.Instance.OperateId == GameMain.TableData.Instance.getMySeatId())
                    {
                        GameManager.Instance.BallsInPerSteps.Add(ballNum);
                    }
                }
                // Ball 9 sets iWon or iLost by wasFault; another ball after a fault only sets
                // isOtherPot; otherwise it counts as a valid pot both here and in GameManager.
                if (ballNum == 9)
                {
                    if (!GameManager.Instance.wasFault)
                    {
                        GameManager.Instance.iWon = true;
                    }
                    else
                    {
                        GameManager.Instance.iLost = true;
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
            int potId = int.Parse(other.tag.Replace("Pot", ""));
            potedNum = potId - 1;
            // DisableBall receives this ball's tag and the one-based pocket id.
            DisableBall(base.transform.tag, potId);
        }
        // The step log event fires for an object ball only while GameManager.validPot is true, and
        // that value may have been set by an earlier ball.
        if (poted && !isWhitePot && GameManager.Instance.validPot)
        {
            Singleton<EventEngine>.Instance.DispatchEvent(EventID.System_LogCurrentStep, null);
        }
        if (poted)
        {
            // potedCount leaves out the white ball, while the pocket effect plays for every potted
            // ball.
            if (!isWhitePot)
            {
                GameManager.Instance.potedCount++;
            }
            playPotedEffect(other.transform);
        }        
    }
}
