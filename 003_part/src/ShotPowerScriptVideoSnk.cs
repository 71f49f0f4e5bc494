/*
 * Input-free ShotPowerScriptSnk variant: its mouse handlers are empty, playMakeVisible just plays
 * MakeVisible, and a replay calls resetReplay after 0.01 seconds.
 */
using QualeZo;
using GameMain;
using UnityEngine;

public class ShotPowerScriptVideoSnk : ShotPowerScriptSnk
{
    public override void playMakeVisible(bool lightcycle = true)
    {
        anim.Play("MakeVisible");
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
