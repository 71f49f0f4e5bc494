/*
 * Stores the root passed to Init. Because init has no steps, calling Init changes nothing in that
 * hierarchy.
 */
using UnityEngine;

public class LightCycleInit  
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
