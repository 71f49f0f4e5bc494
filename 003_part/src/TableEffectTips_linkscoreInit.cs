/*
 * Prepares the instantiated TableEffectTips_linkscore effect: Init keeps the given root and runs
 * init, which attaches an enabled AutoRemoveOnAniEnd to the TableEffectTips_linkscore node. It
 * then reassigns shaders on nine particle renderers beneath it. Nodes are resolved with
 * GameUtils.getObject by paths relative to the stored root, and shaders are fetched from
 * ResourceManager by asset path. The root is the only state and is set before any lookup.
 */
using GameMain;
using UnityEngine;

public class TableEffectTips_linkscoreInit
{
    /// <summary>
    /// Root for every path in init; set only by Init.
    /// </summary>
    private GameObject mObject;
    /// <summary>
    /// Sole public entry. Repeated calls on the same root stack another AutoRemoveOnAniEnd, since
    /// AddComponent adds without checking.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        init();
    }

    /// <summary>
    /// Child paths name nodes with the TableEffectTips_up_ prefix under the
    /// TableEffectTips_linkscore node and are passed through unchanged, so each string has to name
    /// the node as it appears in the hierarchy.
    /// </summary>
    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }
    private UnityEngine.Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }
    private void init()
    {


        // Enabled immediately, so the component is active as soon as Init returns.
        getObject("TableEffectTips_linkscore").AddComponent<AutoRemoveOnAniEnd>().enabled = true;

        // Reading materials yields per-renderer instances, so only this renderer's materials
        // change. The renderer needs two material slots, because index 1 is written next and a
        // shorter array would throw and stop init. A non-Shader asset at the path throws
        // InvalidCastException.
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        // The only UV_Flow child here; the other eight use Add. Nine children give eighteen
        // assignments, each with its own ResourceManager lookup.
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_Lines01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_Lines01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        
        // The pairs are independent: reordering them changes nothing but which ones stay unset if
        // an earlier line throws.
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_Lines02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_linkscore/Particle System/TableEffectTips_up_Lines02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

    }
}
