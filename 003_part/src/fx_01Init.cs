/*
 * Adds an enabled AutoRemoveEffect to the "fx_01" object under the root passed to Init. No fields
 * are configured; this is the only work the initializer does.
 */
using UnityEngine;

// 注意，这个类是自动生成的，不要修改
public class fx_01Init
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
        getObject("fx_01").AddComponent<AutoRemoveEffect>().enabled = true;
    }
}
