/*
 * Each frame in the game scene, turns this object to face along the main camera's view direction
 * and resets its scale to 1.
 */
using GameMain;
using UnityEngine;

public class BillboardTips : MonoBehaviour
{
    public Camera cameraToLookAt;
    // Start is called before the first frame update
    void Start()
    {
        cameraToLookAt = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.Instance.isInGameScene)
        {
            return;
        }
		
        Rot(cameraToLookAt.transform);
    }

    void Rot(Transform target)
    {
        Plane targetPlane = new Plane(target.forward, target.position);
        float distanceAlongNormal;
        Vector3 lookAt = target.position;
        Ray myRay = new Ray(transform.position,-target.forward);
        // The ray runs back from the object toward the camera plane; when it hits at distance d,
        // the look point is d ahead along the camera's forward, and otherwise the camera position
        // is used.
        if (targetPlane.Raycast(myRay, out distanceAlongNormal))
        { 
            lookAt = transform.position + target.forward * (distanceAlongNormal);
        }
        transform.LookAt(lookAt , Vector3.back);
        transform.localScale = new Vector3 { x = 1, y = 1, z = 1};
    }

    public void autoRemove()
    {
        Destroy(gameObject);
    }

}
