/*
 * Repoints the shaders of the win effect's particle renderers at shader assets loaded through
 * ResourceManager. Init stores the effect's root object and then runs init, which resolves fixed
 * child paths under YouWinMessage_ef and gives the first two materials of each renderer a shader:
 * UV_Flow for the saoguang node, Alpha for lihua, and Add for every other node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameMain;
public class YouWinMessage_efInit
{
    /// <summary>
    /// Root that every child path in init is resolved against; it is set by Init before any lookup
    /// happens.
    /// </summary>
    GameObject mObject;
    public void Init(GameObject oj)
    {
        mObject = oj;
        // Has to run after mObject is assigned, because getObject resolves every path from it.
        init();
    }
    private GameObject getObject(string name)
    {
        // Delegates to GameUtils with the stored root as the starting object.
        return GameUtils.getObject(mObject, name);
    }
    private UnityEngine.Object getAsset(string name)
    {
        // Fetches an asset by its project path; callers cast the result to the type they need.
        return Singleton<ResourceManager>.Instance.getAsset(name);
    }
	/// <summary>
	/// Each line reads Renderer.materials, which in Unity gives this renderer its own material
	/// instances, so the shader change affects only this effect and not the shared material assets.
	/// Index 1 needs the renderer to hold at least two materials, a missing child or renderer
	/// throws, and an asset that is not a Shader becomes null through the as cast.
	/// </summary>
	private void init()
    {
// The sweep-light node uses the UV flow shader on both materials.
getObject("YouWinMessage_ef/Particle System/YouWinEf_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader);
// The particle nodes from here on use the additive shader, except lihua.
getObject("YouWinMessage_ef/Particle System/YouWinEf_lizi").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_lizi").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/YouWinEf_yanhua_bao").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/YouWinEf_yanhua_bao").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
// lihua is the only node given the alpha-blended shader.
getObject("YouWinMessage_ef/Particle System/YouWinEf_lihua").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Alpha.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_lihua").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Alpha.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_lizi_cx").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_lizi_cx").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
// These paths were already set above; assigning the same Add shader again leaves the final state
// unchanged.
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/TET_Perfect_yanhua_bao (1)").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/TET_Perfect_yanhua_bao (1)").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/SubEmitter0").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/TET_Perfect_yanhua_bao (1)").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua/TET_Perfect_yanhua_bao (1)").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[0].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
getObject("YouWinMessage_ef/Particle System/YouWinEf_yanhua").GetComponent<ParticleSystemRenderer>().materials[1].shader = (getAsset("Assets/UI/Shader/All/Add.shader") as Shader);
    }

}
