/*
 * Configures the "Cue_3D_01_Geo_S" piece. The renderer of a nested particle system gets the UI
 * Particle Add_Distort shader on its first two materials. Then the shader on the piece's own first
 * mesh material is set to null.
 */
using UnityEngine;
using GameMain;

// 注意，这个类是自动生成的，不要修改
public class Cue_3D_01_Geo_SInit
{
    private GameObject mObject;

    public void Init(GameObject oj)
    {
        mObject = oj;
        init();;
    }

    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mObject, name);
    }

    private Object getAsset(string name)
    {
        return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
    }

    private void init()
    {
        GameObject gameObject1 = getObject("Cue_3D_01_Geo_S/GameObject/Particle System/Particle System (8)");
        Renderer renderer1 = gameObject1.GetComponent<ParticleSystemRenderer>();
        // Indexes 0 and 1 are both written, so that ParticleSystemRenderer must have at least two
        // materials; the shader is looked up again for each assignment.
        renderer1.materials[0].shader = Singleton<ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UI Particle Add_Distort.shader") as Shader;
        renderer1.materials[1].shader = Singleton<ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/UI Particle Add_Distort.shader") as Shader;

        GameObject gameObject = getObject("Cue_3D_01_Geo_S");
        Renderer renderer = gameObject.GetComponent<MeshRenderer>();
        renderer.materials[0].shader = null;
    }
}
