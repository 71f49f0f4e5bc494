/*
 * Runs the controller's per-frame input handling and both turn clocks, and shows red-envelope
 * effects at pocket positions. Update returns at once outside the game scene. In clocked modes it
 * calls updateClock, which drains imageClock1 or imageClock2 depending on currentImage and, when
 * the bar empties, sets GameManager.Instance.stopTimer; clocking stays off until resetTimers
 * clears that flag. Mouse handling shares isMouseDown, mouseDownPos, targetOne and isSpinShow
 * across frames. A press stores the origin, a hold picks the nearest ball and forwards drags, and
 * a short tap aims the cue through rotateToPoint. _judgeShowGuideMask is a coroutine that decides
 * whether the first-game guide starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameMain;
using Google.Protobuf;
using QualeZo;
using TPSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// Checks ball ballNumID against PVE star conditions 2 and 3. A broken condition clears both
    /// its judge flag and its ok flag, so every later call for that star returns at the guard
    /// below. Type 11 breaks on a ball of the other group. Type 12 breaks on a ball listed in the
    /// called-ball string. An index other than 2 or 3 reads type 3 but never changes a flag.
    /// </summary>
    private void _pveJudegeStarMove(int starIndex, int ballNumID) //pve闯关玩法的星斩判断 
    {
        // Skips the check once the condition is already met or has stopped being judged.
        if ((starIndex == 2 && (GameManager.Instance.starTypeOk2 || !GameManager.Instance.judgeStarType2))
            || (starIndex == 3 && (GameManager.Instance.starTypeOk3 || !GameManager.Instance.judgeStarType3))) return;

        int curPveStarType = starIndex == 2 ? GameManager.Instance.pveStarType2 : GameManager.Instance.pveStarType3;

        if (curPveStarType == 11) //我方的都进了
        {
            // Example: with ownSolids true, ball 10 breaks the condition and ball 3 does not. Ball
            // 8 matches neither side, so it never breaks type 11.
            if (((GameManager.Instance.ownSolids && ballNumID > 8) || (!GameManager.Instance.ownSolids && ballNumID < 8)))
            {
                if (starIndex == 2)
                {
                    GameManager.Instance.judgeStarType2 = false;
                    GameManager.Instance.starTypeOk2 = false;
                    QualeZo.Log.LogGroup("JaneQx", "条件二不满足 不再判断");
                    return;
                }
                else if (starIndex == 3)
                {
                    GameManager.Instance.judgeStarType3 = false;
                    GameManager.Instance.starTypeOk3 = false;
                    QualeZo.Log.LogGroup("JaneQx", "条件三不满足 不再判断");
                    return;
                }
            }
        }

        string pveCalledBallIDStr = starIndex == 2 ? GameManager.Instance.pveCalledBallID2 : GameManager.Instance.pveCalledBallID3;

        if (curPveStarType == 12)
        {
            // The list is dot-separated; "3..5." gives ["3","5"], so ball 5 breaks it. An empty
            // string gives no entries and breaks nothing. A non-numeric entry makes int.Parse
            // throw a FormatException.
            string[] tmp = pveCalledBallIDStr.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (tmp.Length > 0)
            {
                for (int i = 0; i < tmp.Length; i++)
                {
                    if (ballNumID == int.Parse(tmp[i]))
                    {
                        if (starIndex == 2)
                        {
                            GameManager.Instance.judgeStarType2 = false;
                            GameManager.Instance.starTypeOk2 = false;
                            QualeZo.Log.LogGroup("JaneQx", "条件二不满足 不再判断");
                            return;
                        }
                        else if (starIndex == 3)
                        {
                            GameManager.Instance.judgeStarType3 = false;
                            GameManager.Instance.starTypeOk3 = false;
                            QualeZo.Log.LogGroup("JaneQx", "条件三不满足 不再判断");
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raycasts the current mouse position against uiCanvas's GraphicRaycaster and returns true
    /// when any UI graphic lies under it. The tap handler in Update uses this to ignore taps on the
    /// open bet panel.
    /// </summary>
    private bool CheckGuiRaycastObjects()
    {
        PointerEventData eventData = new PointerEventData(this.eventSystem);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        this.uiCanvas.GetComponent<GraphicRaycaster>().Raycast(eventData, list);
        return list.Count > 0;
    }

    /// <summary>
    /// Runs once per frame in this order: clock, then press, release and hold, then tap-to-aim,
    /// then Traditional-Chinese text conversion. An early return skips everything after it in that
    /// frame.
    /// </summary>
    virtual protected void Update()
    {
        if (!GameManager.Instance.isInGameScene) return;

        // The clock advances only outside PVE, teach, lucky, infinite and PVE-bonus modes. During
        // a guide it advances only while TableTime is set.
        if (!GameManager.Instance.stopTimer && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.LuckyMode && !GameManager.Instance.InfiniteMode && !GameManager.Instance.pveBonusMode)
        {
            if (GuideManager.Instance.IsGuide)
            {
                if (GuideManager.Instance.TableTime)
                {
                    updateClock();
                }
            }
            else
            {
                updateClock();
            }
        }
        if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            // On the AI's turn all input handling and the text conversion are skipped, but the
            // clock has already advanced for this frame.
            if (this.CurTurn == 2) return;
        }
        //按住和拖动及点击的处理
        if (Input.GetMouseButtonDown(0) && UIManager.Instance.getPopTypeCount() == 0 && !GameManager.Instance.IsClickBetPanel)
        {
            // The origin is taken only on the first press before a release, so every drag and tap
            // distance below is measured from it.
            if (!isMouseDown)
            {
                mouseDownPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            isMouseDown = true;
            // If a spin panel is open at press time, isSpinShow makes the next release return
            // early and stops ball selection during the hold.
            GameObject cueSpin = Util.FindTransform(uiCanvas, "CueSpin/CueSpin_1/cueSpinBallBg").gameObject;
            GameObject cueSpin2 = Util.FindTransform(uiCanvas, "CueSpin/CueSpin_2/cueSpinBallBg2").gameObject;
            if (cueSpin.activeSelf || cueSpin2.activeSelf)
            {
                isSpinShow = true;
            }
        }
        else if (Input.GetMouseButtonUp(0) && UIManager.Instance.getPopTypeCount() == 0 && !GameManager.Instance.IsClickBetPanel)
        {
            isMouseDown = false;
            if (isSpinShow)
            {
                isSpinShow = false;
                // This return also skips tap aiming and text conversion on that frame.
                return;
            }

            // Only the cue ball (balls[0]) gets OnUp; any other drag target is simply dropped.
            if (targetOne && targetOne == GameManager.Instance.balls[0])
            {
                targetOne.GetComponent<CueController>().OnUp();
            }
            targetOne = null;
        }

        if (Input.GetMouseButton(0) && UIManager.Instance.getPopTypeCount() == 0 && !GameManager.Instance.IsClickBetPanel)
        {
            //处理拖动事件
            bool tuoZhuanDragBol = false;

            // The white ball's world radius is the collider radius times the x scale. For example,
            // 0.5 × 0.2 gives 0.1, so the pick range below is 0.3.
            float whiteRaius = GameManager.Instance.whiteBall.GetComponent<SphereCollider>().radius * GameManager.Instance.whiteBall.transform.localScale.x;

            Vector3 mouseDragTable = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Moving more than 0.03 world units on either axis from the press point counts as a
            // drag. A ball can only be picked before that.
            if ((Mathf.Abs(mouseDragTable.x - mouseDownPos.x) > 0.03f ||
                Mathf.Abs(mouseDragTable.y - mouseDownPos.y) > 0.03f))
            {
                tuoZhuanDragBol = true;
            }

            // While nothing is picked, this search repeats every held frame. It finds the nearest
            // in-table ball within 10 units and keeps it only if it is closer than three
            // white-ball radii.
            if (!targetOne && !isSpinShow && !tuoZhuanDragBol)  //拖动之前点下去选择一个被拖动的
            {
                Vector3 mousePositionTable = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject tempTargetOne = null;
                float tempLenth = 10;
                for (int i = 0; i < GameManager.Instance.balls.Length; i++)
                {
                    GameObject mTarget = GameManager.Instance.balls[i];
                    if (GameUtils.isBallInTable(mTarget))
                    {
                        float distance = Vector2.Distance(new Vector2(mousePositionTable.x, mousePositionTable.y), new Vector2(mTarget.transform.position.x, mTarget.transform.position.y));
                        if (distance < tempLenth)
                        {
                            tempTargetOne = mTarget;
                            tempLenth = distance;
                        }
                    }
                }
                if (tempLenth < whiteRaius * 3)
                {
                    targetOne = tempTargetOne;
                }

                // OnDown runs once when the cue ball is picked, because targetOne is set
                // afterwards and the search block is skipped.
                if (targetOne == GameManager.Instance.balls[0])
                {
                    targetOne.GetComponent<CueController>().OnDown(GameManager.Instance.isEnableDragBall);  
                }
            }
            if (targetOne)
            {

                // Drags are forwarded only after the pointer moves more than one white-ball radius
                // from the press point on either axis.
                if ((Mathf.Abs(mouseDragTable.x - mouseDownPos.x) > whiteRaius ||
                    Mathf.Abs(mouseDragTable.y - mouseDownPos.y) > whiteRaius))
                {
                    // This test runs before the balls[0] test, so when dragging the white ball is
                    // enabled and the target is whiteBall, that flag is passed to OnDrag.
                    if (GameManager.Instance.isEnableDragWhiteBall && targetOne == GameManager.Instance.whiteBall)
                    {
                        targetOne.GetComponent<CueController>().OnDrag(GameManager.Instance.isEnableDragWhiteBall);
                    }
                    else if (targetOne == GameManager.Instance.balls[0])
                    {
                        targetOne.GetComponent<CueController>().OnDrag(GameManager.Instance.isEnableDragBall);
                    }
                    else
                    {
                        // Every other ball must carry a DragBallController.
                        targetOne.GetComponent<DragBallController>().OnDrag();
                    }
                }
            }
        }

        //处理轻轻点击 没拖动且点击白球提示区域内  提交 goBallHit
        if (Input.GetMouseButtonUp(0) && cueControllerScript.isServer && !cueControllerScript.ballHandBg.GetComponent<BallHandBgController>().isDragBall()
            && UIManager.Instance.getPopTypeCount() == 0 && GuideManager.Instance.IsAimTable && !GameManager.Instance.IsClickBetPanel)
        {
            // A tap on a UI graphic while the bet panel is shown does not aim.
            if (gameBetControllerScript.betPanel.activeSelf && CheckGuiRaycastObjects()) return;
            float whiteRaius = GameManager.Instance.whiteBall.GetComponent<SphereCollider>().radius * GameManager.Instance.whiteBall.transform.localScale.x;

            Vector3 MouseUpPosTable = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            bool tuoZhuanBol = false;

            if ((Mathf.Abs(MouseUpPosTable.x - mouseDownPos.x) > 0.03f ||
                Mathf.Abs(MouseUpPosTable.y - mouseDownPos.y) > 0.03f))
            {
                tuoZhuanBol = true;
            }
            Vector3 mousePositionTable = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject tempTargetOne = null;
            float tempLenth = 10;
            // The search starts at index 1, so the cue ball is never an aiming target.
            for (int i = 1; i < GameManager.Instance.balls.Length; i++)  //白球不算
            {
                GameObject mTarget = GameManager.Instance.balls[i];
                if (GameUtils.isBallInTable(mTarget))
                {
                    float distance = Vector2.Distance(new Vector2(mousePositionTable.x, mousePositionTable.y), new Vector2(mTarget.transform.position.x, mTarget.transform.position.y));
                    if (distance < tempLenth)
                    {
                        tempTargetOne = mTarget;
                        tempLenth = distance;
                    }
                }
            }
            // A tap within three radii of an object ball, with no movement over 0.03, aims at that
            // ball's centre. Anything else is treated as a tap on the table.
            if (tempLenth < whiteRaius * 3 && !tuoZhuanBol)
            {
                Vector3 toPos = tempTargetOne.transform.position;
                rotateToPoint(toPos); //点球的
                // If the tapped ball is the current guide widget, the cue's z rotation is snapped
                // to BestAngle and the next guide step is shown.
                if (GuideManager.Instance.IsGuide && tempTargetOne.name == GuideManager.Instance.CurrGuideConfig.Widget)
                {
                    Quaternion rotation = cueControllerScript.cue.transform.rotation;

                    rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y, GuideManager.Instance.BestAngle);
                    cueControllerScript.rotateCueEx(rotation);

                    GuideManager.Instance.ShowNextTargetGuide(0);
                }
            }
            else  //点台面的
            {
                // Taps count only inside |x| < 3.25 and -6 < y < 6.02 in world units.
                if (!tuoZhuanBol && Mathf.Abs(MouseUpPosTable.x) < 3.25f && MouseUpPosTable.y < 6.02f && MouseUpPosTable.y > -6f)
                {
                    bool posContainCallBtns = cueControllerScript.isPosContainCallPocketsBtns(new Vector2(MouseUpPosTable.x, MouseUpPosTable.y));

                    GameObject whiteBall = GameManager.Instance.whiteBall;

                    // Taps within one radius of the white ball, or on a call-pocket button, do not
                    // re-aim.
                    if (Vector2.Distance(new Vector2(MouseUpPosTable.x, MouseUpPosTable.y), new Vector2(whiteBall.transform.position.x, whiteBall.transform.position.y)) > whiteRaius && !posContainCallBtns)
                    {
                        Vector3 toPos = MouseUpPosTable;

                        // The z value is copied from the white ball so the aim direction stays in
                        // the table plane.
                        toPos.z = GameManager.Instance.whiteBall.transform.position.z;

                        rotateToPoint(toPos);//点台面的   
                    }
                }
            }
            // Target lines are redrawn after every tap that passes the outer test, even when no
            // rotation happened.
            cueControllerScript.DrawTargetLines();
        }

        // Each frame, every Text and TextMesh under each scene root is converted. Unity's
        // GetComponentsInChildren(list) overload clears and refills the two reused lists.
        if (PlayerModule.language == PlayerModule.ELanguage.Traditional) //繁体
        {
            Scene currentScene = SceneManager.GetActiveScene();
            GameObject[] rootObjects = currentScene.GetRootGameObjects();
            for (int j = 0; j < rootObjects.Length; j++)
            {
                rootObjects[j].GetComponentsInChildren<Text>(this.m_TextTraditionalList);
                for (int i = 0; i < this.m_TextTraditionalList.Count; i++)
                {
                    this.m_TextTraditionalList[i].text = ChineseConvert.ToTraditional(this.m_TextTraditionalList[i].text);
                }

                rootObjects[j].GetComponentsInChildren<TextMesh>(this.m_TextMeshTraditionalList);
                for (int i = 0; i < this.m_TextMeshTraditionalList.Count; i++)
                {
                    this.m_TextMeshTraditionalList[i].text = ChineseConvert.ToTraditional(this.m_TextMeshTraditionalList[i].text);
                }
            }
        }
    }

    /// <summary>
    /// Turns the cue by the signed angle around +z between two directions. The first runs from
    /// cueControllerScript.posDetector to the white ball; the second runs from the white ball to
    /// toPos. Both are normalized and then flattened by zeroing z.
    /// </summary>
    public void rotateToPoint(Vector3 toPos, bool withOffset = false)
    {
        Vector3 target = toPos;
        Vector3 currentBallPosition = GameManager.Instance.whiteBall.transform.position;
        float ballRadius = GameManager.Instance.whiteBall.GetComponent<SphereCollider>().radius * GameManager.Instance.whiteBall.transform.localScale.x;
        if (withOffset)
        {
            // Range(0,10) returns an int from 0 to 9, so -1 and 1 each come up for five of the ten
            // values.
            int ratio = UnityEngine.Random.Range(0, 10) < 5 ? -1 : 1;
            // Both axes move by a random amount up to one radius in the same sign direction. This
            // shifts the start point used for the aim direction.
            currentBallPosition.x += UnityEngine.Random.Range(0, ballRadius) * ratio;
            currentBallPosition.y += UnityEngine.Random.Range(0, ballRadius) * ratio;
        }

        Vector3 TrianglePoint = cueControllerScript.posDetector.transform.position;
        Vector3 point1 = currentBallPosition - TrianglePoint;
        point1 = point1.normalized;
        point1.z = 0;
        Vector3 point2 = target - currentBallPosition;
        point2 = point2.normalized;
        point2.z = 0;
        float rotateAngle = GameUtils.AngleAroundAxis(point1, point2, new Vector3() { x = 0, y = 0, z = 1 });

        cueControllerScript.rotateCueEx(rotateAngle, true);
    }

    /// <summary>
    /// Returns the same angle rotateToPoint would apply with withOffset false, without rotating the
    /// cue.
    /// </summary>
    public float returnAngle(Vector3 toPos)
    {
        Vector3 target = toPos;
        Vector3 currentBallPosition = GameManager.Instance.whiteBall.transform.position;
        float ballRadius = GameManager.Instance.whiteBall.GetComponent<SphereCollider>().radius;
        Vector3 ballLocalScale = GameManager.Instance.whiteBall.transform.localScale;
        Vector3 TrianglePoint = cueControllerScript.posDetector.transform.position;
        Vector3 point1 = currentBallPosition - TrianglePoint;
        point1 = point1.normalized;
        point1.z = 0;
        Vector3 point2 = target - currentBallPosition;
        point2 = point2.normalized;
        point2.z = 0;
        return GameUtils.AngleAroundAxis(point1, point2, new Vector3() { x = 0, y = 0, z = 1 });
    }

    /// <summary>
    /// Drains the active bar by deltaTime / playerTime each frame. For example, with playerTime 30
    /// at 60 fps, about 0.00056 is removed per frame, so the bar empties after 30 seconds. In
    /// offline mode the side's cue time is added to the duration.
    /// </summary>
    public virtual void updateClock()
    {
        if (currentImage == 1)  //左边计时
        {
            playerTime = GameManager.Instance.playerTime;
            if (GameManager.Instance.offlineMode)
            {
                playerTime = GameManager.Instance.playerTime + GameManager.Instance.cueTime;
            }
            float t = 1f / playerTime * Time.deltaTime;
            // Image.fillAmount is clamped to 0..1, so repeated subtraction lands on exactly 0 and
            // the equality test below can match.
            updateClock1(imageClock1.fillAmount - t);
            if (imageClock1.fillAmount < 0.25f && !timeSoundsStarted)
            {
                timeSoundsStarted = true;
            }
            // On timeout, stopTimer is set, so Update stops calling updateClock until resetTimers
            // clears the flag. The aiming hand, spin controllers, cue, limits and ball-in-hand are
            // then hidden.
            if (imageClock1.fillAmount == 0)
            {
                Log.Info("自己方停止倒计时");
                Log.Info("停止倒计时");
                cueControllerScript.HideHand();
                GameManager.Instance.stopTimer = true;
                if (GameManager.Instance.offlineMode)
                {
                    // Offline only: the overtime is recorded as a fault and the turn passes
                    // through setTurnOffline.
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.OvertTime(true);
                    cueControllerScript.setTurnOffline(true, true);
                }
                cueControllerScript.cueSpinObject.GetComponent<SpinController>().hideController();
                cueControllerScript.cueSpinObject.GetComponent<SpinController2>().hideController();
                cueControllerScript.spinShowed = false;
                cueControllerScript.cueShowed = false;
                cueControllerScript.whiteBallLimits.SetActive(false);
                GameManager.Instance.ballHand.SetActive(false);
            }
        }
        else
        {
            playerTime = GameManager.Instance.playerTime;
            if (GameManager.Instance.offlineMode)
            {
                playerTime = GameManager.Instance.playerTime + GameManager.Instance.opponentCueTime;
            }
            float t = 1f / playerTime * Time.deltaTime;
            updateClock2(imageClock2.fillAmount - t);
            // On the right-hand clock, timeSoundsStarted is set only in offline mode.
            if (GameManager.Instance.offlineMode)
            {
                if (imageClock2.fillAmount < 0.25f && !timeSoundsStarted)
                {
                    timeSoundsStarted = true;
                }
            }
            // The right-hand timeout hides the hand but leaves the spin controllers and
            // ball-in-hand as they are.
            if (imageClock2.fillAmount == 0)
            {
                cueControllerScript.HideHand();
                Log.Info("停止倒计时");
                GameManager.Instance.stopTimer = true;
                if (GameManager.Instance.offlineMode)
                {
                    cueControllerScript.RemoveAiAdjusement();
                }
                if (GameManager.Instance.offlineMode)
                {
                    GameManager.Instance.wasFault = true;
                    GameManager.Instance.faultMessageID = GameBroadcastController.Instance.OvertTime(true);
                    cueControllerScript.setTurnOffline(true, true);
                }
            }
        }
    }

    /// <summary>
    /// Sets the left bar and shows whole seconds left as ceil(playerTime × fill), capped at 30. For
    /// example, playerTime 20 and fill 0.26 give 5.2, shown as 6.
    /// </summary>
    protected void updateClock1(float value)
    {
        imageClock1.fillAmount = value;

        var currentCountDown = Math.Ceiling(GameManager.Instance.playerTime * value);
        if (currentCountDown >= 30)
        {
            currentCountDown = 30;
        }
        m_clockdown_1.text = currentCountDown.ToString();

        // The block below is skipped while timeCountDownMesh's text already contains the current
        // number as a substring.
        if (timeCountDownMesh.text.Contains(currentCountDown.ToString()) == false)
        {
            // When the count reaches playerTime minus 2 (13 for 15) and balls are still moving,
            // the cue-stick delete event is sent.
            if (currentCountDown == GameManager.Instance.playerTime - 2)
            {
                if (spawnBallsScript.allBallStop() == false)
                {
                    Singleton<EventEngine>.Instance.DispatchEvent(EventID.EventID_CUESTICK_DELETE, null);
                }
            }

            // At 5 seconds, the timer-line event fires and the phone vibrates if shaking is
            // enabled.
            if (currentCountDown == 5)
            {
                Singleton<EventEngine>.Instance.DispatchEvent(EventID.EventID_UPDATE_TIMER_LINE, currentImage);

                if (SettingData.Instance.IsShakable)
                {
                    Handheld.Vibrate();
                }
            }

            // From 1 to 5 seconds, the bar turns red and the big countdown shows. Player1Clocking
            // makes the sound play once per countdown. The red sprite stays until resetTimers sets
            // blue again.
            if (currentCountDown > 0 && currentCountDown <= 5)
            {
                imageClock1.sprite = expBarRed;
                timeCountDown.SetActive(true);
                timeCountDownMesh.text = currentCountDown.ToString();
                if (!GameManager.Instance.Player1Clocking)
                {
                    GameManager.Instance.Player1Clocking = true;
                    SoundID soundID = SoundID.ClockCountDown;
                    AudioManager.PlayEffect(soundID);
                    this.clockLight1Anim();
                }

            }
            else
            {
                if (GameManager.Instance.Player1Clocking)
                {
                    clockLight1Stop();
                    GameManager.Instance.Player1Clocking = false;
                }
                timeCountDown.SetActive(false);
            }

            // canClick goes false only when the shown count reaches 0 or less.
            if (currentCountDown <= 0)
            {
                this.canClick = false;
            }
            else
            {
                this.canClick = true;
            }
        }

    }

    /// <summary>
    /// Works like updateClock1 but rounds instead of taking the ceiling: 5.2 shows as 5. It has no
    /// 30 cap, no vibration and no canClick update, and it writes to the same timeCountDownMesh.
    /// </summary>
    protected void updateClock2(float value)
    {
        imageClock2.fillAmount = value;

        var currentCountDown = Mathf.RoundToInt(GameManager.Instance.playerTime * value);
        m_clockdown_2.text = currentCountDown.ToString();

        if (timeCountDownMesh.text.Contains(currentCountDown.ToString()) == false)
        {
            if (currentCountDown > 0 && currentCountDown <= 5)
            {
                imageClock2.sprite = expBarRed;
                timeCountDown.SetActive(true);
                timeCountDownMesh.text = currentCountDown.ToString();
                if (!GameManager.Instance.Player2Clocking)
                {
                    GameManager.Instance.Player2Clocking = true;
                    SoundID soundID = SoundID.ClockCountDown;
                    AudioManager.PlayEffect(soundID);
                    this.clockLight2Anim();
                }

            }
            else
            {
                if (GameManager.Instance.Player2Clocking)
                {
                    clockLight2Stop();
                    GameManager.Instance.Player2Clocking = false;
                }
                timeCountDown.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only writes a log line; the lights themselves are not driven here.
    /// </summary>
    protected void clockLight1Anim()
    {
        try
        {
            Log.Info("clockLight1Anim");
        }
        catch
        {
            Log.Info("clockLight1Anim  error");
        }
    }

    /// <summary>
    /// Clears the left number; updateClock1 calls this when leaving the last-five-seconds range.
    /// </summary>
    protected void clockLight1Stop()
    {
        this.m_clockdown_1.text = "";
    }

    protected void clockLight2Anim()
    {
        try
        {
            Log.Info("clockLight2Anim");
        }
        catch
        {
            Log.Info("clockLight2Anim  error");
        }
    }

    protected void clockLight2Stop()
    {
        this.m_clockdown_2.text = "";
    }

    /// <summary>
    /// Gives the clock to side currentTimer (1 = left, 2 = right). In PVE-style modes it only
    /// clears stopTimer and selects side 1, because Update never drains clocks there.
    /// </summary>
    public void resetTimers(int currentTimer, bool showTurnMessage = false)
    {
        isPlayedSadTips = false;
        timeSoundsStarted = false;
        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode
            || GameManager.Instance.LuckyMode || GameManager.Instance.InfiniteMode || GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.stopTimer = false;
            currentImage = 1;
        }
        else
        {
            m_clockdown_1.text = "";
            m_clockdown_2.text = "";
            // Both bars are refilled, then the inactive side is redrawn with 0, which leaves its
            // bar empty. A value other than 1 or 2 empties both bars, and updateClock then drains
            // the right-hand one.
            imageClock1.fillAmount = 1f;
            imageClock2.fillAmount = 1f;
            imageClock1.sprite = expBarBule;
            imageClock2.sprite = expBarBule;
            // Passing 0 on the left reaches updateClock1's canClick = false branch unless its text
            // check skips that block.
            updateClock1(currentTimer == 1 ? imageClock1.fillAmount : 0);
            updateClock2(currentTimer == 2 ? imageClock2.fillAmount : 0);
            currentImage = currentTimer;

            updateSelfColor(currentTimer == 1);
            updateOpponentColor(currentTimer == 2);

            Singleton<EventEngine>.Instance.DispatchEvent(EventID.EventID_UPDATE_TIMER_LINE, currentImage);

            if (SettingData.Instance.IsShakable)
            {
                // The vibration fires only when the turn passes to side 1.
                if (currentTimer == 1)
                {
                    Handheld.Vibrate();
                }
            }
        }
        GameManager.Instance.currentTimer = currentTimer;
        // This is cleared last, so the next Update starts draining the newly chosen side.
        GameManager.Instance.stopTimer = false;
    }

    /// <summary>
    /// Returns white for the normal state and 0.65 grey otherwise.
    /// </summary>
    private Color getNameColor(bool isNormal)
    {
        var color = new Color(0.65f, 0.65f, 0.65f);
        if (isNormal)
        {
            color = new Color(1, 1, 1);
        }
        return color;
    }

    /// <summary>
    /// Shows the left clock background only while isNormal; this is not applied in PVE, teach or
    /// PVE-bonus modes.
    /// </summary>
    public void updateSelfColor(bool isNormal)
    {
        Transform tfm = Util.FindTransform(uiCanvas, "UIRect/Player1/AvatarClock1/ImageClockBg1");
        if (tfm && !GameManager.Instance.pveMode && !GameManager.Instance.TeachMode && !GameManager.Instance.pveBonusMode)
        {
            tfm.gameObject.SetActive(isNormal);
        }
    }

    public void updateOpponentColor(bool isNormal)
    {
        Transform tfm = Util.FindTransform(uiCanvas, "UIRect/Player2/AvatarClock2/ImageClockBg2");
        if (tfm)
        {
            tfm.gameObject.SetActive(isNormal);
        }
    }

    private void showInfiniteFirstBreak()
    {
    }

    /// <summary>
    /// Sends an add-chip request over NetService, but not in PVE, lucky, infinite, teach or bonus
    /// modes.
    /// </summary>
    public void addChip()
    {
        if (GameManager.Instance.GameMode == GameModeType.PveGame || GameManager.Instance.GameMode == GameModeType.LuckyGame
            || GameManager.Instance.GameMode == GameModeType.InfiniteGame
            || GameManager.Instance.GameMode == GameModeType.Teach
            || GameManager.Instance.GameMode == GameModeType.PveBonusGame
            || GameManager.Instance.GameMode == GameModeType.TeachBonusGame)
        {
            return;
        }
        NetService.Instance.Send(new game_add_chip_req_tos(), true);
    }

    /// <summary>
    /// Mirrors isEnableDragBall on the BtnResetOne "Selected" marker.
    /// </summary>
    public void updateBtnResetOne()
    {
        if (GameManager.Instance.isEnableDragBall)
        {
            Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne/Selected").gameObject.SetActive(true);
        }
        else
        {
            Util.FindTransform(uiCanvas, "UpUIAnim/BtnResetOne/Selected").gameObject.SetActive(false);
        }
    }

    public void StopAllBall()
    {
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            // This replaces every existing constraint with FreezePositionZ alone. The ball's
            // LockZPosition move data is then reset and its pending invokes are cancelled.
            GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
            GameManager.Instance.balls[i].GetComponent<Rigidbody>().maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
            GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
            GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();
        }
    }

    private void showLuckyBuyTip()
    {
    }

    public void LuckyBuyBtn()
    {
    }

    /// <summary>
    /// After 0.05 s, decides whether the first-game guide runs. It exits for PVE-AI and match
    /// modes. The first-ever AI eight-ball game turns the guide on when the stored IsFirstPvpAi
    /// value equals "0", with "0" also passed as the second argument.
    /// </summary>
    IEnumerator _judgeShowGuideMask()
    {
        yield return new WaitForSeconds(0.05f);

        TableData.Instance.pvpAIModeFirst = false;
        if (GameManager.Instance.pveAIMode || GameManager.Instance.GameMode == GameModeType.MatchPool || GameManager.Instance.GameMode == GameModeType.MatchSnooker)
        {
            yield break;
        }
        if (GameManager.Instance.AIMode && PlayerModule.Instance.EightBallRecord.TotalGames == 0)
        {
            TableData.Instance.pvpAIModeFirst = true;
            cueControllerScript.HideHand();
            GuideManager.Instance.IsGuide = GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0") == "0";
            if (GuideManager.Instance.IsGuide)
            {
                // The PlayerPrefs key makes the "guide_start" analytics event fire once for as
                // long as the stored value remains.
                if (PlayerPrefs.GetInt("guide_start") != 1)
                {
                    PlayerPrefs.SetInt("guide_start", 1);
                    TPSDK.TPSDK.MobClickAgentEvent("guide_start");
                }
                GuideManager.Instance.GuideID = 12;
            }
        }

        // isFakeGuide alone gets past this test but does nothing more, because the rest needs
        // IsGuide.
        if (!GuideManager.Instance.IsGuide && !GuideManager.Instance.isFakeGuide)
        {
            yield break;
        }
        if (GuideManager.Instance.IsGuide)
        {
            // In PVE, the guide is not shown once PveRecord2.CusCount reaches 3; for the other PVE
            // branch, only levels with OrderId up to 1003 show the next step.
            if (GameManager.Instance.pveMode && PlayerModule.Instance.PveRecord2.CusCount >= 3)
            { 
                yield break; 
            }
            if (GuideManager.Instance.CurrGuideConfig != null && GuideManager.Instance.CurrGuideConfig.EventId == 1)
            {
                GuideManager.Instance.ShowTargetGuide(GuideManager.Instance.GuideID);
            }
            else if (GameManager.Instance.pveMode)
            {
                if (PveData.Instance.CurrConfig.OrderId <= 1003)
                {
                    GuideManager.Instance.ShowNextTargetGuide(GuideManager.Instance.GuideID);
                }
            }
            else
            {
                GuideManager.Instance.ShowNextTargetGuide(GuideManager.Instance.GuideID);
            }
            // Waits one frame after showing the guide step before the cue controllers and target
            // lines appear.
            yield return null;
            cueControllerScript.ShowAllControllers(GuideManager.Instance.IsBestAngle, GuideManager.Instance.IsAutoAngle);
            cueControllerScript.DrawTargetLines();
        }
    }

    private void showInfinitePassPop()
    {
    }

    private Transform RedpackatesParent
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed Transform as null, so the
            // lookup is redone after destruction.
            if (this.mRedParent == null)
            {
                this.mRedParent = Util.FindTransform(uiCanvas, "UIRect/RedEnvelopes1");
            }

            return this.mRedParent;
        }
    }

    private Transform TotalRedpackatesParent
    {
        get
        {
            if (this.mTotalRedParent == null)
            {
                this.mTotalRedParent = Util.FindTransform(uiCanvas, "UIRect/redparent/BtnRedEnvelopes");
            }

            return this.mTotalRedParent;
        }
    }

    private GameObject red
        {
        get
        {
            if (this.mRed == null)
            {
                this.mRed = Util.FindTransform(uiCanvas, "UIRect/RedEnvelopes1/red").gameObject;
            }

            return this.mRed;
        }
    }

    /// <summary>
    /// Sends a copy of the red envelope from pocket pot (1-based) towards RedpackatesParent, then
    /// destroys the copy. setPotPosToCanvas runs before mRedPos is read; a pot past the end of that
    /// list starts at Vector3.zero.
    /// </summary>
    public void handleRedpackatesAnim(int pot)
    {
        if (red == null || this.RedpackatesParent == null)
        {
            return;
        }

        this.setPotPosToCanvas();
        // 复制一个红包动画
        GameObject ball = GameUtils.Instantiate<GameObject>(this.red);
        ball.transform.SetParent(uiCanvas);
        ball.transform.localPosition = this.mRedPos.Count > pot - 1 ? this.mRedPos[pot - 1] : Vector3.zero;
        ball.transform.localScale = Vector3.one;
        ball.transform.localRotation = new Quaternion() { x = 0, y = 0, z = 0, w = 1 };
        ball.gameObject.SetActive(true);

        // Flight time depends on the pot: 1 and 6 take 1.0 s, 2 and 5 take 0.75 s, 3 and 4 take
        // 0.5 s. Any other pot keeps the previous disTime.
        switch (pot)
        {
            case 1:
                disTime = 1.0f;
                break;
            case 2:
                disTime = 0.75f;
                break;
            case 3:
                disTime = 0.5f;
                break;
            case 4:
                disTime = 0.5f;
                break;
            case 5:
                disTime = 0.75f;
                break;
            case 6:
                disTime = 1.0f;
                break;
        }

        // The interval is fixed when the sequence is built. The move callback reads the disTime
        // field when it runs, 0.1 s later.
        DOTween.Sequence().AppendCallback(() =>
        {
            ball.transform.DOScale(Vector3.one, 0.1f);
        })
        .AppendInterval(0.1f).AppendCallback(() =>
        {
            ball.transform.DOMove(this.RedpackatesParent.position, disTime);
        }).AppendInterval(disTime).AppendCallback(() =>
        {
            GameObject.DestroyImmediate(ball);
        });
    }

    private GameObject PveRed
    {
        get
        {
            // GameObject.Find with a full path, cached after the first hit; it finds only active
            // objects.
            if (this.mPveRed == null)
            {
                this.mPveRed = UnityEngine.GameObject.Find("UICanvas/UIRect/pveparent/pveRed");
            }

            return this.mPveRed;
        }
    }

    /// <summary>
    /// Keeps one looping envelope per pot. A repeated call only reactivates the stored object, so
    /// the Add calls below never see a duplicate key.
    /// </summary>
    public void showRedpackatesStatic(int pot)
    {
        if (this.mRedPackageDic.ContainsKey(pot))
        {
            this.mRedPackageDic[pot].SetActive(true);
            return;
        }

        this.setPotPosToCanvas();
        // 复制一个红包动画
        GameObject ball = GameUtils.Instantiate<GameObject>(this.PveRed);

        ball.transform.SetParent(uiCanvas);
        ball.transform.localScale = Vector3.one;
        ball.transform.localRotation = new Quaternion() { x = 0, y = 0, z = 0, w = 1 };

        ball.transform.localPosition = this.mRedPos.Count > pot - 1 ? this.mRedPos[pot - 1] : Vector3.zero;

        ball.gameObject.SetActive(true);

        this.mRedPackageDic.Add(pot, ball);

        // Each loop waits 1 s, then swings to +15°, to -15° and back to 0 over 0.8 s, giving a 1.8
        // s cycle that repeats forever. The sequence is stored per pot in mRedPackageSequenceDic.
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1.0f);
        sequence.Append(ball.transform.DORotate(new Vector3(0, 0, 15), 0.2f));
        sequence.Append(ball.transform.DORotate(new Vector3(0, 0, -15), 0.4f));
        sequence.Append(ball.transform.DORotate(new Vector3(0, 0, 0), 0.2f));
        sequence.SetLoops(-1);
        this.mRedPackageSequenceDic.Add(pot, sequence);

    }
}
