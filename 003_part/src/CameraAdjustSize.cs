/*
 * Drives the table camera each frame, choosing between a top-down orthographic view and
 * perspective views. Update checks these in order: a forced 3D flag, the ball-setup animation, and
 * a shot on the server side while the balls are moving. During that shot it either plays a short
 * shake or follows three look targets from GameManager, stepping through phases given by
 * curLookIndex. When none of these apply, it falls back to setToOrthographic, which sizes the view
 * from the screen aspect. The isSetCameraPos flag records whether the perspective shot pose is
 * set, so the show-all-shot event fires only when the view switches.
 */
using DG.Tweening;
using QualeZo;
using UnityEngine;

public class CameraAdjustSize : MonoBehaviour
{
    [SerializeField]
    private float widthToBeSeen = 4.22f;//应该配置
    public GameObject whiteBallPrefab;
    /// <summary>
    /// When true, Update forces a perspective view with an 80 degree field of view every frame and
    /// skips all other camera logic.
    /// </summary>
    public bool fause3d=false;

    private CueController cueControllerScript;
    private SpawnBallsScript spawnBallsScript;
    /// <summary>
    /// True while the perspective shot pose is set; the camera is placed only once per shot, and
    /// the switch event is sent only when this flag changes.
    /// </summary>
    private bool isSetCameraPos = false;

    private Camera myCamera;
    /// <summary>
    /// Current look point of the shot camera, eased toward a target by a fraction of the gap on
    /// each frame.
    /// </summary>
    private Vector3 lastLookAt=Vector3.zero;
    private bool achievementType=false;
    private void Start()
    {
        // setToOrthographic looks up the Camera itself, so it can run here before myCamera is
        // assigned.
        setToOrthographic();
        cueControllerScript = whiteBallPrefab.GetComponent<CueController>();
        spawnBallsScript = GameObject.Find("SpawnBalls").GetComponent<SpawnBallsScript>();
        myCamera = gameObject.GetComponent<Camera>();
    }

    private void CloseUpShot()
    {

    }

