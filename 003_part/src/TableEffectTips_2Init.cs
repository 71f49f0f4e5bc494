/*
 * Prepares the table tip effect under a given root. Init stores the root, and init first adds and
 * enables an AutoRemoveOnAniEnd component on the top node. It then sets shaders on the particle
 * renderers: the lizi and glow children get Add, while baofa and saoguang get UV_Flow. Every
 * shader is loaded from the resource manager singleton by asset path and written into material
 * slots 0 and 1 of its renderer.
 */
using UnityEngine;

public class TableEffectTips_2Init  
{

	/// <summary>
	/// Effect root. Init writes it before init runs, and getObject reads it for every path lookup.
	/// </summary>
	private GameObject mObject;

	/// <summary>
	/// Calling this again with another root replaces mObject and repeats the whole setup on that
	/// hierarchy. Each call also adds one more AutoRemoveOnAniEnd to its top node.
	/// </summary>
	public void Init(GameObject oj)
	{
		mObject = oj;
		init();
	}

	
	// 根据节点名来获取节点

	private GameObject getObject(string name)
	{
		// Hands mObject and the path to GameUtils.getObject. Every path in init begins with the
		// TableEffectTips_2 node name.
		return GameUtils.getObject(mObject, name);
	}

	
	private Object getAsset(string name)
	{
		// Returns the untyped asset for a project path from the GameMain.ResourceManager
		// singleton. A cast of the result to Shader throws InvalidCastException if the asset is
		// another type.
		return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
	}
	
	private void init()
	{  AutoRemoveOnAniEnd temp4 = getObject("TableEffectTips_2").AddComponent<AutoRemoveOnAniEnd>();
		temp4.enabled = true;
		// Writing material index 1 requires each renderer to hold two or more materials. With
		// fewer, the indexer throws and the remaining lines do not run.
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		// baofa gets UV_Flow on both slots, unlike the lizi entries before it and the glow entries
		// after it, which get Add.
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		// saoguang is the last renderer set. Like baofa, it gets UV_Flow on both of its slots.
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
		getObject("TableEffectTips_2/Particle System/TableEffectTips_2_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
	}
}
