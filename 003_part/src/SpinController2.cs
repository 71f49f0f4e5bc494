/*
 * Drives a spin-angle dial on the UI. Dragging inside the dial's panel rotates two line images to
 * an angle between 0 and 90 whole degrees and shows it as text. The angle is written into the x of
 * the white ball's CueController.trickShotAdd. Online, the angle is sent over NetService, and in
 * PVP or AI mode it is also recorded for playback. ShowCueSpin and HideCueSpin animate the panel's
 * parent scale with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameMain;
using QualeZo;

public class SpinController2 : MonoBehaviour
{
    public GameObject big;
    public GameObject lineBig;
    public GameObject lineSmall;
    public GameObject txtAngle;
    public GameObject whiteBall;
    private CueController cueControllerScript;
    private bool mouseDown;
    private bool lineMoved;
    private bool isUsefullStartPos;


    void Start()
    {
        // The white ball must carry a CueController, because every handler below dereferences it.
        cueControllerScript = whiteBall.GetComponent<CueController>();
        resetPositions();
    }

    private void Update()
    {

    }

    public void resetPositions()
    {
        // Only x, the dial angle, is zeroed. The y and z of trickShotAdd are kept.
        cueControllerScript.trickShotAdd = new Vector3(0, cueControllerScript.trickShotAdd.y, cueControllerScript.trickShotAdd.z);
        setRotation(lineBig, 0);
        setRotation(lineSmall, 0);
        lineSmall.SetActive(false);
    }

    void OnMouseUp()
    {
        // The panel hides only when neither this dial nor the SpinController on the same object
        // reports a drag.
        if (!isInMove() && !gameObject.GetComponent<SpinController>().isInMove())
            HideCueSpin();
        mouseDown = false;
    }

    void OnMouseDown()
    {
        // Dragging is armed only for the server side with the panel visible. A press outside the
        // ±180 local-unit area never updates the dial.
        if (cueControllerScript.isServer && big.activeSelf)
            mouseDown = true;
        lineMoved = false;
        isUsefullStartPos = false;
        if (isUsefull())
        {
            isUsefullStartPos = true;
        }
    }

    void OnMouseOver()
    {
        if (mouseDown && cueControllerScript.isServer && big.activeSelf)
        {
            if (isUsefullStartPos)
            {
                Vector2 pos = getTouchPos();
                // The cursor is made relative to lineBig, and negative parts are clamped to 0,
                // which keeps the angle from the x-axis within 0 to 90.
                pos.x -= lineBig.transform.localPosition.x;
                pos.y -= lineBig.transform.localPosition.y;
                if (pos.x < 0)
                    pos.x = 0;
                if (pos.y < 0)
                    pos.y = 0;

                float tttf = Vector3.Angle(new Vector3(1, 0, 0), new Vector3(pos.x, pos.y, 0).normalized);
                setRotation(lineBig, tttf);
                setRotation(lineSmall, tttf);
                lineSmall.SetActive(tttf > 0);

                float y = lineSmall.transform.eulerAngles.z;
                float x = cueControllerScript.trickShotAdd.y;
                float z = cueControllerScript.trickShotAdd.z;

                // x becomes the angle read back from lineSmall, already truncated and clamped by
                // setRotation. y and z keep their previous values.
                cueControllerScript.trickShotAdd = new Vector3(y, x, z);
                lineMoved = true;
                if (!GameManager.Instance.offlineMode)
                {
                    Vector3 temp = cueControllerScript.trickShotAdd;
                    // Both outgoing copies carry only the angle in x, with y and z set to -999.
                    temp.y = temp.z = -999f;
                    game_spin_pos_syn_tos msg = new game_spin_pos_syn_tos();
                    msg.Status = GameUtils.getVec3(temp);
                    NetService.Instance.Send(msg, true);
                }
                if (GameManager.Instance.PVPMode || GameManager.Instance.AIMode)
                {
                    Vector3 temp = cueControllerScript.trickShotAdd;
                    temp.y = temp.z = -999f;
                    game_spin_pos_syn_toc msg = new game_spin_pos_syn_toc();
                    msg.Status = GameUtils.getVec3(temp);
                    Singleton<PlayBackData>.Instance.AddMsg(msg, "game_spin_pos_syn_toc");
                }
            }
        }
    }

    public bool isUsefull()
    {
        Vector2 pos = getTouchPos();
        // The test uses the panel's local coordinates, inclusive at ±180.
        if (pos.y < -180 || pos.y > 180 || pos.x < -180 || pos.x > 180)
        {
            return false;
        }
        return true;
    }

    public bool isInMove()
    {
        return lineMoved;
    }

    Vector2 getTouchPos()
    {
        Vector2 localCursor;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(big.GetComponent<RectTransform>(),
            Input.mousePosition, Camera.main, out localCursor);
        return localCursor;
    }

    /// <summary>
    /// Mirrors an angle received from the opponent on the lines and text without changing
    /// trickShotAdd.
    /// </summary>
    public void changePositionOpponent(Vector3 pos)
    {
        setRotation(lineBig, pos.x);
        setRotation(lineSmall, pos.x);
        lineSmall.SetActive(pos.x > 0);
    }

    public void ShowCueSpin()
    {
        big.SetActive(true);
        // The parent scale snaps to 0 and then tweens to 1 over 0.3 s, so every show starts from
        // nothing.
        big.transform.parent.GetComponent<RectTransform>().DOScale(0, 0);
        big.transform.parent.GetComponent<RectTransform>().DOScale(1, 0.3f);
        GetComponent<Animator>().Play("ChangeAlpha");

    }

    public void HideCueSpin()
    {
        if (big.activeSelf)
        {
            // spinShowed, deactivation and the collider change wait until the 0.3 s shrink
            // finishes.
            big.transform.parent.GetComponent<RectTransform>().DOScale(0, 0.3f).OnComplete(() =>
            {
                var cueController = GameManager.Instance.cueController as CueController;
                cueController.spinShowed = false;
                big.SetActive(false);
                GetComponent<Animator>().Play("ChangeAlphaBackwards");
                GetComponent<BoxCollider>().enabled = false; // 关闭碰撞体积，防止与下方走位刻度点击
            });
        }
    }
    public void hideController()
    {
        mouseDown = false;
        lineMoved = false;
        HideCueSpin();
    }

    void setRotation(GameObject obj, float angle)
    {
        // The integer division truncates to whole degrees: 45.678 becomes 4567 / 100 = 45. The
        // value is then clamped to 0–90.
        angle = (int)(angle * 100) / 100;

        if (angle < 0)
            angle = 0;
        else if (angle > 90)
            angle = 90;
        obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, obj.transform.eulerAngles.y, angle);
        txtAngle.GetComponent<Text>().text = angle.ToString() + "°";
    }
}
