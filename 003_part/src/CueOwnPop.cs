using UnityEngine;

/// <summary>
/// Input hook on the cue; its handlers hold no behaviour.
/// </summary>
public class CueOwnPop : MonoBehaviour
{
    private CueController cueController;
    GameControllerScript gameControllerScript;
    // Start is called before the first frame update
    void Start()
    {

    }
    private void OnMouseUp()
    {
    }
}
