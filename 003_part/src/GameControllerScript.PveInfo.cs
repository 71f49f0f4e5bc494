/*
 * Sets up the on-screen state for PVE levels, bonus levels and teaching levels from the current
 * level config held by the PveData singleton. The config supplies ball placements, the goal group,
 * tools, hearts, red packet positions and star tasks. _reSetPveData and _reSetTeachData first
 * clear the per-round GameManager flags, then call _setPveInfo. That in turn fills the
 * pocketed-ball panel and, for PVE and bonus modes, runs the star, heart, tool and red packet
 * setup. Several steps are deferred with Invoke or DOTween so they fire shortly after setup, and
 * the last of them sends the ball statuses to the server.
 */
using GameMain;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QualeZo;
using UnityEngine;
using UnityEngine.UI;

public partial class GameControllerScript : MonoBehaviour
{
    /// <summary>
    /// Coroutine for StartCoroutine: reads the length of the current state on Animator layer 0 and
    /// runs the callback 0.05 seconds before that length elapses, so the object must already have
    /// an Animator.
    /// </summary>
    IEnumerator WaitForAnimationPlayOver(GameObject objWithAnimation, Action callback)
    {
        var clipLen = objWithAnimation.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(clipLen - 0.05f);
        callback();
    }
    void _aiSendMsg()
    {
        object[] objs=null;
        // Range with int bounds excludes the upper bound, so this picks 0 or 1 with equal chance
        // and sends one of the two message payloads.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            objs= new object[]{0,101};
        }
        else
        {
            objs=new object[]{0,108};
        }
        EventEngine.Instance.DispatchEvent(EventID.NET_MESSAGE, objs);
    }
    private Sprite getQualitySprite(int quality)
    {
        string spriteName = "";
        // Quality 1 to 7 maps to its own sprite, and any other value, such as 0 or 8, falls back
        // to the same sprite as 7.
        switch (quality)
        {
            case 1: spriteName = "ui_text_d"; break;
            case 2: spriteName = "ui_text_c"; break;
            case 3: spriteName = "ui_text_b"; break;
            case 4: spriteName = "ui_text_a"; break;
            case 5: spriteName = "ui_text_s"; break;
            case 6: spriteName = "ui_text_ss"; break;
            case 7: spriteName = "ui_text_sss"; break;
            default: spriteName = "ui_text_sss"; break;
        }
        return ResourceManager.Instance.getSpriteFromAtlas(spriteName, HallAtlasID.ui_BackGround);
    }
    void ResetPotedBallsGUI()
    {
        //Remove balls from showing GUI
        potedBallsGUI = uiCanvas.transform.Find("PotedBallsGUI").GetComponent<PotedBallsGUIController>();
        potedBallsGUI = QualeZo.Util.GetChildComponent<PotedBallsGUIController>(uiCanvas, "PotedBallsGUI");
        potedBallsGUI.removedBallsSolid.Clear();
        potedBallsGUI.removedBallsStriped.Clear();
        // Indexes are ball number minus one: solids 1 to 7 become 0 to 6 and stripes 9 to 15
        // become 8 to 14, and index 7 (the 8 ball) is never listed.
        for (int i = 0; i <= 6; i++)
        {
            potedBallsGUI.removedBallsSolid.Add(i);
        }
        for (int i = 8; i <= 14; i++)
        {
            potedBallsGUI.removedBallsStriped.Add(i);
        }
    }
    /// <summary>
    /// Rebuilds the pocketed-ball panel from the live table: it starts with every index listed and
    /// then drops the index of each ball still active.
    /// </summary>
    void resetPotedBallsGUIByTeach()
    {
        potedBallsGUI.removedBallsSolid.Clear();
        potedBallsGUI.removedBallsStriped.Clear();
        for (int i = 0; i <= 6; i++)
        {
            potedBallsGUI.removedBallsSolid.Add(i);
        }
        for (int i = 8; i <= 14; i++)
        {
            potedBallsGUI.removedBallsStriped.Add(i);
        }
        // Starts at 1 so balls[0] is not counted; for an active ball tagged 3 index 2 is dropped,
        // and a ball tagged 8 is ignored.
        for (int i = 1; i < GameManager.Instance.balls.Length; i++)
        {
            var g = GameManager.Instance.balls[i];
            int n = GameUtils.BallTagNum(g);
            if (g.activeSelf)
            {
                if (n < 8)
                {
                    potedBallsGUI.removedBallsSolid.Remove(n - 1);
                }
                else if (n > 8)
                {
                    potedBallsGUI.removedBallsStriped.Remove(n - 1);
                }
            }
        }
        // The panel is only redrawn once the players have groups, and in AI mode not before either
        // counter is above zero.
        if (GameManager.Instance.pveAIMode && GameManager.Instance.solidPoted == 0 && GameManager.Instance.stripedPoted == 0)
            return;
        if (!GameManager.Instance.playersHaveTypes)
            return;
        potedBallsGUI.showPotedBalls(GameManager.Instance.ownSolids, true, true);
    }
    /// <summary>
    /// Rebuilds the pocketed-ball panel and both counters from PveGoalBallsID; AI mode keeps its
    /// current panel untouched.
    /// </summary>
    void resetPotedBallsGUI()
    {
        if (GameManager.Instance.pveAIMode)
        {
            return;
        }
        //Remove balls from showing GUI
        potedBallsGUI.removedBallsSolid.Clear();
        potedBallsGUI.removedBallsStriped.Clear();
        for (int i = 0; i <= 6; i++)
        {
            potedBallsGUI.removedBallsSolid.Add(i);
        }
        for (int i = 8; i <= 14; i++)
        {
            potedBallsGUI.removedBallsStriped.Add(i);
        }
        GameManager.Instance.solidPoted = 7;
        GameManager.Instance.stripedPoted = 7;
        // Each goal ball is still on the table, so it leaves the list and lowers its group's
        // count; for goal IDs {2, 10} solidPoted and stripedPoted both end at 6.
        for (int k = 0; k < GameManager.Instance.PveGoalBallsID.Count; k++)
        {
            if ((GameManager.Instance.PveGoalBallsID[k] >= 1) && (GameManager.Instance.PveGoalBallsID[k] < 8))
            {
                GameManager.Instance.solidPoted--;
                potedBallsGUI.removedBallsSolid.Remove(GameManager.Instance.PveGoalBallsID[k] - 1);
            }
            if (GameManager.Instance.PveGoalBallsID[k] > 8)
            {
                GameManager.Instance.stripedPoted--;
                potedBallsGUI.removedBallsStriped.Remove(GameManager.Instance.PveGoalBallsID[k] - 1);
            }
        }

        potedBallsGUI.showPotedBalls(GameManager.Instance.ownSolids, true, true);

    }
    /// <summary>
    /// Resets the shot records and the panel, lays out the level according to the current mode, and
    /// for PVE and bonus levels then sets up stars, hearts, tools and red packets.
    /// </summary>
    void _setPveInfo()
    {
        GameManager.Instance.IsFirstShot = true;
        GameManager.Instance.RecordGoalID.Clear();
        GameManager.Instance.PveGoalBallsID.Clear();
        GameManager.Instance.PveNotGoalBallsID.Clear();
        //Remove balls from showing GUI
        potedBallsGUI.removedBallsSolid.Clear();
        potedBallsGUI.removedBallsStriped.Clear();
        if (GameManager.Instance.pveMode || GameManager.Instance.TeachMode)
        {
            GameManager.Instance.playersHaveTypes = true;
            // GoalBall 1 gives the player the solids; any other value gives the stripes.
            GameManager.Instance.ownSolids = (Singleton<PveData>.Instance.CurrConfig.GoalBall == 1);
            GameManager.Instance.solidPoted = 7;
            GameManager.Instance.stripedPoted = 7;
            for (int j = 0; j <= 6; j++)
            {
                potedBallsGUI.removedBallsSolid.Add(j);
            }
            for (int j = 8; j <= 14; j++)
            {
                potedBallsGUI.removedBallsStriped.Add(j);
            }
            // Every configured ball, cue ball included, goes into PveNotGoalBallsID; counters
            // start at 7 and fall once for each listed ball of their group.
            List<BallPosData> Data = Singleton<PveData>.Instance.ReturnToBallPosData(Singleton<PveData>.Instance.CurrConfig.BallPos);
            foreach (var v in Data)
            {
                GameManager.Instance.PveNotGoalBallsID.Add(v.ballIndex);
                if (v.ballIndex == 0)
                {
                    // The position string is read as "x,y", and the hand marker gets a fixed z of
                    // -0.13.
                    var spos = v.pos.Split(',');
                    cueControllerScript.ballHandBg.transform.position = new Vector3(float.Parse(spos[0]), float.Parse(spos[1]), -0.13f);
                }
                if (v.ballIndex >= 1 && v.ballIndex < 8)
                {
                    GameManager.Instance.solidPoted--;
                    potedBallsGUI.removedBallsSolid.Remove(v.ballIndex - 1);
                }
                if (v.ballIndex > 8)
                {
                    GameManager.Instance.stripedPoted--;
                    potedBallsGUI.removedBallsStriped.Remove(v.ballIndex - 1);
                }

            }
            // A teaching level with exactly one configured ball skips the panel redraw; all other
            // cases redraw it.
            if (!GameManager.Instance.TeachMode || Data.Count != 1)
                potedBallsGUI.showPotedBalls(GameManager.Instance.ownSolids, true, true);
        }
        else if (GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.playersHaveTypes = true;
            var Data = Singleton<PveData>.Instance.ReturnToBallPosData(Singleton<PveData>.Instance.CurrConfig.BallPos);
            GameManager.Instance.ownSolids = (Singleton<PveData>.Instance.CurrConfig.GoalBall == 1);
            // Bonus levels start both counters at 0 and leave the panel lists empty.
            GameManager.Instance.solidPoted = 0;
            GameManager.Instance.stripedPoted = 0;
            // Only the first entry is checked for the cue ball, so the list must have at least one
            // entry or indexing throws.
            if (Data[0].ballIndex == 0)
            {
                var spos = Data[0].pos.Split(',');
                cueControllerScript.ballHandBg.transform.position = new Vector3(float.Parse(spos[0]), float.Parse(spos[1]), -0.13f);
            }
        }
        if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.IsUseWithdraw = true;
            if (GameManager.Instance.pveMode)
            {
                // The fight-begin event is sent 0.1 seconds later rather than at once, so it fires
                // after the setup in this call is done.
                DOTween.Sequence().SetAutoKill().
                    AppendInterval(0.1f)
                    .AppendCallback(() =>
                    {
                        EventEngine.Instance.DispatchEvent(EventID.PVEFIGHTBEGIN, 1);
                    });
                _setPveStarType();
            }

            // Bonus levels take their heart count from InitialShot; PVE levels use 3.
            _setPveHeart(GameManager.Instance.pveBonusMode ? Singleton<PveData>.Instance.CurrBonusConfg.InitialShot : 3);
            _setTools();
            _setPveRed();
        }
    }
    /// <summary>
    /// Rebuilds the tool bar from the comma-separated ToolsID list, cloning the hidden tool_btn
    /// template once for each tool.
    /// </summary>
    void _setTools()
    {
        Transform pveTool = QualeZo.Util.FindTransform(uiCanvas, "UIRect/Pve_ToolsParent");
        int pveToolcount = pveTool.childCount;
        // Destroy takes effect at the end of the frame, so the children stay in place and
        // GetChild(i) with the saved count still reaches each one.
        for (int i = 0; i < pveToolcount; i++)
        {
            GameObject.Destroy(pveTool.GetChild(i).gameObject);
        }
        var goCue = QualeZo.Util.FindTransform(uiCanvas, "UIRect/tool_btn").gameObject;
        goCue.SetActive(false); ;
        // Empty entries are dropped, so "0,,2" yields two tools and an empty ToolsID yields none.
        string[] arr = Singleton<PveData>.Instance.CurrConfig.ToolsID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < arr.Length; i++)
        {
            // Tool 4 gets no button of its own; it turns on the existing spin button instead.
            if (arr[i] == "4")
            {
                btnCueSpin.SetActive(true);;
                continue;
            }
            GameObject cue = GameUtils.Instantiate<GameObject>(goCue);
            cue.SetActive(true);
            cue.name = "tool_btn" + arr[i];
            cue.transform.SetParent(QualeZo.Util.FindTransform(uiCanvas, "UIRect/Pve_ToolsParent"));
            cue.transform.localScale = new Vector3(1, 1, 1);
            cue.transform.localPosition = new Vector3(cue.transform.localPosition.x, cue.transform.localPosition.y, 0);
            Util.GetChildComponent<Text>(cue.transform, "Text").font = ResourceManager.Instance.GetFont().GetFont();
            // Picks the label by tool ID; any ID other than 0 to 3 gets an empty label.
            Util.GetChildComponent<Text>(cue.transform, "Text").text = (arr[i] == "0" ? "超级瞄准" : (arr[i] == "1" ? "自由球" : (arr[i] == "2" ? "回转" : (arr[i] == "3" ? "清除障碍" : ""
                 ))));
            Image addImg = Util.GetChildComponent<Image>(cue.transform, "add_img");

            // Tools 1 and 3 are built and wired but left hidden, while 0 and 2 stay visible; an
            // unlisted ID keeps a visible button with no click handler.
            switch (arr[i])
            {
                case "0":

                    Util.GetChildComponent<Image>(cue.transform, "tool_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("icon_700007", HallAtlasID.ui_GameUi);
                    cue.transform.GetComponent<Button>().onClick.AddListener(_superTarget);
                    addImg.gameObject.SetActive(true);
                    break;
                case "1":

                    Util.GetChildComponent<Image>(cue.transform, "tool_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("icon_700008", HallAtlasID.ui_GameUi);
                    cue.transform.GetComponent<Button>().onClick.AddListener(_freeBall);
                    addImg.gameObject.SetActive(true);
                    cue.gameObject.SetActive(false);
                    break;
                case "2":
                    Util.GetChildComponent<Image>(cue.transform, "tool_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("icon_700010", HallAtlasID.ui_GameUi);
                    cue.transform.GetComponent<Button>().onClick.AddListener(_withdraw);
                    addImg.gameObject.SetActive(true);
                    break;
                case "3":
                    Util.GetChildComponent<Image>(cue.transform, "tool_img").sprite = ResourceManager.Instance.getSpriteFromAtlas("icon_700009", HallAtlasID.ui_GameUi);
                    cue.transform.GetComponent<Button>().onClick.AddListener(_clearObstacles);
                    addImg.gameObject.SetActive(true);
                    cue.gameObject.SetActive(false);
                    break;
                default:
                    break;

            }

        }
    }


    /// <summary>
    /// Stores the heart count and then either recolors existing heart images or, when there are
    /// none yet, builds them from the heart_Img template.
    /// </summary>
    void _setPveHeart(int maxHeart)
    {
        Singleton<PveData>.Instance.HeartNum = maxHeart;
        Transform heartParent = Util.FindTransform(uiCanvas, "UIRect/pveparent/heart");
        int HeartCount = heartParent.childCount;
        if (HeartCount > 0)
        {
            for (int i = 0; i < HeartCount; i++)
            {
                // With 3 hearts and maxHeart 2, hearts 0 and 1 are lit and heart 2 turns dark;
                // only the heart at index maxHeart plays the disappear effect.
                if (i < maxHeart)
                {
                    heartParent.GetChild(i).GetComponent<Image>().sprite = heartH;
                }
                else
                {
                    if (i == maxHeart)
                    {
                        // The effect object is handed back to ResourceManager after 2 seconds.
                        GameObject _go = ResourceManager.Instance.GetUIEffect("heart_disappear", heartParent.GetChild(i), Vector3.zero);
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(2);
                        seq.AppendCallback(() =>
                        {
                            ResourceManager.Instance.ReleaseGameObject(_go);
                        });
                    }

                    heartParent.GetChild(i).GetComponent<Image>().sprite = heartL;
                }
            }
        }
        else
        {
            Image img_heart = Util.GetChildComponent<Image>(uiCanvas, "UIRect/pveparent/heart_Img");
            img_heart.gameObject.SetActive(true);
            // The total built is the mode's starting count, whatever maxHeart is: maxHeart 2
            // against 3 builds 2 lit and 1 dark heart.
            var biggerHeartNum = GameManager.Instance.pveBonusMode ? Singleton<PveData>.Instance.CurrBonusConfg.InitialShot : 3;
            var light = maxHeart;
            if (light > 0)
            {
                for (int i = 0; i < light; i++)
                {
                    Image heart = GameUtils.Instantiate<Image>(img_heart);
                    heart.transform.SetParent(Util.FindTransform(uiCanvas, "UIRect/pveparent/heart"));
                    heart.sprite = heartH;
                    heart.transform.localPosition = Vector3.zero;
                    heart.transform.localScale = new Vector3(1, 1, 1);
                }
                int darks = biggerHeartNum - light;
                if (darks > 0)
                {
                    for (int i = 0; i < darks; i++)
                    {
                        Image heart = GameUtils.Instantiate<Image>(img_heart);
                        heart.transform.SetParent(Util.FindTransform(uiCanvas, "UIRect/pveparent/heart"));
                        heart.sprite = heartL;
                        heart.transform.localPosition = Vector3.zero;
                        heart.transform.localScale = new Vector3(1, 1, 1);
                    }
                }
            }
            else
            {
                // A zero or negative count builds every heart dark.
                for (int i = 0; i < biggerHeartNum; i++)
                {
                    Image heart = GameUtils.Instantiate<Image>(img_heart);
                    heart.transform.SetParent(Util.FindTransform(uiCanvas, "UIRect/pveparent/heart"));
                    heart.sprite = heartL;
                    heart.transform.localPosition = Vector3.zero;
                    heart.transform.localScale = new Vector3(1, 1, 1);
                }
            }
            // The template is hidden again so only the clones remain visible.
            img_heart.gameObject.SetActive(false);

        }

    }
    /// <summary>
    /// Clears existing red packets and shows one for each numeric entry in the comma-separated
    /// RedPos.
    /// </summary>
    void _setPveRed()
    {
        RemoveAllPveRedPackage();
        string[] redArr = Singleton<PveData>.Instance.CurrConfig.RedPos.Split(',');
        
        for (int i = 0; i < redArr.Length; i++)
        {
            try
            {
                // An entry that does not parse as an int is skipped by the empty catch, and the
                // remaining entries are still shown.
                int redIndex = int.Parse(redArr[i]);
                showRedpackatesStatic(redIndex);
            }
            catch (Exception)
            {
            }

        }
    }

    private void setPveBonusScore(int score)
    {
        MPveBonusScore.text = score.ToString();
    }
    /// <summary>
    /// Clears the tool and drag flags, sets the mode from the config, lays out the level, and then
    /// turns the cue toward the configured start point.
    /// </summary>
    void _reSetPveData()
    {
        RemoveAllPveRedPackage();
        GameManager.Instance.IsSuperTarget = false;
        GameManager.Instance.isEnableDragWhiteBall = false;
        GameManager.Instance.IsClearObstacles = false;
        GameManager.Instance.isEnableDragBall = false;
        GameManager.Instance.myLink = 0;
        // PveMode 0 selects PVE and 3 selects bonus; any other value leaves both false, so
        // _setPveInfo only clears state unless TeachMode is still set.
        GameManager.Instance.pveMode = (Singleton<PveData>.Instance.CurrConfig.PveMode == 0);
        GameManager.Instance.pveBonusMode = (Singleton<PveData>.Instance.CurrConfig.PveMode == 3);
        // IsClickRestartInScene is cleared half a second later, not at once.
        Invoke("_resetIndex", 0.5f);
        _setPveInfo();
        // The aim step is skipped when StartShotPos is null, empty or the literal text "null";
        // otherwise it is read as "x,y".
        if (Singleton<PveData>.Instance.CurrConfig.StartShotPos != null &&
            Singleton<PveData>.Instance.CurrConfig.StartShotPos != "null" &&
            Singleton<PveData>.Instance.CurrConfig.StartShotPos != "")
        {
            string[] shotPosArray = Singleton<PveData>.Instance.CurrConfig.StartShotPos.Split(',');
            Vector3 shotPos = new Vector3(float.Parse(shotPosArray[0]), float.Parse(shotPosArray[1]), 0);
            rotateToPoint(shotPos, false);
        }
    }
    /// <summary>
    /// Same reset as _reSetPveData, except that it forces TeachMode on and clears no red packets.
    /// </summary>
    void _reSetTeachData()
    {
        GameManager.Instance.IsSuperTarget = false;
        GameManager.Instance.isEnableDragWhiteBall = false;
        GameManager.Instance.IsClearObstacles = false;
        GameManager.Instance.isEnableDragBall = false;
        GameManager.Instance.myLink = 0;
        GameManager.Instance.TeachMode = true;
        Invoke("_resetIndex", 0.5f);
        _setPveInfo();
    }

    /// <summary>
    /// Logs start events for a level with no stars yet, then shows the PveFightOver panel unless
    /// the level is already at three stars, the guide is running with CusCount below 3, or it is a
    /// bonus level.
    /// </summary>
    void _setPveTips()
    {
        var cur_star = Singleton<PveData>.Instance.GetCurCofigStar();
        if (cur_star == 0)
        {
            // The PlayerPrefs key joins level OrderId and PlayerId, so level_startp is sent once
            // per level and player, while level_startu is sent every time.
            if (PlayerPrefs.GetInt("level_startp" + Singleton<PveData>.Instance.CurrConfig.OrderId + Singleton<PlayerModule>.Instance.PlayerId) != 1)
            {
                PlayerPrefs.SetInt("level_startp" + Singleton<PveData>.Instance.CurrConfig.OrderId + Singleton<PlayerModule>.Instance.PlayerId, 1);
                var strs = Singleton<PveData>.Instance.CurrConfig.OrderId.ToString();
                TPSDK.TPSDK.MobClickAgentEvent("level_startp", strs);
            }
            var strs1 = Singleton<PveData>.Instance.CurrConfig.OrderId.ToString();
            TPSDK.TPSDK.MobClickAgentEvent("level_startu", strs1);
        }
        if (cur_star >= 3 ||
            (((Singleton<GuideManager>.Instance.IsGuide && Singleton<PlayerModule>.Instance.PveRecord2.CusCount < 3) || (GameManager.Instance.pveBonusMode)))
            )
            return;
        Singleton<UIManager>.Instance.ShowPanel(PanelID.PveFightOver, 0);


    }

    void _resetIndex()
    {
        GameManager.Instance.IsClickRestartInScene = false;
    }


    /// <summary>
    /// Replaces the star task images and texts from StarType, which must hold at least three
    /// comma-separated ints, with task 2 and task 3 details taken from StarSpecific2 and
    /// StarSpecific3.
    /// </summary>
    void _setPveStarType()
    {
        foreach (var go in GameManager.Instance.PveImgGoList)
        {
            Destroy(go);
        }
        GameManager.Instance.PveImgGoList.Clear();
        string[] starTasktype = Singleton<PveData>.Instance.CurrConfig.StarType.Split(',');
        // Each detail string is "value" or "value:extra"; the extra part is passed only when the
        // split gives exactly two parts, so "5:10" gives "5","10" and "5" gives "5","".
        string[] starTask2 = Singleton<PveData>.Instance.CurrConfig.StarSpecific2.Split(':');
        string[] starTask3 = Singleton<PveData>.Instance.CurrConfig.StarSpecific3.Split(':');
        Text[] startxts = {
                QualeZo.Util.GetChildComponent<Text>(uiCanvas, "UIRect/Pve_StarTypeParent/star1_txt"),
                QualeZo.Util.GetChildComponent<Text>(uiCanvas, "UIRect/Pve_StarTypeParent/star2_txt"),
                QualeZo.Util.GetChildComponent<Text>(uiCanvas, "UIRect/Pve_StarTypeParent/star3_txt"),};

        _showStarTxtImg(startxts[0], int.Parse(starTasktype[0]), "", "");
        _showStarTxtImg(startxts[1], int.Parse(starTasktype[1]), starTask2[0], (starTask2.Length == 2) ? starTask2[1] : "");
        _showStarTxtImg(startxts[2], int.Parse(starTasktype[2]), starTask3[0], (starTask3.Length == 2) ? starTask3[1] : "");
        _pveLogicParam(int.Parse(starTasktype[1]), starTask2[0], (starTask2.Length == 2) ? starTask2[1] : "",
        int.Parse(starTasktype[2]), starTask3[0], (starTask3.Length == 2) ? starTask3[1] : "");
        // taskIDs keeps the three task types in star order for later lookups.
        taskIDs.Clear();
        taskIDs.Add(int.Parse(starTasktype[0]));
        taskIDs.Add(int.Parse(starTasktype[1]));
        taskIDs.Add(int.Parse(starTasktype[2]));
        // Runs 0.1 seconds later, after this setup, to record ball positions and report them to
        // the server.
        Invoke("DelaySendStarAndBallsState", 0.1f);
        //获得星级
        if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode)
        {
            star1.sprite = starH;
            star2.sprite = starH;
            star3.sprite = starH;
            star1.rectTransform.sizeDelta = new Vector2(23f, 23f);
            star2.rectTransform.sizeDelta = new Vector2(23f, 23f);
            star3.rectTransform.sizeDelta = new Vector2(23f, 23f);
        }

    }
    /// <summary>
    /// Records the replay ball positions first, then sends the GameManager ball statuses in the
    /// loading-complete message.
    /// </summary>
    void DelaySendStarAndBallsState()
    {
        GameUtils.SetReplayBallPos();
        game_pve_loading_complete_tos pveProto = new game_pve_loading_complete_tos();
        pveProto.Status.AddRange(GameManager.Instance.BallStatuses);
        NetService.Instance.Send(pveProto);
    }

    void _setLuckyShotInfo()
    {

    }



}
