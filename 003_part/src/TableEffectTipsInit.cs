/*
 * Given a root GameObject, Init finds the node at path "TableEffectTips" through
 * GameUtils.getObject and attaches an enabled AutoRemoveOnAniEnd component to it.
 */
using UnityEngine;
using System;
using GameMain;

public class TableEffectTipsInit {


	private GameObject mObject;

       // Use this for initialization
	public void Init(GameObject oj){
		mObject = oj;
		init ();
	}

	private GameObject getObject(string name )
	{
		return GameUtils.getObject(mObject, name);
	}

	private UnityEngine.Object getAsset(string name)
	{
		return ResourceManager.Instance.getAsset(name);
	}

	private void init()
	{ 
		getObject("TableEffectTips").AddComponent<AutoRemoveOnAniEnd>().enabled = true; 
	} 
}
