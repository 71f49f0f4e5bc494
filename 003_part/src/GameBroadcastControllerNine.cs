/*
 * Chooses the link ID for the nine-variant broadcast: a win check runs first and returns early,
 * otherwise GameManager.myLink maps to a fixed code; only returnLinkID is overridden here.
 */
using GameMain;
using QualeZo;
#region Using directives
using UnityEngine;
#endregion

/// <summary>
/// 广播控制器（实现广播广播同步）
/// </summary>
public class GameBroadcastControllerNine : GameBroadcastController
{
    public override int returnLinkID()
    {
        int idLink = 0;
        // On this path myLink is ignored, and IsGetGoldNine is set only when the local seat is the
        // operating seat.
        if (GameManager.Instance.iWon && !GameManager.Instance.HasChangeOppenerate && Singleton<TableDataNine>.Instance.TargetID == 9)
        {
            Log.Info("达成大金条件");
            if (Singleton<TableData>.Instance.getMySeatId() == Singleton<TableData>.Instance.OperateId)
            {
                Singleton<RecordTableData>.Instance.IsGetGoldNine = true;
            }
            return 45;
        }
        // myLink 2 through 7 map to 10 through 15, 8 maps to 17, and any other value such as 1 or
        // 9 returns 0.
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
        return idLink;
    }
}
