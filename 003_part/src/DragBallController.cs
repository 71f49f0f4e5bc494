/*
 * Drags this ball to the pointer while GameManager.isEnableDragBall is true. OnDrag shows the
 * ball-in-hand background, projects the pointer onto the ball's depth and clamps the result to the
 * GameUtils table bounds. It moves the ball only when no other active ball lies within two radii
 * of the new spot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragBallController : MonoBehaviour
{
    CueController cueController;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnDrag()
    {
        bool canDrag = (bool)GameManager.Instance.isEnableDragBall;
        Vector3 mousePos = Vector3.zero;
        if (canDrag)
        {
            if (cueController == null)
            {
                cueController = GameManager.Instance.cueController as CueController;
            }
            cueController.ballHandBg.GetComponent<BallHandBgController>().show(gameObject);
            // 不需要转化到世界坐标，可以直接得到白球的z轴?
            float z = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
            mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z));
            float x = this.transform.position.x;
            float y = this.transform.position.y;

            bool hasBallAround = true;
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameManager.Instance.balls[i] != gameObject)   //会考虑自己的影子
                {
                    // This early test converts the pointer without that depth and counts inactive
                    // balls too; any hit ends the call without moving the ball.
                    if (Vector2.Distance(GameManager.Instance.balls[i].transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)) < cueController.radius * 2)
                    {
                        hasBallAround = false;
                        break;
                    }
                }
            }
            if (!hasBallAround)
            {
                return;
            }

            // Each axis is clamped separately, e.g. with tableBottomX -5 and tableTopX 5 a pointer
            // at x 7 gives x 5.
            if (mousePos.x > GameUtils.tableBottomX && mousePos.x < GameUtils.tableTopX)
            {
                x = mousePos.x;
            }
            else if (mousePos.x < GameUtils.tableBottomX)
            {
                x = GameUtils.tableBottomX;
            }
            else
            {
                x = GameUtils.tableTopX;
            }

            if (mousePos.y > GameUtils.tableLeftY && mousePos.y < GameUtils.tableRightY)
            {
                y = mousePos.y;
            }
            else if (mousePos.y < GameUtils.tableLeftY)
            {
                y = GameUtils.tableLeftY;
            }
            else
            {
                y = GameUtils.tableRightY;
            }

            Vector3 tmp = new Vector3(x, y, transform.position.z);
            for (int i = 0; i < GameManager.Instance.balls.Length; i++)
            {
                if (GameManager.Instance.balls[i] != gameObject)    //不会判段到自己的影子
                {
                    // This second test uses the clamped spot and ignores inactive balls, so balls
                    // hidden with SetActive(false) never block placement.
                    if (Vector2.Distance(GameManager.Instance.balls[i].transform.position, tmp) < cueController.radius * 2 && GameManager.Instance.balls[i].activeSelf)
                    {
                        hasBallAround = false;
                        break;
                    }
                }
            }
            // On overlap the ball stays where it was this frame.
            if (hasBallAround)
            {
                this.transform.position = tmp;
            }
        }
       
    }
}
