/*
 * Previews only the cue ball's path, in a private physics scene holding a copy of the table and a
 * single ball copy. Start turns off automatic simulation and creates the scene. initScene, invoked
 * 0.1 s later, builds the copies and sets isInit, which LateUpdate waits for. When isNeedRefresh
 * sees the cue's steps, spin value or detector position change, Reset puts the ball copy on the
 * cue controller's transform and records where the real balls stand. simShot then builds the
 * impulse torque and force, and LateUpdate steps the scene one fixed step at a time, storing the
 * copy's position each step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using QualeZo;

public class PhysicsSceneController3 : MonoBehaviour
{
    public GameObject ball;
    public GameObject table;

    /// <summary>
    /// Holds real ball positions taken in Reset, indexed like GameManager.Instance.balls, which
    /// must therefore hold at most 16 entries.
    /// </summary>
    Vector3[] ballsPos = new Vector3[16];

    GameObject tableInstance;
    GameObject tableOrigen;

    public LineRenderer lineRenderer;
    public LineRenderer lineRenderer2;
    public LineRenderer lineRenderer3;

    public CueController cueController;

    GameObject whiteBall;
    Rigidbody whiteBallRigidbody;
    PhysicsSceneBallController3 whiteBallScript;

    /// <summary>
    /// Starts true, so the first setBallStaticFriction(false) from simShot does write 0 to the ball
    /// material.
    /// </summary>
    bool enableBallStaticFriction = true;

    PhysicMaterial tableCanvasMaterial;
    Vector3 initShotPos = Vector3.zero;
    Vector3 circleShotPos = Vector3.zero;
    float radius = 0;
    Vector3 shotDirection;

    public LayerMask layerMask;

    List<List<Vector3>> lists = new List<List<Vector3>>();

    public float steps;
    float lastStep = -1;
    // Bounds the preview of a ball that never settles: 1000 fixed steps, 20 s at 0.02 s a step.
    const int maxSimulateSteps = 1000;

    Vector3 lastTrickShotAdd = Vector3.one * -999;
    Vector3 lastPosDetector = Vector3.one * -999;
    Vector3 lastCyclePos = Vector3.one * -999;

    private Scene mPhysicsTestScene;
    private PhysicsScene mPhysicsScene;
    /// <summary>
    /// False until initScene has built the copies; LateUpdate returns early until then.
    /// </summary>
    private bool isInit;

    void Start()
    {
        Physics.autoSimulation = false;
        CreateSceneParameters csp = new CreateSceneParameters(LocalPhysicsMode.Physics3D);
        mPhysicsTestScene = SceneManager.CreateScene("PhysicsTestScene", csp);
        mPhysicsScene = mPhysicsTestScene.GetPhysicsScene();

        Invoke("initScene", 0.1f);
        isInit = false;
    }

    void initScene()
    {
        tableInstance = GameUtils.Instantiate(table);
        SceneManager.MoveGameObjectToScene(tableInstance, mPhysicsTestScene);
        tableOrigen = GameObject.Find("Table");

        // The copy takes the real table's pose and scale so collisions line up with the visible
        // table.
        tableInstance.transform.position = tableOrigen.transform.position;
        tableInstance.transform.rotation = tableOrigen.transform.rotation;
        tableInstance.transform.localScale = tableOrigen.transform.localScale;

        // The canvas material is kept so that simShot can set its dynamic friction.
        GameObject tableCanvas = tableInstance.transform.FindTransform("table/canvas").gameObject;
        tableCanvasMaterial = tableCanvas.GetComponent<MeshCollider>().material;


        // Only one ball is copied; other balls exist here only as positions in ballsPos.
        whiteBall = GameUtils.Instantiate(ball);
        SceneManager.MoveGameObjectToScene(whiteBall, mPhysicsTestScene);

        whiteBallRigidbody = whiteBall.GetComponent<Rigidbody>();
        whiteBallScript = whiteBall.GetComponent<PhysicsSceneBallController3>();

        whiteBallScript.lineRenderer2 = lineRenderer2;
        whiteBallScript.lineRenderer3 = lineRenderer3;

        whiteBallScript.physicsSceneController = this;

        // World radius is collider radius times X scale; simShot divides its spin terms by it.
        radius = whiteBall.GetComponent<SphereCollider>().radius * whiteBall.transform.localScale.x;

        whiteBall.GetComponent<PhysicsSceneBallController3>().isWhite = true;

        Reset();

        isInit = true;
    }

    /// <summary>
    /// Puts the copy on the cue controller's transform, including pose and scale, and zeroes its
    /// velocities so each preview starts from rest. maxAngularVelocity is raised to the game's
    /// limit so the spin impulse is not clipped.
    /// </summary>
    public void Reset()
    {
        whiteBall.SetActive(true);
        whiteBall.transform.position = cueController.transform.position;
        whiteBall.transform.rotation = cueController.transform.rotation;
        whiteBall.transform.localScale = cueController.transform.localScale;
        whiteBallRigidbody.velocity = Vector3.zero;
        whiteBallRigidbody.angularVelocity = Vector3.zero;
        whiteBall.GetComponent<Rigidbody>().maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;

        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject origeBall = GameManager.Instance.balls[i];
            if (origeBall.activeSelf)
            {
                ballsPos[i] = origeBall.transform.position;
            }else{
                // -999 on every axis marks a ball that is not active.
                ballsPos[i] = Vector3.one * -999;
            }
        }
    }

    /// <summary>
    /// Returns true at the first of three changed inputs and caches only that one; further changes
    /// in the same frame are reported on later calls.
    /// </summary>
    bool isNeedRefresh()
    {
        if (lastStep != cueController.steps){
            lastStep = cueController.steps;
            return true;
        }
        if (cueController.trickShotAdd != lastTrickShotAdd){
            lastTrickShotAdd = cueController.trickShotAdd;
            return true;
        }
        if (cueController.posDetector.transform.position != lastPosDetector){
            lastPosDetector = cueController.posDetector.transform.position;
            return true;
        }
        return false;
    }

    void shotPhysic()
    {
        tableOrigen.SetActive(true);
        tableInstance.SetActive(true);

        // Reset zeroes velocity, so it has to run before the impulses are applied.
        Reset();

        simShot(out Vector3 queTotalRet, out Vector3 forceRet, out Vector3 forcePosRet);
        // Torque gives the spin; the force applied at forcePos gives the push.
        whiteBallRigidbody.AddTorque(queTotalRet, ForceMode.Impulse);
        whiteBallRigidbody.AddForceAtPosition(forceRet, forcePosRet, ForceMode.Impulse);
    }

    public void setTableInstanceActive(bool isActive){
        tableInstance.SetActive(isActive);
    }

    void LateUpdate()
    {
        if (!isInit){
            return;
        }

        if (isNeedRefresh()){
            shotPhysic();

            lists.Clear();
            // The first step runs before the loop; count counts only the later steps.
            mPhysicsScene.Simulate(Time.fixedDeltaTime);
            int count = 0;
            // At most maxSimulateSteps steps, for a ball that never settles (off the table, say).
            while (count < maxSimulateSteps){
                // Recording stops once the copy has been deactivated during a step.
                if (whiteBall.activeSelf == false){
                    break;
                }
                bool end = true;

                List<Vector3> list = new List<Vector3>();

                end = false;
                whiteBallScript.fixVelocity();
                list.Add(whiteBall.transform.position);
                // Equals compares exactly, unlike Vector3 ==, so only exact zeros end the loop.
                if (whiteBallRigidbody.velocity.Equals(Vector3.zero))
                {
                    if (whiteBallRigidbody.angularVelocity.Equals(Vector3.zero))
                    {
                        end = true;
                    }
                }

                lists.Add(list);

                // The count > 0 check forces at least one more step, so even a ball that is at
                // rest after the first step yields two recorded positions.
                if (end && count > 0){
                    break;
                }
                mPhysicsScene.Simulate(Time.fixedDeltaTime);
                ++count;
            }
        }else{
            // When nothing changed, both tables are still switched on.
            tableOrigen.SetActive(true);
            tableInstance.SetActive(true);
        }
    }

    void simShot(out Vector3 queTotalRet, out Vector3 forceRet, out Vector3 forcePosRet)
    {
        // The detector is projected onto the cue's z, so shotDirection points from the detector
        // toward the cue position within that plane.
        Vector3 posDetector = cueController.posDetector.transform.position;
        posDetector.z = cueController.transform.position.z;

        Vector3 cuePos = cueController.transform.position;            

        Vector3 shotDirection = cuePos - posDetector;
        shotDirection = shotDirection.normalized;

        Vector3 trickShotAdd = cueController.checkTrickShot();
        Vector3 shotPower = cueController.checkShotPower();

        initShotPos = cueController.transform.position;
        circleShotPos = cueController.circle.transform.position;
        this.shotDirection = shotDirection;

        float shotPowerX = Mathf.Abs(shotPower.x);
        float shotPowerY = Mathf.Abs(shotPower.y);
        float shotPowerZ = Mathf.Abs(shotPower.z);

        // trickShotAdd.x / 90 lowers the push: x = 45 gives forcePower 0.5, x = 90 gives 0.
        float trickForce = cueController.trickShotAdd.x / 90;
        // The first call sets the copy's static friction to 0; later calls with false return at
        // once.
        setBallStaticFriction(false);

        Vector3 queTotal = Vector3.zero;

        Vector3 force = Vector3.zero;
        Vector3 forcePos = cueController.transform.position;
        float forcePower = 1 - trickForce;

        if (cueController.trickShotAdd != Vector3.zero){

            int dir = -1; 
            // dir is +1 for a positive y and -1 otherwise; it sets the sense of the twist about
            // shotDirection.
            if (cueController.trickShotAdd.y > 0){   
                dir = 1;
            }

            Vector3 angularVelocity2 = trickShotAdd - cueController.transform.position;
            // The spin axis is perpendicular to the contact offset and the shot direction.
            angularVelocity2 = Vector3.Cross(angularVelocity2.normalized, shotDirection);
            Vector3 dir2CircleDir = angularVelocity2.normalized;
            float distance = Vector3.Distance(trickShotAdd, cueController.transform.position);

            float percent = cueController.steps / cueController.getMaxSteps();
 
            // This fallback applies when the cross product is zero and x is positive. The axis
            // then comes from the cue's +z, and distance becomes radius × |x| / 90; for example,
            // radius 0.05 and x = 90 give 0.05.
            if (dir2CircleDir == Vector3.zero && cueController.trickShotAdd.x > 0){
                Vector3 dwriePos = cueController.transform.position;
                dwriePos.z += 1;
                angularVelocity2 = dwriePos - cueController.transform.position;
                angularVelocity2 = Vector3.Cross(angularVelocity2.normalized, shotDirection);
                dir2CircleDir = angularVelocity2.normalized;
                distance = radius * Mathf.Abs(cueController.trickShotAdd.x) / 90;
            }

            // Spin is axis × (steps / getMaxSteps) × distance / radius; percent 1, distance 0.05
            // and radius 0.05 give magnitude 1.
            Vector3 angularVelocity = dir2CircleDir * percent * distance;
            angularVelocity /= radius;

            float len = Vector2.Distance(new Vector2(cueController.transform.position.x, cueController.transform.position.y), new Vector2(trickShotAdd.x, trickShotAdd.y));
            // Planar offsets under 0.05 count as zero, so a contact near the centre adds no twist
            // about the shot direction.
            float xLen = len < 0.05 ? 0 : len;
            Vector3 leftRight = (float)dir * shotDirection * (cueController.trickShotAdd.x / 90) * (xLen / radius);
            queTotal = angularVelocity + leftRight;


            // Force is the magnitude of shotPower times forcePower along the shot, the same in
            // both branches.
            force = Mathf.Sqrt(shotPower.sqrMagnitude) * shotDirection.normalized * forcePower;
            forcePos = cueController.transform.position;
        }else{
            force = Mathf.Sqrt(shotPower.sqrMagnitude) * shotDirection.normalized * forcePower;
            forcePos = cueController.transform.position;
        }

        // Layer 11 marks a shot without spin and layer 8 one with spin. Friction is set the same
        // either way: 0 for the table canvas and 0.2 for the ball.
        if (queTotal == Vector3.zero){
            whiteBall.gameObject.layer = 11;
            tableCanvasMaterial.dynamicFriction = 0;
            whiteBall.GetComponent<SphereCollider>().material.dynamicFriction = 0.2f;
        }else{
            whiteBall.gameObject.layer = 8;
            tableCanvasMaterial.dynamicFriction = 0;
            whiteBall.GetComponent<SphereCollider>().material.dynamicFriction = 0.2f;
        }

        queTotalRet = queTotal;
        forceRet = force;
        forcePosRet = forcePos;
    }

    /// <summary>
    /// Writes 1 or 0 to the copy's static friction, and does nothing when the flag already matches.
    /// </summary>
    public void setBallStaticFriction(bool enable)
    {
        if (enableBallStaticFriction == enable)
        {
            return;
        }

        enableBallStaticFriction = enable;

        float staticFriction = 0;
        if (enable)
        {
            staticFriction = 1;
        }

        whiteBall.GetComponent<SphereCollider>().material.staticFriction = staticFriction;
    }
}
