using UnityEngine;
using UnityEngine.UI;
using GameMain;

/// <summary>
/// Start and Update hold no logic here.
/// </summary>
public class FriendsFilteringScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
