/*
 * Attaches a SelectedTabluButtonClicked component to the TableButton node under the root. It sets
 * the table number to 1 and the fee to 50, then enables the component.
 */
using UnityEngine;

public class TableButtonInit  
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
	{  SelectedTabluButtonClicked tableButtonClicked = getObject("TableButton").AddComponent<SelectedTabluButtonClicked>();
		tableButtonClicked.tableNumber = 1;
		tableButtonClicked.fee = 50;
		tableButtonClicked.enabled = true;
	}
}
