/*
 * Chooses the first screen at startup: the splash canvas if PlayerPrefs already holds a LoggedType
 * key, otherwise the login canvas; HideAllElements only activates the menu canvas.
 */
using UnityEngine;

public class StartScriptController : MonoBehaviour
{

    public GameObject splashCanvas;

    public GameObject LoginCanvas;
    public GameObject menuCanvas;

    public GameObject[] go;
    public GameObject fbButton;
    // Use this for initialization
    void Start()
    {
        Debug.Log("START SCRIPT");

        if (PlayerPrefs.HasKey("LoggedType"))
        {
            splashCanvas.SetActive(true);
        }
        else
        {
            LoginCanvas.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void HideAllElements()
    {
        menuCanvas.SetActive(true);
    }

}
