/*
 * Fills the area of a BoxCollider2D with a column of copies of one sprite and scrolls them
 * downward, moving the lowest copy to the top so the column never runs out. Start builds the
 * copies once. Each call to updateArrs moves the copies and sets their transparency from a rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorIndicatorArr : MonoBehaviour
{
    public Sprite spriteArr;
    List<SpriteRenderer> spriteArrList = new List<SpriteRenderer>();
    Vector2 size;
    float arrH;
    // Use this for initialization
    void Start()
    {
        size = GetComponent<BoxCollider2D>().size;
        // The sprite's pixel height divided by 100 gives the spacing between copies.
        arrH = spriteArr.rect.height / 100f;
        // The loop runs for every integer below num, giving one copy more than fits. For example,
        // size.y 2 and arrH 0.5 give 5 copies at y 0.75, 0.25, -0.25, -0.75 and -1.25.
        float num = 1 + size.y / arrH;
        for (int i = 0; i < num; i++)
        {
            GameObject go = new GameObject();
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.name = "ColorIndicatorArr" + i;
            Vector3 localPos = new Vector3(0, -i * arrH + size.y / 2 - arrH / 2, 0);
            go.transform.localPosition = localPos;
            SpriteRenderer content = go.AddComponent<SpriteRenderer>();
            content.sprite = GameUtils.Instantiate(spriteArr);
            spriteArrList.Add(content);
            content.sortingLayerName = "tableLayer";
            content.sortingOrder = 2;
            // Copies are visible only inside a sprite mask.
            content.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void updateArrs(float rate)
    {
        SpriteRenderer moveRenderer = null;
        Vector3 lastPos = Vector3.zero;

        for (int i = 0; i < spriteArrList.Count; i++)
        {
            // A copy more than one spacing below the bottom edge is picked for moving; if several
            // qualify, the last one found is used.
            if (spriteArrList[i].transform.localPosition.y < -size.y / 2 - arrH)
            {
                moveRenderer = spriteArrList[i];
            }
            // lastPos starts at the origin, so the moved copy goes one spacing above the highest
            // copy that is above y 0, or to y arrH if no copy is higher.
            if (spriteArrList[i].transform.localPosition.y > lastPos.y)
            {
                lastPos = spriteArrList[i].transform.localPosition;
            }
        }

        if (moveRenderer != null)
        {
            lastPos.y += arrH;
            moveRenderer.transform.localPosition = lastPos;
        }

        for (int i = 0; i < spriteArrList.Count; i++)
        {
            Vector3 arrPos = spriteArrList[i].transform.localPosition;
            // Each call moves every copy down by two thirds of a unit per second of frame time.
            arrPos.y -= Time.deltaTime * 2 / 3;
            spriteArrList[i].transform.localPosition = arrPos;
            Color c = spriteArrList[i].color;
            // Below rate 0.5 the copies are hidden; above it, alpha rises linearly to 0.25 at rate
            // 1, so a rate of 0.8 gives 0.15.
            if (rate < 0.5f)
            {
                c.a = 0;
            }
            else
            {
                c.a = (rate - 0.5f) * 2 * 0.25f;
            }
            spriteArrList[i].color = c;
        }
    }

}
