//用于带碰撞器的按钮组件，raycastTarget要选中

using UnityEngine;
using UnityEngine.UI;

//Requires an PolygonCollider2D component to work.
[RequireComponent(typeof(PolygonCollider2D))]
public class UIPolygon : Image
{
    /// <summary>
    /// Fetched by the polygon getter through GetComponent on first use. RequireComponent keeps a
    /// collider on the object.
    /// </summary>
    private PolygonCollider2D _polygon;

    // Get the PolygonCollider2D
    private PolygonCollider2D polygon
    {
        get
        {
            if (_polygon == null)
            {
                _polygon = GetComponent<PolygonCollider2D>();
            }
            return _polygon;
        }
    }

    protected UIPolygon()
    {
        useLegacyMeshGeneration = true;
    }

    // Don't need to draw any Image.
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // Clearing the vertices draws nothing, so this Image acts only as a raycast target.
        vh.Clear();
    }

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {

        // A hit counts only when the screen point, converted to world space through the event
        // camera, lies inside the collider.
        return polygon.OverlapPoint(eventCamera.ScreenToWorldPoint(screenPoint));
    }

}
