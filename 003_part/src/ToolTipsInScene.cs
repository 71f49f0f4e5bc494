/*
 * Shows an item tooltip near a given world point and hides it again. ShowTips fills icon,
 * background, name and description, then sizes the panel from the description with _setTxt. It
 * converts the point into the parent's local space and moves the panel aside when it would pass a
 * screen bound. A DOTween sequence then changes the pivot and grows the panel from zero scale to
 * its target spot; CloseTips is shown together with the panel and hides both when clicked.
 */
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using GameMain;
using QualeZo;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipsInScene : MonoBehaviour
{
    /// <summary>
    /// Sequence from the latest ShowTips call; it is killed at the start of each call, so an
    /// earlier opening animation cannot move the panel after a newer one has started.
    /// </summary>
    private Sequence sequence;

    public Button CloseTips;
    public RectTransform TipsParent;
    public Text ToolName;
    public Text ToolDes;
    public Image ToolBgFrame;
    public Image ToolIcon;

    private void Start()
    {
        CloseTips.onClick.AddListener(ClickCloseTips);
    }

    private void OnDisable()
    {
        CloseTips.onClick.RemoveListener(ClickCloseTips);
    }

    public void ClickCloseTips()
    {
        CloseTips.gameObject.SetActive(false);
        TipsParent.gameObject.SetActive(false);
    }

    public void ShowTips(int itemId, Vector3 m_pos)
    {
        CloseTips.gameObject.SetActive(true);
        TipsParent.gameObject.SetActive(true);
        ToolIcon.sprite = Singleton<ResourceManager>.Instance.GetItemIcon(itemId);

        var tableItem = Config.TableManager.Instance.GetTableItem<Config.Item>((uint)itemId);
        ToolBgFrame.sprite = Singleton<ResourceManager>.Instance.getItemBg(itemId);
        ToolName.text = CommonFun.GetItemName(itemId);
        ToolDes.text = CommonFun.GetItemDes(itemId);

        _setTxt(CommonFun.GetItemDes(itemId));


        // ratio is 1 when the aspect is at least 1280/720 (about 1.78), e.g. 2340x1080 gives 2.17,
        // and 0 for narrower screens such as 1024x768 at 1.33; the two branches below use
        // different bounds.
        int ratio = (Screen.width * 1.0f / Screen.height < 1280f / 720f) ? 0 : 1;

        sequence.Kill();

        // The panel starts centred on the point at zero scale; x and y start at the point and
        // change only if the panel would cross a bound.
        var m_pivot = TipsParent.transform.parent.transform.InverseTransformPoint(m_pos);
        float y = m_pivot.y;
        float x = m_pivot.x;
        TipsParent.pivot = new Vector2(0.5f, 0.5f);
        TipsParent.transform.localPosition = m_pivot;
        TipsParent.transform.localScale = Vector3.zero;

        if (ratio == 1)
        {
            // Wide screens: the right bound is half the width after scaling the height to 720,
            // e.g. 2340x1080 gives 2340*720/1080/2 = 780; crossing it places the panel left of the
            // point, and crossing -360 at the bottom pins the lower edge at -360.
            if (m_pivot.x + TipsParent.GetComponent<RectTransform>().sizeDelta.x >= Screen.width * 720 * 1.0f / Screen.height / 2)
            {
                x = m_pivot.x - TipsParent.GetComponent<RectTransform>().sizeDelta.x;
            }
            if (m_pivot.y - TipsParent.GetComponent<RectTransform>().sizeDelta.y <= -360f)
            {
                y = 360f * -1 + TipsParent.GetComponent<RectTransform>().sizeDelta.y;
            }
        }
        else
        {
            // Narrow screens: the right bound is a fixed 640, and the bottom bound is minus half
            // the height after scaling the width to 1280, e.g. 1024x768 gives -(768*1280/1024/2) =
            // -480; crossing it moves the panel fully above the point.
            if (m_pivot.x + TipsParent.GetComponent<RectTransform>().sizeDelta.x >= 640f)
            {
                x = m_pivot.x - TipsParent.GetComponent<RectTransform>().sizeDelta.x;
            }
            if (m_pivot.y - TipsParent.GetComponent<RectTransform>().sizeDelta.y <= Screen.height * 1280 * 1.0f / Screen.width / 2 * -1)
            {
                y = m_pivot.y + TipsParent.GetComponent<RectTransform>().sizeDelta.y;
            }
        }
        // After 0.04 s the pivot becomes the top-left corner (0,1), which x and y were computed
        // for; after another 0.02 s the panel scales to one and moves to (x, y) over 0.2 s, using
        // the x and y captured from this call.
        sequence = DOTween.Sequence();
        sequence.AppendInterval(0.04f).AppendCallback(() =>
        {
            TipsParent.pivot = new Vector2(0, 1);
            TipsParent.gameObject.SetActive(true);
        }).AppendInterval(0.02f).AppendCallback(() =>
        {
            TipsParent.transform.DOScale(Vector3.one, 0.2f);
            TipsParent.transform.DOLocalMove(new Vector2(x, y), 0.2f);
        });
    }

    private void _setTxt(string m_des)
    {
        // Panel height is chosen from the description's UTF-8 byte count (width is always 312), so
        // a CJK character counts as three and an ASCII character as one.
        int len = Encoding.UTF8.GetBytes(m_des).Length;
        var split = Regex.Split(m_des, "</color>", RegexOptions.IgnoreCase);
        if (split.Length > 1)
        {
            // The number of "</color>" tags in any letter case is split.Length - 1, and each one
            // takes 23 off the count; for example, two tags give three parts and subtract 46.
            len -= (split.Length - 1) * 23;
        }

        // The thresholds step by 48: 60 bytes with one tag gives 37 and height 105, 100 bytes with
        // no tag gives 148, and more than 192 gives 190; a negative count also takes the first
        // branch.
        if (len <= 48)
        {
            TipsParent.sizeDelta = new Vector2(312, 105);
        }
        else if (len > 48 && len <= 96)
        {
            TipsParent.sizeDelta = new Vector2(312, 125);
        }
        else if (len > 96 && len <= 144)
        {
            TipsParent.sizeDelta = new Vector2(312, 148);
        }
        else if (len > 144 && len <= 192)
        {
            TipsParent.sizeDelta = new Vector2(312, 170);
        }
        else if (len > 192)
        {
            TipsParent.sizeDelta = new Vector2(312, 190);
        }
    }

}
