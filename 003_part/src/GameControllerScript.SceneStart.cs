/*
 * Sets up the game scene when a match starts. It registers event listeners, caches scene
 * components, resets per-match flags on shared singletons, and starts music and a delayed audio
 * and camera step. It then fills the HUD according to which game mode flag is set. The mode
 * branches are tested in a fixed order (lucky, infinite, PVE/teach/bonus, PVE-AI, then the rest),
 * and each one finds UI nodes under uiCanvas by path and writes names, avatars, frames, VIP
 * badges, scores and clock images, caching several of them in fields that other parts of the class
 * use later. Some steps are deferred with Invoke or DOTween sequences, and for PVP and AI games
 * the method ends by stopping the local timer and asking the server for the remaining time.
 */
using DG.Tweening;
using QualeZo;
using GameMain;
using Config;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Google.Protobuf;
using QualeZo;

public partial class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// Runs all the setup in one call. Work that has to wait is scheduled with Invoke or DOTween
    /// and runs after this method returns, so nothing inside this method sees its effects.
    /// </summary>
    void _eventStart()
    {
        QualeZo.Log.Info("bravelix111  _eventStart");
        // Listeners are registered before any other step here, and so before the follow-check and
        // remaining-time requests that this method sends near its end.
        _registerEventListener();
        Singleton<UIManager>.Instance.HidePanel(PanelID.CueDebugShowNew);
        Singleton<UIManager>.Instance.HidePanel(PanelID.Cue3D);
        // FindObjectOfType searches the loaded scene and returns null when no active component of
        // that type exists, so any of these three fields can end up null.
        spawnBallsScript = GameObject.FindObjectOfType<SpawnBallsScript>();
        gameBetControllerScript = GameObject.FindObjectOfType<GameBetControllerScript>();
        toolTipsInSceneScript = GameObject.FindObjectOfType<ToolTipsInScene>();
        // From here to the music call, state held on singletons is reset so values left from an
        // earlier game do not carry into this one: the first-shot and in-scene flags are set,
        // message flags are cleared, the per-turn and per-step ball lists are emptied, and the
        // record flags and high score are zeroed.
        OppoIsFollow = false;
        GameManager.Instance.IsCanClickRestartPve = true;
        GameManager.Instance.cameraLookList.Clear();
        GameManager.Instance.IsFirstShot = true;
        GameManager.Instance.isInGameScene = true;   
        GameManager.Instance.IsInPlayDefultMsg = false;
        GameManager.Instance.IsInPlayDefultTips = false;
        ChatData.Instance.CurChatType = ChatTabType.ChatTabType_Type_Non;
        GameManager.Instance.IsPlayAIMsg2 = false;
        GameManager.Instance.BallsInPerTurn.Clear();
        GameManager.Instance.BallsInPerSteps.Clear();
        GameManager.Instance.IsCanShowMsg = true;
        RecordTableData.Instance.IsGetClear = false;
        RecordTableData.Instance.IsGetGoldNine = false;
        RecordTableData.Instance.SnkHighScore = 0;
        GameManager.Instance.recheckPlayerInRoom = false;
        AudioManager.PlayMusic(SoundID.game_bgm);
        // After one second the sequence plays the start audio, turns the UI camera on and removes
        // all render textures. SetAutoKill(true) lets DOTween dispose of it once it completes. The
        // rest of the method does not wait, so all the mode UI below is built before this callback
        // fires.
        Sequence s = DOTween.Sequence().SetAutoKill(true);
        s.AppendInterval(1);
        s.AppendCallback(() =>
        {
            _playStartAudio();    
            GameManager.Instance.setUICamera(true);
            ForUI3DManager.Instance.removeAllRenderTexture();
        });
        SucAchData.Instance.IsOnGame = true;
        _setUI();
        _showUIAnim();
        // This check is separate from the mode chain below, so AddTask1 runs for PVP and AI games
        // whichever branch is taken next.
        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            VerticalTaskData.Instance.AddTask1();
        }
        // The mode flags are tested in this order and only the first true one is used. For
        // example, if LuckyMode and pveMode were both set, only the lucky branch would run.
        if (GameManager.Instance.LuckyMode)
        {
            updateTable(PlayerModule.Instance.TableID);
            _setLuckyShotInfo();
        }
        else if (GameManager.Instance.InfiniteMode)
        {
            updateTable(PlayerModule.Instance.TableID);
            // Infinite mode fills the top bar under UpUIAnim/infiniteImg with the local player's
            // name, avatar, frame and VIP level, and sets each text's font from ResourceManager.
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/Name_txt").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/Name_txt").text = PlayerModule.Instance.Name;
            ResourceManager.Instance.getVerticalHeadSprite(PlayerModule.Instance.HeadIcon, Util.GetChildComponent<Image>(uiCanvas, "UpUIAnim/infiniteImg/Avatar_btn"));
            Sprite headFrameSprite = ResourceManager.Instance.getVerticalHeadFrameSprite(PlayerModule.Instance.HeadFrame);
            // A Unity object converts to false when it is null or destroyed, so if no frame sprite
            // is found the frame image keeps the sprite it already had.
            if (headFrameSprite)
            {
                Util.GetChildComponent<Image>(uiCanvas, "UpUIAnim/infiniteImg/AvatarFrame_img").sprite = headFrameSprite;
            }
            // The badge is shown only for a VIP level above 0. At level 0 it is set inactive, so a
            // badge left active in the prefab stays hidden.
            if (PlayerModule.Instance.VIP > 0)
            {
                Util.GetChildComponent<Image>(uiCanvas, "UpUIAnim/infiniteImg/vip_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base"); ;
                Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg/vip_img").gameObject.SetActive(true);
                Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/vip_img/vip_txt").text = PlayerModule.Instance.VIP.ToString();
            }
            else
            {
                Util.FindTransform(uiCanvas, "UpUIAnim/infiniteImg/vip_img").gameObject.SetActive(false);
            }
            _setInfiniteHeart(3);
            // Both score texts are cached in fields. The animated copy starts hidden, and the
            // plain one shows InfiniteScore, which is turned into a string by appending an empty
            // string.
            m_infiniteScore = Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/score_txt");
            m_infiniteScoreAni = Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreAni_txt");
            m_infiniteScoreAni.gameObject.SetActive(false);
            m_infiniteScore.text = GameManager.Instance.InfiniteScore + "";
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreHistory_txt").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            // The best-score labels are built by putting fixed text in front of the stored history
            // and weekly scores.
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreHistory_txt").text = "历史最高:" + PlayerModule.Instance.InfiniteHistoryScore;
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreWeek_txt").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/infiniteImg/scoreWeek_txt").text = "本周最高:" + PlayerModule.Instance.InfiniteWeekScore;
            // The message bubble references are also cached in the PVE-AI and default branches.
            // The lucky and PVE/teach/bonus branches do not set them in this method.
            messageBubbleText = uiCanvas.transform.Find("MessageBubble/BubbleText").GetComponent<Text>();
            messageBubbleText.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleText1 = uiCanvas.transform.Find("MessageBubble/BubbleText1").GetComponent<Text>();
            messageBubbleText1.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleTrans = uiCanvas.transform.Find("MessageBubble");
        }
        else if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode || GameManager.Instance.pveBonusMode)
        {
            updateTable(PlayerModule.Instance.TableID);
            // PVE, teach and bonus modes share the table and info setup. The tips and bonus panel
            // below are limited to PVE and bonus modes, and the video panel to teach mode.
            _setPveInfo();

            if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
            {
                // Invoke looks the method up by its string name and calls it after 0.12 seconds of
                // scaled time. Renaming _setPveTips would break this call without any compile
                // error.
                Invoke("_setPveTips", 0.12f);
                if (GameManager.Instance.pveBonusMode)
                {
                    // The current bonus config's Award id is cast to uint to find its item row.
                    // That row supplies the name and icon for the bonus panel, and the label uses
                    // the simhei font while the number uses the agencyb font.
                    Config.Item bonusItem = TableManager.Instance.GetTableItem<Config.Item>((uint)PveData.Instance.CurrBonusConfg.Award);
                    Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/bonusImg/icon_txt").text = CommonFun.ReturnTxt(bonusItem.Name);
                    Util.GetChildComponent<Image>(uiCanvas, "UpUIAnim/bonusImg/icon_img").sprite = ResourceManager.Instance.GetItemIcon(bonusItem);
                    MPveBonusScore.text = GameManager.Instance.pveBonusScore + "";
                    Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/bonusImg/icon_txt").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                    Util.GetChildComponent<Text>(uiCanvas, "UpUIAnim/bonusImg/bonusNum_txt").font = ResourceManager.Instance.GetFont("common/fonts/agencyb.font").GetFont();
                }
            }

            if (GameManager.Instance.TeachMode)
            {
                // Teach mode always shows the video panel. On screens with an aspect ratio of 16:9
                // or wider, it is first moved and rescaled to match the camera's visible area.
                RectTransform r=Util.FindTransform(uiCanvas, "UIRect/Player1/TeachVideo").GetComponent<RectTransform>();
                // Gives index 0 for width/height below the 16:9 ratio and 1 otherwise. For
                // example, 1024x768 gives 1.333 and index 0, while 2340x1080 gives about 2.167 and
                // index 1.
                int teachTypeIndex = Screen.width * 1f / Screen.height < 1.7777778f ? 0 : 1;
                if (teachTypeIndex == 1)
                {
                    // s1 is 14 divided by the orthographic camera's visible world width, which is
                    // 2 × orthographicSize × aspect. With size 5 and aspect 2.167 the width is
                    // 21.67, so s1 is about 0.646. s2 is 4 × canvas height / (size × 720), so a
                    // 720-high canvas with size 5 gives 0.8.
                    float s1 = 14f / ((Camera.main.orthographicSize * 2) * Screen.width / Screen.height);
                    float s2 = 4f * uiCanvas.GetComponent<RectTransform>().sizeDelta.y / (Camera.main.orthographicSize * 720f);
                    // With the values above, the panel sits at about (467, -1.6) with scale
                    // (0.646, 0.8, 1). x position and width follow s1, and y position and height
                    // follow s2.
                    r.anchoredPosition = new Vector2(723f * s1, -2f * s2);
                    r.localScale = new Vector3(s1, s2, 1f);
                }
                r.gameObject.SetActive(true);

                // The value stored under IsFirstEnterTeach is read with "0" as the fallback
                // argument, and the half-second sequence is built only when the returned value is
                // "0".
                if (Singleton<GameExtraDataMon>.Instance.GetGameExtraData(Singleton<GameExtraDataMon>.Instance.IsFirstEnterTeach, "0") == "0")
                {
                    Sequence teachSeq = DOTween.Sequence().SetAutoKill(true);
                    teachSeq.AppendInterval(0.5f);
                    teachSeq.AppendCallback(() =>
                    {
                    });
                }
            }
        }
        else if (GameManager.Instance.pveAIMode)
        {
            // PVE-AI mode reads both seats from TableData. The local seat goes on the left
            // (Player1) and the opponent on the right (Player2).
            _setPveStarType();
            Invoke("_setPveTips", 0.12f);
            s_room_seat selfInfo=TableData.Instance.getSelfInfo();
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").text = selfInfo.Nick;
            // An empty head icon string on the seat falls back to PlayerModule.headIconDefault.
            string headIcon = selfInfo.HeadIcon.Length == 0 ? PlayerModule.headIconDefault : selfInfo.HeadIcon;
            ResourceManager.Instance.getVerticalHeadSprite(headIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/Avatar1"));
            Sprite headFrameSprite=ResourceManager.Instance.getVerticalHeadFrameSprite(selfInfo.HeadFrame);
            if (headFrameSprite)
            {
                Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/AvatarFrame1").sprite = headFrameSprite;
            }
            // Here the left VIP badge is driven by PlayerModule's VIP level, not by the seat's
            // VipLvl. The right badge is hidden in this branch whatever the opponent's level.
            if (PlayerModule.Instance.VIP > 0)
            {
                Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/vip1_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base"); ;
                Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(true);
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/vip1_img/vip1_txt").text = PlayerModule.Instance.VIP.ToString();
            }
            else
            {
                Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(false);
            }
            Util.FindTransform(uiCanvas, "UIRect/Player2/vip2_img").gameObject.SetActive(false);
            s_room_seat oppoInfo=TableData.Instance.getOpponentInfo();
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").text = oppoInfo.Nick;
            headIcon = oppoInfo.HeadIcon.Length == 0 ? PlayerModule.headIconDefault : oppoInfo.HeadIcon;
            ResourceManager.Instance.getVerticalHeadSprite(headIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/Avatar2"));
            headFrameSprite = ResourceManager.Instance.getVerticalHeadFrameSprite(oppoInfo.HeadFrame);
            if (headFrameSprite)
            {
                Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/AvatarFrame2").sprite = headFrameSprite;
            }
            // When this client is not the room owner, the active clock becomes seat 2. Otherwise
            // currentImage keeps its current value.
            if (!GameManager.Instance.roomOwner)
            {
                currentImage = 2;
            }

            messageBubbleText = uiCanvas.transform.Find("MessageBubble/BubbleText").GetComponent<Text>();
            messageBubbleText.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleText1 = uiCanvas.transform.Find("MessageBubble/BubbleText1").GetComponent<Text>();
            messageBubbleText1.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleTrans = uiCanvas.transform.Find("MessageBubble");
            imageClock1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1");
            imageClock2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClock2");
            imageClockRect1 = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1");
            imageClockRect2 = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClock2");
            m_clocklight1_1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_1");
            m_clocklight1_2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_2");
            m_clocklight2_1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_1");
            m_clocklight2_2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_2");

            m_clockdown_1 = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/TextClock1");
            m_clockdown_2 = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/TextClock2");
            m_clockdown_1.text = "";
            m_clockdown_2.text = "";
            // Both clocks are filled to 1, then only the side that matches currentImage passes
            // that 1 on to its update and the other gets 0. For example, currentImage 2 leads to
            // updateClock1(0) and updateClock2(1).
            imageClock1.fillAmount = 1;
            imageClock2.fillAmount = 1;
            updateClock1(currentImage == 1 ? imageClock1.fillAmount : 0);
            updateClock2(currentImage == 2 ? imageClock2.fillAmount : 0);
            hideFollowMsg();
            // In this branch the table drawn is the opponent's UseTableId, while the seat-based
            // default branch uses the local seat's.
            updateTable(oppoInfo.UseTableId);
        }
        else
        {
            // Covers every mode not matched above. playerTime is copied here and scaled by
            // Time.timeScale further down, after the seats are filled.
            playerTime = GameManager.Instance.playerTime;
            eventSystem = Util.GetChildComponent<EventSystem>(uiCanvas, "EventSystem");
            imageClock1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1");
            imageClock2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClock2");
            imageClockRect1 = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClock1");
            imageClockRect2 = Util.GetChildComponent<RectTransform>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClock2");
            m_clocklight1_1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_1");
            m_clocklight1_2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/ImageClockLight1_2");
            m_clocklight2_1 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_1");
            m_clocklight2_2 = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/ImageClockLight2_2");
            // The clock width is read only in this branch, taken from the left clock's rect.
            imageClockWidth = imageClockRect1.rect.width;

            m_clockdown_1 = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1/TextClock1");
            m_clockdown_2 = Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2/TextClock2");
            m_clockdown_1.text = "";
            m_clockdown_2.text = "";

            messageBubbleText = uiCanvas.transform.Find("MessageBubble/BubbleText").GetComponent<Text>();
            messageBubbleText.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleText1 = uiCanvas.transform.Find("MessageBubble/BubbleText1").GetComponent<Text>();
            messageBubbleText1.font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
            messageBubbleTrans = uiCanvas.transform.Find("MessageBubble");

            Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Coin1/CoinNum1").text = PlayerModule.Instance.CoinStr;
            red.gameObject.SetActive(false);
            // The room reward text is written only when a room config exists. Otherwise the label
            // keeps whatever text it already had.
            if (TableData.Instance.CurRoomConfig != null)
            {
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/RoomShow/Text").text = TableData.Instance.CurRoomConfig.RewardMoney.ToString();
            }
            // The red marker on the envelope is active exactly when GetCurCashProgress() equals
            // StaticNum.Hundred, and inactive otherwise.
            Util.FindTransform(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesRed").gameObject.SetActive(CashHandleData.Instance.GetCurCashProgress() == StaticNum.Hundred);
            // Offline play without AI puts the local player's name, avatar, frame and VIP level on
            // both seats, and both VIP badges follow the same level.
            if (GameManager.Instance.offlineMode && !GameManager.Instance.AIMode)
            {
                updateTable(PlayerModule.Instance.TableID);
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").text = PlayerModule.Instance.Name;
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                ResourceManager.Instance.getVerticalHeadSprite(PlayerModule.Instance.HeadIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/Avatar1"));
                Sprite headFrameSprite_left = ResourceManager.Instance.getVerticalHeadFrameSprite(PlayerModule.Instance.HeadFrame);
                if (headFrameSprite_left)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/AvatarFrame1").sprite = headFrameSprite_left;
                }
                if (PlayerModule.Instance.VIP > 0)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/vip1_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base"); ;
                    Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(true);
                    Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/vip1_img/vip1_txt").text = PlayerModule.Instance.VIP.ToString();
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/vip2_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base"); ;
                    Util.FindTransform(uiCanvas, "UIRect/Player2/vip2_img").gameObject.SetActive(true);
                    Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/vip2_img/vip2_txt").text = PlayerModule.Instance.VIP.ToString();
                }
                else
                {
                    Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(false);
                    Util.FindTransform(uiCanvas, "UIRect/Player2/vip2_img").gameObject.SetActive(false);
                }

                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").text = PlayerModule.Instance.Name;
                ResourceManager.Instance.getVerticalHeadSprite(PlayerModule.Instance.HeadIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/Avatar2"));
                Sprite headFrameSprite_right = ResourceManager.Instance.getVerticalHeadFrameSprite(PlayerModule.Instance.HeadFrame);
                if (headFrameSprite_right)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/AvatarFrame2").sprite = headFrameSprite_right;
                }
            }
            else
            {
                // Seat-based games read each side from TableData. An empty local icon falls back
                // to the player's own HeadIcon, while an empty opponent icon falls back to
                // headIconDefault.
                s_room_seat selfInfo = TableData.Instance.getSelfInfo();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Name1").text = selfInfo.Nick;
                string headIcon = selfInfo.HeadIcon.Length == 0 ? PlayerModule.Instance.HeadIcon : selfInfo.HeadIcon;
                ResourceManager.Instance.getVerticalHeadSprite(headIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/Avatar1"));
                Sprite headFrameSprite = ResourceManager.Instance.getVerticalHeadFrameSprite(selfInfo.HeadFrame);
                if (headFrameSprite)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/AvatarClock1/AvatarFrame1").sprite = headFrameSprite;
                }
                // Score texts show each seat's TotalScore, and each VIP badge follows that seat's
                // own VipLvl instead of PlayerModule's.
                scoreLeft.text = selfInfo.TotalScore.ToString();
                if (selfInfo.VipLvl > 0)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/vip1_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base");;
                    Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(true);
                    Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/vip1_img/vip1_txt").text = selfInfo.VipLvl.ToString();
                }
                else
                {
                    Util.FindTransform(uiCanvas, "UIRect/Player1/vip1_img").gameObject.SetActive(false);
                }

                s_room_seat oppoInfo = TableData.Instance.getOpponentInfo();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Name2").text = oppoInfo.Nick;
                headIcon = oppoInfo.HeadIcon.Length == 0 ? PlayerModule.headIconDefault : oppoInfo.HeadIcon;
                ResourceManager.Instance.getVerticalHeadSprite(headIcon, Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/Avatar2"));
                headFrameSprite = ResourceManager.Instance.getVerticalHeadFrameSprite(oppoInfo.HeadFrame);
                if (headFrameSprite)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/AvatarClock2/AvatarFrame2").sprite = headFrameSprite;
                }
                scoreRight.text = oppoInfo.TotalScore.ToString();
                if (oppoInfo.VipLvl > 0)
                {
                    Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/vip2_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_vip_base"); ;
                    Util.FindTransform(uiCanvas, "UIRect/Player2/vip2_img").gameObject.SetActive(true);
                    Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/vip2_img/vip2_txt").text = oppoInfo.VipLvl.ToString();
                }
                else
                {
                    Util.FindTransform(uiCanvas, "UIRect/Player2/vip2_img").gameObject.SetActive(false);
                }

                // The table drawn here is the one the local seat is using.
                updateTable(selfInfo.UseTableId);
                if (!GameManager.Instance.isReplay && GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_3BALLS_CHL && GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_3BALLS_COLLISION &&
                    GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_3BALLS_NORMAL && GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_3BALLS_SCORE &&
                    GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_ARENA_3BALLS_COLLISION && GameManager.Instance.GameMode != GameConst.GAME_MODE_ONLINE_ARENA_3BALLS_SCORE)//该模式不需要显示更换球桌信息
                {
                    // Shows the left bubble when the local player's own table is the one in use,
                    // differs from the opponent's, and is not INIT_CUE_TABLE. Both bubbles are
                    // first scaled to 0 at once, then grown to 1 over 0.3 s, and hideTableMsg runs
                    // 5 s later.
                    if (oppoInfo.MyTableId != selfInfo.MyTableId && selfInfo.MyTableId != GameConst.INIT_CUE_TABLE && selfInfo.MyTableId == selfInfo.UseTableId)
                    {
                        Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").GetComponent<RectTransform>().DOScale(0, 0);
                        Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").GetComponent<RectTransform>().DOScale(0, 0);
                        Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").gameObject.SetActive(true);
                        Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Chat1/TableMsg1/MsgArr1/Text").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                        Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player1/Chat1/TableMsg1/MsgArr1/Text").text = CommonFun.ReturnTxt(StaticStrings.MyTable);
                        Invoke("hideTableMsg", 5f);
                        hideFollowMsg();
                        Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").GetComponent<RectTransform>().DOScale(1, 0.3f);
                        Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").GetComponent<RectTransform>().DOScale(1, 0.3f);
                    }
                    // Does the same for the opponent's table being in use, with the right bubble
                    // and its button sprite. Both conditions cannot be true together: together
                    // they would make the two MyTableId values equal, which the first test rules
                    // out.
                    if (oppoInfo.MyTableId != selfInfo.MyTableId && oppoInfo.MyTableId != GameConst.INIT_CUE_TABLE && oppoInfo.MyTableId == selfInfo.UseTableId)
                    {
                        Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").GetComponent<RectTransform>().DOScale(0, 0);
                        Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").GetComponent<RectTransform>().DOScale(0, 0);
                        Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/Chat2/TableMsg2/MsgArr2/BtnUseSelf").sprite = ResourceManager.Instance.getSpriteFromAtlas("ui_btn_icon_add"); ;
                        Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Chat2/TableMsg2/MsgArr2/BtnUseSelf/Text").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                        Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").gameObject.SetActive(true);
                        Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Chat2/TableMsg2/MsgArr2/Text").font = ResourceManager.Instance.GetFont("common/fonts/simhei.font").GetFont();
                        Util.GetChildComponent<Text>(uiCanvas, "UIRect/Player2/Chat2/TableMsg2/MsgArr2/Text").text = CommonFun.ReturnTxt(StaticStrings.MyTable);
                        hideFollowMsg();
                        Invoke("hideTableMsg", 5f);
                        Util.FindTransform(uiCanvas, "UIRect/Player1/Chat1/TableMsg1").GetComponent<RectTransform>().DOScale(1, 0.3f);
                        Util.FindTransform(uiCanvas, "UIRect/Player2/Chat2/TableMsg2").GetComponent<RectTransform>().DOScale(1, 0.3f);
                    }
                    // When the two seat scores add up to exactly 1, for example 1 and 0, a
                    // follow-check request carrying the opponent's user id is sent.
                    if (oppoInfo.TotalScore + selfInfo.TotalScore == 1)
                    {
                        //check follow
                        comm_check_following_tos req = new comm_check_following_tos();
                        req.Userids.Add(oppoInfo.Userid);
                        NetService.Instance.Send(req);
                    }
                }
            }

            // Scales the copied time by the current time scale. With timeScale 1 it stays the
            // same; with timeScale 2 a value of 30 becomes 60.
            playerTime = playerTime * Time.timeScale;
            Invoke("showStartTips", 0.2f);
            if (!GameManager.Instance.roomOwner)
            {
                currentImage = 2;
            }
            // Same clock setup as the PVE-AI branch: both clocks are filled, and only the side
            // that matches currentImage receives the full value.
            imageClock1.fillAmount = 1;
            imageClock2.fillAmount = 1;
            updateClock1(currentImage == 1 ? imageClock1.fillAmount : 0);
            updateClock2(currentImage == 2 ? imageClock2.fillAmount : 0);
        }
        // From here on the code runs for every mode. hideUI is scheduled 0.01 s later, and then
        // the envelope progress is drawn.
        Invoke("hideUI", 0.01f);
        var cashProgress = CashHandleData.Instance.GetCurCashProgress();
        // When CurTaskCashProgress equals StaticNum.Hundred, the text shows 100% and the bar is
        // full. Otherwise the value from GetCurCashProgress is printed with two decimals, so 37.5
        // becomes "37.50%". That value times StaticNum.PointZeroOne is used for the bar, and Unity
        // clamps Scrollbar.size to the range 0 to 1.
        if (CashHandleData.Instance.CurTaskCashProgress == StaticNum.Hundred)
        {
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesTxt").text = "100%";
            Util.GetChildComponent<Scrollbar>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesBar").size = 1f;
        }
        else
        {
            Util.GetChildComponent<Text>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesTxt").text = cashProgress.ToString("0.00") + "%";
            Util.GetChildComponent<Scrollbar>(uiCanvas, "UIRect/RedEnvelopes1/RedEnvelopesBar").size = cashProgress * StaticNum.PointZeroOne;
        }
        // The cash and coin-bank tip texts are cleared at each scene start, so no tip from an
        // earlier game remains.
        AddCashTips.text = "";
        AddCoinBankTips.text = "";
        if (!(GuideManager.Instance.IsGuide && GameManager.Instance.pveMode))//不是新手引导的pve
        {
            // The scrolling message appears after StaticNum.PointFive seconds. This sequence is
            // started with an explicit Play and does not call SetAutoKill.
            Sequence q = DOTween.Sequence();
            q.AppendInterval(StaticNum.PointFive);
            q.AppendCallback(() =>
            {
                _ShowScrollMsg();
            });
            q.Play();
        }
        if (GameManager.Instance.isReplay)
        { 
            // GameResult is checked for null first, so Winnerid is read only when a result exists.
            if(TableData.Instance.GameResult == null || TableData.Instance.GameResult.Winnerid == 0)//游戏中途退出
            {
                resetReplay();
            }
        }
        // The guide-mask check runs as a coroutine on this component, so it stops if this
        // GameObject is deactivated or destroyed.
        StartCoroutine(_judgeShowGuideMask());

        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            // stopTimer is set before the remaining-time request is sent.
            GameManager.Instance.stopTimer = true;
            //从服务器获取剩余时间
            game_pvp_remain_time_tos remainTimeTos = new game_pvp_remain_time_tos();
            NetService.Instance.Send(remainTimeTos);
        }
    }
}
