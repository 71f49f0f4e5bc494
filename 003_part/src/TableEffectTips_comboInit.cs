/*
 * Prepares an instantiated combo tip effect: Init stores the root GameObject and runs init. init
 * sets fonts on six UI Text labels under TableEffectTips_combo/UI, attaches a disabled
 * AutoRemoveOnAniEnd to the TableEffectTips_combo node, and reassigns shaders on eight particle
 * renderers. Every node is found by a path relative to the stored root, and fonts and shaders are
 * loaded from ResourceManager by asset path.
 */
using UnityEngine;
using GameMain;
using UnityEngine.UI;

public class TableEffectTips_comboInit
{
    /// <summary>
    /// Root set by Init and read by getObject; the only state the class keeps.
    /// </summary>
    private GameObject mObject;
    /// <summary>
    /// Entry point. The root is stored before init's lookups, which is why the assignment comes
    /// first. A second call adds another AutoRemoveOnAniEnd.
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
    /// <summary>
    /// Used here for the font loads; the shader loads below call ResourceManager.Instance.getAsset
    /// directly, which is the same lookup.
    /// </summary>
    private UnityEngine.Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }
    private void init()
    {
        // Three labels (score_txt, linkScore_txt, base_txt) get AGENCYB and three (Text02,
        // link_txt, Text05) get FZZZHUNHJW. Each node needs a Text component, or the font
        // assignment throws; a non-Font asset at the path throws InvalidCastException at the cast.
        getObject("TableEffectTips_combo/UI/score_txt").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject("TableEffectTips_combo/UI/Text02").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        
          
        getObject("TableEffectTips_combo/UI/linkScore_txt").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/AGENCYB.TTF");
        getObject("TableEffectTips_combo/UI/link_txt").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        getObject("TableEffectTips_combo/UI/Text05").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/FZZZHUNHJW.TTF");
        
          
        getObject("TableEffectTips_combo/UI/base_txt").GetComponent<Text>().font = (Font)getAsset("Assets/UI/Common/fonts/AGENCYB.TTF");
         
        // Unlike the other tip effects, this component is added with enabled false, so its
        // per-frame callbacks run only once enabled is set to true.
        getObject("TableEffectTips_combo").AddComponent<AutoRemoveOnAniEnd>().enabled = false;

        // Reading materials gives this renderer its own material instances, so the shared asset
        // keeps its shader. Slots 0 and 1 both have to exist, or index 1 throws and the remaining
        // children stay unchanged.
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_lizi01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_lizi01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_lizi02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_lizi02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        // baofa and the three saoguang children get UV_Flow; lizi01, lizi02, glow01 and glow02 get
        // Add. Eight children with two slots each yield 16 assignments.
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_baofa").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_baofa").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_glow01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_glow01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_glow02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_glow02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/Add.shader");

        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang01").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang01").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang02").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang02").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

        // The pairs are independent, so reordering them only changes which children are left unset
        // if an earlier line throws.
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang03").GetComponent<ParticleSystemRenderer>().materials[0].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");
        getObject("TableEffectTips_combo/Particle System/TableEffectTips_combo_saoguang03").GetComponent<ParticleSystemRenderer>().materials[1].shader = (Shader)ResourceManager.Instance.getAsset("Assets/UI/Shader/All/UV_Flow.shader");

    }
}
