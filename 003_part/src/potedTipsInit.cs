/*
 * Adds a BillboardTips component to the potedTips node under the root. It sets the component's
 * cameraToLookAt to null, then enables it.
 */
using UnityEngine;

public class potedTipsInit  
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
	{  BillboardTips billboardTips = getObject("potedTips").AddComponent<BillboardTips>();
		billboardTips.cameraToLookAt = null;
		billboardTips.enabled = true;
	}
}
