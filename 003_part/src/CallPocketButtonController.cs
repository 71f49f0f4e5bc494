/*
 * Handles a click on one pocket's call button. It writes the called pocket into shared GameManager
 * state that the shot logic reads, shows the marker sprite for whoever is shooting, and hides
 * every call button through the cue controller. It then reports the call. The stored id is
 * 1-based, while the index that is sent and recorded is 0-based.
 */
using UnityEngine;
using GameMain;
using QualeZo;

/// <summary>
/// 袋口上的叫袋按钮（Table/Pots/pot*/CallPocket，六个）：要叫袋时球杆把它们显示出来（callPocket），
/// 出杆的一方点一个就叫了这个袋：记下袋号（和袋口的 tag "Pot" + 袋号对应），袋口显示叫袋标记，按钮收起，
/// 联网对局告诉对手，真人和 AI 对局录进录像。
/// </summary>
public class CallPocketButtonController : MonoBehaviour
{
    /// <summary>这个袋口的叫袋标记（CalledPocket）</summary>
    public GameObject calledPocket;
    /// <summary>自己叫的袋的标记</summary>
    public Sprite selfSurePocket;
    /// <summary>对手叫的袋的标记</summary>
    public Sprite oppentSurePocket;
    /// <summary>袋号 1..6，顺序是上右、上中、上左、下左、下中、下右</summary>
    public int potNumber;
    public bool CanClick;
    /// <summary>引导时按钮上的提示</summary>
    public Transform guideTrn;

    /// <summary>白球上的球杆（它在 Awake 里登记到 GameManager）</summary>
    private CueController cueController
    {
        get { return GameManager.Instance.cueController as CueController; }
    }

    /// <summary>
    /// 点这个袋。单机对局里轮到 2 号玩家（对手）时标记用对手的图。
    /// 发给服务器、录进录像的是 0 起的袋序（calledPockets 的下标），和收到的 game_call_pot_syn_toc 一样。
    /// </summary>
    void OnMouseUp()
    {
        // Ignored unless the button is enabled and this machine holds the current shot.
        if (!CanClick || !cueController.isServer)
        {
            return;
        }
        GameManager.Instance.calledPocket = true;
        GameManager.Instance.calledPocketID = potNumber;
        cueController.hidePocketButtons();
        calledPocket.SetActive(true);
        // Offline two-player games show the opponent's sprite during seat 2's turn.
        bool opponent = GameManager.Instance.offlineMode && GameManager.Instance.offlinePlayerTurn == 2;
        calledPocket.GetComponent<SpriteRenderer>().sprite = opponent ? oppentSurePocket : selfSurePocket;
        guideTrn.gameObject.SetActive(false);

        if (!GameManager.Instance.offlineMode)
        {
            game_call_pot_syn_tos send = new game_call_pot_syn_tos();
            // Example: pot 3 sends index 2, which the receiving CueController maps back to
            // calledPocketID 3.
            send.Status = potNumber - 1;
            NetService.Instance.Send(send, true);
        }
        // PVP and AI games also record the call for playback.
        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            game_call_pot_syn_toc msg = new game_call_pot_syn_toc();
            msg.Status = potNumber - 1;
            Singleton<PlayBackData>.Instance.AddMsg(msg, "game_call_pot_syn_toc");
        }
    }
}
