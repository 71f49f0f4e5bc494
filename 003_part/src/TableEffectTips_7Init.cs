/*
 * Assigns new shaders to the particle renderers of a TableEffectTips_7 effect, loading them
 * through the resource manager. Init saves the root and runs init immediately, which completes the
 * setup in a single call. Paths in init are resolved under that root by getObject. init turns on
 * an AutoRemoveOnAniEnd component at the effect node. It then sets slots 0 and 1 of each particle
 * system's materials, with UV_Flow.shader for baofa and saoguang and Add.shader for every other
 * listed system.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class TableEffectTips_7Init
{
    /// <summary>
    /// Root object supplied to Init; getObject resolves every relative path from here.
    /// </summary>
    GameObject mObject;

    /// <summary>
    /// Expects an object containing the TableEffectTips_7 child hierarchy and applies all shader
    /// changes before it returns.
    /// </summary>
    public void Init(GameObject oj)
    {
        mObject = oj;
        // Comes after the field is set, because init needs mObject for every lookup.
        init();
    }

    /// <summary>
    /// Resolves a path under the stored root by calling GameUtils.getObject, which decides how an
    /// unknown path is handled.
    /// </summary>
    UnityEngine.GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }

    /// <summary>
    /// Returns the ResourceManager singleton's asset for a project path, still as a base
    /// UnityEngine.Object.
    /// </summary>
    UnityEngine.Object getAsset(string name)
    {
        return GameMain.ResourceManager.Instance.getAsset(name);
    }

    void init()
    {
        // The component is added before any shader lookup, so a later exception does not prevent
        // it from being attached.
        getObject("TableEffectTips_7").AddComponent<AutoRemoveOnAniEnd>().enabled = true;
        // Renderer.materials gives this renderer private material instances, so the shader swap
        // stays local to this particle system. The as cast assigns null for an asset that is not a
        // Shader, and slot 1 needs at least two materials on the renderer.
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_lizi03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // UV_Flow.shader goes into both slots here, while the lizi and glow systems use
        // Add.shader.
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow03").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow03").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // If the named object has no ParticleSystemRenderer, this access throws and the rest of
        // init does not run.
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow04").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow04").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow05").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_glow05").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader") as Shader;
        // saoguang receives UV_Flow.shader like baofa; these last two assignments run only if
        // every earlier line succeeded.
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_saoguang").GetComponent<ParticleSystemRenderer>().materials[0].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
        getObject("TableEffectTips_7/Particle System/TableEffectTips_7_saoguang").GetComponent<ParticleSystemRenderer>().materials[1].shader = GameMain.ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader") as Shader;
    }
}
