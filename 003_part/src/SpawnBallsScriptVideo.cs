/*
 * Handles ball spawning and stop detection for video playback. sendData and sendBallStopReq are
 * empty here, so nothing reaches the network. Update watches for all balls stopping and runs the
 * end-of-shot steps on the server side. setAllBalls always spawns locally, and resetReplay applies
 * the recorded BallStatus and PotedNum data from TableData to the spawned balls.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections.Generic;
using Google.Protobuf;
using QualeZo;
using GameMain;
public class SpawnBallsScriptVideo: SpawnBallsScript{
public override void SetSomeArr(){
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
	public override void sendData(){
	}
	protected override void sendBallStopReq(int isChange){
	}
	protected override void Update(){
		if (!GameManager.Instance.isInGameScene)
			return;
		bool stop = allBallStop();
		// On the non-server side, once the balls have been moving for more than 30 frames and all
		// have stopped, the movement flags are cleared and the counter is reset. Returning here
		// keeps the server branch from running in that frame.
		if (!cueController.isServer)
		{
			// 服务器只发送停球协议，客户端收到协议后做相应的改变
			if (!cueController.isServer && cueController.ballsInMovement)
			{
				if (stop && updatesCount > 30)
				{
					cueController.opponentShotStart = false;
					cueController.ballsInMovement = false;
					Log.Info ("发送停球协议");
					sendBallStopReq (0);
					updatesCount = 0;
					cueController.isServer = false;
				}
				updatesCount++;
				return;
			}
		}
		else
		{
			// updateCount wraps from 9 back to 0.
			++updateCount;
			updateCount %= 10;
			// 球不是全部静止，则视为true,开始发送同步数据到客户端，同时等待下一次全部静止时继续后续操作
			// 这样做是为了防止最后一颗球还在运动中，当前自己已经发送了停球操作，导致对方球撞击不到识别收入袋口球的问题
			if (!stop)
				cueController.dataSent = true;
			if (cueController.ballsInMovement)
			{
				if (cueController.dataSent)
				{
					// Runs once per shot: ballsInMovement is cleared below, so later frames skip
					// this block until a new shot sets the flag again.
					if (stop)
					{
						//更新进袋球
						sendPotedNum(true);
						handleSomeBallinData();
						// handleSomeBallinData runs now and again 0.2 seconds later through Invoke
						// by method name.
						Invoke("handleSomeBallinData",0.2f);
						cueController.ballsInMovement = false;
						canSendStopMsg = true;
						cueController.canRun = false;
						a = 2;
						cueController.dataSent = false;
						cueController.cue.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cueController.cue.transform.position.z);
						if (GameManager.Instance.PVPMode) {
							Log.Info ("showLines 1 ");
							Invoke ("showLines", 0.1f);
						} else {
							Log.Info ("showLines 1 ");
						}
						Debug.Log ("STOP - Data Sent");
						cueController.shotMyTurnDone = false;
						// A snapshot of four vectors per ball: position, velocity, angular
						// velocity and Euler rotation. This is the same layout that resetReplay
						// reads.
						Vector3[] rr = new Vector3[balls.Count * 4];
						for (int i = 0; i < balls.Count; i++)
						{
							rr[i * 4] = balls[i].transform.position;
							rr[i * 4 + 1] = balls[i].GetComponent<Rigidbody>().velocity;
							rr[i * 4 + 2] = balls[i].GetComponent<Rigidbody>().angularVelocity;
							rr[i * 4 + 3] = balls[i].transform.rotation.eulerAngles;
						}
						dd.Add(rr);
						dd.Clear();
						if(GameManager.Instance.offlineMode){
							// In offline mode the turn switch is delayed 0.1 s for the AI modes
							// and 0.6 s otherwise.
							if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode) {
								Invoke("setTurnOfflineDelay", 0.1f);
							} else {
								Debug.Log("全部球停，开始检测");
								Invoke("setTurnOfflineDelay", 0.6f);
							}
							if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode) 
							{
								Invoke ("setClickPveBtn", 0.5f);
							}
						}
					}
				}
				// 球全部静止的情况下，只执行一次
				if (!lastAllStoped)
				{
					// This is still reached in the frame where the block above cleared
					// ballsInMovement, because the enclosing check was made before that. It then
					// runs only while lastAllStoped is false.
					if (stop)
					{
						lastAllStoped = true;
						canSendStopMsg = true;
						Log.Warning("allBallStoped");
						if (cueController.isServer)
						{
							if(GameManager.Instance.PVPMode || GameManager.Instance.FriendMode ){
								Debug.Log("发送同步协议");
								GameBroadcastController.Instance.StartDisconnecttipTime();
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// No replay or owner checks apply here: every client spawns, and nothing is sent.
	/// </summary>
	public override void setAllBalls(){
		doSetAllBalls ();
	}
protected override void doSetAllBalls(){
		if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length != 0)
			for (int i = 0; i < GameManager.Instance.balls.Length; i++)
				Destroy (GameManager.Instance.balls [i]);

		// Uses GameUtils.initBallsPos rather than the nine-ball or snooker layout.
		if (GameManager.Instance.initPositions == null)
			GameManager.Instance.initPositions = GameUtils.initBallsPos(ballPrefab);

		int ballID = 1;
		for (int i = 0; i < GameManager.Instance.initPositions.Length; i++)
		{
			GameObject ball = GameUtils.Instantiate<GameObject>(ballPrefab);
			ball.GetComponent<Transform> ().localScale = Vector3.one * 0.33f;
			ball.GetComponent<SphereCollider>().enabled = false;
			setBallMaterial(ball, ballID);
			ball.name = "Ball" + ballID;
			ball.transform.tag = "Ball";
			balls.Add(ball);
			renderers.Add(ball.GetComponent<MeshRenderer>());
			rigidbodies.Add(ball.GetComponent<Rigidbody>());
			enabledScripts.Add(ball.GetComponent<LockZPosition>());
			ball.GetComponent<LockZPosition>().ballId = ballID;
			Rigidbody rig = ball.GetComponent<Rigidbody>();
			rig.velocity = rig.angularVelocity = Vector3.zero;
			rig.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
			// 由于技能会改变球的刚体属性，改变当前池子打球速度，因此每回合开始前，刚体所有参数恢复初始状态
			rig.Sleep();
			ball.transform.position = GameManager.Instance.initPositions[i];
			ball.SetActive (true);
			++ballID;
		}
		GameManager.Instance.balls = balls.ToArray();
		GameManager.Instance.balls [0].GetComponent<MeshRenderer> ().materials [0].shader = Shader.Find ("ShenZhen/BallShader");
		GameManager.Instance.initPositions = null;
	}
protected override void resetReplay(){
		// BallStatus is a flat list of four vectors per ball. It is copied into an array of
		// GameManager.balls.Length*4 entries, so it must not hold more than that. A shorter list
		// leaves zero vectors for the remaining balls.
		if (Singleton<GameMain.TableData>.Instance.BallStatus.Count > 0)
		{
			Vector3[] ballsData = new Vector3[GameManager.Instance.balls.Length * 4];
			for (int i = 0; i < Singleton<GameMain.TableData>.Instance.BallStatus.Count; i++)
			{
				ballsData[i] = GameUtils.getVector3(Singleton<GameMain.TableData>.Instance.BallStatus[i]);
			}
			// len is the start of the last four-entry group, so the loop visits every ball. With a
			// single status entry it is set to 0, and only ball 0 is updated.
			int len = ballsData.Length - 4;
			if (Singleton<GameMain.TableData>.Instance.BallStatus.Count == 1)
				len = 0;
			//是否需要校准球的起始位置
			bool canUpdate = false;
			for (int i = 0, j = 0; i <= len; i += 4, j++)
			{
				balls[j].GetComponent<Rigidbody>().velocity = ballsData[i + 1];
				balls[j].GetComponent<Rigidbody>().angularVelocity = ballsData[i + 2];
				balls[j].transform.rotation = Quaternion.Euler(ballsData[i + 3]);
				balls[j].transform.position = ballsData[i];
				if (GameUtils.isBallInTable(ballsData[i]))
				{
					balls[j].SetActive(true);
				}
				else
				{
					Rigidbody rig = balls[j].GetComponent<Rigidbody>();
					// 由于技能会改变球的刚体属性，池子出球时方向错误，因此每回合开始前，刚体所有参数需恢复到初始状态
					rig.Sleep();
					rig.velocity = Vector3.zero;
					rig.angularVelocity = Vector3.zero;
					balls[j].SetActive(false);
					// A ball judged off the table is put to sleep, has its motion zeroed, is
					// hidden and is moved to z = 10.
					Vector3 temp = balls[j].transform.position;
					temp.z = 10;
					balls[j].transform.position = temp;
				}
				if (!canUpdate && (ballsData[i + 1] != Vector3.zero || ballsData[i + 2] != Vector3.zero) && ballsData[i].z > -0.25f && ballsData[i].z < -0.23f) 
					canUpdate = true;
			}
		}

		// potedNum comes from PotedNum where an entry exists, otherwise -1 for active balls. An
		// inactive ball with no entry is logged as an error. The bound uses GameManager.balls
		// while the body indexes the balls list; doSetAllBalls keeps both in the same order.
		for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
			if (i < Singleton<GameMain.TableData>.Instance.PotedNum.Count)
            {
				balls[i].GetComponent<LockZPosition>().potedNum = Singleton<GameMain.TableData>.Instance.PotedNum[i];
			}else if (balls[i].activeSelf) {
				balls[i].GetComponent<LockZPosition>().potedNum = -1;
			} else {
				Log.Error("同步球的数据出错，请检查！！！！");
			}
		}
	}
}
#pragma warning restore 1591
