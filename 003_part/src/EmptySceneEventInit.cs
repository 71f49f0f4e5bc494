/*
 * Stores the scene so getObject can search it, then runs an empty init, so Init changes nothing in
 * the scene.
 */
using UnityEngine;
using GameMain;

// 注意，这个类是自动生成的，不要修改
public class EmptySceneEventInit
{
    private UnityEngine.SceneManagement.Scene mScene;

    public void Init(UnityEngine.SceneManagement.Scene scene)
    {
        mScene = scene;
        init();;
    }

    private GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }

    private void init()
    {
    }
}
