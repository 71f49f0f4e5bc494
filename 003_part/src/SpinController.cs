/*
 * Lets the player set the cue's side and top/bottom spin by dragging a hit point on a large ball,
 * mirrored by a small point on the button. A press in OnMouseDown arms the drag only for the
 * shooting side while the panel is open. OnMouseOver then clamps the touch to the ball and
 * normalizes it, moves both points through setSpin and stores the result in trickShotAdd; when the
 * value changed, it is sent or recorded. OnMouseUp closes the panel when neither this nor
 * SpinController2 saw a drag. ShowCueSpin and HideCueSpin switch the shared BoxCollider, so no
 * mouse events arrive while the panel is closed.
 */
using UnityEngine;
using DG.Tweening;
using GameMain;
using QualeZo;

/// <summary>
/// 加塞（击球点）面板 CueSpin_1，和 SpinController2（仰角）挂在同一个 BackgroundAlpha 上：在大球上按下拖动，
/// 击球点跟着手指走（限制在球里），按钮 BtnCueSpin 上的小点同步移动。击球点相对球心的偏移按球的半径
/// 归一化后写进球杆的 trickShotAdd：y 为左右（右为正），z 为上下（上为正），范围 -1..1；x 是 SpinController2
/// 的仰角，这里不动。
/// </summary>
public class SpinController : MonoBehaviour
{
    /// <summary>大球上的击球点</summary>
    public GameObject circle1;
    /// <summary>按钮上的小击球点</summary>
    public GameObject circle2;
    /// <summary>加塞面板（大球的底）</summary>
    public GameObject bigCueSpin;
    public GameObject blackRect;

    /// <summary>大球的半径（界面单位，和 SpinController2 的触摸范围一样大）</summary>
    const float BigRadius = 180f;
    /// <summary>按钮上小球的半径（世界单位）</summary>
    const float SmallRadius = 0.2f;

    /// <summary>
    /// Set only by a press made while this side is server and the panel is open; it is cleared on
    /// release or by hideController.
    /// </summary>
    private bool mouseDown;
    /// <summary>
    /// True once a drag has moved the point since the last press; OnMouseUp reads it to tell a drag
    /// from a tap outside the ball.
    /// </summary>
    private bool lineMoved;
    /// <summary>
    /// Captured at press time, so a drag that starts outside the ball never moves the point, even
    /// if it later enters the ball.
    /// </summary>
    private bool isUsefullStartPos;

    /// <summary>白球上的球杆（它在 Awake 里登记到 GameManager）</summary>
    private CueController cueController
    {
        // The as cast yields null when the registered controller is not a CueController.
        get { return GameManager.Instance.cueController as CueController; }
    }

    void Start()
    {
        resetPositions();
    }

    /// <summary>击球点回到球心，仰角不动</summary>
    public void resetPositions()
    {
        cueController.trickShotAdd = new Vector3(cueController.trickShotAdd.x, 0, 0);
        setSpin(Vector2.zero);
    }

    void OnMouseDown()
    {
        if (cueController.isServer && bigCueSpin.activeSelf)
        {
            mouseDown = true;
        }
        lineMoved = false;
        isUsefullStartPos = isUsefull();
    }

    /// <summary>按住拖动时击球点跟着手指，超出大球的放到球边上</summary>
    void OnMouseOver()
    {
        if (!mouseDown || !isUsefullStartPos || !cueController.isServer || !bigCueSpin.activeSelf)
        {
            return;
        }
        // A touch at (270, 0) has magnitude 270 > 180, so it is pulled to (180, 0) on the rim and
        // spin becomes (1, 0); a touch at (90, -90) stays put and gives (0.5, -0.5).
        Vector2 pos = getTouchPos();
        if (pos.magnitude > BigRadius)
        {
            pos = pos.normalized * BigRadius;
        }
        Vector2 spin = pos / BigRadius;
        setSpin(spin);
        lineMoved = true;

        Vector3 last = cueController.trickShotAdd;
        cueController.trickShotAdd = new Vector3(last.x, spin.x, spin.y);
        // Unity's Vector3 equality is approximate, so tiny moves that leave trickShotAdd
        // effectively unchanged return before any message goes out.
        if (cueController.trickShotAdd == last)
        {
            return;
        }
        // Online games send the new spin to the server; PVP and AI games also add a toc message to
        // PlayBackData with the same value.
        if (!GameManager.Instance.offlineMode)
        {
            game_spin_pos_syn_tos msg = new game_spin_pos_syn_tos();
            msg.Status = GameUtils.getVec3(cueController.trickShotAdd);
            NetService.Instance.Send(msg, true);
        }
        if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
        {
            game_spin_pos_syn_toc msg = new game_spin_pos_syn_toc();
            msg.Status = GameUtils.getVec3(cueController.trickShotAdd);
            Singleton<PlayBackData>.Instance.AddMsg(msg, "game_spin_pos_syn_toc");
        }
    }

