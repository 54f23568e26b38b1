/*
 * Sets an edge LineRenderer's horizontal texture tiling so the pattern repeats in proportion to
 * the line's length and the parent ground's tiling.
 */
using UnityEngine;

public class GroundEdgeBehaviour : MonoBehaviour
{
    public Edge Edge;

    private LineRenderer lineRenderer;

    private void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        // Runs only once, so later changes to the line's points are not reflected.
        Refresh();
    }

    private void Refresh()
    {
        MeshRenderer parentMeshRender = GetComponentInParent<MeshRenderer>();
        float distance = 0;
        Vector3[] points = new Vector3[lineRenderer.positionCount];
        lineRenderer.GetPositions(points);
        // Sums the segment lengths in XY. For example, points (0,0), (3,4), (3,10) give 5 + 6 =
        // 11.
        for (int i = 0; i < points.Length - 1; i++)
        {
            distance += Vector2.Distance(points[i], points[i + 1]);
        }
        // X tiling is length times the parent's x tiling, divided by line width, times
        // LenghtRatio. Y tiling is kept.
        lineRenderer.material.mainTextureScale = new Vector2(distance * parentMeshRender.material.mainTextureScale.x / lineRenderer.widthMultiplier * this.Edge.LenghtRatio, lineRenderer.material.mainTextureScale.y);
    }
}
