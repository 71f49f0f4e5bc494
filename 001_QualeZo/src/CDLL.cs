using UnityEngine;

namespace QualeZo
{
    /// <summary>
    /// QualeZo 程序集的标记类，启动器加载 QualeZo.bytes 后按名字取它
    /// </summary>
    public class CDLL
    {
    }

    /// <summary>
    /// 启动器加载 QualeZo.bytes 后挂到入口对象上，报告框架已载入
    /// </summary>
    public class QualezoTestMono : MonoBehaviour
    {
        void Start()
        {
            Debug.Log("QualeZo loaded: " + GetType().Assembly.FullName);
        }
    }
}
