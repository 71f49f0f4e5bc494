/*
 * Holds the game scene's menu and button handlers, PvE obstacle clearing, the heart display and
 * scene teardown for the game controller. Nearly all decisions read or write flags on the shared
 * GameManager.Instance singleton, such as the mode flags, IsClearObstacles and
 * IsCanClickRestartPve. FixedUpdate removes one tapped non-goal ball while the obstacle-clear flag
 * is armed, then sends the ball statuses to the server and dispatches an event. The menu slides
 * with DOTween, and btnCloseMenuMask being active marks it as open. LeaveGame only shows
 * confirmation popups, and each OK callback runs doLeave. doLeave sends the end or quit message
 * for the current mode, changes scene or panel, and resets GameManager data last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;
using Config;
using GameMain;
using QualeZo;
using Google.Protobuf;


public partial class GameControllerScript: MonoBehaviour {

    private void FixedUpdate() {
        if (!GameManager.Instance.pveMode) {
            return;
        }
        if (!Input.GetMouseButton(0)) {
            return;
        }
        if (!GameManager.Instance.IsClearObstacles) {
            return;
        }
        RaycastHit hit;
        // The ray goes from the main camera through the mouse position, and only the nearest
        // collider hit is considered.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
            return;
        }
        GameObject ballGo = hit.collider.gameObject;
        // The white ball is never removable, and the tag must begin with "Ball" for the object to
        // count as a ball.
        if (ballGo.tag == "WhiteBall") {
            return;
        }
        if (ballGo.tag.Substring(0, 4) != "Ball") {
            return;
        }
        Log.Info("FixedUpdate GameController     GetMouseButton   ");
        int ballNum = GameUtils.BallTagNum(ballGo);
        // Goal balls listed in PveGoalBallsID are protected, so tapping one leaves the flag armed
        // and nothing changes.
        for (int i = 0; i < GameManager.Instance.PveGoalBallsID.Count; i++) {
            if (ballNum == GameManager.Instance.PveGoalBallsID[i]) {
                return;
            }
        }
        // Shadow, Z locking and rendering stop at once, while SetActive(false) is deferred 0.1 s
        // through a DOTween sequence, so the object is still active when the positions below are
        // recorded.
        ballGo.GetComponent<FakeShadowController>().HideLightCycleInstance();
        ballGo.GetComponent<LockZPosition>().ballActive = false;
        ballGo.GetComponent<MeshRenderer>().enabled = false;
        Sequence hideSeq = DOTween.Sequence();
        hideSeq.AppendInterval(0.1f);
        hideSeq.AppendCallback(delegate() {
            ballGo.SetActive(false);
        });
        // Disarming here means later FixedUpdate calls return at the third guard until other code
        // sets IsClearObstacles again.
        GameManager.Instance.IsClearObstacles = false;
        // Both position helpers run before the sync message is built from
        // GameManager.Instance.BallStatuses.
        GameUtils.SetBallPos();
        GameUtils.SetReplayBallPos();
        game_pve_sync_ball_pos_tos syncMsg = new game_pve_sync_ball_pos_tos();
        syncMsg.Status.AddRange(GameManager.Instance.BallStatuses);
        NetService.Instance.Send(syncMsg);
        // Contains guards the Remove, so a ball number not in the non-goal list is simply ignored.
        if (GameManager.Instance.PveNotGoalBallsID.Contains(ballNum)) {
            GameManager.Instance.PveNotGoalBallsID.Remove(ballNum);
        }
        // Listeners get -1 as the event argument, not the removed ball's number.
        EventEngine.Instance.DispatchEvent(GameMain.EventID.PVE_OBSTACLE_CLEARED, -1);
    }

    /// <summary>
    /// Stores the second and third star condition types and copies their special parameters into
    /// the GameManager fields that match each type. Ball-id types store special_0 as a string.
    /// Types 4 and 5 also store a pocket id, and type 5 first converts it with
    /// PveSpecialPacket2Normal. Count types parse special_0 with int.Parse, which throws
    /// FormatException on empty or non-numeric text. Types 11 and 12 also store special_1 as the
    /// pocket id. Any other type only sets the type, so the ball, pocket and count fields keep
    /// earlier values. Example: type2 = 5, special2_0 = "7" gives pveCalledBallID2 = "7" and a
    /// converted pocket id.
    /// </summary>
    private void _pveLogicParam(int type2, string special2_0, string special2_1, int type3, string special3_0, string special3_1) {
        GameManager.Instance.pveStarType2 = type2;
        GameManager.Instance.pveStarType3 = type3;

        switch (type2) {
            case 2: case 3: case 6: case 7: case 8: case 9: case 20: case 24:
                GameManager.Instance.pveCalledBallID2 = special2_0;
                break;
            case 4: case 5:
                GameManager.Instance.pveCalledBallID2 = special2_0;
                GameManager.Instance.pveCalledPacketID2 = type2 == 5 ? PveData.Instance.PveSpecialPacket2Normal(special2_1) : special2_1;
                break;
            case 10: case 13: case 14: case 15: case 16: case 19: case 22: case 23:
                GameManager.Instance.pveGoalBallNum2 = int.Parse(special2_0);
                break;
            case 11: case 12:
                GameManager.Instance.pveGoalBallNum2 = int.Parse(special2_0);
                GameManager.Instance.pveCalledPacketID2 = special2_1;
                break;
        }

        // Same mapping as the second star, but it writes the fields ending in 3.
        switch (type3) {
            case 2: case 3: case 6: case 7: case 8: case 9: case 20: case 24:
                GameManager.Instance.pveCalledBallID3 = special3_0;
                break;
            case 4: case 5:
                GameManager.Instance.pveCalledBallID3 = special3_0;
                GameManager.Instance.pveCalledPacketID3 = type3 == 5 ? PveData.Instance.PveSpecialPacket2Normal(special3_1) : special3_1;
                break;
            case 10: case 13: case 14: case 15: case 16: case 19: case 22: case 23:
                GameManager.Instance.pveGoalBallNum3 = int.Parse(special3_0);
                break;
            case 11: case 12:
                GameManager.Instance.pveGoalBallNum3 = int.Parse(special3_0);
                GameManager.Instance.pveCalledPacketID3 = special3_1;
                break;
        }
    }

    /// <summary>
    /// Does nothing outside the game scene, and OnDestroy clears isInGameScene. If the heart
    /// container already has children, they are re-skinned: indexes below heartNum get the full
    /// sprite, and the rest get the empty sprite. Otherwise the hearts are first built from a
    /// template. Example with 3 children and heartNum = 1: child 0 is full, child 1 is empty and
    /// may play the effect, and child 2 is empty.
    /// </summary>
    private void _setInfiniteHeart(int heartNum) {
        if (!GameManager.Instance.isInGameScene) {
            return;
        }
        Transform heartRoot = Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg/heart");
        int childCount = heartRoot.childCount;
        if (childCount > 0) {
            for (int i = 0; i < childCount; i++) {
                Image heartImg = heartRoot.GetChild(i).GetComponent<Image>();
                if (i < heartNum) {
                    heartImg.sprite = heartH;
                } else if (i == heartNum) {
                    // Only the heart at index heartNum, the first empty one, can show the
                    // disappear effect, and only when ShowInfiniteHeartEffect is set.
                    if (GameManager.Instance.ShowInfiniteHeartEffect) {
                        // The effect comes from ResourceManager and is handed back with
                        // ReleaseGameObject after 2 s by a DOTween sequence.
                        GameObject effectGo = ResourceManager.Instance.GetUIEffect("heart_disappear", heartRoot.GetChild(i), Vector3.zero, 1f, 1, "UICanvas", true);
                        Sequence releaseSeq = DOTween.Sequence();
                        releaseSeq.AppendInterval(2f);
                        releaseSeq.AppendCallback(delegate() {
                            ResourceManager.Instance.ReleaseGameObject(effectGo);
                        });
                    }
                    heartImg.sprite = heartL;
                } else {
                    heartImg.sprite = heartL;
                }
            }
            return;
        }

        // First-call path: the template is activated so its clones are active, then deactivated
        // again at the end. heartNum = 2 gives 2 full and 1 empty heart. heartNum <= 0 gives 3
        // empty hearts. Above 3, lostNum is negative, so only heartNum full hearts are created.
        Image heartTemplate = Util.GetChildComponent<Image>(uiCanvas, "UpUIAnim/heart_Img");
        heartTemplate.gameObject.SetActive(true);
        int maxHeart = 3;
        if (heartNum > 0) {
            for (int i = 0; i < heartNum; i++) {
                Image fullHeart = GameUtils.Instantiate<Image>(heartTemplate);
                // Setting transform.parent keeps the world transform, so local position and scale
                // are reset right after.
                fullHeart.transform.parent = heartRoot;
                fullHeart.sprite = heartH;
                fullHeart.transform.localPosition = Vector3.zero;
                fullHeart.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            int lostNum = maxHeart - heartNum;
            for (int i = 0; i < lostNum; i++) {
                Image lostHeart = GameUtils.Instantiate<Image>(heartTemplate);
                lostHeart.transform.parent = heartRoot;
                lostHeart.sprite = heartL;
                lostHeart.transform.localPosition = Vector3.zero;
                lostHeart.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        } else {
            for (int i = 0; i < maxHeart; i++) {
                Image lostHeart = GameUtils.Instantiate<Image>(heartTemplate);
                lostHeart.transform.parent = heartRoot;
                lostHeart.sprite = heartL;
                lostHeart.transform.localPosition = Vector3.zero;
                lostHeart.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        heartTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tears down scene state when the controller is destroyed. It destroys and clears the PvE
    /// image objects, removes red packages, hides panels, unregisters listeners, stops countdown
    /// sounds, restores main music, and kills running sequences.
    /// </summary>
    private void OnDestroy() {
        foreach (GameObject imgGo in GameManager.Instance.PveImgGoList) {
            Destroy(imgGo);
        }
        GameManager.Instance.PveImgGoList.Clear();
        RemoveAllPveRedPackage();
        Log.LogGroup("JaneRo", "OnDestroy");
        // Multi-touch is switched back on for the scenes that follow.
        Input.multiTouchEnabled = true;
        UIManager.Instance.HidePanel(PanelID.PANEL_ID_TIPPOP);
        _removeEventListener();
        AudioManager.StopUIEffect(SoundID.SOUND_ID__COUNTDOWN);
        AudioManager.StopUIEffect(SoundID.SOUND_ID__TIMEOUT_WARN);
        GameManager.Instance.setUICamera(false);
        UIManager.Instance.HidePanel(PanelID.PANEL_ID_CHAT);
        UIManager.Instance.HidePanel(PanelID.PANEL_RULE);
        UIManager.Instance.HidePanel(PanelID.PANEL_ID_SETTING);
        UIManager.Instance.HidePanel(PanelID.PANEL_ID_PLAYERINFO);
        // After this, _setInfiniteHeart returns immediately because isInGameScene is false.
        GameManager.Instance.isInGameScene = false;
        GameManager.Instance.IsClickRestartInScene = false;
        AudioManager.PlayMusic(SoundID.SOUND_ID__MAIN_MUSIC);
        // All listeners for the four voice events are removed, not only this object's.
        EventEngine.Instance.RemoveAllEventListener(GameMain.EventID.VOICE_PLAY_START);
        EventEngine.Instance.RemoveAllEventListener(GameMain.EventID.VOICE_PLAY_END);
        EventEngine.Instance.RemoveAllEventListener(GameMain.EventID.VOICE_RECORD_START);
        EventEngine.Instance.RemoveAllEventListener(GameMain.EventID.VOICE_RECORD_END);
        GameManager.Instance.KillSequence();
        seqOnlineRewardAni.Kill();
    }

// 按钮操作
    public void showGetCashPop()
    {
        // The withdraw panel cannot be opened while a guide is running.
        if (GuideManager.Instance.IsGuide)
        {
            return;
        }
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        UIManager.Instance.ShowPanel(PanelID.PANEL_ID_WITHDRAW, false);
        TPSDK.TPSDK.MobClickAgentEvent("withdraw_show", "1");//统计提现面板打开比例
    }

    //菜单
    public void showMenu() {
        // Acts as a toggle. An active mask means the menu is open, so a second press closes it
        // with a sound through clickHideMenu. Otherwise the panel slides to anchored Y 0 over 0.18
        // s.
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        if (btnCloseMenuMask.activeSelf) {
            clickHideMenu();
            return;
        }
        UIMenuTran.DOAnchorPosY(0, 0.18f);
        btnCloseMenuMask.SetActive(true);

    }

    public void clickHideMenu() {
        hideMenu(true);
    }

    /// <summary>
    /// Hides the BtnMenu button itself, not the sliding menu panel.
    /// </summary>
    public void onlyHideMenu() {
        Util.FindTransform(uiCanvas,"UIRect/BtnMenu").gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides the panel to anchored Y 400 and deactivates the mask that showMenu uses as its open
    /// marker. Only clickHideMenu passes true for the sound. setting, RestartPveGame, LeaveGame and
    /// rulesShow call it silently.
    /// </summary>
    public void hideMenu(bool _playSound = false) {
        btnCloseMenuMask.SetActive(false);
        if (_playSound) {
            AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        }

        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode) {
            UIMenuTran.DOAnchorPosY(400, 0.18f);
        } else {
            UIMenuTran.DOAnchorPosY(400, 0.18f);
        }
    }
//---------------------------------------------------------

    public void showAwardPop() {
    }


    /// <summary>
    /// Skipped in the six modes PVP33, 34, 39, 53, 54 and 55. Otherwise it flips IsCanShowMsg and
    /// sets DisMsg to its old value: if the flag was true, it becomes false and DisMsg is shown.
    /// </summary>
    public void SetMsgShow()
    {
        if (GameManager.Instance.GameMode == GameModeType.GameMode_PVP33
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP34
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP39
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP53
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP54
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP55) {
            return;
        }
        if (GameManager.Instance.IsCanShowMsg)
        {
            GameManager.Instance.IsCanShowMsg = false;
            Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/BtnDisMsg/DisMsg").gameObject.SetActive(true);
        }
        else
        {
            GameManager.Instance.IsCanShowMsg = true;
            Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/BtnDisMsg/DisMsg").gameObject.SetActive(false);
        }
    }

    public void ShowTeachTips() {
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
    }

    //奖金按钮
    public void ClickPveBigAwardIcon() {
    }

    public void ClickPveBonusHow() {
    }
//--------------------------------提币
    public void showCoinBankPop()
    {
        // Opens the extract panel with the button sound, with no guide or mode check.
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        UIManager.Instance.ShowPanel(PanelID.PANEL_ID_EXTRACT);
    }
//--------------------------------------------
// 在线奖励
    private void setOnlineReward() {
    }

    private void setOnlineRewardTime() {
    }

    private void _setOnlineRewardAni(bool isPlay) {
    }

    // 点击在线奖励
    public void showOnlineReward() {
    }
//--------------------------
    public void useSelfTable() {
        // Uses the player's TableID by default, and the seat info's MyTableId replaces it only
        // when the seat info exists and the id is above 0. In pveAIMode the table is applied
        // locally and the table message is hidden. Otherwise a request is sent to the server.
        s_room_seat _selfInfo = TableData.Instance.getSelfInfo();
        int _myTable = PlayerModule.Instance.TableID;

        if (_selfInfo != null) {
            if (_selfInfo.MyTableId > 0) {
                _myTable = _selfInfo.MyTableId;
            }
        }
        if (GameManager.Instance.pveAIMode) {
            TableData.Instance.setUseTable(_myTable);
            updateTable(_myTable);
            hideTableMsg();
        } else {
            game_use_table_req_tos _game = new game_use_table_req_tos();
            _game.TableId = _myTable;
            NetService.Instance.Send(_game);
        }
    }
//--------------------------------------------
    public void setting() {
        hideMenu();
        UIManager.Instance.ShowPanel(PanelID.PANEL_ID_SETTING);
    }
//--------------------------------------------

    //再来一局引导
    public void RestartPveGame() {
        // Blocked while IsCanClickRestartPve is false, with a tip popup. Only pveMode or
        // pveBonusMode continue, so other modes do nothing more.
        if (!GameManager.Instance.IsCanClickRestartPve) {
            UIManager.Instance.ShowPanel(PanelID.PANEL_ID_TIPPOP, "球运动过程中不可重玩");
            hideMenu();
            return;
        }
        if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode) {
        hideMenu();
        cueControllerScript.ReleasePveTryUseCue();

        GameManager.Instance.IsClickRestartInScene = true;
        // Checks property 3 against EACH_GAME_CONSUMES_POWER. If it is short, the power panel
        // opens with the current config and no start request is sent.
        if (CommonFun.ReturnPropertyEnough(3, GameConst.EACH_GAME_CONSUMES_POWER))
        {
            // Bonus mode refreshes the bonus config from the current OrderId, resets pveBonusCue
            // and sends IsTrial = false. The normal branch does not set IsTrial.
            if (GameManager.Instance.pveBonusMode) {
                // In bonus mode, the bonus config is refreshed and a start request is sent.
                PveData.Instance.CurrBonusConfg = TableManager.Instance.GetTableItem<Bonus>((uint)PveData.Instance.CurrConfig.OrderId);
                GameManager.Instance.pveBonusCue = 0;
                game_pve_start_tos _msg = new game_pve_start_tos();
                _msg.Section = PveData.Instance.CurrSection.Id;
                _msg.Level = PveData.Instance.CurrConfig.OrderId;
                _msg.IsTrial = false;
                NetService.Instance.Send(_msg);
            } else {
                game_pve_start_tos _msg = new game_pve_start_tos();
                _msg.Section = PveData.Instance.CurrSection.Id;
                _msg.Level = PveData.Instance.CurrConfig.OrderId;
                NetService.Instance.Send(_msg);

                // The restart analytics event fires once per level and player, only while the
                // current config has 0 stars. The PlayerPrefs key joins "level_restart", OrderId
                // and PlayerId, so OrderId 12 with PlayerId 345 gives "level_restart12345".
                if (PveData.Instance.GetCurCofigStar() == 0 && PlayerPrefs.GetInt("level_restart" + PveData.Instance.CurrConfig.OrderId + PlayerModule.Instance.PlayerId) != 1) {
                    PlayerPrefs.SetInt("level_restart" + PveData.Instance.CurrConfig.OrderId + PlayerModule.Instance.PlayerId, 1);
                    string realLevelId = PveData.Instance.CurrConfig.OrderId.ToString();
                    TPSDK.TPSDK.MobClickAgentEvent("level_restart", realLevelId);//9_结算再来一局:25_9_8
                }
            }
            
        }
        else
        {
            UIManager.Instance.ShowPanel(PanelID.PANEL_PROPERTY_POWER, PveData.Instance.CurrConfig);
        }
        }
    }

//--------------------------------------------
    public void LeaveGame() {
        // Each path only shows a confirmation popup with a null cancel handler, and OK runs
        // doLeave. LuckyMode is checked first and is also blocked while balls are moving.
        hideMenu();
        if (GameManager.Instance.LuckyMode) {
            if (!GameManager.Instance.IsCanClickRestartPve) {
                UIManager.Instance.ShowPanel(PanelID.PANEL_ID_TIPPOP, "球运动过程中不可退出");
                hideMenu();
                return;
            }
            UIManager.okPopDelegate okHandler = delegate () {
                doLeave();
            };            
            UIManager.Instance.ShowOkCancelPopCallback(okHandler, null, "退出后，将保留击球次数至下次回来，确定退出吗？");
        }  else {
            if (GameManager.Instance.AIMode || GameManager.Instance.PVPMode || GameManager.Instance.FriendMode) {
                // The six PVP modes get a horizontal popup with their own text. Other AI, PVP and
                // friend games get the vertical popup.
                if(GameManager.Instance.GameMode == GameModeType.GameMode_PVP33
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP34
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP39
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP53
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP54
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP55) {
                    UIManager.okPopDelegate okHandler = delegate () {
                        doLeave();
                    };
                
                    UIManager.Instance.ShowOkCancelPopCallback(okHandler, null, "您确定退出当前视频回放么");
                }
                else{
                    UIManager.okPopDelegate okHandler = delegate () {
                        doLeave();
                    };
                    UIManager.Instance.ShowVerticalOkCancelPopCallback(okHandler, null, "您有对局正在继续，如果离开就算认输哦！");

                }
            } else if (GameManager.Instance.PreviewMode) {
                UIManager.okPopDelegate okHandler = delegate () {
                        doLeave();
                    };
                UIManager.Instance.ShowOkCancelPopCallback(okHandler, null, "是否退出球杆试玩？");

            }else {
                UIManager.okPopDelegate okHandler = delegate () {
                    doLeave();
                };
                UIManager.Instance.ShowVerticalOkCancelPopCallback(okHandler, null, "您有对局正在继续，如果离开就算认输哦！");
            }
        }
    }

    /// <summary>
    /// Clears playback data, hides the fight panel and resets the table. It then takes the first
    /// matching branch in this order: PvE variants, Teach, Infinite, Lucky, Friend, Preview, the
    /// six PVP modes, then the default. resetAllData runs last, so the mode flags read here are
    /// still set.
    /// </summary>
    private void doLeave() {
        PlayBackData.Instance.ResetData();

        UIManager.Instance.HidePanel(PanelID.PANEL_ID_FIGHT);
        
        TableData.Instance.resetTable();
        GameManager.Instance.roomOwner = false;
        GameManager.Instance.isReplay = false;

        

        if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode || GameManager.Instance.pveBonusMode) {
            // The PvE exit is reported with the level OrderId. IsInToPveSelectByEndPanel is set
            // before the end message is sent and the PvE scene loads.
            TPSDK.TPSDK.MobClickAgentEvent("level_exit", PveData.Instance.CurrConfig.OrderId.ToString());
            PveData.Instance.IsInToPveSelectByEndPanel = true;
            NetService.Instance.Send(new game_pve_end_tos());
            GameMain.GameMain.LoadInPveScene();
        }
        else if (GameManager.Instance.TeachMode) {
            // Teach mode loads its scene before sending the end message.
            GameMain.GameMain.LoadInTeachScene();
            NetService.Instance.Send(new game_master_end_tos());
        }else if (GameManager.Instance.InfiniteMode) {
            game_extreme_challenge_end_tos _game = new game_extreme_challenge_end_tos();
            // IsQuitRoom is set to true in the end message, and then the infinite-mode scene is
            // loaded.
            _game.IsQuitRoom = true;
            NetService.Instance.Send(_game);
            GameMain.GameMain.LoadInInfiniteScene();
        } else if (GameManager.Instance.LuckyMode) {
            GameMain.GameMain.LoadInWealfareScene();
        } else if (GameManager.Instance.FriendMode) {
            //退出房间
            game_quit_room_req_tos msg = new game_quit_room_req_tos();
            NetService.Instance.Send(msg);

            // Friend mode stays in this scene: it sends the quit request and opens the mode
            // selection panel with no argument.
            UIManager.Instance.ShowPanel(PanelID.PANEL_ID_SELECTMODE);
        } else if (GameManager.Instance.PreviewMode) {
            GameMain.GameMain.LoadInShopScene();
        } else if (GameManager.Instance.GameMode == GameModeType.GameMode_PVP33
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP34
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP39
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP53
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP54
                    || GameManager.Instance.GameMode == GameModeType.GameMode_PVP55
                    ) {
            // The guide is closed, a report is sent whose text depends on IsNewPlayer, the mode
            // selection panel opens, and voice playback stops. Both sub-branches differ only in
            // the report text.
            GuideManager.Instance.CloseGuide();
            if (LoginData.Instance.IsNewPlayer) {
                EventReportManager.Instance.GetEventReport("Suc_guide_click_pvp_leave", GameConst.GuideReportDes + "PVP06退出对局_新玩家");
                UIManager.Instance.ShowPanel(PanelID.PANEL_ID_SELECTMODE);
                RecordPlayMsgManager.Instance.StopPlayMsg();//停止说话
            } else {
                EventReportManager.Instance.GetEventReport("Suc_guide_click_pvp_leave", GameConst.GuideReportDes + "PVP06退出对局");
                UIManager.Instance.ShowPanel(PanelID.PANEL_ID_SELECTMODE);
                RecordPlayMsgManager.Instance.StopPlayMsg();//停止说话
            }
        } else {//不是以上类型时进入正常退出流程
            //离开新手引导
            if (GuideManager.Instance.IsGuide) {
                GuideManager.Instance.CloseGuide();
                if (LoginData.Instance.IsNewPlayer) {
                    EventReportManager.Instance.GetEventReport("Suc_guide_click_pvp_leave", "新手引导PVP06退出对局_新玩家");
                } else {
                    EventReportManager.Instance.GetEventReport("Suc_guide_click_pvp_leave", "新手引导PVP06退出对局");
                }
            }

            // The first-PVP-AI value moves from "1" to "2", so this report is sent only while the
            // saved value is still "1".
            if (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0") == "1") {
                GameExtraDataMon.Instance.SaveExtraDataToService(GameExtraDataMon.Instance.IsFirstPvpAi, "2");
                EventReportManager.Instance.GetEventReport("Suc_guide_first_pvp_leave", "首局pvp主动退出次数");
            }
            // Joins the total game count and the room id. 25 games in room 3 gives "25_3", and
            // with no room config it gives "25_".
            string realLevelId = PlayerModule.Instance.EightBallRecord.TotalGames + "_" + (TableData.Instance.CurRoomConfig != null ? TableData.Instance.CurRoomConfig.RoomId.ToString() : string.Empty);
            TPSDK.TPSDK.MobClickAgentEvent("round_exit", realLevelId);//3_对局中_退出
            game_quit_room_req_tos msg = new game_quit_room_req_tos();
            NetService.Instance.Send(msg);

            //退出房间后再去CheckShowAddCoin
            if (TableData.Instance.CurRoomConfig != null) {
                if (TableData.Instance.CurRoomConfig.AddCoin == 1) {
                    ModeSelectData.Instance.NeedCheckShowAddCoin = true;
                }
            }

            // The default exit passes 2 to the mode selection panel, unlike the friend and PVP
            // branches.
            UIManager.Instance.ShowPanel(PanelID.PANEL_ID_SELECTMODE, 2);
        }

        GameManager.Instance.resetAllData();
    }

    /// <summary>
    /// Requests the local player's own info. It is refused in the six PVP modes, during a guide
    /// unless TableCueBtn is set, in practice mode, and in PvE, teach and lucky modes.
    /// </summary>
    public void showPlayerInfo1() {
        if (GameManager.Instance.GameMode == GameModeType.GameMode_PVP33
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP34
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP39
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP53
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP54
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP55) {
            return;
        }

        if (GuideManager.Instance.IsGuide && !GuideManager.Instance.TableCueBtn) {
            return;
        }
        if (GameManager.Instance.PracticeMode) {
            return;
        }     
        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.LuckyMode || GameManager.Instance.pveAIMode || GameManager.Instance.pveBonusMode) {
            return;
        }
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        
        player_info_query_req_tos _gameUser = new player_info_query_req_tos();
        _gameUser.Userid = PlayerModule.Instance.PlayerId;
        NetService.Instance.Send(_gameUser);
    }

    /// <summary>
    /// Uses the same guards as showPlayerInfo1. Offline AI games and online games query the
    /// opponent, while offline non-AI games query the local player.
    /// </summary>
    public void showPlayerInfo2() {
        if (GameManager.Instance.GameMode == GameModeType.GameMode_PVP33
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP34
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP39
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP53
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP54
        || GameManager.Instance.GameMode == GameModeType.GameMode_PVP55) {
            return;
        }        
        if (GuideManager.Instance.IsGuide && !GuideManager.Instance.TableCueBtn) {
            return;
        }

        if (GameManager.Instance.PracticeMode) {
            return;
        }    
        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.LuckyMode || GameManager.Instance.pveAIMode || GameManager.Instance.pveBonusMode) {
            return;
        }
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);

        if (GameManager.Instance.offlineMode) {
            if (GameManager.Instance.AIMode) {
                player_info_query_req_tos _aiUser = new player_info_query_req_tos();
                _aiUser.Userid = TableData.Instance.getOpponentInfo().Userid;
                NetService.Instance.Send(_aiUser);
            } else {
                player_info_query_req_tos _selfUser = new player_info_query_req_tos();
                _selfUser.Userid = PlayerModule.Instance.PlayerId;
                NetService.Instance.Send(_selfUser);
            }
        } else {
            player_info_query_req_tos _gameUser = new player_info_query_req_tos();
            _gameUser.Userid = TableData.Instance.getOpponentInfo().Userid;
            NetService.Instance.Send(_gameUser);
        }
    }

    /// <summary>
    /// Resets all GameManager data and dispatches PLAY_BACK_SPEED with true. It then plays a 1 s
    /// sequence whose callback has no body.
    /// </summary>
    public void resetGame() {
        GameManager.Instance.resetAllData();
        EventEngine.Instance.DispatchEvent(GameMain.EventID.PLAY_BACK_SPEED, true);
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1f);
        seq.AppendCallback(delegate(){
        });
        seq.Play();

    }

    public void resetOne() {
        // Toggles ball dragging and dispatches RESET_ONE with a null argument. updateBtnResetOne
        // then refreshes the button for the new state.
        GameManager.Instance.isEnableDragBall = !GameManager.Instance.isEnableDragBall;
        EventEngine.Instance.DispatchEvent(GameMain.EventID.RESET_ONE, null);
        AudioManager.PlayEffect(SoundID.SOUND_ID__BUTTON1);
        updateBtnResetOne();
    }

    //显示规则
    public void rulesShow() {

        // The regular rule panel opens only in Regular game mode for non-friend PVP or for AI
        // games.
        if (GameManager.Instance.GameMode == GameModeType.GameMode_Regular) {
            if (GameManager.Instance.PVPMode) {
                if (!GameManager.Instance.FriendMode) {
                    UIManager.Instance.ShowPanel(PanelID.PANEL_RULE, RuleID.RuleID_Regular);
                }
            } else if (GameManager.Instance.AIMode) {
                 UIManager.Instance.ShowPanel(PanelID.PANEL_RULE, RuleID.RuleID_Regular);
            }
        }

        // The PvE rule check is separate from the regular one, so both panel calls can run when
        // their flags overlap. The menu is hidden afterwards in every case.
        if (GameManager.Instance.pveAIMode) {
            UIManager.Instance.ShowPanel(PanelID.PANEL_RULE, RuleID.RuleID_Pve);
        } else if (GameManager.Instance.pveMode) {
            UIManager.Instance.ShowPanel(PanelID.PANEL_RULE, RuleID.RuleID_Pve);
        }

        hideMenu();
        
    }
}
