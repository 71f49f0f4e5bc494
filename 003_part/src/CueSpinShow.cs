/*
 * Shows the cue-spin picker when the mouse is released over this object. OnMouseUp returns early
 * in the TWITCH_GM and INTER_GM modes, during a guide that has not unlocked the cue button, while
 * chat or PVE tips are active, while the matching panel is open, and on turn 2 in AI mode.
 * Otherwise it shows both spin controllers that Start took from blackRect and hides the game menu.
 */
using UnityEngine;

public class CueSpinShow : MonoBehaviour
{
    private CueController cueControllerScript;
    public GameObject blackRect;
    SpinController spinController; //控制击球点背景的脚本
    SpinController2 spinController2; //控制击球点背景的脚本
    // Start is called before the first frame update
    void Start()
    {
        spinController = blackRect.GetComponent<SpinController>();
        spinController2 = blackRect.GetComponent<SpinController2>();
    }

    private void OnMouseUp()
    {  
        if (GameManager.Instance.GameMode == GameModeType.TWITCH_GM_8BALL ||
            GameManager.Instance.GameMode == GameModeType.TWITCH_GM_PVP_S8 ||
            GameManager.Instance.GameMode == GameModeType.TWITCH_GM_SNOOKER ||
            GameManager.Instance.GameMode == GameModeType.INTER_GM_8BALL   ||
            GameManager.Instance.GameMode == GameModeType.INTER_GM_PVP_S8  ||
            GameManager.Instance.GameMode == GameModeType.INTER_GM_SNOOKER)
        {
            return;
        }
        if(Singleton<GameMain.GuideManager>.Instance.IsGuide && !Singleton<GameMain.GuideManager>.Instance.TableCueBtn)
        {
            return;
        }
        if (GameManager.Instance.IsClickChatInScene || GameManager.Instance.IsInPveTips)
        {
            return;
        }
        if(Singleton<GameMain.UIManager>.Instance.IsShowPanel(PanelID.InterGmMatching))
        {
            return;
        }
        // The WhiteBall's CueController is found on the first click that passes the checks above
        // and is cached for later clicks.
        if (!cueControllerScript)
        {
            cueControllerScript = GameObject.Find("WhiteBall").GetComponent<CueController>();
        }

        GameControllerScript gameScript = cueControllerScript.gameControllerObject.GetComponent<GameControllerScript>();
        if (GameManager.Instance.AIMode && gameScript.CurTurn == 2)
        {
            return;
        }
        // spinShowed is set before the picker is shown, so repeated clicks do nothing until
        // spinShowed is cleared again.
        if (!cueControllerScript.spinShowed && cueControllerScript.isServer && !cueControllerScript.shotMyTurnDone)
        {
            (GameManager.Instance.cueController as CueController).spinShowed = true;
            spinController.ShowCueSpin();
            spinController2.ShowCueSpin();
            gameScript.hideMenu(false);
        }
    }
}
