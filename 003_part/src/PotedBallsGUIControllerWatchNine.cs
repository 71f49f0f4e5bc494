/*
 * Watch variant of the nine-ball indicators with its own image cache, filled whenever it is empty.
 * setStartUI hides every spotArrs entry and caches both player images. SetTargetBall puts the
 * ball's sprite on one player's image and resets the other to snkSprite[0].
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerWatchNine : PotedBallsGUIControllerNine
{
    /// <summary>
    /// These fields are separate from the base class's private fields of the same name, which
    /// inherited code keeps using.
    /// </summary>
    private Image m_player1BallUI = null;
    private Image m_player2BallUI = null;
    override protected void setStartUI()
    {
        for (int i = 0; i < spotArrs.Length; i++)
        {
            spotArrs[i].SetActive(false);
        }
        if (m_player1BallUI == null)
        {
            m_player1BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/nine1/BallUISpot");
        }
        if (m_player2BallUI == null)
        {
            m_player2BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/nine2/BallUISpot");
        }
    }

    public override void SetTargetBall(int ballID, bool isSelf)
    {
        if (m_player1BallUI == null)
        {
            m_player1BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/nine1/BallUISpot");
        }
        if (m_player2BallUI == null)
        {
            m_player2BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/nine2/BallUISpot");
        }
        Image targetUI;
        if (isSelf)
        {
            targetUI = m_player1BallUI;
            m_player2BallUI.sprite = snkSprite[0];
        }
        else
        {
            targetUI = m_player2BallUI;
            m_player1BallUI.sprite = snkSprite[0];
        }
        // The index is ballID minus one, so ballID 9 reads sprite[8].
        targetUI.sprite = sprite[ballID - 1];
    }

    override protected void resetReplay()
    {
    }
}
