/*
 * Start setup runs the base start UI first, then resetReplay.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerVideo : PotedBallsGUIController
{
    override protected void setStartUI()
    {
        base.setStartUI();
        resetReplay();
    }
}
