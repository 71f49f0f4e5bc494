/*
 * Start setup runs the base start UI first, then calls resetReplay.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerWatch : PotedBallsGUIController
{
    override protected void setStartUI()
    {
        base.setStartUI();
        resetReplay();
    }
}
