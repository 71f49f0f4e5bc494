/*
 * Applies snooker rules to one ball through the same collision and pocket-trigger overrides as
 * LockZPosition, and also replaces how a pocketed ball is taken off the table. OnCollisionEnter
 * records the cue ball's first object ball as targetBall. If that contact is a foul, it works out
 * the penalty and stores it in TableDataSnk. handleTrigger then scores the cue ball or an object
 * ball dropping. It reads targetBall and TableDataSnk.TargetID to decide whether the pot is a
 * fault, and then calls DisableBall, which depends on cueController having just been assigned.
 * Fault messages go out at once in networked modes rather than at the end of the shot.
 */
using GameMain;
using QualeZo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LockZPositionSnk : LockZPosition
{
    protected override void handleTrigger(Collider other)
    {
        // Only pocket-layer colliders with a Pot tag are handled, and only once the ball's centre
        // is inside the pocket sphere's scaled radius in the XY plane. Anything else returns with
        // no state change.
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
        // poted makes this run once per ball. cueController is set here before DisableBall reads
        // its radius.
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = GameObject.FindObjectOfType<CueController>();
            }
            cueController.setBallStaticFriction(true);
            validPot = false;
            var ballId = 0;
            if (transform.tag.Equals("WhiteBall"))
            {
                
                if (isWhitePot == false)
                {
                    // The cue ball goes into BallsInPerSteps as 0. Its fault score is worked out
                    // from the number of the first ball the cue ball hit and stored in
                    // TableDataSnk. In AI or PVP mode it is sent at once, with no server check.
                    GameManager.Instance.BallsInPerSteps.Add(0);
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;

                    var faultScore = GameUtilsSnk.WhiteBallInFaultScore(GameUtils.BallTagNum(GameManager.Instance.targetBall));
                    TableDataSnk.Instance.FaultScore = faultScore;

                    if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode)
                    {
                        var faultMsg = new game_snk_fault_syn_immediately_tos();
                        faultMsg.Faultid = GameManager.Instance.faultMessageID;
                        faultMsg.FaultScore = faultScore;
                        NetService.Instance.Send(faultMsg, true);
                        Debug.Log("立即发送白球进袋协议：" + faultMsg);
                    }

                    //记录进袋球
                    string ptag = other.tag;
                    // The pocket tag minus its Pot text gives the pocket number, so Pot5 becomes
                    // potedNum 4. Key 0 in potedBallList is cleared first so the cue ball's latest
                    // pocket replaces the old entry.
                    int potn = int.Parse(ptag.Replace("Pot", ""));
                    potedNum = potn - 1;
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out int ppp))
                    {
                        GameManager.Instance.potedBallList.Remove(0);
                    }
                    GameManager.Instance.potedBallList.Add(0, potedNum);

                    poted = true;
                    isWhitePot = true;
                    DisableWhiteBall();
                }
            }
            else
            {
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0)
                {
                    if (GameManager.Instance.cameraLookList[1] == gameObject)
                    {
                        GameManager.Instance.curLookIndex = 3;
                    }
                }
                ballId = GameUtils.BallTagNum(transform);
                // Object balls are added to BallsInPerSteps on every client, before the server
                // check. The fault rules below count this list.
                GameManager.Instance.BallsInPerSteps.Add(ballId);
                if (cueController.isServer)
                {
                    // Once a fault exists, later pots skip this whole block and only keep validPot
                    // false.
                    if (!GameManager.Instance.wasFault)
                    {
                        GameManager.Instance.wasFault = GameUtilsSnk.IsFault(ballId);
                        // If the target is a colour ball, the pot is a fault when more than one
                        // ball has dropped this step or when this ball was not the cue ball's
                        // first contact. For example, a second ball dropping finds a Count of 2.
                        if (!GameManager.Instance.wasFault && GameUtilsSnk.IsColorBall(TableDataSnk.Instance.TargetID))
                        {
                            if (GameManager.Instance.BallsInPerSteps.Count > 1)
                            {
                                GameManager.Instance.wasFault = true;
                            }
                            if (GameManager.Instance.targetBall != gameObject)
                            {
                                GameManager.Instance.wasFault = true;
                            }
                        }
                        if (GameManager.Instance.wasFault)
                        {
                            // A foul pot is sent with FaultScore 0 in AI, PVP and Friend modes.
                            // The caller passes transform.name to DisableBall, so the name is what
                            // gets parsed there.
                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.ErrorBallIn();
                            if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode)
                            {
                                var faultMsg = new game_snk_fault_syn_immediately_tos();
                                faultMsg.Faultid = GameManager.Instance.faultMessageID;
                                faultMsg.FaultScore = 0;
                                NetService.Instance.Send(faultMsg, true);
                                Debug.Log("立即发送非目标球球进袋协议：" + faultMsg);
                            }
                        }
                    }
                    GameManager.Instance.validPot = !GameManager.Instance.wasFault;
                   
                }
                poted = true;

                //记录进袋球
                string ptag = other.tag;
                int potn = int.Parse(ptag.Replace("Pot", ""));
                potedNum = potn - 1;
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode)
                {
                    if (ballsScript == null)
                    {
                        ballsScript = GameObject.FindObjectOfType<SpawnBallsScript>();
                    }
                    ballsScript.sendPotedNum(false);
                }
                DisableBall(transform.name, potn);
            }
            if (poted)
            {
                playPotedEffect(other.transform);
            }
        }
    }

    protected override void DisableBall(string ii, int potId)
    {
        int id = 0;

        try
        {
            // If the name minus Ball is not an integer, the exception is swallowed and id stays 0.
            id = int.Parse(ii.Replace("Ball", ""));
        }
        catch (Exception)
        {

        }

        ballActive = false;
        rigid.constraints = RigidbodyConstraints.None;
        Vector3 velocity = rigid.velocity;
        // Velocity components above 1 are replaced by their reciprocal, so 4 becomes 0.25.
        // Components of 1 or below, including negative ones, are kept as they are. z is cleared so
        // the ball stops moving along that axis.
        if (velocity.x > 1)
            velocity.x = velocity.x / (velocity.x * velocity.x);
        if (velocity.y > 1)
            velocity.y = velocity.y / (velocity.y * velocity.y);
        velocity.z = 0;
        rigid.velocity = velocity;
        // The ball is shifted along z by cueController.radius both through the rigidbody and
        // directly on the transform.
        rigid.MovePosition(new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius));
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius);
        // Invoke calls disableMeshRenderer and showMessage by name on this component after 1 and
        // 3.5 seconds, so those methods must keep those names.
        Invoke("disableMeshRenderer", 1.0f);
        Invoke("showMessage", 3.5f);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (!GameManager.Instance.isInGameScene) return;
        if (collision.collider && collision.collider.tag.Equals("Untagged")) { return; }
        // This override does not look up cueController. It uses the field as it is already set.
        cueController.setBallStaticFriction(true);

        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20);
        }
        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball"))
        {
            if (ballActive)
            {
                if (rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20);
                }
            }
            if (transform.tag.Equals("WhiteBall"))
            {
                if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0)
                {
                    if (GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                    {
                        GameManager.Instance.curLookIndex = 2;
                    }
                }
                cueController.setBallStaticFriction(true);
                // Only the cue ball's first object-ball contact sets targetBall, sends the first
                // hit, and is checked for a snooker foul. Number 0 is skipped.
                if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall") && !GameManager.Instance.firstBallTouched)
                {
                    GameManager.Instance.firstBallTouched = true;
                    GameManager.Instance.targetBall = collision.gameObject;
                    sendFirstHitBall();
                    ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                    if (ballNumber != 0 && GameUtilsSnk.IsFault(ballNumber))
                    {
                        GameManager.Instance.wasFault = true;
                        GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                        GameManager.Instance.hitErrorBallID = ballNumber;
                        var faultScore = 0;
                        // A foul on a red ball reports ConHitRedScore instead of HitError and
                        // scores 7. Otherwise the score is the higher of the hit ball's and the
                        // target's ball score, but never below 4. For example, scores of 2 and 3
                        // give 3, which is raised to 4, while 6 and 2 give 6.
                        if (GameUtilsSnk.IsRedBall(GameManager.Instance.hitErrorBallID))
                        {
                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.ConHitRedScore();
                            faultScore = 7;
                        }
                        else
                        {
                            faultScore = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID), GameUtilsSnk.ReturnBallScore(TableDataSnk.Instance.TargetID));
                            faultScore = Math.Max(4, faultScore);
                        }
                        // The score is stored in TableDataSnk on every client. In AI or PVP mode
                        // it is also sent at once with the fault id.
                        TableDataSnk.Instance.FaultScore = faultScore;
                        if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode)
                        {
                            var faultMsg = new game_snk_fault_syn_immediately_tos();
                            faultMsg.Faultid = GameManager.Instance.faultMessageID;
                            faultMsg.FaultScore = faultScore;
                            NetService.Instance.Send(faultMsg, true);
                        }
                    }
                }
            }
        }
    }
}
