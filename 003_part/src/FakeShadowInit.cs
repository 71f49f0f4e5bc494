/*
 * Init only stores the root and calls an empty init, so nothing is attached; getObject and
 * getAsset are never called.
 */
using UnityEngine;

// 注意，这个类是自动生成的，不要修改
public class FakeShadowInit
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

    private Object getAsset(string name)
    {
        return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
    }

    private void init()
    {
    }
}
