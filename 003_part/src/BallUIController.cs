using UnityEngine;
using DG.Tweening;
using UnityEngine.PlayerLoop;

public class BallUIController : MonoBehaviour
{
    PotedBallsGUIController cont;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named UICanvas with child PotedBallsGUI at Start, or this throws.
        cont = GameObject.Find("UICanvas").transform.Find("PotedBallsGUI").GetComponent<PotedBallsGUIController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void moveOthersAfterPot()
    {
    }

}
