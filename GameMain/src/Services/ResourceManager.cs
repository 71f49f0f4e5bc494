/*
 * Loads assets by path and caches each one, so every request for the same path gets the same
 * GameAsset, whose object CreateBlank builds from the file extension. Sprites come from atlas
 * assets whose paths are built from fixed folders and atlas id enums, and the create methods
 * instantiate prefab assets through createPrefab. Scenes are loaded through bundles:
 * InitAssetBundle must run before loadScene, or no scene is found in a bundle and each one goes
 * straight to SceneManager without its bundle's scenes being added to Engine.buildScenes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QualeZo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameMain
{
    /// <summary>
    /// 资源管理：按路径载入资源，同一路径给同一个对象。游戏的美术资源不在工程里，
    /// 每个资源是按扩展名定类型的空白占位（见 CreateBlank）。
    /// 场景在资源包里：包载入时把它的场景登记进引擎，loadScene 才能载入。
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// Reached through Singleton&lt;ResourceManager&gt;, the same way UIManager reaches it.
        /// </summary>
        public static ResourceManager Instance
        {
            get { return Singleton<ResourceManager>.Instance; }
        }

        /// <summary>没指明字体时用的字体</summary>
        const string DefaultFont = "common/fonts/simhei.font";

        /// <summary>精灵名不带图集时所在的图集</summary>
        const string DefaultAtlas = "common/atlas/common.atlas";

        /// <summary>资源包清单：包名 → 包里的场景</summary>
        static readonly Dictionary<string, string[]> mBundleScenes = new Dictionary<string, string[]>
        {
            { "8ball/scene/table.unity3d", new[] { "GameScene_@tmp", "EmptyScene_@tmp" } },
        };

        /// <summary>
        /// Keyed by the exact path string with the default ordinal, case-sensitive comparer, so
        /// "A.png" and "a.png" are two entries; nothing removes an entry.
        /// </summary>
        readonly Dictionary<string, GameAsset> mAssets = new Dictionary<string, GameAsset>();
        /// <summary>
        /// Maps a scene name to its bundle; stays empty until InitAssetBundle runs.
        /// </summary>
        readonly Dictionary<string, string> mSceneBundle = new Dictionary<string, string>();
        /// <summary>
        /// Bundles whose scenes are already in Engine.buildScenes; HashSet.Add returns false on a
        /// repeat, so each bundle's scenes are added only once.
        /// </summary>
        readonly HashSet<string> mLoadedBundles = new HashSet<string>();

        /// <summary>读资源包清单，记下每个场景在哪个包里</summary>
        public void InitAssetBundle()
        {
            foreach (KeyValuePair<string, string[]> bundle in mBundleScenes)
            {
                foreach (string scene in bundle.Value)
                {
                    // If two bundles listed the same scene, the one enumerated last would win;
                    // running this twice only rewrites the same entries.
                    mSceneBundle[scene] = bundle.Key;
                }
            }
        }

        /// <summary>
        /// 载入场景：先载入场景所在的包（把包里的场景登记进引擎），再交给 SceneManager，
        /// 载完时 sceneLoaded 以这个名字触发。不在任何包里的场景原样交给 SceneManager。
        /// </summary>
        public void loadScene(string sceneName)
        {
            string bundle;
            // Add runs only for a scene found in a bundle. For example,
            // loadScene("GameScene_@tmp") adds the table bundle and both of its scenes, and a
            // later loadScene("EmptyScene_@tmp") finds the bundle already in the set and skips the
            // loop.
            if (mSceneBundle.TryGetValue(sceneName, out bundle) && mLoadedBundles.Add(bundle))
            {
                // Registers every scene in the bundle, not only the one asked for.
                foreach (string scene in mBundleScenes[bundle])
                {
                    Engine.buildScenes.Add(scene);
                }
                Log.Info("ResourceManager: bundle " + bundle + " loaded");
            }
            // Runs for every name, including one that is in no bundle.
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>按路径取资源对象，调用者按扩展名转成它的类型</summary>
        public UnityEngine.Object getAsset(string path)
        {
            return GetGameAsset(path).GetAbres();
        }

        GameAsset GetGameAsset(string path)
        {
            GameAsset asset;
            // Only the first request for a path calls CreateBlank. A null result from an unknown
            // extension is cached too, so its error is logged once per path.
            if (!mAssets.TryGetValue(path, out asset))
            {
                asset = new GameAsset(path, CreateBlank(path));
                mAssets[path] = asset;
            }
            return asset;
        }

        /// <summary>
        /// 缺失美术的空白占位，类型由扩展名定：.shader 着色器，.ttf/.font 字体，
        /// .physicMaterial 物理材质，.prefab 预制体，.atlas 图集贴图，.tex 贴图，
        /// .png 在 atlas 目录下是精灵（图集的小图），否则是贴图。
        /// </summary>
        static UnityEngine.Object CreateBlank(string path)
        {
            // For example, "common/fonts/simhei.font" gives "simhei".
            string name = Path.GetFileNameWithoutExtension(path);
            // The extension is lowercased, so ".PNG" matches ".png" and ".physicMaterial" matches
            // the all-lowercase label.
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".shader":
                    return new Shader { name = name };
                case ".ttf":
                case ".font":
                    return new Font { name = name };
                case ".physicmaterial":
                    return new PhysicMaterial { name = name };
                case ".prefab":
                    return PrefabData.Blank(name);
                case ".png":
                    // Searches the whole path for "/atlas/", so "common/atlas/x.png" gives a
                    // Sprite and "common/x.png" gives a texture.
                    if (path.Contains("/atlas/"))
                    {
                        return new Sprite { name = name };
                    }
                    return new Texture2D(0, 0) { name = name };
                case ".atlas":
                case ".tex":
                    return new Texture2D(0, 0) { name = name };
            }
            // Any other extension, or no extension at all, ends up here.
            Log.Error("ResourceManager: unknown asset type " + path);
            return null;
        }

        /// <summary>把资源记到界面的资源表里，界面释放时一起释放</summary>
        static void AddTo(IUIAssetBase uiAsset, IAsset asset)
        {
            // A null uiAsset skips registration, so the asset is not released with any UI.
            if (uiAsset != null)
            {
                uiAsset.AddIAsset(asset);
            }
        }

        Sprite GetAtlasSprite(string atlasPath, string spriteName, IUIAssetBase uiAsset)
        {
            // The atlas goes through the cache, so every sprite taken from one atlas path shares
            // one GameAsset.
            GameAsset atlas = GetGameAsset(atlasPath);
            AddTo(uiAsset, atlas);
            return atlas.GetSprite(spriteName);
        }

        public Sprite getSpriteFromAtlas(string spriteName)
        {
            return GetAtlasSprite(DefaultAtlas, spriteName, null);
        }

        public Sprite getSpriteFromAtlas(string spriteName, BallAtlasID atlasId, IUIAssetBase uiAsset = null)
        {
            // An enum's ToString gives the member name, or its digits if the value has no member,
            // so a member X gives "8ball/atlas/X.atlas".
            return GetAtlasSprite("8ball/atlas/" + atlasId + ".atlas", spriteName, uiAsset);
        }

        public Sprite getSpriteFromAtlas(string spriteName, HallAtlasID atlasId, IUIAssetBase uiAsset = null)
        {
            return GetAtlasSprite("hall/atlas/" + atlasId + ".atlas", spriteName, uiAsset);
        }

        public Sprite getSpriteFromAtlas(string spriteName, CommonAtlasID atlasId, IUIAssetBase uiAsset = null)
        {
            return GetAtlasSprite("common/atlas/" + atlasId + ".atlas", spriteName, uiAsset);
        }

        /// <summary>字体资源，.GetFont() 取字体。这里的载入都是立即的，priority 不改变什么</summary>
        public IGameAsset GetFont(string path, IUIAssetBase uiAsset = null, ELoadPriority priority = ELoadPriority.ELoadPriority_Normal)
        {
            // Returns the same cached asset whatever the priority is.
            GameAsset asset = GetGameAsset(path);
            AddTo(uiAsset, asset);
            return asset;
        }

        public IGameAsset GetFont()
        {
            return GetFont(DefaultFont);
        }

        /// <summary>贴图资源，.GetTexture() 取贴图</summary>
        public IGameAsset GetTexture(string path)
        {
            return GetGameAsset(path);
        }

        /// <summary>竖版头像：把 headIcon 这张头像放到 image 上</summary>
        public void getVerticalHeadSprite(string headIcon, Image image, IUIAssetBase uiAsset = null)
        {
            // image must not be null, because its sprite is assigned directly.
            image.sprite = GetAtlasSprite("common/atlas/head.atlas", headIcon, uiAsset);
        }

        /// <summary>竖版头像框；0 是没有头像框，给 null</summary>
        public Sprite getVerticalHeadFrameSprite(int headFrame)
        {
            if (headFrame == 0)
            {
                return null;
            }
            // For example, 3 gives "headframe_3"; any nonzero value, negative ones included, forms
            // a name.
            return GetAtlasSprite("common/atlas/headframe.atlas", "headframe_" + headFrame, null);
        }

        public Sprite GetItemIcon(Config.Item item)
        {
            // item must not be null, because its Id is read directly.
            return GetItemIcon(item.Id);
        }

        public Sprite GetItemIcon(int itemId)
        {
            // For example, item 1001 gives the sprite "item_1001".
            return GetAtlasSprite("common/atlas/item.atlas", "item_" + itemId, null);
        }

        public Sprite getItemBg(int itemId)
        {
            return GetAtlasSprite("common/atlas/item.atlas", "item_bg_" + itemId, null);
        }

        /// <summary>击球成就的图标</summary>
        public Sprite getGameAch(int effectId)
        {
            return GetAtlasSprite("8ball/atlas/achievement.atlas", "ach_" + effectId, null);
        }

        /// <summary>实例化 path 处的预制体</summary>
        public GameObject createPrefab(string path)
        {
            // The cast throws if the asset at path is not a GameObject.
            GameObject prefab = (GameObject)getAsset(path);
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            // Unity appends "(Clone)" to instantiated names; this line gives the copy the prefab's
            // own name.
            go.name = prefab.name;
            return go;
        }

        /// <summary>球的拖尾特效</summary>
        public GameObject createTrail(string trailName)
        {
            return createPrefab("8ball/prefab/trail/" + trailName + ".prefab");
        }

        /// <summary>
        /// UI 特效：实例化到 parent 下的 localPos 处，按 scale 缩放。
        /// order、canvasName、sortAbove 是相对那个画布的绘制顺序：这里什么都不画，不用它们。
        /// </summary>
        public GameObject GetUIEffect(string effectName, Transform parent, Vector3 localPos = default(Vector3), float scale = 1f, int order = 0, string canvasName = null, bool sortAbove = false)
        {
            GameObject go = createPrefab("common/prefab/effect/" + effectName + ".prefab");
            // Passing false keeps the local transform values, so the position and scale set below
            // are relative to parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;
            go.transform.localScale = Vector3.one * scale;
            return go;
        }

        /// <summary>球桌：创建好后交给 callback</summary>
        public void createTable(int tableId, Action<GameObject> callback)
        {
            // The callback runs synchronously before createTable returns; a null callback throws.
            callback(createPrefab("8ball/prefab/table/table_" + tableId + ".prefab"));
        }

        /// <summary>角色：按 id 和性别创建好后交给 callback</summary>
        public void createRole(int roleId, SEX_TYPE sex, Action<GameObject> callback)
        {
            // The sex value is cast to its number, so MALE with roleId 5 gives "role_1_5".
            callback(createPrefab("common/prefab/role/role_" + (int)sex + "_" + roleId + ".prefab"));
        }

        /// <summary>放掉 GetUIEffect/create 系列创建的对象</summary>
        public void ReleaseGameObject(GameObject go)
        {
            // Unity's Destroy takes effect at the end of the frame, not at once.
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>
    /// 性别：MALE 和 SEX_MALE 两种写法同指男性
    /// </summary>
    public enum SEX_TYPE
    {
        MALE = 1,
        /// <summary>
        /// An alias with the same value as MALE, so either name gives 1 in createRole's path.
        /// </summary>
        SEX_MALE = MALE,
    }
}
