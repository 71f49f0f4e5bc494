using UnityEngine;

/// <summary>
/// Destroys its own GameObject when autoRemove is called, e.g. from an animation event.
/// </summary>
public class PotedAnimationController : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void autoRemove()
    {
        Destroy(gameObject);
    }
}
