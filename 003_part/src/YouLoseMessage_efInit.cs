/*
 * Sets up an instantiated YouLoseMessage_ef effect. Init stores the root GameObject, and init sets
 * shaders on material slots 0 and 1 of four ParticleSystemRenderer nodes under
 * "YouLoseMessage_ef/Particle System". Unlike the TableEffectTips setups, it adds no
 * AutoRemoveOnAniEnd.
 */
using UnityEngine;
using System;
using GameMain;

public class YouLoseMessage_efInit {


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

	/// <summary>
	/// This gives 4 renderers × 2 slots, so 8 assignments: YouLoseEf_smoke takes Alpha.shader and
	/// the other three take Add.shader. Each renderer needs at least two materials, and an
	/// exception from any lookup, cast or index stops the lines after it.
	/// </summary>
	private void init()
	{ 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_xiantiao").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_xiantiao").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_smoke").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_smoke").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_baofa03").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_baofa03").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_lizi").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("YouLoseMessage_ef/Particle System/YouLoseEf_lizi").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
 
	} 
}
