/*
 * Routes game events to this controller's scene and interface. Each event ID is read as
 * GameMain.EventID, and the matching case casts the payload to the type it expects. A case can
 * update state on GameManager, TableData or PlayerModule, refresh widgets under uiCanvas, send
 * protobuf requests through NetService, or schedule later work with Invoke, DOTween sequences or a
 * coroutine. The helpers below are reached from those cases: handleFault applies a fault once the
 * balls settle, SetDefultMsg clears the flag the fault case sets, setToolUse toggles the tool
 * mask, and the _setPveStar overloads light the star icons.
 */
using DG.Tweening;
using GameMain;
using Google.Protobuf;
using Google.Protobuf.Collections;
using QualeZo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ToDB = Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TPSDK;

public partial class GameControllerScript : MonoBehaviour {
    /// <summary>
    /// Each case casts content to its own payload: an int array for ball-in, a plain int or float
    /// for some cases, a bool for the gateway tool and protobuf messages for server syncs. Sending
    /// a payload of another type throws at that case's cast. nEventID must unbox to EventID, which
    /// means a boxed EventID or its boxed underlying integer.
    /// </summary>
    protected virtual void OnEvent(object nEventID, System.Object content) {
        GameMain.EventID eventid = (GameMain.EventID)nEventID;
        switch (eventid) {
            case GameMain.EventID.EVENT_GAME_SYNC_START:    // 游戏开始
                _eventStart();
                break;
            case GameMain.EventID.EVENT_GAME_BALL_IN:      // 进球
                // The payload holds the ball number at index 0 and the pocket at index 1; for
                // example {8, 3} logs ball 8 in pocket 3.
                int ballNumID = ((int[])content)[0];
                int potID = ((int[])content)[1];
                ballin ballInRecord = new ballin();
                ballInRecord.Ballid = ballNumID;
                ballInRecord.Posid = potID;
                // Each flag is true when pveGoalType1 contains the code tested on its line. For
                // example, a list of {1, 3} sets IsSloveBall and IsBorrowBall and leaves the combo
                // and fill flags false. IsNotouching instead compares the single pveGoalType
                // value.
                ballInRecord.IsComboBall = GameManager.Instance.pveGoalType1.Contains(5);
                ballInRecord.IsSloveBall = GameManager.Instance.pveGoalType1.Contains(1);
                ballInRecord.IsBorrowBall = GameManager.Instance.pveGoalType1.Contains(3) || GameManager.Instance.pveGoalType1.Contains(4);
                ballInRecord.IsFillBall = GameManager.Instance.pveGoalType1.Contains(2);
                ballInRecord.IsNotouching = GameManager.Instance.pveGoalType == 6;
                Log.LogGroup("DevBall", "ballNumID:  {0}    potID: {1}  ", ballNumID, potID);

                // The record goes into exactly one list, chosen in this order: any PVE mode first,
                // then teach mode, then infinite mode. In any other mode the record is built and
                // logged but not stored.
                if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode || GameManager.Instance.pveBonusMode)
                {
                    GameManager.Instance.pveBallIn.Balls.Add(ballInRecord);
                }
                else if (GameManager.Instance.TeachMode)
                {
                    GameManager.Instance.teachBallIn.Balls.Add(ballInRecord);
                }
                else if (GameManager.Instance.InfiniteMode)
                {
                    // Pocket ids are 1-based here, so pocket 3 uses element 2 of both arrays. A
                    // visible score marker on that pocket is swapped for its double-goal marker.
                    if (this.cueControllerScript.infiniteScore[potID - 1].activeSelf)
                    {
                        this.cueControllerScript.infiniteScore[potID - 1].SetActive(false);
                        this.cueControllerScript.infiniteDoubleGoal[potID - 1].SetActive(true);
                    }
                    GameManager.Instance.infiniteBallIn.Balls.Add(ballInRecord);
                }
                break;
            case GameMain.EventID.EVENT_GAME_HIT_STAR_UPDATE:
                int potid = ((int[])content)[0];
                // Both star checks receive the same pocket id, star 2 first and then star 3.
                _pveJudegeStarMove(2, potid);
                _pveJudegeStarMove(3, potid);//进了球就立即判断第三颗星是否达成条件
                break;
            case GameMain.EventID.EVENT_GAME_STAR_UPDATE:
                int numShot = (int)content;

                break;
            case GameMain.EventID.EVENT_GAME_CURRENT_SHOT:      // 主角杆显示的时候：重置认输标记
                (GameManager.Instance.cueController as CueController).cueShowed = false;
                break;

            case EventID.EVENT_VERTICAL_UPDATA_CASH_AWARD:       // 同屏红包数量变化
                this.UpdataAward();
                break;
            case EventID.EVENT_SUCCESS_PREPARE_TO_JOIN_ROOM:
                // hack 处理结算返回房间重置头像的问题
                var seat = TableData.Instance.getSelfInfo();
                int tableId = PlayerModule.Instance.TableID;
                if (seat != null && seat.UseTableId > 0) tableId = seat.UseTableId;
                this.updateTable(tableId);
                hideTableMsg();
                break;
            // 序章全局遮罩
            case EventID.EVENT_RIZHONG_TIPS_NEXT:
                GuideManager.Instance.ShowNextTargetGuide();
                break;
            case EventID.EVENT_RIZHONG_TIPS_ADD_TARGET:
                // When the widget named by the guide target is not in the scene, return leaves
                // OnEvent at once and no mask is shown. Otherwise the mask panel gets the target
                // config, the widget's world position and the camera on the object named
                // MainCamera.
                Config.GuideTarget guideTarget = content as Config.GuideTarget;
                if (!GameObject.Find(guideTarget.Widget)) return;
                Transform target = GameObject.Find(guideTarget.Widget).transform;
                UIManager.Instance.ShowPanel(LaunchScenePanelName.GlobalMask, new object[] { guideTarget, target.position, GameObject.Find("MainCamera").GetComponent<Camera>() });
                // For target ids in PveDelayIDList, the guide advances by itself after
                // PveDelayTime. The callback reads CurrGuideConfig again when it fires, so it does
                // nothing if the guide has meanwhile moved to a target outside the list.
                if (GuideManager.Instance.PveDelayIDList.Contains(guideTarget.TargetId))
                {
                    Sequence sequence = DOTween.Sequence();
                    sequence.AppendInterval(GuideManager.Instance.PveDelayTime);
                    sequence.AppendCallback(() => {
                        if (GuideManager.Instance.PveDelayIDList.Contains(GuideManager.Instance.CurrGuideConfig.TargetId))
                        {
                            GuideManager.Instance.ShowNextTargetGuide();
                        }
                    });
                    GameManager.Instance.AddSequence(sequence);
                }
                break;
            case EventID.EVENT_USE_GATEWAY_TOOL:
                // The payload is a bool that setToolUse turns into the tool mask's visibility.
                bool IsCanUse = (bool)content;
                this.setToolUse(IsCanUse);
                break;
            case EventID.USE_TOOLS:
                // The payload is the tool id. Even an id that matches no case still triggers the
                // prop list request and the tool refresh below.
                int toolid = (int)content;
                switch (toolid)
                {
                    case 700007:
                        //反弹
                        _UseSuperTarget();
                        break;
                    case 700008:
                        //自由球
                        _UseFreeBall();
                        break;
                    case 700009:
                        //消障碍
                        _UseClearObstacles();
                        break;
                    case 700010:
                        //撤销
                        _UseWithdraw();
                        break;
                    default:
                        break;
                }
                NetService.Instance.Send(new player_prop_list_tos(), true);
                // _setTools runs 0.2 s later through Invoke by name, so a method with that exact
                // name must exist on this component.
                Invoke("_setTools", 0.2f);
                break;
            case EventID.EVEVT_GAME_PVE_SYNC_INFO:
                game_pve_sync_info_toc toc_pve_sync = (game_pve_sync_info_toc)content;
                // The heart count is applied in every mode. Only bonus mode also shows the score
                // and, once hearts reach 0 and ContinueRodTimes is 0 or less, sends the request
                // with IsEnd set.
                int heart = toc_pve_sync.Heart;
                _setPveHeart(heart);
                if (GameManager.Instance.pveBonusMode)
                {
                    setPveBonusScore(toc_pve_sync.Score);
                    if (heart == 0 && toc_pve_sync.ContinueRodTimes <= 0)
                    {
                        NetService.Instance.Send(new game_pve_bonus_another_shot_tos { IsEnd = true }, true);//Bonus打完3杆
                    }
                }
                break;
            case EventID.EVENT_GAME_PVE_SYNC_CONDITION:
                game_pve_condition_sync_toc toc_pve_condition = (game_pve_condition_sync_toc)content;
                // Condition syncs update stars only in pveMode or pveAIMode. This overload touches
                // stars 2 and 3, never star 1.
                if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode)
                    _setPveStar(toc_pve_condition);
                break;
            case EventID.EVENT_GESTURE_TIME_OVER:
                // This case uses the end-message overload, which can also light star 1.
                game_pve_end_toc toc_pve_end = (game_pve_end_toc)content;
                if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode)
                    _setPveStar(toc_pve_end);
                break;

            // ========================== 无尽时间模式 =============================
            #region 无尽模式
            case EventID.EVENT_INFINITE_REFRESH_SCORE:
                // The payload is the score before the change. The label always shows the current
                // score, but the floating delta plays only when the score rose; for example, 10 to
                // 13 shows "+3", while an equal or lower score shows no animation.
                if (m_infiniteScore != null)
                {
                    m_infiniteScore.text = GameManager.Instance.InfiniteScore.ToString();
                    int nOldScore = (int)content;
                    if (nOldScore < GameManager.Instance.InfiniteScore)
                    {
                        // 添加连中进球动画
                        m_infiniteScoreAni.gameObject.SetActive(true);
                        // A zero-duration fade sets alpha to 1 at once, so a label still fading
                        // from an earlier gain becomes fully visible again before the new fade
                        // starts.
                        ShortcutExtensions46.DOFade(m_infiniteScoreAni, 1, 0);
                        m_infiniteScoreAni.text = "+" + (GameManager.Instance.InfiniteScore - nOldScore);
                        GameMain.CommonFun.CalcLengthOfText(m_infiniteScore.text, m_infiniteScore);
                        // The delta label sits at the score label's height, shifted right from its
                        // x by half the text's preferred width.
                        m_infiniteScoreAni.transform.localPosition = new Vector2(m_infiniteScore.transform.localPosition.x + m_infiniteScore.preferredWidth / 2, m_infiniteScore.transform.localPosition.y);
                        ShortcutExtensions46.DOFade(m_infiniteScoreAni, 0, 1.5f);
                        // Over 1.5 s the label fades out and rises 20 units, and it is deactivated
                        // on completion.
                        m_infiniteScoreAni.transform.DOLocalMoveY(m_infiniteScore.transform.localPosition.y + 20, 1.5f).OnComplete(() =>
                        {
                            m_infiniteScoreAni.gameObject.SetActive(false);
                        });
                        GameBroadcastController.Instance.DispatchEventEffectSelf(EBroadcastEffect.INFINITELINK);
                    }
                }
                break;
            case EventID.EVENT_INFINITE_HISTORY_REFRESH_SCORE:
                game_extreme_challenge_end_toc infiniteEndInfo = (game_extreme_challenge_end_toc)content;
                // Both the all-time and the weekly best are taken from the end message and stored
                // on PlayerModule.
                PlayerModule.Instance.InfiniteHistoryScore = infiniteEndInfo.HistoryMaxScore;
                PlayerModule.Instance.InfiniteWeekScore = infiniteEndInfo.WeekMaxScore;
                break;
            case EventID.EVENT_INFINITE_STOP_ALLBALLS:
                this.StopAllBall();
                break;
            #endregion



            // ========================== 无尽时间模式 =============================

            case EventID.EVENT_GAME_FAULTSYN:
                game_fault_syn_toc faultInfo = (game_fault_syn_toc)content;
                // The per-step potted-balls list is cleared on every fault sync, whichever seat
                // committed the fault.
                GameManager.Instance.BallsInPerSteps.Clear();
                // The local-player branch reads the fault counters from TableData, while the
                // opponent branch below reads them from the message itself.
                if (faultInfo.OptInfo.SeatId == TableData.Instance.getMySeatId() && TableData.Instance.NowFault > 0)
                {
                    GameManager.Instance.NotCallPotClickShotNum = 0;
                    this.cueControllerScript.hidePocketButtons();
                    // Below the maximum, the warning text comes from Broadcast1 row (1, -1) with
                    // "@$@" replaced by the current count; for example, NowFault 2 turns "@$@"
                    // into "2". At the maximum, the fixed tip 2 is shown instead.
                    if (TableData.Instance.NowFault < TableData.Instance.MaxFault) {
                        var broadInfo = Config.TableManager.Instance.GetTableItem<Config.Broadcast1>(1, -1);
                        if (broadInfo != null)
                        {
                            var warnText = CommonFun.ReturnTxt(broadInfo.BroadcastName, GameMain.LanguageType.CN)
                                .Replace("@$@", TableData.Instance.NowFault.ToString());
                            GameBroadcastController.Instance.AddWarnTip(false,  1, warnText, 3);
                        }
                    }
                    else
                    {
                        GameBroadcastController.Instance.AddWarnTip(true, 2, 3);
                    }
                    // StartCoroutine cannot start a coroutine on an inactive GameObject, so the
                    // deferred fault handling is skipped while this object is inactive.
                    if (this.gameObject.activeSelf)
                    {
                        StartCoroutine(handleFault(content));
                    }
                }
                // An opponent fault is applied at once, without waiting for the balls to stop. At
                // the maximum, only tip 3 is shown and doHandleFault is not called.
                if (faultInfo.OptInfo.SeatId != TableData.Instance.getMySeatId() && faultInfo.NowFault > 0)
                {
                    if (faultInfo.NowFault == faultInfo.MaxFault)
                    {
                        GameBroadcastController.Instance.AddWarnTip(true, 3, 3);
                    }
                    else
                    {
                        var faultId = faultInfo.Faultid;
                        this.cueControllerScript.doHandleFault(faultId, false);
                    }
                }
                // The flag stays set for 1.5 s. Each fault schedules its own reset and earlier
                // pending resets are not cancelled, so two faults within 1.5 s let the first reset
                // clear the flag early.
                GameManager.Instance.IsInPlayDefultMsg = true;
                Invoke("SetDefultMsg", 1.5f);
                break;
            case EventID.EVENT_RECONNECT_SUCC:  // 断线重连回调
                Log.Info("重连回调");
                // In a guided PVE game with fewer than two CusCount entries, the reconnect leaves
                // OnEvent before any restore step runs.
                if (GameManager.Instance.pveMode && GuideManager.Instance.IsGuide)
                {
                    if (PlayerModule.Instance.PveRecord2.CusCount < 2)
                        return;
                }
                // The restore steps run in this order, and bonus mode skips the final potted-balls
                // GUI reset.
                this.cueControllerScript.SetPveTryUseCue();
                WithdrawByReplay();
                this.cueControllerScript.checkPoted();
                if (!GameManager.Instance.pveBonusMode)
                {
                    resetPotedBallsGUIByTeach();
                }
                break;
            case EventID.TIME_COUNT: //TIMECOUNT
                game_pvp_remain_time_toc toc = (game_pvp_remain_time_toc)content;
                // Progress is remaining time over playerTime, with a float cast so the division
                // keeps its fraction; for example, Time 15 and playerTime 30 give 0.5.
                float clockProgress = ((float)(toc.Time) / (GameManager.Instance.playerTime));
                // currentImage picks which clock to update; any value other than 1 or 2 updates
                // neither.
                if (currentImage == 1)
                {
                    updateClock1(clockProgress);
                }
                else if (currentImage == 2)
                {
                    updateClock2(clockProgress);
                }
                // A zero progress leaves stopTimer unchanged; only a nonzero value clears it.
                if (clockProgress != 0)
                {
                    // 时间不等于0的时候清空，清空该值后，可以显示时钟
                    GameManager.Instance.stopTimer = false;
                }
                break;
            case GameMain.EventID.EVENT_GUIDE_RESET_PVE_DATA://重置因为逃跑改变的数据
                _reSetPveData();
                break;
            case GameMain.EventID.EVENT_GUIDE_RESET_TEACH_DATA://重置因为悔棋改变的数据
                _reSetTeachData();
                break;

            case EventID.EVENT_MANY_GUN_UPDATE:
                // The payload is an int, passed straight to updateSnkScore.
                updateSnkScore((int)content);
                break;
            case EventID.EVENT_BAG_UPDATE:
                // Outside pveMode and pveBonusMode, bag changes are ignored here. Inside them, the
                // tool bar is refreshed and a mall item request is sent.
                if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
                {
                    _setTools();
                    NetService.Instance.Send(new player_mall_item_req_tos { Page = 5 }, true);
                }
                break;
            // 对方行为
            case EventID.ROOM_BEHAVIOR:
                // Behaviour messages about the local player are ignored, and action ids other than
                // the three handled fall through with no effect.
                var act = (content as room_behavior_toc);
                if (act.PlayerId != PlayerModule.Instance.PlayerId)
                {
                    if (act.ActionId == 2)
                    {
                        // 对方暂时离开，显示主杆
                        cueControllerScript.CanShowControllers = true;
                        cueControllerScript.ShowAllControllers(false, true);
                    }
                    else if (act.ActionId == 6)
                    {
                        // 对方断开连接
                        if (TableData.Instance.GameResult == null || TableData.Instance.GameResult.Winnerid == 0)
                        {
                            GameBroadcastController.Instance.StartDisconnecttipTime();
                        }
                    }
                    else if (act.ActionId == 7)
                    {
                        // 对方重新连上
                        this.cueControllerScript.hideLoseIcon();
                    }
                }
                break;
            case EventID.CLOSE_DISCONNECT_SUCCESS:
                GameBroadcastController.Instance.HideDisConnect();
                break;
            case EventID.COMM_CHECK_FOLLOWING:
                // The list is scanned for the opponent's user id. On the first match, the case
                // either leaves the loop when Following is set, or shows a popup and returns from
                // OnEvent.
                var checkFol = (content as comm_check_following_toc).List.ToList();
                for (int i = 0; i < checkFol.Count; i++)
                {
                    if (checkFol[i].Userid == TableData.Instance.getOpponentInfo().Userid)
                    {
                        // This break leaves only the for loop; control then reaches the case's own
                        // break.
                        if (checkFol[i].Following)
                            break;
                        // OppoIsFollow, set by the new-follower notice, chooses between the
                        // FollowMsg2 and Follow1Msg2 popups. Either popup hides itself after 10 s
                        // through hideFollowMsg.
                        if (OppoIsFollow)
                        {

                            // 对方是否关注你过。如果没关注这里，对方发通用关注消息后告知他再次被关注
                            hideFollowMsg();
                            hideTableMsg();

                            // Scaling to 0 before activation makes the popup grow from nothing to
                            // full size over 0.3 s instead of flashing at full size first.
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/FollowMsg2").GetComponent<RectTransform>().DOScale(0, 0f);
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/FollowMsg2").gameObject.SetActive(true);
                            Invoke("hideFollowMsg", 10);
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/FollowMsg2").GetComponent<RectTransform>().DOScale(1, 0.3f);
                        }
                        else
                        {
                            // 未关注:false 
                            hideFollowMsg();
                            hideTableMsg();
                            Invoke("hideFollowMsg", 10);
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/Follow1Msg2").GetComponent<RectTransform>().DOScale(0, 0f);
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/Follow1Msg2").gameObject.SetActive(true);
                            QualeZo.Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/Follow1Msg2").GetComponent<RectTransform>().DOScale(1, 0.3f);
                        }

                        // Returning here ends OnEvent, so later entries in the list are not
                        // examined.
                        return;
                    }
                }

                break;
            case EventID.COMM_CHECK_FOLLOWER:
                var followers = (content as comm_check_follower_toc).List.ToList();
                for (int i = 0; i < followers.Count; i++)
                {
                    if (followers[i].Userid == TableData.Instance.getOpponentInfo().Userid)
                    {
                        if (followers[i].Follower)
                        {

                        }
                    }
                }
                break;
            // 通用关注推送:仅有一个返回体。之前的通知体那个消息的同时该通知也会推送一份，添加关注需要配合那个通知体使用
            case EventID.COMM_NEW_FOLLOWER_NOTIFY:
                // A follow notice matters only when it comes from the current opponent. It sets
                // OppoIsFollow and asks the server about that one user id.
                if ((content as comm_new_follower_notify_toc).Userid == TableData.Instance.getOpponentInfo().Userid)
                {
                    OppoIsFollow = true;
                    comm_check_following_tos comm_Check_Following_Tos = new comm_check_following_tos();
                    comm_Check_Following_Tos.Userids.Add((content as comm_new_follower_notify_toc).Userid);
                    NetService.Instance.Send(comm_Check_Following_Tos, true);
                }
                break;
            case EventID.ROOM_CHAT_SENDED:
                Log.Info("dev111  GameControllerScript ROOM_CHAT_SENDED ");
                // Sending a chat message clears both the follow popups and the table message.
                hideFollowMsg();
                hideTableMsg();
                break;

            // ========================== 幸运一杆 =============================
            case EventID.LUKCY_SHOT_BEGIN:      // 幸运开球开始
                // Ball data is reset before the lucky-shot info and the purchase tip are shown.
                spawnBallsScript.ResetballsData();
                _setLuckyShotInfo();
                showLuckyBuyTip();
                break;
            // ========================== 无尽模式 =============================
            case EventID.EVENT_INFINITE_FIRST_BREAK:
                showInfiniteFirstBreak();
                break;
            // ========================== 幸运一杆 =============================

            // ========================== 金砖挑战 =============================

            case EventID.VERTICAL_RED_PACK_COUNT_CHANGE:
                // The online reward is refreshed only in PVP or AI games that are not friend
                // games, have a room config, and whose Room table row has a nonzero PriceTye.
                if ((GameManager.Instance.PVPMode || GameManager.Instance.AIMode) && (!GameManager.Instance.FriendMode && TableData.Instance.CurRoomConfig != null && Config.TableManager.Instance.GetTableItem<Config.Room>((uint)TableData.Instance.CurRoomConfig.RoomId).PriceTye != 0)) {
                    setOnlineReward();
                }
                break;
            #region ====竖屏新版领抵用券

            case EventID.VERTICAL_CASH_UPDATE_PROGRESS:
                // Progress is a percentage from 0 to 100; for example, 37.5 shows "37.50%" and a
                // bar size of 0.375. The red marker shows only when the value is exactly 100.
                var cashProgress = Singleton<CashHandleData>.Instance.GetCurCashProgress();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesTxt").text = cashProgress.ToString("0.00") + "%";
                Util.GetChildComponent<Scrollbar>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesBar").size = cashProgress * 0.01f;
                Util.FindTransform(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesRed").gameObject.SetActive(Singleton<CashHandleData>.Instance.GetCurCashProgress() == 100);
                break;
            case EventID.VERTICAL_ADD_CASH_TICKET_NUM:
                // While either rank panel is open, the ticket display is left untouched.
                if (Singleton<UIManager>.Instance.IsShowPanel(PanelID.PVP_TOP_RANK_PANEL) || Singleton<UIManager>.Instance.IsShowPanel(PanelID.MONTH_ALIGEBRA_RANK_PANEL)) {
                    return;
                }
                // The stored count is scaled by 0.0001 for display; for example, 12345 shows as
                // "1.23元".
                var ticketCount = Singleton<CashHandleData>.Instance.CurCashTicketCount * 0.0001f;
                var ticketText = Util.GetChildComponent<Text>(TotalRedpackatesParent, "Text");
                ticketText.text = ticketCount.ToString("0.00") + "元";
                // The ticket text pulses to 1.2 scale over 0.3 s and back over 0.2 s.
                DOTween.Sequence().SetAutoKill().Append(ticketText.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f)).Append(ticketText.transform.DOScale(Vector3.one, 0.2f));

                // The Unity object test also fails for a destroyed label. The gain shows for 3 s,
                // after which the text and AddNum are cleared and the sequence drops itself from
                // SequencesList.
                if (AddCoinBankTips && Singleton<VerticalCoinBankData>.Instance.AddNum != 0)
                {
                    AddCoinBankTips.text = "+" + Singleton<VerticalCoinBankData>.Instance.AddNum;
                    Log.Info("dev111   VERTICAL_CASH_ANIM_END  {0}", Singleton<VerticalCoinBankData>.Instance.AddNum);
                    Sequence seq = DOTween.Sequence();
                    seq.SetAutoKill();
                    seq.AppendInterval(3f);
                    seq.AppendCallback(() =>
                    {
                        if (AddCoinBankTips != null)
                        {
                            AddCoinBankTips.text = "";
                        }
                        Singleton<VerticalCoinBankData>.Instance.AddNum = 0;
                        GameManager.Instance.SequencesList.Remove(seq);
                    });
                    seq.Play();
                    GameManager.Instance.SequencesList.Add(seq);
                }
                
                break;
            // 竖屏PVE 新分享动画
            case EventID.VERTICAL_RED_POT_ANIM:
                // During the guide, no red-pot animation or popup runs. Otherwise the pocket-id
                // payload drives three animation calls, at 0 s, 0.08 s and 0.2 s.
                if (Singleton<GuideManager>.Instance.IsGuide) {
                    return;
                }
                var pot = (int) content;
                Log.Info("dev111  VERTICAL_RED_POT_ANIM   {0}", pot);
                DOTween.Sequence()
                    .AppendCallback(() => {
                        handleRedpackatesAnim(pot);
                    })
                    .AppendInterval(0.08f)
                    .AppendCallback(() => {
                        handleRedpackatesAnim(pot);
                    })
                    .AppendInterval(0.12f)
                    .AppendCallback(() => {
                        handleRedpackatesAnim(pot);
                    });

                if (GameManager.Instance.pveMode)
                {
                    // When the pocket holds a red package, it is removed. If camera moves are
                    // queued, mShowAwardPop defers the popup to the next pot-state event;
                    // otherwise the event is sent and the popup opens at once.
                    if (mRedPackageDic.ContainsKey(pot))
                    {
                        RemovePveRedPackage(pot);
                        if (GameManager.Instance.cameraLookList.Count > 0)
                        {
                            mShowAwardPop = true;
                        }
                        else
                        {
                            mShowAwardPop = false;
                            // string.Concat here turns the order id into the string sent with the
                            // event.
                            string orderStr = string.Concat(Singleton<PveData>.Instance.CurrConfig.OrderId);
                            TPSDK.TPSDK.MobClickAgentEvent("lucky_hb_show", orderStr);
                            Singleton<UIManager>.Instance.ShowPanel(PanelID.RED_PACKAGE_WIN_PROGRESS, new object[] {RedPackets.Normal, false, TPSDKStaticString.VideoPosNamePveBallIn});
                        }
                    }
                    else
                    {
                        mShowAwardPop = false;
                    }
                }

                break;
            case EventID.VERTICAL_GET_UPDATE_USER_INFO:
                // Each field is refreshed only if its widget is found under uiCanvas.
                var showName = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1");
                if (showName != null) {
                    showName.text = PlayerModule.Instance.Name;
                }

                var headIcon = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/Avatar1");
                if (headIcon != null) {
                    ResourceManager.Instance.getVerticalHeadSprite(PlayerModule.Instance.HeadIcon, headIcon, null);
                }
                break;
            case EventID.VERTICAL_GET_ADD_PROGRESS_NUM:
                // The payload is a float percentage shown for 3 s; for example, 2.5 shows "+2.5%".
                // Nothing happens if AddCashTips is missing.
                var cashPro = (float) content;
                if (AddCashTips)
                {
                    AddCashTips.text = "+" + cashPro + "%";
                    Log.Info("dev111   VERTICAL_GET_ADD_PROGRESS_NUM  {0}", cashPro);
                    Sequence seq = DOTween.Sequence();
                    seq.SetAutoKill();
                    seq.AppendInterval(3f);
                    seq.AppendCallback(() =>
                    {
                        if (AddCashTips != null)
                        {
                            AddCashTips.text = "";
                        }
                        GameManager.Instance.SequencesList.Remove(seq);
                    });
                    seq.Play();
                    GameManager.Instance.SequencesList.Add(seq);
                }
                break;
            // 竖屏PVE 红包池子状态
            case EventID.VERTICAL_RED_POT_STATE:
                if (GameManager.Instance.pveMode)
                {
                    // Lock state 2 hides the PVE red packages and any other value shows them. A
                    // popup deferred by the red-pot case is then shown once, and its flag is
                    // cleared.
                    int lockState = (int)content;
                    // 这个消息会在pvp回合结束获取联网红包不存在 也会通知
                    SetPveRedPackageActive(lockState != 2);
                    if (mShowAwardPop)
                    {
                        mShowAwardPop = false;
                        Singleton<UIManager>.Instance.ShowPanel(PanelID.RED_PACKAGE_WIN_PROGRESS, new object[] {RedPackets.Normal, false, TPSDKStaticString.VideoPosNamePveBallIn});
                    }
                }
                break;
            #endregion
            // ========================== 金砖挑战 =============================

            default:
                break;
        }
    }

    #region ========FollowOppo========
    /// <summary>
    /// Clears both chat popups, schedules a hideFollowMsg 10 s later, and sends a follow request
    /// for the current opponent.
    /// </summary>
    public void FollowOppo() {
        hideFollowMsg();
        hideTableMsg();
        Invoke("hideFollowMsg", 10);
        comm_follow_tos followRequest = new comm_follow_tos();
        followRequest.Userid = TableData.Instance.getOpponentInfo().Userid;
        NetService.Instance.Send(followRequest, true);

    }
    #endregion

    #region =========self method 局部方法=========
    /// <summary>
    /// Called by name through Invoke 1.5 s after each fault sync, to clear the flag that case set.
    /// </summary>
    void SetDefultMsg() {
        GameManager.Instance.IsInPlayDefultMsg = false;
    }
    // 处理错误
    protected virtual IEnumerator handleFault(System.Object content) {

        while (!this.spawnBallsScript.allBallStop())
        {
            yield return new WaitForSeconds(0.2f);
        }
        game_fault_syn_toc faultInfo = (game_fault_syn_toc)content;
        Debug.Log("处理错误：" + faultInfo);
        if (faultInfo.OptInfo.SeatId == TableData.Instance.getMySeatId())
        {
            var faultId = faultInfo.Faultid;
            this.cueControllerScript.doHandleFault(faultId, true, true);
        }
        else
        {
            this.cueControllerScript.doHandleFault(faultInfo);
        }
    }

    /// <summary>
    /// Outside pveMode and pveBonusMode the tool mask is always hidden; inside them, it is shown
    /// when tools cannot be used.
    /// </summary>
    private void setToolUse(bool isCanUse) {
        if (!GameManager.Instance.pveMode && !GameManager.Instance.pveBonusMode)
        {
            Util.FindTransform(uiCanvas, "UpUIAnim/maskTool_img").gameObject.SetActive(false);
            return;
        }
        Util.FindTransform(uiCanvas, "UpUIAnim/maskTool_img").gameObject.SetActive(!isCanUse);
    }

    #region PVE星星
    private void _pveJudgeStar(int starIndex, int ballNumID = 0, int potID = 0, int numShot = 0) {
    }
    /// <summary>
    /// Index 1 drives star 2 and index 2 drives star 3, so the list needs at least three entries. A
    /// nonzero entry switches to starL and plays a 1.3x pop, only if the star was not lit already,
    /// so repeated syncs do not replay it. A zero entry sets starH with no animation, and both
    /// paths force a 23 by 23 size.
    /// </summary>
    private void _setPveStar(game_pve_condition_sync_toc toc) {

        var stars = toc.Star.ToList();
        if(stars[1] != 0)
        {
            if (star2.sprite != starL)
            {
                star2.sprite = starL as Sprite;
                star2.rectTransform.sizeDelta = new Vector2(23, 23);
                star2.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() => {
                    star2.transform.DOScale(UnityEngine.Vector3.one, 0.2f);
                }
                );
            }
        }
        else
        {
            star2.sprite = starH as Sprite;
            star2.rectTransform.sizeDelta = new Vector2(23, 23);
        }
        if (stars[2] != 0)
        {
            if (star3.sprite != starL)
            {
                star3.sprite = starL as Sprite;
                star3.rectTransform.sizeDelta = new Vector2(23, 23);
                star3.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() => {
                    star3.transform.DOScale(UnityEngine.Vector3.one, 0.2f);
                }
                );
            }
        }
        else
        {
            star3.sprite = starH as Sprite;
            star3.rectTransform.sizeDelta = new Vector2(23, 23);
        }
    }

    /// <summary>
    /// Index 0 drives star 1 and index 1 drives star 2, so at least two entries are needed. Star 3
    /// is changed only when a third entry exists, so a two-entry list leaves it as it was.
    /// </summary>
    private void _setPveStar(game_pve_end_toc toc) {
        var stars = toc.Star.ToList();
        if (stars[0] != 0)
        {
            if (star1.sprite != starL)
            {
                star1.sprite = starL as Sprite;
                star1.rectTransform.sizeDelta = new Vector2(23, 23);
                star1.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() => {
                    star1.transform.DOScale(UnityEngine.Vector3.one, 0.2f);
                }
                );
            }
        }
        else
        {
            star1.sprite = starH as Sprite;
            star1.rectTransform.sizeDelta = new Vector2(23, 23);
        }
        if (stars[1] != 0)
        {
            if (star2.sprite != starL)
            {
                star2.sprite = starL as Sprite;
                star2.rectTransform.sizeDelta = new Vector2(23, 23);
                star2.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() => {
                    star2.transform.DOScale(UnityEngine.Vector3.one, 0.2f);
                }
                );
            }
        }
        else
        {
            star2.sprite = starH as Sprite;
            star2.rectTransform.sizeDelta = new Vector2(23, 23);
        }
        if (stars.Count > 2)
        {
            if (stars[2] != 0)
            {
                if (star3.sprite != starL)
                {
                    star3.sprite = starL as Sprite;
                    star3.rectTransform.sizeDelta = new Vector2(23, 23);
                    star3.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() => {
                        star3.transform.DOScale(UnityEngine.Vector3.one, 0.2f);
                    }
                    );
                }
            }
            else
            {
                star3.sprite = starH as Sprite;
                star3.rectTransform.sizeDelta = new Vector2(23, 23);
            }
        }
    }
    #endregion
    #endregion
}
