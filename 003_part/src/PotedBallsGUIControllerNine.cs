/*
 * Drives the two per-player ball indicator images for the nine layout. The start setup hides every
 * spot in spotArrs and caches both images. SetTargetBall shows the chosen ball on one player's
 * image and resets the other player's image to snkSprite[0]. Both methods fill the image cache
 * only when it is empty, so SetTargetBall works even if it is called before setStartUI.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerNine : PotedBallsGUIController
{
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
        // ballID is 1-based here: ballID 1 reads sprite[0], so a ballID of 0 or less has no entry.
        targetUI.sprite = sprite[ballID - 1];
    }

    override protected void resetReplay()
    {
    }
}
