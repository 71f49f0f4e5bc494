/*
 * Sets the shader of the first material on the "Cue_3D_01_Geo_D" MeshRenderer to null as soon as
 * Init is called; getAsset is never used.
 */
using UnityEngine;
using GameMain;

// 注意，这个类是自动生成的，不要修改
public class Cue_3D_01_Geo_DInit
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
        GameObject gameObject = getObject("Cue_3D_01_Geo_D");
        Renderer renderer = gameObject.GetComponent<MeshRenderer>();
        // Renderer.materials returns instances owned by this renderer, so the change stays on this
        // mesh.
        renderer.materials[0].shader = null;
    }
}
