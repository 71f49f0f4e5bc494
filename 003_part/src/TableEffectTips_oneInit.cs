/*
 * Prepares the instantiated TableEffectTips_one effect: Init stores the root and runs init, which
 * attaches an enabled AutoRemoveOnAniEnd to the TableEffectTips_one node. It then sets shaders,
 * loaded from ResourceManager by path, on both material slots of seven particle renderers below
 * that node. Nodes are located with GameUtils.getObject by paths relative to the stored root.
 */
using GameMain;
using UnityEngine;

public class TableEffectTips_oneInit
{
    /// <summary>
    /// Root that init's paths are resolved against; assigned in Init before init runs.
    /// </summary>
    private GameObject mObject;
    /// <summary>
    /// Entry point; a second call on the same root adds another AutoRemoveOnAniEnd.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        init();
    }

    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }
    private UnityEngine.Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }
    /// <summary>
    /// Seven children times two slots gives fourteen shader assignments; TET_one_baofa gets UV_Flow
    /// and the other six get Add.
    /// </summary>
    private void init()
    {


        getObject("TableEffectTips_one").AddComponent<AutoRemoveOnAniEnd>().enabled = true;

        // materials returns this renderer's own instances, so shared material assets keep their
        // shaders. A renderer with fewer than two materials throws on index 1, and the remaining
        // children stay unchanged. A non-Shader asset at the path throws InvalidCastException.
        getObject("TableEffectTips_one/Particle System/TET_one_Rainbows").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_Rainbows").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_Lines").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_Lines").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_xiantiao").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_xiantiao").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_xiantiao02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_xiantiao02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_lizi_jw").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_lizi_jw").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_one/Particle System/TET_one_lizi_jw02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_one/Particle System/TET_one_lizi_jw02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

    }
}
