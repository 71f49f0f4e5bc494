/*
 * Init stores the root for the physics scene and calls init. Because init is empty, the scene
 * objects are not altered.
 */
using UnityEngine;

public class Table_PhysicsSceneInit  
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
	}
}
