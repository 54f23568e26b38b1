/*
 * Sets up a ground mesh on Awake. It turns off shadow receiving on its renderer and, for back
 * pieces, destroys the 2D collider so only front ground collides.
 */
using PlanarMeshGenerator;
using UnityEngine;

[RequireComponent(typeof(MeshGenerator))]
public class Ground : MonoBehaviour
{
    public const string Tag = "Ground";

    public bool IsBack;

    public Material Tile;

    public Edge SoftEdge;
    public Edge HardEdge;

    /// <summary>
    /// Limited to 0 to 180 degrees in the Inspector.
    /// </summary>
    [Range(0, 180f)]
    public float BreakingAngle = 45;

    private void Awake()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

        this.transform.tag = this.tag;

        meshRenderer.receiveShadows = false;

        if (IsBack && GetComponent<Collider2D>() != null)
        {
            Destroy(GetComponent<Collider2D>());
        }
    }
}
