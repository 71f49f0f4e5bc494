/*
 * Sets up shaders for the shot power effect under a given root. Init stores the root, then init
 * visits seven named particle children: glow01 to glow05, fire and lizi. For each child's renderer
 * it assigns the Add shader to material slots 0 and 1, loading the shader from the
 * GameMain.ResourceManager singleton by its project path.
 */
using UnityEngine;

public class ShotPower_efInit  
{

	/// <summary>
	/// Root of the effect. Init writes it before init runs, and every path lookup reads it.
	/// </summary>
	private GameObject mObject;

	public void Init(GameObject oj)
	{
		mObject = oj;
		init();
	}

	
	// 根据节点名来获取节点

	private GameObject getObject(string name)
	{
		// Passes mObject and the path to GameUtils.getObject. Every path used in init begins with
		// the ShotPower_ef node name.
		return GameUtils.getObject(mObject, name);
	}

	
	private Object getAsset(string name)
	{
		// Returns the untyped asset stored under a project path in the resource manager singleton.
		// If a caller casts the result to Shader and the asset is another type, the cast throws
		// InvalidCastException.
		return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
	}
	
	private void init()
	{
		// Each pair of lines writes slots 0 and 1, so every listed renderer must hold at least two
		// materials. If it holds fewer, the indexer throws and the lines after it do not run. The
		// same shader path is fetched again for each write.
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_fire").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_fire").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_lizi").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
		getObject("ShotPower_ef/Particle System/ShotPower_ef_lizi").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
	 	getObject("ShotPower_ef/Particle System").GetComponent<ParticleSystemRenderer>().materials[1].shader = null;
	}
}
