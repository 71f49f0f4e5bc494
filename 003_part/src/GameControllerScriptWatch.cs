/*
 * Per-frame update for the watch controller, with the same logic as the snooker controller's
 * Update. It logs a trace, ticks the clock outside the listed modes (during a guide only while
 * TableTime is set), and stops early on the AI's turn. Otherwise it converts every scene Text and
 * TextMesh to traditional Chinese when that language is selected.
 */
using UnityEngine;
using GameMain;
using QualeZo;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class GameControllerScriptWatch : GameControllerScript {
    protected override void Update()
    {
        _Trace("GameControllerScriptKanBanYuBi");
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        if (!GameManager.Instance.stopTimer)
        {
            if (
            !GameManager.Instance.pveMode &&
            !GameManager.Instance.TeachMode &&
            !GameManager.Instance.LuckyMode &&
            !GameManager.Instance.InfiniteMode &&
            !GameManager.Instance.pveBonusMode)
            {
                if (Singleton<GuideManager>.Instance.IsGuide)
                {
                    if (Singleton<GuideManager>.Instance.TableTime)
                    {
                        updateClock();
                    }
                }
                else
                {
                    updateClock();
                }
            }
        }

        // Returning here on the AI's turn skips the traditional-Chinese pass for that frame.
        if (GameManager.Instance.AIMode || GameManager.Instance.pveAIMode)
        {
            if (CurTurn == 2)
            {
                return;
            }
        }
        if (GameMain.PlayerModule.language == GameMain.PlayerModule.ELanguage.TRADITIONAL_CHINESE)
        {
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] tempRootObject = scene.GetRootGameObjects();
            for (int i = 0; i < tempRootObject.Length; i++)
            {
                // Both lists are members that are reused across root objects and frames, so this
                // loop allocates no new lists.
                tempRootObject[i].GetComponentsInChildren<Text>(m_TextTraditionalList);


                for (int j = 0; j < m_TextTraditionalList.Count; j++)
                {
                    m_TextTraditionalList[j].text = ChineseConvert.ToTraditional(m_TextTraditionalList[j].text);
                }
                tempRootObject[i].GetComponentsInChildren<TextMesh>(m_TextMeshTraditionalList);


                for (int k = 0; k < m_TextMeshTraditionalList.Count; k++)
                {
                    m_TextMeshTraditionalList[k].text = ChineseConvert.ToTraditional(m_TextMeshTraditionalList[k].text);
                }
            }
        }
    }
}
