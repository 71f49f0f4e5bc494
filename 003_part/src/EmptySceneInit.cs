/*
 * Runs its own empty init for the scene first, then creates an EmptySceneEventInit for the same
 * scene and initializes it. The scene setup therefore always runs before the event setup.
 */
using UnityEngine;
using GameMain;

// 注意，这个类是自动生成的，不要修改
public class EmptySceneInit
{
    private UnityEngine.SceneManagement.Scene mScene;

    public void Init(UnityEngine.SceneManagement.Scene scene)
    {
        mScene = scene;
        init();;
        EmptySceneEventInit emptySceneEventInit = new EmptySceneEventInit();
        emptySceneEventInit.Init(mScene);
    }

    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }

    private Object getAsset(string name)
    {
        return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
    }

    private void init()
    {
    }
}
