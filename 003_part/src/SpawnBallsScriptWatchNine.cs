/*
 * Sets up and watches a nine-ball table, following the same steps as the spectator variant: list
 * seeding with the white ball first, spawning, replay restore and per-frame stop detection. Start
 * layouts come from GameUtilsNine, and each spawned ball gets its own texture from texturesArray.
 * setAllBalls picks the target ball through GameUtilsNine.SetTarget only after spawning and
 * restoring. resetReplayInitPosFun can replace the layout with nine entries for a replay that has
 * no winner yet.
 */
using DG.Tweening;
using GameMain;
using QualeZo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnBallsScriptWatchNine : SpawnBallsScriptNine
{
	/// <summary>
	/// Must run before doSetAllBalls appends to these lists, so that index 0 of each list is the
	/// white ball.
	/// </summary>
	public override void SetSomeArr()
	{
		balls = new List<GameObject>();
		renderers = new List<MeshRenderer>();
		rigidbodies = new List<Rigidbody>();
		enabledScripts = new List<LockZPosition>();
		whiteBallPrefab.transform.tag = "WhiteBall";
		balls.Add(whiteBallPrefab);
		renderers.Add(whiteBallPrefab.GetComponent<MeshRenderer>());
		rigidbodies.Add(whiteBallPrefab.GetComponent<Rigidbody>());
		enabledScripts.Add(whiteBallPrefab.GetComponent<LockZPosition>());
	}
	protected override void resetReplayInitPosFun()
	{
		// Applies in a replay with no GameResult or with a Winnerid of 0. The layout then becomes
		// nine default vectors. Because it is non-null, doSetAllBalls skips
		// GameUtilsNine.initBallsPos and spawns exactly nine balls, and resetReplay later moves
		// them to their recorded places.
		if (GameManager.Instance.isReplay && (TableData.Instance.GameResult == null || TableData.Instance.GameResult.Winnerid == 0L))
		{
			GameManager.Instance.initPositions = new Vector3[9];
		}
	}

	protected override void resetReplay()
	{
		if (TableData.Instance.BallStatus.Count > 0)
		{
			Vector3[] ballsData = new Vector3[GameManager.Instance.balls.Length * 4];
			for (int i = 0; i < TableData.Instance.BallStatus.Count; i++)
			{
				// BallStatus entries fill ballsData at matching indices. Slots without an entry
				// stay zero, and an overlong status list would index past the array.
				ballsData[i] = GameUtils.getVector3(TableData.Instance.BallStatus[i]);
			}
			int endIndex = ballsData.Length - 4;
			// A single entry restores only the first ball. For example, 10 balls make 40 slots and
			// endIndex 36, so ballIndex runs 0 to 9.
			if (TableData.Instance.BallStatus.Count == 1)
			{
				endIndex = 0;
			}
			bool anyBallMoving = false;
			for (int j = 0; j <= endIndex; j += 4)
			{
				int ballIndex = j / 4;
				balls[ballIndex].GetComponent<Rigidbody>().velocity = ballsData[j + 1];
				balls[ballIndex].GetComponent<Rigidbody>().angularVelocity = ballsData[j + 2];
				balls[ballIndex].transform.rotation = Quaternion.Euler(ballsData[j + 3]);
				balls[ballIndex].transform.position = ballsData[j];
				if (GameUtils.isBallInTable(ballsData[j]))
				{
					balls[ballIndex].SetActive(value: true);
				}
				else
				{
					// Balls that are off the table are put to sleep, stopped, hidden and moved to
					// z = 10, keeping their x and y.
					Rigidbody rig = balls[ballIndex].GetComponent<Rigidbody>();
					rig.Sleep();
					rig.velocity = Vector3.zero;
					rig.angularVelocity = Vector3.zero;
					balls[ballIndex].SetActive(value: false);
					Vector3 position = balls[ballIndex].transform.position;
					position.z = 10f;
					balls[ballIndex].transform.position = position;
				}
				if (!anyBallMoving && (ballsData[j + 1] != Vector3.zero || ballsData[j + 2] != Vector3.zero) && ballsData[j].z > -0.25f && ballsData[j].z < -0.23f)
				{
					anyBallMoving = true;
				}
			}
		}
		// A recorded pocket number is used when one exists. Active balls without one get -1, and
		// inactive balls without one are logged as a sync error.
		for (int k = 0; k < GameManager.Instance.balls.Length; k++)
		{
			if (k < TableData.Instance.PotedNum.Count)
			{
				balls[k].GetComponent<LockZPosition>().potedNum = TableData.Instance.PotedNum[k];
			}
			else if (balls[k].activeSelf)
			{
				balls[k].GetComponent<LockZPosition>().potedNum = -1;
			}
			else
			{
				Log.Error("同步球的数据出错，请检查！！！！");
			}
		}
	}

	public override void setAllBalls()
    {
        doSetAllBalls();
        resetReplay();
        // Runs last, after the balls are spawned and their BallStatus and PotedNum values are
        // restored.
        TableDataNine.Instance.TargetID = GameUtilsNine.SetTarget(true);
    }
    protected override void doSetAllBalls()
    {
        int ballId;
        if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length != 0)
        {
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                UnityEngine.Object.Destroy(GameManager.Instance.balls[i]);
            }
        }
        // When no layout was supplied, the nine-ball default is computed. Clearing it at the end
        // means the next call needs a new one.
        if (GameManager.Instance.initPositions == null)
        {
            GameManager.Instance.initPositions = GameUtilsNine.initBallsPos(ballPrefab);
        }
        ballId = 1;
        for (int j = 0; j < GameManager.Instance.initPositions.Length; j++)
        {
            GameObject ball = GameUtils.Instantiate<GameObject>(ballPrefab);
            ball.GetComponent<Transform>().localScale = Vector3.one * 0.33f;
            ball.GetComponent<SphereCollider>().enabled = false;
            setBallMaterial(ball, ballId);
            // Ids start at 1 and grow with each start position. setBallMaterial uses the id to
            // pick a texture.
            ball.GetComponent<LockZPosition>().ballId = ballId;
            ball.transform.name = "Ball" + ballId;
            ball.transform.tag = "Ball";
            balls.Add(ball);
            renderers.Add(ball.GetComponent<MeshRenderer>());
            rigidbodies.Add(ball.GetComponent<Rigidbody>());
            enabledScripts.Add(ball.GetComponent<LockZPosition>());
            Rigidbody rig = ball.GetComponent<Rigidbody>();
            rig.velocity = (rig.angularVelocity = Vector3.zero);
            rig.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            rig.Sleep();
            ball.transform.position = GameManager.Instance.initPositions[j];
            ball.SetActive(value: true);
            ballId++;
        }
        GameManager.Instance.balls = balls.ToArray();
        // Index 0 of the published array is the white ball from SetSomeArr.
        GameManager.Instance.balls[0].GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        GameManager.Instance.initPositions = null;
    }

    /// <summary>
    /// Id 1 takes texturesArray[0]. texturesArray must have at least as many entries as there are
    /// start positions.
    /// </summary>
    protected override void setBallMaterial(GameObject ball, int i)
    {
        ball.GetComponent<MeshRenderer>().materials[0].shader = Shader.Find("ShenZhen/BallShader");
        ball.GetComponent<Renderer>().material.SetTexture("_BaseRGB", texturesArray[i - 1]);
    }

    /// <summary>
    /// Both send overrides are empty, so the stop request in Update sends nothing from this class.
    /// </summary>
    public override void sendData()
    {

    }

    protected override void sendBallStopReq(int isChange)
    {

    }

    protected override void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        bool stop = allBallStop();
        if (!cueController.isServer)
        {
            if (!cueController.isServer && cueController.ballsInMovement)
            {
                // A stop counts only after more than 30 moving frames. The counter then restarts
                // at 0 and is bumped to 1 by the line that follows.
                if (stop && updatesCount > 30)
                {
                    cueController.opponentShotStart = false;
                    cueController.ballsInMovement = false;
                    Log.Info("发送停球协议");
                    sendBallStopReq(0);
                    updatesCount = 0;
                    cueController.isServer = false;
                }
                updatesCount++;
                return;
            }
        }
        else
        {
            updateCount = (updateCount + 1) % 10;
            if (cueController.ballsInMovement || GameManager.Instance.offlineMode)
            {
                // Settles once per shot: dataSent must be set and all balls resting, and dataSent
                // is cleared inside the block.
                if (cueController.dataSent)
                {
                    if (stop)
                    {
                        sendPotedNum(true);
                        handleSomeBallinData();
                        // Invoke resolves handleSomeBallinData by name, so the method runs once
                        // immediately and once more 0.2 s later.
                        Invoke("handleSomeBallinData", 0.2f);
                        cueController.ballsInMovement = false;
                        canSendStopMsg = true;
                        cueController.canRun = false;
                        myTurnInStart = MyTurn.continueGame;
                        cueController.dataSent = false;
                        cueController.cue.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cueController.cue.transform.position.z);
                        if (GameManager.Instance.PVPMode)
                        {
                            Log.Info("showLines 1 ");
                            Invoke("showLines", 0.1f);
                        }
                        else
                        {
                            Log.Info("showLines 1 ");
                        }
                        Debug.Log("STOP - Data Sent");
                        cueController.shotMyTurnDone = false;
                        // Same four-vector layout per ball that resetReplay reads: position,
                        // velocity, angular velocity, Euler angles.
                        Vector3[] state = new Vector3[balls.Count * 4];
                        for (int i = 0; i < balls.Count; i++)
                        {
                            state[i * 4] = balls[i].transform.position;
                            state[i * 4 + 1] = balls[i].GetComponent<Rigidbody>().velocity;
                            state[i * 4 + 2] = balls[i].GetComponent<Rigidbody>().angularVelocity;
                            state[i * 4 + 3] = balls[i].transform.rotation.eulerAngles;
                        }
                        dd.Add(state);
                        dd.Clear();
                        if (GameManager.Instance.offlineMode)
                        {
                            // setTurnOfflineDelay is scheduled after 1 s against an AI and after
                            // 0.6 s otherwise. Practice and teaching modes also schedule
                            // setClickPveBtn after 0.5 s.
                            if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
                            {
                                Invoke("setTurnOfflineDelay", 1f);
                            }
                            else
                            {
                                Debug.Log("全部球停，开始检测");
                                Invoke("setTurnOfflineDelay", 0.6f);
                            }
                            if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode)
                            {
                                Invoke("setClickPveBtn", 0.5f);
                            }
                        }
                    }
                }
                // Reacts only while lastAllStoped is false. Setting it here stops the warning and
                // the disconnect timer from repeating on later stopped frames.
                if (!lastAllStoped && stop)
                {
                    lastAllStoped = true;
                    canSendStopMsg = true;
                    Log.Warning("allBallStoped");
                    if (cueController.isServer && (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode))
                    {
                        Debug.Log("发送同步协议");
                        GameBroadcastController.Instance.StartDisconnecttipTime();
                    }
                }
            }
        }
    }
}
