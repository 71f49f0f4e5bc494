/*
 * Turns a drag on the power bar into shot strength for the cue. OnMouseDown records the start
 * positions of the bar cue, the table cue and the mask, along with their full-power targets. While
 * the button is held, Update calls updatePower whenever the pointer is over the bar or
 * isLeaveControl is set. updatePower projects the drag onto the bar to get a 0..1 rate, moves all
 * three objects by that rate and writes the steps to CueController. OnMouseUp computes the power
 * once more, fires the shot if it is above zero, and calls resetCue to restore everything before
 * clearing mouseDown.
 */
using UnityEngine;
using GameMain;
using QualeZo;

/// <summary>
/// 力度条（ShotPower/ShotBackground，八球对局的版本）：在条上按下后往 EndPosition 拖，拖过的长度占条长
/// （条上的杆到 EndPosition）的比例就是力度，力度档 = 比例 × 球杆的最大档。拖的时候条上的杆、颜色遮罩
/// 和台上的球杆一起后拉，箭头随力度变亮；松手时力度大于 0 就把力度档交给球杆出杆（steps、shouldShot），
/// 然后一切回到原位。观战和回放的子类把按下、松手重写为空。
/// </summary>
public class ShotPowerScript : MonoBehaviour
{
    public GameObject shotColorIndicator;
    /// <summary>条的末端：拖到这里是满力</summary>
    public GameObject posEnd;
    /// <summary>
    /// True from an accepted OnMouseDown until OnMouseUp. Update, checkSteps and resetCue all
    /// branch on it.
    /// </summary>
    public bool mouseDown;
    /// <summary>条上的杆满力时到的位置（条上杆的子节点）</summary>
    public GameObject moveTo;
    /// <summary>条上的杆</summary>
    public GameObject cue;
    /// <summary>台上的球杆</summary>
    public GameObject cueMain;
    /// <summary>台上的球杆满力时后拉到的位置（球杆的子节点 PositionDetector）</summary>
    public GameObject cueMainMoveTo;
    public GameObject textPower;
    public GameObject trimFixGui;
    public GameObject colorIndicatorMask;
    public GameObject mainObject;
    /// <summary>
    /// If left empty in the Inspector, Start takes the Animator from mainObject.
    /// </summary>
    public Animator anim;
    /// <summary>正拉着杆（力度大于 0）</summary>
    public bool isInMove;
    public GameObject colorIndicatorArr;
    /// <summary>手指拖出力度条后仍然控制力度</summary>
    public bool isLeaveControl;

    /// <summary>引导里第一次显示时只把条放到固定位置</summary>
    protected bool m_guide;
    /// <summary>
    /// Every playMakeVisible call sets this back to true, then clears it for certain guide steps.
    /// OnMouseDown ignores presses while it is false.
    /// </summary>
    protected bool canTouch = true;
    /// <summary>
    /// Position of the table cue at the press. updatePower lerps from here, and resetCue puts the
    /// cue back here.
    /// </summary>
    protected Vector3 initMainCuePos;
    /// <summary>
    /// Local position of the mask, captured once in Start. resetReplay and resetCue restore it.
    /// </summary>
    protected Vector3 initialMaskPos;

    private ColorIndicatorArr mArrs;
    /// <summary>
    /// Tracked by OnMouseEnter and OnMouseExit. Without isLeaveControl, the drag stops updating
    /// once the pointer leaves the bar.
    /// </summary>
    private bool mPointerOver;
    /// <summary>
    /// Fraction of full power from 0 to 1, taken from the last updatePower call.
    /// </summary>
    private float mRate;
    /// <summary>
    /// World point of the press. The drag is measured from this point, not from the bar cue.
    /// </summary>
    private Vector3 mDownPoint;
    private Vector3 mCueStartPos;
    private Vector3 mCueEndPos;
    private Vector3 mMainCueEndPos;
    private Vector3 mMaskStartPos;
    /// <summary>
    /// trimFixGui is hidden during a drag, and resetCue restores it to this state.
    /// </summary>
    private bool mTrimFixWasActive;

