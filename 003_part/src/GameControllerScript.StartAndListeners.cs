/*
 * Sets up the start of a match for the game controller. It hides or repositions UI for the current
 * mode and device, shows an opening tip, plays the start sound, and builds or resets the table and
 * turn clocks. One subscribes the OnEvent handler to a long list of EventEngine ids, including the
 * shared mOtherHandledEvents array, and the other unsubscribes that same set. The two listener
 * methods should be called in pairs so the handler is not left attached after the controller is
 * torn down.
 */
using UnityEngine;
using System;
using QualeZo;
using DG.Tweening;
using GameMain;
using ScoreType = GameMain.ScoreType;
using EventID = GameMain.EventID;
using ResoucePath = GameMain.ResoucePath;
using ResouceType = GameMain.ResouceType;
using UnityEngine.UI;

public partial class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// 隐藏UI
    /// </summary>
    private void hideUI()
    {
        // HideAllWithOut keeps only the GameHelp panel open. GameMenuJub is then hidden explicitly
        // by name.
        Singleton<UIManager>.Instance.HideAllWithOut(PanelID.GameHelp);
        Singleton<UIManager>.Instance.HidePanel(PanelID.GameMenuJub);
        // The score panel appears only when no guide is running, infinite mode is on, and the
        // infinite score is positive. A score of 0 or below shows nothing.
        if (!Singleton<GuideManager>.Instance.IsGuide && GameManager.Instance.InfiniteMode && GameManager.Instance.InfiniteScore > 0)
        {
            // The message text reads "You have earned N points", with the score concatenated into
            // the middle. For example, a score of 120 gives 您已获得120分.
            Singleton<UIManager>.Instance.ShowPanel(PanelID.gameGold, new object[] { "您已获得" + GameManager.Instance.InfiniteScore + "分" });
        }
    }

    /// <summary>
    /// Chooses the opening warning tip by seat role: id 4 for the room owner and id 5 for everyone
    /// else, both with the same true and 3 arguments. Replays show no tip in either branch.
    /// </summary>
    private void showStartTips()
    {
        if (GameManager.Instance.roomOwner)
        {
            if (!GameManager.Instance.isReplay)
                GameBroadcastController.Instance.AddWarnTip(true, 4, 3);
        }
        else
        {
            if (!GameManager.Instance.isReplay)
                GameBroadcastController.Instance.AddWarnTip(true, 5, 3);
        }
    }

    /// <summary>
    /// Empty by default. Derived controllers can override it to set their start-of-game target,
    /// using isSelf to tell which side is acting.
    /// </summary>
    protected virtual void setTargetOnStart(bool isSelf) { }

    /// <summary>
    /// Lays out the in-game HUD for the current mode. It slides the top bar in, places the menu,
    /// chat, cue-change, spin and fine-aim controls, and adjusts for iPad screens.
    /// </summary>
    private void _showUIAnim()
    {
        hideMenu(false);
        bool isIpad=false;
        // Lower-casing and trimming the device model lets the prefix test match regardless of case
        // or surrounding spaces. For example, a model string such as "iPad8,1" becomes "ipad8,1"
        // and counts as an iPad.
        string deviceName=SystemInfo.deviceModel.ToLower().Trim();
        if(deviceName.StartsWith("ipad")){
            isIpad=true;
        }
        // Each UI lookup chains GameObject.Find("UICanvas") with a path Find and GetComponent. A
        // missing object anywhere in the chain throws instead of being skipped, unlike the
        // null-checked buttons further down.
        RectTransform time = GameObject.Find("UICanvas").transform.Find("UpUIAnim").GetComponent<RectTransform>();
        // The bar is first put above its resting place at y = 100, then tweened down over 0.5
        // seconds with DOTween. It ends at y = -115 on an iPad and at y = -50 on other devices.
        time.anchoredPosition3D = new Vector3(0, 100f, 0);
        if(isIpad)
        {
            time.DOAnchorPosY(-115f, 0.5f);
        }else{
            time.DOAnchorPosY(-50f, 0.5f);
        }
         RectTransform menu = GameObject.Find("UICanvas").transform.Find("UIRect/BtnMenu").GetComponent<RectTransform>();
        // In any AI, PVE-AI or PVP mode the menu button sits 20 units lower (y -58) than in other
        // modes (y -38).
        if (GameManager.Instance.pveAIMode || GameManager.Instance.AIMode || GameManager.Instance.PVPMode)
        {
            menu.anchoredPosition3D = new Vector3(78, -58f, 0);
        }
        else
        {
            menu.anchoredPosition3D = new Vector3(78f, -38, 0);
        }

        RectTransform chat = GameObject.Find("UICanvas").transform.Find("BtnChat").GetComponent<RectTransform>();
        if (GameManager.Instance.PreviewMode)
        {
            chat.anchoredPosition3D = new Vector3(304f, -351f, 0);
        }
        else
        {
            chat.anchoredPosition3D = new Vector3(304, -351, 0);
        }

        //球杆换头
        GameObject btnChangeCue = GameObject.Find("BtnChangeCue");
        // GameObject.Find returns null when the object is absent or inactive, so these world-space
        // buttons are only moved when they exist.
        if (btnChangeCue != null)
        {
            if (GameManager.Instance.PreviewMode) //预览模式下，预览按钮取代换头按钮
            {
                // In preview mode, x = -100 puts the cue-change button far to the left of every
                // other position set here.
                btnChangeCue.transform.position = new Vector3(-100, -3.3f, -9);
            }
            else
            {
                btnChangeCue.transform.position = new Vector3(3.82f, 4f, -9);
            }
        }
        //玩家陀螺仪
        GameObject cueSpin = GameObject.Find("BtnCueSpin");
        if (cueSpin != null) {
            // The spin control gets one fixed world position in every mode.
            cueSpin.transform.position = new Vector3(3.98f, -5.57f, -9f);     
        }

        //精准方向面板
        GameObject CueDirectionAdjust = GameObject.Find("TrimFixGui");
        if (CueDirectionAdjust != null)
        {
            // The fine-direction panel is parked at x = -100 and then activated, so it exists and
            // is active while sitting far from the play area.
            CueDirectionAdjust.transform.position = new Vector3(-100, 0.02f, -7);
            CueDirectionAdjust.gameObject.SetActive(true);
        }
    }

    private void _ShowScrollMsg()
    {

    }

    private void _playStartAudio()
    {
        // Plays the match-start sound effect once, through the shared AudioManager.
        AudioManager.PlayEffect(SoundID.times360);
    }

    /// <summary>
    /// 注册事件侦听
    /// </summary>
    protected virtual void _registerEventListener()
    {
        // Every subscription passes the same OnEvent method group. Delegates built from the same
        // instance method compare equal in C#, which lets _removeEventListener detach them with
        // matching calls.
        Singleton<EventEngine>.Instance.AddEventListener(EventID.REALTIME_CUE_POS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_CUE_POS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.REALTIME_CUE_SPACE, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.STAND_UP, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_ENTER_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_OFFLINE, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.GAME_INSIDE_UPDATE, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.TABLE_VALUE_UPDATE_UI, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_USE_PROP_UI, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_USE_PROP, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_USE_PROP, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_USE_PROP_RESULT, OnEvent);

        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_USEPROP_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_FOLLOWGAME_PROP, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_INFINITE_WORD_BUBBLE, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PROP_TICKET, OnEvent);
        
        Singleton<EventEngine>.Instance.AddEventListener(EventID.LeaveGame, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.PLAYER_STATE_UPDATE, OnEvent);

        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_SERVER_GAME_READY, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_BET_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PLAYERDATE_RESULT, OnEvent);

        // The PVE battle-win event is registered here and removed in the list below.
        Singleton<EventEngine>.Instance.AddEventListener(PVEScriptEventID.NET_MSG_PVE_BATTLE_WIN, OnEvent);

        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_POOLED_READY, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_FOLLOWGAME_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.GP_PAY_SUCCESS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PROP_USE_FINISH, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_ROOM_GM, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.Game_TIPS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.UNPAUSE_IOS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_RECHARGE_SUCCESS, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PKP_PET_FAIL, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PKP_PET_HASHIT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.BIG_FILE_DOWNLOAD_COMPLETE, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PROP_TICKET_PREVIEW, OnEvent);

        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_INFINITE_GIFT_START, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_DESKTOP_GOLD_BROADCAST, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_GOLD_OVER, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_BROADCAST_GET_CUPSCORE, OnEvent);        
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_BROADCAST_GAME_ROUND_START, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_PVP_GIVE_GIFT, OnEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_ORONMYOJI_USE_SKILL, OnEvent);
        //刚弹出是散开球局监听
        Singleton<EventEngine>.Instance.AddEventListener(EventID.NET_MSG_CENTERBALL_DISPERSE, OnEvent);
        // mOtherHandledEvents is a static readonly array read by both this method and
        // _removeEventListener. An id added to that array is therefore subscribed and unsubscribed
        // without touching either method.
        foreach (EventID id in mOtherHandledEvents)
        {
            Singleton<EventEngine>.Instance.AddEventListener(id, OnEvent);
        }
    }

    /// <summary>
    /// OnEvent 处理、上面没有注册的事件：对手行为和断线关闭，闯关进球、同步、星级、道具和背包，关注消息
    /// </summary>
    static readonly EventID[] mOtherHandledEvents =
    {
        EventID.ROOM_BEHAVIOR, EventID.CLOSE_DISCONNECT_SUCCESS,
        EventID.EVENT_GAME_BALL_IN, EventID.EVENT_GAME_HIT_STAR_UPDATE, EventID.EVEVT_GAME_PVE_SYNC_INFO,
        EventID.EVENT_GAME_PVE_SYNC_CONDITION, EventID.EVENT_GESTURE_TIME_OVER, EventID.EVENT_INFINITE_HISTORY_REFRESH_SCORE,
        EventID.USE_TOOLS, EventID.EVENT_USE_GATEWAY_TOOL, EventID.EVENT_BAG_UPDATE,
        EventID.COMM_CHECK_FOLLOWING, EventID.COMM_CHECK_FOLLOWER, EventID.COMM_NEW_FOLLOWER_NOTIFY,
    };

    /// <summary>
    /// 删除事件侦听
    /// </summary>
    protected virtual void _removeEventListener()
    {
        // Unsubscribes every id that _registerEventListener adds, in the same order, together with
        // the shared array. Overrides of either method should keep both lists matched, or OnEvent
        // may fire on a torn-down controller.
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_CENTERBALL_START, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.REALTIME_CUE_POS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_CUE_POS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.REALTIME_CUE_SPACE, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.STAND_UP, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_ENTER_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_OFFLINE, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.GAME_INSIDE_UPDATE, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.TABLE_VALUE_UPDATE_UI, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_USE_PROP_UI, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_USE_PROP, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_USE_PROP, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_USE_PROP_RESULT, OnEvent);

        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_USEPROP_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_FOLLOWGAME_PROP, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_INFINITE_WORD_BUBBLE, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PROP_TICKET, OnEvent);
        
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.LeaveGame, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.PLAYER_STATE_UPDATE, OnEvent);

        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_SERVER_GAME_READY, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_BET_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PLAYERDATE_RESULT, OnEvent);

        Singleton<EventEngine>.Instance.RemoveEventListener(PVEScriptEventID.NET_MSG_PVE_BATTLE_WIN, OnEvent);
        
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_POOLED_READY, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_FOLLOWGAME_RESULT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.GP_PAY_SUCCESS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PROP_USE_FINISH, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_ROOM_GM, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.Game_TIPS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.UNPAUSE_IOS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_RECHARGE_SUCCESS, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PKP_PET_FAIL, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PKP_PET_HASHIT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.BIG_FILE_DOWNLOAD_COMPLETE, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PROP_TICKET_PREVIEW, OnEvent);
        
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_INFINITE_GIFT_START, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_DESKTOP_GOLD_BROADCAST, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_GOLD_OVER, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_BROADCAST_GET_CUPSCORE, OnEvent);        
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_BROADCAST_GAME_ROUND_START, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_PVP_GIVE_GIFT, OnEvent);
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_ORONMYOJI_USE_SKILL, OnEvent);
        //刚弹出是散开球局监听
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.NET_MSG_CENTERBALL_DISPERSE, OnEvent);
        foreach (EventID id in mOtherHandledEvents)
        {
            Singleton<EventEngine>.Instance.RemoveEventListener(id, OnEvent);
        }
    }

    /// <summary>
    /// 隐藏桌子上的文字信息
    /// </summary>
    private void hideTableMsg()
    {
        // Cancels any pending Invoke of this method by name, so a scheduled auto-hide does not run
        // again after a manual hide.
        CancelInvoke("hideTableMsg");
        // Each table message shrinks to scale 0 over 0.3 seconds and is deactivated only in
        // OnComplete. Deactivating it first would cut the animation off.
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() =>
        {
            // The transform is looked up again inside the callback rather than captured, so the
            // path must still resolve when the tween finishes.
            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").gameObject.SetActive(false);
        });
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() =>
        {
            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 隐藏桌子上的文字信息
    /// </summary>
    public void hideFollowMsg()
    {
        // Like hideTableMsg, this clears a pending timed call first, but it hides the follow
        // messages immediately without a tween.
        CancelInvoke("hideFollowMsg");
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/Follow1Msg1").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/Follow1Msg2").gameObject.SetActive(false);
        // Player 2 has two follow message objects (Follow1Msg2 and FollowMsg2), while player 1 has
        // one, so three objects are hidden.
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/FollowMsg2").gameObject.SetActive(false);
    }

    protected virtual void updateTable(int tableId)
    {
        // The new table arrives through the createTable callback, so the replacement and placement
        // below happen whenever ResourceManager calls back.
        Singleton<ResourceManager>.Instance.createTable(tableId, delegate(GameObject table)
        {
            // Unity's bool conversion treats destroyed objects as false. This check skips the swap
            // when the new table is missing or the controller has already been destroyed.
            if (table && transform)
            {
                if (tableDefault)
                {
                    // The previous table is destroyed before the reference is replaced, so only
                    // one table object stays in the scene.
                    Destroy(tableDefault);
                }
                tableDefault = table;
            }
            // If no new table was produced, the existing tableDefault, if any, is still
            // repositioned and activated.
            if (tableDefault)
            {
                tableDefault.transform.position = new Vector3(-0.65f, 0, -0.08f);//朝左
                // The table is turned 90 degrees about z and reset to unit scale on every update,
                // so any earlier transform changes are discarded.
                tableDefault.transform.rotation = Quaternion.Euler(0, 0, 90);
                tableDefault.transform.localScale = Vector3.one;
                tableDefault.SetActive(true);
            }
        });
    }


    void UpdataAward()
    {

    }

    /// <summary>
    /// Rebuilds the turn clock for a replay from TableData. The operator's seat decides which clock
    /// image is current and which side offlinePlayerTurn names.
    /// </summary>
    protected virtual void resetReplay()
    {
        if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
        {
            // 1 denotes the local player's side and 2 the other seat, both for currentImage and
            // for offlinePlayerTurn.
            currentImage = 1;
            // The fill is time left over the full turn time. For example, 15 left of a 30-second
            // turn gives a half-filled ring when the values are floating point. Image.fillAmount
            // is clamped by Unity to the range 0 to 1.
            imageClock1.fillAmount = Singleton<TableData>.Instance.LeftTime /GameManager.Instance.playerTime;
            GameManager.Instance.offlinePlayerTurn = 1;
        }
        else
        {
            currentImage = 2;
            imageClock2.fillAmount = Singleton<TableData>.Instance.LeftTime / GameManager.Instance.playerTime;
            GameManager.Instance.offlinePlayerTurn = 2;
        }
    }

    /// <summary>
    /// Configures the scene for the standard table layout. It hides the snk and nine-ball markers
    /// and the snk bubble, enables the regular table collider instead of the SNK one, and resets
    /// the cue hand and white-ball limit area.
    /// </summary>
    protected virtual void setGameTypeUI()
    {
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/snk2").gameObject.SetActive(false);

        // GameObject.Find returns only active objects. These lookups therefore rely on Table,
        // Table/table and Table/table_SNK_collider2 being active when this runs, or they throw.
        Transform table = GameObject.Find("Table").transform;
        table.localPosition = new Vector3(0, 0, -0.08f);
        table.transform.rotation = Quaternion.Euler(0, 0, 90);

        GameObject.Find("Table/table").SetActive(true);
        GameObject.Find("Table/table_SNK_collider2").SetActive(false);

        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/snk1").gameObject.SetActive(false);
        // The bubble reference is stored in snkScoreMessage before hiding, so other code can show
        // it later without searching again.
        snkScoreMessage = QualeZo.Util.FindTransform(uiCanvas, "SnkMessageBubble").gameObject;
        snkScoreMessage.SetActive(false);

        // GameUtils.ShadowPosZ is a static value, so the shadow depth set here applies to
        // everything that reads it afterwards.
        GameUtils.ShadowPosZ = -0.075f;

        // Moves the ball-in-hand marker to the eight-ball white-ball start point. Only x and y
        // change; its current z depth is kept.
        cueControllerScript.ballHand.transform.position = new Vector3(GameUtils.WhiteBallInitPosEight.x, GameUtils.WhiteBallInitPosEight.y, cueControllerScript.ballHand.transform.position.z);
        // The white-ball limit area switches to the EightBallLimite sprite, then gets a 0.95 scale
        // and a fixed local position to fit this table.
        cueControllerScript.whiteBallLimits.GetComponent<SpriteRenderer>().sprite = cueControllerScript.EightBallLimite;
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localScale = new Vector3(0.95f, 0.95f, 1);
        cueControllerScript.whiteBallLimits.GetComponent<Transform>().localPosition = new Vector3(-3.735f, 0, -1.98f);
        // The nine-ball markers for both players are hidden as well, so none of the snk or
        // nine-ball indicators remain visible in this layout.
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player1/nine1").gameObject.SetActive(false);
        QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/nine2").gameObject.SetActive(false);
    }
}
