/*
 * Holds the scene references and cached UI lookups for a game controller MonoBehaviour, and wires
 * up its startup. Several references are fetched lazily through properties: each looks up its
 * object on first access and keeps it in a backing field. Awake registers OnEvent for UPDATE_NUM
 * events. Start then runs _eventStart only when the match panel flag is off, and hides the
 * recommend panel in either case.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using QualeZo;
using GameMain;

/// <summary>
/// 游戏控制组件，管理游戏流程和核心玩法
/// </summary>
public partial class GameControllerScript : MonoBehaviour
{
    public GameObject menuObject;

    #region 变量
    protected Image imageClock1;
    private RectTransform imageClockRect1;
    private Image m_clocklight1_1;
    private Image m_clocklight1_2;

    protected Image imageClock2;
    private RectTransform imageClockRect2;
    private Image m_clocklight2_1;
    private Image m_clocklight2_2;

    private Text m_clockdown_1;
    private Text m_clockdown_2;

    public GameObject tableDefault;

    private GameObject btnCloseMenuMask = null;

    protected Text messageBubbleText;
    protected Text messageBubbleText1;
    protected Transform messageBubbleTrans;

    public float playerTime;
    public GameObject cueController;
    protected CueController cueControllerScript;
    public GameObject shotPowerObject;
    private ShotPowerScript shotPowerScript;

    private GameBetControllerScript gameBetControllerScript;

    private GameBroadcastController m_gameBroadcastControllerScript;
    /// <summary>
    /// Finds GameBroadcastController on this same GameObject on first access and caches it. If no
    /// such component exists, GetComponent returns null, so the lookup runs again on every later
    /// access.
    /// </summary>
    protected GameBroadcastController gameBroadCastControllerScript
    {
        get
        {
            if (m_gameBroadcastControllerScript == null)
            {
                m_gameBroadcastControllerScript = transform.GetComponent<GameBroadcastController>();
            }
            return m_gameBroadcastControllerScript;
        }
    }

    private ToolTipsInScene toolTipsInSceneScript;

    private float messageTime;
    protected bool timeSoundsStarted;
    private int loopCount;

    private float waitingOpponentTime;

    private GameObject btnChangeCue;

    private GameObject btnCueSpin;

    private Transform mUICanvas;
    /// <summary>
    /// Searches the scene for an object named "UICanvas" on first access and caches its transform.
    /// GameObject.Find only sees active objects. If none matches, Find returns null and reading
    /// .transform throws a NullReferenceException.
    /// </summary>
    protected Transform uiCanvas
    {
        get
        {
            if (mUICanvas == null)
            {
                mUICanvas = GameObject.Find("UICanvas").transform;
            }
            return mUICanvas;
        }
    }

    private EventSystem eventSystem;

    private Sprite starL;
    private Sprite starH;
    private Image star1;
    private Image star2;
    private Image star3;

    private Image heart1;
    private Image heart2;
    private Image heart3;
    private Sprite heartL;
    private Sprite heartH;

    private float imageClockWidth;

    private Text scoreLeft;
    private Text scoreRight;

    protected GameObject timeCountDown;
    protected TextMesh timeCountDownMesh;

    private Text mAddCashTips;
    /// <summary>
    /// The path is resolved relative to uiCanvas. The first access to this property therefore also
    /// triggers the canvas lookup if it has not happened yet.
    /// </summary>
    private Text AddCashTips
    {
        get
        {
            if (mAddCashTips == null)
            {
                mAddCashTips = Util.GetChildComponent<Text>(uiCanvas, "UIRect/RedEnvelopes1/AddTxt");
            }
            return mAddCashTips;
        }
    }

    private Text mAddCoinBankTips;
    /// <summary>
    /// Works like AddCashTips but uses a different child path under the same canvas, and keeps its
    /// own cache.
    /// </summary>
    private Text AddCoinBankTips
    {
        get
        {
            if (mAddCoinBankTips == null)
            {
                mAddCoinBankTips = Util.GetChildComponent<Text>(uiCanvas, "UIRect/BtnCoinBank/AddTxt");
            }
            return mAddCoinBankTips;
        }
    }

    private GameObject imgLuckyShotTarget;

    public Sprite expBarBule;
    public Sprite expBarRed;

    public Sprite menu_down;
    public Sprite menu_left;

    private bool OppoIsFollow = false;

    public GameObject playerBg1;
    public GameObject playerBg2;

    private bool isPlayedSadTips = false;

    private Text m_infiniteScore;
    private Text m_infiniteScoreAni;
    protected SpawnBallsScript spawnBallsScript;

    private RectTransform UIMenuTran;
    private Text m_pveBonusScore;
    /// <summary>
    /// Unlike the properties above, this one does no lookup. It returns whatever m_pveBonusScore
    /// currently holds, which is null until something assigns it.
    /// </summary>
    private Text MPveBonusScore
    {
        get
        {
            return m_pveBonusScore;
        }
    }

    [HideInInspector]
    public GameObject LetBtnSelf, LetBtnOpponent, GiveUpBtnSelf, GiveUpBtnOpponent;

    protected GameObject snkScoreMessage;
    public GameObject subCamera;
    public GameObject MainCamera;

    private Sequence btn_award_seq;
    private bool canGetAward = false;

    protected PotedBallsGUIController potedBallsGUI;

    private Sequence seqOnlineRewardAni;
    private bool isOnlineRewardAniPlay;

    private bool isMouseDown = false;
    private bool isSpinShow = false;

    private GameObject targetOne = null;

    private Transform mRedParent;
    private Transform mTotalRedParent;

    private GameObject mRed;
    private float disTime = 0;
    private GameObject mPveRed;
    private bool mShowAwardPop;

    /// <summary>
    /// 记录当前回合轮次
    /// </summary>
    protected int currentImage = 1;

    /// <summary>
    /// Gives a read-only view of currentImage, which starts at 1.
    /// </summary>
    public int CurTurn => currentImage;
    #endregion

    #region Awake Start

    private void Awake()
    {
        // With multitouch disabled, Unity reports only a single touch, so simultaneous fingers
        // cannot produce overlapping input.
        Input.multiTouchEnabled = false;

        // The listener is registered in Awake so it is already in place before Start runs on this
        // or any other object.
        Singleton<EventEngine>.Instance.AddEventListener(EventID.UPDATE_NUM, OnEvent);
    }

    private void Start()
    {
        // When GameConst.IsInMatchPanel is true, _eventStart is skipped here and does not run at
        // startup.
        if (!GameConst.IsInMatchPanel)
            _eventStart();

        // Runs regardless of the match panel flag, with null passed as the second argument.
        Singleton<UIManager>.Instance.HidePanel(PanelID.Recommend_Panel, null);
    }

    #endregion

}
