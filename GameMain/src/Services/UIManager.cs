/*
 * Builds panels and OK/Cancel pop-ups under the root canvas given to SetRoot, using
 * ResourceManager.createPrefab for each one. Panels are created on first use, cached by name and
 * reused, and a destroyed panel is rebuilt the next time it is needed. Each pop-up is a new object
 * counted in a list until one of its buttons closes it. SetRoot must be called before any panel or
 * pop-up is created, because SetParent(null) would leave them at the scene root instead of under
 * the canvas.
 */
using System;
using System.Collections.Generic;
using QualeZo;
using UnityEngine;
using UnityEngine.UI;

namespace GameMain
{
    /// <summary>
    /// 界面管理：面板是根画布下的对象，以面板 id 的名字命名，带一个 UIPanelBase，显示即激活。
    /// 面板的美术不在工程里，每个面板是空白占位。
    /// 确定/取消弹窗也是根画布下的占位对象：子对象 Text（内容）、Title（标题）、
    /// BtnOk、BtnCancel（按钮，各自的子对象 Text 是按钮文字）；点按钮先关掉弹窗，再调对应的回调。
    /// </summary>
    public class UIManager : IUIManager
    {
        public delegate void okPopDelegate();

        public static UIManager Instance
        {
            get { return Singleton<UIManager>.Instance; }
        }

        /// <summary>
        /// Stays null until SetRoot is called.
        /// </summary>
        Transform mRoot;
        Dictionary<int, PanelInfo> mConfig = new Dictionary<int, PanelInfo>();
        /// <summary>
        /// Keyed by panel name, and int ids go through PanelName, so the string, int and PanelID
        /// overloads all share the same entries.
        /// </summary>
        readonly Dictionary<string, UIPanelBase> mPanels = new Dictionary<string, UIPanelBase>();
        /// <summary>
        /// Pop-ups that are open, in the order they were created.
        /// </summary>
        readonly List<GameObject> mPops = new List<GameObject>();

        /// <summary>交来根画布（GameMainInit.InitRootCanvas 创建的 UIRoot），面板都建在它下面</summary>
        public void SetRoot(Transform root)
        {
            mRoot = root;
        }

        public void SetConfig(Dictionary<int, PanelInfo> dicInfo)
        {
            mConfig = dicInfo;
        }

        /// <summary>面板的名字：面板 id 的名字</summary>
        static string PanelName(int panelId)
        {
            // An int that matches no PanelID member gives its digits, for example 999 gives "999"
            // and so the prefab path "common/prefab/panel/999.prefab".
            return ((PanelID)panelId).ToString();
        }

        /// <summary>面板，第一次用时在根画布下建好（不显示）</summary>
        public UIPanelBase LoadingPanel(string panelId)
        {
            UIPanelBase panel;
            // Unity's bool conversion is false for a destroyed object, so a destroyed panel is
            // rebuilt and its entry replaced.
            if (!mPanels.TryGetValue(panelId, out panel) || !panel)
            {
                GameObject go = Singleton<ResourceManager>.Instance.createPrefab("common/prefab/panel/" + panelId + ".prefab");
                // The panel is made inactive before parenting, so it stays hidden until ShowPanel
                // activates it.
                go.SetActive(false);
                go.transform.SetParent(mRoot, false);
                panel = go.AddComponent<UIPanelBase>();
                mPanels[panelId] = panel;
            }
            return panel;
        }

        public bool IsShowPanel(string id)
        {
            UIPanelBase panel;
            // activeSelf checks only the panel's own flag, not whether its parents are active.
            return mPanels.TryGetValue(id, out panel) && panel && panel.gameObject.activeSelf;
        }

        public bool IsShowPanel(PanelID id)
        {
            return IsShowPanel(id.ToString());
        }

        public T FindPanel<T>(string panelId) where T : UIPanelBase
        {
            UIPanelBase panel;
            if (mPanels.TryGetValue(panelId, out panel) && panel)
            {
                // Returns null if the panel object has no T component.
                return panel.GetComponent<T>();
            }
            return null;
        }

