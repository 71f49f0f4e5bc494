/*
 * Builds a row of achievement entries from a map of pot IDs to counts, slides them in, then
 * scrolls them left one at a time before hiding itself. showAchievement clones a template for each
 * entry that has a PotFeedback table row. It keeps the clones and their data in two lists at
 * matching indices, and schedules one moveAch per entry 1.5 seconds apart, plus a final
 * showResult. moveAch reads the shared moveIndex to tell whether it is the first slide and which
 * entry's experience tip to show. onBtnJump ends the sequence at once through showResult.
 */
using System;
using System.Collections.Generic;
using Config;
using DG.Tweening;
using GameMain;
using UnityEngine;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour
{

    /// <summary>
    /// Stays -1 until showAchievement resets it to 0; each moveAch raises it by one, so it counts
    /// the slides already started.
    /// </summary>
    private int moveIndex = -1;
    /// <summary>
    /// Parallel to achIndexList: entry i of both lists describes the same achievement.
    /// </summary>
    private List<GameObject> achItemList = new List<GameObject>();
    private List<STAch> achIndexList = new List<STAch>();

    public GameObject itemTemp;
    public GameObject titleWin;
    public GameObject titleLose;
    public GameObject achAddTips;

    void Start()
    {
    }

    public void showAchievement(Dictionary<int,int> achDic)
    {
        titleWin.SetActive(GameManager.Instance.iWon);
        titleLose.SetActive(!GameManager.Instance.iWon);
        // Items sit 165 units apart starting at x 215, so the third kept entry lands at 215 +
        // 2*165 = 545; entries with no table row take no slot.
        float startPosx = 215; 
        int offsetIndex = 0;

        achItemList.Clear();
        achIndexList.Clear();
        foreach (KeyValuePair<int,int> kv in achDic)
        {
            int achPotID = kv.Key;
            int changeNum = kv.Value;

            PotFeedback potFeedback = TableManager.Instance.GetTableItem<PotFeedback>((uint) achPotID);

            if (potFeedback != null)
            {
                GameObject item = GameUtils.Instantiate(itemTemp);
                item.transform.SetParent(transform);
                item.transform.localPosition = new Vector3(startPosx + offsetIndex++ * 165, 0);
                item.transform.localScale = Vector3.one;
                // Builds the identity rotation (0,0,0,1) field by field.
                Quaternion rot3;
                rot3.x = rot3.y = rot3.z = 0;
                rot3.w = 1;
                item.transform.localRotation = rot3;

                // Effect must be 'effect_' followed by an integer, e.g. 'effect_12' gives 12; any
                // other form makes int.Parse throw and stops the build.
                int effectID = int.Parse(potFeedback.Effect.Replace("effect_", ""));
                item.transform.Find("imageAchIcon").GetComponent<Image>().sprite =
                    ResourceManager.Instance.getGameAch(effectID);
                item.transform.Find("TextAch").GetComponent<Text>().text = CommonFun.ReturnTxt(potFeedback.NamePot, LanguageType.English)+ "x" + changeNum;
                

                item.SetActive(true);
                
                achItemList.Add(item);
                STAch stach;
                stach.achIndex = achPotID;
                stach.count = changeNum;
                // Experience per unit; the tip multiplies it by count.
                stach.achAward = potFeedback.ExpAdd;
                achIndexList.Add(stach);
            }
        }

        // The template is destroyed once every clone exists.
        Destroy(itemTemp);

        float moveDelayTime = 1.5f;
        // With no entries the delay is 1.5 * 0 = 0, so showResult is invoked without waiting.
        if (achItemList.Count <= 0)
        {
            Invoke("showResult",moveDelayTime * achItemList.Count);
        }
        else
        {
            
            moveIndex = 0 ;
            for (int i = 0; i < achItemList.Count; i++)
            {
                // With three entries moveAch runs at 0, 1.5 and 3 seconds and showResult at 4.5,
                // which gives each 0.5 second slide time to finish before the next one starts.
                Invoke("moveAch",i * moveDelayTime);
            }
            
            Invoke("showResult",moveDelayTime * achItemList.Count);
        }
    }

    void moveAch()
    {
        TweenCallback addEffect = () =>
        {
            GameObject addTips = GameUtils.Instantiate(achAddTips);
            addTips.transform.SetParent(transform);
            addTips.SetActive(true);
            // x 215 is where the first item starts, and each later slide moves the next item into
            // that spot, so the tip appears above the item that has just arrived there.
            addTips.transform.localPosition = new Vector3(215, 50);
            addTips.transform.localScale = Vector3.one;
            // moveIndex is incremented when moveAch returns, before this callback runs at the end
            // of the tween, so moveIndex - 1 is the entry this call began with; a count of 3 and
            // an ExpAdd of 20 shows 'Exp + 60'.
            int changeNum = achIndexList[moveIndex - 1].count * achIndexList[moveIndex - 1].achAward;
            addTips.transform.Find("TextExpAdd").GetComponent<Text>().text = "Exp + " + changeNum;

        
        };

        // The first call starts every item 1000 units to the right and tweens them all back
        // together; Join makes the moves run at the same time.
        if (moveIndex == 0)
        {
            Sequence mySequence = DOTween.Sequence();
            foreach (GameObject item in achItemList)
            {
                Vector3 target = item.transform.localPosition;
                item.transform.localPosition = new Vector3(item.transform.localPosition.x + 1000,
                    item.transform.localPosition.y, item.transform.localPosition.z);
       
                mySequence.Join(item.transform.DOLocalMove(target, 0.5f));
            }

            mySequence.AppendCallback(addEffect).Play();

        }
        else
        {
            Sequence mySequence = DOTween.Sequence();
            foreach (GameObject item in achItemList)
            {
                // Later calls shift the whole row 165 units left, one item width.
                Vector3 target = new Vector3(item.transform.localPosition.x - 165,
                    item.transform.localPosition.y, item.transform.localPosition.z);
       
                mySequence.Join(item.transform.DOLocalMove(target, 0.5f));
            }

            mySequence.AppendCallback(addEffect).Play();
        }

        moveIndex++;
    }
    
    void cg()
    {
        GameObject addTips = GameUtils.Instantiate(achAddTips);
        addTips.transform.SetParent(transform);
        addTips.SetActive(true);
        addTips.transform.localPosition = new Vector3(215, 50);
        addTips.transform.localScale = Vector3.one;
        int changeNum = achIndexList[moveIndex - 1].count * achIndexList[moveIndex - 1].achAward;
        addTips.transform.Find("TextExpAdd").GetComponent<Text>().text = "Exp + " + changeNum;


    }

    public void onBtnJump()
    {
        showResult();
    }
    
    /// <summary>
    /// Hides this panel and clears GameManager's isReplay flag.
    /// </summary>
    private void showResult()
    {
        gameObject.SetActive(false);
        QualeZo.Log.LogGroup("BelbeVik", "AchievementConteoller   showResult");
        GameManager.Instance.isReplay = false;
    }
    
    
    
    /// <summary>
    /// Data for one entry: pot ID, count and experience per unit.
    /// </summary>
    struct STAch
    {
        public int achIndex;
        public int count;
        public int achAward;
    }
}
