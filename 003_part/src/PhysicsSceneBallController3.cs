/*
 * Controls one ball in a physics scene driven by PhysicsSceneController3. fixVelocity, called from
 * outside, damps motion, snaps small motion to zero, records the white ball's velocity and tells
 * the controller when the white ball stops. OnCollisionEnter uses that recorded velocity to give
 * the white ball a mirror bounce off its first bumper contact.
 */
using UnityEngine;

public class PhysicsSceneBallController3 : MonoBehaviour
{
    public Texture sprite;

    private Rigidbody rigid;

    public bool isWhite;

    public LineRenderer lineRenderer2;

    public LineRenderer lineRenderer3;

    private float minVelocity = 0.05f;

    private float minAngularVelocity = 0.25f;

    private Vector3 lastV;

    public PhysicsSceneController3 physicsSceneController;

    private int hitBallCount = 0;

    private int hitbumperCount = 0;

    // Use this for initialization
    void Start()
    {
        rigid = base.GetComponent<Rigidbody>();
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
        // rigid is set in Start, so any call made before Start returns here.
        if (rigid == null)
        {
            return;
        }
        // Damping comes before the stop test, so the test sees the reduced values, and no sleep
        // state is checked.
        if (!rigid.velocity.Equals(Vector3.zero))
        {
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
        // Squared speed is compared with minVelocity, so speeds under about 0.22 stop the ball
        // when spin is also under 0.25.
        if (rigid.velocity.sqrMagnitude < minVelocity && rigid.angularVelocity.magnitude < minAngularVelocity)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
        }

        if (isWhite)
        {
            if (!rigid.velocity.Equals(Vector3.zero))
            {
                // lastV is only recorded while the ball is on layer 8.
                if (base.gameObject.layer == 8)
                {
                    lastV = rigid.velocity;
                }
            }
            else
            {
                // A stopped white ball re-enables the table instance and clears both counters,
                // which makes the next bumper contact count as the first again.
                physicsSceneController.setTableInstanceActive(true);
                hitBallCount = 0;
                hitbumperCount = 0;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Contains("Pot"))
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            gameObject.SetActive(false);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (isWhite)
        {
            if (collision.collider.tag.Equals("bumper"))
            {
                hitbumperCount++;
            }
            // The reflection applies while hitbumperCount is exactly 1, so only the first bumper
            // contact after a reset bounces off lastV; from the second bumper hit on, physics is
            // left alone.
            if (hitbumperCount == 1)
            {
                ContactPoint contact = collision.contacts [0];
                Vector3 resultV = Vector3.Reflect(lastV, contact.normal);
                rigid.velocity = resultV;
            }
        }
    }
}
