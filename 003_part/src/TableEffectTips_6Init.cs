/*
 * Replaces the shaders used by the particle renderers of a TableEffectTips_6 effect instance with
 * ones loaded from the resource manager. Init stores the root and calls init straight away, so
 * constructing the class does nothing until Init is called. getObject turns each relative path
 * into a child of that root. init enables an AutoRemoveOnAniEnd component on the effect node. It
 * then writes a shader into material slots 0 and 1 of each listed particle system, choosing
 * UV_Flow.shader for baofa and saoguang and Add.shader elsewhere.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class TableEffectTips_6Init
{
    /// <summary>
    /// The effect root set by Init; every path in init is interpreted relative to this object.
    /// </summary>
    GameObject mObject;

    /// <summary>
    /// Takes the object holding the TableEffectTips_6 hierarchy and finishes setting it up before
    /// returning.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        // Must follow the assignment, since each lookup inside init uses mObject.
        init();
    }

    /// <summary>
    /// Combines the stored root with a relative path through GameUtils.getObject; the result for an
    /// unknown path depends on that helper.
    /// </summary>
    UnityEngine.GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }

    /// <summary>
    /// Fetches an asset by its project path from the ResourceManager singleton without casting it.
    /// </summary>
    UnityEngine.Object getAsset(string name)
    {
        return GameMain.ResourceManager.Instance.getAsset(name);
    }

    void init()
    {
        // Placed ahead of the shader work, so the component remains attached even if init fails
        // partway.
        getObject("TableEffectTips_6").AddComponent<AutoRemoveOnAniEnd>().enabled = true;
        // Accessing Renderer.materials instances the renderer's materials, so this shader change
        // does not touch the shared material asset. If the loaded asset is not a Shader, the as
        // cast assigns null; index 1 requires at least two material slots on the renderer.
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // baofa is one of the two systems that receive UV_Flow.shader, set on both slots.
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // A missing renderer component makes this access throw, and no later lines in init run.
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // saoguang gets UV_Flow.shader as baofa does; as the final pair, it is skipped if anything
        // earlier throws.
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_6/Particle System/TableEffectTips_6_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
    }
}
