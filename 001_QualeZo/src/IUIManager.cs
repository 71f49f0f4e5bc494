/*
 * Contract for a panel manager. It is configured with panel info keyed by integer id and shows and
 * hides panels by integer id, but finds panels by string id.
 */
using System.Collections.Generic;

namespace QualeZo
{
    public interface IUIManager
    {
        void SetConfig(Dictionary<int, PanelInfo> dicInfo);
        bool IsShowPanel(string id);
        T FindPanel<T>(string panelId) where T : UIPanelBase;

        void ShowPanel(int panelId, params object[] data);

        /// <summary>
        /// 隐藏面板，但是不销毁游戏对象
        /// </summary>
        /// <param name="panelId">面板id</param>
        /// <param name="callback">回调</param>
        void HidePanel(int panelId, System.Action callback);

        UIPanelBase LoadingPanel(string panelId);
    }
}
