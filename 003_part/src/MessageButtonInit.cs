/*
 * Init records the root object and runs init. Because init has no steps, nothing under the root is
 * modified.
 */
using UnityEngine;

public class MessageButtonInit  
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
