/*
 * Rebinds the shaders of the particle renderers inside a TableEffectTips_5 effect to shaders
 * fetched from the resource manager. Init records the root object and immediately calls init,
 * which does all the work in one synchronous pass. Every lookup goes through getObject, which
 * resolves paths relative to that root. init enables an AutoRemoveOnAniEnd component on the effect
 * node first. It then assigns material slots 0 and 1 of each particle system by path:
 * UV_Flow.shader for baofa and saoguang, and Add.shader for the others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class TableEffectTips_5Init
{
    /// <summary>
    /// Holds the object passed to Init; getObject reads it on every call, so it must be set before
    /// any lookup.
    /// </summary>
    GameObject mObject;

    /// <summary>
    /// Public entry point; the object passed in must contain the child paths named in init.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        // Ordered after the assignment because init resolves every path through mObject.
        init();
    }

    /// <summary>
    /// Delegates to GameUtils.getObject with the stored root, so init can use paths relative to it.
    /// </summary>
    UnityEngine.GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }

    /// <summary>
    /// Returns the asset stored under a project path in the ResourceManager singleton, typed as
    /// UnityEngine.Object.
    /// </summary>
    UnityEngine.Object getAsset(string name)
    {
        return GameMain.ResourceManager.Instance.getAsset(name);
    }

    void init()
    {
        // The component is attached first, so it stays on the effect even if a later shader
        // assignment throws.
        getObject("TableEffectTips_5").AddComponent<AutoRemoveOnAniEnd>().enabled = true;
        // Renderer.materials yields per-renderer material instances, so replacing the shader
        // changes only this particle system. A non-Shader asset becomes null through the as cast,
        // and slot 1 exists only if the renderer has two or more materials.
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // This system is given UV_Flow.shader in both slots, unlike the Add.shader systems around
        // it.
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_2_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // A missing ParticleSystemRenderer makes the materials access throw, which stops init
        // before the remaining systems.
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // Last pair in the pass: saoguang, like baofa, is given UV_Flow.shader.
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_5/Particle System/TableEffectTips_5_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
    }
}
