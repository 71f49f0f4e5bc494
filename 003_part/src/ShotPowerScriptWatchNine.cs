/*
 * Same guide-aware, input-free behaviour as ShotPowerScriptWatch, built on ShotPowerScriptNine.
 * Mouse handlers do nothing, and a replay calls resetReplay after 0.01 seconds.
 */
using QualeZo;
using GameMain;
using UnityEngine;

public class ShotPowerScriptWatchNine : ShotPowerScriptNine
{
    public override void playMakeVisible(bool lightcycle = true)
    {
         // Guides 10, 12 and 25 share this test. The first matching call moves mainObject to a
         // fixed position in place of the animation, and m_guide switches later calls to
         // MakeVisible.
         if ((GuideManager.Instance.IsGuide || (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0")=="0" && GameManager.Instance.pveAIMode)) && (GuideManager.Instance.GuideID == 12 || GuideManager.Instance.GuideID == 10|| GuideManager.Instance.GuideID == 25))
        {
            if (!m_guide)
            {
                mainObject.transform.position = new Vector3(-0.46f, -0.4f, -9f);
                m_guide = true;
            }
            else
            {
                anim.Play("MakeVisible");
            }
        }
        else
        {
            anim.Play("MakeVisible");
        }
  
        if (lightcycle)
        {
            EventEngine.Instance.DispatchEvent(EventID.LightCycleVisible, 1);
        }
        // Guide 11 is added here, so that step animates normally but still leaves canTouch false.
        if ((GuideManager.Instance.IsGuide || (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0")=="0" && GameManager.Instance.pveAIMode)) && (GuideManager.Instance.GuideID == 12 || GuideManager.Instance.GuideID == 11|| GuideManager.Instance.GuideID == 10 || GuideManager.Instance.GuideID == 25))
        {
            canTouch = false;
        }
    }

    protected override void OnMouseDown()
    {
    }

    protected override void OnMouseUp()
    {
    }

    protected override void HandleReplay()
    {
        Invoke("resetReplay", 0.01f);
    }
}
