/*
 * Snooker version of the ball trigger and collision handlers, writing shot results into
 * GameManager and TableDataSnk. handleTrigger pins a ball once its centre lies inside a pot, then
 * records the pot once. A potted cue ball is a foul whose penalty depends on the first ball
 * struck; a potted object ball is checked against GameUtilsSnk rules on the server. DisableBall
 * deactivates the ball, trims its velocity, shifts it along z and schedules follow-up calls.
 * OnCollisionEnter plays sounds and, on the cue ball's first contact, stores targetBall and any
 * hit-foul score.
 */
using System.Collections.Generic;
using UnityEngine;
using GameMain;


public class LockZPositionVideoSnk : LockZPositionSnk
{
    protected override void handleTrigger(Collider other)
    {
        // The ball goes on only when its centre, measured in the x-y plane, lies within the pot
        // collider's scaled radius.
        if (other.tag.Contains("Pot") && other.gameObject.layer == GameUtils.PotsLayerIndex)
        {
            var potRadius = other.transform.localScale.x * other.transform.GetComponent<SphereCollider>().radius;
            var otherPos = other.transform.position;
            if (Vector2.Distance(new Vector2(otherPos.x, otherPos.y), new Vector2(transform.position.x, transform.position.y)) >= potRadius)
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
        // Guarded by poted so a ball's pot is recorded once; the pot collider's parent must be
        // tagged Pot.
        if (!poted && other.tag.Contains("Pot") && other.transform.parent.tag.Equals("Pot"))
        {
            cueController = GameManager.Instance.cueController as CueController;
            if (cueController == null)
            {
                cueController = FindObjectOfType<CueController>();
            }
            cueController.setBallStaticFriction(true);
            validPot = false;
            int ballNum = 0;
            // 白球
            if (transform.tag.Equals("WhiteBall"))
            {
                if (!isWhitePot)
                {
                    GameManager.Instance.BallsInPerSteps.Add(0);//白球犯规分母为0
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.WhiteBallIn(false);
                    GameManager.Instance.isStopPlayAudio = true;
                    // The penalty is looked up from the tag number of targetBall, the first ball
                    // the cue ball hit this shot, and is stored as FaultScore.
                    int score = GameUtilsSnk.WhiteBallInFaultScore(GameUtils.BallTagNum(GameManager.Instance.targetBall));
                    TableDataSnk.Instance.FaultScore = score;

                    // Tag Pot2 gives potedNum 1; key 0 is removed before Add so Add never meets an
                    // existing key.
                    int potedID = int.Parse(other.tag.Replace("Pot", ""));
                    potedNum = potedID - 1;
                    int id;
                    if (GameManager.Instance.potedBallList.TryGetValue(0, out id))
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
            { // 其它球
                if (GameManager.Instance.curLookIndex != 3 && GameManager.Instance.cameraLookList.Count>0 )
                {
                    if (GameManager.Instance.cameraLookList[1] == gameObject)
                    {
                        GameManager.Instance.curLookIndex = 3;
                    }
                }
                // Every potted object ball is added to BallsInPerSteps on every client, before the
                // server checks below read the list's Count.
                ballNum = GameUtils.BallTagNum(transform);
                GameManager.Instance.BallsInPerSteps.Add(ballNum);

                if (cueController.isServer)
                {
                    // Skipped once a foul exists. The potted ball may itself be a foul ball per
                    // IsFault. If the target is a colour or free ball, the pot is also a foul when
                    // more than one ball is recorded this step or when this ball was not the one
                    // first hit. For example, if the colour target is hit and drops alone, Count
                    // is 1 and targetBall is this ball, so there is no foul.
                    if (GameManager.Instance.wasFault == false)
                    {
                        GameManager.Instance.wasFault = GameUtilsSnk.IsFault(ballNum);
                        if (GameManager.Instance.wasFault == false)
                        {
                            if ((GameUtilsSnk.IsColorBall(TableDataSnk.Instance.TargetID) || GameUtilsSnk.IsFreeBall(TableDataSnk.Instance.TargetID)))
                            {

                                //气球、彩球犯规的不同情况
                                if (GameManager.Instance.BallsInPerSteps.Count > 1)
                                {
                                    GameManager.Instance.wasFault = true;
                                }
                                if (GameManager.Instance.targetBall != this.gameObject)
                                {
                                    GameManager.Instance.wasFault = true;
                                }
                            }
                        }
                    }

                    // validPot mirrors the final foul state, so any foul in the step makes the pot
                    // invalid.
                    GameManager.Instance.validPot = !GameManager.Instance.wasFault;
                }
                poted = true;
                int potedID = int.Parse(other.tag.Replace("Pot", ""));
                potedNum = potedID - 1;
                // DisableBall receives the ball's name here, not its tag.
                DisableBall(transform.name, potedID);

            }
            if (poted)
            {
                playPotedEffect(other.transform);
            }
        }
    }

    protected override void DisableBall(string ii, int potId)
    {
        try
        {
            int ballNum = int.Parse(ii.Replace("Ball", ""));
        }
        catch (System.Exception)
        {
        }
        // Clearing ballActive stops the collision sounds in OnCollisionEnter for this ball.
        ballActive = false;
        rigid.constraints = RigidbodyConstraints.None;
        Vector3 v = rigid.velocity;
        // Positive x and y speeds above 1 are replaced by their reciprocal, since v/(v·v) equals
        // 1/v; for example, 4 becomes 0.25. Negative components pass unchanged, and z is set to
        // zero.
        if (v.x > 1.0f)
        {
            v.x = v.x/(v.x*v.x);
        }
        if(v.y > 1.0f)
        {
            v.y = v.y / (v.y * v.y);
        }
        v.z = 0;
        rigid.velocity = v;
        // The ball is shifted by cueController.radius along z both through MovePosition and by
        // writing the transform directly, so the transform changes at once instead of waiting for
        // the next physics step.
        rigid.MovePosition(new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius));
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + cueController.radius);
        // Invoke works by method name: disableMeshRenderer runs after 1 s and showMessage after
        // 3.5 s, so both names must match methods on this component.
        Invoke("disableMeshRenderer", 1.0f);
        Invoke("showMessage", 3.5f);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        // Collisions outside the game scene, and those against colliders tagged Untagged, are
        // ignored.
        if (!GameManager.Instance.isInGameScene) return;
        if (collision.collider && collision.collider.tag.Equals("Untagged")) return;
        cueController.setBallStaticFriction(true);

        if (transform.tag.Contains("Ball") && collision.collider.tag.Equals("bumper"))
        {
            GameUtils.playBumperEffect(rigid.velocity.magnitude, 20);
        }

        // Ball-on-ball sounds play only for active balls moving at or above minVelocity.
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
                //白球碰撞检测
                if (GameManager.Instance.curLookIndex != 2 && GameManager.Instance.cameraLookList.Count>0 )
                {
                    // When the cue ball strikes the object stored at cameraLookList[1], the camera
                    // index moves to 2, once.
                    if (GameManager.Instance.cameraLookList[1] == collision.collider.transform.gameObject)
                    {
                        GameManager.Instance.curLookIndex = 2;
                    }
                }
                cueController.setBallStaticFriction(true);
                // 白色球与其它球的碰撞
                if (collision.collider.tag.Contains("Ball"))
                {
                    if(!collision.collider.tag.Equals("WhiteBall")){
                        
                    // On the first contact, the struck ball becomes targetBall. If IsFault flags
                    // it, the score is 7 for a red ball; otherwise it is the larger of the struck
                    // ball's and the target's values, raised to at least 4. For example, values 2
                    // and 3 give 3, which the floor lifts to 4.
                    if (GameManager.Instance.firstBallTouched == false)
                    {
                        GameManager.Instance.firstBallTouched = true;
                        GameManager.Instance.targetBall = collision.gameObject;
                        sendFirstHitBall();
                        //判断白球是否把犯规球打到
                        ballNumber = GameUtils.BallTagNum(collision.collider.transform);
                        if (ballNumber != 0 && GameUtilsSnk.IsFault(ballNumber))
                        {
                            GameManager.Instance.wasFault = true;
                            GameManager.Instance.faultMessageID = GameBroadcastController.Instance.HitError(false);
                            GameManager.Instance.hitErrorBallID = ballNumber;

                            var score = 1;
                            if (GameUtilsSnk.IsRedBall(GameManager.Instance.hitErrorBallID))
                            {
                                // In the red-ball case, the foul message is also replaced by the
                                // one from ConHitRedScore.
                                GameManager.Instance.faultMessageID = GameBroadcastController.Instance.ConHitRedScore();
                                score = 7;
                            }
                            else
                            {
                                score = System.Math.Max(GameUtilsSnk.ReturnBallScore(GameManager.Instance.hitErrorBallID), GameUtilsSnk.ReturnBallScore(TableDataSnk.Instance.TargetID));
                                score = System.Math.Max(4, score);
                            }

                            TableDataSnk.Instance.FaultScore = score;
                        }
                    }
                    }
                }
            }
        }
    }
}
