using UnityEngine;

/// <summary>
/// Sprites and prefab are assigned in the Inspector for this component.
/// </summary>
public class AddAvatars : MonoBehaviour
{
    public Sprite[] sprites;
    public GameObject prefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
