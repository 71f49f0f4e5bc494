/*
 * Sets up an instantiated TableEffectTips_up effect. Init records the root GameObject, and init
 * finds the nodes under it through getObject. The TableEffectTips_up node first receives an
 * enabled AutoRemoveOnAniEnd. Nine ParticleSystemRenderer nodes under "Particle System" then get
 * shaders assigned on material slots 0 and 1 from assets that ResourceManager loads by path.
 */
using UnityEngine;
using System;
using GameMain;

/// <summary>
/// This is a plain class, not a component, so it only acts when a caller constructs it and calls
/// Init.
/// </summary>
public class TableEffectTips_upInit {


	/// <summary>
	/// Root that all getObject paths resolve against. It must be set by Init before init runs.
	/// </summary>
	private GameObject mObject;

       // Use this for initialization
	public void Init(GameObject oj){
		// Assigned first because init's lookups depend on it. Repeating Init redoes every step,
		// including adding another component.
		mObject = oj;
		init ();
	}

	/// <summary>
	/// Forwards to GameUtils.getObject with mObject as the root, using paths such as
	/// "TableEffectTips_up/Particle System/TableEffectTips_up_Lines01".
	/// </summary>
	private GameObject getObject(string name )
	{
		return GameUtils.getObject(mObject, name);
	}

	private UnityEngine.Object getAsset(string name)
	{
		return ResourceManager.Instance.getAsset(name);
	}

	/// <summary>
	/// No step is checked. Each renderer must have at least two materials for the materials[1]
	/// index, and the first exception stops all remaining assignments.
	/// </summary>
	private void init()
	{ 
		// The component is added to the root node before the shader lines. Below, 9 renderers × 2
		// slots give 18 assignments: only TableEffectTips_up_baofa takes UV_Flow.shader, and the
		// other 8 take Add.shader. Each read of Renderer.materials works on that renderer's own
		// material instances, and a non-Shader asset at a path makes the cast throw.
		getObject("TableEffectTips_up").AddComponent<AutoRemoveOnAniEnd>().enabled = true; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi03").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_lizi03").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_baofa").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_baofa").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow03").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_glow03").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_Lines01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_Lines01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_Lines02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_up/Particle System/TableEffectTips_up_Lines02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
 
	} 
}
