using UnityEngine;

namespace QualeZo
{
    /// <summary>
    /// 界面基类：IUIManager 管理的面板都从它派生
    /// </summary>
    public class UIPanelBase : MonoBehaviour
    {
    }

    /// <summary>
    /// 面板配置，IUIManager.SetConfig 按面板 id 收下
    /// </summary>
    public class PanelInfo
    {
    }

    /// <summary>
    /// 加载完成的资源，LoadFinishDelegate 回调时交出
    /// </summary>
    public interface IResource
    {
    }
}
