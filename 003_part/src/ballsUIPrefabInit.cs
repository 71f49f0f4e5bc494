/*
 * Attaches an enabled BallUIController to the "ballsUIPrefab" object under the given root as soon
 * as Init is called. No fields are set, so the controller starts with its own defaults.
 */
using UnityEngine;

// 注意，这个类是自动生成的，不要修改
public class ballsUIPrefabInit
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
        getObject("ballsUIPrefab").AddComponent<BallUIController>().enabled = true;
    }
}
