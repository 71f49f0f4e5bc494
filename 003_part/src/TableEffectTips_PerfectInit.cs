/*
 * Sets up an instantiated TableEffectTips_Perfect effect. Init stores the root GameObject, and
 * init then resolves every child path against that root through getObject. It first attaches an
 * enabled AutoRemoveOnAniEnd to the TableEffectTips_Perfect node. It then gives material slots 0
 * and 1 of eleven ParticleSystemRenderer nodes under "Particle System" a shader that
 * ResourceManager loads by asset path. Every path must exist under the root, and every shader path
 * must resolve in ResourceManager.
 */
using UnityEngine;
using System;
using GameMain;

/// <summary>
/// This is a plain C# class, not a component, so the caller creates it with new and drives it only
/// through Init. Its only state is the root reference.
/// </summary>
public class TableEffectTips_PerfectInit {


	/// <summary>
	/// Root of the hierarchy that every getObject path is resolved against. Init sets it before
	/// init reads it.
	/// </summary>
	private GameObject mObject;

       // Use this for initialization
	public void Init(GameObject oj){
		// The root is stored before init runs because init reaches every node through it. Calling
		// Init again repeats every step, including another AddComponent on the root node.
		mObject = oj;
		init ();
	}

	/// <summary>
	/// Delegates to GameUtils.getObject with mObject as the root, using a path with "/" separators
	/// such as "TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_glow01".
	/// </summary>
	private GameObject getObject(string name )
	{
		return GameUtils.getObject(mObject, name);
	}

	/// <summary>
	/// Returns ResourceManager's asset for a path as a base UnityEngine.Object, so callers must
	/// cast it, as init does with (Shader).
	/// </summary>
	private UnityEngine.Object getAsset(string name)
	{
		return ResourceManager.Instance.getAsset(name);
	}

	/// <summary>
	/// The steps run top to bottom with no checks. Each shader line looks up a renderer, reads
	/// Renderer.materials and indexes slot 0 or 1, so each listed renderer needs at least two
	/// materials. An exception at any step stops all later lines.
	/// </summary>
	private void init()
	{ 
		// The component goes on the root node before any shader work. Below, 11 renderers × 2
		// slots give 22 assignments: inglow, baofa01 and saoguang take UV_Flow.shader, and the
		// other 8 take Add.shader. Each yanhua SubEmitter0 child is set before its parent. Reading
		// Renderer.materials gives each renderer its own material instances, so shared material
		// assets stay unchanged. The (Shader) cast throws if the asset at a path is not a Shader.
		getObject("TableEffectTips_Perfect").AddComponent<AutoRemoveOnAniEnd>().enabled = true; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_lizi01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_lizi01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_inglow").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_inglow").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_glow01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_glow01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_baofa01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_baofa01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_saoguang").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_saoguang").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua01/SubEmitter0").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua01/SubEmitter0").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua02/SubEmitter0").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua02/SubEmitter0").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua_bao01").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua_bao01").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua_bao02").GetComponent<ParticleSystemRenderer>())).materials[0].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
		((Renderer)(getObject("TableEffectTips_Perfect/Particle System/TableEffectTips_Perfect_yanhua_bao02").GetComponent<ParticleSystemRenderer>())).materials[1].shader = (Shader)(ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader")) ; 
 
	} 
}
