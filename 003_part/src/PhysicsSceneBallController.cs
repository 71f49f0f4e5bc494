/*
 * Drives one ball in a separate physics scene, slowing it by hand and bouncing the white ball off
 * bumpers by reflecting its last velocity. fixVelocity is public and must be called from outside,
 * as Update and FixedUpdate are empty; it also records the white ball's velocity and tells
 * physicsSceneController when that ball stops. Collisions then use that recorded velocity, and two
 * line renderers draw the incoming direction and the contact normal.
 */
using UnityEngine;

public class PhysicsSceneBallController : MonoBehaviour
{
    public Texture sprite;

    private Rigidbody rigid;

    public bool isWhite;

    public LineRenderer lineRenderer2;

    public LineRenderer lineRenderer3;

    private float minVelocity = 0.05f;

    private float minAngularVelocity = 0.25f;

    private Vector3 lastV;

    public PhysicsSceneController2 physicsSceneController;

    private int hitBallCount = 0;

    private int hitJumpCount = 0;

    // Use this for initialization
    void Start()
    {
        rigid = base.GetComponent<Rigidbody>();
        // The Rigidbody sleep thresholds are set to the same limits that fixVelocity uses.
        rigid.sleepVelocity = minVelocity;
        rigid.sleepAngularVelocity = minAngularVelocity;
        base.GetComponent<Renderer>().material.SetTexture("_BaseRGB", sprite);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void FixedUpdate()
    {
    }

    public void fixVelocity()
    {
        // The first test compares squared speed with minVelocity, so speeds below about 0.22 count
        // as stopped when spin is also under 0.25 and the body is awake.
        if (rigid.velocity.sqrMagnitude < minVelocity && rigid.angularVelocity.magnitude < minAngularVelocity && !rigid.IsSleeping())
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
        }
        else
        {
            if (!rigid.velocity.Equals(Vector3.zero))
            {
                // Below a squared speed of 50, about 7.07, each call removes 0.05 / 25 = 0.002
                // from the speed, and spin below the same limit loses 0.25 / 10 = 0.025.
                if (rigid.velocity.sqrMagnitude < 50f)
                {
                    rigid.velocity = rigid.velocity - rigid.velocity.normalized * minVelocity / 25f;
                }
            }
            if (!rigid.angularVelocity.Equals(Vector3.zero))
            {
                if (rigid.angularVelocity.sqrMagnitude < 50f)
                {
                    rigid.angularVelocity = rigid.angularVelocity - rigid.angularVelocity.normalized * minAngularVelocity / 10f;
                }
            }
        }

        if (isWhite)
        {
            if (!rigid.velocity.Equals(Vector3.zero))
            {
                // lastV keeps the last nonzero white-ball velocity for the bumper bounce; once the
                // ball stops, the table instance is re-enabled and the counters reset.
                lastV = rigid.velocity;
            }
            else
            {
                physicsSceneController.setTableInstanceActive(true);
                hitBallCount = 0;
                hitJumpCount = 0;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Contains("Pot"))
        {

            // A ball entering any trigger whose tag contains 'Pot' is halted and deactivated.
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isWhite)
        {
            ContactPoint contact = collision.contacts [0];
            if (collision.collider.name.Equals("bumpers"))
            {
                hitJumpCount++;
                physicsSceneController.setTableInstanceActive(false);
                lineRenderer2.positionCount = 2;
                lineRenderer2.SetPosition(0, base.transform.position);
                lineRenderer2.SetPosition(1, base.transform.position + lastV.normalized * 1f);

                // Velocity becomes lastV reflected about the contact normal, so the bounce keeps
                // the speed recorded by the last fixVelocity call.
                Vector3 resultV = Vector3.Reflect(lastV, contact.normal);
                rigid.velocity = resultV;

                lineRenderer3.positionCount = 2;
                lineRenderer3.SetPosition(0, base.transform.position);
                lineRenderer3.SetPosition(1, base.transform.position + contact.normal * 1f);
            }
			// Layer 8 and tag 'Ball' must both match before static friction is set and
			// hitBallCount grows.
			if (this.gameObject.layer == 8 && collision.collider.tag.Equals("Ball"))
            {
                physicsSceneController.setBallStaticFriction(true);
				if (collision.collider.tag.Equals ("Ball")) {
					hitBallCount++;
				}
            }
        }
    }
}
