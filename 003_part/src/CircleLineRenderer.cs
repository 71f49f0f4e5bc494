/*
 * Draws a fixed ring with a LineRenderer and shows the current shot power as a whole number in a
 * TextMesh. Start builds the ring once. In the game scene, Update reads checkSteps from
 * ShotPowerScript each frame and clears the text when the ring is hidden or the value is not
 * positive.
 */
using UnityEngine;

public class CircleLineRenderer : MonoBehaviour
{

    int segments = 20;
    float xradius;
    float yradius;
    LineRenderer lineRenderer;
    public GameObject circleTextPower;
    private TextMesh circleTextPowerMesh;

    public GameObject shotPowerObject;
    private ShotPowerScript shotPowerScript;
    private float steps;

    // Use this for initialization
    void Start()
    {
        lineRenderer = gameObject.GetComponent<LineRenderer>();
        // One extra point repeats the first, so the ring closes.
        lineRenderer.positionCount = segments + 1;
        lineRenderer.useWorldSpace = false;
        circleTextPowerMesh = circleTextPower.GetComponent<TextMesh>();
        xradius = 0.475f;
        yradius = xradius;
        shotPowerScript = shotPowerObject.GetComponent<ShotPowerScript>();
        CreatePoints();

    }

    void CreatePoints()
    {
        float x;
        float y;
        float z = 0f;
        // Starts at 20 degrees and steps 18 degrees per point, so the last point, at 380 degrees,
        // lands on the first.
        float angle = 20f;

        for (int i = 0; i < (segments + 1); i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * xradius;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * yradius;

            lineRenderer.SetPosition(i, new Vector3(x, y, z));

            angle += (360f / segments);
        }
    }

    void Update()
    {
        if (!GameManager.Instance.isInGameScene) return;
        steps = shotPowerScript.checkSteps();
        if (gameObject.GetComponent<LineRenderer>().enabled && steps > 0)
        {
            // Flooring drops the fraction: 2.7 shows 2, while 0.4 floors to 0 and clears the text.
            int showSteps = Mathf.FloorToInt(steps);
            if (showSteps > 0)
            {
                circleTextPowerMesh.text = showSteps.ToString();
            }
            else
            {
                circleTextPowerMesh.text = "";
            }
        }
        else
        {
            circleTextPowerMesh.text = "";
        }

    }
}