    /// <summary>没拖过击球点也没拖过仰角，就是点了面板外面：收起面板</summary>
    void OnMouseUp()
    {
        // Reads SpinController2 on the same GameObject, so a drag on either control keeps the
        // panel open.
        if (!isInMove() && !gameObject.GetComponent<SpinController2>().isInMove())
        {
            HideCueSpin();
        }
        mouseDown = false;
    }

    /// <summary>按下的点在大球里</summary>
    bool isUsefull()
    {
        return getTouchPos().magnitude <= BigRadius;
    }

    public bool isInMove()
    {
        return lineMoved;
    }

    /// <summary>手指在大球里的位置（相对球心）</summary>
    Vector2 getTouchPos()
    {
        Vector2 localCursor;
        // The conversion's bool result is ignored; localCursor is measured from the pivot of
        // circle1's parent in its UI units.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(circle1.transform.parent.GetComponent<RectTransform>(),
            Input.mousePosition, Camera.main, out localCursor);
        return localCursor;
    }

    /// <summary>对手的击球点（观战、回放、对手出杆时），只移动两个点</summary>
    public void changePositionOpponent(Vector3 pos)
    {
        // Takes a vector laid out like trickShotAdd and uses only its y and z; trickShotAdd itself
        // is not written.
        setSpin(new Vector2(pos.y, pos.z));
    }

    public void ShowCueSpin()
    {
        bigCueSpin.SetActive(true);
        // 先缩到 0，再 0.3 秒放大到 1
        bigCueSpin.transform.parent.GetComponent<RectTransform>().DOScale(0, 0);
        bigCueSpin.transform.parent.GetComponent<RectTransform>().DOScale(1, 0.3f);
        GetComponent<Animator>().Play("ChangeAlpha");
        // 收起时关掉的碰撞体积在打开面板时开回来
        GetComponent<BoxCollider>().enabled = true;
    }

    public void HideCueSpin()
    {
        if (bigCueSpin.activeSelf)
        {
            // The panel is deactivated, spinShowed is cleared and the collider is disabled only
            // when the 0.3 second shrink finishes; a panel that is already inactive is left
            // untouched.
            bigCueSpin.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() =>
            {
                cueController.spinShowed = false;
                bigCueSpin.SetActive(false);
                GetComponent<Animator>().Play("ChangeAlphaBackwards");
                GetComponent<BoxCollider>().enabled = false;
            });
        }
    }

    public void hideController()
    {
        // Clearing the drag flags first stops a held press from moving the point while the panel
        // shrinks.
        mouseDown = false;
        lineMoved = false;
        HideCueSpin();
    }

    /// <summary>把两个击球点放到归一化的偏移 spin 上（(1, 0) 是球的最右边）</summary>
    void setSpin(Vector2 spin)
    {
        // Both points keep their own z; for spin (0.5, -0.5), circle1 goes to (90, -90) and
        // circle2 to (0.1, -0.1).
        circle1.transform.localPosition = new Vector3(spin.x * BigRadius, spin.y * BigRadius, circle1.transform.localPosition.z);
        circle2.transform.localPosition = new Vector3(spin.x * SmallRadius, spin.y * SmallRadius, circle2.transform.localPosition.z);
    }
}
