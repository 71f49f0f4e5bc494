/*
 * Prepares the "Ball_PhysicsScene" object under the given root. It adds a
 * PhysicsSceneBallController3 with isWhite false and its sprite, both line renderers and its scene
 * controller set to null. It then replaces the first material's shader with the shared BallShader
 * asset.
 */
using UnityEngine;

// 注意，这个类是自动生成的，不要修改
public class Ball_PhysicsSceneInit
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
        PhysicsSceneBallController3 physicsSceneBallController3 = getObject("Ball_PhysicsScene").AddComponent<PhysicsSceneBallController3>();
        // None of these references is assigned later in this class; they stay null until some
        // other code sets them.
        physicsSceneBallController3.sprite = null;
        physicsSceneBallController3.isWhite = false;
        physicsSceneBallController3.lineRenderer2 = null;
        physicsSceneBallController3.lineRenderer3 = null;
        physicsSceneBallController3.physicsSceneController = null;
        physicsSceneBallController3.enabled = true;
        getObject("Ball_PhysicsScene").GetComponent<MeshRenderer>().materials[0].shader = Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/BallShader.shader") as Shader;
    }
}
