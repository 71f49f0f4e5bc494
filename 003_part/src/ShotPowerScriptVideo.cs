/*
 * A shot power variant whose reveal depends on guide state. In guide steps 10, 12 or 25, the first
 * reveal only moves mainObject into place and later reveals animate. Mouse press handlers do
 * nothing, replays reset after a short delay, and the cue resets only while a press is tracked.
 */
using UnityEngine;
using GameMain;
using QualeZo;

public class ShotPowerScriptVideo : ShotPowerScript
{
	public override void playMakeVisible(bool lightcycle = true)
	{
		// The same condition is checked again after the event is sent, so keep the two checks
		// identical.
		if (Singleton<GameMain.GuideManager>.Instance.IsGuide || (Singleton<GameMain.GameExtraDataMon>.Instance.GetGameExtraData(Singleton<GameMain.GameExtraDataMon>.Instance.IsFirstPvpAi, "0") == "0" && GameManager.Instance.pveAIMode))
		{
			if (Singleton<GameMain.GuideManager>.Instance.GuideID == 12 || Singleton<GameMain.GuideManager>.Instance.GuideID == 10 || Singleton<GameMain.GuideManager>.Instance.GuideID == 25)
			{
				// m_guide makes the first reveal in these steps reposition instead of animate, and
				// every later call animates.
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

		// Passing lightcycle as false skips the +1 SHOOTPOWER event that resetCue's -1 balances.
		if (lightcycle)
		{
			EventEngine.Instance.DispatchEvent(EventID.SHOOTPOWER,1);
		} 

		if (Singleton<GameMain.GuideManager>.Instance.IsGuide || (Singleton<GameMain.GameExtraDataMon>.Instance.GetGameExtraData(Singleton<GameMain.GameExtraDataMon>.Instance.IsFirstPvpAi, "0") == "0" && GameManager.Instance.pveAIMode))
		{
			// Step 11 is listed here but not in the reveal check, so in step 11 the bar animates
			// normally but still loses touch.
			if (Singleton<GameMain.GuideManager>.Instance.GuideID == 12 || Singleton<GameMain.GuideManager>.Instance.GuideID == 11 || Singleton<GameMain.GuideManager>.Instance.GuideID == 10 || Singleton<GameMain.GuideManager>.Instance.GuideID == 25)
			{
				canTouch = false;
			}
		}
	}

	protected override void HandleReplay()
	{
		// Invoke looks up resetReplay by name, so renaming that method breaks this call without a
		// compile error.
		Invoke("resetReplay", 0.01f);
	}

	/// <summary>
	/// These empty overrides turn off the base press handling for this variant.
	/// </summary>
	protected override void OnMouseDown()
	{
	}
	protected override void OnMouseUp()
	{
	}
	public override void resetCue()
	{
		// Cue and mask positions are restored, and -1 is sent, only when a press is being tracked.
		if (mouseDown) 
		{
			cueMain.transform.position = initMainCuePos;
			colorIndicatorMask.transform.localPosition = initialMaskPos;

			EventEngine.Instance.DispatchEvent(EventID.SHOOTPOWER, -1);
		}
	}
}
