/*
 * Previews the cue ball's path by replaying the shot in a private physics scene. Start turns off
 * automatic simulation and creates a local 3D physics scene. initScene, invoked a moment later,
 * fills that scene with a copy of the table and a copy of each ball active in GameManager.
 * Whenever isNeedRefresh sees the cue's steps, spin value or detector position change, LateUpdate
 * resets the copies to the real balls' poses and applies to the cue ball copy the impulse torque
 * and force built by simShot. It then steps the scene one fixed step at a time and draws each
 * recorded cue-ball position in lineRenderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using QualeZo;
public class PhysicsSceneController2 : MonoBehaviour
{
    public GameObject ball;
    public GameObject table;

    /// <summary>
    /// These arrays are indexed in step with GameManager.Instance.balls, so that array must hold at
    /// most 16 entries. Slot 0 is the ball whose path LateUpdate records.
    /// </summary>
    GameObject[] balls = new GameObject[16];
    Rigidbody[] ballsRigidbody = new Rigidbody[16];
    PhysicsSceneBallController[] ballsScript = new PhysicsSceneBallController[16];

    GameObject tableInstance;
    GameObject tableOrigen;

    public LineRenderer lineRenderer;
    public LineRenderer lineRenderer2;
    public LineRenderer lineRenderer3;

    public CueController cueController;

    GameObject whiteBall;
    Rigidbody whiteBallRigidbody;

    bool enableBallStaticFriction;

    PhysicMaterial tableCanvasMaterial;
    Vector3 initShotPos = Vector3.zero;
    Vector3 circleShotPos = Vector3.zero;
    float radius = 0;
    Vector3 shotDirection;

    public LayerMask layerMask;

    /// <summary>
    /// One entry per simulated step, each a one-element list holding the cue ball copy's position;
    /// cleared before every preview.
    /// </summary>
    List<List<Vector3>> lists = new List<List<Vector3>>();

    public float steps;
    float lastStep = -1;
    // Bounds the preview of a ball that never settles: 1000 fixed steps, 20 s at 0.02 s a step.
    const int maxSimulateSteps = 1000;

    /// <summary>
    /// Every axis starts at -999, so the first comparison in isNeedRefresh reports a change unless
    /// the cue's value is exactly that.
    /// </summary>
    Vector3 lastTrickShotAdd = Vector3.one * -999;
    Vector3 lastPosDetector = Vector3.one * -999;
    Vector3 lastCyclePos = Vector3.one * -999;

    private Scene mPhysicsTestScene;
    private PhysicsScene mPhysicsScene;

    void Start()
    {
        // With automatic simulation off, physics advances only through explicit Simulate calls;
        // the private scene is stepped by LateUpdate.
        Physics.autoSimulation = false;
        CreateSceneParameters csp = new CreateSceneParameters(LocalPhysicsMode.Physics3D);
        mPhysicsTestScene = SceneManager.CreateScene("PhysicsTestScene", csp);
        mPhysicsScene = mPhysicsTestScene.GetPhysicsScene();

        // initScene runs 0.01 s later through Invoke; until then tableOrigen and the ball arrays
        // are unset.
        Invoke("initScene", 0.01f);
    }

    void initScene()
    {
        tableInstance = GameUtils.Instantiate(table);
        SceneManager.MoveGameObjectToScene(tableInstance, mPhysicsTestScene);
        tableOrigen = GameObject.Find("Table");

        // The copy takes the real table's pose and scale so collisions in the private scene line
        // up with the visible table.
        tableInstance.transform.position = tableOrigen.transform.position;
        tableInstance.transform.rotation = tableOrigen.transform.rotation;
        tableInstance.transform.localScale = tableOrigen.transform.localScale;

        // The canvas collider's material is kept so that simShot can change its dynamic friction
        // before each preview.
        GameObject tableCanvas = tableInstance.transform.FindTransform("table/canvas").gameObject;
        tableCanvasMaterial = tableCanvas.GetComponent<MeshCollider>().material;

        // Copies are made only for balls active at this moment; slots for inactive balls stay
        // null, and Reset and the friction loops skip them.
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            if (GameManager.Instance.balls[i].activeSelf) {
                GameObject newBall = GameUtils.Instantiate(ball);
                SceneManager.MoveGameObjectToScene(newBall, mPhysicsTestScene);
                balls[i] = newBall;

                // The first active ball copied becomes whiteBall, which supplies radius and is
                // flagged isWhite.
                if (whiteBall == null){
                    whiteBall = newBall;
                }

                ballsRigidbody[i] = newBall.GetComponent<Rigidbody>();
                ballsScript[i] = newBall.GetComponent<PhysicsSceneBallController>();

                ballsScript[i].lineRenderer2 = lineRenderer2;
                ballsScript[i].lineRenderer3 = lineRenderer3;
                ballsScript[i].physicsSceneController = this;
            }
        }

        // The impulses and the recorded path both use slot 0, so ball 0 is expected to be the
        // active cue ball here.
        whiteBallRigidbody = ballsRigidbody[0];

        // World radius is collider radius times X scale, e.g. 0.5 × 0.1 = 0.05; simShot divides
        // its spin terms by it.
        radius = whiteBall.GetComponent<SphereCollider>().radius * whiteBall.transform.localScale.x;

        whiteBall.GetComponent<PhysicsSceneBallController>().isWhite = true;
        
        Reset();
    }

    /// <summary>
    /// Copies each real ball's pose onto its copy and zeroes both velocities, so every preview
    /// starts from rest; copies of balls that are now inactive are switched off.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            GameObject origeBall = GameManager.Instance.balls[i];
            if (origeBall.activeSelf)
            {
                balls[i].SetActive(true);
                balls[i].transform.position = origeBall.transform.position;
                balls[i].transform.rotation = origeBall.transform.rotation;
                balls[i].transform.localScale = origeBall.transform.localScale;
                ballsRigidbody[i].velocity = Vector3.zero;
                ballsRigidbody[i].angularVelocity = Vector3.zero;
            }else if (balls[i] != null){
                balls[i].SetActive(false);
                ballsRigidbody[i].velocity = Vector3.zero;
                ballsRigidbody[i].angularVelocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Checks three cue inputs in turn, returns true at the first change and caches only that
    /// value. If several inputs change in one frame, each is reported on a later call, so the
    /// preview may be rebuilt once per changed input.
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

        // Reset zeroes the velocities, so it has to run before the impulses or it would cancel the
        // shot.
        Reset();
        for (int i = 0; i < balls.Length; i++)
        {
            // Raising maxAngularVelocity to the game's limit keeps Rigidbody's default cap from
            // clipping the spin impulse.
            if (balls[i] != null) balls[i].GetComponent<Rigidbody>().maxAngularVelocity = GameManager.Instance.ballMaxAngularVelocity;
        }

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
        if (isNeedRefresh()){
            shotPhysic();

            lists.Clear();
            // One step runs before the loop, so the first recorded position is already one
            // fixedDeltaTime into the shot.
            mPhysicsScene.Simulate(Time.fixedDeltaTime);
            // Runs until the cue ball's velocity and angular velocity are both exactly zero, or for
            // at most maxSimulateSteps steps when the ball never settles (off the table, say).
            while (lists.Count < maxSimulateSteps){
                bool end = true;

                List<Vector3> list = new List<Vector3>();

                end = false;
                ballsScript[0].fixVelocity();
                list.Add(ballsRigidbody[0].transform.position);
                // Equals compares components exactly, unlike Vector3 ==, which tolerates tiny
                // differences; the loop stops only on exact zeros.
                if (ballsRigidbody[0].velocity.Equals(Vector3.zero))
                {
                    if (ballsRigidbody[0].angularVelocity.Equals(Vector3.zero))
                    {
                        end = true;
                    }
                }

                lists.Add(list);

                if (end){
                    break;
                }
                mPhysicsScene.Simulate(Time.fixedDeltaTime);
            }

            // The line gets one vertex per recorded step.
            lineRenderer.positionCount = lists.Count;
            for (int i = 0; i < lists.Count; i++){
                lineRenderer.SetPosition(i, lists[i][0]);
            }
        }
        else{
            // When nothing changed, both tables are still switched on.
            tableOrigen.SetActive(true);
            tableInstance.SetActive(true);
        }
    }

    void simShot(out Vector3 queTotalRet, out Vector3 forceRet, out Vector3 forcePosRet)
    {
        // The detector is projected onto the cue's z, so shotDirection lies in that plane and
        // points from the detector toward the cue position.
        Vector3 posDetector = cueController.posDetector.transform.position;
        posDetector.z = cueController.transform.position.z;

        Vector3 cuePos = cueController.transform.position;            

        Vector3 shotDirection = cuePos - posDetector;
        shotDirection = shotDirection.normalized;

        // checkTrickShot returns a point, used below as the spin contact.
        // cueController.trickShotAdd is a separate value that is scaled by 1/90.
        Vector3 trickShotAdd = cueController.checkTrickShot();
        Vector3 shotPower = cueController.checkShotPower();

        initShotPos = cueController.transform.position;
        circleShotPos = cueController.circle.transform.position;
        this.shotDirection = shotDirection;

        float shotPowerX = Mathf.Abs(shotPower.x);
        float shotPowerY = Mathf.Abs(shotPower.y);
        float shotPowerZ = Mathf.Abs(shotPower.z);

        // Push is reduced by trickShotAdd.x / 90: x = 45 gives forcePower 0.5, x = 90 gives 0, and
        // a negative x raises it above 1.
        float trickForce = cueController.trickShotAdd.x / 90;
        // Because enableBallStaticFriction starts false, this call changes no material until a
        // call with true has been made.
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
            // The spin axis is perpendicular to both the contact offset and the shot direction.
            angularVelocity2 = Vector3.Cross(angularVelocity2.normalized, shotDirection);
            Vector3 dir2CircleDir = angularVelocity2.normalized;
            float distance = Vector3.Distance(trickShotAdd, cueController.transform.position);

            float percent = cueController.steps / cueController.getMaxSteps();
 
            // This fallback applies when the offset is zero or parallel to shotDirection, which
            // makes the cross product zero, and only for positive x. The axis then comes from the
            // cue's +z, and distance becomes radius × |x| / 90; for example, radius 0.05 and x =
            // 45 give 0.025.
            if (dir2CircleDir == Vector3.zero && cueController.trickShotAdd.x > 0){
                Vector3 dwriePos = cueController.transform.position;
                dwriePos.z += 1;
                angularVelocity2 = dwriePos - cueController.transform.position;
                angularVelocity2 = Vector3.Cross(angularVelocity2.normalized, shotDirection);
                dir2CircleDir = angularVelocity2.normalized;
                distance = radius * Mathf.Abs(cueController.trickShotAdd.x) / 90;
            }

            // Spin scales with the power fraction steps / getMaxSteps and the contact distance,
            // divided by radius: percent 0.5, distance 0.025 and radius 0.05 give magnitude 0.25.
            Vector3 angularVelocity = dir2CircleDir * percent * distance;
            angularVelocity /= radius;

            float len = Vector2.Distance(new Vector2(cueController.transform.position.x, cueController.transform.position.y), new Vector2(trickShotAdd.x, trickShotAdd.y));
            // Planar offsets under 0.05 count as zero, so a contact near the centre adds no twist.
            float xLen = len < 0.05 ? 0 : len;
            // This is the twist about the shot direction, dir × (x / 90) × (xLen / radius).
            Vector3 leftRight = (float)dir * shotDirection * (cueController.trickShotAdd.x / 90) * (xLen / radius);
            queTotal = angularVelocity + leftRight;


            // Force is the magnitude of shotPower times forcePower along the shot; it is computed
            // the same way in both branches.
            force = Mathf.Sqrt(shotPower.sqrMagnitude) * shotDirection.normalized * forcePower;
            forcePos = cueController.transform.position;
        }else{
            force = Mathf.Sqrt(shotPower.sqrMagnitude) * shotDirection.normalized * forcePower;
            forcePos = cueController.transform.position;
        }

        // Without spin the table canvas gets dynamic friction 0.2 and the balls 0; with spin the
        // values swap. Both branches put the cue copy on layer 8.
        if (queTotal == Vector3.zero){
            whiteBall.gameObject.layer = 8;
            tableCanvasMaterial.dynamicFriction = 0.2f;
            for (int i = 0; i < balls.Length; i++)
            {
                if (balls[i] != null) balls[i].GetComponent<SphereCollider>().material.dynamicFriction = 0;
            }
        }else{
            whiteBall.gameObject.layer = 8;
            tableCanvasMaterial.dynamicFriction = 0;
            for (int i = 0; i < balls.Length; i++)
            {
                if (balls[i] != null) balls[i].GetComponent<SphereCollider>().material.dynamicFriction = 0.2f;
            }
        }

        queTotalRet = queTotal;
        forceRet = force;
        forcePosRet = forcePos;
    }

    /// <summary>
    /// Writes static friction 1 or 0 to every ball copy's collider material, and does nothing when
    /// the flag already matches.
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

        for (int i = 0; i < balls.Length; i++)
        {
            if (balls[i] != null) balls[i].GetComponent<SphereCollider>().material.staticFriction = staticFriction;
        }

    }
}
