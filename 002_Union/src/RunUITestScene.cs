using UnityEngine;
using UnityEngine.UI;
using System.Runtime;
using UnityEngine.SceneManagement;
using UnityEngine.Scripting;
public class RunUITestScene : MonoBehaviour
{  
    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
      
    }
    /// <summary>
    /// This runs on every play start and always replaces the loaded scene with Scenes/UITest.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]

    private static void Initialize()
    {
        SceneManager.LoadScene("Scenes/UITest");
    }
}
