/*
 * Input-free ShotPowerScriptSnk variant that only plays MakeVisible when shown and calls
 * resetReplay 0.01 seconds after a replay.
 */
using QualeZo;
using UnityEngine;

public class ShotPowerScriptWatchSnk : ShotPowerScriptSnk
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
