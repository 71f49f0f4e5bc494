/*
 * Gives each ball a shadow sprite, a highlight ring and an optional cue trail effect, each
 * instantiated as a separate object and repositioned from Update. Start creates the shadow and
 * ring through virtual scale hooks, reads the ball number from the tag and listens for
 * GAME_SHOT_GIDLE. OnEvent then turns the ring on or off through lightCycleFlicker, which decides
 * per game mode whether this ball should glow. updateTrail swaps in the cue's configured trail,
 * and when LockZPosition reports the ball inactive, DisableShadow hides everything and disables
 * this component.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using QualeZo;
using GameMain;

public class FakeShadowController : MonoBehaviour
{
    public GameObject prefab;
    public GameObject lightCycle;

    protected GameObject shadow;
    private float initZPos;
    private GameObject table;
    protected LockZPosition script;
    private GameObject fireTrailInstance;
    protected GameObject lightCycleInstance;

    /// <summary>
    /// Starts true so that the lightCycleFlicker(false) call at the end of Start passes the
    /// unchanged-value guard and hides the ring.
    /// </summary>
    protected bool isFlicker = true;

    private int curCueId;

    /// <summary>
    /// Stays -1 until Start reads the tag; values of 0 or below never glow under the default rules.
    /// </summary>
    protected int ballNumber = -1;

    /// <summary>
    /// Creates the shadow on first use, so DisableShadow works even if it is called before Start.
    /// </summary>
    private GameObject MShadow
    {
        get
        {
            if (shadow == null)
            {
                shadow = GameUtils.Instantiate(prefab);
            }
            return shadow;
        }
    }

    /// <summary>
    /// 限制Z的位置不变
    /// </summary>
    protected LockZPosition MLockZPosition
    {
        get
        {
            if (script == null)
            {
                script = GetComponent<LockZPosition>();
            }
            return script;
        }
    }

    private System.Collections.Generic.Dictionary<int, GameObject> cueTrailMap = new System.Collections.Generic.Dictionary<int, GameObject>();

    // Use this for initialization
    void Start()
    {
        // Registered here and removed in OnDestroy so the handler is not left attached to a
        // destroyed object.
        Singleton<EventEngine>.Instance.AddEventListener(EventID.GAME_SHOT_GIDLE, this.OnEvent);

        //创建阴影
        shadow = GameUtils.Instantiate(prefab);
        // Virtual hook: subclasses change the scale right after creation, before initZPos is read.
        setShadowScale();
        initZPos = shadow.transform.position.z;
        table = GameObject.Find("Table");
        script = GetComponent<LockZPosition>();

        ballNumber = GameUtils.BallTagNum(gameObject);

        lightCycleInstance = GameUtils.Instantiate(lightCycle);
        setLightCycleScale();

        lightCycleFlicker(false);
    }

    protected virtual void setShadowScale()
    {
        shadow.transform.localScale = Vector3.one * GameUtils.ShadowScale;
    }

    protected virtual void setLightCycleScale()
    {
        lightCycleInstance.transform.localScale = Vector3.one * GameUtils.LightCycleScale;
    }

    public void HideLightCycleInstance()
    {
        lightCycleInstance.SetActive(false);
    }

    /// <summary>
    /// Reads the Config.Cue row for curCueId. EffectId is comma-separated and its second entry
    /// names the trail: "x,fire" creates trail fire, while a single entry or an empty second entry
    /// creates none.
    /// </summary>
    private void initTrail()
    {
        Config.Cue cueItem = Config.TableManager.Instance.GetTableItem<Config.Cue>((uint)curCueId);
        if (cueItem != null)
        {
            string[] effectType = cueItem.EffectId.Split(',');
            if (effectType.Length < 2)
            {
                return;
            }
            string trailValue = effectType[1];
            if (trailValue.Length > 0)
            {
                fireTrailInstance = Singleton<ResourceManager>.Instance.createTrail(trailValue);
                setFireTrailPos();
                // The trail starts hidden and appears once the ball moves.
                setTrailVisible(false);
            }
        }
    }

    void OnDestroy()
    {
        Singleton<EventEngine>.Instance.RemoveEventListener(EventID.GAME_SHOT_GIDLE, this.OnEvent);
    }

    void setTrailVisible(bool visible, float timeDelay = 0)
    {
        if (fireTrailInstance != null)
        {
            // Repeated calls with the same value are dropped through lastVisible; with a delay, a
            // coroutine shows or hides the trail after that many seconds.
            if (visible != lastVisible)
            {
                lastVisible = visible;
                if (timeDelay > 0)
                {
                    StartCoroutine(doSetTrailVisible(visible, timeDelay));
                }
                else
                {
                    fireTrailInstance.SetActive(visible);
                }
            }
        }
    }

    System.Collections.IEnumerator doSetTrailVisible(bool visible, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        // The trail may have been destroyed and cleared by updateTrail during the wait, hence the
        // null check.
        if (fireTrailInstance != null)
        {
            fireTrailInstance.SetActive(visible);
        }
    }

    /// <summary>
    /// update球的拖尾
    /// 放在收到进入球桌消息、开启一局游戏、修改球的拖尾
    /// </summary>
    /// <param name="cueId"></param>
    public void updateTrail(int cueId)
    {
        if (fireTrailInstance != null)
        {
            // The old trail is destroyed after 2 seconds rather than at once. lastVisible is reset
            // so the new trail's first hide is applied.
            Destroy(fireTrailInstance, 2f);
            fireTrailInstance = null;
            lastVisible = true;
        }
        curCueId = cueId;
        initTrail();
    }

    /// <summary>
    /// 关闭球的阴影
    /// </summary>
    public void DisableShadow()
    {
        MShadow.SetActive(false);
        // Disabling the component stops Unity from calling Update until enabled is set true again.
        enabled = false;
        setTrailVisible(false);
        isSetTrailPos = false;

        lightCycleFlicker(false);
    }

    // Update is called once per frame
    void Update()
    {
        // script is taken in Start, so Update needs LockZPosition on the same object.
        if (!script.ballActive)
        {
            DisableShadow();
            return;
        }
        else
        {
            enabled = true;
            shadow.SetActive(true);
        }

        // 影子的z轴
        Vector3 offset = transform.position - table.transform.position;
        // The shadow sits 0.1 units further from the table centre than the ball, e.g. a ball at
        // (3, 4) from the centre gives an offset of (0.06, 0.08).
        offset = offset.normalized * 0.1f;
        offset.z = 0;
        Vector3 pos = transform.position + offset;
        pos.z = GameUtils.ShadowPosZ;
        shadow.transform.position = pos;

        // 动起来的时候才显示拖尾
        // 如果不在移动中，但是剩余的速度有值，则等2秒消失
        if (GetComponent<Rigidbody>().velocity != Vector3.zero)
        {
            setFireTrailPos();
            setTrailVisible(true);
        }
        else
        {
            setTrailVisible(false, 2f);
        }
        if (lightCycleInstance)
        {
            lightCycleInstance.transform.position = transform.position;
        }
        // The ring is cleared while the ball moves and comes back when GAME_SHOT_GIDLE message 1
        // arrives.
        if (script.isBallInMovement())
        {
            lightCycleFlicker(false);
        }
    }

    public virtual void lightCycleFlicker(bool value)
    {
        // An unchanged value, an inactive ball or a missing ring ends the call without touching
        // isFlicker.
        if (isFlicker == value)
        {
            return;
        }
        if (!MLockZPosition.ballActive)
        {
            return;
        }
        if (lightCycleInstance == null)
        {
            return;
        }
        isFlicker = value;
        Animator anim = lightCycleInstance.GetComponent<Animator>();
        if (isFlicker)
        {
            // In clear-obstacles mode, only balls listed in PveNotGoalBallsID and not in
            // PveGoalBallsID glow.
            if (GameManager.Instance.IsClearObstacles)
            {
                List<int> tempBalls = GameManager.Instance.PveNotGoalBallsID;
                for (var i = 0; i < GameManager.Instance.PveGoalBallsID.Count; i++)
                {
                    if (tempBalls.Contains(GameManager.Instance.PveGoalBallsID[i]))
                    {
                        tempBalls.Remove(GameManager.Instance.PveGoalBallsID[i]);
                    }
                }
                if (tempBalls.Contains(ballNumber))
                {
                    lightCycleInstance.SetActive(true);
                    anim.Play("LightCycle");
                }
                else
                {
                    lightCycleInstance.SetActive(false);
                }
            }
            else if (GameManager.Instance.pveMode)
            {
                if (GameManager.Instance.PveGoalBallsID.Contains(ballNumber))
                {
                    // The 8 ball glows only once it is the only goal ball left; with two or more
                    // goals its ring stays off.
                    if (ballNumber == 8)
                    {
                        if (GameManager.Instance.PveGoalBallsID.Count > 1)
                            lightCycleInstance.SetActive(false);
                        else
                        {
                            lightCycleInstance.SetActive(true);
                            anim.Play("LightCycle");
                        }
                    }
                    else
                    {
                        lightCycleInstance.SetActive(true);
                        anim.Play("LightCycle");
                    }
                }
                else
                {
                    lightCycleInstance.SetActive(false);
                }
            }
            else
            {
                // Default rules: before groups are assigned, every ball numbered above 0 except 8
                // glows. Afterwards, solids (1–7) glow when ownSolids is set, and stripes (above
                // 8) glow otherwise.
                if (ballNumber > 0 && ballNumber != 8)
                {
                    if (GameManager.Instance.playersHaveTypes)
                    {
                        if (GameManager.Instance.ownSolids && ballNumber < 8)
                        {
                            lightCycleInstance.SetActive(true);
                            anim.Play("LightCycle");
                        }
                        else if (!GameManager.Instance.ownSolids && ballNumber > 8)
                        {
                            lightCycleInstance.SetActive(true);
                            anim.Play("LightCycle");
                        }
                        else
                        {
                            lightCycleInstance.SetActive(false);
                        }
                    }
                    else
                    {
                        lightCycleInstance.SetActive(true);
                        anim.Play("LightCycle");
                    }
                }
                else
                {
                    lightCycleInstance.SetActive(false);
                }
            }
        }
        else
        {
            lightCycleInstance.SetActive(false);
        }
    }
    private void OnEvent(object nEventID, object param)
    {
        if ((EventID)nEventID == EventID.GAME_SHOT_GIDLE)
        {
            Int32 nMessageID = (int)param;
            // The ring is lit only in AI, PVE AI, online or PVE play; in offline play outside
            // those modes, every message turns it off.
            if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode || !GameManager.Instance.offlineMode || GameManager.Instance.pveMode)
            {
                // Message 1 turns the ring on and any other value turns it off; isFlicker is reset
                // first so the unchanged-value guard cannot drop the request.
                if (nMessageID == 1)
                {
                    //接收消息的时候，强制设为false，以防上一次的设置有问题
                    isFlicker = false;
                    lightCycleFlicker(true);
                }
                else
                {
                    lightCycleFlicker(false);
                }
            }
            else
            {
                lightCycleFlicker(false);
            }
        }
    }

    private bool isSetTrailPos = false;
    private void setFireTrailPos()
    {
        if (fireTrailInstance)
        {
            Vector3 effectPos = Vector3.one;
            effectPos.x = transform.position.x;
            effectPos.y = transform.position.y;
            // The trail follows the ball in x and y but uses the fixed ballPosZ depth.
            effectPos.z = GameUtils.ballPosZ;
            if (fireTrailInstance)
            {
                fireTrailInstance.transform.position = effectPos;
            }
        }
    }

    /// <summary>
    /// Starts true so that the first setTrailVisible(false) from initTrail is not dropped as a
    /// repeat.
    /// </summary>
    private bool lastVisible = true;
}
