/*
 * Attaches a CallPocketButtonController to the "CallPocket" object and configures it: no pocket
 * called yet, and two ui-atlas sprites for the own and the opponent confirmation. It also sets
 * potNumber to 1, allows clicking, and points guideTrn at the "guide" child's Transform.
 */
using UnityEngine;
using GameMain;

// 注意，这个类是自动生成的，不要修改
public class CallPocketInit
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
        CallPocketButtonController callPocketButtonController = getObject("CallPocket").AddComponent<CallPocketButtonController>();
        callPocketButtonController.calledPocket = null;
        callPocketButtonController.selfSurePocket = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_dingdai_jf_2", BallAtlasID.ui, null);
        callPocketButtonController.oppentSurePocket = Singleton<ResourceManager>.Instance.getSpriteFromAtlas("ui_dingdai_df_2", BallAtlasID.ui, null);
        callPocketButtonController.potNumber = 1;
        callPocketButtonController.CanClick = true;
        // The path is resolved under the same root as the button, so "guide" must exist below
        // "CallPocket" for this lookup to succeed.
        callPocketButtonController.guideTrn = getObject("CallPocket/guide").GetComponent<Transform>();
        callPocketButtonController.enabled = true;
    }
}
