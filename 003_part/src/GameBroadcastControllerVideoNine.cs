/*
 * Video nine-variant controller: effect sync does nothing, and returnLinkID maps myLink first and
 * lets the win check overwrite the result afterwards.
 */
using GameMain;
using QualeZo;
using UnityEngine;

/// <summary>
/// 广播控制器（实现广播广播同步）
/// </summary>
public class GameBroadcastControllerVideoNine : GameBroadcastControllerNine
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
        // Unlike the parent, this check runs last, replaces the myLink result and never sets
        // IsGetGoldNine; for example, myLink 3 with a qualifying win gives 45 rather than 11.
        if (Singleton<TableDataNine>.Instance.TargetID == 9)
        {
            if (GameManager.Instance.iWon && !GameManager.Instance.HasChangeOppenerate)
            {
                idLink = 45;
            }
        }
        return idLink;
    }
}
