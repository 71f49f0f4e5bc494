using UnityEngine;

/// <summary>
/// 一颗球的存档：在不在台上、位置、球号。GameUtils.SetBallPos 存进 GameManager.ballsState，回退道具和回放按它摆回。
/// </summary>
public class ballState
{
    public Vector3 positon;
    public bool state;
    public int ballId;
}
