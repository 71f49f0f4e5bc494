/*
 * Spawns and manages the balls for snooker mode, where the ball count depends on
 * GameManager.RedBallNum and each ball's list index equals its ID. doSetAllBalls builds the rack
 * from GameUtilsSnk positions. IfHasRedBalls and MinBallID look for balls that are still active at
 * z ≈ -0.24. judeGetOutBall uses the same z test to choose balls for GetBallOnTable to put back,
 * and a free spot is found through optimalPos, judgeColorPosIfCanMove and setOptimalPos. The
 * remaining methods score the balls left on the table, send and record the layout and a stop
 * request, and restore balls from a received status list.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections.Generic;
using Google.Protobuf;
using QualeZo;
using System;
using GameMain;
public class SpawnBallsScriptSnk: SpawnBallsScript{
public override void SetSomeArr(){
		int num = GameManager.Instance.RedBallNum;
		balls = new List<GameObject> ();
		renderers = new List<MeshRenderer> ();
		rigidbodies = new List<Rigidbody> ();
		enabledScripts = new List<LockZPosition> ();
		whiteBallPrefab.transform.tag = "WhiteBall";
		balls.Add (whiteBallPrefab);
		renderers.Add (whiteBallPrefab.GetComponent<MeshRenderer> ());
		rigidbodies.Add (whiteBallPrefab.GetComponent<Rigidbody> ());
		enabledScripts.Add(whiteBallPrefab.GetComponent<LockZPosition>());
	}
	protected override void resetReplayInitPosFun(){
		if (GameManager.Instance.isReplay) {
			if (Singleton<GameMain.TableData>.Instance.GameResult == null) {
				// In the replay case the array holds RedBallNum + 6 zero vectors (21 for 15 reds),
				// and doSetAllBalls then uses them instead of generating a layout.
				GameManager.Instance.initPositions = new Vector3[GameManager.Instance.RedBallNum + 6];
			} else {
				if (Singleton<GameMain.TableData>.Instance.GameResult.Winnerid == 0) {
					GameManager.Instance.initPositions = new Vector3[GameManager.Instance.RedBallNum + 6];
				}
			}
		}
	}
	protected override void resetReplay(){
		base.resetReplay ();
	}
	/// <summary>
	/// Follows the same replay and owner flow as the nine-ball version, but no target ID is set
	/// after spawning.
	/// </summary>
	public override void setAllBalls(){
		if (GameManager.Instance.isReplay) {
			if (Singleton<GameMain.TableData>.Instance.GameResult == null) {
				doSetAllBalls ();
				return;
			} else {
				if (Singleton<GameMain.TableData>.Instance.GameResult.Winnerid == 0) {
					doSetAllBalls ();
					return;
				}
			}
		}
		if (GameManager.Instance.roomOwner) {
			doSetAllBalls ();
			if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.AIMode) {
				sendData ();
			}
		} else {
			doSetAllBalls ();
		}
	}
	protected override void doSetAllBalls(){
		if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length != 0)
			for (int i = 0; i < GameManager.Instance.balls.Length; i++)
				Destroy (GameManager.Instance.balls [i]);
		// The layout is derived from the white ball's collider radius multiplied by SnkModeScale,
		// so the spacing follows that radius.
		if(GameManager.Instance.initPositions == null)
			GameManager.Instance.initPositions = GameUtilsSnk.InitBallsPosSnk(GameUtilsSnk.InitPosSnk, whiteBallPrefab.GetComponent<SphereCollider>().radius * GameUtilsSnk.SnkModeScale);

        int ballID = 1;
		for (int i = 0; i < GameManager.Instance.initPositions.Length; i++) {
			GameObject ball = GameUtils.Instantiate<GameObject> (ballPrefab);
			ball.GetComponent<Transform> ().localScale = Vector3.one * 0.3f;
			ball.GetComponent<SphereCollider>().enabled = false;
			setBallMaterial (ball, ballID);
			ball.GetComponent<LockZPosition> ().ballId = ballID;
			ball.transform.position = GameManager.Instance.initPositions [i];
			ball.name = "Ball" + ballID;
			ball.transform.tag = "Ball";
			balls.Add (ball);
			renderers.Add (ball.GetComponent<MeshRenderer> ());
			rigidbodies.Add (ball.GetComponent<Rigidbody> ());
			enabledScripts.Add (ball.GetComponent<LockZPosition> ());
			Rigidbody rig = ball.GetComponent<Rigidbody> ();
			rig.velocity = rig.angularVelocity = Vector3.zero;
			rig.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
			// 由于技能会改变球的刚体属性，改变当前池子打球速度，因此每回合开始前，刚体所有参数恢复初始状态
			rig.Sleep ();
			ball.SetActive (true);
			++ballID;
		}
		GameManager.Instance.balls = balls.ToArray ();
		GameManager.Instance.initPositions = null;
	}
	protected override void setBallMaterial(GameObject ball, int i){
		ball.GetComponent<MeshRenderer> ().materials [0].shader = Shader.Find ("ShenZhen/BallShader");
        var mtl = ball.GetComponent<Renderer>().material;
		// Every ID up to RedBallNum shares texture index 15, and later IDs are shifted past it.
		// With RedBallNum 15: ID 3 gives i = 16 and texturesArray[15], ID 16 gives 17 and
		// texturesArray[16], and ID 21 gives 22 and texturesArray[21].
		if (i <= GameManager.Instance.RedBallNum) {
			i = 16;
		} else {
			i = i - GameManager.Instance.RedBallNum + 16;
		}
        mtl.SetTexture("_BaseRGB", texturesArray[i - 1]);
	}
	public override bool IfHasRedBalls(){
		// Skips index 0 (the white ball). Returns true at the first active ball whose z is
		// approximately -0.24 and whose ID is red; the ID is parsed from the name after the
		// four-character "Ball" prefix. Returns false for an empty array.
		bool hasRedBall = false;

		if (GameManager.Instance.balls.Length != 0) {
			for (int i = 1; i < GameManager.Instance.balls.Length; i++) {
				if (GameManager.Instance.balls [i].activeSelf) {
					if (GameUtils.Approximately (GameManager.Instance.balls [i].transform.position.z, -0.24f)) {
						if (GameUtilsSnk.IsRedBall (int.Parse (GameManager.Instance.balls [i].transform.name.Substring (4)))) {
							hasRedBall = true;
							break;
						}
					}
				}
			}
		}

		return hasRedBall;
	}

	/// <summary>
	/// If a red ball remains, the result is GameUtilsSnk.ReturnRedBallID. Otherwise it is the
	/// smallest ID among active balls at z ≈ -0.24, never above ReturnColorBallID.
	/// </summary>
	public override int MinBallID(){
		int minId = GameUtilsSnk.ReturnColorBallID ();

		if (IfHasRedBalls ()) {
			minId = GameUtilsSnk.ReturnRedBallID ();
			return minId;
		}

		if (GameManager.Instance.balls.Length != 0) {
			for (int i = 1; i < GameManager.Instance.balls.Length; i++) {
				if (GameManager.Instance.balls [i].activeSelf) {
					// Reads z through the rigidbodies list but checks activity on
					// GameManager.balls. doSetAllBalls fills both in the same order, so index i
					// refers to the same ball in each.
					if (GameUtils.Approximately (rigidbodies [i].transform.position.z, -0.24f)) {
						int ballID = int.Parse (GameManager.Instance.balls [i].transform.name.Substring (4));
						if (ballID < minId) {
							minId = ballID;
						}
					}
				}
			}
		}

		return minId;
	}
   
    /// <summary>
    /// ballIndex is also passed to optimalPos as the ball ID, which holds because list index equals
    /// ball ID. Before the ball is shown again, its motion is cleared, Z is frozen, and its
    /// LockZPosition state is reset to active, not potted and potedNum -1.
    /// </summary>
    public override void GetBallOnTable (int ballIndex,bool needGet){
		if (needGet) {
			Vector3 pos = optimalPos (ballIndex);
			GameObject targetBall = balls [ballIndex];
			targetBall.GetComponent<LockZPosition>().MovePosition();
			targetBall.transform.position = pos;
			Rigidbody rg = targetBall.GetComponent<Rigidbody> ();
			rg.velocity = Vector3.zero;
			rg.angularVelocity = Vector3.zero;
			rg.constraints = RigidbodyConstraints.FreezePositionZ;
			rg.maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
			targetBall.GetComponent<LockZPosition> ()._CanelInvoke ();
			targetBall.GetComponent<LockZPosition>().resetMoveData();
			targetBall.GetComponent<LockZPosition> ().ballActive = true;
			targetBall.GetComponent<LockZPosition> ().poted = false;
			targetBall.GetComponent<LockZPosition> ().potedNum = -1;
			targetBall.GetComponent<MeshRenderer> ().enabled = true;
			targetBall.GetComponent<FakeShadowController> ().enabled = true;
			targetBall.transform.position = pos;
			targetBall.SetActive (true);
		}
	}

	/// <summary>
	/// Tries the ball's own spot first, then the first free fixed colour spot, then a sideways
	/// search from its own spot. A Vector3.zero from ReturnColorBallPos is returned unchanged. A
	/// zero from judgeColorPosIfCanMove means no colour spot was free.
	/// </summary>
	private Vector3 optimalPos(int ballID){
		Vector3 pos = GameUtilsSnk.ReturnColorBallPos (ballID);
		if (pos != Vector3.zero) {
			if (IfCanMove (ballID, pos)) {
				return pos;
			} else {
				pos = judgeColorPosIfCanMove (ballID);
				if (pos == Vector3.zero) {
					pos = setOptimalPos (ballID, GameUtilsSnk.ReturnColorBallPos (ballID));
				} else {
					return pos;
				}
			}
		}
		return pos;
	}

	private Vector3 judgeColorPosIfCanMove(int ballID){
		
		// Spots are tried in order from black down to yellow. Zero is returned when none is free,
		// and optimalPos treats that as no result.
		Vector3 pos = Vector3.zero;

		if (IfCanMove (ballID, GameUtilsSnk.SnkBlackBallPos)) {
			pos = GameUtilsSnk.SnkBlackBallPos;
			return pos;
		}else if (IfCanMove (ballID, GameUtilsSnk.SnkPinkBallPos)) {
			pos = GameUtilsSnk.SnkPinkBallPos;
			return pos;
		}else if (IfCanMove (ballID, GameUtilsSnk.SnkBlueBallPos)) {
			pos = GameUtilsSnk.SnkBlueBallPos;
			return pos;
		}else if (IfCanMove (ballID, GameUtilsSnk.SnkCoffeeBallPos)) {
			pos = GameUtilsSnk.SnkCoffeeBallPos;
			return pos;
		}else if (IfCanMove (ballID, GameUtilsSnk.SnkGreenBallPos)) {
			pos = GameUtilsSnk.SnkGreenBallPos;
			return pos;
		}else if (IfCanMove (ballID, GameUtilsSnk.SnkYellowBallPos)) {
			pos = GameUtilsSnk.SnkYellowBallPos;
			return pos;
		}

		return pos;
	}

	/// <summary>
	/// Offsets accumulate on x, so from the spot the probes go +0.1, then back to 0, then -0.1,
	/// then +0.1. This alternates and widens until IfCanMove is true. It is unbounded, and the
	/// position returned is the first x where IfCanMove is true.
	/// </summary>
	private Vector3 setOptimalPos(int ballID, Vector3 tempPos){
		Vector3 pos = Vector3.zero;
		Vector3 tempV3 = tempPos;

		bool condition = true;
		float tempValue = 0;
		int toggle = 1;

		// Traced from tempValue 0, the first probe is the spot itself. The x offsets then run
		// +0.1, 0, +0.2, 0, +0.3 and onward, because each negated step only brings x back to the
		// spot before the next, larger positive step.
		while (condition) {
			condition = false;
			tempV3.x = tempV3.x + tempValue;
			condition = !IfCanMove (ballID, tempV3);
			if (condition) {
				if (toggle == -1) {
					tempValue = tempValue * toggle;
				} else {
					tempValue = Math.Abs (tempValue) + 0.1f;
				}
				toggle = toggle * -1;
			}
		}
		return tempV3;
	}

	/// <summary>
	/// Sums the points still on the table over the active non-white balls, counting each red ball's
	/// score eight times. Returns true if the chosen side would still trail after taking all of
	/// them. Example: self 20, opponent 40 and 15 remaining gives 35 &lt; 40, so true; a tie gives
	/// false.
	/// </summary>
	public override bool IfOverScoreOffline(bool isSelf){
		bool isOver = false;

		int overScore = 0;

		for (int i = 1; i < GameManager.Instance.balls.Length; i++) {
			if (GameManager.Instance.balls [i].activeSelf) {
				// The array index is used as the ball ID here as well.
				if (GameUtilsSnk.IsRedBall (i)) {
					overScore = overScore + GameUtilsSnk.ReturnBallScore (i) * 8;
				} else {
					overScore = overScore + GameUtilsSnk.ReturnBallScore (i);
				}
			}
		}

		if (isSelf) {
			if ((Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore + overScore) < Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore) {
				isOver = true;
				return isOver;
			}
		} else {
			if ((Singleton<GameMain.TableDataSnk>.Instance.OpponentSnkScore + overScore) < Singleton<GameMain.TableDataSnk>.Instance.SelfSnkScore) {
				isOver = true;
				return isOver;
			}
		}
		return isOver;
	}
	/// <summary>
	/// Only PVP and AI modes send anything. In friend mode setAllBalls still calls this method, but
	/// nothing is sent. The same vectors are also recorded in PlayBackData under the toc message
	/// name.
	/// </summary>
	public override void sendData(){
		Vector3[] ballsData = getBallsData ();
		if(GameManager.Instance.PVPMode || GameManager.Instance.AIMode){
			game_snk_ball_status_syn_tos req1 = new game_snk_ball_status_syn_tos ();
			foreach (Vector3 v in ballsData) {
				req1.Status.Add (GameUtils.getVec3 (v));
			}
			NetService.Instance.Send (req1, true);
			++ sendDataCount;

			game_snk_ball_status_syn_toc msg_recored = new game_snk_ball_status_syn_toc ();
			foreach (Vector3 v in ballsData) {
				msg_recored.Status.Add (GameUtils.getVec3(v));
			}
			Singleton<PlayBackData>.Instance.AddMsg(msg_recored,"game_snk_ball_status_syn_toc");
        }
	}

	/// <summary>
	/// Sends the current table step whenever the game is not in offline mode.
	/// </summary>
	protected override void sendBallStopReq (int isChange){
		if (!GameManager.Instance.offlineMode) {
			game_snk_ball_stop_req_tos req = new game_snk_ball_stop_req_tos ();
			req.Step = Singleton<GameMain.TableData>.Instance.Step;
			NetService.Instance.Send (req, true);
		}
	}

	/// <summary>
	/// ballsList holds four Vec3 per ball with the position first, so ball i reads ballsList[i*4].
	/// Only balls that have data and a tag of -1 are restored, and every other ball is left as it
	/// is. tagList is read only when i*4 &lt; Count.
	/// </summary>
	public override void ResetAllBalls(List<Vec3> ballsList, List<int> tagList){
		bool isActive;
		for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
			if (i * 4 < ballsList.Count && tagList[i] == -1) {
				isActive = true;
				GameManager.Instance.balls [i].SetActive (isActive);
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().ballActive = isActive;
				GameManager.Instance.balls [i].GetComponent<MeshRenderer> ().enabled = true;
				GameManager.Instance.balls [i].GetComponent<FakeShadowController> ().enabled = true;
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().poted = false;
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().potedNum = -1;
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().hitOtherBallCount = 0;
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().hitAdgeCount = 0;
				GameManager.Instance.balls [i].GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionZ;
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ().resetMoveData ();
				GameManager.Instance.balls [i].GetComponent<LockZPosition> ()._CanelInvoke ();
				GameManager.Instance.balls [i].transform.position = GameUtils.getVector3 (ballsList [i * 4]);
				GameManager.Instance.balls [i].gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// When reds remain, every ball above index RedBallNum that is not at z ≈ -0.24 is put back.
	/// Otherwise a ball off that z is put back only if a lower index above RedBallNum is still at
	/// it. Example with RedBallNum 15 and indexes 16 to 21: 16 is off and stays off, 17 is on and
	/// sets the minimum to 17, then 18 is off and is put back.
	/// </summary>
	protected override void judeGetOutBall(){
		if (IfHasRedBalls ()) {
			for (int i = GameManager.Instance.RedBallNum + 1; i < GameManager.Instance.balls.Length; i++) {
				if (!GameUtils.Approximately (GameManager.Instance.balls [i].transform.position.z, -0.24f)) {
					GetBallOnTable (i, true);
				}
			}
		} else {
			int tempMinId = GameManager.Instance.balls.Length;
			for (int i = GameManager.Instance.RedBallNum + 1; i < GameManager.Instance.balls.Length; i++) {
				if (GameUtils.Approximately (GameManager.Instance.balls [i].transform.position.z, -0.24f)) {
					if (i < tempMinId) {
						tempMinId = i;
					}
				} else {
					if (i > tempMinId) {
						GetBallOnTable (i, true);
					}
				}
			}
		}
	}
}

#pragma warning restore 1591