        /// <summary>显示面板并放到最上层；data 是给面板的内容（提示文字等），记在日志里</summary>
        public void ShowPanel(int panelId, params object[] data)
        {
            UIPanelBase panel = LoadingPanel(PanelName(panelId));
            // The last sibling under the root is drawn above the others.
            panel.transform.SetAsLastSibling();
            panel.gameObject.SetActive(true);
            Log.Info("UIManager: show " + panel.name + " " + string.Join(", ", data));
        }

        public void ShowPanel(PanelID panelId, params object[] data)
        {
            ShowPanel((int)panelId, data);
        }

        /// <summary>隐藏面板，但是不销毁游戏对象；之后调 callback</summary>
        public void HidePanel(int panelId, Action callback)
        {
            UIPanelBase panel;
            // For an unknown or destroyed panel nothing is hidden, but the callback still runs.
            if (mPanels.TryGetValue(PanelName(panelId), out panel) && panel)
            {
                panel.gameObject.SetActive(false);
            }
            if (callback != null)
            {
                callback();
            }
        }

        public void HidePanel(PanelID panelId, Action callback = null)
        {
            HidePanel((int)panelId, callback);
        }

        /// <summary>隐藏 panelId 以外的所有面板</summary>
        public void HideAllWithOut(PanelID panelId)
        {
            foreach (KeyValuePair<string, UIPanelBase> pair in mPanels)
            {
                // Compares by name and skips destroyed entries.
                if (pair.Key != panelId.ToString() && pair.Value)
                {
                    pair.Value.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 确定/取消弹窗。texts：内容、确定按钮文字、取消按钮文字、标题，后三个可省。
        /// </summary>
        public void ShowOkCancelPopCallback(okPopDelegate ok, okPopDelegate cancel, params object[] texts)
        {
            ShowPop("OkCancelPop", ok, cancel, texts);
        }

        /// <summary>竖版的确定/取消弹窗，参数同 ShowOkCancelPopCallback</summary>
        public void ShowVerticalOkCancelPopCallback(okPopDelegate ok, okPopDelegate cancel, params object[] texts)
        {
            ShowPop("VerticalOkCancelPop", ok, cancel, texts);
        }

        /// <summary>开着的弹窗数；有弹窗时球桌不接受点击</summary>
        public int getPopTypeCount()
        {
            return mPops.Count;
        }

        void ShowPop(string popName, okPopDelegate ok, okPopDelegate cancel, object[] texts)
        {
            // Each call makes a new pop-up, so several can be open at once.
            GameObject pop = Singleton<ResourceManager>.Instance.createPrefab("common/prefab/pop/" + popName + ".prefab");
            pop.transform.SetParent(mRoot, false);
            pop.transform.SetAsLastSibling();
            mPops.Add(pop);
            // The texts are read by index: 0 is the content, 3 the title, 1 the OK label and 2 the
            // Cancel label.
            pop.transform.Find("Text").GetComponent<Text>().text = PopText(texts, 0, "");
            pop.transform.Find("Title").GetComponent<Text>().text = PopText(texts, 3, "提示");
            pop.transform.Find("BtnOk/Text").GetComponent<Text>().text = PopText(texts, 1, "确定");
            pop.transform.Find("BtnCancel/Text").GetComponent<Text>().text = PopText(texts, 2, "取消");
            // Each lambda captures its own pop, so a button closes only the pop-up it belongs to.
            pop.transform.Find("BtnOk").GetComponent<Button>().onClick.AddListener(() => ClosePop(pop, ok));
            pop.transform.Find("BtnCancel").GetComponent<Button>().onClick.AddListener(() => ClosePop(pop, cancel));
            Log.Info("UIManager: pop " + string.Join(", ", texts));
        }

        static string PopText(object[] texts, int index, string normal)
        {
            // An index past the end or a null entry gives the default; for example, texts of
            // length 2 leave the Cancel label at "取消" and the title at "提示".
            return index < texts.Length && texts[index] != null ? texts[index].ToString() : normal;
        }

        void ClosePop(GameObject pop, okPopDelegate callback)
        {
            // The pop is removed before the callback runs, so getPopTypeCount inside the callback
            // no longer counts it, and a pop-up the callback opens is counted.
            mPops.Remove(pop);
            UnityEngine.Object.Destroy(pop);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
