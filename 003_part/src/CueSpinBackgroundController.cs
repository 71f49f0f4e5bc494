/*
 * Switches this object's BoxCollider on or off. It hides the spin background by playing the
 * ChangeAlphaBackwards animation and telling both SpinController and SpinController2 on the same
 * object to hide.
 */
using UnityEngine;

public class CueSpinBackgroundController : MonoBehaviour
{
    // Start is called before the first frame update
    BoxCollider coll;
    void Start()
    {
        coll = GetComponent<BoxCollider>();
    }

    public void enableCollider()
    {
        coll.enabled = true;
    }

    public void disableCollider()
    {
        coll.enabled = false;
    }

    public void hideBackground()
    {
        GetComponent<Animator>().Play("ChangeAlphaBackwards");
        GetComponent<SpinController>().hideController();
        GetComponent<SpinController2>().hideController();
    }
}
