/*
 * Sets up an instantiated TableEffectTips_two effect. Init keeps the root GameObject, and init
 * resolves node paths under it through getObject. An enabled AutoRemoveOnAniEnd is added to the
 * TableEffectTips_two node first. Then eleven ParticleSystemRenderer nodes under "Particle
 * System", all named with the TET_two_ prefix, get new shaders on material slots 0 and 1, loaded
 * by asset path from ResourceManager.
 */
using UnityEngine;
using System;
using GameMain;

/// <summary>
/// This is a plain C# class rather than a MonoBehaviour, so Unity never calls it. It acts only when
/// a caller constructs it and calls Init.
/// </summary>
public class TableEffectTips_twoInit {


	/// <summary>
	/// Root of the instantiated hierarchy. It is null until Init assigns it, and getObject depends
	/// on it.
	/// </summary>
	private GameObject mObject;

       // Use this for initialization
	public void Init(GameObject oj){
		// It is assigned before init because every lookup in init is relative to this root. A
		// second Init call runs the whole sequence again, including AddComponent.
		mObject = oj;
		init ();
	}

	/// <summary>
	/// Path lookup relative to mObject through GameUtils.getObject. Every renderer path in init
	/// begins with "TableEffectTips_two/Particle System/".
	/// </summary>
	private GameObject getObject(string name )
	{
		return GameUtils.getObject(mObject, name);
	}

	/// <summary>
	/// Wraps ResourceManager.Instance.getAsset and returns the untyped UnityEngine.Object, which
	/// the caller has to cast to the expected type.
	/// </summary>
	private UnityEngine.Object getAsset(string name)
	{
		return ResourceManager.Instance.getAsset(name);
	}

	/// <summary>
	/// It runs straight through without checks. Indexing materials[1] needs each listed renderer to
	/// hold at least two materials, and an exception from any lookup, cast or index stops every
	/// line after it.
	/// </summary>
	private void init()
	{ 
		// The root node gets the component before the shaders are changed. Below, 11 renderers × 2
		// slots give 22 assignments: TET_two_saoguang and TET_two_baofa use UV_Flow.shader, and
		// the other 9 use Add.shader. Renderer.materials hands out per-renderer material
		// instances, so only this object's copies change. The shader is requested from
		// ResourceManager again for every line.
		getObject("TableEffectTips_two").AddComponent<AutoRemoveOnAniEnd>().enabled = true; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_Rainbows").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_Rainbows").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_Lines").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_Lines").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_yanhua_bao").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_yanhua_bao").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_saoguang").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_saoguang").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_baofa").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_baofa").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_yanhua_bao02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_yanhua_bao02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_xiantiao").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_xiantiao").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_xiantiao02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_xiantiao02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi_jw").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi_jw").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi_jw02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_two/Particle System/TET_two_lizi_jw02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
 
	} 
}
