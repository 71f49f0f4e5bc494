/*
 * Replaces the base Update for the video table scene without calling it. Nothing runs until the
 * scene is loaded. After that the clock ticks unless the timer is stopped or one of the listed
 * modes is on, and in guide mode it ticks only while the guide enables table time.
 */
using UnityEngine;
using QualeZo;
using Google.Protobuf;
using GameMain;
using DG.Tweening;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControllerScriptVideo : GameControllerScript
{
    protected override void Update()
    {
        //场景没有加载结束，不能进行更新
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }

        if (GameManager.Instance.stopTimer == false && GameManager.Instance.pveMode == false 
            && GameManager.Instance.TeachMode == false && GameManager.Instance.LuckyMode == false
             && GameManager.Instance.InfiniteMode == false && GameManager.Instance.pveBonusMode == false)
        {
            if (Singleton<GuideManager>.Instance.IsGuide)
            {
                if (Singleton<GuideManager>.Instance.TableTime)
                {
                    //计时器
                    updateClock();
                }
            }
            else
            {
                //计时器
                updateClock();
            }
            
        }


        // In AI modes the frame ends here on turn 2, so text conversion is skipped during that
        // turn.
        if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            if(CurTurn == 2)
            {
                return;
            }
        }

        // For HongKong, every frame converts each Text and TextMesh under the active scene's root
        // objects to traditional characters. GetComponentsInChildren refills the reused lists
        // instead of allocating new ones.
        if(PlayerModule.language == PlayerModule.ELanguage.HongKong)
        {
            Scene scene1 = SceneManager.GetActiveScene();
            GameObject[] gameObjects = scene1.GetRootGameObjects();
            for(int i = 0; i < gameObjects.Length; ++i)
            {
                gameObjects[i].GetComponentsInChildren<Text>(m_TextTraditionalList);
                for(int j = 0; j < m_TextTraditionalList.Count; ++j)
                {
                    m_TextTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextTraditionalList[j].text);
                }
                gameObjects[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);
                for (int j = 0; j < m_TextMeshTraditionalList.Count; ++j)
                {
                    m_TextMeshTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[j].text);
                }
            }
        }
    }
}
