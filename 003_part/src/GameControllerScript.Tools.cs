/*
 * Builds the goal description shown on a PVE level's target text and runs the handlers for four
 * in-round props: super aim, free ball, withdraw and clear obstacles. The description builder sets
 * the label text and places small ball icons as children of the same Text. Each prop has a click
 * handler that plays a sound, refuses with a tip while a GameManager.Instance flag or rule forbids
 * it, and otherwise opens a confirmation panel by numeric ID. The matching _Use method sets the
 * flag that the handler checks. Withdraw restores every ball from the
 * GameManager.Instance.ballsState snapshot and clears the per-shot rule state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using GameMain;
using Google.Protobuf;
using QualeZo;


public partial class GameControllerScript : MonoBehaviour
{

    //pve目标描述文本
    void _showStarTxtImg(Text textGo, int typeIndex, string input1 = "", string input2 = "")
    {
        // length holds a count of characters, not pixels, and positions the icons: each icon's x
        // is -234 plus a per-case step multiplied by (length + icon index). So icons start just
        // past the label's leading characters.
        var length = 0f;
        string str = "";
        // Each case only builds str and, where the goal names balls, adds icons; the assignment
        // after the switch writes the text. An unlisted typeIndex leaves str empty and clears the
        // label.
        switch (typeIndex)
        {
            case 1://赢得此局
                str = "赢得此局";
                textGo.text = str;
                break;
            case 2://一杆清台
                str = "一杆清台";
                textGo.text = str;
                break;
            case 3://先击入
                str = "先击入";
                // Example for this case: the label has 3 characters, so length is 3 and with
                // input1 "1,2" the icons land at x = -234 + 19 * 3 = -177 and -158.
                length = str.Length;
                // input1 must be a non-empty, comma-separated list of integers. An empty string
                // splits into one empty item, and int.Parse then throws FormatException, as it
                // does on any non-numeric item.
                string[] arr3 = input1.Split(',');
                for (int i = 0; i < arr3.Length; i++)
                {
                    GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                    // With raycastTarget off, the icons are not hit by UI raycasts, so clicks pass
                    // through them to whatever is underneath.
                    go.GetComponent<Image>().raycastTarget = false;
                    // SetParent keeps the world transform by default, which can change the local
                    // scale under a scaled parent; setting localScale back to one keeps each icon
                    // at its own 18 by 18 size.
                    go.transform.SetParent(textGo.transform);
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas($"icon_qiu_{int.Parse(arr3[i])}");
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                    // Icons step 19 units apart on one row at local y 0, so a long ball list runs
                    // to the right without wrapping.
                    go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                    // Each icon is recorded in GameManager.Instance.PveImgGoList. This method only
                    // adds to that list, so each call adds new icons beside any already there.
                    GameManager.Instance.PveImgGoList.Add(go);
                }
                break;
            case 4://将球颜色描述“空心入袋“目标球击入特殊袋
                {
                    // length stays 0 here, so the first icon sits at x = -234 and the next at
                    // -215, at the very start of the row.
                    str = "";
                    length = str.Length;
                    string[] arr4 = input1.Split(',');
                    for (int i = 0; i < arr4.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr4[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                        // Five spaces are appended per icon so the text that follows starts after
                        // the icons instead of being drawn under them.
                        str += "     ";
                    }
                    str += "空心入袋";
                    textGo.text = str;
                }
                break;
            case 5://将球按照描述执行"击入"
                {
                    str = "将";
                    // The label starts with one character, so length is 1 and the icon step is 20:
                    // the first ball is at x = -234 + 20 * 1 = -214.
                    length = str.Length;
                    string[] arr5 = input1.Split(',');
                    for (int i = 0; i < arr5.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr5[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 20 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                        str += "     ";
                    }
                    // input2 is parsed as an integer pocket value. The same value picks both the
                    // pocket text here and the pocket icon below, so input2 must be numeric or
                    // int.Parse throws.
                    str = str + "击入" + PveData.Instance.SetPointTxt(int.Parse(input2));
                    // length moves past the ball icons plus 5 extra slots for the padding and the
                    // following text. With two balls, length becomes 1 + 2 + 5 = 8 and the pocket
                    // icon sits at x = -234 + 20 * 8 = -74.
                    length += arr5.Length + 5;
                    GameObject goo = new GameObject("image", new Type[] { typeof(Image) });
                    goo.GetComponent<Image>().raycastTarget = false;
                    goo.transform.SetParent(textGo.transform);
                    goo.transform.localScale = Vector3.one;
                    // The pocket icon's sprite comes from PveData.SetPointSprite instead of the
                    // ball atlas name used for the ball icons.
                    PveData.Instance.SetPointSprite(goo.GetComponent<Image>(), int.Parse(input2));
                    goo.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                    goo.transform.localPosition = new Vector2(-234 + 20 * (length), 0);
                    GameManager.Instance.PveImgGoList.Add(goo);
                }
                break;
            case 6:
                {
                    // Same layout as the previous case, but input2 is passed unparsed to
                    // PveSpecialBag and only text follows the balls, with no extra pocket icon.
                    str = "将";
                    length = str.Length;
                    string[] arr6 = input1.Split(',');
                    for (int i = 0; i < arr6.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr6[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 20 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                        str += "     ";
                    }
                    str = str + "击入" + PveData.Instance.PveSpecialBag(input2);
                }
                break;
            case 7://灌球(反弹球)击入
                {
                    str = "灌球(反弹球)击入";
                    // This label is 9 characters long and the step is only 16, so the first icon
                    // lands at x = -234 + 16 * 9 = -90.
                    length = str.Length;
                    string[] arr7 = input1.Split(',');
                    for (int i = 0; i < arr7.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr7[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        // Unlike the cases that pad str with spaces, nothing is appended here. The
                        // icons sit after the label with no text following them.
                        go.transform.localPosition = new Vector2(-234 + 16 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 8://组合球击入
                {
                    str = "组合球击入";
                    // A 5-character label with step 19 puts the first icon at x = -234 + 19 * 5 =
                    // -139.
                    length = str.Length;
                    string[] arr8 = input1.Split(',');
                    for (int i = 0; i < arr8.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr8[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 9://借球击入
                {
                    str = "借球击入";
                    // A 4-character label puts the first icon at x = -234 + 19 * 4 = -158. The
                    // next case's label has the same length and the same result.
                    length = str.Length;
                    string[] arr9 = input1.Split(',');
                    for (int i = 0; i < arr9.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr9[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 10://解球击入
                {
                    str = "解球击入";
                    length = str.Length;
                    string[] arr10 = input1.Split(',');
                    for (int i = 0; i < arr10.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr10[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 11://X颗球空心入袋
                // The count-based cases from here on are text only. input1 goes to PveChinesNum as
                // a string and is not split or parsed here.
                str = PveData.Instance.PveChinesNum(input1) + "颗球空心入袋";
                break;
            case 12://将X颗球按照描述执行"击入":
                {
                    str = "将" + PveData.Instance.PveChinesNum(input1) + "颗球击入" + PveData.Instance.SetPointTxt(int.Parse(input2));
                    // Here length starts at 0 and counts input2's characters plus 2. With input2
                    // "3", length becomes 3 and the pocket icon's x is -234 + 35 * 3 = -129 with a
                    // step of 35.
                    length += input2.Length + 2;
                    GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                    go.GetComponent<Image>().raycastTarget = false;
                    go.transform.SetParent(textGo.transform);
                    go.transform.localScale = Vector3.one;
                    PveData.Instance.SetPointSprite(go.GetComponent<Image>(), int.Parse(input2));
                    go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                    go.transform.localPosition = new Vector2(-234 + 35 * length, 0);
                    GameManager.Instance.PveImgGoList.Add(go);
                }
                break;
            case 13://将X颗球按照描述执行"击入"
                // Built in two steps: first the count of balls, then the special-pocket text from
                // PveSpecialBag(input2).
                str = "将" + PveData.Instance.PveChinesNum(input1) + "颗球";
                str = str + "击入" + PveData.Instance.PveSpecialBag(input2);
                break;
            case 14://灌球(反弹球)击入X颗球
                str = "灌球(反弹球)击入" + PveData.Instance.PveChinesNum(input1) + "颗球";
                break;
            case 15://组合球击入X颗球
                str = "组合球击入" + PveData.Instance.PveChinesNum(input1) + "颗球";
                break;
            case 16://借球击入X颗球
                str = "借球击入" + PveData.Instance.PveChinesNum(input1) + "颗球";
                break;
            case 17://解球击入X颗球
                str = "解球击入" + PveData.Instance.PveChinesNum(input1) + "颗球";
                break;
            case 18://按目标球号从小到大/击入
                // The order-based goals need no input; input1 and input2 are ignored.
                str = "按目标球号从小到大击入";
                break;
            case 19://按目标球号从大到小击入
                str = "按目标球号从大到小击入";
                break;
            case 20://一杆X球
                str = "一杆" + PveData.Instance.PveChinesNum(input1) + "球";
                break;
            case 21://”不碰到“目标球
                {
                    str = "不碰到";
                    // A 3-character label puts the first icon of a ball not to be touched at x =
                    // -234 + 19 * 3 = -177.
                    length = str.Length;
                    string[] arr21 = input1.Split(',');
                    for (int i = 0; i < arr21.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr21[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 22://”不碰到所有非目标球“
                str = "不碰到所有非目标球";
                break;
            case 23://净胜X颗球
                str = "净胜" + PveData.Instance.PveChinesNum(input1) + "颗球";
                break;
            case 24://完成X连杆
                str = "完成" + PveData.Instance.PveChinesNum(input1) + "连杆";
                break;
            case 25://"先空心击入"后限定颜色球
                {
                    str = "先空心击入";
                    // A 5-character label with step 19 puts the first icon at x = -139.
                    length = str.Length;
                    string[] arr25 = input1.Split(',');
                    for (int i = 0; i < arr25.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr25[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 19 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
            case 26://"先灌球(反弹球)击入"描述
                {
                    str = "先灌球(反弹球)击入";
                    // A 10-character label with step 16 puts the first icon at x = -234 + 16 * 10
                    // = -74.
                    length = str.Length;
                    string[] arr26 = input1.Split(',');
                    for (int i = 0; i < arr26.Length; i++)
                    {
                        GameObject go = new GameObject("image", new Type[] { typeof(Image) });
                        go.GetComponent<Image>().raycastTarget = false;
                        go.transform.SetParent(textGo.transform);
                        go.transform.localScale = Vector3.one;
                        go.GetComponent<Image>().sprite = ResourceManager.Instance.getSpriteFromAtlas(string.Format("icon_qiu_{0}", int.Parse(arr26[i])));
                        go.GetComponent<RectTransform>().sizeDelta = new Vector2(18, 18);
                        go.transform.localPosition = new Vector2(-234 + 16 * (length + i), 0);
                        GameManager.Instance.PveImgGoList.Add(go);
                    }
                }
                break;
        }
        // Only this single write sets the label for most cases. For cases 1 and 2 it writes the
        // same string again.
        textGo.text = str;
    }



    /// <summary>
    /// Click handler for the super aim prop. While IsSuperTarget is already set, it shows a tip and
    /// stops; otherwise it opens the prop-use panel with ID 700007. _UseSuperTarget is what sets
    /// the flag checked here.
    /// </summary>
    void _superTarget()
    {
        AudioManager.PlayEffect(SoundID.Click);
        // Logs under the "BelbeVik" group, as the other prop handlers do.
        QualeZo.Log.LogGroup("BelbeVik", "超级瞄准");
        if (GameManager.Instance.IsSuperTarget)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "当前正处于使用超级瞄准状态");
            return;
        }
        // and now show up some prompt
        UIManager.Instance.ShowPanel(PanelID.PropUseTipsPanel, 700007);
    }

    /// <summary>
    /// Click handler for the free ball prop. It refuses while isEnableDragWhiteBall is set, which
    /// _UseFreeBall sets, and otherwise opens panel 700008.
    /// </summary>
    void _freeBall()
    {
        AudioManager.PlayEffect(SoundID.Click);
        QualeZo.Log.LogGroup("BelbeVik", "自由球");
        if (GameManager.Instance.isEnableDragWhiteBall)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "当前正处于使用白球自由球状态");
            return;
        }
        // and now show up some prompt
        UIManager.Instance.ShowPanel(PanelID.PropUseTipsPanel, 700008);
    }

    /// <summary>
    /// Click handler for the withdraw prop, with two guards in order: no withdraw before the first
    /// shot, and none when IsUseWithdraw is false (the tip says once per turn). Only when both pass
    /// does it open panel 700010.
    /// </summary>
    void _withdraw()
    {

        AudioManager.PlayEffect(SoundID.Click);
        QualeZo.Log.LogGroup("BelbeVik", "撤回");
        if (GameManager.Instance.IsFirstShot)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "初始状态不允许使用回退道具");
            return;
        }
        else if (!GameManager.Instance.IsUseWithdraw)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "每个回合只能使用一次回退道具");
            return;
        }
        // and now show up some prompt
        UIManager.Instance.ShowPanel(PanelID.PropUseTipsPanel, 700010);

    }

    /// <summary>
    /// Click handler for the clear obstacles prop. It refuses while IsClearObstacles is already
    /// set. In PVE mode it also refuses when one or fewer non-goal balls remain, and otherwise it
    /// opens panel 700009.
    /// </summary>
    void _clearObstacles()
    {
        AudioManager.PlayEffect(SoundID.Click);
        if (GameManager.Instance.IsClearObstacles)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "当前正处于使用清除道具状态");
            return;
        }
        if (GameManager.Instance.pveMode)
        {
            // balls is whatever PveNotGoalBallsID returns. The loop calls Remove on it for every
            // goal ball ID it contains, so goal balls do not count as removable.
            var balls = GameManager.Instance.PveNotGoalBallsID;
            for (var i = 0; i < GameManager.Instance.PveGoalBallsID.Count; i++)
            {
                if (balls.Contains(GameManager.Instance.PveGoalBallsID[i]))
                {
                    balls.Remove(GameManager.Instance.PveGoalBallsID[i]);
                }
            }
            // Example: non-goal IDs {3, 5, 9} and goal IDs {5} leave {3, 9}, count 2, so the prop
            // is allowed. Goal IDs {5, 9} leave {3}, and the tip is shown instead.
            if(balls.Count <= 1)
            {
                UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "当前游戏场景中没有可移除的球");
                return;
            }
        }
        // and now show up some prompt
        UIManager.Instance.ShowPanel(PanelID.PropUseTipsPanel, 700009);
    }




    /// <summary>
    /// Applies the super aim prop by setting the flag that _superTarget checks, so a second click
    /// only shows the tip.
    /// </summary>
    void _UseSuperTarget()
    {
        GameManager.Instance.IsSuperTarget = true;
    }


    /// <summary>
    /// Restores the table to the GameManager.Instance.ballsState snapshot and clears all per-shot
    /// rule state, so the player can shoot again from the saved layout. Subclasses may override it.
    /// </summary>
    protected virtual void _UseWithdraw()
    {
        if (GameManager.Instance.IsFirstShot)
        {
            UIManager.Instance.ShowPanel(PanelID.SysTipsPanel, "初始状态不允许使用回退道具");
            return;
        }
        // With no snapshot there is nothing to restore, and the method returns before any state is
        // reset.
        if (GameManager.Instance.ballsState == null)
        {
            return;
        }
        // The goal list is rebuilt from the snapshot below, so it only holds goal balls that are
        // back on the table.
        GameManager.Instance.PveGoalBallsID.Clear();
        // Each ball is matched to snapshot entries by tag. A ball with no entry is left untouched.
        // If a tag appears twice, the later entry's position is the one that stays.
        for (var i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            int tag = GameUtils.BallTagNum(GameManager.Instance.balls[i]);
            for (var j = 0; j < GameManager.Instance.ballsState.Count; j++)
            {
                if (tag == GameManager.Instance.ballsState[j].ballId)
                {
                    // A ball counts as on the table only if its saved state is true and its saved
                    // z is below -0.23. Every other ball is deactivated and marked inactive.
                    GameManager.Instance.balls[i].SetActive(GameManager.Instance.ballsState[j].state && GameManager.Instance.ballsState[j].positon.z < -0.23f);
                    if (GameManager.Instance.ballsState[j].state && GameManager.Instance.ballsState[j].positon.z < -0.23f)
                    {
                        // Restored balls listed in RecordGoalID go back into the goal list. Others
                        // are added to the non-goal list once, and tag 16 is never added.
                        if (GameManager.Instance.RecordGoalID.Contains(tag))
                        {
                            GameManager.Instance.PveGoalBallsID.Add(tag);
                        }
                        else if (!GameManager.Instance.PveNotGoalBallsID.Contains(tag) && tag != 16)
                        {
                            GameManager.Instance.PveNotGoalBallsID.Add(tag);
                        }
                        // The renderer, shadow, pot flags, hit counters and move data on the
                        // ball's LockZPosition are reset so the restored ball acts as if no shot
                        // had happened.
                        GameManager.Instance.balls[i].GetComponent<MeshRenderer>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<FakeShadowController>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = true;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted = false;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().potedNum = -1;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitOtherBallCount = 0;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount = 0;
                        // Freezing Rigidbody z keeps the restored ball on the table plane.
                        GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();
                        GameManager.Instance.balls[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = false;
                    }
                    // The saved position is applied to every matched ball, active or not.
                    GameManager.Instance.balls[i].transform.position = GameManager.Instance.ballsState[j].positon;
                    // Tag 0 is the white ball. It is re-enabled with its collider centred, and its
                    // z is forced to GameUtils.ballPosZ so it rests on the table whatever z was
                    // saved.
                    if (tag == 0)
                    {
                        GameManager.Instance.whiteBall.gameObject.SetActive(true);
                        GameManager.Instance.whiteBall.gameObject.GetComponent<SphereCollider>().center = new Vector3(0f, 0f, 0f);
                        GameManager.Instance.whiteBall.transform.position = GameManager.Instance.ballsState[j].positon;
                        GameManager.Instance.whiteBall.transform.position = new Vector3(GameManager.Instance.whiteBall.transform.position.x, GameManager.Instance.whiteBall.transform.position.y, GameUtils.ballPosZ);
                    }
                }
            }
        }
        // From here on, the per-shot outcome and fault fields go back to their pre-shot values, so
        // the rule checks do not carry results from the withdrawn shot.
        GameManager.Instance.iLost = false;
        GameManager.Instance.iWon = false;
        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().hitOtherBallCount = 0;
        GameManager.Instance.showTargetLines = true;
        // The aiming line is shown, the player's own cue image is reloaded, and the cue is moved
        // to the restored white ball before the player aims again.
        cueControllerScript.targetLine.SetActive(true);
        cueControllerScript.changeCueImage(TableData.Instance.getSelfCueId());
        cueControllerScript.DrawTargetLines();
        cueControllerScript.SetCuePos(GameManager.Instance.whiteBall.transform.position);
        GameManager.Instance.hitErrorBallID = 0;
        // The link count drops by one for the withdrawn shot but never goes below 0. For example,
        // 0 stays 0 and 2 becomes 1.
        if (GameManager.Instance.myLink > 0)
        {
            GameManager.Instance.myLink--;
        }
        GameManager.Instance.noTypesPotedSolid = false;
        GameManager.Instance.noTypesPotedStriped = false;
        GameManager.Instance.hitErrorBallID = 0;
        GameManager.Instance.firstBallTouched = false;
        GameManager.Instance.ballTouchedBand = 0;
        GameManager.Instance.wasFault = false;
        GameManager.Instance.changeOperater = false;
        GameManager.Instance.faultMessageID = 0;
        GameManager.Instance.validPot = false;
        GameManager.Instance.isEnableDragBall = false;
        GameManager.Instance.myNotPotCount = 0;
        isPlayedSadTips = false;
        TableData.Instance.IsFirstShotPot = false;
        GameManager.Instance.calledPocket = true;

        // The potted-ball display is rebuilt, and the timer is restarted for offlinePlayerTurn
        // with false as its second argument.
        resetPotedBallsGUI();

        resetTimers(GameManager.Instance.offlinePlayerTurn, false);

        // SetReplayBallPos runs after the balls are moved, so it sees the restored layout.
        GameUtils.SetReplayBallPos();
        // In either PVE mode, BallStatuses is sent to the server with game_pve_sync_ball_pos_tos
        // so the server's ball positions match the restored table.
        if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
        {
            var msg =new game_pve_sync_ball_pos_tos();
            msg.Status.AddRange(GameManager.Instance.BallStatuses);
            NetService.Instance.Send(msg, true);
        }
    }

    /// <summary>
    /// Puts the balls back to the ballsState snapshot for a replay and resets the same shot state
    /// as _UseWithdraw. Unlike it, this method also zeroes each matched ball's velocity, resets the
    /// cue with resetOffline, and sends no network message. It reads ballsState without a null
    /// check, so a snapshot must exist before it is called.
    /// </summary>
    public void WithdrawByReplay()
    {
        // The goal list is cleared only in the PVE modes, but the loop below adds restored goal
        // balls to it in every mode.
        if (GameManager.Instance.pveMode || GameManager.Instance.pveBonusMode)
        {
            GameManager.Instance.PveGoalBallsID.Clear();
        }
        for (var i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            int tag = GameUtils.BallTagNum(GameManager.Instance.balls[i]);
            for (var j = 0; j < GameManager.Instance.ballsState.Count; j++)
            {
                if (tag == GameManager.Instance.ballsState[j].ballId)
                {
                    // The white ball is placed first at its saved x and y, with z set to
                    // GameUtils.ballPosZ.
                    if (tag == 0)
                    {
                        GameManager.Instance.whiteBall.transform.position = GameManager.Instance.ballsState[j].positon;
                        GameManager.Instance.whiteBall.transform.position = new Vector3(GameManager.Instance.whiteBall.transform.position.x, GameManager.Instance.whiteBall.transform.position.y, GameUtils.ballPosZ);
                    }
                    // Velocities are zeroed so balls still moving from the replayed shot stop at
                    // once when placed back.
                    GameManager.Instance.balls[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GameManager.Instance.balls[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    // Same rule as in _UseWithdraw: a ball is active only if its saved state is
                    // true and its saved z is below -0.23.
                    GameManager.Instance.balls[i].SetActive(GameManager.Instance.ballsState[j].state && GameManager.Instance.ballsState[j].positon.z < -0.23f);
                    if (GameManager.Instance.ballsState[j].state && GameManager.Instance.ballsState[j].positon.z < -0.23f)
                    {
                        if (GameManager.Instance.RecordGoalID.Contains(tag))
                        {
                            GameManager.Instance.PveGoalBallsID.Add(tag);
                        }
                        else if (!GameManager.Instance.PveNotGoalBallsID.Contains(tag) && tag != 16)
                        {
                            GameManager.Instance.PveNotGoalBallsID.Add(tag);
                        }

                        GameManager.Instance.balls[i].transform.position = new Vector3(GameManager.Instance.balls[i].transform.position.x, GameManager.Instance.balls[i].transform.position.y, GameUtils.ballPosZ);
                        GameManager.Instance.balls[i].GetComponent<MeshRenderer>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<FakeShadowController>().enabled = true;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = true;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().poted = false;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().potedNum = -1;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitOtherBallCount = 0;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().hitAdgeCount = 0;
                        GameManager.Instance.balls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().resetMoveData();
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>()._CanelInvoke();
                    }
                    else
                    {
                        GameManager.Instance.balls[i].GetComponent<LockZPosition>().ballActive = false;
                    }
                    GameManager.Instance.balls[i].transform.position = GameManager.Instance.ballsState[j].positon;
                }
            }
        }
        GameManager.Instance.iLost = false;
        GameManager.Instance.iWon = false;
        GameManager.Instance.whiteBall.GetComponent<LockZPosition>().hitOtherBallCount = 0;
        QualeZo.Log.Info("重置球杆位置");
        // resetOffline resets the cue before it is placed at the white ball's restored position.
        cueControllerScript.resetOffline();
        cueControllerScript.SetCuePos(GameManager.Instance.whiteBall.transform.position);
        GameManager.Instance.hitErrorBallID = 0;
        GameManager.Instance.noTypesPotedSolid = false;
        GameManager.Instance.noTypesPotedStriped = false;
        GameManager.Instance.hitErrorBallID = 0;
        GameManager.Instance.firstBallTouched = false;
        GameManager.Instance.ballTouchedBand = 0;
        GameManager.Instance.wasFault = false;
        GameManager.Instance.changeOperater = false;
        GameManager.Instance.faultMessageID = 0;
        GameManager.Instance.validPot = false;
        GameManager.Instance.isEnableDragBall = false;
        GameManager.Instance.myNotPotCount = 0;
        isPlayedSadTips = false;
        // TableData.Instance.IsFirstShotPot is cleared so the replayed shot is not counted as a
        // first-shot pot.
        TableData.Instance.IsFirstShotPot = false;
        GameManager.Instance.calledPocket = true;

        resetPotedBallsGUI();

        resetTimers(GameManager.Instance.offlinePlayerTurn, false);
    }

    /// <summary>
    /// Applies the free ball prop. It sets the flag _freeBall checks and shows the ball-in-hand
    /// panel.
    /// </summary>
    void _UseFreeBall()
    {
        GameManager.Instance.isEnableDragWhiteBall = true;
        // FindObjectOfType returns null when no active BallHandBgController exists, and the show
        // call then throws. One must be in the scene when this runs.
        FindObjectOfType<BallHandBgController>().show(null);
    }

    /// <summary>
    /// Applies the clear obstacles prop. It sets the flag _clearObstacles checks, then dispatches
    /// the IsClearObstacles event with 1 so listeners can react.
    /// </summary>
    void _UseClearObstacles()
    {
        GameManager.Instance.IsClearObstacles = true;
        EventEngine.Instance.DispatchEvent(EventID.IsClearObstacles, 1);
    }
}
