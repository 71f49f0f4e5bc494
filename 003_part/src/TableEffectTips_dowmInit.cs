/*
 * Prepares the instantiated TableEffectTips_dowm effect: Init stores the root, then init attaches
 * an enabled AutoRemoveOnAniEnd to that node. It then sets shaders on both material slots of two
 * particle renderers: Add for TET_dowm_lizi and Alpha for TET_dowm_yan.
 */
using GameMain;
using UnityEngine;

 

public class TableEffectTips_dowmInit
{
    private GameObject mObject;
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
    private void init()
    {


        getObject("TableEffectTips_dowm").AddComponent<AutoRemoveOnAniEnd>().enabled = true;
 

        getObject("TableEffectTips_dowm/Particle System/TET_dowm_lizi").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_dowm/Particle System/TET_dowm_lizi").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        // This is the only child across these tip effects given Alpha rather than Add or UV_Flow.
        // The renderer needs at least two materials, or index 1 throws.
        getObject("TableEffectTips_dowm/Particle System/TET_dowm_yan").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader");
        getObject("TableEffectTips_dowm/Particle System/TET_dowm_yan").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Alpha.shader");
         

    }
}
