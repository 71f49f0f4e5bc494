/*
 * Swaps the shaders on the particle renderers of a TableEffectTips_4 effect instance for shaders
 * loaded through the game's resource manager. Init stores the root object and then runs init at
 * once, so there is no separate setup call. Every path in init is resolved through getObject
 * relative to that stored root. init first attaches and enables an AutoRemoveOnAniEnd component on
 * the effect node. It then sets material slots 0 and 1 of each named particle system, using
 * UV_Flow.shader for the baofa and saoguang systems and Add.shader for the rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class TableEffectTips_4Init
{
    /// <summary>
    /// Root that every relative path is resolved against; only Init assigns it, so getObject and
    /// init depend on Init having run first.
    /// </summary>
    GameObject mObject;

    /// <summary>
    /// The caller passes an object under which the TableEffectTips_4 paths resolve; all the work is
    /// done synchronously inside this call.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        // Runs after the field is assigned because every lookup in init reads mObject.
        init();
    }

    /// <summary>
    /// Passes the stored root and a slash-separated relative path to GameUtils.getObject, which
    /// decides what a missing path yields.
    /// </summary>
    UnityEngine.GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }

    /// <summary>
    /// Looks an asset up by project path on the ResourceManager singleton; callers cast the result
    /// to the type they need.
    /// </summary>
    UnityEngine.Object getAsset(string name)
    {
        return GameMain.ResourceManager.Instance.getAsset(name);
    }

    void init()
    {
        // Added before the shader swaps, so the component is attached even if a later lookup
        // throws and ends init early.
        getObject("TableEffectTips_4").AddComponent<AutoRemoveOnAniEnd>().enabled = true;
        // Reading Renderer.materials gives this renderer its own material instances, so the new
        // shader affects only this particle system and not the shared material asset. The as cast
        // leaves the shader null if the loaded asset is not a Shader, and index 1 needs a renderer
        // with at least two material slots.
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // baofa takes UV_Flow.shader instead of Add.shader, and both of its slots get it.
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // If an object has no ParticleSystemRenderer, reading materials throws, and every
        // assignment after it in init is skipped.
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // saoguang matches baofa with UV_Flow.shader; because these lines run last, any earlier
        // failure leaves them unset.
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_4/Particle System/TableEffectTips_4_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
    }
}
