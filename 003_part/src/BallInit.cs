/*
 * Sets up a ball once: Init stores the root, then init attaches and configures components on the
 * object found as "Ball". It adds a disabled DontGoThroughtThings and a disabled
 * DragBallController. It then picks one shadow-controller subclass and one LockZPosition subclass
 * by switching on GameManager.Instance.GameMode, and fills both with assets loaded through the
 * ResourceManager singleton. Finally it replaces the shader on the ball's first material.
 */
using UnityEngine;

// 注意，这个类是自动生成的，不要修改
public class BallInit
{
    /// <summary>
    /// Root passed to Init; getObject resolves every name relative to it, so it has to be set
    /// before init runs.
    /// </summary>
    private GameObject mObject;

    public void Init(GameObject oj)
    {
        mObject = oj;

        // init runs synchronously, so all components exist and are configured as soon as Init
        // returns.
        init();;
    }

    private GameObject getObject(string name)
    {
        // Lookup is delegated to GameUtils.getObject with mObject as the root, and each call
        // repeats the lookup.
        return GameUtils.getObject(mObject, name);
    }

    /// <summary>
    /// Loads an asset by project path through the ResourceManager singleton; callers cast with as,
    /// so a missing or wrong-typed asset becomes null rather than an exception.
    /// </summary>
    private Object getAsset(string name)
    {
        return Singleton<GameMain.ResourceManager>.Instance.getAsset(name);
    }

    private void init()
    {
        // layerMask value -1 sets all 32 bits and so matches every layer; the component is
        // configured here but left disabled, and nothing in this class enables it.
        DontGoThroughtThings dontGoThroughtThings = getObject("Ball").AddComponent<DontGoThroughtThings>();
        dontGoThroughtThings.sendTriggerMessage = false;
        dontGoThroughtThings.layerMask.value = -1;
        dontGoThroughtThings.skinWidth = 0.1f;
        dontGoThroughtThings.enabled = false;
        // DragBallController is also added disabled and is not enabled anywhere in this class.
        getObject("Ball").AddComponent<DragBallController>().enabled = false;

        // Each of the nine handled modes maps to its own FakeShadowController subclass; the
        // assignments after the chain expect one to have been added, so the mode must be one of
        // these nine.
        FakeShadowController fakeShadowController = null;
        if (GameManager.Instance.GameMode == GameModeType.OnlineMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowController>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.OnlineSnookerMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.OnlineNineMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoNineMode)
        {
            fakeShadowController = getObject("Ball").AddComponent<FakeShadowControllerVideoNine>();
        }
        // AddComponent on an active object runs Awake and OnEnable at once, so those run before
        // prefab and lightCycle are set; Start and Update run later and see both fields filled.
        fakeShadowController.prefab = getAsset("Assets/UI/8Ball/Prefabs/Game/FakeShadow_@tmp.prefab") as GameObject;
        fakeShadowController.lightCycle = getAsset("Assets/UI/8Ball/Prefabs/Game/LightCycle_@tmp.prefab") as GameObject;
        fakeShadowController.enabled = true;

        // The same nine-mode switch, here choosing the LockZPosition subclass; again the mode must
        // be one of the listed values for the settings below to have a target.
        LockZPosition lockZPosition = null;
        if (GameManager.Instance.GameMode == GameModeType.OnlineMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPosition>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.OnlineSnookerMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.OnlineNineMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionWatch>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionWatchSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionWatchNine>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionVideo>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionVideoSnk>();
        }
        else if (GameManager.Instance.GameMode == GameModeType.VideoNineMode)
        {
            lockZPosition = getObject("Ball").AddComponent<LockZPositionVideoNine>();
        }
        // Initial state: ballId 0, poted false with potedNum -1, all three hit counters zero and
        // firstTouchType DEFAULT; the thresholds and offsets below are copied into the component
        // as-is.
        lockZPosition.ballId = 0;
        lockZPosition.poted = false;
        lockZPosition.potedNum = -1;
        lockZPosition.minVelocity = 0.05f;
        lockZPosition.minAngularVelocity = 0.25f;
        // Both the potted and the normal physic material are loaded here; either field is null if
        // its asset cannot be cast to PhysicMaterial.
        lockZPosition.material = getAsset("Assets/UI/8Ball/Materials/BallPotedMaterial.physicMaterial") as PhysicMaterial;
        lockZPosition.origenMaterial = getAsset("Assets/UI/8Ball/Materials/BallMaterial.physicMaterial") as PhysicMaterial;
        lockZPosition.youWonMessage = null;
        lockZPosition.hitAdgeCount = 0;
        lockZPosition.hitOtherBallCount = 0;
        lockZPosition.hitPotsAdgeCount = 0;
        lockZPosition.test = null;
        lockZPosition.firstTouchType = GameManager.E_TOUCH_TYPE.DEFAULT;
        lockZPosition.BonusForceOffset = 1f;
        lockZPosition.BonusHitSound = true;
        lockZPosition.FirstHitForce = false;
        lockZPosition.FirstHitForceOffset = 3f;
        lockZPosition.isWhitePot = false;
        lockZPosition.isSetShow = false;
        lockZPosition.enabled = true;
        // Renderer.materials returns this renderer's own material instances, so changing element
        // 0's shader affects only this ball, not other objects using the same material asset.
        getObject("Ball").GetComponent<MeshRenderer>().materials[0].shader = Singleton<GameMain.ResourceManager>.Instance.getAsset("Assets/UI/Shader/All/BallShader.shader") as Shader;
    }
}
