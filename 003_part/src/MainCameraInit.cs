/*
 * Attaches a GameEntranceController to the Main Camera node under the root. It gives the
 * controller the ball prefab from the resource manager, an empty texture array and null scene
 * references, then sets the Plane's first material to the Alpha2 shader.
 */
using UnityEngine;

public class MainCameraInit  
{

	private GameObject mObject;

	public void Init(GameObject oj)
	{
		mObject = oj;
		init();
	}

	
	// 根据节点名来获取节点

	private GameObject getObject(string name)
	{
		return GameUtils.getObject(mObject, name);
	}

	
	private Object getAsset(string name)
	{
		return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
	}
	
	private void init()
	{
		// AddComponent adds a new controller on every call, so running Init twice on one root
		// leaves two.
		GameEntranceController temp = getObject("Main Camera").AddComponent<GameEntranceController>();
		temp.ballPrefab = (GameObject)getAsset("Assets/UI/8Ball/Prefabs/Game/Ball_@tmp.prefab");
		temp.texturesArray = new Texture [0];
		temp.light = null;
		temp.table = null;
		temp.role1 = null;
		temp.role2 = null;
		temp.enabled = true;
		getObject("Main Camera/Plane").GetComponent<MeshRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Alpha2.shader");
	}
}