    /// <summary>
    /// Lets phase 3 schedule CleanLookList only once; phase 2 resets it so a later shot can
    /// schedule again.
    /// </summary>
    private bool isInvokeClean;
    void Update()
    {
        if (fause3d) {
            myCamera.orthographic = false;
            myCamera.fieldOfView = 80;
        }
        else if (spawnBallsScript.isSetBallAni)
        {
            myCamera.orthographic = false;
            myCamera.fieldOfView = 45;
            this.transform.position = new Vector3(6.35f, -0.8f, -5.07f);
            this.transform.eulerAngles = new Vector3(-1.527f, -33.914f, 90);
        }
        else if (cueControllerScript.isServer && cueControllerScript.ballsInMovement)
        {
            // Shakes the camera in x by +0.1, -0.1 and +0.05, then back to the start, over 0.275
            // seconds in total. isPlayingShacking stops a second sequence from starting while one
            // runs, and the final callback clears both flags.
            if (GameManager.Instance.needShakingCamera)
            {
                if (isPlayingShacking) return;
                // In teach mode this returns each frame while the shake flag stays set, so the
                // look logic below is not reached.
                if (GameManager.Instance.TeachMode) return;
                isPlayingShacking = true;
                var startPos = this.transform.position;

                Sequence seq = DOTween.Sequence();
                var shake1 = DOTween.To(() => this.transform.position, x => this.transform.position = x, new Vector3(startPos.x + 0.1f, startPos.y, startPos.z), 0.1f);
                seq.Append(shake1);

                var shake2 = DOTween.To(() => this.transform.position, x => this.transform.position = x, new Vector3(startPos.x - 0.1f, startPos.y, startPos.z), 0.1f);
                seq.Append(shake2);

                var shake3 = DOTween.To(() => this.transform.position, x => this.transform.position = x, new Vector3(startPos.x + 0.05f, startPos.y, startPos.z), 0.05f);
                seq.Append(shake3);

                var shake4 = DOTween.To(() => this.transform.position, x => this.transform.position = x, new Vector3(startPos.x, startPos.y, startPos.z), 0.025f);
                seq.Append(shake4);

                seq.AppendCallback(() =>
                {
                    GameManager.Instance.needShakingCamera = false;
                    isPlayingShacking = false;
                });
                seq.Play();
                Handheld.Vibrate();//震动
                return;
            }
            // With no look targets, with the 3D angle setting off, or in teach mode, the camera
            // goes back to the orthographic view.
            if (GameManager.Instance.cameraLookList.Count == 0 || !Singleton<GameMain.SettingData>.Instance.Is3dAngle 
                || GameManager.Instance.TeachMode)
            {
                if (isSetCameraPos) Singleton<EventEngine>.Instance.DispatchEvent(GameMain.EventID.CUE_CONTROLLER_SHOW_ALL_SHOT, 1);
                isSetCameraPos = false;
                setToOrthographic();
            }
            else
            {
                // In these multiplayer modes the camera is left exactly as it is.
                if (GameManager.Instance.GameMode == GameModeEnum.Multiplayer1001 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer1002 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer1003)
                {
                    return;
                }
                if (GameManager.Instance.GameMode == GameModeEnum.Multiplayer2001 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer2002 || GameManager.Instance.GameMode == GameModeEnum.Multiplayer2003)
                {
                    return;
                }
                cueControllerScript.HideInfiniteScore();
                // Reads entries 0 to 2, so a non-empty list must hold at least three objects here.
                GameObject look_0 = GameManager.Instance.cameraLookList[0];
                GameObject look_1 = GameManager.Instance.cameraLookList[1];
                GameObject look_2 = GameManager.Instance.cameraLookList[2];

                if (!isSetCameraPos)
                {
                    Singleton<EventEngine>.Instance.DispatchEvent(GameMain.EventID.CUE_CONTROLLER_SHOW_ALL_SHOT, 2);
                    isSetCameraPos = true;
                    myCamera.orthographic = false;
                    myCamera.fieldOfView = 80;
                    // Placed once per shot. lookPos takes look_2's x and y with look_0's z, and
                    // the camera sits on the line from look_1 through lookPos, 2.1 units beyond
                    // lookPos and 1 unit toward negative z. For example, look_1 at the origin and
                    // lookPos at (3,0,0) give a range of 3 and a camera at (5.1,0,-1).
                    Vector3 lookPos = new Vector3(look_2.transform.position.x, look_2.transform.position.y, look_0.transform.position.z);
                    Vector3 lineVec = lookPos - look_1.transform.position;
                    lineVec = lineVec.normalized;
                    float range = Vector3.Distance(lookPos, look_1.transform.position);

                    myCamera.transform.position = look_1.transform.position + (range + 2.1f) * lineVec + new Vector3(0, 0, -1.0f);
                }
                if (GameManager.Instance.curLookIndex == 1)
                {
                    // Phase 1 looks at the midpoint of look_0 and look_2 averaged with look_1,
                    // which weights look_1 by one half and the other two by one quarter each.
                    lastLookAt = (look_0.transform.position + look_2.transform.position) / 2;
                    lastLookAt = (lastLookAt + look_1.transform.position) / 2;
                    setLookAt(lastLookAt);
                }
                else if (GameManager.Instance.curLookIndex == 2)
                {
                    // Phase 2 uses the same weighted point, but with look_2 moved to look_0's
                    // depth. It moves lastLookAt one twentieth of the remaining gap per frame, so
                    // a 2 unit gap closes by 0.1 this frame; a zero gap normalizes to a zero
                    // vector, so the point then stays still.
                    Vector3 look_2_post = look_2.transform.position;
                    look_2_post.z = look_0.transform.position.z;
                    Vector3 targetLookAt = (look_0.transform.position + look_2_post) / 2;
                    targetLookAt = (targetLookAt + look_1.transform.position) / 2;
                    float range = Vector3.Distance(lastLookAt, targetLookAt);
                    Vector3 lastLinVec = targetLookAt - lastLookAt;
                    Vector3 moveVec = lastLinVec.normalized;
                    lastLookAt += moveVec * range / 20;

                    setLookAt(lastLookAt);
                    isInvokeClean = false;
                }
                else if (GameManager.Instance.curLookIndex == 3)
                {
                    // Phase 3 eases toward the plain midpoint of look_0 and the flattened look_2,
                    // more slowly, at one hundredth of the gap per frame.
                    Vector3 look_2_post = look_2.transform.position;
                    look_2_post.z = look_0.transform.position.z;
                    Vector3 targetLookAt = (look_0.transform.position + look_2_post) / 2;
                    if (!isInvokeClean)
                    {
                        // Scheduled once through isInvokeClean, while the easing below keeps
                        // running on each frame until the list is cleared.
                        Invoke("CleanLookList", 2.0f);
                        isInvokeClean = true;
                    }
                    float range = Vector3.Distance(lastLookAt, targetLookAt);
                    Vector3 lastLinVec = targetLookAt - lastLookAt;
                    Vector3 moveVec = lastLinVec.normalized;
                    lastLookAt += moveVec * range / 100;

                    setLookAt(lastLookAt);
                }
            }
        }
        else
        {
            // Leaving the shot: the event with 1 is sent only if the pose was set, and the
            // orthographic view is reapplied every frame.
            if (isSetCameraPos) Singleton<EventEngine>.Instance.DispatchEvent(GameMain.EventID.CUE_CONTROLLER_SHOW_ALL_SHOT, 1);
            isSetCameraPos = false;
            setToOrthographic();
        }
    }

