/*
 * Swaps this image to the other sprite when the item is marked sold, and spawns one of two effect
 * prefabs as a child depending on that state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameMain;
using UnityEngine.UI;
using Config;

public class ChangeBallsMessageText : MonoBehaviour
{
    public Sprite other;
    public GameObject effect1;//没有解锁
    public GameObject effect2;//已经解锁
    /// <summary>
    /// Set only by changeSprite; it picks effect2 over effect1.
    /// </summary>
    private bool isSold = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void changeSprite()
    {
        GetComponent<Image>().overrideSprite = other;
        isSold = true;
    }

    public void playEffect()
    {
        GameObject effect = null;
        if (isSold)
        {
             effect = GameUtils.Instantiate(effect2);
        }
        else
        {
             effect = GameUtils.Instantiate(effect1);
        }

        if (effect)
        {
            // The clone gets zero local position and rotation and unit scale, so it sits exactly
            // on this element.
            effect.transform.SetParent(this.transform);
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.transform.localEulerAngles = Vector3.zero;
        }
        
    }
}
