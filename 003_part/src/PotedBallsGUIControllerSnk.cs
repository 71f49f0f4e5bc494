/*
 * Drives the two per-player ball indicator images for the snk layout and maps ball IDs to entries
 * in snkSprite. setStartUI hides every spot in spotArrs and caches both images. SetTargetBall
 * fills that cache itself if needed, puts the ball's sprite on one player's image and resets the
 * other image to snkSprite[0]. ReturnPotedBall applies nearly the same mapping but returns the
 * sprite without touching the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerSnk : PotedBallsGUIController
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
            m_player1BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/snk1/BallUISpot");
        }
        if (m_player2BallUI == null)
        {
            m_player2BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/snk2/BallUISpot");
        }
    }

    override protected void resetReplay()
    {
    }

      public override void SetTargetBall(int ballID, bool isSelf)
    {
        if (m_player1BallUI == null)
        {
            m_player1BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player1/snk1/BallUISpot");
        }
        if (m_player2BallUI == null)
        {
            m_player2BallUI = Util.GetChildComponent<Image>(uiCanvas, "UIRect/Player2/snk2/BallUISpot");
        }
        Image targetUI;
        if(isSelf)
        {
            targetUI = m_player1BallUI;
            m_player2BallUI.sprite = snkSprite[0];
        }
        else
        {
            targetUI = m_player2BallUI;
            m_player1BallUI.sprite = snkSprite[0];
        }
        // The checks run in order, so an ID that more than one predicate accepts takes the first
        // match. Red balls use index 1, while color and free balls share the last sprite.
        if(GameUtilsSnk.IsRedBall(ballID))
        {
            targetUI.sprite = snkSprite[1];
        }
        else if(GameUtilsSnk.IsColorBall(ballID))
        {
           targetUI.sprite = snkSprite[snkSprite.Length-1];
        }
        else if(GameUtilsSnk.IsFreeBall(ballID))
        {
            targetUI.sprite = snkSprite[snkSprite.Length-1];
        }
        else
        {
            // Any other ID is offset by RedBallNum. For example, with RedBallNum 15, ballID 16
            // gives index 16 - 15 + 1 = 2.
            targetUI.sprite = snkSprite[ballID - GameManager.Instance.RedBallNum+1];
        }
    }

    /// <summary>
    /// Unlike SetTargetBall, the offset case here needs IsOtherBall to pass, and the method returns
    /// null when no predicate matches.
    /// </summary>
    override public Sprite ReturnPotedBall(int ballID)
    {
        Sprite sp = null;
        if(GameUtilsSnk.IsRedBall(ballID))
        {
            sp =snkSprite[1];
        }
        else if(GameUtilsSnk.IsColorBall(ballID))
        {
            sp = snkSprite[snkSprite.Length - 1];
        }
        else if(GameUtilsSnk.IsFreeBall(ballID))
        {
            sp = snkSprite[snkSprite.Length - 1];
        }
        else if(GameUtilsSnk.IsOtherBall(ballID))
        {
            sp = snkSprite[ballID - GameManager.Instance.RedBallNum+1];
        }
        return sp;
    }
}