    /// <summary>白球上的球杆（它在 Awake 里登记到 GameManager）</summary>
    private CueController cueController
    {
        // If the registered controller is not a CueController, the as cast yields null and every
        // member access below throws.
        get { return GameManager.Instance.cueController as CueController; }
    }

    void Start()
    {
        if (anim == null)
        {
            anim = mainObject.GetComponent<Animator>();
        }
        // Must be fetched before the first Update that has mouseDown true, because Update uses
        // mArrs.
        mArrs = colorIndicatorArr.GetComponent<ColorIndicatorArr>();
        initialMaskPos = colorIndicatorMask.transform.localPosition;
        HandleReplay();
    }

    /// <summary>
    /// 拉杆时的力度档（比例 × 球杆的最大档）；没在拉时是球杆手里这一杆的力度档（出杆后到换人前）
    /// </summary>
    public float checkSteps()
    {
        if (mouseDown)
        {
            // Example: at a rate of 0.25, with getMaxSteps returning 40, this gives 10.
            return mRate * cueController.getMaxSteps();
        }
        return cueController.steps;
    }

    /// <summary>
    /// 显示力度条。引导的第 10、12、25 步第一次只把条放到固定位置，第 11 步起到 25 步这几步不许拉杆。
    /// lightcycle 时告诉别的控件力度条出来了。
    /// </summary>
    public virtual void playMakeVisible(bool lightcycle = true)
    {
        canTouch = true;
        // Guide behaviour applies during the guide, or in PvE AI mode when the extra-data value
        // for IsFirstPvpAi is "0".
        bool guide = GuideManager.Instance.IsGuide || (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0") == "0" && GameManager.Instance.pveAIMode);
        int guideID = GuideManager.Instance.GuideID;
        // m_guide makes the fixed placement happen only once; later calls play the MakeVisible
        // animation instead.
        if (guide && !m_guide && (guideID == 12 || guideID == 10 || guideID == 25))
        {
            mainObject.transform.position = new Vector3(-0.46f, -0.4f, -9f);
            m_guide = true;
        }
        else
        {
            anim.Play("MakeVisible");
        }
        if (lightcycle)
        {
            // Sends 1 when the bar appears; resetCue sends -1 on the same event.
            EventEngine.Instance.DispatchEvent(EventID.SHOOTPOWER, 1);
        }
        // Pulling is blocked only for guide IDs 10, 11, 12 and 25.
        if (guide && (guideID == 12 || guideID == 11 || guideID == 10 || guideID == 25))
        {
            canTouch = false;
        }
    }

    /// <summary>进桌时（接着打、观战、回放）力度条回到没拉的样子</summary>
    protected virtual void HandleReplay()
    {
        resetReplay();
    }

    /// <summary>HandleReplay 里用，观战、回放的子类按名字延后调用</summary>
    protected void resetReplay()
    {
        mouseDown = false;
        isInMove = false;
        mRate = 0f;
        colorIndicatorMask.transform.localPosition = initialMaskPos;
        textPower.GetComponent<TextMesh>().text = "";
    }

    /// <summary>
    /// 按下力度条：只有轮到自己、这一杆还没打时才开始拉杆。记下条上的杆、台上的球杆和它们满力时的位置。
    /// </summary>
    protected virtual void OnMouseDown()
    {
        // The press is ignored when touch is disabled, when cueController.isServer is false, or
        // when shotMyTurnDone is already set.
        if (!canTouch || !cueController.isServer || cueController.shotMyTurnDone)
        {
            return;
        }
        mouseDown = true;
        mRate = 0f;
        mDownPoint = pointerPoint();
        mCueStartPos = cue.transform.position;
        mCueEndPos = moveTo.transform.position;
        initMainCuePos = cueMain.transform.position;
        mMainCueEndPos = cueMainMoveTo.transform.position;
        mMaskStartPos = colorIndicatorMask.transform.position;
        mTrimFixWasActive = trimFixGui.activeSelf;
        trimFixGui.SetActive(false);
    }

    /// <summary>松手：有力度就出杆，然后条和球杆回原位</summary>
    protected virtual void OnMouseUp()
    {
        if (!mouseDown)
        {
            return;
        }
        // Recomputes at the release point, so the final position counts even if Update skipped it,
        // for example after the pointer left the bar.
        updatePower();
        float steps = checkSteps();
        // A zero rate (no drag, or a drag away from the end) fires nothing and only resets the
        // bar.
        if (steps > 0)
        {
            cueController.steps = steps;
            cueController.shouldShot = true;
        }
        // Must run before mouseDown is cleared, because resetCue does nothing while mouseDown is
        // false.
        resetCue();
        mouseDown = false;
    }

    void OnMouseEnter()
    {
        mPointerOver = true;
    }

    void OnMouseExit()
    {
        mPointerOver = false;
    }

    void Update()
    {
        if (!mouseDown)
        {
            return;
        }
        if (isLeaveControl || mPointerOver)
        {
            updatePower();
        }
        // The arrows follow mRate every frame while the button is held, even when the power is
        // frozen because the pointer left the bar.
        mArrs.updateArrs(mRate);
    }

    /// <summary>拉杆中途收回：条上的杆、台上的球杆、颜色遮罩回到按下时的位置</summary>
    public virtual void resetCue()
    {
        if (mouseDown)
        {
            cue.transform.position = mCueStartPos;
            cueMain.transform.position = initMainCuePos;
            colorIndicatorMask.transform.localPosition = initialMaskPos;
            textPower.GetComponent<TextMesh>().text = "";
            trimFixGui.SetActive(mTrimFixWasActive);
            mRate = 0f;
            isInMove = false;
            mArrs.updateArrs(0f);
            EventEngine.Instance.DispatchEvent(EventID.SHOOTPOWER, -1);
        }
    }

    /// <summary>
    /// 按手指沿条（条上的杆到 EndPosition）拖过的长度算力度比例，并把条上的杆、遮罩、台上的球杆拉到相应位置。
    /// 例：条长 2，往末端拖了 0.5，比例 0.25。
    /// </summary>
    void updatePower()
    {
        // Bar vector from the bar cue's start to EndPosition. z is dropped so only screen-plane
        // movement counts.
        Vector3 bar = posEnd.transform.position - mCueStartPos;
        bar.z = 0;
        Vector3 drag = pointerPoint() - mDownPoint;
        drag.z = 0;
        // The dot product with the unit bar direction gives the distance dragged along the bar,
        // and dividing by the bar length gives the fraction. Example: bar length 2, drag 0.5 along
        // it and 0.3 sideways gives 0.25. A backward drag clamps to 0.
        mRate = Mathf.Clamp01(Vector3.Dot(drag, bar.normalized) / bar.magnitude);
        isInMove = mRate > 0;

        cue.transform.position = Vector3.Lerp(mCueStartPos, mCueEndPos, mRate);
        // The mask moves by the same world offset as the bar cue.
        colorIndicatorMask.transform.position = mMaskStartPos + (cue.transform.position - mCueStartPos);
        cueMain.transform.position = Vector3.Lerp(initMainCuePos, mMainCueEndPos, mRate);
        // Written on every update so the controller always holds the live value, not just the
        // value at release.
        cueController.steps = checkSteps();

        // Floored for display, so 0.9 steps shows as blank.
        int showSteps = Mathf.FloorToInt(cueController.steps);
        textPower.GetComponent<TextMesh>().text = showSteps > 0 ? showSteps.ToString() : "";
    }

    /// <summary>手指在力度条所在深度的世界坐标</summary>
    Vector3 pointerPoint()
    {
        // Uses the bar's own screen depth so the pointer is converted into a point in the bar's
        // plane.
        float z = Camera.main.WorldToScreenPoint(transform.position).z;
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
    }
}
