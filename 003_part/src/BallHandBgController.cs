/*
 * While shown, keeps a sprite under a chosen ball, or under the white ball by default, following
 * its x and y at the sprite's own starting z. Otherwise it parks the sprite at the white ball's x
 * and at y -200. show and hide set the target and the flag that Update reads each frame.
 */
using GameMain;
using UnityEngine;

public class BallHandBgController : MonoBehaviour
{
    float posZ = 0;
    private bool isShow = false;
    private GameObject mDestGameObject = null;
    // Start is called before the first frame update
    void Start()
    {
        // Captured once so that following never changes depth.
        posZ = transform.position.z;
    }

    public void show( GameObject destGameObject = null)
    {
        if (destGameObject != null)
        {
            mDestGameObject = destGameObject;
        }
        else
        {
            mDestGameObject = GameManager.Instance.whiteBall;
        }

        isShow = true;
        GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
    }

    public void hide()
    {
        mDestGameObject = null;
        isShow = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }

        // The target must carry LockZPosition, and following pauses whenever its ballActive is
        // false.
        if (isShow && mDestGameObject && mDestGameObject.GetComponent<LockZPosition>().ballActive)
        {
            transform.position = new Vector3(mDestGameObject.transform.position.x,
                mDestGameObject.transform.position.y,
                posZ);
        }
        else
        {
            try
            {
                // This two-argument Vector3 has z 0, not posZ; a failing white-ball lookup is
                // logged instead of thrown.
                transform.position =
                    new Vector3(GameManager.Instance.whiteBall.transform.position.x, -200);
            }
            catch (System.Exception)
            {
                QualeZo.Log.Error("BallHandBgController  error");
            }
          

        }
    }

    public bool isDragBall()
    {
        return mDestGameObject != null;
    }
}
