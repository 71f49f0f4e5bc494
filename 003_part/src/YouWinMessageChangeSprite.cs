/*
 * Runs the end-of-match sequence each time this object is enabled. OnEnable resets the result to a
 * win and schedules playerEffect after 2 s if broadcast effect tips are showing, else after 0.1 s;
 * changeSprite turns the result into a loss, so it has to be called after enabling and before
 * playerEffect fires. In replay modes playerEffect stops playback and offers exit or replay;
 * otherwise it may store a match record, plays the win or lose sound and effect, and schedules
 * loadWinnerScene and releaseFx, the former routing to the next screen by game mode.
 */
using Config;
using DG.Tweening;
using System.Linq;
using GameMain;
using UnityEngine;

public class YouWinMessageChangeSprite : MonoBehaviour
{
    public Sprite other;

    public GameObject role;
    public GameObject lightInstance;
    public GameObject effectWinPrefab;
    public GameObject effectLosePrefab;

    /// <summary>
    /// Effect instance created by playerEffect and handed back to ResourceManager by releaseFx.
    /// </summary>
    GameObject go;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        isWin = true;
        if (GameBroadcastController.Instance.HasShowEffectTips())
        {
            Invoke("playerEffect", 2);
        }
        else
        {
            Invoke("playerEffect", 0.1f);
        }


    }

    void OnDisable()
    {
        isWin = true;
        // Pending callbacks are cancelled so a panel disabled before they fire does not later play
        // the result or change screens.
        CancelInvoke("playerEffect");
        CancelInvoke("loadWinnerScene");
    }

    /// <summary>
    /// True for a win; only changeSprite sets it false, and OnEnable and OnDisable put it back to
    /// true.
    /// </summary>
    private bool isWin = true;

    void playerEffect()
    {
        // Replay modes: the result belongs to a recorded match, so no match record is stored and
        // no win or lose effect plays.
        if (GameManager.Instance.GameMode == EMode.Record ||
            GameManager.Instance.GameMode == EMode.RecordFriend ||
            GameManager.Instance.GameMode == EMode.RecordPip)
        {
            SingletonMono<RecordPlayMsgManager>.Instance.StopPlayMsg();

            Singleton<UIManager>.Instance.ShowPanel(PanelID.COMMON_MSG, "视频回放结束");
            // The popup opens 0.12 s after the message panel is shown; SetAutoKill lets the
            // sequence be freed once it completes.
            DOTween.Sequence().SetAutoKill().AppendInterval(0.12f).AppendCallback(() =>
            {
                // The first callback leaves replay by opening the record panel, clearing game data
                // and showing the game-enter panel; the second restarts playback from a list copy
                // of the current record's messages.
                Singleton<UIManager>.Instance.ShowOkCancelPopCallback(() =>
                {
                    Singleton<UIManager>.Instance.ShowPanel(PanelID.RECORD);
                    GameManager.Instance.resetAllData();
                    Singleton<UIManager>.Instance.ShowPanel(PanelID.GAMEENTER);
                }, () =>
                {
                    //重播
                    GameManager.Instance.resetAllData();
                    SingletonMono<RecordPlayMsgManager>.Instance.StartPlayMsg(Singleton<PlayBackData>.Instance.CurTotalRecordMsg.Datas.ToList());
                },
                "本局回放已结束",
                    "退 出",
                    "重 播",
                    "回放结束"
                    );
            });

        }
        else
        {
            if (GameManager.Instance.PVPMode ||
            GameManager.Instance.AIMode)
            {
                // Only PVP or AI games outside friend mode are recorded, and only when the
                // playback log holds one of the two start-game messages, so matches with no start
                // message logged are skipped.
                if (!GameManager.Instance.FriendMode)
                {
                    bool isSubmit = false;
                    for (int i = 0; i < Singleton<PlayBackData>.Instance.m_messageList.Datas.Count; i++)
                    {
                        if (Singleton<PlayBackData>.Instance.m_messageList.Datas[i].TocName == "room_player_start_game_req_toc" ||
                            Singleton<PlayBackData>.Instance.m_messageList.Datas[i].TocName == "game_snk_start_toc")
                        {

                            isSubmit = true;
                            break;
                        }
                    }
                    if (isSubmit)
                    {
                        // The current time returned by CommonFun is used as the record key; IsSave
                        // starts false on every new entry.
                        long key = CommonFun.ReturnTimeNow();
                        MatchRoomData newData = new MatchRoomData();
                        newData.RoomKey = key;
                        newData.RoomId = Singleton<TableData>.Instance.CurRoomConfig.RoomId;
                        newData.IsWin = isWin;
                        newData.WinCount = Singleton<TableData>.Instance.GameResult.WinCoin;
                        newData.IsSave = false;
                        Singleton<RecordTableData>.Instance.SetMatchData(newData);
                    }
                }
            }
            SingletonMono<RecordPlayMsgManager>.Instance.StopPlayMsg();

            // A win plays its effect and schedules the follow-ups after 2 s, a loss after 1.5 s;
            // loadWinnerScene and releaseFx share the delay so the effect is released as the
            // screen changes.
            if (isWin)
            {
                GameMain.AudioManager.PlayEffect(SoundID.WIN_CLIP);
                go = Singleton<ResourceManager>.Instance.GetUIEffect("youwin_effect", this.transform.parent);
                Invoke("loadWinnerScene", 2);

                Invoke("releaseFx", 2);
            }
            else
            {
                GameMain.AudioManager.PlayEffect(SoundID.LOSE_CLIP);
                go = Singleton<ResourceManager>.Instance.GetUIEffect("youlose_effect", this.transform.parent);
                Invoke("loadWinnerScene", 1.5f);


                Invoke("releaseFx", 1.5f);
            }
        }
    }

    void releaseFx()
    {
        Singleton<ResourceManager>.Instance.ReleaseGameObject(go);
    }


    public void changeSprite()
    {

        isWin = false;

    }

    /// <summary>
    /// The mode flags are tested in order pve, teach, practice, offline, so if several are set only
    /// the first matching branch runs.
    /// </summary>
    public void loadWinnerScene()
    {
        Singleton<UIManager>.Instance.HidePanel(PanelID.Panel_GameResult);



        GameManager.Instance.isInGameScene = false;

        if (GameManager.Instance.pveMode)
        {

            gameObject.SetActive(false);

        }
        else if (GameManager.Instance.TeachMode)
        {
            gameObject.SetActive(false);

        }
        else if (GameManager.Instance.PracticeMode)
        {
            // Practice mode shows a two-button popup; both choices clear game data and reset the
            // table, and the second also unloads the game scene when a quick-match room config is
            // found.
            Singleton<UIManager>.Instance.ShowOkCancelPopCallback(() =>
            {
                //退出练习场
                GameManager.Instance.resetAllData();
                Singleton<TableData>.Instance.resetTable();
            },()=> {
                Config.Room quicklyConfig;
                Singleton<ModeSelectData>.Instance.getQuicklyConfig(null, out quicklyConfig);
                // Comparing with the type's default value tells whether getQuicklyConfig returned
                // a config.
                if (quicklyConfig != default(Config.Room))
                {
                    GameManager.Instance.resetAllData();
                    Singleton<TableData>.Instance.resetTable();
                    GameMain.GameMain.UnLoadGameScene();
                    DOTween.Sequence().AppendInterval(0.15f).AppendCallback(() =>
                    {
                    }).Play();
                }
                else
                {
                    GameManager.Instance.resetAllData();
                    Singleton<TableData>.Instance.resetTable();
                }
            },"您的技术如此精湛，去真人匹配碾压对手吧！",
                "结束训练",
                "真人匹配",
                "提  示", (int)TwoButtonGropType.LeftRightType);
        }
        else if (GameManager.Instance.offlineMode)
        {
            gameObject.SetActive(false);
            GameManager.Instance.isReplay = false;
            Singleton<UIManager>.Instance.ShowPanel(PanelID.DESKTOP);

        }
        else
        {

            // Remaining modes switch to the desktop panel without deactivating this object.
            GameManager.Instance.isReplay = false;

            Singleton<UIManager>.Instance.ShowPanel(PanelID.DESKTOP);



        }
    }

    /// <summary>
    /// Looks an object up by name in the loaded scenes and sets its active state; a name that finds
    /// nothing is ignored.
    /// </summary>
    void setObjectActive(string name, bool isActive)
    {
        GameObject a = GameObject.Find(name);
        if (a != null)
            a.SetActive(isActive);
    }


    private void initRole()
    {
        // The role arrives through a callback; if this component has been destroyed by then,
        // Unity's overloaded null check on transform is true and the new object is destroyed
        // instead of kept.
        Singleton<ResourceManager>.Instance.createRole(1, SEX_TYPE.SEX_MALE, (go) =>
        {
            if (transform == null)
            {
                GameObject.Destroy(go);
                return;
            }
            role = go;

            if (role)
            {
                // Fixed scale, position and rotation, all relative to the role's current parent.
                role.transform.localScale = new Vector3(4, 4, 4);
                role.transform.localPosition = new Vector3(-7.4f, -1.07f, 3.44f);
                role.transform.localRotation = Quaternion.Euler(-88, -90, 90);

            }
        });
    }
}
