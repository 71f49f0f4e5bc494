/*
 * Keeps the lists of potted balls and draws them in two rows of seven slots plus one slot for the
 * 8-ball. Callers fill removedBallsSolid, removedBallsStriped and removedBalls with zero-based
 * ball indices and then call showPotedBalls. setBall creates one ball image per slot on first use,
 * caches it in mBallUIs, and later only swaps its sprite or hides it. Before groups are assigned,
 * showPotedBallsBeforeHaveTypes rebuilds a separate panel from GameManager.BallsInBeforeHaveTypes
 * and destroys the spots it made on the previous call. The first showPotedBalls call also shows
 * the group message, which hides itself two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameMain;

/// <summary>
/// 进袋球面板（UICanvas/PotedBallsGUI，八球的版本）：分好球色后，自己那一排（spotArrs 0..6）依次放自己
/// 这一组进了的球，对手那一排（7..13）放对手那一组的，14 放黑八。进了哪些球由 removedBallsSolid /
/// removedBallsStriped / removedBalls 给出（球号 - 1：全色 0..6，花色 8..14，黑八 7），改完后调
/// showPotedBalls 刷新。第一次显示时提示自己分到的球色。九球、斯诺克的子类不用这些球位，只显示目标球。
/// </summary>
public class PotedBallsGUIController : MonoBehaviour
{
    /// <summary>一颗球的图（ballsUIPrefab），放在球位上</summary>
    public GameObject prefab;
    /// <summary>一个空球位（BallUISpot），分球色前进的球用</summary>
    public GameObject spotPrefab;
    /// <summary>15 颗球的图，下标 = 球号 - 1</summary>
    public Sprite[] sprite;
    /// <summary>斯诺克、九球目标球的图，0 是空球位</summary>
    public Sprite[] snkSprite;
    /// <summary>15 个球位：0..6 自己，7..13 对手，14 黑八</summary>
    public GameObject[] spotArrs;
    /// <summary>分到球色的提示（ChangeBallsMessageText：默认图是全色，换图是花色）</summary>
    public GameObject ballsTypeMessage;
    /// <summary>进了的黑八（下标 7）</summary>
    public List<int> removedBalls;
    /// <summary>进了的全色球，球号 - 1</summary>
    public List<int> removedBallsSolid;
    /// <summary>进了的花色球，球号 - 1</summary>
    public List<int> removedBallsStriped;
    /// <summary>球位显示着（分好球色后）</summary>
    public bool potedBallsVisible;

    /// <summary>
    /// Set in Awake to the parent transform. showPotedBallsBeforeHaveTypes searches for its panel
    /// under it, so that method needs Awake to have run first.
    /// </summary>
    protected Transform uiCanvas;

    /// <summary>
    /// Slot layout: the own row starts at 0 and the opponent row at OpponentRow, each RowSize slots
    /// long, so the opponent row is 7..13. BlackSpot is the last slot, and BlackIndex is ball 8's
    /// zero-based index into sprite.
    /// </summary>
    const int RowSize = 7;
    const int OpponentRow = 7;
    const int BlackSpot = 14;
    const int BlackIndex = 7;

    /// <summary>
    /// Sized to spotArrs on first use. A null entry means no image has been made yet, and an
    /// inactive entry means the slot is empty; SetTargetBall treats both as free.
    /// </summary>
    private GameObject[] mBallUIs;
    /// <summary>
    /// Spots made for the pre-group panel. They are destroyed and cleared at the start of every
    /// showPotedBallsBeforeHaveTypes call, so repeated calls do not stack them.
    /// </summary>
    private readonly List<GameObject> mBeforeSpots = new List<GameObject>();
    /// <summary>
    /// Makes the group message appear at most once for each controller instance.
    /// </summary>
    private bool mTypeShown;

    void Awake()
    {
        uiCanvas = transform.parent;
    }

    void Start()
    {
        setStartUI();
    }

    /// <summary>开局：球位、球色提示和分球色前的面板都收起来</summary>
    protected virtual void setStartUI()
    {
        for (int i = 0; i < spotArrs.Length; i++)
        {
            // Slots start visible only if potedBallsVisible is already true; otherwise they stay
            // hidden until showPotedBalls sets it.
            spotArrs[i].SetActive(potedBallsVisible);
        }
        ballsTypeMessage.SetActive(false);
        // Passing false still destroys any old spots and hides the pre-group panel.
        showPotedBallsBeforeHaveTypes(false);
    }

    /// <summary>
    /// 进桌时（观战、回放）按桌面的快照（TableData.PotedNum，按球号，-1 为在台上）重建进了的球；
    /// 已分好球色就显示出来。
    /// </summary>
    protected virtual void resetReplay()
    {
        removedBallsSolid.Clear();
        removedBallsStriped.Clear();
        removedBalls.Clear();
        List<int> potedNum = TableData.Instance.PotedNum;
        // potedNum is indexed by ball number, so index 0 (the cue ball) is skipped. The bound on
        // sprite.Length keeps n - 1 a valid sprite index. Example: potedNum[3] = 2 adds solid
        // index 2, and potedNum[11] = 0 adds striped index 10.
        for (int n = 1; n < potedNum.Count && n <= sprite.Length; n++)
        {
            if (potedNum[n] < 0)
            {
                continue;
            }
            if (n < 8)
            {
                removedBallsSolid.Add(n - 1);
            }
            else if (n > 8)
            {
                removedBallsStriped.Add(n - 1);
            }
            else
            {
                removedBalls.Add(n - 1);
            }
        }
        // Without assigned groups the lists are still rebuilt, but nothing is drawn.
        if (GameManager.Instance.playersHaveTypes)
        {
            showPotedBalls(GameManager.Instance.ownSolids, true, true);
        }
    }

    /// <summary>
    /// 显示两排进了的球。ownSolids：自己是全色；showSelf / showOpponent：刷新自己 / 对手那一排。
    /// 黑八进了就显示在 14 号位。第一次调用时提示自己的球色。
    /// </summary>
    public void showPotedBalls(bool ownSolids, bool showSelf, bool showOpponent)
    {
        potedBallsVisible = true;
        if (showSelf)
        {
            // The own row takes the player's own group and the opponent row takes the other group.
            // Example: with ownSolids false, the own row is filled from removedBallsStriped.
            showRow(0, ownSolids ? removedBallsSolid : removedBallsStriped);
        }
        if (showOpponent)
        {
            showRow(OpponentRow, ownSolids ? removedBallsStriped : removedBallsSolid);
        }
        // The 8-ball slot is shown whenever the rows are, but its image appears only when index 7
        // is in removedBalls.
        spotArrs[BlackSpot].SetActive(true);
        setBall(BlackSpot, removedBalls.Contains(BlackIndex) ? BlackIndex : -1);

        if (!mTypeShown)
        {
            mTypeShown = true;
            showBallsTypeMessage(ownSolids);
        }
    }

    /// <summary>
    /// 分球色前进的球（GameManager.BallsInBeforeHaveTypes）的面板 UICanvas/PotedBallsGUIBeforeHaveTypes：
    /// 显示时每颗球一个球位；分好球色后收起。
    /// </summary>
    public void showPotedBallsBeforeHaveTypes(bool show)
    {
        // Transform.Find returns null when no child has this name, and reading .gameObject from it
        // would then throw.
        GameObject panel = uiCanvas.Find("PotedBallsGUIBeforeHaveTypes").gameObject;
        foreach (GameObject spot in mBeforeSpots)
        {
            Destroy(spot);
        }
        mBeforeSpots.Clear();
        panel.SetActive(show);
        if (!show)
        {
            return;
        }
        foreach (int ballID in GameManager.Instance.BallsInBeforeHaveTypes)
        {
            GameObject spot = GameUtils.Instantiate(spotPrefab);
            spot.transform.SetParent(panel.transform, false);
            GameObject ball = GameUtils.Instantiate(prefab);
            ball.transform.SetParent(spot.transform, false);
            // ballID is a ball number from 1 to 15, so its sprite sits at ballID - 1.
            ball.GetComponent<Image>().sprite = sprite[ballID - 1];
            mBeforeSpots.Add(spot);
        }
    }

    /// <summary>
    /// 目标球：放在这个玩家那一排下一个空着的球位上，一排都满了（只剩黑八）就放在黑八的球位上
    /// </summary>
    public virtual void SetTargetBall(int ballID, bool isSelf)
    {
        int first = isSelf ? 0 : OpponentRow;
        int spot = BlackSpot;
        // Takes the first free slot in the player's row. Example: if own slots 0..2 hold images,
        // the target goes in slot 3. If all seven are filled, spot keeps the value BlackSpot.
        for (int i = first; i < first + RowSize; i++)
        {
            if (mBallUIs == null || mBallUIs[i] == null || !mBallUIs[i].activeSelf)
            {
                spot = i;
                break;
            }
        }
        spotArrs[spot].SetActive(true);
        setBall(spot, ballID - 1);
    }

    /// <summary>球号 ballID 的图</summary>
    public virtual Sprite ReturnPotedBall(int ballID)
    {
        return sprite[ballID - 1];
    }

    /// <summary>一排 7 个球位，依次放 balls 里的球，剩下的空着</summary>
    void showRow(int first, List<int> balls)
    {
        for (int i = 0; i < RowSize; i++)
        {
            spotArrs[first + i].SetActive(true);
            // Slots past the end of the list are cleared with -1. A list longer than seven shows
            // only its first seven balls.
            setBall(first + i, i < balls.Count ? balls[i] : -1);
        }
    }

    /// <summary>球位 spot 上放下标为 index 的球；index 为 -1 时空着</summary>
    void setBall(int spot, int index)
    {
        if (mBallUIs == null)
        {
            mBallUIs = new GameObject[spotArrs.Length];
        }
        if (index < 0)
        {
            if (mBallUIs[spot] != null)
            {
                mBallUIs[spot].SetActive(false);
            }
            return;
        }
        if (mBallUIs[spot] == null)
        {
            // Parented with worldPositionStays false so the image takes its slot's layout.
            mBallUIs[spot] = GameUtils.Instantiate(prefab);
            mBallUIs[spot].transform.SetParent(spotArrs[spot].transform, false);
        }
        mBallUIs[spot].SetActive(true);
        mBallUIs[spot].GetComponent<Image>().sprite = sprite[index];
    }

    /// <summary>提示自己分到的球色，2 秒后收起</summary>
    void showBallsTypeMessage(bool ownSolids)
    {
        ChangeBallsMessageText text = ballsTypeMessage.GetComponent<ChangeBallsMessageText>();
        ballsTypeMessage.SetActive(true);
        if (!ownSolids)
        {
            // The message's default image stands for solids; changeSprite switches it for stripes.
            text.changeSprite();
        }
        text.playEffect();
        // Invoke looks the method up by name, so renaming hideBallsTypeMessage breaks the
        // two-second hide.
        Invoke("hideBallsTypeMessage", 2f);
    }

    void hideBallsTypeMessage()
    {
        ballsTypeMessage.SetActive(false);
    }
}
