using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void clear()
    {
        // Deletes every saved PlayerPrefs key, not just this screen's settings.
        PlayerPrefs.DeleteAll();
    }
}
