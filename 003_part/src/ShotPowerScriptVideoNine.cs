/*
 * Copies ShotPowerScriptVideo's reveal, touch and replay behaviour on top of ShotPowerScriptNine,
 * but keeps the inherited resetCue.
 */
using UnityEngine;
using GameMain;
using QualeZo;

public class ShotPowerScriptVideoNine : ShotPowerScriptNine
{
	public override void playMakeVisible(bool lightcycle = true)
	{
		if (Singleton<GameMain.GuideManager>.Instance.IsGuide || (Singleton<GameMain.GameExtraDataMon>.Instance.GetGameExtraData(Singleton<GameMain.GameExtraDataMon>.Instance.IsFirstPvpAi, "0") == "0" && GameManager.Instance.pveAIMode))
		{
			if (Singleton<GameMain.GuideManager>.Instance.GuideID == 12 || Singleton<GameMain.GuideManager>.Instance.GuideID == 10 || Singleton<GameMain.GuideManager>.Instance.GuideID == 25)
			{
				// m_guide makes the first reveal in guide steps 10, 12 or 25 only move mainObject,
				// and later reveals animate.
				if (!m_guide) 
				{
					mainObject.transform.position = new Vector3(-0.46f, -0.4f, -9);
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
		}
		else
		{
			anim.Play("MakeVisible");
		}

		if (lightcycle)
		{
			EventEngine.Instance.DispatchEvent(EventID.SHOOTPOWER,1);
		} 

		if (Singleton<GameMain.GuideManager>.Instance.IsGuide || (Singleton<GameMain.GameExtraDataMon>.Instance.GetGameExtraData(Singleton<GameMain.GameExtraDataMon>.Instance.IsFirstPvpAi, "0") == "0" && GameManager.Instance.pveAIMode))
		{
			// Step 11 also turns off touch even though it animates above, the same as in
			// ShotPowerScriptVideo.
			if (Singleton<GameMain.GuideManager>.Instance.GuideID == 12 || Singleton<GameMain.GuideManager>.Instance.GuideID == 11 || Singleton<GameMain.GuideManager>.Instance.GuideID == 10 || Singleton<GameMain.GuideManager>.Instance.GuideID == 25)
			{
				canTouch = false;
			}
		}
	}

	/// <summary>
	/// These empty handlers suppress the inherited press behaviour.
	/// </summary>
	protected override void OnMouseDown()
	{
	}
	protected override void OnMouseUp()
	{
	}

	protected override void HandleReplay()
	{
		// The replay reset runs 0.01 seconds later, and Invoke finds resetReplay by its name
		// string.
		Invoke("resetReplay", 0.01f);
	}
}
