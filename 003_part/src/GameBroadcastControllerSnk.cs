using GameMain;
using QualeZo;
#region Using directives
using UnityEngine;
#endregion

/// <summary>
/// 广播控制器（实现广播广播同步）
/// </summary>
public class GameBroadcastControllerSnk : GameBroadcastController
{
}
