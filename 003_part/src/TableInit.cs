/*
 * Bridges game-mode events and scene loading: a GameModeChanged event asks ResourceManager to load
 * the game scene, and Unity's sceneLoaded callback builds the initializer matching the loaded
 * scene's name. After the game scene is initialized, GameInitComplete is dispatched through a
 * short Invoke delay; any unexpected scene name is logged as an error.
 */
using GameMain;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class TableInit : MonoBehaviour
{
    /// <summary>
    /// Static so the current game scene's initializer can be reached from other classes; replaced
    /// with a new instance each time the game scene loads.
    /// </summary>
    public static GameSceneInit gameSceneInit;

    private string sceneNameSuffix = "_@tmp";
    private void Awake()
    {
        Singleton<EventEngine>.Instance.AddEventListener(EventID.GameModeChanged, OnEvent);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnEvent(object nEventID, object param)
    {
        if ((EventID)nEventID == EventID.GameModeChanged)
        {
            doEnterScene("GameScene" + sceneNameSuffix);
        }


    }
    void doEnterScene(string sceneName)
    {
        Singleton<GameMain.ResourceManager>.Instance.loadScene(sceneName);

    }


    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {

        if (scene.name == "GameScene" + sceneNameSuffix)
        {

            gameSceneInit = new GameSceneInit();

            gameSceneInit.Init(scene);


            // The 0.01 s delay makes GameInitComplete go out after this sceneLoaded callback
            // returns rather than from inside it.
            Invoke("matchSwitchAnim", 0.01f);

        }
        else if (scene.name == "EmptyScene" + sceneNameSuffix)
        {
            EmptySceneInit emptyScene = new EmptySceneInit();
            emptyScene.Init(scene);
        }
        else
        {
            QualeZo.Log.Error("****场景未初始化**** : " + scene.name);
        }

    }

    void matchSwitchAnim()
    {
        Singleton<EventEngine>.Instance.DispatchEvent(EventID.GameInitComplete, null);
    }


}
