/*
 * Moves a strip of trim pieces that scroll and wrap as an angle is applied, and sets
 * GameManager.isInTrimFix while the strip is pressed or hovered. Start lays the pieces out in a
 * column and subscribes to the global MOUSE_DOWN and MOUSE_UP events, which lead to OnMouseDown
 * and OnMouseUp; Unity calls OnMouseEnter and OnMouseExit by name. updateAngle shifts every piece,
 * wraps it within plus or minus one piece height, and plays a rotate sound once enough movement
 * has built up. In watching and video modes the flag is never touched.
 */
using UnityEngine;
using GameMain;
using QualeZo;

public class TrimFixController : MonoBehaviour
{
    public LayerMask layerMask;
    public GameObject[] trimArr;

    private float startY = 0.13f;
    /// <summary>
    /// Height of one piece in local units; initTrimArr leaves the last piece's value here, and
    /// updateAngle uses it as the wrap limit.
    /// </summary>
    private float height;
    private CueController cueController;

    private int fixCount = 0;
    private float angleChange = 0f;

    void Start()
    {
        initTrimArr();
        Singleton<EventEngine>.Instance.AddEventListener(EventID.MOUSE_DOWN, _onEvent);
        Singleton<EventEngine>.Instance.AddEventListener(EventID.MOUSE_UP, _onEvent);
    }

    private void initTrimArr()
    {
        height = 0;
        for (int i = 0; i < trimArr.Length; i++)
        {
            GameObject oj = trimArr[i];
            // Height is localScale.y times BoxCollider size.y, so each piece needs a BoxCollider;
            // with pieces 0.1 high they are placed at y 0.13, 0.03, -0.07 and so on.
            height = oj.transform.localScale.y * oj.GetComponent<BoxCollider>().size.y;
            oj.transform.localPosition = new Vector3()
            {
                x = 0.02f,
                y = startY - i * height,
                z = -0.01f,
            };
        }
    }

    void _onEvent(object nEventID, object param)
    {
        // The EventID arrives boxed as object and is unboxed here; param is not read.
        EventID e_id = (EventID)nEventID;
        if (e_id == EventID.MOUSE_DOWN)
        {
            OnMouseDown();
        }
        else if (e_id == EventID.MOUSE_UP)
        {
            OnMouseUp();
        }
    }

    void OnMouseDown()
    {
        // In the three training-watching and three video modes every handler returns at once, so
        // isInTrimFix keeps its previous value.
        if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode || GameManager.Instance.GameMode == GameModeType.VideoMode || GameManager.Instance.GameMode == GameModeType.VideoNineMode || GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            return;
        }
        // A press only sets the flag while GuideManager reports IsTrimTable; OnMouseEnter has no
        // such check.
        if (!Singleton<GuideManager>.Instance.IsTrimTable)
            return;
        if (!cueController)
        {
            // Cached on first use; the as cast leaves it null if the GameManager's controller is
            // not a CueController, and then it is fetched again on the next press or enter.
            cueController = GameManager.Instance.cueController as CueController;
        }
        GameManager.Instance.isInTrimFix = true;
    }

    void OnMouseUp()
    {
        if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode || GameManager.Instance.GameMode == GameModeType.VideoMode || GameManager.Instance.GameMode == GameModeType.VideoNineMode || GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            return;
        }
        // Release clears the flag whether or not IsTrimTable is set.
        GameManager.Instance.isInTrimFix = false;
    }

    void OnMouseExit()
    {
        if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode || GameManager.Instance.GameMode == GameModeType.VideoMode || GameManager.Instance.GameMode == GameModeType.VideoNineMode || GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            return;
        }
        // OnMouseExit and OnMouseEnter are Unity messages sent when the pointer leaves or enters
        // this object's collider; leaving clears the flag just like a release.
        GameManager.Instance.isInTrimFix = false;
    }

    void OnMouseEnter()
    {
        if (GameManager.Instance.GameMode == GameModeType.TrainWatchingMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingNineMode || GameManager.Instance.GameMode == GameModeType.TrainWatchingSnookerMode || GameManager.Instance.GameMode == GameModeType.VideoMode || GameManager.Instance.GameMode == GameModeType.VideoNineMode || GameManager.Instance.GameMode == GameModeType.VideoSnookerMode)
        {
            return;
        }
        if (!cueController)
        {
            cueController = GameManager.Instance.cueController as CueController;
        }
        GameManager.Instance.isInTrimFix = true;
    }

    public void updateAngle(float angle)
    {
        // Only the magnitude is added, so back-and-forth movement also builds up toward the sound.
        angleChange += Mathf.Abs(angle);
        foreach (var go in trimArr)
        {
            // The angle is applied directly as a local y offset, so its sign decides the scroll
            // direction.
            go.transform.localPosition = new Vector3()
            {
                x = go.transform.localPosition.x,
                y = go.transform.localPosition.y + angle,
                z = go.transform.localPosition.z,
            };
            // Keeps y inside (-height, height): with height 0.1, a piece at 0.08 moved by 0.05
            // reaches 0.13 and is put back at -0.07; only one jump of 2*height is made per call.
            if (go.transform.localPosition.y >= 1f * height)
            {
                go.transform.localPosition = new Vector3()
                {
                    x = go.transform.localPosition.x,
                    y = go.transform.localPosition.y - 2f * height,
                    z = go.transform.localPosition.z,
                };
            }
            else if (go.transform.localPosition.y <= -1f * height)
            {
                go.transform.localPosition = new Vector3()
                {
                    x = go.transform.localPosition.x,
                    y = go.transform.localPosition.y + 2f * height,
                    z = go.transform.localPosition.z,
                };
            }
        }
        // With steps of 0.06, the total first passes 0.2 on the fourth call (0.24); TRIM_ROTATE
        // plays once and the total restarts at zero, discarding the excess.
        if (angleChange > 0.2f && fixCount == 0)
        {
            angleChange = 0f;
            AudioManager.PlayEffect(SoundID.TRIM_ROTATE);
        }
    }
}
