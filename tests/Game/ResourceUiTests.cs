/*
 * Checks the game's UI layer against the engine. ResourceManager turns asset paths into objects
 * and scenes, and UIManager opens panels and pop-ups under a root and runs their button callbacks.
 * Each test starts from the shared singleton or a fresh root, makes the calls in the order the
 * game would, then asserts on the resulting objects, names and callback output.
 */
using GameMain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class ResourceUiTests
    {
        [Fact]
        public void AssetsAreBlanksOfTheTypeTheirExtensionNamesAndTheSamePathGivesTheSameObject()
        {
            ResourceManager res = ResourceManager.Instance;
            // Both ways of reaching the manager must give the one instance.
            Assert.Same(res, Singleton<ResourceManager>.Instance);
            // The extension decides the expected type. The two .png paths differ only by folder:
            // the atlas folder gives a Sprite, while Sprites/Edit gives a Texture2D.
            Assert.IsType<Shader>(res.getAsset("Assets/UI/Shader/All/Add.shader"));
            Assert.IsType<Font>(res.getAsset("Assets/UI/Common/fonts/AGENCYB.TTF"));
            Assert.IsType<PhysicMaterial>(res.getAsset("Assets/UI/8Ball/Materials/BallMaterial.physicMaterial"));
            Assert.IsType<GameObject>(res.getAsset("Assets/UI/8Ball/Prefabs/Game/Ball_@tmp.prefab"));
            Assert.IsType<Sprite>(res.getAsset("Assets/UI/8Ball/atlas/extra/ballUISpot.png"));
            Assert.IsType<Texture2D>(res.getAsset("Assets/UI/8Ball/Sprites/Edit/Balls/ballTexture1.png"));
            // Repeated loads of one path, the default font and one atlas sprite must each return
            // the same object, not a new one per call.
            Assert.Same(res.getAsset("Assets/UI/Shader/All/Add.shader"), res.getAsset("Assets/UI/Shader/All/Add.shader"));
            Assert.Same(res.GetFont().GetFont(), res.GetFont("common/fonts/simhei.font").GetFont());
            Assert.Same(res.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.base_common), res.getSpriteFromAtlas("ui_btn_green_n", CommonAtlasID.base_common));
        }

        [Fact]
        public void LoadSceneLoadsABundleSceneSoSceneLoadedFiresWithItsName()
        {
            Engine.Reset();
            string loaded = null;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded = scene.name;
            SceneManager.sceneLoaded += onLoaded;
            // The bundle is initialised before loadScene, and the name is checked only after one
            // Engine.Step, so the load need not finish inside the call.
            ResourceManager.Instance.InitAssetBundle();
            ResourceManager.Instance.loadScene("GameScene_@tmp");
            Engine.Step();
            // The handler comes off before the assertion, so a failure does not leave it attached
            // for later tests.
            SceneManager.sceneLoaded -= onLoaded;
            Assert.Equal("GameScene_@tmp", loaded);
        }

        [Fact]
        public void PanelsShowAndHideAndThePopsButtonsRunTheirCallbacks()
        {
            Engine.Reset();
            GameObject root = new GameObject("UIRoot", typeof(Canvas));
            UIManager ui = new UIManager();
            ui.SetRoot(root.transform);
            ui.ShowPanel(PanelID.PANEL_ID_TIPPOP, "球运动过程中不可退出");
            ui.ShowPanel(PanelID.PANEL_RULE);
            Assert.True(ui.IsShowPanel(PanelID.PANEL_ID_TIPPOP));
            // The shown panel is a child of the root named after its PanelID, so SetRoot decides
            // where panels go.
            Assert.True(root.transform.Find("PANEL_ID_TIPPOP").gameObject.activeSelf);
            // HideAllWithOut hides every shown panel except the one given, here leaving PANEL_RULE
            // up.
            ui.HideAllWithOut(PanelID.PANEL_RULE);
            Assert.False(ui.IsShowPanel(PanelID.PANEL_ID_TIPPOP));
            Assert.True(ui.IsShowPanel(PanelID.PANEL_RULE));
            ui.HidePanel(PanelID.PANEL_RULE);
            Assert.False(ui.IsShowPanel(PanelID.PANEL_RULE));

            string got = "";
            // The fifth string labels BtnCancel, as the check below shows. The vertical pop below
            // is given no cancel callback.
            ui.ShowOkCancelPopCallback(() => got += "ok", () => got += "cancel", "当前网络状态不好", "退 出", "重 播", "提示");
            ui.ShowVerticalOkCancelPopCallback(() => got += "leave", null, "您有对局正在继续，如果离开就算认输哦！");
            Assert.Equal(2, ui.getPopTypeCount());
            Transform vertical = root.transform.Find("VerticalOkCancelPop");
            // Buttons are clicked in the reverse of opening order, and got reads "leavecancel", so
            // callbacks follow click order. Each click also closes its pop, taking the count from
            // 2 back to 0.
            vertical.Find("BtnOk").GetComponent<Button>().OnPointerClick(null);
            Transform pop = root.transform.Find("OkCancelPop");
            Assert.Equal("重 播", pop.Find("BtnCancel/Text").GetComponent<Text>().text);
            pop.Find("BtnCancel").GetComponent<Button>().OnPointerClick(null);
            Assert.Equal("leavecancel", got);
            Assert.Equal(0, ui.getPopTypeCount());
        }
    }
}
