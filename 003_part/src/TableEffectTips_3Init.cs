/*
 * Prepares the third table tip effect under a given root. Init stores the root, and init first
 * adds and enables an AutoRemoveOnAniEnd component on the top node. It then sets shaders on the
 * particle renderers: lizi and glow children use Add, while baofa and saoguang use UV_Flow. Each
 * shader is loaded from the resource manager singleton by its asset path and written into material
 * slots 0 and 1 of the matching renderer.
 */
using UnityEngine;

public class TableEffectTips_3Init  
{

	/// <summary>
	/// Root of the effect. Init assigns it before init runs, and getObject resolves every path from
	/// it.
	/// </summary>
	private GameObject mObject;

	/// <summary>
	/// Calling this again with another root replaces mObject and reruns the setup there. Each call
	/// adds one more AutoRemoveOnAniEnd to that top node.
	/// </summary>
	public void Init(GameObject oj)
	{
		mObject = oj;
		init();
	}

	
	// 根据节点名来获取节点

	private GameObject getObject(string name)
	{
		// Passes mObject and the path to GameUtils.getObject. Each path in init starts with the
		// TableEffectTips_3 node name.
		return GameUtils.getObject(mObject, name);
	}

	
	private Object getAsset(string name)
	{
		// Returns the untyped asset stored under a project path in the GameMain.ResourceManager
		// singleton. Casting it to Shader throws InvalidCastException when the asset has another
		// type.
		return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
	}
	
	private void init()
	{  AutoRemoveOnAniEnd temp5 = getObject("TableEffectTips_3").AddComponent<AutoRemoveOnAniEnd>();
		temp5.enabled = true;
		// Index 1 requires every renderer here to hold at least two materials. With fewer, the
		// indexer throws and the following lines are skipped.
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		// baofa switches to UV_Flow on both slots, while the lizi and glow renderers around it get
		// Add.
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		// saoguang is the final renderer. Like baofa, it takes UV_Flow on both of its slots.
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_3/Particle System/TableEffectTips_3_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
	}
}
