using UnityEngine;

/// <summary>
/// Identifies which pocketing animation to play and where to attach it.
/// </summary>
public struct PotedAniData
{
    //动画父节点
    public Transform parent;
    //进洞球ID
    public int effectId;
}

/// <summary>
/// A queued tip; param fills the tip's placeholders, and when isForver is set hideTime is
/// presumably ignored.
/// </summary>
public struct ShowMsg
{
    //提示语
    public int id;
    //参数
    public object[] param;
    //持续时间
    public float hideTime;
    //是否持续显示
    public bool isForver;
}
