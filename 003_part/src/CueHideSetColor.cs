using UnityEngine;

/// <summary>
/// Paints this sprite in the camera's clear colour, forced fully opaque, so it blends into the
/// background.
/// </summary>
public class CueHideSetColor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var backgroundColor = Camera.main.backgroundColor;
        backgroundColor.a = 1f;
        GetComponent<SpriteRenderer>().color = backgroundColor;
    }
}
