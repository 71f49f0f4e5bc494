/*
 * Sets up a scene's entrance view by attaching a GameEntranceController to the main camera and
 * filling its fields with a ball prefab, fifteen ball textures and two scene objects. It then
 * passes the same scene to GameEntranceEventInit, which assigns shaders. Init fixes this order, so
 * the controller is already attached and configured when the shader changes are made.
 */
using GameMain;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEntranceInit
{
    /// <summary>
    /// Stored by Init before anything else runs; both getObject and the GameEntranceEventInit
    /// created in Init work on this scene.
    /// </summary>
    private Scene mScene;

    public void Init(Scene scene)
    {
        mScene = scene;
        init();
         GameEntranceEventInit gameEntranceEventInit = new GameEntranceEventInit();
        gameEntranceEventInit.Init(mScene);
    }

    GameObject getObject(string name)
    {
        return GameUtils.getObject(mScene, name);
    }

     UnityEngine.Object getAsset(string name)
    {
        return ResourceManager.Instance.getAsset(name);
    }


    void init()
    {
        GameEntranceController mGameEntranceController;

        GameObject m_Camera2 = getObject("Camera/Main Camera");
        // When the camera object is active, Unity runs the new component's Awake and OnEnable
        // inside AddComponent, so those callbacks see the fields below still unset; Start runs
        // later, after these assignments.
        mGameEntranceController = m_Camera2.AddComponent<GameEntranceController>();
        mGameEntranceController.ballPrefab = (GameObject)getAsset("Assets/UI/8Ball/Prefabs/Game/Ball_@tmp.prefab");
        // Fifteen slots, filled so that index i holds ballTexture(i+1): index 0 gets ballTexture1
        // and index 14 gets ballTexture15.
        mGameEntranceController.texturesArray = new Texture[15];
        // Each cast to Texture2D throws InvalidCastException if the loaded asset is another type,
        // which stops init before the remaining fields are set.
        mGameEntranceController.texturesArray[0] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture1.png");
        mGameEntranceController.texturesArray[1] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture2.png");
        mGameEntranceController.texturesArray[2] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture3.png");
        mGameEntranceController.texturesArray[3] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture4.png");
        mGameEntranceController.texturesArray[4] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture5.png");
        mGameEntranceController.texturesArray[5] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture6.png");
        mGameEntranceController.texturesArray[6] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture7.png");
        mGameEntranceController.texturesArray[7] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture8.png");
        mGameEntranceController.texturesArray[8] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture9.png");
        mGameEntranceController.texturesArray[9] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture10.png");
        mGameEntranceController.texturesArray[10] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture11.png");
        mGameEntranceController.texturesArray[11] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture12.png");
        mGameEntranceController.texturesArray[12] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture13.png");
        mGameEntranceController.texturesArray[13] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture14.png");
        mGameEntranceController.texturesArray[14] = (Texture2D)getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture15.png");
        // light and table are found in the same stored scene, and the table root here is 300001,
        // the root whose table parts GameEntranceEventInit shades.
        mGameEntranceController.light = getObject("Directional Light");
        mGameEntranceController.table = getObject("300001");
        mGameEntranceController.role1 = null;
        mGameEntranceController.role2 = null;
        mGameEntranceController.enabled = true;
    }
}
