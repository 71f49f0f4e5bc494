/*
 * Input-free ShotPowerScript variant: its mouse handlers are empty and a replay calls resetReplay
 * after 0.01 seconds. playMakeVisible adds guide handling when a guide is active, or when the
 * IsFirstPvpAi extra data equals "0" in pveAIMode.
 */
using QualeZo;
using GameMain;
using UnityEngine;

public class ShotPowerScriptWatch : ShotPowerScript
{
    public override void playMakeVisible(bool lightcycle = true)
    {
        // For guide IDs 10, 12 and 25, the first call moves mainObject to a fixed position and
        // does not animate. m_guide then makes every later call play MakeVisible.
        if ((GuideManager.Instance.IsGuide || (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0")=="0" && GameManager.Instance.pveAIMode)) && (GuideManager.Instance.GuideID == 12 || GuideManager.Instance.GuideID == 10 || GuideManager.Instance.GuideID == 25))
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
        // This repeats the test above but also matches guide 11. For guide 11 the animation plays
        // as usual, yet touch is still turned off.
        if ((GuideManager.Instance.IsGuide || (GameExtraDataMon.Instance.GetGameExtraData(GameExtraDataMon.Instance.IsFirstPvpAi, "0")=="0" && GameManager.Instance.pveAIMode)) && (GuideManager.Instance.GuideID == 12 || GuideManager.Instance.GuideID == 11|| GuideManager.Instance.GuideID == 10 || GuideManager.Instance.GuideID == 25))
        {
            canTouch = false;
        }
    }

    protected override void HandleReplay()
    {
        Invoke("resetReplay", 0.01f);
    }

    protected override void OnMouseDown()
    {
    }

    protected override void OnMouseUp()
    {
    }
}
