/*
 * Extension-method forms of Util.FindTransform and Util.GetChildComponent, which pass the root and
 * name through unchanged.
 */
using QualeZo;
using UnityEngine;

/// <summary>
/// Util 的查找函数，写成 Transform 的扩展方法
/// </summary>
public static class UtilExtensions
{
    public static Transform FindTransform(this Transform root, string name)
    {
        return Util.FindTransform(root, name);
    }

    public static T GetChildComponent<T>(this Transform root, string name) where T : Component
    {
        return Util.GetChildComponent<T>(root, name);
    }
}
