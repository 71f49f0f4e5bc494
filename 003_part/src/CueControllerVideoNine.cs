/*
 * Extends CueControllerWatchNine so that a network read or send error during playback opens a
 * two-button popup. One button resets all game and table data and returns to the home panel, and
 * the other resets game data and replays the full recorded message list. Every other event goes to
 * the base handler.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using GameMain;

public class CueControllerVideoNine : CueControllerWatchNine
{
    protected override void OnEvent(object nEventID, object content)
    {
        EventID eventID = (EventID)nEventID;
        switch (eventID)
        {
            case EventID.NET_READ_ERR:
            case EventID.NET_SEND_ERR:
                {
                    // The first delegate abandons playback completely, while the second keeps the
                    // table as it is and restarts the recorded stream from its first message.
                    UIManager.Instance.ShowOkCancelPopCallback((UIManager.okPopDelegate)delegate
                    {
                        GameManager.Instance.resetAllData();
                        TableData.Instance.resetTable();
                        UIManager.Instance.ShowPanel(PanelID.HomePanel);
                    }, (UIManager.okPopDelegate)delegate
                    {
                        GameManager.Instance.resetAllData();
                        RecordPlayMsgManager.Instance.StartPlayMsg(PlayBackData.Instance.CurTotalRecordMsg.Datas.ToList());
                    }, "当前网络状态不好", "退 出", "重 播", "提示");
                    break;
                }
            default:
                {
                    base.OnEvent(nEventID, content);
                    break;
                }
        }
    }
}
