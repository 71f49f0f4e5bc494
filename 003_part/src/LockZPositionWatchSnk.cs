/*
 * Handles pocketing and first-contact scoring for balls of this table type, writing results into
 * GameManager and TableDataSnk. handleTrigger filters pocket overlaps by layer, tag and radius,
 * then on a ball's first pocketing records it in BallsInPerSteps and, on the server, decides
 * whether the pot is a fault. DisableBall takes a potted ball out of play by damping and lifting
 * it and scheduling its hide and message calls. OnCollisionEnter plays contact effects and turns
 * the white ball's first object-ball contact into a fault score when GameUtilsSnk.IsFault returns
 * true for that ball.
 */
using GameMain;
using System;
using UnityEngine;

public class LockZPositionWatchSnk : LockZPositionWatch
{
    protected override void handleTrigger(Collider other)
    {
        // Only pocket-layer colliders tagged 'Pot' whose centre lies within the pocket radius in
        // the XY plane get past this block, and the position is disabled on every such call.
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            float potRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            Vector3 position = other.transform.position;
            if (Vector2.Distance(new Vector2(position.x, position.y), new Vector2(transform.position.x, transform.position.y)) >= potRadius)
            {
                return;
            }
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
        // poted limits the remaining work to one pocketing per ball.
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
        validPot = false;
        int ballNum = 0;
        if (transform.tag.Equals("WhiteBall"))
        {
            if (isWhitePot)
            {
                return;
            }
            // The white ball is logged as 0 in BallsInPerSteps, so it adds to that list's count
            // used in the fault test below.
            GameManager.Instance.BallsInPerSteps.Add(0);
            GameManager.Instance.wasFault = true;
            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
            GameManager.Instance.isStopPlayAudio = true;
            // The fault score is GameUtilsSnk.WhiteBallInFaultScore applied to the number of
            // targetBall, the white ball's first contact.
            int fault = GameUtilsSnk.WhiteBallInFaultScore(GameUtils.BallTagNum(GameManager.Instance.targetBall));
            TableDataSnk.Instance.FaultScore = fault;
            int potId = int.Parse(other.tag.Replace("Pot", ""));
            potedNum = potId - 1;
            // Removing an old key 0 first keeps Add from throwing on a repeated key.
            if (GameManager.Instance.potedBallList.TryGetValue(0, out _))
            {
                GameManager.Instance.potedBallList.Remove(0);
            }
            GameManager.Instance.potedBallList.Add(0, potedNum);
            poted = true;
            isWhitePot = true;
            DisableWhiteBall();
        }
        else
        {
            if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == base.gameObject)
            {
                GameManager.Instance.curLookIndex = 3;
            }

            ballNum = GameUtils.BallTagNum(transform);
            // The ball is added to BallsInPerSteps whether or not this is the server; only the
            // fault decision below is server-side.
            GameManager.Instance.BallsInPerSteps.Add(ballNum);
            if (cueController.isServer)
            {
                // An earlier fault is kept. Otherwise IsFault on this ball's number decides first;
                // then, when TargetID is a colour or free ball, the pot is also a fault if
                // BallsInPerSteps holds more than one entry or this ball is not targetBall.
                // Example: the white ball first touches ball A but ball B drops, so wasFault
                // becomes true; a white ball potted earlier adds a 0, making Count 2 as well.
                if (!GameManager.Instance.wasFault)
                {
                    GameManager.Instance.wasFault = GameUtilsSnk.IsFault(ballNum);
                    if (!GameManager.Instance.wasFault && (GameUtilsSnk.IsColorBall(TableDataSnk.Instance.TargetID) || GameUtilsSnk.IsFreeBall(TableDataSnk.Instance.TargetID)) 
                        && (GameManager.Instance.BallsInPerSteps.Count > 1 || GameManager.Instance.targetBall != gameObject))
                    {
                        GameManager.Instance.wasFault = true;
                    }
                }
                // validPot is the opposite of the fault flag, so while wasFault stays set, later
                // pots handled here are also invalid.
                GameManager.Instance.validPot = !GameManager.Instance.wasFault;
            }
            poted = true;
            int potId = int.Parse(other.tag.Replace("Pot", ""));
            potedNum = potId - 1;
            // Here the ball's name, not its tag, is passed to DisableBall.
            DisableBall(base.transform.name, potId);
        }
        if (poted)
        {
            playPotedEffect(other.transform);
        }
    }

    protected override void DisableBall(string ii, int potId)
    {
        try
        {
            int.Parse(ii.Replace("Ball", ""));
        }
        catch (Exception)
        {
        }

        // ballActive false stops further collision sounds for this ball, and removing every
        // Rigidbody constraint lets it move freely.
        ballActive = false;
        rigid.constraints = RigidbodyConstraints.None;
        Vector3 currentV = rigid.velocity;
        // Each x or y velocity above 1 becomes v / v², that is 1 / v: 4 becomes 0.25 and 1.5 about
        // 0.67; values at or below 1, negatives included, stay as they are, and z is zeroed.
        if (currentV.x > 1)
        {
            currentV.x = currentV.x / (currentV.x * currentV.x);
        }
        if (currentV.y > 1)
        {
            currentV.y = currentV.y / (currentV.y * currentV.y);
        }
        currentV.z = 0;
        rigid.velocity = currentV;
        // The ball is shifted by cueController.radius along +z, both through MovePosition and by
        // setting transform.position directly.
        rigid.MovePosition(new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius));
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius);
        // Invoke finds disableMeshRenderer and showMessage by name, 1 and 3.5 seconds later, so
        // renaming them gives no compile error.
        Invoke("disableMeshRenderer", 1f);
        Invoke("showMessage", 3.5f);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (collision.collider && collision.collider.tag.Equals("Untagged"))
        {
            return;
        }
        cueController.setBallStaticFriction(true);
        // Bumper and ball contacts both play effects, but only ball-on-ball contacts go further.
        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20f);
        }
        if (collision.collider.tag.Contains("Ball") && transform.tag.Contains("Ball"))
        {
            if (this.ballActive)
            {
                if (rigid.velocity.magnitude >= minVelocity)
                {
                    GameUtils.playCollisionEffect(rigid.velocity.magnitude, 20f);
                }
            }
            if (transform.tag.Equals("WhiteBall"))
            {
                if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count > 0 && GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                {
                    GameManager.Instance.curLookIndex = 2;
                }
                cueController.setBallStaticFriction(true);
                if (collision.collider.tag.Contains("Ball") && !collision.collider.tag.Equals("WhiteBall"))
                {
                    // Only the white ball's first object-ball contact is judged; it sets
                    // targetBall and calls sendFirstHitBall before the fault check.
                    if (!GameManager.Instance.firstBallTouched)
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
                            int fault;
                            // Hitting a red ball in error scores 7; any other ball scores the
                            // larger of its own score and the score of TargetID, but never less
                            // than 4. Example: scores 2 and 3 give 3, raised to 4; scores 5 and 3
                            // give 5.
                            if (GameUtilsSnk.IsRedBall(GameManager.Instance.hitErrorBallID))
                            {
                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.ConHitRedScore();
                                fault = 7;
                            }
                            else
                            {
                                fault = Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID),
                                    GameUtilsSnk.ReturnBallScore(TableDataSnk.Instance.TargetID));
                                fault = Math.Max(4, fault);
                            }
                            TableDataSnk.Instance.FaultScore = fault;
                        }
                    }
                }
            }
        }
    }
}
