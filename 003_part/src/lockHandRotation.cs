/*
 * Each frame while the player is in the game scene, overwrites this object's rotation with
 * LookRotation(Vector3.zero, Vector3.forward).
 */
using UnityEngine;


public class lockHandRotation : MonoBehaviour

{

    void Start()

    {



    }



    void Update()

    {

        // check is the player in game scene
        if (GameManager.Instance.isInGameScene == false)
        {
            return;
        }


        var lookAtBall = Quaternion.LookRotation(Vector3.zero, Vector3.forward);

        transform.rotation = lookAtBall;

    }

}
