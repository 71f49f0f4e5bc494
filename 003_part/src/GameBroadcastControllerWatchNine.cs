/*
 * Watch-mode nine-variant controller: effect sync does nothing, and returnLinkID maps myLink to a
 * code and then lets the TargetID 9 win check overwrite it.
 */
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 广播控制器（实现广播广播同步）
/// </summary>
public class GameBroadcastControllerWatchNine : GameBroadcastControllerNine
{
    public override void DispatchEventEffectSyn(int effectType, int effectID, string poteName = "")
    {
    }
    public override int returnLinkID()
    {
        int idLink = 0;
        if (GameManager.Instance.myLink == 2)
        {
            idLink = 10;
        }
        if (GameManager.Instance.myLink == 3)
        {
            idLink = 11;
        }
        if (GameManager.Instance.myLink == 4)
        {
            idLink = 12;
        }
        if (GameManager.Instance.myLink == 5)
        {
            idLink = 13;
        }
        if (GameManager.Instance.myLink == 6)
        {
            idLink = 14;
        }
        if (GameManager.Instance.myLink == 7)
        {
            idLink = 15;
        }
        if (GameManager.Instance.myLink == 8)
        {
            idLink = 17;
        }
        // This applies only when the local player won: it gives 45 if HasChangeOppenerate is false
        // and 46 if it is true. For example, myLink 8 first gives 17, which becomes 46 after a win
        // with the flag set. Without a win the myLink code stands, and IsGetGoldNine is not
        // touched here.
        if (Singleton<TableDataNine>.Instance.TargetID == 9)
        {
            if (GameManager.Instance.iWon && !GameManager.Instance.HasChangeOppenerate)
            {
                idLink = 45;
            }
            else if (GameManager.Instance.iWon && GameManager.Instance.HasChangeOppenerate)
            {
                idLink = 46;
            }
        }
        return idLink;
    }
}