    public void setLookAt(Vector3 lookAtPos)
    {
        // Vector3.back as the up hint makes the camera's top point toward negative z.
        Quaternion targetRotation = Quaternion.LookRotation(lookAtPos - myCamera.transform.position, Vector3.back);
        myCamera.transform.rotation = targetRotation;
    }
    Vector3 getCameraPos(Vector3 startPos, Vector3 endPos)
    {
        Vector3 lineVec = endPos - startPos;
        lineVec = lineVec.normalized;
        // Returns the point two units from startPos toward endPos.
        return startPos+lineVec * 2;
    }
    public void CleanLookList()
    {
        // An empty list fails the Count check in Update, which sends the camera back to the
        // orthographic branch.
        GameManager.Instance.cameraLookList.Clear();
    }
    /// <summary>
    /// 设置为正交
    /// </summary>
    public void setToOrthographic()
    {
        //分辨率宽高比
        float aspect = 1.0f * Screen.width / Screen.height;
        //边界一 当前默认配置
        float aspect1 = 0.45f;
        float orthographicSize1 = 4.25f;
        //边界二
        float aspect2 = 9.0f / 16;
        // The base size is widthToBeSeen divided by the aspect. Above the 9:16 aspect it is
        // shifted by the offset from 9:16, scaled against the 0.45 bound. At aspect 0.75, the base
        // of 5.627 gains (4.25 - 5.627) * (0.1875 / -0.1125) = 2.294, giving about 7.921; at
        // exactly 9:16 it stays at 7.502.
        float orthographicSize2 = widthToBeSeen * Screen.height / Screen.width;
        if (aspect > aspect2)
        {
            orthographicSize2 += (orthographicSize1 - orthographicSize2) * (aspect - aspect2) / (aspect1 - aspect2);
        }
        // A NaN size, for example when both screen dimensions are zero, leaves the camera
        // untouched.
        if (float.IsNaN(orthographicSize2))
        {
            return;
        }
        gameObject.transform.position = new Vector3() { x = 0.4f, y = -0.3f, z = -10 };
        gameObject.transform.LookAt(new Vector3() { x = 0.4f, y = -0.3f, z = 0 });
        gameObject.GetComponent<Camera>().orthographic = true;
        // The projection flag goes to this object's Camera but the size goes to Camera.main, so
        // both land on one camera only when this object is the main camera.
        Camera.main.orthographicSize = orthographicSize2;
        // Update reaches this method every frame outside the shot views, so the quality level is
        // reapplied each frame as well.
        QualitySettings.SetQualityLevel(5, true);
    }

    private bool isPlayingShacking=false;
    /// <summary>
    /// Puts the camera in a fixed perspective pose with a 64 degree field of view and sets
    /// achievementType.
    /// </summary>
    public void setAchievementPos()
    {
        achievementType = true;
        myCamera.orthographic = false;
        myCamera.fieldOfView = 64;

        this.transform.position = new Vector3() { x = -7.77f, y = -9.5f, z = -2.95f };
        this.transform.rotation = new Quaternion { eulerAngles = new Vector3() { x = -62, y = 65.5f, z = -70 } };
    }
}
