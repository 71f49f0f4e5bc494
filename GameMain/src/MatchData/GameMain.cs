/*
 * Switches Unity scenes for the table. Every scene name gets the SceneFlag suffix before
 * ResourceManager loads it, and leaving the table means loading the empty scene. Each hall entry
 * point only logs which hall was asked for and then leaves the table the same way, so all five end
 * in the same scene.
 */
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 场景切换：进入桌台场景、离开桌台回到大厅的各个界面。
    /// 场景在资源包里，名字带 SceneFlag 后缀（TableInit 按同样的名字认场景）。
    /// 大厅（闯关选关、教学、无尽、福利、商店）不在这个工程里：回到它们就是离开桌台场景，换成空场景。
    /// </summary>
    public static class GameMain
    {
        /// <summary>
        /// Appended to every scene name here; "GameScene" is loaded as "GameScene_@tmp".
        /// </summary>
        public const string SceneFlag = "_@tmp";

        /// <summary>根 UI 画布（GameMainInit.InitRootCanvas 创建）</summary>
        public static GameObject uiroot
        {
            get { return GameMainInit.Instance.RootCanvas; }
        }

        /// <summary>载入桌台场景，如 "GameScene"</summary>
        public static void LoadInGameScene(string sceneName)
        {
            ResourceManager.Instance.loadScene(sceneName + SceneFlag);
        }

        /// <summary>离开桌台场景，换成空场景</summary>
        public static void UnLoadGameScene()
        {
            ResourceManager.Instance.loadScene("EmptyScene" + SceneFlag);
        }

        public static void LoadInPveScene()
        {
            LoadInHall("pve");
        }

        public static void LoadInTeachScene()
        {
            LoadInHall("teach");
        }

        public static void LoadInInfiniteScene()
        {
            LoadInHall("infinite");
        }

        public static void LoadInWealfareScene()
        {
            LoadInHall("welfare");
        }

        public static void LoadInShopScene()
        {
            LoadInHall("shop");
        }

        /// <summary>
        /// The hall name is used only in the log line.
        /// </summary>
        static void LoadInHall(string hall)
        {
            Log.Info("GameMain: back to the " + hall + " hall");
            UnLoadGameScene();
        }
    }
}
