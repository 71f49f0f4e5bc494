/*
 * A shot power variant whose reveal only plays the MakeVisible animation and ignores lightcycle.
 */
using UnityEngine;
using GameMain;
using QualeZo;

public class ShotPowerScriptSnk : ShotPowerScript
{
	public override void playMakeVisible(bool lightcycle = true)
	{
		anim.Play("MakeVisible");
	}
}
