using UnityEngine;
using Config;
using UnityEngine.UI;
public class BuyItemControl : MonoBehaviour
{
    /// <summary>
    /// Defaults to 1 unless set otherwise in the Inspector.
    /// </summary>
    public int index = 1;
    public GameObject priceText;
    // Start is called before the first frame update
    void Start()
    {
    }

    

    public void buyItem()
    {
    }
}
