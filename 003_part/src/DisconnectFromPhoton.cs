using UnityEngine;
using UnityEngine.UI;

public class DisconnectFromPhoton : MonoBehaviour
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
    /// Public so it can be bound to a UI button event.
    /// </summary>
    public void Disconnect()
    {
    }
}
