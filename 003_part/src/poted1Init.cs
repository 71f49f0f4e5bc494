/*
 * Adds a PotedAnimationController to the poted1 node under the root given to Init and enables it.
 * Every call adds one more such component.
 */
using UnityEngine;

public class poted1Init  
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
	{  PotedAnimationController temp1 = getObject("poted1").AddComponent<PotedAnimationController>();
		temp1.enabled = true;
	}
}
