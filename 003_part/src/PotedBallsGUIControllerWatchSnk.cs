/*
 * Watch variant of the snk indicators. It overrides the setup, SetTargetBall and ReturnPotedBall
 * and keeps its own cache of both player images. setStartUI hides the spotArrs entries and fills
 * the cache. SetTargetBall marks the acting player's image and resets the other to snkSprite[0].
 * ReturnPotedBall gives the sprite for a ball without changing the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using QualeZo;

public class PotedBallsGUIControllerWatchSnk : PotedBallsGUIControllerSnk
{
    /// <summary>
    /// These fields are independent of the same-named private fields in PotedBallsGUIControllerSnk,
    /// since a subclass cannot see those.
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
        // The predicates are tried in order, and the first match decides. Red balls use index 1,
        // while color and free balls both use the last entry.
        if (GameUtilsSnk.IsRedBall(ballID))
        {
            targetUI.sprite = snkSprite[1];
        }
        else if (GameUtilsSnk.IsColorBall(ballID))
        {
            targetUI.sprite = snkSprite[snkSprite.Length - 1];
        }
        else if (GameUtilsSnk.IsFreeBall(ballID))
        {
            targetUI.sprite = snkSprite[snkSprite.Length - 1];
        }
        else
        {
            // Unmatched IDs are shifted by RedBallNum. For example, RedBallNum 15 and ballID 20
            // give index 6.
            targetUI.sprite = snkSprite[ballID - GameManager.Instance.RedBallNum + 1];
        }
    }

    /// <summary>
    /// If the ID passes none of the four predicates, sp stays null and is returned as null.
    /// </summary>
    override public Sprite ReturnPotedBall(int ballID)
    {
        Sprite sp = null;
        if (GameUtilsSnk.IsRedBall(ballID))
        {
            sp = snkSprite[1];
        }
        else if (GameUtilsSnk.IsColorBall(ballID))
        {
            sp = snkSprite[snkSprite.Length - 1];
        }
        else if (GameUtilsSnk.IsFreeBall(ballID))
        {
            sp = snkSprite[snkSprite.Length - 1];
        }
        else if (GameUtilsSnk.IsOtherBall(ballID))
        {
            sp = snkSprite[ballID - GameManager.Instance.RedBallNum + 1];
        }
        return sp;
    }
}
