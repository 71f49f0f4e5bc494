/*
 * Shows in-match broadcast feedback for a ball-potting game: centre-screen effect tips with
 * sounds, a bottom message bubble, warning tip panels and an opponent-disconnect countdown. Effect
 * IDs arrive through DoShowTips, either from local calls or from SYN_EFFECT events, and are merged
 * into m_effectIdList. Update then plays them one at a time through showOneTips and
 * createPotedTips, gated by the mode and type columns of the PotFeedback table. Bubble messages go
 * from ShowMessage into m_msgQueue, and the handleQue flag gives the bubble to one message until
 * HideBubble releases it. Warn tips show at once or wait in m_warnTipList for ShowWarnTipOnChange.
 * The disconnect flow runs on two repeating TimerAxis timers that arrive through OnTimer.
 */
using System;
using UnityEngine;
using GameMain;
using QualeZo;
using Config;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Google.Protobuf;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TPSDK;
using Log = QualeZo.Log;


/// <summary>
/// One instance per scene, reached through Instance; it implements ITimer so TimerAxis can deliver
/// the two disconnect timers to OnTimer.
/// </summary>
public class GameBroadcastController : MonoBehaviour,ITimer
    {
        /// <summary>
        /// Pending effect tips as boxed uint values in play order, because Update always takes
        /// index 0 next. Code that reads entries casts them back to uint, so only uint may be
        /// stored here.
        /// </summary>
        ArrayList m_effectIdList = new ArrayList();
        /// <summary>
        /// Deferred warn tips; each array holds a Broadcast1 ID at index 0 and display arguments
        /// after it. Contains compares array references, so two separate arrays with equal contents
        /// are both kept.
        /// </summary>
        private List<object[]> m_warnTipList = new List<object[]>();
        /// <summary>
        /// ShowMsg entries waiting for the bubble; handleMsg dequeues them one at a time.
        /// </summary>
        private Queue m_msgQueue = new Queue();
        /// <summary>
        /// Assigned in Awake; Instance only searches the scene while this is still null.
        /// </summary>
        private static GameBroadcastController m_instance;
        /// <summary>
        /// The tip object now on screen. Update starts no new tip while it is non-null, and Unity's
        /// null comparison turns true once the object is destroyed, so destroying it is what
        /// releases the next pending ID.
        /// </summary>
        GameObject m_effectGameObject;
        /// <summary>
        /// tableEffectTipsParent is the parent every spawned tip is attached to and centred in.
        /// </summary>
        [Header("中间特效类型提示")]
        public GameObject tableEffectTipsParent;
        /// <summary>
        /// Prefab used by createPotedTips for IDs 42 and 47.
        /// </summary>
        public GameObject tableEffectTips;

        /// <summary>
        /// The up prefab serves IDs 1 to 9, 16, 18 to 20, 26, 36, 37 and 40; the down prefab serves
        /// 21 to 25, 27 to 34 and 41.
        /// </summary>
        public GameObject potedTips_up_Prefabs;
        public GameObject potedTips_down_Prefabs;

        public GameObject potedTips_one_Prefabs;
        public GameObject potedTips_two_Prefabs;
        /// <summary>
        /// Used for IDs 17, 44, 45 and 46.
        /// </summary>
        public GameObject potedTips_perfect_Prefabs;

        /// <summary>
        /// continueshot2 to continueshot7 map to IDs 10 to 15 in order; continueshotCom is used for
        /// ID 35, which has its own tween sequence in showOneTips.
        /// </summary>
        public GameObject potedTips_continueshot2;
        public GameObject potedTips_continueshot3;
        public GameObject potedTips_continueshot4;
        public GameObject potedTips_continueshot5;
        public GameObject potedTips_continueshot6;
        public GameObject potedTips_continueshot7;
        public GameObject potedTips_continueshotCom;

        /// <summary>
        /// linkScore is used for ID 38 and shows TableDataSnk.LinkScore; linkCombo is used for ID
        /// 43 and shows the combo count as digits.
        /// </summary>
        public GameObject potedTips_snk_linkScore;
        public GameObject potedTips_bonus_linkCombo;


        /// <summary>
        /// Set when a tip that isSadTips accepts is spawned. While it is true, showOneTips drops
        /// every tip, and setFxIsPlaying clears it 0.4 seconds later.
        /// </summary>
        bool m_isPlayedSadTips = false;
        [HideInInspector]
        public bool FXIsPlaying = false;

        /// <summary>
        /// Cached bubble transform, filled lazily by messageBubbleTrans.
        /// </summary>
        Transform m_messageBubbleTrans;
        /// <summary>
        /// messageBubbleText takes the main text. For IDs 2 and 13, messageBubbleText1 takes the
        /// text after the ball icons; for other IDs it is cleared.
        /// </summary>
        public Text messageBubbleText;
        public Text messageBubbleText1;

        /// <summary>
        /// True while the bubble is free. handleMsg sets it to false when it takes a message, and
        /// the completion of HideBubble sets it back, so one message owns the bubble at a time.
        /// </summary>
        public bool handleQue = true;
   
        /// <summary>
        /// Cached by PotedBallsGUI and searched again on each access while it is still null.
        /// </summary>
        private PotedBallsGUIController m_potedBallsGUI;

        /// <summary>
        /// Before Awake has run, this falls back to finding the GameController object by name and
        /// caches its component.
        /// </summary>
        public static GameBroadcastController Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = GameObject.Find("GameController").GetComponent<GameBroadcastController>();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// SELFDATA_READY is registered here rather than in eventStart, so a controller that skips
        /// registration in Start can still register its sync listeners once self data arrives.
        /// </summary>
        void Awake()
        {
            m_instance = this;
            //2040 进入局做initdata
            Singleton<QualeZo.EventEngine>.Instance.AddEventListener((int)EventID.SELFDATA_READY, OnEvent);
            
        }

        /// <summary>
        /// Inside the match panel, registration waits for SELFDATA_READY, which reaches eventStart
        /// through OnEvent.
        /// </summary>
        void Start()
        {
            if (!GameConst.IsInMatchPanel)
            {
                eventStart();
            }
        }
        
        /// <summary>
        /// Removes all three listeners, including SELFDATA_READY from Awake.
        /// </summary>
        private void OnDestroy()
        {
            _removeEventListener();
        }

        /// <summary>
        /// Can run more than once: from Start and again on each SELFDATA_READY. It also resets the
        /// disconnect flag for the new round.
        /// </summary>
        private void eventStart()
        {
            _registerEventListener();
            m_isShowingDisconnect = false;
        }

        private void _registerEventListener()
        {

            //播放播报动画(1/2)
            Singleton<QualeZo.EventEngine>.Instance.AddEventListener((int)EventID.SYN_EFFECT, OnEvent);
            Singleton<QualeZo.EventEngine>.Instance.AddEventListener((int)EventID.SYN_BROADCAST, OnEvent);
        }

        private void _removeEventListener()
        {

            //2040 进入局做initdata
            Singleton<QualeZo.EventEngine>.Instance.RemoveEventListener((int)EventID.SELFDATA_READY, OnEvent);
            //播放播报动画(2/2)
            Singleton<QualeZo.EventEngine>.Instance.RemoveEventListener((int)EventID.SYN_EFFECT, OnEvent);
            Singleton<QualeZo.EventEngine>.Instance.RemoveEventListener((int)EventID.SYN_BROADCAST, OnEvent);
        }

        /// <summary>
        /// The content type depends on the event: a game_table_effect_syn_toc for SYN_EFFECT and a
        /// boxed BROADCAST_TYPE for SYN_BROADCAST; SELFDATA_READY ignores content.
        /// </summary>
        private void OnEvent(object nEventID, object content)
        {
            EventID eventID = (EventID)nEventID;
            if (eventID == EventID.SELFDATA_READY)
            {
                eventStart();
            }
            else if (eventID == EventID.SYN_EFFECT)
            {
                game_table_effect_syn_toc body = (game_table_effect_syn_toc)content;
                // EffectType 2 queues a tip by ID, 3 plays the ID as a SoundID, and any other type
                // is ignored. These are the type values DispatchEventEffectSelf sends as 2.
                if (body.EffectType == 2)
                {
                    uint tipsId = (uint)body.EffectId;
                    DoShowTips(tipsId);
                }
                else if (body.EffectType == 3)
                {
                    UnityEngine.Debug.Log(GameManager.Instance.isStopPlayAudio);
                    // The sound is skipped while GameManager.isStopPlayAudio is set; tips are not
                    // affected by it.
                    if (!GameManager.Instance.isStopPlayAudio)
                        GameMain.AudioManager.PlayEffect((SoundID)body.EffectId, null);
                }
            }
            else if (eventID == EventID.SYN_BROADCAST)
            {
                // The server broadcast type is mapped to a warn tip or tip in showWarnMsg.
                showWarnMsg((BROADCAST_TYPE)content);
            }
        }
        #region 同步特效相关
        /// <summary>
        /// Shows the tip locally at once through DoShowTips, then, if needSyn is set, sends it with
        /// effect type 2, the type OnEvent routes to DoShowTips on the receiving side. ID 0 is
        /// dropped before anything happens.
        /// </summary>
        public void DispatchEventEffectSelf(int effectID, bool needSyn = true)
        {
            if (effectID == 0)
                return;

            int eid = effectID;
            uint id = (uint)eid;
            DoShowTips(id);
            if (needSyn)
            {
                DispatchEventEffectSyn(2, eid, "");
            }
        }

        /// <summary>
        /// Enum overload; the enum value is used as the numeric effect ID.
        /// </summary>
        public void DispatchEventEffectSelf(EBroadcastEffect effect, bool needSyn = true)
        {
            DispatchEventEffectSelf((int)effect, needSyn);
        }

        /// <summary>
        /// The two branches are independent. Online play sends the effect to the server, and PVP or
        /// AI mode also records it as a server-side message in PlayBackData, so both can fire for
        /// one call. Both wait two seconds in coroutines, and ID 0 is dropped.
        /// </summary>
        public virtual void DispatchEventEffectSyn(int effectType, int effectID, string poteName = "")
        {
            if (effectID == 0)
                return;

            if (!GameManager.Instance.offlineMode)
            {
                game_table_effect_syn_tos effect = new game_table_effect_syn_tos();
                effect.EffectType = effectType;
                effect.EffectId = effectID;
                effect.PotName = poteName;
                StartCoroutine(sendEffect(effect));
            }

            if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
            {
                game_table_effect_syn_toc effect = new game_table_effect_syn_toc();
                effect.EffectType = effectType;
                effect.EffectId = effectID;
                effect.PotName = poteName;
                StartCoroutine(addEffect(effect));
            }


        }


        /// <summary>
        /// Runs as a coroutine on this component, so it stops without recording if the GameObject
        /// is destroyed or deactivated within the two seconds.
        /// </summary>
        public IEnumerator addEffect(game_table_effect_syn_toc toc)
        {
            yield return new WaitForSeconds(2.0f);
            Singleton<PlayBackData>.Instance.AddMsg(toc, "game_table_effect_syn_toc");
        }

        /// <summary>
        /// Same two-second delay as addEffect, so the local tip has already been queued well before
        /// the server sees the effect.
        /// </summary>
        public IEnumerator sendEffect(game_table_effect_syn_tos msg )
        {
            yield return new WaitForSeconds(2.0f);
            NetService.Instance.Send(msg, true);
        }

        //播报首先组合在一起添加的列表中
        public void DoShowTips(uint effectId)
        {
            if (m_effectIdList.Contains(effectId) == false)
            {
                m_effectIdList.Add(effectId);
            }

            if (GameManager.Instance.isWhiteOrBlackInPot)
                return;

            //黑球入袋
            if (effectId == 28)
            {
                GameManager.Instance.isWhiteOrBlackInPot = true;
                m_effectIdList.Clear();
                m_effectIdList.Add(effectId);
                return;
            }
            
            if (effectId == 30 && effectId == 34)
            {
                m_effectIdList.Clear();
                m_effectIdList.Add(effectId);
            } else if (effectId >= 10 && effectId <= 17)
            {
                //打进完美一击要把其他打进几颗的播报给去掉
                if (effectId == 16)
                {
                    // Walks backwards so RemoveAt does not shift entries not yet visited. Example:
                    // pending [3, 10, 11, 16] becomes [3], and then 16 is added back to give [3,
                    // 16].
                    for (int i = m_effectIdList.Count - 1; i >= 0; i--)
                    {
                        if ((uint)m_effectIdList[i] >= 10 && (uint)m_effectIdList[i] <= 17)
                        {
                            m_effectIdList.RemoveAt(i);
                        }
                    }
                    if (m_effectIdList.Contains(effectId) == false)
                    {
                        m_effectIdList.Add(effectId);
                    }
                }
                else
                {
                    // The count is taken once; nothing is removed inside this scan.
                    int max = m_effectIdList.Count;
                    bool noHigherCombo = true;
                    for (int i = 0; i < max; i++)
                    {
                        // Only combo IDs 10 to 17 other than 16 are compared; a larger one clears
                        // noHigherCombo. Example: pending 12 and new 11 clears it, so the add
                        // below is skipped.
                        if ((uint)m_effectIdList[i] >= 10 && (uint)m_effectIdList[i] <= 17 && (uint)m_effectIdList[i] != 16)
                        {
                            if ((uint)m_effectIdList[i] > effectId)
                            {
                                noHigherCombo = false;
                            }
                        }
                    }
                    if (noHigherCombo && m_effectIdList.Contains(effectId) == false)
                    {
                        m_effectIdList.Add(effectId);
                    }
                }
            }
            else
            {
                if (m_effectIdList.Contains(effectId) == false)
                {
                    m_effectIdList.Add(effectId);
                }
            }
        }

        /// <summary>
        /// Destroys the current tip at once so the new one replaces it without waiting for Update;
        /// num reaches createPotedTips as the combo count used by ID 43. m_effectIdList is left
        /// untouched.
        /// </summary>
        public void ShowTipsImmediately(uint effectId, int num = 0)
        {
            if (m_effectGameObject != null)
            {
                GameObject.DestroyImmediate(m_effectGameObject);
            }

            showOneTips(effectId, num);
        }

        /// <summary>
        /// Callers can use this to wait until nothing is playing or pending.
        /// </summary>
        public bool HasShowEffectTips()
        {
            return FXIsPlaying || m_effectIdList.Count > 0;
        }

        /// <summary>
        /// Starts at most one tip per frame and only after the previous tip object is gone.
        /// FXIsPlaying is raised before the call, and showOneTips lowers it again if it spawns
        /// nothing.
        /// </summary>
        void Update()
        {
            if (m_effectGameObject == null)
            {
                if (m_effectIdList.Count > 0)
                {
                    uint effectId = (uint)m_effectIdList[0];
                    m_effectIdList.RemoveAt(0);
                    FXIsPlaying = true;
                    showOneTips(effectId);
                }
            }
        }

        //当前正在播放的播报
        void showOneTips(uint effectId, int comboCount = 0)
        {
            uint nId = effectId;
            // The config gives the mode and type gates, the texture name (Effect) and the sound
            // list (Sound).
            PotFeedback config = TableManager.Instance.GetTableItem<Config.PotFeedback>(nId, -1); 
            // All four checks must pass. Within 0.4 seconds after a tip accepted by isSadTips,
            // every tip is dropped by the m_isPlayedSadTips check.
            if (config != null && m_isPlayedSadTips == false && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type))
            {
                m_effectGameObject = createPotedTips((int)effectId, config, comboCount);
                if (m_effectGameObject != null)
                {
                    m_effectGameObject.GetComponent<RectTransform>().SetParent(tableEffectTipsParent.transform);
                    m_effectGameObject.transform.localPosition = new Vector3(0, 0, 0);
                    
                    if (effectId == 35)
                    {
                        // Scale for ID 35 against the reference 1280x720 layout. Orthographic size
                        // 4 on a 1280x720 screen gives 4*1.778/(4*1.778) = 1; on a 2340x1080
                        // screen it gives 7.111/8.667 ≈ 0.82, so wider screens get a smaller tip.
                        m_effectGameObject.transform.localScale = Vector3.one * 4 * (1280f/720f) / (Camera.main.orthographicSize * Screen.width/Screen.height);
                    }
                    else
                    {
                        //标记为连击
                        if (effectId >= 10 && effectId <= 17)
                        {
                            // Combo IDs 10 to 17 keep their prefab scale; all other IDs are
                            // enlarged by 10 percent.
                            m_effectGameObject.transform.localScale = Vector3.one;

                        }else
                            m_effectGameObject.transform.localScale = Vector3.one * 1.1f;
                    }
                    m_effectGameObject.transform.localEulerAngles = Vector3.zero;

                    if (effectId == 35)
                    {
                        // Positions are authored for orthographic size 4. At size 5, _rate is 0.8,
                        // so startY = 91.2, startX = -164 and endX = 240.
                        float _rate = 4.0f / Camera.main.orthographicSize;
                        float startY = 114 * _rate;// 第一阶段Y,进来时的位置
                        float startX = -205 * _rate; // 第二阶段X

                        float endX = 300 * _rate;  //第三阶段X
                        
                        Transform _ui = m_effectGameObject.transform.Find("UI");
                        _ui.GetComponent<CanvasGroup>().alpha = 0;
                        _ui.transform.localPosition = new Vector3(startX, startY);
                        _ui.GetComponent<CanvasGroup>().DOFade(1, 0.05f);  //第一阶段
                        // Timeline: fade in over 0.05 seconds and slide to endX over 0.1 seconds;
                        // then a 0.95-second fade to the alpha it already has serves as a hold;
                        // then fade out and rise over 0.2 seconds. The final callback destroys
                        // whatever m_effectGameObject holds when it fires, which releases Update
                        // for the next tip.
                        _ui.transform.DOLocalMoveX(endX, 0.1f).OnComplete(() => {
                            _ui.GetComponent<CanvasGroup>().DOFade(1, 0.95f).OnComplete(() => {
                                _ui.GetComponent<CanvasGroup>().DOFade(0, 0.2f);
                                _ui.transform.DOLocalMoveY(160*_rate, 0.2f).OnComplete(()=> {
                                    GameObject.Destroy(m_effectGameObject);
                                });
                            });
                        });
                    }
                    
                    // The tip is activated only after its parent, position, scale and tweens are
                    // set.
                    m_effectGameObject.SetActive(true);
                    
                    // A tip accepted by isSadTips blocks all tips for the 0.4-second window of
                    // setFxIsPlaying.
                    if (isSadTips(effectId))
                    {
                        m_isPlayedSadTips = true;
                    }
                    FXIsPlaying = true;
                    // FXIsPlaying resets after 0.4 seconds however long the tip stays on screen;
                    // the tip object alone gates Update.
                    StartCoroutine(setFxIsPlaying());
                }
                else
                    FXIsPlaying = false;

                // Sounds play whenever the config passed the gates, even if no tip object was
                // created. Groups are split on '|' and only the first two are used; a group may
                // list several names separated by commas, and one is picked at random. Example:
                // "a,b|c" plays a or b, then c.
                if (config.Sound.Length > 0)
                {
                    string[] sound = config.Sound.Split('|');
                    if (sound.Length >= 1)
                    {
                        string _sd1 = "";
                        
                        string[] firstGroupSounds = sound[0].Split(',');
                        
                        if (firstGroupSounds.Length > 1)
                        {
                            // Random.Range with int arguments excludes the maximum, so three names
                            // give index 0, 1 or 2.
                            int m1 = UnityEngine.Random.Range(0, firstGroupSounds.Length);
                            _sd1 = firstGroupSounds[m1];
                        }
                        else if (firstGroupSounds.Length == 1)
                        {
                            _sd1 = firstGroupSounds[0];
                        }

                        //播音效
                        if (_sd1.Length > 0  && _sd1 != "0")
                        {
                            // Sound names are turned into the path
                            // "packres/sound/balls/<name>.mp3".
                            GameMain.AudioManager.PlayEffect("packres/sound/balls/" + _sd1 + ".mp3", null);
                        }
                    }

                    if (sound.Length > 1)
                    {
                        string _sd2 = "";

                        string[] secondGroupSounds = sound[1].Split(',');
                        
                        if (secondGroupSounds.Length > 1)
                        {
                            int m2 = UnityEngine.Random.Range(0, secondGroupSounds.Length);
                            _sd2 = secondGroupSounds[m2];
                        }
                        else if (secondGroupSounds.Length == 1)
                        {
                            _sd2 = secondGroupSounds[0];
                        }

                        //播音效
                        if (_sd2.Length > 0)
                        {
                            GameMain.AudioManager.PlayEffect("packres/sound/balls/" + _sd2 + ".mp3", null);
                        }
                    }
                    
                }
            }
            else
                FXIsPlaying = false;
        }

        /// <summary>
        /// Accepts IDs 23 to 25 and 27 to 34; 26 is excluded, so 26 returns false and 28 returns
        /// true. All accepted IDs use the down prefab, but 21, 22 and 41 use it without being
        /// accepted here.
        /// </summary>
        bool isSadTips(uint id)
        {
            if ((id >= 23 && id <= 25) || (id >= 27 && id <= 34))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each spawned tip starts its own copy; overlapping copies from ShowTipsImmediately each
        /// clear both flags when they finish.
        /// </summary>
        IEnumerator setFxIsPlaying()
        {
            yield return new WaitForSeconds(0.4f);
            FXIsPlaying = false;
            m_isPlayedSadTips = false;
        }

        /// <summary>
        /// An ID with no case in the switch leaves tipsPrefab null, so null is returned and
        /// showOneTips shows nothing. The texture name comes from config.Effect with every
        /// "effect_" removed, so "effect_abc" loads "abc.tex" from the tips texture folder.
        /// </summary>
        GameObject createPotedTips(int effectId, PotFeedback config, int comboCount = 0)
        {
            GameObject tipsPrefab = null;
            GameObject res = null; 
            switch (effectId)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 16:
                case 18:
                case 19:
                case 20:
                case 26:
                case 36:
                case 37:
                case 40:
                    tipsPrefab = potedTips_up_Prefabs;
                    break;
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 41:
                    tipsPrefab = potedTips_down_Prefabs;
                    break;
                case 10:
                    tipsPrefab = potedTips_continueshot2;
                    break;
                case 11:
                    tipsPrefab = potedTips_continueshot3;
                    break;
                case 12:
                    tipsPrefab = potedTips_continueshot4;
                    break;
                case 13:
                    tipsPrefab = potedTips_continueshot5;
                    break;
                case 14:
                    tipsPrefab = potedTips_continueshot6;
                    break;
                case 15:
                    tipsPrefab = potedTips_continueshot7;
                    break;
                case 17:
                case 44:
                case 45:
                case 46:
                    tipsPrefab = potedTips_perfect_Prefabs;
                    break;
                case 35:
                    tipsPrefab = potedTips_continueshotCom;
                    break;
                case 38:
                    tipsPrefab = potedTips_snk_linkScore;
                    break;
                case 42:
                case 47:
                    tipsPrefab = tableEffectTips;
                    break;
                case 43:
                    tipsPrefab = potedTips_bonus_linkCombo;
                    break;
            }

            if (tipsPrefab != null )
            {

                // ID 38 adds the current link score text next to its texture.
                if (effectId == 38)
                {
                    res = GameUtils.Instantiate(tipsPrefab);
                    RawImage img = res.transform.Find("RawImage").GetComponent<RawImage>();
                    Text txt = res.transform.Find("Text").GetComponent<Text>();
                    txt.text = Singleton<TableDataSnk>.Instance.LinkScore.ToString();
                    string effectstr = config.Effect.Replace("effect_", "");
                    Texture tex = Singleton<GameMain.ResourceManager>.Instance.GetTexture("8ball/texture/effecttips/" + effectstr + ".tex").GetTexture();
                    img.texture = tex;
                    img.SetNativeSize();
                }
                else if(effectId == 43)
                {
                    res = GameUtils.Instantiate(tipsPrefab);
                    Text txt1 = res.transform.Find("UI/txt1").GetComponent<Text>();                  
                    Text txt2 = res.transform.Find("UI/txt2").GetComponent<Text>();
                    Text txt3 = res.transform.Find("UI/txt3").GetComponent<Text>();
                    // Two-digit counts are split into separate digit texts: 23 gives "2" and "3",
                    // and 123 gives "12" and "3". Counts below 10, including 0, use the single
                    // txt3.
                    if (comboCount >= 10)
                    {
                        txt3.gameObject.SetActive(false);
                        txt1.gameObject.SetActive(true);
                        txt2.gameObject.SetActive(true);



                        txt1.text = (comboCount / 10).ToString();
                        txt2.text = (comboCount % 10).ToString();
                    }
                    else
                    {
                        txt3.gameObject.SetActive(true);
                        txt1.gameObject.SetActive(false);
                        txt2.gameObject.SetActive(false);
                        txt3.text = comboCount.ToString();
                    }

                    
                }
                else
                {
                    res = GameUtils.Instantiate(tipsPrefab);
                    RawImage img = res.transform.Find("RawImage").GetComponent<RawImage>();
                    string effectstr = config.Effect.Replace("effect_", "");
                    Texture tex = Singleton<GameMain.ResourceManager>.Instance.GetTexture("8ball/texture/effectTips/" + effectstr + ".tex").GetTexture();
                    img.texture = tex;
                    img.SetNativeSize();
                }

            }
            return res;
        }

        /// <summary>
        /// Returns the ID with the highest Order among entries that pass the mode and type gates.
        /// Ties go to the later entry because of &gt;=, and it returns 0 when the list is empty or
        /// nothing passes. Entries must be boxed int. Example: 3 (Order 5), 10 (Order 5) and 28
        /// (Order 9) give 28; with 28 gated out, they give 10.
        /// </summary>
        public int getOrderMaxEffectID(ArrayList list)
        {
            int res = 0;
            int maxOrder = 0;
            for (int i = 0; i < list.Count; i++ )
            {
                int id = (int)list[i];

                PotFeedback config = TableManager.Instance.GetTableItem<Config.PotFeedback>((uint)id, -1);
                if (config != null && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type) && config.Order >= maxOrder)
                {
                    maxOrder = config.Order;
                    res = (int)list[i];
                }
            }
            return res;
        }

        /// <summary>
        /// Maps the current run of pots (myLink) to a combo tip ID, with 0 meaning no tip. The
        /// whole mapping is skipped in InfiniteMode. Values 2 to 7 map to 10 to 15, while 0 and 1
        /// stay 0.
        /// </summary>
        public virtual int returnLinkID()
        {
            int linkID = 0;
            if (GameManager.Instance.InfiniteMode == false )
            {
                // A win in PVP, AI or friend mode without HasChangeOppenerate set returns 16
                // before the run is checked. It also marks IsGetClear when this player's seat is
                // the operating one.
                if ((GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.FriendMode) && GameManager.Instance.iWon && GameManager.Instance.HasChangeOppenerate == false )
                {
                    if (Singleton<TableData>.Instance.getMySeatId() == Singleton<TableData>.Instance.OperateId)
                    {
                        Singleton<RecordTableData>.Instance.IsGetClear = true;
                    }
                    return 16;
                }

                // This task hook fires on every call with a run of 4 or more, not just once per
                // run.
                if (GameManager.Instance.myLink >= 4)
                {
                    Singleton<VerticalTaskData>.Instance.AddTask3();
                }

                if (GameManager.Instance.myLink == 2)
                    linkID = 10;
                if (GameManager.Instance.myLink == 3)
                    linkID = 11;
                if (GameManager.Instance.myLink == 4)
                    linkID = 12;
                if (GameManager.Instance.myLink == 5)
                    linkID = 13;
                if (GameManager.Instance.myLink == 6)
                    linkID = 14;
                if (GameManager.Instance.myLink == 7)
                    linkID = 15;

                if (GameManager.Instance.myLink > 7)
                {
                    if (GameManager.Instance.InfiniteMode)
                    {
                        linkID = 16;
                    }
                    else
                    {
                        // Above 7, 16 is given only when enough steps have been played: the room
                        // owner compares Step itself, and the other player compares Step minus
                        // YourselfSteps. Example: Step 10 and YourselfSteps 4 gives 6, so linkID
                        // stays 0.
                        if (GameManager.Instance.roomOwner == true)
                        {
                            if (Singleton<TableData>.Instance.Step > 8)
                                linkID = 16;
                        }
                        else
                        {
                            if ((Singleton<TableData>.Instance.Step - GameManager.Instance.YourselfSteps) > 8)
                                linkID = 16;
                        }
                    }
                    
                }
            }
            return linkID;
        }

        /// <summary>
        /// objArr[0] must be a boxed int Broadcast1 ID, and the remaining values are display
        /// arguments. Because the bool comes first, AddWarnTip(true, 10, 3) means Immdiate = true
        /// and objArr = {10, 3}. A tip failing the table gates is dropped in both paths.
        /// </summary>
        public void AddWarnTip(bool Immdiate = false, params System.Object[] objArr)
        {
            if ( objArr == null || objArr.Length == 0)
            {
                return;
            }
            int ID = (int)objArr[0];
            Broadcast1 config = TableManager.Instance.GetTableItem<Broadcast1>((uint)ID, -1);
            if (config != null && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type))
            { 
                if (Immdiate)
                {
                    showWarnTipImmdiate(objArr);
                }
                else
                {
                    if (m_warnTipList.Contains(objArr) == false)
                    {
                        m_warnTipList.Add(objArr);
                    }
                }
            }
        }

        /// <summary>
        /// Used when the tip has no table text: the values after the ID become the panel's
        /// arguments themselves, up to six, and extras are dropped. At least one value must follow
        /// the ID because tips[0] is read unconditionally. Example: {1, "hi", 5} becomes
        /// ShowPanel(MESSAGETIP, "hi", 5, null, null, null, null).
        /// </summary>
        public void AddWarnTip2(params System.Object[] objArr)
        {
            if (objArr == null || objArr.Length == 0)
            {
                return;
            }
            
            int ID = (int)objArr[0];
            Broadcast1 config = TableManager.Instance.GetTableItem<Broadcast1>((uint)ID, -1);
            if (config != null && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type))
            {
                int lenght = objArr.Length;
                object[] tips = new object[lenght - 1];
                for (int i = 1; i < lenght; i++)
                {
                    tips[i - 1] = objArr[i];
                }
                lenght = tips.Length;
                Singleton<GameMain.UIManager>.Instance.ShowPanel(PanelID.MESSAGETIP, tips[0], lenght >= 2 ? tips[1] : null
                        , lenght >= 3 ? tips[2] : null, lenght >= 4 ? tips[3] : null, lenght >= 5 ? tips[4] : null, lenght >= 6 ? tips[5] : null);
            }
        }

        /// <summary>
        /// Picks the pending tip with the highest Order, with ties going to the later one. Null or
        /// empty arrays are skipped, and {0} is returned when nothing qualifies. No mode or type
        /// gate is applied here because AddWarnTip already applied it.
        /// </summary>
        object[] getOrderMaxWarnTipID(List<object[]> list)
        {
            object[] res = new object[] { 0 };
            int maxOrder = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null || list[i].Length == 0)
                {
                    continue;
                }
                int id = (int)list[i][0];

                Broadcast1 config = TableManager.Instance.GetTableItem<Broadcast1>((uint)id, -1);
                if (config != null && config.Order >= maxOrder)
                {
                    maxOrder = config.Order;
                    res = list[i];
                }
            }
            return res;
        }


        /// <summary>
        /// Only one pending tip is shown and the rest are discarded. Example: {11, 3} and {12, 3}
        /// with equal Order show {12, 3}.
        /// </summary>
        public void ShowWarnTipOnChange()
        {
            if (m_warnTipList.Count > 0)
            {
                object[] warnTipId = getOrderMaxWarnTipID(m_warnTipList);
                showWarnTipImmdiate(warnTipId);
            }

            m_warnTipList.Clear();
            
        }

        /// <summary>
        /// ID 1 is forwarded to AddWarnTip2, which shows obj[1] as the text. Passing the array to
        /// the params parameter forwards the same array, not a wrapped one. Other IDs use the
        /// localised BroadcastName as the first argument, followed by up to five values from obj[1]
        /// onward, so at least one value must follow the ID.
        /// </summary>
        void showWarnTipImmdiate(object[] obj)
        {
            if (obj == null || obj.Length == 0)
            {
                return;
            }
            int id = (int)obj[0];
            if (id == 1)
            {
                AddWarnTip2(obj);
                return;
            }
            Broadcast1 config = TableManager.Instance.GetTableItem<Broadcast1>((uint)id, -1);
            string txt = CommonFun.ReturnTxt(config.BroadcastName);
            
            int lenght = obj.Length;
            object[] tips = new object[lenght - 1];
            for (int i = 1; i < lenght; i++)
            {
                tips[i - 1] = obj[i];
            }
            lenght = tips.Length;
            Singleton<GameMain.UIManager>.Instance.ShowPanel(PanelID.MESSAGETIP, txt, tips[0], lenght >= 2 ? tips[1] : null
                    , lenght >= 3 ? tips[2] : null, lenght >= 4 ? tips[3] : null, lenght >= 5 ? tips[4] : null, lenght >= 6 ? tips[5] : null);
        }

        /// <summary>
        /// Disconnect shows its tip immediately and sets IsDelayShowResult; both delay types wait
        /// in m_warnTipList for ShowWarnTipOnChange. The trailing 3 is the first display argument,
        /// and GOLD_NINE queues a centre tip instead of a warn tip.
        /// </summary>
        private void showWarnMsg(BROADCAST_TYPE type)
        {
            switch (type)
            {
                case BROADCAST_TYPE.DISCONNECT_NETWORK://断线
                    Singleton<TableDataSnk>.Instance.IsDelayShowResult = true;
                    Instance.AddWarnTip(true, 10, 3);
                    break;
                case BROADCAST_TYPE.DELAY_NETWORK_360://延迟（360-500之间）
                    Instance.AddWarnTip(false, 12, 3);
                    break;
                case BROADCAST_TYPE.DELAY_NETWORK://延迟（500到10000之间）
                    Instance.AddWarnTip(false, 11, 3);
                    break;
                case BROADCAST_TYPE.GOLD_NINE:
                    Log.Info("播放小金效果");
                    if (Singleton<TableData>.Instance.getMySeatId() == Singleton<TableData>.Instance.OperateId)
                    {
                        Singleton<RecordTableData>.Instance.IsGetGoldNine = true;
                    }
                    this.DoShowTips((uint)EBroadcastEffect.SMALLGOLD);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Looked up once under UICanvas and cached; the UICanvas object must exist when this is
        /// first read.
        /// </summary>
        [HideInInspector]
        public Transform messageBubbleTrans
        {
            get
            {
                if (m_messageBubbleTrans == null)
                {
                    Transform uiCanvas = GameObject.Find("UICanvas").transform;
                    m_messageBubbleTrans = uiCanvas.FindTransform("MessageBubble");
                }
                return m_messageBubbleTrans;
            }
        }

        /// <summary>
        /// Returns null when the UICanvas/PotedBallsGUI path is missing and searches again on the
        /// next access.
        /// </summary>
        [HideInInspector]
        public PotedBallsGUIController PotedBallsGUI
        {
            get
            {
                if (m_potedBallsGUI == null)
                {
                    GameObject go = GameObject.Find("UICanvas/PotedBallsGUI");
                    if (go)
                    {
                        m_potedBallsGUI = go.GetComponent<PotedBallsGUIController>();
                    }
                }
                return m_potedBallsGUI;
            }
        }

        /// <summary>
        /// Removes the ball icons that showMsg adds, which are the children named
        /// "ball&lt;number&gt;". Object.Destroy is deferred until the end of the frame, so
        /// childCount and the indices stay stable during this loop.
        /// </summary>
        private void clearMessageBubbleBallImg()
        {
            if (messageBubbleTrans != null)
            {
                int max = messageBubbleTrans.childCount;
                for (int i = 0; i < max; i++)
                {
                    if (messageBubbleTrans.GetChild(i).gameObject.name.Substring(0, 4) == "ball")
                    {
                        GameObject.Destroy(messageBubbleTrans.GetChild(i).gameObject);
                    }
                }
            }
        }

     
        /// <summary>
        /// A delay of 0 shows the message at once and bypasses both the queue and the handleQue
        /// flag. Otherwise the message is queued and handleMsg runs after the delay. If handleMsg
        /// finds the bubble busy it returns, and the entry is shown later from the completion of
        /// HideBubble.
        /// </summary>
        public void ShowMessage(int id, object[] param = null, float hideTime = 3.0f, bool isForver = false, float delay = 0.2f)
        {
            Broadcast2 config = TableManager.Instance.GetTableItem<Broadcast2>((uint) id, -1);
            if (config != null && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type))
            {
                var msg = new ShowMsg();
                msg.id = id;
                msg.param = param;
                msg.hideTime = hideTime;
                msg.isForver = isForver;

                if (delay == 0)
                {
                    showMsg(msg);
                    return;
                }
                m_msgQueue.Enqueue(msg);
                Sequence delaySeq = DOTween.Sequence();
                delaySeq.AppendInterval(delay);
                delaySeq.AppendCallback(() => { handleMsg(); });
            }
        }

        /// <summary>
        /// Enum overload; the enum value is used as the Broadcast2 ID.
        /// </summary>
        public void ShowMessage(EBroadcastMessage message,object[] param = null, float hideTime = 3.0f, bool isForver = false, float delay = 0.2f)
        {
            ShowMessage((int) message, param, hideTime, isForver, delay);
        }

        /// <summary>
        /// DOKill stops only tweens that target this RectTransform; a delay sequence already
        /// started by HideBubble is a separate sequence and still fires. The bubble is reset to
        /// zero width at its fixed position and then grows to full width over 0.3 seconds.
        /// </summary>
        public void showBubble()
        {
            if (messageBubbleTrans != null)
            {
                messageBubbleTrans.GetComponent<RectTransform>().DOKill();
                messageBubbleTrans.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
                messageBubbleTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-35, -458);
                messageBubbleTrans.gameObject.SetActive(true);
                messageBubbleTrans.GetComponent<RectTransform>().DOScaleX(1, 0.3f);
            }
        }

        /// <summary>
        /// Claims the bubble or returns if another message holds it. When more than one message is
        /// waiting, the one dequeued is shortened to 1 second: three queued 3-second messages show
        /// for 1, 1 and 3 seconds. With an empty queue, the flag is released again.
        /// </summary>
        void handleMsg()
        {
            if (handleQue)
                handleQue = false;
            else
                return;
            if (m_msgQueue.Count > 0)
            {
                if (m_msgQueue.Count == 1)
                {
                    showMsg((ShowMsg) m_msgQueue.Dequeue());
                }
                else
                {
                    var msg = (ShowMsg) m_msgQueue.Dequeue();
                    msg.hideTime = 1.0f;
                    showMsg(msg);
                }
            }
            else
            {
                handleQue = true;
            }
        }

        /// <summary>
        /// After delayTime, the bubble slides down off-screen over 0.3 seconds. Its completion
        /// resets the scale, clears icons and the second text, releases handleQue and calls
        /// handleMsg, which chains the next queued message.
        /// </summary>
        public void HideBubble(float delayTime)
        {
            Sequence delaySeq = DOTween.Sequence();
            delaySeq.AppendInterval(delayTime);
            delaySeq.AppendCallback(() =>
            {
                if (messageBubbleTrans != null)
                {
                    messageBubbleTrans.GetComponent<RectTransform>().DOAnchorPosY(-1000, 0.3f).OnComplete(() =>
                    {
                        messageBubbleTrans.GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
                        messageBubbleTrans.gameObject.SetActive(false);
                        clearMessageBubbleBallImg();
                        handleQue = true;
                        messageBubbleText1.text = "";
                        handleMsg();
                    });
                }
            });
        }

        /// <summary>
        /// The queue is emptied now; the slide-out starts on DOTween's next update, and its
        /// completion releases handleQue.
        /// </summary>
        public void HideAllMessage()
        {
            m_msgQueue.Clear();
            HideBubble(0);
        }

        /// <summary>
        /// Table text is split on "@$@" markers, and parameters are placed between the pieces. The
        /// ball icon layout of IDs 2 and 13 needs childControlWidth, which is set before any icons
        /// are added.
        /// </summary>
        void showMsg(ShowMsg msg)
        {
            if (messageBubbleTrans == null )
            {
                return;
            }

            messageBubbleTrans.GetComponent<HorizontalLayoutGroup>().childControlWidth = true;

            clearMessageBubbleBallImg();
            string txt = "";
            int id = msg.id;
            string[] tempTxt;
            Broadcast2 config = TableManager.Instance.GetTableItem<Broadcast2>((uint)id, -1);
            if (config != null && GameManager.Instance.isShowBroadcastByMode(config.ModeType) && isShowBroadcastByType(config.Type))
            {
                txt = CommonFun.ReturnTxt(config.BroadcastName);
                tempTxt = txt.Split(new string[] { "@$@" }, StringSplitOptions.None);
                
                // IDs 2 and 13 need param[0] to be a List<int> of ball numbers. If that list is
                // empty, neither text is changed and the bubble still opens with its existing
                // text.
                if (id == 2 || id == 13)
                {
                    if (msg.param[0] != null)
                    {
                        List<int> list = msg.param[0] as List<int>;
                        if (list.Count > 0)
                        {
                            if (id == 13)
                            {
                                // ID 13 keeps the list order and any duplicates. SetSiblingIndex(i
                                // + 1) places the icons after the first child, in list order.
                                for (int i = 0; i < list.Count; i++)
                                {
                                    GameObject _potedBall = new GameObject();
                                    _potedBall.name = "ball" + list[i];
                                    _potedBall.AddComponent<UnityEngine.UI.Image>().sprite = PotedBallsGUI.ReturnPotedBall(list[i]);
                                    _potedBall.GetComponent<Image>().SetNativeSize();
                                    _potedBall.transform.SetParent(messageBubbleTrans);
                                    _potedBall.transform.SetSiblingIndex(i + 1);
                                    _potedBall.transform.localScale = Vector3.one;
                                    _potedBall.transform.localPosition = Vector3.one;
                                }
                            }
                            else if (id == 2)
                            {
                                // ID 2 drops repeated numbers, keeping the first of each, and
                                // shows at most 15 icons. Example: [3, 3, 5] gives icons ball3 and
                                // ball5. A ball number beyond the sprite array gets a null sprite.
                                List<int> tempList = new List<int>();
                                for (int i = 0; i < list.Count; i++ )
                                {
                                    if (tempList.IndexOf(list[i]) < 0)
                                    {
                                        tempList.Add(list[i]);
                                    }
                                }

                                for (int i = 0; i < tempList.Count; i++)
                                {
                                    if (i > 14)
                                    {
                                        break;
                                    }
                                    if (PotedBallsGUI)
                                    {
                                        GameObject _potedBall = new GameObject();
                                        _potedBall.name = "ball" + tempList[i];
                                        _potedBall.AddComponent<UnityEngine.UI.Image>().sprite = PotedBallsGUI.sprite.Length > tempList[i] - 1 ? PotedBallsGUI.sprite[tempList[i] - 1] : null;
                                        _potedBall.GetComponent<Image>().SetNativeSize();
                                        _potedBall.transform.SetParent(messageBubbleTrans);
                                        _potedBall.transform.SetSiblingIndex(i + 1);
                                        _potedBall.transform.localScale = Vector3.one;
                                        _potedBall.transform.localPosition = Vector3.one;
                                    }
                                }
                            }


                            // The first piece goes before the icons and the rest after them. Param
                            // index i goes after piece i because param[0] holds the list. Example:
                            // "A@$@B@$@C" with {list, "x"} gives "A" and "BxC".
                            messageBubbleText.text = tempTxt[0];
                            txt = "";
                            for (int i = 1; i < tempTxt.Length; i++)
                            {
                                txt += tempTxt[i];
                                if (i != tempTxt.Length - 1 && msg.param.Length > i)
                                {
                                    txt += msg.param[i];
                                }

                            }
                            messageBubbleText1.text = txt;
                        }
                    }
                }
                else
                {
                    
                    //参数错误保护
                    try
                    {
                        // A multi-piece text with null param throws here on param.Length, and the
                        // fallback below shows the raw text with its markers. Example: "Wait @$@"
                        // with null param shows "Wait @$@".
                        txt = fillParams(tempTxt, msg.param);
                    }
                    catch (Exception)
                    {
                        Log.Error("右下角参数不对  播报id {0}", id);
                        txt = CommonFun.ReturnTxt(config.BroadcastName);
                    }

                    messageBubbleText.text = txt;
                    messageBubbleText1.text = "";
                }

                showBubble();
                // A message shown forever keeps handleQue false, so queued messages wait until
                // HideBubble or HideAllMessage runs.
                if (msg.isForver == false)
                    HideBubble(msg.hideTime);
            }
        }

        /// <summary>
        /// Puts param[i] after pieces[i] for every piece but the last; extra params are ignored.
        /// </summary>
        static string fillParams(string[] pieces, object[] param)
        {
            string txt = "";
            // Example: pieces ["Left ", "s"] with param {"20"} give "Left 20s".
            for (int i = 0; i < pieces.Length; i++)
            {
                txt += pieces[i];
                if (i != pieces.Length - 1 && param.Length > i)
                {
                    txt += param[i];
                }
            }
            return txt;
        }

        /// <summary>
        /// Changes the bubble text in place without any animation or queue handling.
        /// </summary>
        void updateMsgTxt(string txt = "" , string txt1 = "")
        {
            messageBubbleText.text = txt;
            messageBubbleText1.text = txt1;
        }

        /// <summary>
        /// True only between showDisConnect and HideDisConnect, so HideDisConnect clears the bubble
        /// only when the prompt was shown.
        /// </summary>
        bool m_isShowingDisconnect = false;

        /// <summary>
        /// Grace ticks before the prompt. It is reset to 5 only in showDisConnect, so stopping and
        /// restarting the grace timer resumes from the remaining count: after 3 ticks, a restart
        /// shows the prompt after 2 more.
        /// </summary>
        int m_disconnectStartTime = 5;
        /// <summary>
        /// Countdown shown in the prompt text; it is reset to 20 in showDisConnect.
        /// </summary>
        int m_disconnectTime = 20;

        /// <summary>
        /// Kills any running grace timer for this handler before setting it again, so repeated
        /// calls leave a single grace timer.
        /// </summary>
        public void StartDisconnecttipTime ()
        {
            Singleton<TimerAxis>.Instance.KillTimer((int)E_TIMER.DISCONNECT_TIP_TIME_OUT, this);
            Singleton<TimerAxis>.Instance.SetTimer((int)E_TIMER.DISCONNECT_TIP_TIME_OUT, 1000, this, uint.MaxValue, "");
        }

        public void KillDisconnecttipTime()
        {
            Singleton<TimerAxis>.Instance.KillTimer((int)E_TIMER.DISCONNECT_TIP_TIME_OUT, this);
        }

        /// <summary>
        /// Both timers repeat every 1000 units and are routed by ID.
        /// </summary>
        public void OnTimer(uint uTimerID)
        {
            if (uTimerID == (uint)E_TIMER.DISCONNECT_TIP_TIME_OUT)
            {
                setTimeLimit();
            }
            else if (uTimerID == (uint)E_TIMER.DISCONNECT_TIME_OUT)
            {
                setDisConnectTime();
            }
        }

        /// <summary>
        /// On the fifth tick the prompt is shown, the countdown timer starts and the grace timer
        /// stops.
        /// </summary>
        void setTimeLimit()
        {
            m_disconnectStartTime--;
            if (m_disconnectStartTime <= 0)
            {
                showDisConnect();
                Singleton<TimerAxis>.Instance.SetTimer((int)E_TIMER.DISCONNECT_TIME_OUT, 1000, this, uint.MaxValue, "");
                Singleton<TimerAxis>.Instance.KillTimer((int)E_TIMER.DISCONNECT_TIP_TIME_OUT, this);
            }
        }

        /// <summary>
        /// Clears any current bubble and queue first. The prompt then goes through the queue with a
        /// 0.2-second delay, so it is shown once the hide completes.
        /// </summary>
        void showDisConnect()
        {
            m_isShowingDisconnect = true;
            m_disconnectStartTime = 5;

            HideAllMessage();
            m_disconnectTime = 20;
            // The hide time of 20 matches the 20-tick countdown. The "20s" text is set here and
            // counted down in setDisConnectTime.
            ShowMessage(EBroadcastMessage.OPPODISCONTENT, new object[] { m_disconnectTime + "s" }, 20f, false, 0.2f);
        }

        /// <summary>
        /// The text is rebuilt from the table on each tick and only the main text line is replaced.
        /// The first tick shows "19s", and the twentieth shows "0s" and then hides the prompt.
        /// </summary>
        void setDisConnectTime()
        {
            m_disconnectTime--;
            Broadcast2 config = TableManager.Instance.GetTableItem<Broadcast2>((uint)EBroadcastMessage.OPPODISCONTENT, -1);
            if (config != null)
            {
                string[] parts = CommonFun.ReturnTxt(config.BroadcastName).Split(new string[] { "@$@" }, StringSplitOptions.None);
                updateMsgTxt(fillParams(parts, new object[] { m_disconnectTime + "s" }), "");
            }
            if (m_disconnectTime <= 0)
            {
                HideDisConnect();
            }
        }

        /// <summary>
        /// The grace timer is always stopped; the countdown timer and the bubble are cleared only
        /// if the prompt is showing. m_disconnectStartTime is left as it is.
        /// </summary>
        public void HideDisConnect()
        {
            Singleton<TimerAxis>.Instance.KillTimer((int)E_TIMER.DISCONNECT_TIP_TIME_OUT, this);
            if (m_isShowingDisconnect)
            {
                m_isShowingDisconnect = false;
                Singleton<TimerAxis>.Instance.KillTimer((int)E_TIMER.DISCONNECT_TIME_OUT, this);
                HideAllMessage();
            }
        }
        

        public int SelectPote()
        {
            return (int)EWarnTip.SHOT;
        }

        /// <summary>
        /// 8-ball and water modes get MY_TURN_SHOT, the 9-ball modes listed get USE_BALL, and any
        /// other mode gets 0.
        /// </summary>
        public int HitInCon()
        {
            if (GameManager.Instance.GameMode == GameModeType.MODE_8BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_AI
                                || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_FRIEND || GameManager.Instance.GameMode == GameModeType.MOEE_WATER_PVP
                                || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_FRIEND)
            {
                return (int)EWarnTip.MY_TURN_SHOT;
            }
            else if (GameManager.Instance.GameMode == GameModeType.MODE_9BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_9BALL_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI)
            {
                return (int)EWarnTip.USE_BALL;
            }
            return 0;
        }

        public int TurnOppo()
        {
            return (int)EWarnTip.OPPO_TUEN;
        }

        /// <summary>
        /// isSure only adds analytics, and only when this player's seat is the operating one; the
        /// returned code does not depend on it. The event value joins total games and room ID, so
        /// 57 games in room 1003 gives "57_1003". Events are sent only in the first group of modes.
        /// </summary>
        public int NullHit(bool isSure = false)
        {
            if (GameManager.Instance.GameMode == GameModeType.MODE_8BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_AI
                                || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_FRIEND || GameManager.Instance.GameMode == GameModeType.MOEE_WATER_PVP
                                || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_FRIEND)
            {
                if (isSure)
                {
                    if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                    {
                        string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_kq", gameCount);
                    }
                }                
                return (int)EWarnTip.NULL_HIT;
            }
            else if (GameManager.Instance.GameMode == GameModeType.MODE_9BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_9BALL_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI)
            {
                return (int)EWarnTip.NINE_NULL_HIT;
            }
            return 0;
        }

        /// <summary>
        /// No mode check here: the same code is returned in every mode, and isSure only adds the
        /// shared foul event.
        /// </summary>
        public int HitAtony(bool isSure = false)
        {
            if (isSure)
            {
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                    TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                }
            }
            return (int)EWarnTip.HIT_ATONY;
        }
        /// <summary>
        /// Same pattern as HitAtony, with the foul code for the opening shot.
        /// </summary>
        public int StartHitAtnoy(bool isSure = false)
        {
            if (isSure)
            {
                if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                {
                    string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                    TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                }
            }
            return (int)EWarnTip.START_HIT_ATONY;
        }

        /// <summary>
        /// Same mode split as NullHit; only the 8-ball and water group sends the foul event.
        /// </summary>
        public int WhiteBallIn(bool isSure = false)
        {
            if (GameManager.Instance.GameMode == GameModeType.MODE_8BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_AI
                                || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_FRIEND || GameManager.Instance.GameMode == GameModeType.MOEE_WATER_PVP
                                || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_FRIEND)
            {
                if (isSure)
                {
                    if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                    {
                        string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                    }
                }                
                return (int)EWarnTip.WHITE_BALL_IN;
            }
            else if (GameManager.Instance.GameMode == GameModeType.MODE_9BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_9BALL_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI)
            {
                return (int)EWarnTip.NINE_WHITE_BALL_IN;
            }
            return 0;
        }

        /// <summary>
        /// Besides the per-foul events, "error_ballp" is sent once per device. PlayerPrefs.GetInt
        /// returns 0 for a missing key, so the first foul sends it and stores 1.
        /// </summary>
        public int HitError(bool isSure = false)
        {
            if (GameManager.Instance.GameMode == GameModeType.MODE_8BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_AI
                                || GameManager.Instance.GameMode == GameModeType.MODE_8BALL_FRIEND || GameManager.Instance.GameMode == GameModeType.MOEE_WATER_PVP
                                || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_FRIEND)
            {
                if (isSure)
                {
                    if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                    {
                        string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                        TPSDK.TPSDK.MobClickAgentEvent("error_ballu", gameCount);

                        if (PlayerPrefs.GetInt("error_ballp") != 1)
                        {
                            PlayerPrefs.SetInt("error_ballp", 1);
                            TPSDK.TPSDK.MobClickAgentEvent("error_ballp", gameCount);
                        }

                    }
                }
                
                return (int)EWarnTip.HIT_ERROR;
            }
            else if (GameManager.Instance.GameMode == GameModeType.MODE_9BALL_PVP || GameManager.Instance.GameMode == GameModeType.MODE_9BALL_AI || GameManager.Instance.GameMode == GameModeType.MODE_WATER_AI)
            {
                return (int)EWarnTip.NINE_HIT_ERROR;
            }
            return 0;
        }
        /// <summary>
        /// Only 8-ball PVP and water PVP return OVER_TIME and can send events. 9-ball PVP returns
        /// NINE_OVER_TIME, and every other mode returns 0.
        /// </summary>
        public int OvertTime(bool isSure = false)
        {
            if (GameManager.Instance.GameMode == GameModeType.MODE_8BALL_PVP || GameManager.Instance.GameMode == GameModeType.MOEE_WATER_PVP)
            {
                if (isSure)
                {
                    if (Singleton<TableData>.Instance.OperateId == Singleton<TableData>.Instance.getMySeatId())
                    {
                        string gameCount = Singleton<PlayerModule>.Instance.EightBallRecord.TotalGames + "_" + Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_all", gameCount);
                        TPSDK.TPSDK.MobClickAgentEvent("round_foul_cs", gameCount);
                    }
                } 
                return (int)EWarnTip.OVER_TIME;
            }
            else if (GameManager.Instance.GameMode == GameModeType.MODE_9BALL_PVP)
            {
                return (int)EWarnTip.NINE_OVER_TIME;
            }
            return 0;
        }
        public int SelectPoteError()
        {
            return (int)EWarnTip.SELECT_POTE_ERROR;
        }

        /// <summary>
        /// Besides returning the code, this shows the SELFSTART tip locally without syncing it.
        /// </summary>
        public int OppoFault()
        {
            Instance.DispatchEventEffectSelf(EBroadcastEffect.SELFSTART, false);
            return (int)EWarnTip.OPPO_FAULT;
        }
        public int OppoDiscontent()
        {
            return (int)EWarnTip.OPPO_DISCONTENT;
        }
        public int ConHitRedScore()
        {
            return (int)EWarnTip.CON_HIT_RED_SCORE;
        }

        public int ErrorBallIn()
        {
            return (int)EWarnTip.ORDER_IN;
        }

        /// <summary>
        /// configType is a comma-separated list of codes, and the first code whose mode is active
        /// returns true. "0" matches every mode, and codes not tested below match none. Tokens must
        /// match exactly, so " 1" with a space fails. Example: "1,5" in InfiniteMode passes on 5,
        /// and an empty string gives false.
        /// </summary>
        bool isShowBroadcastByType(string configType)
        {
            bool res = false;
            string[] types = configType.Split(',');
            if (Array.IndexOf(types, "0") >= 0)
            {
                res = true;
                return res;
            }

            if (Array.IndexOf(types, "1") >= 0)
            {
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode || GameManager.Instance.pveAIMode
                    || GameManager.Instance.FriendMode)
                {
                    res = true;
                    return res;
                }
            }

            if (Array.IndexOf(types, "2") >= 0)
            {
                if (GameManager.Instance.pveMode)
                {
                    res = true;
                    return res;
                }
            }

            if (Array.IndexOf(types, "4") >= 0)
            {
                if (GameManager.Instance.PracticeMode && GameManager.Instance.PreviewMode == false)
                {
                    res = true;
                    return res;
                }
            }

            if (Array.IndexOf(types, "5") >= 0)
            {
                if (GameManager.Instance.InfiniteMode)
                {
                    res = true;
                    return res;
                }
            }

            if (Array.IndexOf(types, "6") >= 0)
            {
                if (GameManager.Instance.LuckyMode)
                {
                    res = true;
                    return res;
                }
            }

            if (Array.IndexOf(types, "7") >= 0)
            {
                if (GameManager.Instance.TeachMode)
                {
                    res = true;
                    return res;
                }
            }
          
            if (Array.IndexOf(types, "8") >= 0)
            {
                if (GameManager.Instance.pveBonusMode)
                {
                    res = true;
                    return res;
                }
            }

            return res;
        }
        #endregion
    }
