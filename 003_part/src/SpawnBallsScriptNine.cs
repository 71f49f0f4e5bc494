/*
 * Spawns the nine-ball rack. The white ball prefab is kept at index 0 of the shared lists.
 * doSetAllBalls adds one numbered ball for each entry of GameManager.initPositions, publishes the
 * result as GameManager.balls and then clears initPositions. setAllBalls decides who spawns and
 * whether the layout is sent, then sets the table target. During a replay with no result or a
 * Winnerid of 0, resetReplayInitPosFun first supplies nine zero positions, so the spawn does not
 * generate a layout.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections.Generic;
using Google.Protobuf;
using QualeZo;
using GameMain;
public class SpawnBallsScriptNine: SpawnBallsScript{
/// <summary>
/// Recreates the four parallel lists with the white ball at index 0, so a spawned ball's list index
/// equals its ID. doSetAllBalls only appends to these lists and never clears them, so they must
/// already exist when it runs.
/// </summary>
public override void SetSomeArr(){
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
				// A new Vector3 array holds nine zero vectors, so doSetAllBalls sees a non-null
				// array and places all nine balls at the origin.
				GameManager.Instance.initPositions = new Vector3[9];
			} else {
				if (Singleton<GameMain.TableData>.Instance.GameResult.Winnerid == 0) {
					GameManager.Instance.initPositions = new Vector3[9];
				}
			}
		}
	}
	protected override void resetReplay(){
		base.resetReplay ();
	}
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
		// Outside the replay cases above, the room owner spawns and, in PVP, friend or AI mode,
		// sends the layout; every other client only spawns.
		if (GameManager.Instance.roomOwner) {
			doSetAllBalls ();
			if (GameManager.Instance.PVPMode || GameManager.Instance.FriendMode || GameManager.Instance.AIMode) {
				sendData ();
			}
		} else {
			doSetAllBalls ();
		}
		Singleton<TableDataNine>.Instance.TargetID = GameUtilsNine.SetTarget (true);
	}
protected override void doSetAllBalls(){
		// Destroys every object in the previous GameManager.balls array before the new set is
		// built.
		if (GameManager.Instance.balls != null && GameManager.Instance.balls.Length != 0)
			for (int i = 0; i < GameManager.Instance.balls.Length; i++)
				Destroy (GameManager.Instance.balls [i]);
		if (GameManager.Instance.initPositions == null)
			GameManager.Instance.initPositions = GameUtilsNine.initBallsPos(ballPrefab);
		Log.Info ("sam111  spawnballsscript   {0}", GameManager.Instance.initPositions.Length);
		// IDs start at 1 because index 0 is the white ball. The ball at position i gets ID i+1 and
		// the name "Ball"+ID, so the ninth position becomes Ball9.
		int ballID = 1;
		for (int i = 0; i < GameManager.Instance.initPositions.Length; i++) {
			GameObject ball = GameUtils.Instantiate<GameObject> (ballPrefab);
			ball.GetComponent<Transform> ().localScale = Vector3.one * 0.33f;
			ball.GetComponent<SphereCollider>().enabled = false;
			setBallMaterial (ball, ballID);
			ball.GetComponent<LockZPosition> ().ballId = ballID;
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
			ball.transform.position = GameManager.Instance.initPositions [i] ;
			ball.SetActive (true);
			++ballID;
		}

		GameManager.Instance.balls = balls.ToArray ();
		GameManager.Instance.balls [0].GetComponent<MeshRenderer> ().materials [0].shader = Shader.Find ("ShenZhen/BallShader");
		// Cleared so that the next spawn generates a fresh layout unless a caller supplies
		// positions again.
		GameManager.Instance.initPositions = null;
	}
	protected override void setBallMaterial(GameObject ball, int i){
		ball.GetComponent<MeshRenderer> ().materials [0].shader = Shader.Find ("ShenZhen/BallShader");
		// Ball IDs are 1-based and the texture array is 0-based, so Ball1 takes texturesArray[0].
		ball.GetComponent<Renderer>().material.SetTexture("_BaseRGB",texturesArray[i-1]);

	}
}

#pragma warning restore 1591
