/*
 * Every frame, copies the content position of the ScrollViewBg sibling's scroll view onto the
 * ScrollViewAch one, so the second view moves with the first.
 */
using UnityEngine;
using UnityEngine.UI;

internal class TwoScroll : MonoBehaviour
{
    private UnityEngine.UI.ScrollRect Scroll_1;
    private UnityEngine.UI.ScrollRect Scroll_2;
    void Start()
    {
        Scroll_1 = transform.parent.Find("ScrollViewBg").GetComponent<ScrollRect>();
        Scroll_2 = transform.parent.Find("ScrollViewAch").GetComponent<ScrollRect>();
    }

    public void Update()
    {
        Scroll_2.content.transform.position = Scroll_1.content.transform.position;
    }

}
