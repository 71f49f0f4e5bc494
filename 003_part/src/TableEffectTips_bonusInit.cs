/*
 * Prepares an instantiated bonus tip effect: Init stores the given root GameObject and immediately
 * runs init. init attaches an enabled AutoRemoveOnAniEnd to the TableEffectTips_bonus node, then
 * reassigns shaders on the particle renderers beneath it. Each node is found through
 * GameUtils.getObject by a slash-separated path relative to the stored root, and each shader is
 * fetched from ResourceManager by asset path. The root is the only state the class keeps, and it
 * is set before any lookup.
 */
using GameMain;
using UnityEngine;

public class TableEffectTips_bonusInit
{
    /// <summary>
    /// Root passed to Init; every path in init is resolved relative to it.
    /// </summary>
    private GameObject mObject;
    /// <summary>
    /// Only public entry point. Calling it again on the same root adds a second AutoRemoveOnAniEnd,
    /// because AddComponent does not check for an existing one, and it reassigns the same shaders.
    /// </summary>
    public void Init(GameObject oj)
    {
        // Assigned before init runs because getObject reads this field; in the other order, the
        // first lookup would see an unset root.
        mObject = oj;
        init();
    }

    /// <summary>
    /// Every path passed in starts with TableEffectTips_bonus, so the lookup relies on that node
    /// sitting where GameUtils.getObject searches from mObject.
    /// </summary>
    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    } 
    private UnityEngine.Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }
    /// <summary>
    /// Runs once per Init. It adds one component, then gives 11 particle children shaders on
    /// material slots 0 and 1, which makes 22 assignments and 22 ResourceManager lookups; 9
    /// children use Add and 2 use UV_Flow.
    /// </summary>
    private void init()
    {
        // The component is added with enabled set to true, so it is active as soon as Init
        // returns.
        getObject("TableEffectTips_bonus").AddComponent<AutoRemoveOnAniEnd>().enabled = true;

        // Reading materials on a Renderer yields per-renderer material instances, so the shader
        // change affects this particle system only and not the shared material asset. The renderer
        // needs at least two materials, since index 1 is written next; fewer would throw and skip
        // every later step. An asset of another type at this path throws InvalidCastException,
        // while a null result is assigned as is.
        getObject("TableEffectTips_bonus/Particle System/TET_two_Rainbows").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_Rainbows").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_Lines").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_Lines").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_yanhua_bao").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_yanhua_bao").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        // This child and TET_two_baofa get UV_Flow on both slots; every other child in this effect
        // gets Add.
        getObject("TableEffectTips_bonus/Particle System/TET_two_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_yanhua_bao02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_yanhua_bao02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_xiantiao").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_xiantiao").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_xiantiao02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_xiantiao02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        // The children are independent, so reordering these pairs changes nothing except which
        // ones stay unset when an earlier line throws.
        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi_jw").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi_jw").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi_jw02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_bonus/Particle System/TET_two_lizi_jw02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

    }
}
