/*
 * Draws an animated arrow line from one point to another by pooling copies of the arrow sprite. A
 * hidden arrow is parked at local z -2000, and any arrow with z above -1000 counts as visible.
 * updateLine places and rotates the whole object, stretches bg to the line length, stores that
 * length in maxWidth, picks the arrow color and calls fixArr to fill gaps. Update then slides
 * visible arrows along local x, fades or hides them near the end and spawns new ones at the start,
 * so arrows stream from start to end.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLineController : MonoBehaviour
{
    public GameObject bg;
    public GameObject arrow;
    public float alpha = 1.0f;
    public bool needFadeOut = false;
    private List<GameObject> arrList = new List<GameObject>();
    private float arrWidth;
    /// <summary>
    /// Gap added to the sprite width; the resulting arrWidth is the spacing between neighbouring
    /// arrows.
    /// </summary>
    private float arrWidthOffset = 0.2f;
    private float maxWidth;

    private Vector3 visiblePos = new Vector3() { x = 0, y = 0, z = 0 };
    private Vector3 disVisiblePos = new Vector3() { x = 0, y = 0, z = -2000f };

    /// <summary>
    /// RGB in the 0–1 range, written by updateLine and used by every arrow color assignment.
    /// </summary>
    private Vector3 arrColor = Vector3.one;

    // Use this for initialization
    void Start()
    {
        arrWidth = arrow.GetComponent<SpriteRenderer>().size.x + arrWidthOffset;
        arrList.Add(arrow);
        // Fills the pool to 40 arrows, the template included; clones share its parent so they move
        // and rotate with the line.
        while (arrList.Count != 40)
        {
            GameObject arr = GameUtils.Instantiate(arrow);
            arr.transform.SetParent(arrow.transform.parent);
            arrList.Add(arr);
            setArrActive(arr, false);
        }

        // A maxWidth of 0 hides every arrow until updateLine supplies a length.
        maxWidth = 0;
    }

    private GameObject getOne()
    {
        GameObject ret = null;
        for (int i = 0; i < arrList.Count; i++)
        {
            if (!isArrVisible(arrList[i]))
            {
                ret = arrList[i];
                break;
            }
        }
        // When every pooled arrow is visible, the pool grows by one clone.
        if (ret == null)
        {
            GameObject arr = GameUtils.Instantiate(arrow);
            arr.transform.SetParent(arrow.transform.parent);
            arrList.Add(arr);
            setArrActive(arr, false);
            ret = arr;
        }
        return ret;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
        bool needAdd = true;
        // A line no longer than one arrow spacing shows no arrows.
        if (maxWidth <= arrWidth)
        {
            for (int i = 0; i < arrList.Count; i++)
            {
                if (isArrVisible(arrList[i]))
                {
                    setArrActive(arrList[i], false);
                }
            }
            return;
        }

        for (int i = 0; i < arrList.Count; i++)
        {
            if (isArrVisible(arrList[i]))
            {
                // Arrows advance 0.015 local units per frame, not per second. Their rotation is
                // reset so they point along the parent's x axis.
                arrList[i].transform.localPosition += new Vector3() { x = 0.015f, y = 0, z = 0 };
                arrList[i].transform.localRotation = new Quaternion() { x = 0, y = 0, z = 0, w = 1 };
                if (needFadeOut)
                {
                    if (arrList[i].transform.localPosition.x > maxWidth)
                    {
                        setArrActive(arrList[i], false);
                    }
                }
                else
                {
                    // Without fade an arrow is hidden 0.18 before the end; with fade it runs to
                    // maxWidth, where its alpha reaches 0.
                    if (arrList[i].transform.localPosition.x > maxWidth - 0.18f)
                    {
                        setArrActive(arrList[i], false);
                    }
                }

                // A visible arrow still within the first spacing means the start is occupied, so
                // no new arrow is added this frame.
                if (arrList[i].transform.localPosition.x < arrWidth)
                {
                    needAdd = false;
                }

                if (needFadeOut)
                {
                    // Alpha falls linearly with distance and is capped at alpha: with maxWidth 4,
                    // an arrow at x 1 gets 0.75.
                    float targetAlpha = 1f - arrList[i].transform.localPosition.x / maxWidth;
                    targetAlpha = targetAlpha > alpha ? alpha : targetAlpha;
                    // Reading .material gives each renderer its own material instance, so each
                    // arrow can have its own alpha.
                    arrList[i].GetComponent<SpriteRenderer>().material.color = new Color() { a = targetAlpha, r = arrColor.x, g = arrColor.y, b = arrColor.z };
                }
                else
                {
                    arrList[i].GetComponent<SpriteRenderer>().material.color = new Color() { a = alpha, r = arrColor.x, g = arrColor.y, b = arrColor.z };
                }
            }
        }

        if (needAdd)
        {
            GameObject tmp = getOne();
            setArrActive(tmp, true);
            // New arrows enter at x 0.1 rather than 0.
            tmp.transform.localPosition = new Vector3() { x = 0.1f, y = 0, z = 0 };
        }
    }

    public void updateLine(Vector3 startPos, Vector3 endPos, int ballNumber = 100)
    {
        // Recomputes the spacing if updateLine runs before Start.
        if (arrWidth <= 0)
        {
            arrWidth = arrow.GetComponent<SpriteRenderer>().size.x + arrWidthOffset;
        }
        Vector3 tmp = startPos;
        // The line's z is forced to ShadowPosZ whatever depth the inputs have.
        tmp.z = GameUtils.ShadowPosZ;
        transform.position = tmp;
        Vector3 _toDir = (endPos - startPos).normalized;
        Vector3 _fromDir = new Vector3(1, 0, 0);
        // Angle around z from the +x axis to the line direction, so the arrows' local x runs from
        // start toward end.
        float _angle = GameUtils.AngleAroundAxis(_fromDir, _toDir, new Vector3(0, 0, 1));
        transform.eulerAngles = new Vector3(0, 0, _angle);

        float width = Vector3.Distance(startPos, endPos);
        float height = bg.GetComponent<SpriteRenderer>().size.y;
        bg.GetComponent<SpriteRenderer>().size = new Vector2(width, height);


        this.maxWidth = width;

        Vector3 _color = Vector3.zero;
        // Modes not listed keep _color at zero, which gives black arrows.
        switch (GameManager.Instance.GameMode)
        {
            case GameModeType.TRAINING:
            case GameModeType.ONLINE_8BALL:
            case GameModeType.TWITCH_GM_8BALL:
            case GameModeType.TWITCH_GM_PVP_S8:
            case GameModeType.INTER_GM_8BALL:
            case GameModeType.INTER_GM_PVP_S8:
                _color = GameUtils.GetColor(ballNumber);
                break;
            case GameModeType.ONLINE_SNOOKER:
            case GameModeType.TWITCH_GM_SNOOKER:
            case GameModeType.INTER_GM_SNOOKER:
                _color = GameUtilsSnk.GetColor(ballNumber);
                break;
        }

        // Colors arrive in the 0–255 range and are scaled to 0–1 here.
        arrColor.x = _color.x / 255;
        arrColor.y = _color.y / 255;
        arrColor.z = _color.z / 255;

        fixArr();
    }

    /// <summary>
    /// 修正箭头
    /// </summary>
    private void fixArr()
    {
        if (maxWidth <= arrWidth)
        {
            for (int i = 0; i < arrList.Count; i++)
            {
                if (isArrVisible(arrList[i]))
                {
                    setArrActive(arrList[i], false);
                }
            }
            return;
        }

        bool needAdd = true;
        float lastPos = 0;
        for (int i = 0; i < arrList.Count; i++)
        {
            if (isArrVisible(arrList[i]))
            {
                lastPos = arrList[i].transform.localPosition.x > lastPos ? arrList[i].transform.localPosition.x : lastPos;
                // If any visible arrow already sits at or beyond maxWidth minus 1.5 spacings, the
                // tail is covered and nothing is added.
                if (arrList[i].transform.localPosition.x >= (maxWidth - arrWidth - arrWidth / 2))
                {
                    needAdd = false;
                }
            }
        }

        if (needAdd)
        {
            // Adds arrows one spacing apart after the furthest visible one. E.g. with maxWidth 3,
            // arrWidth 0.5 and no arrow visible, arrows go to 0.5, 1.0, 1.5, 2.0 and 2.5, and then
            // lastPos 2.5 ends the loop.
            while (lastPos < maxWidth - arrWidth)
            {
                GameObject tmp = getOne();
                setArrActive(tmp, true);
                tmp.transform.localPosition = new Vector3() { x = lastPos + arrWidth, y = 0, z = 0 };

                if (needFadeOut)
                {
                    float targetAlpha = 1f - tmp.transform.localPosition.x / maxWidth;
                    targetAlpha = targetAlpha > alpha ? alpha : targetAlpha;
                    tmp.GetComponent<SpriteRenderer>().material.color = new Color() { a = targetAlpha, r = arrColor.x, g = arrColor.y, b = arrColor.z };
                }
                else
                {
                    tmp.GetComponent<SpriteRenderer>().material.color = new Color() { a = alpha, r = arrColor.x, g = arrColor.y, b = arrColor.z };
                }

                lastPos = lastPos + arrWidth;
            }
        }
    }

    /// <summary>
    /// Shows or hides an arrow only by moving it: x and y are reset to 0 and z becomes 0 or -2000,
    /// while the GameObject stays active.
    /// </summary>
    private void setArrActive(GameObject arr, bool status)
    {
        if (status)
        {
            visiblePos.x = 0;
            visiblePos.y = 0;
            arr.transform.localPosition = visiblePos;
        }
        else
        {
            disVisiblePos.x = 0;
            disVisiblePos.y = 0;
            arr.transform.localPosition = disVisiblePos;
        }
    }

    private bool isArrVisible(GameObject arr)
    {
        return arr.transform.localPosition.z > -1000;
    }

    /// <summary>
    /// Maps ball numbers to 0–255 RGB: for 1 to 7, n and n + 8 share a color, 8 is black, and every
    /// other number gives white.
    /// </summary>
    private Vector3 getColor(int ballNumber)
    {
        switch (ballNumber)
        {
            //黄球
            case 1:
                return new Vector3() { x = 247f, y = 207f, z = 66f };
            case 9:
                return new Vector3() { x = 247f, y = 207f, z = 66f };
            //蓝色
            case 2:
                return new Vector3() { x = 31f, y = 103f, z = 237f };
            case 10:
                return new Vector3() { x = 31f, y = 103f, z = 237f };
            //红色
            case 3:
                return new Vector3() { x = 239f, y = 24f, z = 41f };
            case 11:
                return new Vector3() { x = 239f, y = 24f, z = 41f };
            //紫色
            case 4:
                return new Vector3() { x = 80f, y = 37f, z = 138f };
            case 12:
                return new Vector3() { x = 80f, y = 37f, z = 138f };
            //橙色
            case 5:
                return new Vector3() { x = 242f, y = 119f, z = 41f };
            case 13:
                return new Vector3() { x = 242f, y = 119f, z = 41f };
            //绿色
            case 6:
                return new Vector3() { x = 28f, y = 157f, z = 37f };
            case 14:
                return new Vector3() { x = 28f, y = 157f, z = 37f };
            //棕色
            case 7:
                return new Vector3() { x = 100f, y = 45f, z = 30f };
            case 15:
                return new Vector3() { x = 100f, y = 45f, z = 30f };
            //黑球
            case 8:
                return new Vector3() { x = 0 / 255f, y = 0f, z = 0f };
            default:
                return new Vector3() { x = 255f, y = 255f, z = 255f };
        }
    }
}
