/*
 * Stores the GameObject's tag in TAG during Awake, before any Start runs; layerMask defaults to
 * -1, which selects every layer, and skinWidth defaults to 0.1.
 */
using UnityEngine;

public class DontGoThroughtThings : MonoBehaviour
{
    public bool sendTriggerMessage;
 
    public LayerMask layerMask = -1;
    public float skinWidth = 0.1f;

    private float minimumExtent;
    private float partialExtent;
    private float sqrMinimumExtent;
    private Vector3 previousPosition;
    private Rigidbody myRigidbody;
    private Collider myCollider;
    private float radius;
    private string TAG;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Awake()
    {
        TAG = transform.tag;
    }
}
