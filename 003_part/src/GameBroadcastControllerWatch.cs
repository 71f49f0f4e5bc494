/*
 * Watch-mode broadcast controller whose DispatchEventEffectSyn override is empty, so effect-sync
 * calls do nothing.
 */
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 广播控制器（实现广播广播同步）
/// </summary>
public class GameBroadcastControllerWatch : GameBroadcastController
{
    public override void DispatchEventEffectSyn(int effectType, int effectID, string poteName = "")
    {
    }
}
