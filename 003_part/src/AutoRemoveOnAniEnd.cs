using UnityEngine;

public class AutoRemoveOnAniEnd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Public so an animation event can call it when the clip ends.
    /// </summary>
    public void autoRemove()
    {
        Destroy(gameObject);
    }
}
